namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    /// <summary>
    /// Defines the type and category of the messageCode. Value defined by
    /// previous messagecode mapping mechanism
    /// of CentralSubsys : pktsMsgCodes.h enum tsMsgConvClasses. No enum to use it in EDCP1 IDL :-(
    /// </summary>
    public enum MessageCodeCategory
    {
        /// <summary>
        /// Messagecodes with state change concerning the SubSystemId only of SMS1 system.
        /// 1DD and FB0 (hdlc) messagecode category
        /// </summary>
        Sms1 = 0,

        /// <summary>
        /// Don't use msbs of a DeviceSetState (0000 0001), (0000 0010)
        /// </summary>
        Normal = 1000,

        /// <summary>
        /// Don't use msbs of a DeviceSetState (0000 0001), (0000 0010)
        /// </summary>
        Alarm = 1001,

        /// <summary>
        /// Don't use msbs of a DeviceSetState (0000 0001), (0000 0010)
        /// </summary>
        Activation = 1002,

        /// <summary>
        /// Don't use msbs of a DeviceSetState (0000 0001), (0000 0010), (0001 0000)
        /// </summary>
        Off = 1004,

        /// <summary>
        /// Don't use msbs of a DeviceSetState (0000 0001), (0000 0010)
        /// </summary>
        Failure = 1008,

        /// <summary>
        /// Don't use msbs of a DeviceSetState (0000 0001), (0000 0010)
        /// </summary>
        Revision = 1016,

        /// <summary>
        /// Only use the sixth bit of a DeviceSetState (0110 0000), (0011 0000), (0100 0000)
        /// </summary>
        SixthBit = 1032,

        /// <summary>
        /// Only use the seventh bit of a DeviceSetState (1100 0000)
        /// </summary>
        SeventhBit = 1064,

        /// <summary>
        /// Only use the eighth bit of a DeviceSetState (1000 0000)
        /// </summary>
        EighthBit = 1128,

        /// <summary>
        /// Every DeviceSetState is allowed.
        /// </summary>
        SummaryState = 2000,

        /// <summary>
        /// Every DeviceSetState is allowed.
        /// </summary>
        UnkownState = 3000,

        /// <summary>
        /// Only specific StatusRequest states are allowed.
        /// </summary>
        StatusRequest = 3001,

        /// <summary>
        /// Only specific Test states are allowed.
        /// </summary>
        Test = 3002,

        /// <summary>
        /// Only specific Information states are allowed.
        /// </summary>
        Information = 3003,

        /// <summary>
        /// /// Every DeviceSetState is allowed.
        /// </summary>
        Connection = 4000,

        /// <summary>
        /// Each NoStateChange value is its counterpart plus 10000, e.g. Alarm 1001 becomes 11001
        /// and Connection 4000 becomes 14000. Revision, SixthBit, SeventhBit, EighthBit and
        /// SummaryState have no NoStateChange pair.
        /// </summary>
        Sms1NoStateChange = 10000,
        /// <summary>
        /// From Alarm to EighthBit the offsets above 1000 are powers of two (1, 2, 4, 8, 16, 32,
        /// 64, 128). Normal carries offset 0.
        /// </summary>
        NormalNoStateChange = 11000,
        AlarmNoStateChange = 11001,
        ActivationNoStateChange = 11002,
        OffNoStateChange = 11004,
        FailureNoStateChange = 11008,
        UnkownStateNoStateChange = 13000,
        StatusRequestNoStateChange = 13001,
        TestNoStateChange = 13002,
        InformationNoStateChange = 13003,
        ConnectionNoStateChange = 14000,

        /// <summary>
        /// Both downlink values lie above every state and NoStateChange value.
        /// </summary>
        DownlinkSms1 = 100000,
        Downlink = 200000,

        /// <summary>
        /// Statuschange is in analog value
        /// </summary>
        AnalogValues = 1000000,

        /// <summary>
        /// This is the only negative member, below every other range.
        /// </summary>
        RemoveDeviceSet = -1
    }


    /// <summary>
    /// None (0) is the only member and also the default.
    /// </summary>
    public enum AnnotationClass
    {
        None = 0
    }
}
