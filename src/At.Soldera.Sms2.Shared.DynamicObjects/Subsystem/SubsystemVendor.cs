/*
 * Identifies a subsystem vendor by a number from 0 to 99 and a name; equality and hashing include
 * both, and ordering sorts by number, then by name.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Subsystem
{
	using System;
    using MongoDB.Bson.Serialization.Attributes;
    using System.Xml.Serialization;
    using Auditing;
    using Base;
    using MongoDB.Bson.Serialization.Options;
    using Shared.Utils;

    [Serializable]
	[BsonIgnoreExtraElements]
    
	public class SubsystemVendor : IEquatable<SubsystemVendor>, IComparable<SubsystemVendor>, IComparable
    {
        public static readonly SubsystemVendor EMPTY = new SubsystemVendor(0, string.Empty);
        /// <summary>
        /// DEMO shares number 0 with EMPTY, so the two differ only by name: unequal here, yet
        /// identical inside a SubsystemCode's Value.
        /// </summary>
        public static readonly SubsystemVendor DEMO = new SubsystemVendor(0, "SOLDERA - DEMO");
        public static readonly SubsystemVendor SOLDERA = new SubsystemVendor(1, "SOLDERA");

        #region properties

        public int Value { get; set; }

		public string Name { get; set; }
		#endregion

		public SubsystemVendor(int value, string name)
		{
            // Only this constructor checks the range; the parameterless one and the property
            // setters accept any value.
            if(value > 99 || value < 0)
            {
                throw new ArgumentException("Value must be between 0 and 99","value");
            }
		    this.Value = value;
			this.Name = name;
		}

		public SubsystemVendor()
		{ }


		#region equals
		public static bool operator ==(SubsystemVendor left, SubsystemVendor right)
		{
			if (ReferenceEquals(left, null))
			{
				return ReferenceEquals(right, null);
			}
			return left.Equals(right);
		}

		public static bool operator !=(SubsystemVendor left, SubsystemVendor right)
		{
			if (ReferenceEquals(left, null))
			{
				return !ReferenceEquals(right, null);
			}

			return !left.Equals(right);
		}

		public bool Equals(SubsystemVendor other)
		{
			if (ReferenceEquals(other, null))
			{
				return false;
			}

			return this.Name == other.Name && this.Value == other.Value;
		}

		#endregion

		#region overrides

		public override bool Equals(object obj)
		{
			return this.Equals(obj as SubsystemVendor);
		}

        public int CompareTo(SubsystemVendor other)
        {
            if (other == null)
            {
                throw new ArgumentException("Object is not a SubsystemVendor");
            }
	        var retInit = this.Value.CompareTo(other.Value);
	        if (retInit == 0)
	        {
		        // A tie on number falls back to a culture-sensitive name comparison.
		        retInit = this.Name.CompareTo(other.Name);
	        }
	        return retInit;
        }
        public int CompareTo(object obj)
        {
            return CompareTo((SubsystemVendor)obj);
        }
		public override int GetHashCode()
		{
		    // Hashing the text form keeps hash codes consistent with Equals, since both cover
		    // number and name.
		    return ToString().GetHashCode();
		}


		#endregion


        public override string ToString()
        {
            // Number 0 prints as 0, others as two digits: number 1 with name X gives 01-X.
            return string.Format("{0}-{1}", Value == 0 ? "0" : Value.ToString("D2"), Name);
        }
	}
}
