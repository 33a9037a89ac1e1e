/*
 * Identifies an event by a sequence number, a timestamp with time zone information, and the
 * customer and site that generated it. Equality, hashing and the == operator all use these four
 * fields. Clone gives a shallow copy. Constructors that are not given a date stamp the event with
 * the current time. Constructors that are not given generator values store -1 for both.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using At.Soldera.Sms2.Shared.Base;
using At.Soldera.Sms2.Shared.Utils;
using MongoDB.Bson.Serialization.Attributes;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    [System.Serializable]
    [BsonIgnoreExtraElements]
    [DataContract]
    [CustomProtoContract(includeTypesAutomatically: true)]
    public class EventId : System.IEquatable<EventId>, System.ICloneable
    {
        private int sequencenumber;
        private DateTimeWithTimeZoneInfo date;
        private int generatorCustomer;
        private int generatorSite;

        [DataMember]
        [CustomProtoMember(Order = 1, IsRequired = true)]
        public int SequenceNumber
        {
            get { return this.sequencenumber; }
            set
            {
                // Skipping an equal value has no effect beyond a plain assignment. The same holds
                // for the other three setters.
                if (value == this.sequencenumber) return;
                else this.sequencenumber = value;
            }
        }

        [CustomProtoMember(Order = 2, IsRequired = true)]
        [DataMember]
        public DateTimeWithTimeZoneInfo Date
        {
            get { return this.date; }
            set
            {
                // Comparison uses the == operator of DateTimeWithTimeZoneInfo.
                if (value == this.date) return;
                else this.date = value;
            }
        }

        [DataMember]
        [CustomProtoMember(Order = 3, IsRequired = true)]
        public int GeneratorCustomer
        {
            get { return this.generatorCustomer; }
            set
            {
                if (value == this.generatorCustomer) return;
                else this.generatorCustomer = value;
            }
        }

        [DataMember]
        [CustomProtoMember(Order = 4, IsRequired = true)]
        public int GeneratorSite
        {
            get { return this.generatorSite; }
            set
            {
                if (value == this.generatorSite) return;
                else this.generatorSite = value;
            }
        }

        /// <summary>
        /// empty object for proto
        /// </summary>
        public EventId()
        { 
        }

        /// <summary>
        /// Copies the four backing fields; the date reference is passed on as it is.
        /// </summary>
        public EventId(EventId evid)
            : this(evid.sequencenumber, evid.date, evid.generatorCustomer, evid.generatorSite)
        {

        }

        /// <summary>
        /// Uses the current time and -1 for both generator customer and generator site.
        /// </summary>
        public EventId(int sequencenumber)
            : this(sequencenumber, DateTimeWithTimeZoneInfo.Now, -1, -1)
        {
        }

        public EventId(int sequencenumber, int generatorCustomer, int generatorSite)
            : this(sequencenumber, DateTimeWithTimeZoneInfo.Now, generatorCustomer, generatorSite)
        {
        }

        public EventId(int sequencenumber, DateTimeWithTimeZoneInfo date, int generatorCustomer, int generatorSite)
        {
            this.sequencenumber = sequencenumber;
            this.date = date;
            this.generatorCustomer = generatorCustomer;
            this.generatorSite = generatorSite;
        }

        #region operators


        public static bool operator !=(EventId left, EventId right)
        {

            if (ReferenceEquals(left, null))
            {
                return !ReferenceEquals(right, null);
            }

            return !left.Equals(right);
        }

        public override string ToString()
        {
            // Renders the sequence number and the date joined by a dash.
            return string.Format("{0}-{1}", this.sequencenumber, this.date);
        }

        public static bool operator ==(EventId left, EventId right)
        {
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }
            return left.Equals(right);
        }

        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        public override int GetHashCode()
        {
            // Mixes the fields with XOR. For example, sequence 1 gives (1+24)<<2 = 100, which is
            // XORed with the date hash shifted left by 4 and then with the customer and site
            // values unshifted.
            int result = 0;
            result ^= (this.SequenceNumber + 0x18) << 2;
            result ^= this.Date.GetHashCode() << 4;
            result ^= this.GeneratorCustomer;
            result ^= this.GeneratorSite;
            return result;
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "System.Object")]
        public bool Equals(EventId other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // Compares all four fields in turn and returns false at the first difference.
            if (this.sequencenumber != other.SequenceNumber)
            {
                return false;
            }

            if (this.date != other.Date)
            {
                return false;
            }

            if (this.generatorCustomer != other.GeneratorCustomer)
            {
                return false;
            }

            if (this.generatorSite != other.GeneratorSite)
            {
                return false;
            }

            return true;
        }

        [SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "System.Object")]
        public override bool Equals(object obj)
        {
            // A null argument or an argument of another type gives false before the typed
            // comparison runs.
            var other = obj as EventId;
            return !ReferenceEquals(other, null) && this.Equals(other);
        }

        public object Clone()
        {
            // MemberwiseClone copies each field value into a new instance without copying the
            // objects those fields refer to.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
