/*
 * An event pairs an object id with a device set state. Ordering, equality and hashing use exactly
 * these two members. The Has properties report whether initiation data names an initiator or a
 * user. IsCustomerValid filters events by customer, with wildcard values on both sides.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;
using At.Soldera.Sms2.Shared.Utils;
using MongoDB.Bson.Serialization.Attributes;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    /// <summary>
    /// The KnownType attributes let the data contract serializer read and write Uplink and Downlink
    /// instances where an SmsEvent is declared.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(Uplink))]
    [KnownType(typeof(Downlink))]       
    public class SmsEvent : IEquatable<SmsEvent>, IComparable<SmsEvent>, IComparable
    {
        [DataMember]
        public SmsObjectId SmsObjectId { get; set; }

        [DataMember]
        public DeviceSetState DeviceSetState { get; set; }

        public bool HasInitiator
        {
            get
            {
                // Each step of the chain is checked for null, so a missing state or missing
                // initiation data yields false instead of an exception.
                return this.DeviceSetState != null && this.DeviceSetState.InitiationData != null && this.DeviceSetState.InitiationData.Initiator != null;
            }
        }

        public bool HasUser
        {
            get
            {
                return this.DeviceSetState != null && this.DeviceSetState.InitiationData != null && this.DeviceSetState.InitiationData.User != null;
            }
        }

        #region ToString()

        public override string ToString()
        {
            return string.Format("{0}/{1}", this.SmsObjectId, this.DeviceSetState);
        }

        #endregion

        /// <summary>
        /// Checks wether a given customer id is valid for this element
        /// (filtering according to customer id of the SmsObjectId)
        /// </summary>
        /// <param name="customer">The customer.</param>
        /// <returns></returns>
        public bool IsCustomerValid(int customer)
        {
            // A customer of -1 passes every event, even one without an id.
            if (customer == -1)
            {
                return true;
            }

            if (SmsObjectId == null)
            {
                return false;
            }

            // An event whose id has customer 0 matches any customer. For example, customer 5
            // passes against id customer 0 or 5 but not against id customer 3.
            return SmsObjectId.Customer == 0 || SmsObjectId.Customer == customer;
        }

        #region EqualityComparer

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(SmsEvent left, SmsEvent right)
        {
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }

            return left.Equals(right);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(SmsEvent left, SmsEvent right)
        {
            if (ReferenceEquals(left, null))
            {
                return !ReferenceEquals(right, null);
            }

            return !left.Equals(right);
        }


        /// <summary>
        /// Compares the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">Object is not a Message</exception>
        public int CompareTo(object other)
        {
            var objMessage = other as SmsEvent;
            if (objMessage == null)
            {
                throw new ArgumentException("Object is not a SmsEvent");
            }

            return this.CompareTo(objMessage);
        }

        public int CompareTo(SmsEvent obj)
        {
            // Comparer<T>.Default places null before non-null and otherwise uses the type's own
            // CompareTo. The state is consulted only when the ids tie.
            var result = Comparer<SmsObjectId>.Default.Compare(this.SmsObjectId, obj.SmsObjectId);

            if (result == 0)
            {
                result = Comparer<DeviceSetState>.Default.Compare(this.DeviceSetState, obj.DeviceSetState);              
            }

            return result;
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "System.Object")]
        public bool Equals(SmsEvent otherobj)
        {
            if (ReferenceEquals(otherobj, null))
            {
                return false;
            }

            if (ReferenceEquals(this, otherobj))
            {
                return true;
            }

            // Uses the == operators of the member types, which for SmsObjectId compare field
            // values.
            return
              (
                this.SmsObjectId == otherobj.SmsObjectId &&
                this.DeviceSetState == otherobj.DeviceSetState 
              );
        }

        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "System.Object")]
        public override bool Equals(object obj)
        {
            // The typed Equals handles the identity shortcut and the member comparison.
            return obj is SmsEvent && Equals((SmsEvent)obj);
        }


        public override int GetHashCode()
        {
            // Hashes the two members that Equals compares.
            return Hashing.Hash(this.SmsObjectId, this.DeviceSetState);
        }


        #endregion
    }
}
