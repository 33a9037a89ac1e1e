/*
 * Builds an archive key string from an event id: the sortable form of the event's UTC time
 * followed by its sequence number.
 */
using At.Soldera.Sms2.Shared.DynamicObjects.Message;
using At.Soldera.Sms2.Shared.Utils.Extensions.Sys;
using At.Soldera.Sms2.Shared.Base;
using System.Globalization;
namespace At.Soldera.Sms2.Shared.DynamicObjects.Extensions
{
    public static class EventIdExtensions
    {
        public static string EventIdForArchive(this EventId id)
        {
            // Without an id, the current time is used and "0" takes the place of the sequence
            // number.
            if (id == null)
            {                
                DateTimeWithTimeZoneInfo now = DateTimeWithTimeZoneInfo.Now;
                return now.UtcTime.SortableString() + "0";
            }
            else
            {
                // The sequence number is formatted with the invariant culture, so the digits do
                // not depend on the machine's culture. For example, sequence 42 appends "42".
                return id.Date.UtcTime.SortableString() + id.SequenceNumber.ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}
