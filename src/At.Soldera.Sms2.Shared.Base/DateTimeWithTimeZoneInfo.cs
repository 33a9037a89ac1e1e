namespace At.Soldera.Sms2.Shared.Base
{
    using System;
    using System.Globalization;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// A point in time together with the time zone it was taken in.
    /// The instant is kept as UTC ticks, the zone by its id, so that the value is written and read
    /// field by field (see StructBsonSerializer) and compares equal across machines in any time zone.
    /// As XML (e.g. an array of them in an Annex) it is its transfer string.
    /// </summary>
    [Serializable]
    public struct DateTimeWithTimeZoneInfo : IEquatable<DateTimeWithTimeZoneInfo>, IFormattable, IXmlSerializable
    {
        /// <summary>
        /// Splits the UTC instant from the zone id in the transfer string. The round-trip UTC text
        /// never contains ';', so the first one always ends the time part.
        /// </summary>
        private const char TransferSeparator = ';';

        private long utcTicks;

        private string timeZoneId;

        /// <summary>
        /// Initializes a new instance from a DateTime; an unspecified kind counts as this machine's local time.
        /// </summary>
        /// <param name="dateTime">The point in time.</param>
        public DateTimeWithTimeZoneInfo(DateTime dateTime)
        {
            // Local and Unspecified kinds are both converted from this machine's zone. The zone id
            // is always the local one, even for UTC input. Example: Unspecified 12:00 on a UTC+1
            // machine stores the ticks of 11:00 UTC.
            var utc = dateTime.Kind == DateTimeKind.Utc ? dateTime : DateTime.SpecifyKind(dateTime, DateTimeKind.Local).ToUniversalTime();
            this.utcTicks = utc.Ticks;
            this.timeZoneId = TimeZoneInfo.Local.Id;
        }

        /// <summary>
        /// Takes a time that is already UTC. Only its ticks are stored, so its Kind is ignored.
        /// </summary>
        private DateTimeWithTimeZoneInfo(DateTime utcTime, string timeZoneId)
        {
            this.utcTicks = utcTime.Ticks;
            this.timeZoneId = timeZoneId;
        }

        /// <summary>
        /// Gets the current time in this machine's time zone.
        /// </summary>
        public static DateTimeWithTimeZoneInfo Now
        {
            // Uses UtcNow directly, so no local conversion is involved.
            get { return new DateTimeWithTimeZoneInfo(DateTime.UtcNow, TimeZoneInfo.Local.Id); }
        }

        /// <summary>
        /// Gets the earliest point in time.
        /// </summary>
        public static DateTimeWithTimeZoneInfo MinValue
        {
            // MinValue and MaxValue carry the UTC zone, so their Ticks equal their UTC ticks on
            // every machine.
            get { return new DateTimeWithTimeZoneInfo(DateTime.MinValue, TimeZoneInfo.Utc.Id); }
        }

        /// <summary>
        /// Gets the latest point in time.
        /// </summary>
        public static DateTimeWithTimeZoneInfo MaxValue
        {
            get { return new DateTimeWithTimeZoneInfo(DateTime.MaxValue, TimeZoneInfo.Utc.Id); }
        }

        /// <summary>
        /// Gets the point in time as UTC.
        /// </summary>
        public DateTime UtcTime
        {
            get { return new DateTime(this.utcTicks, DateTimeKind.Utc); }
        }

        private DateTime LocalTime
        {
            // Wall clock time in the stored zone, not in this machine's zone.
            get { return TimeZoneInfo.ConvertTimeFromUtc(this.UtcTime, this.TimeZone); }
        }

        /// <summary>
        /// Gets the ticks of the wall clock time of its time zone.
        /// </summary>
        public long Ticks
        {
            // Unlike equality, this depends on the zone: one instant stored with two different
            // zones gives two different Ticks.
            get { return this.LocalTime.Ticks; }
        }

        private TimeZoneInfo TimeZone
        {
            get
            {
                TimeZoneInfo timeZone;
                // The local zone is checked first so the common case needs no lookup. A null or
                // unknown id falls back to UTC instead of throwing.
                if (this.timeZoneId == TimeZoneInfo.Local.Id)
                {
                    return TimeZoneInfo.Local;
                }

                return this.timeZoneId != null && TimeZoneInfo.TryFindSystemTimeZoneById(this.timeZoneId, out timeZone) ? timeZone : TimeZoneInfo.Utc;
            }
        }

        /// <summary>
        /// Equality and ordering compare the instant only. Two values with the same UTC ticks but
        /// different zones are equal, and GetHashCode follows the same rule.
        /// </summary>
        public static bool operator ==(DateTimeWithTimeZoneInfo left, DateTimeWithTimeZoneInfo right)
        {
            return left.utcTicks == right.utcTicks;
        }

        public static bool operator !=(DateTimeWithTimeZoneInfo left, DateTimeWithTimeZoneInfo right)
        {
            return left.utcTicks != right.utcTicks;
        }

        public static bool operator <(DateTimeWithTimeZoneInfo left, DateTimeWithTimeZoneInfo right)
        {
            return left.utcTicks < right.utcTicks;
        }

        public static bool operator >(DateTimeWithTimeZoneInfo left, DateTimeWithTimeZoneInfo right)
        {
            return left.utcTicks > right.utcTicks;
        }

        public static bool operator <=(DateTimeWithTimeZoneInfo left, DateTimeWithTimeZoneInfo right)
        {
            return left.utcTicks <= right.utcTicks;
        }

        public static bool operator >=(DateTimeWithTimeZoneInfo left, DateTimeWithTimeZoneInfo right)
        {
            return left.utcTicks >= right.utcTicks;
        }

        /// <summary>
        /// Shifts the instant and keeps the zone id. A result outside DateTime's range throws.
        /// </summary>
        public static DateTimeWithTimeZoneInfo operator +(DateTimeWithTimeZoneInfo left, TimeSpan right)
        {
            return new DateTimeWithTimeZoneInfo(left.UtcTime + right, left.timeZoneId);
        }

        public static DateTimeWithTimeZoneInfo operator -(DateTimeWithTimeZoneInfo left, TimeSpan right)
        {
            return new DateTimeWithTimeZoneInfo(left.UtcTime - right, left.timeZoneId);
        }

        /// <summary>
        /// Difference of the instants, whatever the zones. Example: 10:00 UTC minus 08:30 UTC is
        /// 1.5 hours.
        /// </summary>
        public static TimeSpan operator -(DateTimeWithTimeZoneInfo left, DateTimeWithTimeZoneInfo right)
        {
            return new TimeSpan(left.utcTicks - right.utcTicks);
        }

        /// <summary>
        /// Reads a transfer string; text that is no transfer string gives MinValue.
        /// </summary>
        /// <param name="transferString">The transfer string.</param>
        /// <returns>The point in time.</returns>
        public static DateTimeWithTimeZoneInfo FromTransferString(string transferString)
        {
            // Never throws. Null, blank or unparsable text all give MinValue, so a stored MinValue
            // looks the same as bad input.
            DateTimeWithTimeZoneInfo value;
            return TryParseTransferString(transferString, out value) ? value : MinValue;
        }

        /// <summary>
        /// Reads a transfer string.
        /// </summary>
        /// <param name="transferString">The transfer string.</param>
        /// <returns>The point in time.</returns>
        /// <exception cref="FormatException">The text is no transfer string.</exception>
        public static DateTimeWithTimeZoneInfo FromTransferStringWithException(string transferString)
        {
            DateTimeWithTimeZoneInfo value;
            if (!TryParseTransferString(transferString, out value))
            {
                throw new FormatException(string.Format("'{0}' is not a DateTimeWithTimeZoneInfo transfer string.", transferString));
            }

            return value;
        }

        private static bool TryParseTransferString(string transferString, out DateTimeWithTimeZoneInfo value)
        {
            // Set before every early return because it is an out parameter.
            value = MinValue;
            if (string.IsNullOrWhiteSpace(transferString))
            {
                return false;
            }

            // At most two parts, so a zone id that contains the separator is kept whole.
            var parts = transferString.Trim().Split(new[] { TransferSeparator }, 2);
            DateTimeOffset time;
            // Text without an offset is read as UTC, which matches what ToTransferString writes.
            if (!DateTimeOffset.TryParse(parts[0], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out time))
            {
                return false;
            }

            // A missing or empty zone part falls back to UTC. Example: the round-trip text alone,
            // with no ';', reads as that instant in zone UTC.
            value = new DateTimeWithTimeZoneInfo(time.UtcDateTime, parts.Length > 1 && parts[1].Length > 0 ? parts[1] : TimeZoneInfo.Utc.Id);
            return true;
        }

        /// <summary>
        /// Writes the point in time (UTC, round trip pattern) and the id of its time zone.
        /// </summary>
        /// <returns>The transfer string.</returns>
        public string ToTransferString()
        {
            // The shape is the round-trip UTC text, then ';', then the zone id. A default instance
            // has a null id and is written with UTC.
            return this.UtcTime.ToString("o", CultureInfo.InvariantCulture) + TransferSeparator + (this.timeZoneId ?? TimeZoneInfo.Utc.Id);
        }

        public bool Equals(DateTimeWithTimeZoneInfo other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is DateTimeWithTimeZoneInfo && this.Equals((DateTimeWithTimeZoneInfo)obj);
        }

        public override int GetHashCode()
        {
            return this.utcTicks.GetHashCode();
        }

        public override string ToString()
        {
            // Shows the wall clock time of the resolved zone and that zone's id. This differs from
            // the stored id when that id is unknown on this machine.
            return this.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + this.TimeZone.Id;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Assigning this replaces the whole struct. Content that is no transfer string throws
            // FormatException instead of becoming MinValue.
            this = FromTransferStringWithException(reader.ReadElementContentAsString());
        }

        public void WriteXml(XmlWriter writer)
        {
            // Writes only the text content; the caller's serializer writes the enclosing element.
            writer.WriteString(this.ToTransferString());
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            // A null or empty format gives ToString with the zone id. Any other format is applied
            // to the zone's wall clock time.
            return string.IsNullOrEmpty(format) ? this.ToString() : this.LocalTime.ToString(format, formatProvider);
        }
    }
}
