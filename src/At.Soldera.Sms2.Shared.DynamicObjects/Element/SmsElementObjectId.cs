/*
 * Extends the base object id with a group type, a group subsystem, a position within the group and
 * an element text. Equality, hashing and the typed CompareTo add only GroupType and
 * GroupTypeSubsystem to the base fields. Two ids that differ only in SequenceInGroup or
 * Elementtext therefore count as equal and sort together. The non-generic IComparable comes from
 * SmsObjectId, whose CompareTo(object) calls the base typed CompareTo. That path compares only the
 * base fields and never looks at the group fields.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using At.Soldera.Sms2.Shared.Utils;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Element
{
    [Serializable]
    [DataContract]
    [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
    public class SmsElementObjectId : SmsObjectId, IEquatable<SmsElementObjectId>, IComparable<SmsElementObjectId>, IComparable
    {
        /// <summary>
        /// Marker value used as the default SequenceInGroup when a constructor is called without an
        /// explicit position.
        /// </summary>
        public const int DefaultSequence = -1;

        #region Properties
        [DataMember]
        public int GroupType { get; set; }

        [DataMember]
        public int GroupTypeSubsystem { get; set; }

        [DataMember]
        public int SequenceInGroup { get; set; }

        [DataMember]
        public string Elementtext { get; set; }
        #endregion

        #region Constructors

        public SmsElementObjectId()
        {
            
        }

        /// <summary>
        /// The base copy constructor copies the address fields and turns a null Item into an empty
        /// string; the four element fields are then copied as they are.
        /// </summary>
        public SmsElementObjectId(SmsElementObjectId obj)
            : base(obj)
        {
            this.GroupType = obj.GroupType;
            this.GroupTypeSubsystem = obj.GroupTypeSubsystem;
            this.SequenceInGroup = obj.SequenceInGroup;
            this.Elementtext = obj.Elementtext;
        }

        /// <summary>
        /// The parameter order here (system, customer, site, instance, item, objectTypeId) differs
        /// from the base constructor's order (system, objectTypeId, customer, site, instance,
        /// item), so the arguments are re-ordered in the base call.
        /// </summary>
        public SmsElementObjectId(int system, int customer, int site, int instance, string item, int objectTypeId,
                                  int groupType, int groupTypeSystem, int sequenceInGroup = DefaultSequence)
            : base(system, objectTypeId, customer, site, instance, item)
        {
            this.GroupType = groupType;
            this.GroupTypeSubsystem = groupTypeSystem;
            this.SequenceInGroup = sequenceInGroup;
            this.Elementtext = null;
        }

        /// <summary>
        /// Takes all six address fields from an existing id, while the new instance gets its own
        /// copy of them; Elementtext stays null in this overload.
        /// </summary>
        public SmsElementObjectId(SmsObjectId id, int groupType, int groupTypeSystem, int sequenceInGroup = DefaultSequence)
            : base(id.AddrSystem, id.ObjectTypeId, id.Customer, id.Site, id.Instance, id.Item)
        {
            this.GroupType = groupType;
            this.GroupTypeSubsystem = groupTypeSystem;
            this.SequenceInGroup = sequenceInGroup;
            this.Elementtext = null;
        }

        /// <summary>
        /// Same as the overload above, but also sets Elementtext; sequenceInGroup stays last so
        /// that it can keep its default.
        /// </summary>
        public SmsElementObjectId(int system, int customer, int site, int instance, string item, int objectTypeId,
                                  int groupType, int groupTypeSystem, string elementtext,
                                  int sequenceInGroup = DefaultSequence)
            : base(system, objectTypeId, customer, site, instance, item)
        {
            this.GroupType = groupType;
            this.GroupTypeSubsystem = groupTypeSystem;
            this.SequenceInGroup = sequenceInGroup;
            this.Elementtext = elementtext;
        }

        public SmsElementObjectId(SmsObjectId id, int groupType, int groupTypeSystem, string elementtext, int sequenceInGroup = DefaultSequence)
            : base(id.AddrSystem, id.ObjectTypeId, id.Customer, id.Site, id.Instance, id.Item)
        {
            this.GroupType = groupType;
            this.GroupTypeSubsystem = groupTypeSystem;
            this.SequenceInGroup = sequenceInGroup;
            this.Elementtext = elementtext;
        }
        #endregion

        #region EqualityComparer

        /// <summary>
        ///     Implements the operator ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(SmsElementObjectId left, SmsElementObjectId right)
        {
            // Two null references are equal, and a null left side never equals a non-null right
            // side; otherwise the typed Equals decides.
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }

            return left.Equals(right);
        }

        /// <summary>
        ///     Implements the operator !=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(SmsElementObjectId left, SmsElementObjectId right)
        {
            if (ReferenceEquals(left, null))
            {
                return !ReferenceEquals(right, null);
            }

            return !left.Equals(right);
        }

        /// <summary>
        ///     CompareTo
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(SmsElementObjectId obj)
        {
            // Ordering: AddrSystem, ObjectTypeId, Item, Instance, Site and Customer, then
            // GroupType and GroupTypeSubsystem. Each later key is consulted only when all earlier
            // keys tie.
            var result = this.AddrSystem.CompareTo(obj.AddrSystem);

            if (result == 0)
            {
                result = this.ObjectTypeId.CompareTo(obj.ObjectTypeId);
                if (result == 0)
                {
                    result = string.Compare(this.Item, obj.Item);
                    if (result == 0)
                    {
                        result = this.Instance.CompareTo(obj.Instance);
                        if (result == 0)
                        {
                            result = this.Site.CompareTo(obj.Site);
                            if (result == 0)
                            {
                                result = this.Customer.CompareTo(obj.Customer);
                                if (result == 0)
                                {
                                    // The group fields break ties only after all six base fields
                                    // are equal, so ids of one base object sort next to each
                                    // other.
                                    result = this.GroupType.CompareTo(obj.GroupType);
                                    if (result == 0)
                                    {
                                        result = this.GroupTypeSubsystem.CompareTo(obj.GroupTypeSubsystem);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "System.Object")]
        public bool Equals(SmsElementObjectId otherobj)
        {
            if (ReferenceEquals(otherobj, null))
            {
                return false;
            }

            // SequenceInGroup and Elementtext are not part of equality, which keeps this
            // consistent with GetHashCode and CompareTo.
            if (this.ObjectTypeId == otherobj.ObjectTypeId &&
                this.AddrSystem == otherobj.AddrSystem &&
                this.Customer.CompareTo(otherobj.Customer) == 0 &&
                this.Instance.CompareTo(otherobj.Instance) == 0 &&
                this.Site.CompareTo(otherobj.Site) == 0 &&
                this.GroupType.CompareTo(otherobj.GroupType) == 0 &&
                this.GroupTypeSubsystem.CompareTo(otherobj.GroupTypeSubsystem) == 0 &&
                this.Item == otherobj.Item)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// An argument that is a plain SmsObjectId yields null from the cast, so the result is
        /// false even when all base fields match.
        /// </summary>
        public override bool Equals(SmsObjectId otherobj)
        {
            return this.Equals(otherobj as SmsElementObjectId);
        }

        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "System.Object")]
        public override bool Equals(object obj)
        {
            return Equals(obj as SmsElementObjectId);
        }

        /// <returns>Hashwert</returns>
        public override int GetHashCode()
        {
            // Hashes exactly the eight fields compared in Equals, so equal ids produce equal
            // hashes.
            return Hashing.Hash(this.AddrSystem, this.ObjectTypeId, this.Customer, this.Site, this.Instance, this.GroupType, this.GroupTypeSubsystem, this.Item);
        }

        #endregion
    }
}
