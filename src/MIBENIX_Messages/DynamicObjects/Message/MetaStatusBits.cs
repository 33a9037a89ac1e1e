using System;
using System.Linq;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    /// <summary>
    /// bitmask to adjust the error/process handling. use in combination of the data field
    /// </summary>
    [Flags]
    [CLSCompliant(true)]
    public enum MetaStatusBits : ulong
    {
        /// <summary>
        /// 15..8 not used
        /// </summary>
        Bits_B_not_used = 0x000000000000FF00,

        /// <summary>
        /// 63..56 Message-Transmission-Options
        /// </summary>
        Bits_Err_TransMsgOpts = 0xFF00000000000000,

        /// <summary>
        /// 55..48 undefined
        /// </summary>
        Bits_Err_b1 = 0x00FF000000000000,

        /// <summary>
        /// 47..40 undefined
        /// </summary>
        Bits_Err_b2 = 0x0000FF0000000000,

        /// <summary>
        /// 39..32 indicates, that a new category, function, code and status was set (RR-online status)
        /// </summary>
        Bits_Err_StatusCode = 0x000000FF00000000,

        /// <summary>
        /// 31..24 low level process cooperation (fapab)
        /// </summary>
        Bits_Proc_LowLevel = 0x00000000FF000000,

        /// <summary>
        /// 23..16 high level process cooperation
        /// </summary>
        Bits_Proc_HighLevel = 0x0000000000FF0000,

        /// <summary>
        /// 15..0 low level address of a process instance
        /// </summary>
        Bits_Proc_LowLevel_IID = 0x000000000000FFFF,

        /// <summary>
        /// 63 - Message may not be stored in any persistence
        /// </summary>
        BIT_Err_NotPersist = (ulong)1 << 63,

        /// <summary>
        /// 62 - Message may only be stored by the receiver but not persistently by the Local Message Publisher (LMP)
        /// </summary>
        BIT_ERR_LmpNoPersistance = (long)1 << 62,

        /// <summary>
        /// 61 - the message asks for a trace log group id to write a trace log entry in the receiving subsystems
        /// </summary>
        BIT_Err_Trace = (long)1 << 61,

        /// <summary>
        /// 60 - message may only be transmitted subsystem internal or and routed for outgoing if the destination is reachable for subsystems authorisations.
        /// Routing is not allowed if source and destination system is owned by different centres
        /// </summary>
        BIT_Err_NoCenterExport = (long)1 << 60,

        /// <summary>
        /// 59 - Workflow error status. If bit-flag is set a new category, function, code and status will be set before the return to initial target
        /// </summary>
        BIT_Err_INFCStatus = (long)1 << 59,

        /// <summary>
        /// 58 - WorkFlow error process stop, when a fault be reported from a subsystem
        /// </summary>
        BIT_Err_NoProcLowLevel_Stop = (long)1 << 58,

        /// <summary>
        /// 57 - WorkFlow error process stop, when a fault be reported from a application process
        /// </summary>
        BIT_Err_NoProcHighLevel_Stop = (long)1 << 57,

        /// <summary>
        /// 56-48 Slot for internal SMS2 messages.
        /// New internal bit-settings should use this slot so not to conflict with the Bits_Err_b1 semantics, which is being used for external SMS2 messages
        /// </summary>
        BITS_I_B = 0x00FF000000000000,

        /// <summary>
        /// 56-48 internal bit-flags for process instances
        /// 56 - process instance has a valid hot state to recover
        /// 55 - new process instance after crash
        /// 54 - process instance is idle (no input should be delivered)
        /// 53 - process instance would be terminated. Finishing the rest of the input message queue, top by end-message
        /// 52 - process instance has open output messages to forward to central subsystem backplane
        /// 51 - Indication of deadly process instance. Scan input queue for end-message bit settings
        /// 50 - Indication of aborted process instance. Aborting is done thru callback
        /// 49 - finished process instance done, process and commit callback should be called
        /// 48 - Trace Message Group: Scan input queue for trace messages and add a trace log entry
        /// </summary>
        BITS_I_PROC_IID_STATES = 0x00FF000000000000,

        /// <summary>
        /// 56 - process instance has a valid hot state to recover
        /// </summary>
        BIT_I_PROC_HAS_VALID_HOTSTATE = (long)1 << 56,

        /// <summary>
        /// 55 - new process instance after crash
        /// </summary>
        BIT_I_PROC_AFTER_CRASH = (long)1 << 55,

        /// <summary>
        /// 54 - process instance is idle (no input should be delivered)
        /// </summary>
        BIT_I_PROC_IDLE = (long)1 << 54,
    }

    public static class MetaStatusBitsExtensions
    {
        public static string ToBitString(this MetaStatusBits metaStatusBits)
        {
            string bitrep = Convert.ToString((long)metaStatusBits, 2).PadLeft(64, '0').Insert(8, "-");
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
            string hexrep = ((long)metaStatusBits).ToString("X16");
            return hexrep;
        }
    }
}
