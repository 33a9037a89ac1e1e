namespace At.Soldera.Sms2.Shared.Utils.Extensions.Sys.Collections
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Extension methods for sequences.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Gets the first item of a sequence, if it has one.
        /// </summary>
        /// <typeparam name="T">The type of the items.</typeparam>
        /// <param name="source">The sequence.</param>
        /// <param name="value">The first item, or the default value.</param>
        /// <returns><c>true</c> if the sequence has an item.</returns>
        public static bool TryGetFirst<T>(this IEnumerable<T> source, out T value)
        {
            // Only the first item is read, so lazy or endless sequences stop here.
            foreach (var item in source)
            {
                value = item;
                return true;
            }

            // On false the value is default(T), which can equal a real first item. Only the return
            // value tells them apart.
            value = default(T);
            return false;
        }

        /// <summary>
        /// Tells whether a sequence is empty.
        /// </summary>
        /// <typeparam name="T">The type of the items.</typeparam>
        /// <param name="source">The sequence.</param>
        /// <returns><c>true</c> if it has no item.</returns>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            // Any stops after one item, so the sequence is not walked to its end.
            return !source.Any();
        }
    }
}
