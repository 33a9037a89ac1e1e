namespace At.Soldera.Sms2.Shared.Utils.Extensions
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Extension methods for sequences.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Tells whether a sequence is null or empty.
        /// </summary>
        /// <typeparam name="T">The type of the items.</typeparam>
        /// <param name="source">The sequence.</param>
        /// <returns><c>true</c> for null or empty.</returns>
        public static bool HasNoItems<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }
    }
}
