using At.Soldera.Sms2.Shared.DynamicObjects.Element;
using System.Linq;
namespace At.Soldera.Sms2.Shared.DynamicObjects.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="SmsObjectId"/>
    /// </summary>
    public static class SmsObjectIdExtensions
    {
        /// <summary>
        /// Parses a string into a <see cref="SmsObjectId"/> object
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="splitter">The splitter.</param>
        /// <returns></returns>
        public static SmsObjectId ParseSmsObjectId(this string id, char splitter = '-')
        {
            // Braces are trimmed only at the ends. At most six parts are split off, so the item
            // keeps any further splitters: "{1-2-3-4-5-a-b}" gives item "a-b". Fewer than six
            // parts throws IndexOutOfRangeException, and a non-numeric field throws
            // FormatException.
            var splitted = id.Trim("{}".ToArray()).Split(new[] { splitter }, 6);
            // The part order matches ToString: system, object type, customer, site, instance,
            // item.
            return new SmsObjectId(
                int.Parse(splitted[0]),
                int.Parse(splitted[1]),
                int.Parse(splitted[2]),
                int.Parse(splitted[3]),
                int.Parse(splitted[4]),
                splitted[5]);
        }
        /// <summary>
        /// Transforms a <see cref="SmsObjectId"/> to its MVC variant
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public static string ToMvcString(this SmsObjectId id)
        {
            // Every '/' is replaced, including those inside Item. "1/2/3/4/5/x" becomes
            // "1-2-3-4-5-x", which ParseSmsObjectId reads back with its default splitter. A null
            // Item round-trips as the text "(null)".
            return id.ToString().Replace("/", "-");
        }
    }
}
