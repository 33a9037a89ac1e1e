using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using At.Soldera.Sms2.Shared.Base;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    /// <summary>
    /// provides information about the forwarding of a message
    /// </summary>
    [Serializable]
    [CustomProtoContract(true)]
    [DataContract]
    [BsonIgnoreExtraElements]
    public class InitiationData : IEquatable<InitiationData>, ICloneable
    {
        /// <summary>
        /// The setter below ignores null, so once set, Initiator cannot be cleared through the
        /// property. The full constructor can still store null because it assigns the field
        /// directly.
        /// </summary>
        private SmsObjectId initiator;

        /// <summary>
        /// unique id of user or subsystem/process that was responsible
        /// </summary>
        [DataMember]
        [CustomProtoMember(Order = 1, IsRequired = true)]
        public SmsObjectId Initiator
        {
            get { return initiator; }

            set
            {
                // A null value is dropped without an error, so deserialized or caller-assigned
                // nulls leave the previous initiator in place.
                if (ReferenceEquals(value, null))
                {
                    return;
                }

                initiator = value;
            }
        }

        private DateTimeWithTimeZoneInfo initiatordate;

        /// <summary> 
        /// executer stamps the date of the operation.
        /// </summary>        
        [DataMember]
        [CustomProtoMember(Order = 2, IsRequired = true)]
        public DateTimeWithTimeZoneInfo InitiatorDate
        {
            get { return initiatordate; }

            set
            {
                if (value == initiatordate)
                {
                    return;
                }

                initiatordate = value;
            }
        }

        private SmsObjectId user;

        /// <summary>
        /// unique id of user in the MIBENIX network
        /// </summary>
        [DataMember]
        [CustomProtoMember(Order = 3, IsRequired = true)]
        public SmsObjectId User
        {
            get { return user; }

            set
            {
                // Same rule as Initiator: null is ignored, so User can only be replaced by another
                // non-null id.
                if (ReferenceEquals(value, null))
                {
                    return;
                }

                user = value;
            }
        }

        private DateTimeWithTimeZoneInfo? subsystemdate;

        /// <summary>
        /// optional: subsystem date
        /// </summary>
        [DataMember]
        [CustomProtoMember(Order = 4, IsRequired = false)]
        public DateTimeWithTimeZoneInfo? SubsystemDate
        {
            get { return subsystemdate; }

            set
            {
                // Assigning null or an equal value leaves the field unchanged, so once
                // SubsystemDate has a value it can never be cleared through this property. Only
                // the constructors can leave it empty.
                if (
                    (subsystemdate.HasValue == value.HasValue && (!subsystemdate.HasValue || subsystemdate.GetValueOrDefault() == value.GetValueOrDefault()))
                    || !value.HasValue
                    )
                {
                    return;
                }

                subsystemdate = value;
            }
        }

        [OptionalField]
        private InitiationFlags flags;

        /// <summary>
        /// optional: assigned InitiatorFlags
        /// </summary>
        [DataMember]
        [CustomProtoMember(Order = 5, IsRequired = false)]
        public InitiationFlags Flags
        {
            get { return flags; }

            set
            {
                if (value == flags)
                {
                    return;
                }

                flags = value;
            }
        }

        [OptionalField]
        private ActionType actionType;

        /// <summary>
        /// optional: stores, if the executer assigned
        /// q 14309 => the Message is a Request
        /// s 14291 => the Message is a Response
        /// i 14301 => the Message is an Indication
        /// c 14318 => the Message is a Publication
        /// </summary>
        [DataMember]
        [CustomProtoMember(Order = 6, IsRequired = false)]
        public ActionType ActionType
        {
            get { return actionType; }

            set
            {
                if (value == actionType)
                {
                    return;
                }

                actionType = value;
            }
        }

        [OptionalField]
        private int actionGroup;

        /// <summary>
        /// optional: if the message is assigned to an action group, this can hold the group id
        /// </summary>
        [DataMember]
        [CustomProtoMember(Order = 7, IsRequired = false)]
        public int ActionGroup
        {
            get { return actionGroup; }

            set
            {
                if (value == actionGroup)
                {
                    return;
                }

                actionGroup = value;
            }
        }

        /// <summary>
        /// default constructor
        /// </summary>
        public InitiationData()
        {
        }

        /// <summary>
        /// copy constructor
        /// /// </summary>
        public InitiationData(InitiationData initiationdata)
        {
            // The ids are copied through SmsObjectId's copy constructor, so the new instance does
            // not share them with the source. Null ids stay null. A null source argument throws
            // NullReferenceException here.
            if (initiationdata.initiator != null)
            {
                initiator = new SmsObjectId(initiationdata.initiator);
            }

            // The remaining members are copied by assignment.
            initiatordate = initiationdata.initiatordate;

            if (initiationdata.user != null)
            {
                user = new SmsObjectId(initiationdata.user);
            }

            subsystemdate = initiationdata.subsystemdate;
            flags = initiationdata.flags;
            actionType = initiationdata.actionType;
            actionGroup = initiationdata.actionGroup;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InitiationData"/> class.
        /// </summary>
        /// <param name="initiator">The data's initiator.</param>
        public InitiationData(SmsObjectId initiator)
            : this(initiator, Base.DateTimeWithTimeZoneInfo.Now, null, InitiationFlags.None)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InitiationData"/> class.
        /// </summary>
        /// <param name="initiator">The currently Initiator</param>
        /// <param name="actionType">The type of the action</param>
        /// <param name="actionGroup">The action group's identifier.</param>
        public InitiationData(SmsObjectId initiator, ActionType actionType, int actionGroup)
            : this(initiator, Base.DateTimeWithTimeZoneInfo.Now, null, InitiationFlags.None, null, actionType, actionGroup)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InitiationData"/> class.
        /// </summary>
        /// <param name="initiator">The currently Initiator</param>
        /// <param name="initiatordate">The Date, the <paramref name="initiator"/> created or forwarded the message.</param>
        /// <param name="subsystemdate">An optional subsystem date-time stamp as externally provided new DateTime (respectively time stamp)</param>
        public InitiationData(SmsObjectId initiator, DateTimeWithTimeZoneInfo initiatordate, DateTimeWithTimeZoneInfo? subsystemdate = null)
            : this(initiator, initiatordate, null, InitiationFlags.None, subsystemdate)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InitiationData"/> class.
        /// </summary>
        /// <param name="initiator">The currently Initiator</param>
        /// <param name="initiatordate">The Date, the <paramref name="initiator"/> created or forwarded the message.</param>
        /// <param name="user">The user sent the Message</param>
        /// <param name="flags">The optional InitiationFlags. By default, it's initialized to <see cref="InitiationFlags.None"/></param>
        /// <param name="subsystemdate">An optional subsystem date-time stamp as externally provided new DateTime (respectively time stamp)</param>
        /// <param name="actionType">Optional ActionType.</param>
        /// <param name="actionGroup">Optional ActionGroup identifier.</param>        
        public InitiationData(SmsObjectId initiator, DateTimeWithTimeZoneInfo initiatordate, SmsObjectId user = null, InitiationFlags flags = InitiationFlags.None, DateTimeWithTimeZoneInfo? subsystemdate = null, ActionType actionType = ActionType.Undefined, int actionGroup = 0)
        {
            // Fields are assigned directly, bypassing the setters. Null initiator, null user and
            // an empty subsystemdate are stored as given.
            this.initiator = initiator;
            this.initiatordate = initiatordate;
            this.user = user;
            this.flags = flags;
            this.subsystemdate = subsystemdate;
            this.actionType = actionType;
            this.actionGroup = actionGroup;
        }

        /// <summary>
        /// checks if two InitiationData differ.
        /// </summary>
        /// <param name="left">to left</param>
        /// <param name="right">to right</param>
        /// <returns>comparing result</returns>
        public static bool operator !=(InitiationData left, InitiationData right)
        {
            // A null left operand is handled here because calling Equals on it would throw. Two
            // nulls count as equal, so != is false.
            if (ReferenceEquals(left, null))
            {
                return !ReferenceEquals(right, null);
            }

            return !left.Equals(right);
        }

        /// <summary>
        /// Tests, weather a given InitiationFlag is set in the Flags field
        /// </summary>
        /// <param name="flag">The flag to test.</param>
        /// <returns>
        ///   <c>true</c> if the specified flag is set; otherwise, <c>false</c>.</returns>
        public bool IsInitiationFlagSet(InitiationFlags flag)
        {
            // This is true only when every bit of flag is already in Flags. For example, Flags
            // 0101 with flag 0100 gives 0101, which is true, but flag 0110 gives 0111, which is
            // false. InitiationFlags.None is always reported as set.
            return (Flags | flag) == Flags;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Null ids and an empty subsystem date are left out of the text. Flags are printed in
            // binary after a byte cast, e.g. 5 prints as "101". ActionType and ActionGroup are not
            // shown.
            return String.Format(
                "<{0}InitDate:{1}{2}{3}{4}>",
                this.initiator != null ? "Itor:" + this.initiator.Item + " " : String.Empty,
                this.initiatordate.ToString(),
                this.user != null ? " User:" + this.user.Item + " " : String.Empty,
                this.subsystemdate.HasValue ? " SubsyDate:" + this.subsystemdate.Value.ToString() : String.Empty,
                " Flags:" + Convert.ToString((byte)this.flags, 2));
        }

        /// <summary>
        /// checks if two InitiationData are equal.
        /// </summary>
        /// <param name="left">to left</param>
        /// <param name="right">to right</param>
        /// <returns>comparing result</returns>
        public static bool operator ==(InitiationData left, InitiationData right)
        {
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }

            return left.Equals(right);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // The hash XORs the same members that Equals compares, so equal instances hash alike.
            // All members are mutable, so changing one while the instance is a hash key makes it
            // unfindable.
            int hashValue = 0;

            if (Initiator != null)
            {
                hashValue ^= Initiator.GetHashCode();
            }

            hashValue ^= InitiatorDate.GetHashCode();

            if (User != null)
            {
                hashValue ^= User.GetHashCode();
            }

            if (SubsystemDate.HasValue)
            {
                // Only a present subsystem date contributes, matching Equals, where two empty
                // dates compare equal.
                hashValue ^= SubsystemDate.GetHashCode();
            }

            hashValue ^= Flags.GetHashCode();
            hashValue ^= ActionType.GetHashCode();
            hashValue ^= ActionGroup.GetHashCode();

            return hashValue;
        }

        /// <summary>
        /// Determines whether the specified <see cref="InitiationData"/> is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="InitiationData"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="InitiationData"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(InitiationData other)
        {
            // Null is never equal to an instance. The == operator relies on this for a non-null
            // left operand.
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (this.initiator != other.Initiator)
            {
                return false;
            }

            if (this.initiatordate != other.InitiatorDate)
            {
                return false;
            }

            if (this.user != other.User)
            {
                return false;
            }

            // Two missing subsystem dates are equal. One present and one missing differ. Two
            // present dates compare by value.
            if ((this.subsystemdate.HasValue != other.SubsystemDate.HasValue) ||
                (this.subsystemdate.HasValue && this.subsystemdate.GetValueOrDefault() != other.SubsystemDate.GetValueOrDefault()))
            {
                return false;
            }

            if (this.flags != other.Flags)
            {
                return false;
            }

            if (this.actionType != other.ActionType)
            {
                return false;
            }

            if (this.actionGroup != other.ActionGroup)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            InitiationData other = obj as InitiationData;
            // This goes through the overloaded ==, which handles a null left operand.
            // Non-InitiationData arguments become null via 'as' and return false.
            if (other == null)
            {
                return false;
            }

            return this.Equals(other);
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // This is a shallow copy: the clone shares the Initiator and User instances with this
            // object, unlike the copy constructor, which creates new ones.
            return this.MemberwiseClone();
        }
    }
}
