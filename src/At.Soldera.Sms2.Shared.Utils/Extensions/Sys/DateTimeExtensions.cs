namespace At.Soldera.Sms2.Shared.Utils.Extensions.Sys
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Extension methods for <see cref="DateTime"/>.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Formats a DateTime by the sortable pattern (yyyy-MM-ddTHH:mm:ss).
        /// </summary>
        /// <param name="dateTime">The DateTime.</param>
        /// <returns>The sortable string.</returns>
        public static string SortableString(this DateTime dateTime)
        {
            // Invariant culture keeps the separators fixed. The "s" pattern drops fractions of a
            // second and any offset or kind.
            return dateTime.ToString("s", CultureInfo.InvariantCulture);
        }
    }
}
