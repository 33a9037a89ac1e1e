/*
 * Packs a subsystem's vendor, type and number into one integer, Value = vendor × 10^7 + type ×
 * 10^5 + number; vendor 1, type 3, number 42 give 10300042. Setters recompute Value, and a code
 * built from an integer derives vendor and type from its digits on first read. Equality, hashing
 * and ordering use Value alone, and two text forms convert to and from it.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Subsystem
{
	using System;
	using System.Linq;
	using System.Xml.Serialization;
	using MongoDB.Bson.Serialization.Attributes;
	using MongoDB.Bson.Serialization.Options;
    using System.Reflection;
    using log4net;
    using Auditing;
    using Shared.Utils;

    [Serializable]
	[BsonIgnoreExtraElements]

	public class SubsystemCode : IEquatable<SubsystemCode>, IComparable<SubsystemCode>, IComparable
    {
        public static readonly SubsystemCode EMPTY = new SubsystemCode(SubsystemVendor.EMPTY, SubsystemType.Unknown, 0);

        private static readonly ILog Log =  LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #region fields
        [XmlIgnore]
        private int number;

        [XmlIgnore]
        private SubsystemVendor vendor;

        [XmlIgnore]
        private SubsystemType type = SubsystemType.Unknown;

        #endregion

        #region properties

        public SubsystemVendor Vendor
        {
            get
            {
                // Derived on first read from the digits above 10^7, with an empty name; a Value of
                // 1,000,000,000 or more gives a vendor number above 99, which the SubsystemVendor
                // constructor rejects.
                return this.vendor ?? (this.vendor = new SubsystemVendor((this.Value / (int) Math.Pow(10, 7)), string.Empty));
            }

            set
            {
                this.vendor = value;
                // Type.GetHashCode() serves as the type's numeric part here and in every other
                // formula.
                Value = this.vendor.Value * (int)Math.Pow(10, 7) + this.Type.GetHashCode() * (int)Math.Pow(10, 5) + this.number;
            }
        }

        public SubsystemType Type
        {
            get
            {
                // While the field is Unknown, the type is read from the two digits at 10^5 and
                // 10^6: 10300042 / 100000 % 100 = 3. A numeric string parses to that enum value
                // even when no member has that number.
                if (this.type == SubsystemType.Unknown)
                {
                    Enum.TryParse((this.Value / (int)Math.Pow(10, 5) % 100).ToString(), out this.type);
                }
                return this.type;
            }
            set
            {
                this.type = value;
                Value = this.Vendor.Value*(int) Math.Pow(10, 7) + this.type.GetHashCode()*(int) Math.Pow(10, 5) + this.number;
            }
        }

        public int Number
        {
            get
            {
                return this.number;
            }
            set
            {
                this.number = value;
                Value = Vendor.Value * (int)Math.Pow(10, 7) + Type.GetHashCode() * (int)Math.Pow(10, 5) + this.number;
            }
        }

        [XmlIgnore]
        [BsonIgnore]
        public int Value { get; private set; }

        #endregion
        public SubsystemCode()
        { }
        public SubsystemCode(SubsystemVendor vendor, SubsystemType type, int number)
        {
            this.vendor = vendor;
            this.type = type;

            // Numbers above 99999 are clamped with a warning so they fit the five low digits;
            // 123456 becomes 99999.
            if (number > 99999)
            {
                Log.WarnFormat("Invalid number for subsystemcode number {0} set it to 99999", number);
                this.number = 99999;
            }
            else
            {
                this.number = number;
            }
            Value = Vendor.Value * (int)Math.Pow(10, 7) + Type.GetHashCode() * (int)Math.Pow(10, 5) + Number;
        }

        /// <summary>
        /// Value is kept as given and the number is its five low digits, so 10300042 gives 42;
        /// vendor and type are left for the getters to derive.
        /// </summary>
        public SubsystemCode(int fullNumber)
        {
            this.Value = fullNumber;
            this.number = fullNumber % (int)Math.Pow(10, 5);
        }
        #region equals
        public static bool operator ==(SubsystemCode left, SubsystemCode right)
        {
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }
            return left.Equals(right);
        }

        public static bool operator !=(SubsystemCode left, SubsystemCode right)
        {
            if (ReferenceEquals(left, null))
            {
                return !ReferenceEquals(right, null);
            }

            return !left.Equals(right);
        }

        /// <summary>
        /// Only Value is compared, so vendors with different names but the same number count as
        /// equal here.
        /// </summary>
        public bool Equals(SubsystemCode other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            return this.Value == other.Value;
        }

        public int CompareTo(SubsystemCode other)
        {
            // This null test goes through the overloaded operator, which handles a null argument
            // without recursion.
            if (other == null)
            {
                throw new ArgumentException("Object is not a SubsystemCode");
            }
            return this.Value.CompareTo(other.Value);
        }
        #endregion

        #region overrides
        public override bool Equals(object obj)
        {
            return this.Equals(obj as SubsystemCode);
        }

        public int CompareTo(object obj)
        {
            // A non-code argument fails in the cast; null passes through and ends in the
            // ArgumentException above.
            return CompareTo((SubsystemCode) obj);
        }

        public override int GetHashCode()
        {
            return Value;
        }
        #endregion

        public string CodeShort
        {
            get
            {
                // Drops padding: vendor 1, type 3, number 42 give 1-3-42, and vendor 0 prints as
                // 0.
                return String.Format("{0}-{1}-{2}",
                    Vendor.Value == 0 ? "0" : (Vendor.Value.ToString("D2").TrimStart(new char[] { '0' })),
                    Type.GetHashCode(),
                    Number
                );
            }
        }
        public string CodeFull
        {
            get
            {
                return ToString();
            }
        }

        public override string ToString()
        {
            // Pads to two, two and five digits, so the same code reads 01-03-00042.
            return $"{Vendor.Value:D2}-{Type.GetHashCode():D2}-{Number:D5}";
        }

        /// <summary>
        /// Parses the short form's three dash-separated numbers with a fixed vendor name; any
        /// failure, such as null input, missing parts, non-numeric text or a vendor outside 0–99,
        /// logs a warning and returns EMPTY.
        /// </summary>
        public static SubsystemCode FromCodeShort(string codeShort)
        {
            try
            {
                var parts = codeShort.Split(new char[] {'-'});
                return new SubsystemCode(new SubsystemVendor(int.Parse(parts[0]), "SOLDERA"),
                    (SubsystemType) int.Parse(parts[1]),
                    int.Parse(parts[2]));
            }
            catch
            {
                Log.WarnFormat("Creating a SubsystemCode from shortCode {0} was not possible ! Returning Empty Subsystem !", codeShort);
            }
            return EMPTY;
        }
    }
}
