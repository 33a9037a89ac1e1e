/*
 * Identifies an object by system, object type, customer, site, instance and an item string. It is
 * serialized through data contracts, a proto contract and MongoDB BSON. Value equality, hashing
 * and ordering all cover the same six fields, so instances can serve as dictionary keys and sort
 * keys. Equals(SmsObjectId) is virtual, so Equals(object) and the == operator dispatch to a
 * subclass override. ToString, ToInsertValue and ToArray render the same six fields in the same
 * order for display, SQL-style value tuples and object arrays.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using At.Soldera.Sms2.Shared.Base;
using At.Soldera.Sms2.Shared.DynamicObjects.Subsystem;
using At.Soldera.Sms2.Shared.Utils;
using At.Soldera.Sms2.Shared.Utils.Configuration;
using MongoDB.Bson.Serialization.Attributes;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Element
{
    [Serializable]
    [BsonIgnoreExtraElements]
    [DataContract]
    [KnownType(typeof(SmsElementObjectId))]
    [CustomProtoContract(includeTypesAutomatically: true)]
    [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
    public class SmsObjectId : IEquatable<SmsObjectId>, IComparable<SmsObjectId>, IComparable
    {
        /// <summary>
        /// Cached wrapper for AddrSystem. It is rebuilt on demand whenever its value no longer
        /// matches AddrSystem.
        /// </summary>
        private SubsystemCode system;
        private string item;

        #region Properties

        [IgnoreDataMember]
        [XmlIgnore]
        public SubsystemCode System
        {
            // If AddrSystem was changed directly after the wrapper was cached (for example 3
            // becomes 5), the stale wrapper is replaced with a new SubsystemCode(5). The property
            // is ignored by data contract and XML serialization, so only AddrSystem is
            // transmitted.
            get { return this.system != null && this.system.Value == this.AddrSystem ? this.system : (this.system = new SubsystemCode(this.AddrSystem)); }
            set
            {
                // A null code is rejected because AddrSystem is an int and has no value to take
                // from it.
                if (value == null)
                {
                    throw new ArgumentNullException("Value of System must not be null !");
                }

                this.system = value;
                // Writes through to AddrSystem so that the cache check in the getter succeeds on
                // the next read.
                this.AddrSystem = this.system.Value;
            }
        }

        [DataMember]
        [CustomProtoMember(Order = 1, IsRequired = true)]
        public int AddrSystem { get; set; }

        [DataMember]
        [CustomProtoMember(Order = 2, IsRequired = true)]
        public int ObjectTypeId { get; set; }

        [DataMember]
        [CustomProtoMember(Order = 3, IsRequired = true)]
        public int Customer { get; set; }

        [DataMember]
        [CustomProtoMember(Order = 4, IsRequired = true)]
        public int Site { get; set; }

        [DataMember]
        [CustomProtoMember(Order = 5, IsRequired = true)]
        public int Instance { get; set; }

        [DataMember]
        [CustomProtoMember(Order = 6, IsRequired = false)]
        public string Item
        {
            get { return this.item; }
            // Interns non-null values, so many ids that share an item string reuse one string
            // instance; null is stored as null.
            set { this.item = value == null ? null : string.Intern(value); }
        }
        #endregion

        #region Constructors

        public SmsObjectId()
        {
        }

        /// <summary>
        /// A null source leaves every field at its default: zeros and a null Item.
        /// </summary>
        public SmsObjectId(SmsObjectId obj)
        {
            if (obj == null)
            {
                return;
            }

            // A null Item in the source becomes an empty string in the copy.
            this.Item = obj.Item ?? string.Empty;
            this.Customer = obj.Customer;
            this.Instance = obj.Instance;
            this.Site = obj.Site;
            this.AddrSystem = obj.AddrSystem;
            this.ObjectTypeId = obj.ObjectTypeId;
        }

        /// <summary>
        /// Unlike the copy constructor, this overload keeps a null Item as null. The source's
        /// System and ObjectType map to AddrSystem and ObjectTypeId.
        /// </summary>
        public SmsObjectId(SmsObjectIdElement obj)
        {
            if (obj == null)
            {
                return;
            }

            this.Item = obj.Item;
            this.Customer = obj.Customer;
            this.Instance = obj.Instance;
            this.Site = obj.Site;
            this.AddrSystem = obj.System;
            this.ObjectTypeId = obj.ObjectType;
        }

        public SmsObjectId(int system, int objectTypeId, int customer, int site, int instance, string item)
        {
            this.AddrSystem = system;
            this.Customer = customer;
            this.Site = site;
            this.Instance = instance;
            this.ObjectTypeId = objectTypeId;
            // A null item is stored as an empty string.
            this.Item = item ?? string.Empty;
        }

        #endregion

        #region ToString()

        /// <summary>
        ///     Returns a <see cref="T:System.String" /> that represents the current <see cref="System.Object" />.
        /// </summary>
        /// <returns>
        ///     A <see cref="T:System.String" /> that represents the current <see cref="System.Object" />.
        /// </returns>
        public override string ToString()
        {
            // Example: system 3, type 12, customer 1, site 2, instance 7 and item "A" give
            // "3/12/1/2/7/A". A null Item is written as "(null)".
            var sb = new StringBuilder(48);
            sb.Append(this.AddrSystem);
            sb.Append("/");
            sb.Append(this.ObjectTypeId);
            sb.Append("/");
            sb.Append(this.Customer);
            sb.Append("/");
            sb.Append(this.Site);
            sb.Append("/");
            sb.Append(this.Instance);
            sb.Append("/");
            sb.Append(this.Item ?? "(null)");

            return sb.ToString();
        }

        #endregion

        #region ToInsertValue

        /// <summary>
        ///     ToInsertValue
        /// </summary>
        /// <returns></returns>
        public string ToInsertValue()
        {
            // Builds a parenthesised SQL-style value tuple. The same example gives "(3, 12, 1, 2,
            // 7, 'A')". An item a'b is written as 'a''b', and a null Item becomes an unquoted
            // null.
            var sb = new StringBuilder(60);
            sb.Append("(");
            sb.Append(this.AddrSystem);
            sb.Append(", ");
            sb.Append(this.ObjectTypeId);
            sb.Append(", ");
            sb.Append(this.Customer);
            sb.Append(", ");
            sb.Append(this.Site);
            sb.Append(", ");
            sb.Append(this.Instance);
            sb.Append(", ");
            sb.Append(this.Item == null ? "null)" : "'" + this.Item.Replace("'", "''") + "')");

            return sb.ToString();
        }

        /// <summary>
        /// Element order matches ToString and ToInsertValue: system, type, customer, site,
        /// instance, item.
        /// </summary>
        public object[] ToArray()
        {
            return new object[]
            {
                this.AddrSystem,
                this.ObjectTypeId,
                this.Customer,
                this.Site,
                this.Instance,
                this.Item
            };
        }

        #endregion

        /// <param name="system"></param>
        /// <param name="objectTypeId"></param>
        /// <param name="customer"></param>
        /// <param name="site"></param>
        /// <param name="instance"></param>
        /// <param name="item"></param>
        /// <summary>
        ///     Creates the specified system.
        /// </summary>
        /// <param name="system">The system.</param>
        /// <param name="objectTypeId">The objectTypeid.</param>
        /// <param name="customer">The customer.</param>
        /// <param name="site">The site.</param>
        /// <param name="instance">The instance.</param>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
        public static SmsObjectId Create(int system, int objectTypeId, int customer, int site, int instance,
            string item = null)
        {
            // A null item becomes an empty string, so ids created here never carry a null Item.
            return new SmsObjectId(system, objectTypeId, customer, site, instance, item ?? string.Empty);
        }

        /// <summary>
        /// Create via Hi Object
        /// </summary>
        /// <param name="hi"></param>
        /// <param name="system"></param>
        /// <param name="objectTypeId"></param>
        /// <param name="instance"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static SmsObjectId Create(HiElement hi, int system, int objectTypeId, int instance, string item = null)
        {
            // Customer and site come from the given element's own id. The other address fields are
            // passed in by the caller.
            return new SmsObjectId(system, objectTypeId, hi.SmsObjectId.Customer, hi.SmsObjectId.Site, instance, item ?? string.Empty);
        }

        #region EqualityComparer

        /// <summary>
        ///     Implements the operator ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(SmsObjectId left, SmsObjectId right)
        {
            // Two null references are equal, and a null left side never equals a non-null right
            // side; otherwise the virtual Equals decides.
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
        public static bool operator !=(SmsObjectId left, SmsObjectId right)
        {
            if (ReferenceEquals(left, null))
            {
                return !ReferenceEquals(right, null);
            }

            return !left.Equals(right);
        }

        public int CompareTo(SmsObjectId obj)
        {
            // Ordering: AddrSystem, ObjectTypeId, Item, Instance, Site, Customer. This differs
            // from the field order of ToString but covers the same six fields as Equals.
            var result = this.AddrSystem.CompareTo(obj.AddrSystem);

            if (result == 0)
            {
                result = this.ObjectTypeId.CompareTo(obj.ObjectTypeId);
                if (result == 0)
                {
                    // string.Compare is culture-sensitive and places a null Item before any
                    // non-null string.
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
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Any argument that is not an SmsObjectId, including null, raises an ArgumentException
        /// rather than returning an order.
        /// </summary>
        public int CompareTo(object other)
        {
            var sms = other as SmsObjectId;
            if (sms == null)
            {
                throw new ArgumentException("Object is not a SMSObjectId");
            }
            return CompareTo(sms);
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "System.Object")]
        public virtual bool Equals(SmsObjectId otherobj)
        {
            if (ReferenceEquals(otherobj, null))
            {
                return false;
            }

            // Identity shortcut that skips the field comparison.
            if (ReferenceEquals(this, otherobj))
            {
                return true;
            }

            // Item is compared with string equality, so an empty Item and a null Item are not
            // equal.
            return this.ObjectTypeId == otherobj.ObjectTypeId &&
                   this.AddrSystem == otherobj.AddrSystem &&
                   this.Customer == otherobj.Customer &&
                   this.Instance == otherobj.Instance &&
                   this.Site == otherobj.Site &&
                   this.Item == otherobj.Item;
        }

        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "System.Object")]
        public override bool Equals(object obj)
        {
            // The call is virtual, so on an SmsElementObjectId this reaches its override and the
            // group fields take part.
            return obj is SmsObjectId && Equals((SmsObjectId) obj);
        }

        /// <returns>Hashwert</returns>
        public override int GetHashCode()
        {
            // Hashes the six fields that Equals compares.
            return Hashing.Hash(this.AddrSystem, this.ObjectTypeId, this.Customer, this.Site, this.Instance, this.Item);
        }

        #endregion
    }
}
