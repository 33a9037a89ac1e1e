/*
 * A 64-bit flag set in which the Byte<n>Bit<m> names count bytes from the lowest and bits from 1
 * within each byte, so Byte5Bit5Unused is bit 36, 0x1000000000. Each of bits 0 to 62 has at least
 * one name, placeholders included, and the composite members after them combine these bits into
 * regions. The composite masks are built from three blocks: bytes 1 and 2 (0xFFFF), bytes 3 and 4
 * (0xFFFF0000), and the three action-outstanding bits (0xE0000000000). Bit 63 carries no flag of
 * its own.
 */
using System;
using System.Runtime.Serialization;


namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    /// <summary>
    /// MetaStatusbits needed for condensate states
    /// Have been shifted 24 bits left because subsystem status byte is 4 bytes long. See StateCacheSim.cs 
    /// </summary>
    [Flags]
    [DataContract]
    public enum MetaStatusBits : ulong
    {
        /// <summary>
        /// None is 0, and Enum.HasFlag(None) is true for any value, so single bits are tested with
        /// (value &amp; flag) != 0.
        /// </summary>
        [EnumMember]
        None = 0x0000000000000000,

        [EnumMember]
        StatusUpdate = 0x0000000000000001,

        [EnumMember]
        SpontaneousStatusUpdate = 0x0000000000000002,
    
        [EnumMember]
        Simulation = 0x0000000000000004,

        [EnumMember]
        DownlinksUpdate = 0x0000000000000008,

        [EnumMember]
        Byte1Bit5Unused = 0x0000000000000010,

        [EnumMember]
        Byte1Bit6Unused = 0x0000000000000020,

        [EnumMember]
        Byte1Bit7Unused = 0x0000000000000040,

        [EnumMember]
        NotAvailable = 0x0000000000000080,

        [EnumMember]
        RedundantEvent = 0x0000000000000100,

        [EnumMember]
        DerivedEvent = 0x0000000000000200,

        [EnumMember]
        MetaStatusUnderivable = 0x0000000000000400,

        [EnumMember]
        Byte2Bit4Unused = 0x0000000000000800,

        [EnumMember]
        Maintenance = 0x0000000000001000,

        [EnumMember]
        Byte2Bit6Unused = 0x0000000000002000,

        /// <summary>
        /// Has the same value 0x4000 as SubsystemTimeReliable, so Enum.ToString and Enum.GetName on
        /// 0x4000 may return either name.
        /// </summary>
        [EnumMember]
        [Obsolete]
        Byte2Bit7Unused = 0x0000000000004000,

        // From now on use SubsystemTimeReliable as alias because of a wrong naming, because this MS bit is byte 2, bit 7
        [EnumMember]
        SubsystemTimeReliable = 0x0000000000004000,

        [EnumMember]
        Byte2Bit8Unused = 0x0000000000008000,

        [EnumMember]
        Mute = 0x0000000000010000,
        
        [EnumMember]
        UncertainStatus = 0x0000000000020000,

        [EnumMember]
        BadStatus = 0x0000000000040000,

        [EnumMember]
        Byte3Bit4Unused = 0x0000000000080000,

        [EnumMember]
        Byte3Bit5Unused = 0x0000000000100000,

        [EnumMember]
        Byte3Bit6Unused = 0x0000000000200000,

        [EnumMember]
        Byte3Bit7Unused = 0x0000000000400000,

        /// <summary>
        /// Shares 0x800000 with UnknownObjectType, and AllOfByte3And4 below lists this name, so
        /// that mask contains UnknownObjectType too.
        /// </summary>
        [EnumMember]
        [Obsolete]
        Byte3Bit8Unused = 0x0000000000800000,
        // From now on use UnknownObjectType as alias because of a wrong naming, because this MS bit is byte 3, bit 8
        [EnumMember]
        UnknownObjectType = 0x0000000000800000,

        [EnumMember]
        SiteNotConnected = 0x0000000001000000,

        [EnumMember]
        Byte4Bit2Unused = 0x0000000002000000,

        [EnumMember]
        ConnectionDeactivated = 0x0000000004000000,

        [EnumMember]
        StatusUpdateMissing = 0x0000000008000000,

        [EnumMember]
        ConnectionLoss = 0x0000000010000000,

        [EnumMember]
        DriverSynchronization = 0x0000000020000000,

        [EnumMember]
        DriverNotConnected = 0x0000000040000000,

        [EnumMember]
        CentralNotConnected = 0x0000000080000000,

        /// <summary>
        /// From here up the values need more than 32 bits; converting a status to uint or int drops
        /// every flag from byte 5 on.
        /// </summary>
        [EnumMember]
        EventSeen = 0x0000000100000000,

        [EnumMember]
        EventAnnotated = 0x0000000200000000,

        [EnumMember]
        EventAutoShown = 0x0000000400000000,

        [EnumMember]
        EventDisplayed = 0x0000000800000000,

        [EnumMember]
        Byte5Bit5Unused = 0x0000001000000000,

        [EnumMember]
        Byte5Bit6Unused = 0x0000002000000000,

        [EnumMember]
        Byte5Bit7Unused = 0x0000004000000000,

        [EnumMember]
        DownlinksDisabled = 0x0000008000000000,

        [EnumMember]
        AutoSwitchDone = 0x0000010000000000,

        /// <summary>
        /// Together with the next two members this covers bits 41 to 43, 0xE0000000000: the only
        /// bits ChangableByEvent removes from All, and part of MaskForNonBits.
        /// </summary>
        [EnumMember]
        ObjectActionOutstanding = 0x0000020000000000,

        [EnumMember]
        DeviceSetActionOutstanding = 0x0000040000000000,

        [EnumMember]
        StateActionOutstanding = 0x0000080000000000,

        [EnumMember]
        Byte6Bit5Unused = 0x0000100000000000,

        [EnumMember]
        Byte6Bit6Unused = 0x0000200000000000,

        [EnumMember]
        IsAutoDownlink = 0x0000400000000000,

        [EnumMember]
        IsAntiDownlink = 0x0000800000000000,

        [EnumMember]
        StatusUpdateNoChange = 0x0001000000000000,

        [EnumMember]
        FollowupNotification = 0x0002000000000000,

        [EnumMember]
        Byte7Bit3Unused = 0x0004000000000000,

        [EnumMember]
        Byte7Bit4Unused = 0x0008000000000000,

        [EnumMember]
        Byte7Bit5Unused = 0x0010000000000000,

        [EnumMember]
        Byte7Bit6Unused = 0x0020000000000000,

        [EnumMember]
        SiteMulticast = 0x0040000000000000,

        [EnumMember]
        SiteUnicast = 0x0080000000000000,

        [EnumMember]
        ProcessInternal1 = 0x0100000000000000,

        [EnumMember]
        ProcessInternal2 = 0x0200000000000000,

        [EnumMember]
        StateEntityObsolete = 0x0400000000000000,

        [EnumMember]
        ProcessInternal3 = 0x0800000000000000,

        [EnumMember]
        ObjectFragmented = 0x1000000000000000,
        
        [EnumMember]
        ProcessInternal4 = 0x2000000000000000,

        [EnumMember]
        Byte8Bit7Unused = 0x4000000000000000,

        // Reused Bits:
        [EnumMember]
        [Obsolete]
        AllOfByte1 = Byte1Bit7Unused | Byte1Bit6Unused | Byte1Bit5Unused | NotAvailable | DownlinksUpdate | Simulation | SpontaneousStatusUpdate | StatusUpdate,

        /// <summary>
        /// Equals 0x7F, the seven lowest bits: AllOfByte1 (0xFF) without NotAvailable (0x80).
        /// </summary>
        [EnumMember]
        AllOfByte1ExceptNotAvailable = Byte1Bit7Unused | Byte1Bit6Unused | Byte1Bit5Unused | DownlinksUpdate | Simulation | SpontaneousStatusUpdate | StatusUpdate,

        /// <summary>
        /// Evaluates to 0x00000000FFFF0000, every bit of bytes 3 and 4 (bits 16 to 31).
        /// </summary>
        [EnumMember]
        AllOfByte3And4 = Byte3Bit8Unused | Byte3Bit7Unused | Byte3Bit6Unused | Byte3Bit5Unused | Byte3Bit4Unused | BadStatus | UncertainStatus | Mute
                 | SiteNotConnected | Byte4Bit2Unused | ConnectionDeactivated | StatusUpdateMissing | ConnectionLoss | DriverSynchronization | DriverNotConnected | CentralNotConnected,

        /// <summary>
        /// In search of a meta status changable by the event only (see "StateCacheObject.statusUpdateController")
        /// </summary>
        [EnumMember]
        AllExceptByte3And4 = All & ~AllOfByte3And4,

        /// <summary>
        /// Evaluates to 0x7FFFF1FFFFFFFFFF, the same value as All &amp; ~MaskForNonBits.
        /// </summary>
        [EnumMember]
        ChangableByEvent = All & ~(StateActionOutstanding | DeviceSetActionOutstanding | ObjectActionOutstanding),


        /// <summary>
        /// Covers exactly bytes 1 and 2, 0x000000000000FFFF; each of their 16 bits appears once,
        /// with SubsystemTimeReliable standing for 0x4000.
        /// </summary>
        [EnumMember]
        ChangableByFunctionInverse = NotAvailable | Byte1Bit5Unused | Byte1Bit6Unused | Byte1Bit7Unused | DownlinksUpdate | Simulation | SpontaneousStatusUpdate | StatusUpdate | Maintenance
                 | Byte2Bit8Unused | SubsystemTimeReliable | Byte2Bit6Unused | Byte2Bit4Unused | MetaStatusUnderivable | DerivedEvent | RedundantEvent,

        /// <summary>
        /// Evaluates to 0x7FFFFFFFFFFF0000: bits 16 to 62, which still include the three
        /// action-outstanding bits.
        /// </summary>
        [EnumMember]
        ChangableBySetMsb = All & ~ChangableByFunctionInverse,

        /// <summary>
        /// DownlinksDisabled (0x8000000000) plus bytes 3 and 4 gives 0x00000080FFFF0000, every bit
        /// of which also lies in ChangableBySetMsb.
        /// </summary>
        [EnumMember]
        ChangableBySetMsbBySsd = DownlinksDisabled | AllOfByte3And4,

        /// <summary>
        /// Bit 63, which All excludes, plus the three action-outstanding bits 0x00000E0000000000;
        /// ChangableByEvent is the complement of this mask within All.
        /// </summary>
        [EnumMember]
        MaskForNonBits = 0x80000E0000000000,

        /// <summary>
        /// Sets bits 0 to 62, so the value also fits a signed long. It is declared last yet used
        /// above, which C# allows because enum constants may refer forward as long as there is no
        /// cycle.
        /// </summary>
        [EnumMember]
        All = 0x7FFFFFFFFFFFFFFF
        
    } //enum MetaStatusBits
}
