/*
 * Byte-wide flags in which only the three lowest bits carry meaningful names. Bits 0x08 to 0x80
 * are placeholders, and All (0xFF) sets every bit; for example, MultiLoginGroup | Elevated = 0x05.
 */
using System;
using System.Runtime.Serialization;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    [Flags]
    [DataContract]
    public enum InitiationFlags : byte
    {
        [EnumMember]
        None = 0x00,

        [EnumMember]
        MultiLoginGroup = 0x01,

        [EnumMember]
        CombiLoginGroup = 0x02,

        [EnumMember]
        Elevated = 0x04,

        [EnumMember]
        Bit4Unused = 0x08,

        [EnumMember]
        Bit5Unused = 0x10,

        [EnumMember]
        Bit6Unused = 0x20,

        [EnumMember]
        Bit7Unused = 0x40,

        [EnumMember]
        Bit8Unused = 0x80,

        [EnumMember]
        All = 0xFF
    }
}
