using System;
using System.Globalization;
using System.Runtime.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using At.Soldera.Sms2.Shared.DynamicObjects.Annexes;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;
using At.Soldera.Sms2.Shared.Base;
using At.Soldera.Sms2.Shared.Utils;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    /// <summary>
    /// An extended Version of <see cref="MessageCode"/> allowing an extra
    /// annex XmlString.
    /// </summary>
    /// <remarks>
    /// Use the <see cref="MessageCode"/> annex for tool boxing mostly.
    /// </remarks>
    [Serializable]
    [CustomProtoContract(true)]
    [DataContract]
    [BsonIgnoreExtraElements]
    public struct MessageCodeExtended : IEquatable<MessageCodeExtended>, IComparable<MessageCodeExtended>, IComparable
    {
        /// <summary>
        /// The XML string is the serialized state. annex below is only a parsed cache of it.
        /// </summary>
        private string annexXmlValue;

        /// <summary>
        /// The cache is excluded from every serializer, so after deserialization it is null and is
        /// rebuilt on the first Annex read.
        /// </summary>
        [NonSerialized]
        [System.Xml.Serialization.XmlIgnore]
        private Annex annex;

        /// <summary>
        /// Annex zu diesem MessageCode.
        /// </summary>
        /// <remarks>Der Annex wird gecached, die erste Anfrage nach diesem Wert füllt den Cache.</remarks>
        [System.Xml.Serialization.XmlIgnore]
        [BsonIgnore]
        [IgnoreDataMember]
        public Annex Annex
        {
            get
            {
                // The parse result is stored in this struct only. Reading through a copy, such as
                // a property result or readonly field, parses again each time, and a null parse
                // result is never cached.
                return this.annex ?? (this.annex = Annex.FromXmlString(this.annexXmlValue, false));
            }
        }

        [DataMember]
        [CustomProtoMember(Order = 1, IsRequired = true)]
        public string AnnexXmlValue
        {
            get { return annexXmlValue; }

            set
            {
                if (value == annexXmlValue)
                {
                    return;
                }

                annexXmlValue = value;
                // The cache must be dropped so the next Annex read parses the new XML instead of
                // returning the old annex.
                annex = null;
            }
        }

        private MessageCode messageCode;

        [DataMember]
        [CustomProtoMember(Order = 2, IsRequired = true)]
        public MessageCode MessageCode
        {
            get { return messageCode; }

            set
            {
                // Replacing the code leaves the annex and its cache untouched.
                messageCode = value;
            }
        }

        /// <summary>
        /// This reads and writes the status inside messageCode. It is also serialized separately
        /// from MessageCode as member 3.
        /// </summary>
        [DataMember]
        [CustomProtoMember(Order = 3, IsRequired = true)]
        public int Status
        {
            get { return messageCode.Status; }

            set
            {
                // This works because messageCode is a field. Mutating it through the MessageCode
                // property would only change a temporary copy.
                messageCode.Status = value;
            }
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="sc"></param>
        public MessageCodeExtended(MessageCodeExtended sc)
        {
            this.messageCode = sc.messageCode;
            this.annexXmlValue = sc.annexXmlValue;
            // The copy's annex is parsed again from the XML rather than sharing the source's
            // cached instance.
            this.annex = Annex.FromXmlString(this.annexXmlValue, false);
        }

        /// <summary>
        /// create a messagecode with an annex
        /// </summary>
        /// <param name="messageCode">MessageCode</param>
        /// <param name="annex">annex</param>
        public MessageCodeExtended(MessageCode messageCode, string annex)
        {
            this.messageCode = messageCode;
            this.annexXmlValue = annex;
            this.annex = Annex.FromXmlString(this.annexXmlValue, false);
        }

        /// <summary>
        /// create a messagecode without an annex
        /// </summary>
        /// <param name="messageCode">MessageCode</param>
        public MessageCodeExtended(MessageCode messageCode)
            : this(messageCode, null)
        {
        }

        /// <summary>
        /// create a messagecode
        /// </summary>
        /// <param name="category">category</param>
        /// <param name="function">function</param>
        /// <param name="status">status</param>
        public MessageCodeExtended(int category, int function, int status)
        {
            this.messageCode = new MessageCode(category, function, status);
            // No parse here because there is no XML. The Annex getter parses null on the first
            // read.
            this.annex = null;
            this.annexXmlValue = null;
        }

        /// <summary>
        /// create a messagecode
        /// </summary>
        /// <param name="category">category</param>
        /// <param name="function">function</param>
        /// <param name="status">status</param>
        /// <param name="annex">annex</param>
        public MessageCodeExtended(int category, int function, int status, string annex)
        {
            this.messageCode = new MessageCode(category, function, status);
            this.annexXmlValue = annex;
            this.annex = Annex.FromXmlString(this.annexXmlValue, false);
        }

        /// <summary>
        /// checks if two MessageCodeExtended differ.
        /// </summary>
        /// <param name="left">to left</param>
        /// <param name="right">to right</param>
        /// <returns>comparing result</returns>
        public static bool operator !=(MessageCodeExtended left, MessageCodeExtended right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// checks if two MessageCodeExtended are equal.
        /// </summary>
        /// <param name="left">to left</param>
        /// <param name="right">to right</param>
        /// <returns>comparing result</returns>
        public static bool operator ==(MessageCodeExtended left, MessageCodeExtended right)
        {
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
            int hashValue;
            // Null and empty annexes hash exactly like the bare MessageCode. Any other annex is
            // combined with the code.
            if (string.IsNullOrEmpty(this.annexXmlValue))
            {
                hashValue = this.messageCode.GetHashCode();
            }
            else
            {
                hashValue = Hashing.Hash(this.messageCode, this.annexXmlValue);
            }

            return hashValue;
        }

        /// <summary>
        /// Determines whether the specified <see cref="MessageCodeExtended"/> is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="MessageCodeExtended"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="MessageCodeExtended"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(MessageCodeExtended other)
        {
            // Annex strings compare with ordinal equality, so null and "" are distinct. The cached
            // annex plays no part.
            return this.messageCode == other.MessageCode && this.annexXmlValue == other.annexXmlValue;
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
            return obj is MessageCodeExtended && this.Equals((MessageCodeExtended)obj);
        }

        /// <summary>
        /// Compare one to an object.
        /// </summary>
        /// <param name="other">The other object the one should be compared to.</param>
        /// <returns>Returns a 32-bit signed integer that indicates the lexical relationship between the two comparands.</returns>
        /// <remarks>
        /// Less than zero         
        ///     This instance precedes value in the sort order.
        /// Zero     
        ///     This instance occurs in the same position in the sort order as value.
        /// Greater than zero        
        ///     This instance follows value in the sort order.
        /// </remarks>
        public int CompareTo(MessageCodeExtended other)
        {
            if (messageCode == other.messageCode)
            {
                // Null and empty annexes rank as equal here.
                if (string.IsNullOrEmpty(annexXmlValue) && string.IsNullOrEmpty(other.annexXmlValue))
                {
                    return 0;
                }
                else
                {
                    // Ordinal comparison treats null as less than any string, so a code without an
                    // annex sorts before the same code with one.
                    return string.CompareOrdinal(annexXmlValue, other.annexXmlValue);
                }
            }
            else
            {
                // Codes that differ are ordered by MessageCode alone (function, status, category),
                // and the annex is ignored.
                return messageCode.CompareTo(other.messageCode);
            }
        }

        /// <summary>
        /// Compare one to an object.
        /// </summary>
        /// <param name="obj">The object the one should be compared to.</param>
        /// <returns>Returns a 32-bit signed integer that indicates the lexical relationship between the two comparands.</returns>
        /// <remarks>
        /// Less than zero         
        ///     This instance precedes value in the sort order.
        /// Zero     
        ///     This instance occurs in the same position in the sort order as value.
        /// Greater than zero        
        ///     This instance follows value in the sort order.
        /// </remarks>
        int IComparable.CompareTo(object obj)
        {
            // Only an exact MessageCodeExtended is accepted. A null argument throws
            // NullReferenceException from GetType.
            if (obj.GetType() != typeof(MessageCodeExtended))
            {
                throw new ArgumentException("Argument is not a MessageCodeExtended object.", "obj");
            }

            return this.CompareTo((MessageCodeExtended)obj);
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns>The clone copy.</returns>
        public object Clone()
        {
            // The boxed clone carries the same cached Annex reference as this value, unlike the
            // copy constructor, which parses a new one.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The code is printed as category/function/status followed by the raw XML. A null
            // annex leaves a trailing slash, e.g. "1000/0/0/".
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1}", this.messageCode, this.annexXmlValue);
        }
    }
}
