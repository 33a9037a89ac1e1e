/*
 * Numeric code tables, one enum per category, grouped in the nested namespace FunctionCategory and
 * written as small hex values. Codes are reused across the enums, so 0x01 is Idle in Normal, Alarm
 * in Alarm and Triggered in Activation; a raw number means something only together with its enum
 * type. None of these enums carries [Flags], and several start at 0x01, so for them default(T) is
 * the unnamed value 0.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    namespace FunctionCategory
    {
        /// <summary>
        /// Contiguous codes 0x00 to 0x26 with no gaps, 39 members; any larger value cast to DlSms2
        /// has no name.
        /// </summary>
        public enum DlSms2
        {
            Generic = 0x00,
            Normal = 0x01,
            Acknowledge = 0x02,
            Activate = 0x03,
            Reset = 0x04,
            On = 0x05,
            Off = 0x06,
            Blink = 0x07,
            Disable = 0x08,
            Reactivate = 0x09,
            Test = 0x0A,
            SoundOff = 0x0B,
            Connect = 0x0C,
            Disconnect = 0x0D,
            Start = 0x0E,
            Terminate = 0x0F,
            StartStatusRequest = 0x10,
            AbortRefuse = 0x11,
            Open = 0x12,
            Lock = 0x13,
            Send = 0x14,
            SimulateAlarm = 0x15,
            SimulateError = 0x16,
            TimeSynch = 0x17,
            CameraControl = 0x18,
            Init = 0x19,
            Authorize = 0x1A,
            Maintenance = 0x1B,
            Logout = 0x1C,
            SetValid = 0x1D,
            SetInvalid = 0x1E,
            ModifyAccess = 0x1F,
            Configure = 0x20,
            Increase = 0x21,
            Decrease = 0x22,
            Prioritize = 0x23,
            Document = 0x24,
            Assign = 0x25,
            SetValue = 0x26
        }

        /// <summary>
        /// AlarmAndActivation 0x03 equals Alarm | Activated (0x01 | 0x02), and AlarmAndOff 0x05
        /// equals Alarm | Off (0x01 | 0x04), even though the enum is not declared [Flags].
        /// </summary>
        public enum SummaryState
        {
            Normal = 0x00,
            Alarm = 0x01,
            Activated = 0x02,
            AlarmAndActivation = 0x03,
            Off = 0x04,
            AlarmAndOff = 0x05
        }

        public enum Normal
        {
            NoState = 0x00,
            Idle = 0x01,
            Online = 0x02,
            Armed = 0x03,
            Free = 0x04,
            AtPlace = 0x05,
            Reset = 0x06,
            Authorized = 0x07,
            Standby = 0x08,
            Open = 0x09
        }

        public enum Alarm
        {
            /// <summary>
            /// Member Alarm sits inside enum Alarm, so code writes Alarm.Alarm; the same holds for
            /// Off.Off and Revision.Revision.
            /// </summary>
            Alarm = 0x01,
            SilentAlarm = 0x02,
            Sabotage = 0x03,
            PersonalAlarm = 0x04,
            PreAlarm = 0x05,
            NoRight = 0x06,
            RevisionAlarm = 0x07,
            /// <summary>
            /// Values jump from 0x07 to 0x09, so 0x08 cast to Alarm has no name.
            /// </summary>
            DynamicAlarm = 0x09
        }

        //In SMS1 Message Protocol Version 2.0 and 3.0
        public enum Activation
        {
            /// <summary>
            /// There is no zero member, so an Activation field left at its default holds 0, which
            /// matches none of these names.
            /// </summary>
            Triggered = 0x01,
            Activated = 0x02,
            PreActivated = 0x03,
            RevisionActivation = 0x04
        }

        //In SMS1 Message Protocol Version 2.0
        public enum Off
        {
            Off = 0x01,
            Disabled = 0x02,
            Unarmed = 0x03,
            PermanentlyOpen = 0x04,
            Locked = 0x05,
            Invalid = 0x06,
            Replaced = 0x07
            //A unit could never be "NoState" in the meaning of Off!
        }

        //In SMS1 Message Protocol Version 2.0 and 3.0
        public enum Failure
        {
            Error = 0x01,
            Offline = 0x02,
            Parity = 0x03,
            Checksum = 0x04,
            Protocol = 0x05,
            Configuration = 0x06,
            Initialisation = 0x07,
            License = 0x08,
            Software = 0x09,
            RevisionError = 0x0A
        }

        //In SMS1 Message Protocol Version 2.0 and 3.0
        public enum Revision
        {
            /// <summary>
            /// Single member 0x01; Test has its own Revision at the same value.
            /// </summary>
            Revision = 0x01
        }

        /// <summary>
        /// Starts at Initialized 0x00, so default(StatusRequest) is Initialized.
        /// </summary>
        public enum StatusRequest
        {
            Initialized = 0x00,
            Started = 0x01,
            EndedWithSuccess = 0x02,
            EndedWithError = 0x03,
            Aborted = 0x04,
            Queued = 0x05
        }

        /// <summary>
        /// Three codes share names but not values with codes in other enums: RevisionAlarm is 0x02
        /// here and 0x07 in Alarm, and RevisionError is 0x03 here and 0x0A in Failure. Only
        /// RevisionActivation matches Activation at 0x04.
        /// </summary>
        public enum Test
        {
            Revision = 0x01,
            RevisionAlarm = 0x02,
            RevisionError = 0x03,
            RevisionActivation = 0x04,
            Simulation = 0x05,
            TestAlarm = 0x06,
            TestError = 0x07,
            TestActivation = 0x08
        }

        public enum Information
        {
            /// <summary>
            /// Generic is 0x00, so default(Information) is Generic.
            /// </summary>
            Generic = 0x00,

            Started = 0x01,
            Finished = 0x02,
            Aborted = 0x03,
            Access = 0x04,
            Assigned = 0x05,
            General = 0x06,
            F3003 = 0x07,
            Acknowledged = 0x08
        }

        public enum UnknownState
        {
            /// <summary>
            /// This is the only member, so every default UnknownState value is Unkown.
            /// </summary>
            Unkown = 0x00
        }

        /// <summary>
        /// Values run from 0x01 to 0x0F without gaps; Alarm here is 0x07, a different code from
        /// Alarm.Alarm 0x01.
        /// </summary>
        public enum Connection
        {
            Connected = 0x01,
            Busy = 0x02,
            ConferenceCall = 0x03,
            GroupCalling = 0x04,
            CallRequest = 0x05,
            Recording = 0x06,
            Alarm = 0x07,
            Setup = 0x08,
            Terminating = 0x09,
            OnHold = 0x0A,
            SoundOn = 0x0B,
            LiveCall = 0x0C,
            MessageCall = 0x0D,
            Transfer = 0x0E,
            PrivateCall = 0x0F
        }
    }
}
