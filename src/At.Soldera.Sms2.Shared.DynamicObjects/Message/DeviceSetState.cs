namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using log4net;
    using MongoDB.Bson.Serialization.Attributes;
    using At.Soldera.Sms2.Shared.Base;

    using At.Soldera.Sms2.Shared.DynamicObjects.Annexes;
    using At.Soldera.Sms2.Shared.DynamicObjects.Element;
    using At.Soldera.Sms2.Shared.Utils.Extensions;

    /// <summary>
    /// State information of a device after an event was handled. Since device sets are handled
    /// atomically, a device always has to have at least one state associated with it. If the
    /// gateway wants to display an empty device, it has to create a state for this device like
    /// EH-SPC-OK that states that no event is running.
    /// The current state can be retrieved using the method GetDeviceSetState (Response:
    /// DeviceSetState). Historic states can be accessed either directly (GetState (Response:
    /// DeviceSetState)) or as part of a history (GetStateChangeHistory (Response: 
    /// DeviceSetStateComparisonResult)). 
    /// </summary>
    [Serializable]
    [CustomProtoContract(true)]
    [DataContract]
    [BsonIgnoreExtraElements]
    public class DeviceSetState : IEquatable<DeviceSetState>, IComparable<DeviceSetState>, INotifyPropertyChanged, IComparable
    {
        private static int currentseqno = 0;
        private static bool currentseqnoinitialised = false;

        private MessageCode messageCode;
        private MetaStatusBits metaStatus;

        private EventId eventId;
        private InitiationData initiationData;

        private DateTimeWithTimeZoneInfo? followupdate = null;
        private SmsObjectId followupuser = null;
        private SmsObjectId followuphi = null;
        private string annexXmlValue = string.Empty;

        /// <summary>
        /// Not serialized; rebuilt on demand from annexXmlValue.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private Annex annex;

        private IList<MessageCodeExtended> allowedDownlinks = null;
        private IList<UserComment> userComments = null;

        private int deviceSet = 0;

        /// <summary>
        /// Only the MetaStatus, AnnexXmlValue and follow-up setters set this flag. MessageCode,
        /// EventId, InitiationData and the lists change without marking the state dirty.
        /// </summary>
        [NonSerialized]
        protected bool dirty = false;

        /// <summary>
        /// The field target keeps subscribers out of binary serialization of the state.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This property contains the instance of the device set to which the device state belongs
        /// </summary>
        [DataMember]
        [CustomProtoMember(order: 1, isRequired: true)]
        public int DeviceSet
        {
            get
            {
                return this.deviceSet;
            }

            set
            {
                this.deviceSet = value;
            }
        }

        /// <summary>
        /// This property contains the meta status information as soon as they are
        /// available. Ready confirmations, timeout monitors, process results 
        /// before evaluated, ...
        /// </summary>
        [DataMember]
        public MetaStatusBits MetaStatus
        {
            get
            {
                return this.metaStatus;
            }

            set
            {
                if (value != this.metaStatus)
                {
                    this.metaStatus = value;
                    this.dirty = true;
                    this.OnMetaStatusChanged(value);
                    this.OnPropertyChanged("MetaStatus");
                }
            }
        }

        [CustomProtoMember(order: 2, isRequired: true)]
        public ulong MetaStatusProto
        {
            get
            {
                // Exposes the flags as ulong for protobuf. The setter goes through MetaStatus, so
                // deserializing raises the same dirty flag and events as a normal change.
                return (ulong) this.MetaStatus;
            }

            set
            {
                this.MetaStatus = (MetaStatusBits) value;
            }
        }

        /// <summary>
        /// This property contains an identifier for the current state
        /// </summary>
        [CustomProtoMember(order: 3, isRequired: true)]
        [DataMember]
        public MessageCode MessageCode
        {
            get
            {
                return this.messageCode;
            }

            set
            {
                // There is no equality check here, so every assignment raises both notifications.
                // Unlike MetaStatus, dirty is not set.
                this.messageCode = value;
                this.OnMessageCodeChanged(messageCode);
                this.OnPropertyChanged("MessageCode");
            }
        }

        
        /// <summary>
        /// Use this method to change the status part of the message code. This will raise the events
        /// that the code was modified
        /// </summary>
        /// <param name="st">
        /// The value to set
        /// </param>
        public void SetMessageCodeStatus(int st)
        {
            // Changes the stored code in place. It raises the same notifications as the
            // MessageCode setter but does not set dirty.
            this.messageCode.Status = st;
            this.OnMessageCodeChanged(this.MessageCode);
            this.OnPropertyChanged("MessageCode");
        }

        /// <summary>
        /// Use this method to change the function part of the message code. This will raise the events
        /// that the code was modified
        /// </summary>
        /// <param name="func">
        /// The value to set
        /// </param>
        public void SetMessageCodeFunction(int func)
        {
            this.messageCode.Function = func;
            this.OnMessageCodeChanged(this.MessageCode);
            this.OnPropertyChanged("MessageCode");
        }

        /// <summary>
        /// Use this method to change the category part of the message code. This will raise the events
        /// that the code was modified
        /// </summary>
        /// <param name="cat">
        /// The value to set
        /// </param>
        public void SetMessageCodeCategory(int cat)
        {
            this.messageCode.Category = cat;
            this.OnMessageCodeChanged(this.MessageCode);
            this.OnPropertyChanged("MessageCode");
        }

        
        /// <summary>
        /// A textual information for the action that has been performed. This can be any XML
        /// snippet.
        /// </summary>
        [CustomProtoMember(order: 4, isRequired: false)]
        [DataMember]
        public string AnnexXmlValue
        {
            get
            {
                return this.annexXmlValue;

            }

            set
            {
                if (value != this.annexXmlValue)
                {
                    // An empty string that is a different instance from String.Empty is swapped
                    // for the String.Empty instance, so every stored empty value is the same
                    // reference.
                    if (value == String.Empty && !object.ReferenceEquals(value, String.Empty))
                    {
                        value = String.Empty;
                    }

                    this.annexXmlValue = value;

                    // Drops the cached Annex so the next read parses the new XML text.
                    this.annex = null;

                    this.dirty = true;
                    this.OnPropertyChanged("AnnexXmlValue");

                    this.OnPropertyChanged("Annex");

               }
            }
        }

        /// <summary>
        /// A textual information for the action that has been performed. This can be any XML
        /// snippet.
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        [BsonIgnore]
        public Annex Annex
        {
            get
            {
                // Parsed lazily on first read and cached until AnnexXmlValue changes or
                // UpdateState runs. The cache is not serialized.
                return this.annex ?? (this.annex = Annex.FromXmlString(annexXmlValue, false));
            }
        }

        /// <summary>
        /// This property contains an id that can be used to relate this state to
        /// a state history
        /// </summary>
        [DataMember]
        [CustomProtoMember(order: 5, isRequired: true)]
        public EventId EventId {
            get
            {
                return this.eventId;
            }

            set
            {
                // A null value is ignored, so the EventId can never be cleared through this
                // setter.
                if (object.ReferenceEquals(value, null))
                {
                    return;                    
                }

                this.eventId = value;
                this.OnPropertyChanged("EventId");
                // Date is derived from EventId, so bindings on Date are notified too.
                this.OnPropertyChanged("Date");
            }
        }

        [IgnoreDataMember]
        public DateTimeWithTimeZoneInfo Date
        {
            get
            {

                // A subsystem date is used only when SubsystemTimeReliable is set. It falls back
                // to the EventId date, and to a default DateTimeWithTimeZoneInfo when there is no
                // EventId.
                if (this.IsMetaStatusBitSet(MetaStatusBits.SubsystemTimeReliable))
                {
                    return this.SubsystemDate ?? ((this.eventId == null) ? new DateTimeWithTimeZoneInfo() : this.eventId.Date);
                }

                return (this.eventId == null) ? new DateTimeWithTimeZoneInfo() : this.eventId.Date;
            }
        }

        

        [IgnoreDataMember]
        public int SequenceNumber
        {
            get
            {
                // Returns 0 when no EventId is assigned, a value AssignNewEventId never produces.
                return (this.eventId == null) ? 0 : this.eventId.SequenceNumber;
            }
        }

        /// <summary>
        /// This property contains an instance of InitiationData
        /// </summary>
        [DataMember]
        [CustomProtoMember(order: 6, isRequired: false)]
        public InitiationData InitiationData
        {
            get
            {
                return this.initiationData;
            }

            set
            {
                if (this.initiationData != value)
                {
                    this.initiationData = value;
                    this.OnPropertyChanged("InitiationData");
                }
            }
        }

        /// <summary>
        /// This property contains the identifier of the subsystem that initiated the
        /// last event
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        [BsonIgnore]
        public SmsObjectId Initiator
        {
            get
            {
                return this.InitiationData?.Initiator;
            }

            // Creates InitiationData on first use. Notification is raised even when the value is
            // unchanged, and dirty is not set.
            set
            {
                if (this.initiationData == null)
                {
                    this.initiationData = new InitiationData(value);
                }
                else
                {
                    this.initiationData.Initiator = value;
                }
                this.OnPropertyChanged("InitiationData");
            }
        }

        /// <summary>
        /// This property contains the date the event was started or a default value if no
        /// event is running.
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        [BsonIgnore]
        public DateTimeWithTimeZoneInfo InitiatorDate
        {
            get
            {
                return this.InitiationData?.InitiatorDate ?? DateTimeWithTimeZoneInfo.MinValue;
            }

            set
            {
                if (this.initiationData == null)
                {
                    // A state without InitiationData gets one carrying only this date, with no
                    // initiator and no user.
                    this.initiationData = new InitiationData(null, value, (DateTimeWithTimeZoneInfo?)null);
                }
                else
                {
                    this.initiationData.InitiatorDate = value;
                }

                this.OnPropertyChanged("InitiationData");
            }
        }

        /// <summary>
        /// This property contains the identifier of the user id of the
        /// last event
        /// </summary>
        [IgnoreDataMember]
        [BsonIgnore]
        [XmlIgnore]
        public SmsObjectId User
        {
            get
            {
                return this.InitiationData?.User;
            }

            set
            {
                if (this.initiationData == null)
                {
                    // When no InitiationData exists yet, the new one is stamped with the current
                    // time as InitiatorDate.
                    this.initiationData = new InitiationData(null, DateTimeWithTimeZoneInfo.Now, value);
                }
                else
                {
                    this.initiationData.User = value;
                }
                this.OnPropertyChanged("InitiationData");
            }
        }

        /// <summary>
        /// This property contains some flags that describe the current state of an event:
        /// E.g. unknown initiator, forced update, ...
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        [BsonIgnore]
        public InitiationFlags Flags
        {
            get
            {
                return this.InitiationData?.Flags ?? InitiationFlags.None;
            }

            set
            {
                if (this.initiationData == null)
                {
                    // As with User, a newly created InitiationData takes the current time as
                    // InitiatorDate.
                    this.initiationData = new InitiationData(
                        null,
                        DateTimeWithTimeZoneInfo.Now,
                        null,
                        value);
                }
                else
                {
                    this.initiationData.Flags = value;
                }

                this.OnPropertyChanged("InitiationData");
            }
        }

        /// <summary>
        /// This property contains a field that is reserved for date and time stamps
        /// that are provided by the subsystems.
        /// </summary>
        [XmlIgnore]
        [BsonIgnore]
        [IgnoreDataMember]
        public DateTimeWithTimeZoneInfo? SubsystemDate
        {
            get
            {
                return this.InitiationData?.SubsystemDate;
            }

            set
            {
                if (this.initiationData == null)
                {
                    this.initiationData = new InitiationData(null, DateTimeWithTimeZoneInfo.Now, null, InitiationFlags.None, value);
                }
                else
                {
                    this.initiationData.SubsystemDate = value;
                }

                this.OnPropertyChanged("InitiationData");
            }
        }

        /// <summary>
        /// This value contains a description of the last requested action to which this
        /// last event correspondends. If no action is currently pending or a device
        /// is too old for this feature this property will be ActionType.Undefined
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        [BsonIgnore]
        public ActionType ActionType
        {
            get
            {
                if (this.InitiationData == null)
                {
                    return ActionType.Undefined;
                }
                else
                {
                    return this.InitiationData.ActionType;
                }
            }

            set
            {
                if (this.initiationData == null)
                {
                    // Creating InitiationData through this setter stores ActionGroup -1, while the
                    // ActionGroup getter reports 0 only when InitiationData is null.
                    this.initiationData = new InitiationData(null, DateTimeWithTimeZoneInfo.Now, null, InitiationFlags.None, null, value, -1);
                }
                else
                {
                    this.initiationData.ActionType = value;
                }

                this.OnPropertyChanged("InitiationData");
            }
        }

        /// <summary>
        /// This value contains a description of the last requested action group to which this
        /// last event correspondends. If no action group is currently pending or a device
        /// is too old for this feature this property will be 0
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        [BsonIgnore]
        public int ActionGroup
        {
            get
            {
                if (this.InitiationData == null)
                {
                    return 0;
                }
                else
                {
                    return this.InitiationData.ActionGroup;
                }
            }

            set
            {
                if (this.initiationData == null)
                {
                    // Creating InitiationData through this setter stores ActionType.Undefined next
                    // to the given group.
                    this.initiationData = new InitiationData(null, DateTimeWithTimeZoneInfo.Now, null, InitiationFlags.None, null, ActionType.Undefined, value);
                }
                else
                {
                    this.initiationData.ActionGroup = value;
                }

                this.OnPropertyChanged("InitiationData");
            }
        }

        /// <summary>
        /// This property contains the follow up date as provided by the hi system
        /// </summary>
        [DataMember]
        [CustomProtoMember(order: 7)]
        public DateTimeWithTimeZoneInfo? FollowUpDate
        {
            get
            {
                return this.followupdate;
            }

            set
            {
                if (value != this.followupdate)
                {
                    this.dirty = true;

                    // check for future date - prevent max-date and min-date settings!
                    this.followupdate = value < DateTimeWithTimeZoneInfo.Now ? null : value;
                    this.OnPropertyChanged("FollowUpDate");
                }
            }
        }

        /// <summary>
        /// This property contains the object id of the healthcare service as provided by the hi
        /// system
        /// </summary>
        [DataMember]
        [CustomProtoMember(order: 8)]
        public SmsObjectId FollowUpHi
        {
            get
            {
                return this.followuphi;
            }

            set
            {
                // Marks the state dirty but raises no PropertyChanged, unlike FollowUpDate.
                if (this.followuphi != value)
                {
                    this.dirty = true;
                    this.followuphi = value;
                }
            }
        }

        /// <summary>
        /// This property contains the object id of the employee as provided by the hi
        /// system
        /// </summary>
        [DataMember]
        [CustomProtoMember(order: 9)]
        public SmsObjectId FollowUpUser
        {
            get
            {
                return this.followupuser;
            }

            set
            {
                if (this.followupuser != value)
                {
                    this.dirty = true;
                    this.followupuser = value;
                }
            }
        }

        [IgnoreDataMember]
        public bool IsStateChanging
        {
            get
            {
                return this.MessageCode.IsStateChanging;
            }
        }

        [IgnoreDataMember]
        public bool IsDirty
        {
            get
            {
                return this.dirty;
            }
        }

        [DataMember]
        [CustomProtoMember(order: 10)]
        public IList<MessageCodeExtended> AllowedDownlinks
        {
            get
            {
                return this.allowedDownlinks;

            }

            set
            {
                // Stores the list as given, with no copy and no notification.
                this.allowedDownlinks = value;
            }
        }

        [DataMember]
        [CustomProtoMember(order: 11)]
        public IList<UserComment> UserComments
        {
            get
            {
                return this.userComments;
            }

            set
            {
                // Only a different list instance counts as a change. Adding to the current list
                // raises no notification.
                if (!ReferenceEquals(this.userComments, value))
                {
                    this.userComments = value;

                    // An array received from a serializer would throw on Add. It is replaced by a
                    // List copy so entries can be appended later.
                    if (this.userComments != null && this.userComments.GetType() == typeof(UserComment[]))
                    {
                        this.userComments = new List<UserComment>(this.userComments);
                    }

                    this.OnPropertyChanged("UserComments");
                }
            }
        }

        /// <summary>
        /// To proto buff this object we have to set an internal property that defines, if this object was initialized at all.
        /// </summary>
        [CustomProtoMember(order: 12, isRequired: true)]
        private bool AllowedDownlinksHasValueProto
        {
            // Protobuf cannot tell a null list from an empty one. This required flag carries that
            // difference: true with no received entries restores an empty list, and false leaves
            // the list null.
            get
            {
                return this.AllowedDownlinks != null;
            }

            set
            {
                if (value && this.AllowedDownlinks == null)
                {
                    this.AllowedDownlinks = new List<MessageCodeExtended>();
                }
            }
        }

        public DeviceSetState()
        {
            this.dirty = false;
        }

        /// <summary>
        /// Copies MessageCode, EventId, InitiationData, the downlink list and each UserComment into
        /// new instances, so the copy can be changed without touching ds. Passing null for ds
        /// throws NullReferenceException.
        /// </summary>
        public DeviceSetState(DeviceSetState ds) :
            this(ds.DeviceSet, ds.MetaStatus, ds.messageCode, ds.AnnexXmlValue, ds.EventId, ds.InitiationData, ds.followupdate, ds.followuphi, ds.followupuser, false, ds.AllowedDownlinks, ds.UserComments)
        {
        }

        public DeviceSetState(DeviceSetState ds, bool subscribeStateChange) :
            this(ds.DeviceSet, ds.MetaStatus, ds.messageCode, ds.AnnexXmlValue, ds.EventId, ds.InitiationData, ds.followupdate, ds.followuphi, ds.followupuser, subscribeStateChange, ds.AllowedDownlinks, ds.UserComments)
        {
        }

        private DeviceSetState(
        int deviceSet,
        MetaStatusBits metaStatus,
        MessageCode messageCode,
        string annexXmlValue,
        EventId eventId,
        InitiationData initiationdata,
        DateTimeWithTimeZoneInfo? followupdate,
        SmsObjectId followuphi,
        SmsObjectId followupuser,
        bool subscribeStateChange = false,
        IList<MessageCodeExtended> allowedDownlinks = null,
        IList<UserComment> userComments = null)
        {
            this.DeviceSet = deviceSet;

            this.metaStatus = metaStatus;
            this.messageCode = new MessageCode(messageCode);
            this.annexXmlValue = annexXmlValue;

            if (eventId != null)
            {
                this.EventId = new EventId(eventId);
            }
            
            if (initiationdata != null)
            {
                this.initiationData = new InitiationData(initiationdata);
            }

            this.followupdate = followupdate;
            this.followuphi = followuphi;
            this.followupuser = followupuser;

            if (allowedDownlinks != null)
            {
                this.AllowedDownlinks = new List<MessageCodeExtended>(allowedDownlinks);
            }

            if (userComments != null)
            {
                // Each comment is copied into a new List, which also bypasses the array conversion
                // in the setter.
                this.UserComments = new List<UserComment>();

                foreach (var userComment in userComments)
                {
                    this.userComments.Add(new UserComment(userComment));
                }
            }

            // A copy always starts clean, even when the source was dirty.
            this.dirty = false;
        }

        public DeviceSetState(int deviceSet, MetaStatusBits metaStatus, MessageCode messageCode) :
            this(deviceSet, metaStatus, messageCode, string.Empty, (InitiationData)null, false)
        {
        }

        public DeviceSetState(int deviceSet, MetaStatusBits metaStatus, MessageCode messageCode, string annexXmlValue) :
            this(deviceSet, metaStatus, messageCode, annexXmlValue, (InitiationData)null, false)
        {
        }

        public DeviceSetState(int deviceSet, MetaStatusBits metaStatus, MessageCode messageCode, InitiationData initiationdata, bool subscribeStateChange = false) :
            this(deviceSet, metaStatus, messageCode, string.Empty, initiationdata, subscribeStateChange)
        {
        }

        public DeviceSetState(
            int deviceSet,
            MetaStatusBits metaStatus,
            MessageCode messageCode,
            string annexXmlValue,
            InitiationData initiationdata,
            bool subscribeStateChange=false)
        {
            this.DeviceSet = deviceSet;

            this.metaStatus = metaStatus;
            // Unlike the private copying constructor, the given messageCode and initiationdata are
            // stored without copying.
            this.messageCode = messageCode;
            this.annexXmlValue = annexXmlValue;
            this.eventId = null;

            this.initiationData = initiationdata;

            this.followupdate = null;
            this.followuphi = null;
            this.followupuser = null;

            this.dirty = false;
        }

        public DeviceSetState(int deviceSet, MetaStatusBits metaStatus, MessageCode messageCode, DateTimeWithTimeZoneInfo? subsystemdate, bool subscribeStateChange = false) :
            this(deviceSet, metaStatus, messageCode, string.Empty, subsystemdate, subscribeStateChange)
        {
        }

        public DeviceSetState(
            int deviceSet, MetaStatusBits metaStatus, MessageCode messageCode,
            string annexXmlValue,
            DateTimeWithTimeZoneInfo? subsystemdate,
            bool subscribeStateChange = false)
        {
            this.DeviceSet = deviceSet;

            this.metaStatus = metaStatus;
            this.messageCode = messageCode;
            this.annexXmlValue = annexXmlValue;
            this.eventId = null;
            // Goes through the property. initiationData is still null here, so a new
            // InitiationData with InitiatorDate set to now is always created, even when
            // subsystemdate is null.
            this.SubsystemDate = subsystemdate;

            this.followupdate = null;
            this.followuphi = null;
            this.followupuser = null;

            this.dirty = false;
        }

        /// <summary>
        /// Handler for message code changes
        /// </summary>
        private void MessageCodePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnMessageCodeChanged(this.messageCode);
            this.OnPropertyChanged("MessageCode");
        }

        /// <summary>
        /// Observer method to allow derived classes to hook for changes of messageCode
        /// </summary>
        /// <param name="messagecode">
        /// The messagecode that has been changed
        /// </param>
        protected virtual void OnMessageCodeChanged(MessageCode messagecode)
        {
        }

        /// <summary>
        /// Observer method to allow derived classes to hook for changes of status
        /// </summary>
        protected virtual void OnMetaStatusChanged(MetaStatusBits status)
        {
        }

        /// <summary>
        /// DeviceSet is kept. MessageCode is copied, but EventId, InitiationData and both lists are
        /// taken by reference, unlike the copy constructor. A null EventId, InitiationData or list
        /// in newState leaves the current value in place, while the follow-up fields are
        /// overwritten even with null. MetaStatus and MessageCode are written to the fields, so
        /// OnMetaStatusChanged, OnMessageCodeChanged and their PropertyChanged events do not fire.
        /// The method always returns true.
        /// </summary>
        public bool UpdateState(DeviceSetState newState)
        {
            this.metaStatus = newState.MetaStatus;
            this.messageCode = new MessageCode(newState.MessageCode);

            this.annexXmlValue = newState.AnnexXmlValue;
            this.annex = null;

            if (newState.EventId != null)
            {
                this.EventId = newState.EventId;
            }

            if (newState.InitiationData != null)
            {
                this.initiationData = newState.InitiationData;
            }

            this.followupdate = newState.followupdate;
            this.followuphi = newState.followuphi;
            this.followupuser = newState.followupuser;

            if (newState.allowedDownlinks != null)
            {
                this.AllowedDownlinks = newState.allowedDownlinks;
            }

            if (newState.userComments != null)
            {
                this.UserComments = newState.UserComments;
            }

            // The dirty flag is taken over from newState rather than set because values changed.
            this.dirty = newState.IsDirty;
            return true;
        }

        /// <summary>
        /// Identify the minimum requirements for two events to be considered to be "the same".
        /// All other attributes may differ from the previous value.
        /// </summary>
        /// <param name="newState">The state to compare this current state instance with.</param>
        /// <returns>True, if both states describe the same event.</returns>
        public bool CheckForStateChange(DeviceSetState newState)
        {
            // Returns true when message code and annex text both match, meaning the two states
            // describe the same event. MetaStatus, EventId and initiation data are not compared.
            return this.MessageCode.Equals(newState.MessageCode) && newState.AnnexXmlValue == this.AnnexXmlValue;
        }

        public override string ToString()
        {
            // Return a printable string for this message
            return String.Format(
                "{0}-{1} MetaStatus:0x{2} EvId:{3} InitData:{4} Followup:{5} Annex:{6}",
                this.DeviceSet, 
                this.messageCode, 
                this.MetaStatus.ToHexString(), 
                this.EventId, 
                this.initiationData,
                this.followupdate,
                this.AnnexXmlValue ?? string.Empty);
        }

        /// <summary>
        /// Assign new sequence number and timestamp to this device state
        /// </summary>
        /// <param name="generatorCustomer">The id of the customer.</param>
        /// <param name="generatorSite">The id of the site.</param>
        public void AssignNewEventId(int generatorCustomer, int generatorSite)
        {
            // The counter is static and shared by every instance in the process. Zero is skipped
            // because SequenceNumber reports 0 when no EventId is set. Past int.MaxValue the
            // unchecked increment wraps to negative numbers, e.g. 2147483647 + 1 gives
            // -2147483648. Only the step from -1 to 0 is bumped to 1.
            currentseqno++;
            if (currentseqno == 0)
            {
                currentseqno = 1;
            }

            this.EventId = new EventId(currentseqno, DateTimeWithTimeZoneInfo.Now, generatorCustomer, generatorSite);
        }

        /// <summary>
        /// Observer method to allow derived classes to hook for changes of the property
        /// </summary>
        /// <param name="propName">The name of the property that has been changed.</param>
        public void OnPropertyChanged(string propName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// Set and reset meta status bits
        /// </summary>
        /// <param name="setMask">Bits that shall be set</param>
        /// <param name="resetMask">Bits that shall be reset</param>
        public void SetMetaStatusBits(MetaStatusBits setMask, MetaStatusBits resetMask)
        {
            var status = this.MetaStatus;
            status |= setMask;
            // Reset wins over set when a bit is in both masks. For example, status 0001 with set
            // mask 0110 and reset mask 0100 gives 0011. Going through the MetaStatus setter means
            // dirty and the change events fire only when the value really differs.
            status &= (MetaStatusBits.All ^ resetMask);
            this.MetaStatus = status;
        }

        /// <summary>
        /// Identify if MetaStatus value will change with this update
        /// </summary>
        /// <param name="setMask">Bits that might be set</param>
        /// <param name="resetMask">Bits that might be reset</param>
        /// <returns>True if at least one bit will be changed</returns>
        public bool CheckForMetaStatusValueChange(MetaStatusBits setMask, MetaStatusBits resetMask)
        {
            MetaStatusBits status = this.MetaStatus;
            status |= setMask;
            status &= (MetaStatusBits.All ^ resetMask);
            // Uses the same arithmetic as SetMetaStatusBits without writing, so a caller can test
            // before applying.
            return this.MetaStatus != status;
        }

        /// <summary>
        /// Set meta status bit
        /// </summary>
        /// <param name="bit">Bit to be set</param>
        public void SetMetaStatusBit(MetaStatusBits bit)
        {
            this.SetMetaStatusBits(bit, MetaStatusBits.None);
        }

        /// <summary>
        /// Reset meta status bit
        /// </summary>
        /// <param name="bit">Bit that shall be removed</param>
        public void ResetMetaStatusBit(MetaStatusBits bit)
        {
            this.SetMetaStatusBits(MetaStatusBits.None, bit);
        }

        /// <summary>
        /// Identify if a certain bit is set
        /// </summary>
        /// <param name="bit">Bit that may be set</param>
        /// <returns>True if the bit is set already</returns>
        public bool IsMetaStatusBitSet(MetaStatusBits bit)
        {
            // For a mask with several bits, this is true only when all of them are set. For
            // MetaStatusBits.None it is always true.
            var status = this.MetaStatus;
            var newStatus = status | bit;
            return newStatus == status;
        }

        /// <summary>
        /// Identify if a certain bit has been changed in comparison with another device state
        /// </summary>
        /// <param name="otherMetaStatus">The other device state</param>
        /// <param name="bit">The bit to compare</param>
        /// <returns>True if values for this bit are different in both states</returns>
        public bool HasMetaStatusBitChanged(MetaStatusBits otherMetaStatus, MetaStatusBits bit)
        {
            return this.HasMetaStatusBitsChanged(otherMetaStatus, bit);
        }

        public bool HasMetaStatusBitsChanged(MetaStatusBits otherMetaStatus, MetaStatusBits bits)
        {
            // Only the bits in the mask are compared; differences outside it are ignored.
            var status = this.MetaStatus & bits;
            var othervalue = otherMetaStatus & bits;
            return status != othervalue;
        }

        /// <summary>
        /// Identify if a certain bit has been set in comparison with another device state
        /// </summary>
        /// <param name="otherMetaStatus">The other device state</param>
        /// <returns>True if value for this bit were set from false to true comparing this state to the other</returns>
        public MetaStatusBits MetaStatusBitsSet(MetaStatusBits otherMetaStatus)
        {
            // Returns the bits clear here but set in the other value. For example, this 0101 and
            // other 0011 give 0010.
            var status = this.MetaStatus ^ otherMetaStatus;
            return status & otherMetaStatus;
        }

        /// <summary>
        /// Identify if a certain bit has been reset in comparison with another device state
        /// </summary>
        /// <param name="otherMetaStatus">The other device state</param>
        /// <returns>Marked bits are true if value were reset from true to false comparing this state to the other</returns>
        public MetaStatusBits MetaStatusBitsReseted(MetaStatusBits otherMetaStatus)
        {
            var status = this.MetaStatus ^ otherMetaStatus;
            // Returns the bits set here but clear in the other value. For example, this 0101 and
            // other 0011 give 0100.
            return status & ~otherMetaStatus;
        }

        public static void SetInitialSequenceNumber(int no)
        {
            // Only the first call takes effect; later calls are ignored. AssignNewEventId may
            // already have advanced the counter from 0 before this runs, and that does not count
            // as initialisation.
            if (currentseqnoinitialised)
            {
                return;
            }

            currentseqno = no;
            currentseqnoinitialised = true;
        }

        public static int GetCurrentSequenceNumber()
        {
            return currentseqno;
        }

        /// <summary>
        /// Ordering is defined: DeviceSet, Metastatus, Message code, annexe value
        /// This is not really a good ordering, it should rather be spelt out what it is being sorted on. We only use this comparison to fix hi-hypo at this time, so this is not a priority.
        /// </summary>
        /// <exception cref="ArgumentException"></exception>
        public int CompareTo(object obj)
        {
            // Any object that is not a DeviceSetState, including null, throws ArgumentException
            // instead of sorting first.
            var dsState = obj as DeviceSetState;

            if (dsState == null)
            {
                throw new ArgumentException("Object is not a DeviceSetState");
            }
            else
            {
                return this.CompareTo(dsState);
            }
        }

        public int CompareTo(DeviceSetState other)
        {
            // The sort keys are DeviceSet, then MetaStatus, then MessageCode, then annex text. A
            // null other throws NullReferenceException.
            var result = this.DeviceSet.CompareTo(other.DeviceSet);

            if (result == 0)
            {
                result = this.MetaStatus.CompareTo(other.MetaStatus);

                if (result == 0)
                {
                    result = this.MessageCode.CompareTo(other.MessageCode);

                    if (result == 0)
                    {
                        // String.Compare is culture-sensitive and orders a null annex before any
                        // string.
                        result = String.Compare(this.annexXmlValue, other.AnnexXmlValue);
                    }
                }
            }

            return result;
        }

        public static bool operator ==(DeviceSetState left, DeviceSetState right)
        {
            // Two null references compare equal; a null compared with an instance does not.
            if (!ReferenceEquals(left, null))
            {
                return left.Equals(right);
            }

            return ReferenceEquals(right, null);
        }

        public static bool operator !=(DeviceSetState left, DeviceSetState right)
        {
            if (ReferenceEquals(left, null))
            {
                return !ReferenceEquals(right, null);
            }

            return !(left.Equals(right));
        }

        /// <summary>
        /// Equality covers MetaStatus, MessageCode and DeviceSet only. Annex, EventId, initiation
        /// data, follow-up fields and the lists are ignored, so two states can be equal while
        /// CompareTo returns non-zero on the annex.
        /// </summary>
        public bool Equals(DeviceSetState otherobj)
        {
            if (ReferenceEquals(otherobj, null))
            {
                return false;
            }

            if (this.MetaStatus == otherobj.MetaStatus)
            {
                if (this.MessageCode.CompareTo(otherobj.MessageCode) == 0)
                {
                    if (this.DeviceSet == otherobj.DeviceSet)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            // The is check also returns false for null.
            if (!(obj is DeviceSetState))
            {
                return false;
            }

            return this.Equals((DeviceSetState)obj);
        }

        public override int GetHashCode()
        {
            var hash = 0;

            // Only DeviceSet feeds the hash. Equal states always share a DeviceSet, which keeps
            // the hash consistent with Equals, but all states of one device set fall into the same
            // bucket.
            hash ^= this.DeviceSet.GetHashCode();

            return hash;
        }
    }
}
