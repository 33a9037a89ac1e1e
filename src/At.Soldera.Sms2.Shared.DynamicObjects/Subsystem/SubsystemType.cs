namespace At.Soldera.Sms2.Shared.DynamicObjects.Subsystem
{
    /// <summary>
    ///     All subsystem types build a group of subsystems
    /// </summary>

    #region SubsystemType

    [System.SerializableAttribute()]
    public enum SubsystemType {
        
        /// <summary>
        ///    A undefined subsystem. This is an initial value
        /// </summary>
        Unknown = -1,
        
        /// <summary>
        ///    A subsystem for SMS2 internaly computed with the info of the other subsystems
        /// </summary>
        Internal = 0,

        /// <summary>
        ///    Subsystem for access control
        /// </summary>
        Access = 1,

        /// <summary>
        ///    Subsystem for access control with elevators
        /// </summary>
        Elevator = 3,

        /// <summary>
        ///    Subsystem for badge reader
        /// </summary>
        Identification = 4,

        /// <summary>
        ///    Subsystem to observe third party subsystems with a border network
        /// </summary>
        ForeignManagement = 5,

        /// <summary>
        ///    Subsystem for DVR including video motion alarm
        /// </summary>
        DigitalVideo = 6,

        /// <summary>
        ///    Subsystem for position evaluation of mobile object like
        ///    vehicles and persons
        /// </summary>
        Positioning = 7,

        /// <summary>
        ///    Subsystem for audio monitoring and supervision
        /// </summary>
        Audio = 8,

        /// <summary>
        ///    OBSOLETE SUBSYSTEM. Now located inside NoCSubsystem
        /// </summary>
        Notification = 9,

        /// <summary>
        ///    Subsystem for alarm sensors
        /// </summary>
        Alarm = 10,

        /// <summary>
        ///    Subsystem for fire suppression
        /// </summary>
        Fire = 11,

        /// <summary>
        ///    Subsystem for CCTV
        /// </summary>
        AnalogVideo = 13,

        /// <summary>
        ///    Subsystem for PA
        /// </summary>
        PublicAddress = 14,

        /// <summary>
        ///    Interfaced Subsystem of Sms1 type
        /// </summary>
        Sms1Component = 15,

        /// <summary>
        ///    Interfaced Subsystem of Sms2 type
        /// </summary>
        Sms2Component = 16,

        /// <summary>
        ///    OBSOLETE SUBSYSTEM. Now located inside SMS2 ECS
        /// </summary>
        Peripheral = 19,

        /// <summary>
        ///    Client / Server simulator for OLE for Process Control communication
        /// </summary>
        Generic_Opc = 20,

        /// <summary>
        ///    Simple SMS2 Subsystem
        /// </summary>
        Generic_Echo = 21,

        /// <summary>
        ///    Client / Server simulator for PLC / SPS communication
        /// </summary>
        Generic_PlcSps = 22,

        /// <summary>
        ///    Client / Server simulator for IEC 60870-5-104 communication
        /// </summary>
        Generic_Iec104 = 24,

        /// <summary>
        /// The values are explicit and leave gaps (2, 12, 17, 18, 23, 25, 28 to 30), so a new
        /// member needs a number not listed here. Ordering by position gives no meaning.
        /// </summary>
        Generic_Vesa = 26,

        /// <summary>
        /// default(SubsystemType) is Internal (0), not Unknown (-1), so code that wants the initial
        /// Unknown value must assign it explicitly. Casting an unlisted number such as 2 gives an
        /// unnamed value, for which Enum.IsDefined returns false.
        /// </summary>
        Generic_Vae = 27,

        /// <summary>
        ///    Subsystem for perimeter surveillance (e.g. fence reader and sensors)
        /// </summary>
        Perimeter = 31,

        /// <summary>
        ///    Application-specific Subsystem
        /// </summary>
        Custom = 99
    }

    #endregion SubsystemType
}
