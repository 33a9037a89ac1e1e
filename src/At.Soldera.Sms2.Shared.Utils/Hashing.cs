namespace At.Soldera.Sms2.Shared.Utils
{
    /// <summary>
    /// Combined hash codes.
    /// </summary>
    public static class Hashing
    {
        /// <summary>
        /// Combines the hash codes of the given values; null values count as 0.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The combined hash code.</returns>
        public static int Hash(params object[] values)
        {
            // Overflow wraps instead of throwing, even in a checked build.
            unchecked
            {
                var hash = 17;
                foreach (var value in values)
                {
                    // Order matters. One value 1 gives 17 * 31 + 1 = 528, and no values give 17.
                    hash = (hash * 31) + (value == null ? 0 : value.GetHashCode());
                }

                return hash;
            }
        }
    }
}
