/*
 * Renders a MetaStatusBits value as its full 64-bit pattern, either as binary split into byte
 * groups or as fixed-width hexadecimal.
 */
using System;
using System.Linq;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    public static class MetaStatusBitsExtensions
    {
        public static string ToBitString(this MetaStatusBits metaStatusBits)
        {
            string bitrep = Convert.ToString((long)metaStatusBits, 2).PadLeft(64, '0').Insert(8, "-");
            // Each earlier dash shifts later positions by one, so 17, 26 and so on each land after
            // the next eight bits, giving eight groups in 71 characters.
            bitrep = bitrep.Insert(17, "-");
            bitrep = bitrep.Insert(26, "-");
            bitrep = bitrep.Insert(35, "-");
            bitrep = bitrep.Insert(44, "-");
            bitrep = bitrep.Insert(53, "-");
            bitrep = bitrep.Insert(62, "-");

            return bitrep;
        }

        public static string ToHexString(this MetaStatusBits metaStatusBits)
        {
            // X16 always yields 16 uppercase digits, leading zeros kept.
            string hexrep = ((long)metaStatusBits).ToString("X16");
            return hexrep;
        }
    }
}
