/*
 * Central-side state cache entry that merges incoming device set states into the cached one and,
 * after each merge, hands the event to an attached simple action handler. UpdateState decides case
 * by case which fields, meta status bits, event id and user comments to take over, then clears
 * DownlinksUpdate, may generate a new event id, runs the handler and raises OnStateChanged. The
 * handler's returned StateCacheSimpleActionData is the only one of these fields that is
 * serialized; handler and parent object are runtime links that must be set again after
 * deserialization, or simple actions are skipped. UpdateMetaStatusBit lets the handler cancel
 * pending actions before bits change.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.StateCache
{
	using System;
	using Message;
	using System.Xml.Serialization;
	using Shared.Base;
	using System.Runtime.Serialization;
	using System.Reflection;
	using log4net;

	/// <summary>
	///Diese Klasse is Teil von StateCache und bildet einen SMS, genauer, deren Ersatzinformationen für die Zuordnung von Ereignissen entfernter (und lokaler) Geräte zu SMS (durch den Profiler).
	/// </summary>
	[Serializable]
	[CustomProtoContract(true)]
	[DataContract]
	public sealed class StateCacheStateCen : StateCacheState
  {

        #region private fields
        /// <summary>
        /// One logger per concrete type, resolved from the declaring type of this static
        /// initializer.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Excluded from all three serializers, so it is null after deserialization until assigned;
        /// while it is null or not ready, UpdateState and UpdateMetaStatusBit skip all simple
        /// action work.
        /// </summary>
        [NonSerialized]
        [IgnoreDataMember]
        [XmlIgnore]
        private ISimpleActionHandler simpleActionHandler;


        /// <summary>
        /// Backup of the complete SimpleAction event context while running/waiting/pooling for SimpleAction/SmsAction execution
        /// or buffer for SimpleAction context recovery from fallback mechanism
        /// </summary>
        private StateCacheSimpleActionData simpleActionData;

        /// <summary>
        /// Runtime link to the owning cache object, passed to the handler and used in log output;
        /// never serialized.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private IStateCacheObject parentStateCacheObject;
        #endregion

        #region constructors
        /// <summary>
        /// Central side constructor for compatibility with xml(-based) serialization
        /// </summary>
        public StateCacheStateCen()
        {
            // Every field starts empty; a handler and a parent have to be assigned through the
            // properties before simple actions can run.
            this.simpleActionHandler = null;
            this.parentStateCacheObject = null;

	        SimpleActionData = null;
        }

        /// <summary>
        /// Central side constructor for StateCacheObject-based simple constructing.
        /// </summary>
        /// <param name="deviceSetState">Device set state.</param>
        public StateCacheStateCen(DeviceSetState deviceSetState, int hirouting = -1, IStateCacheObject stateCacheObject = null, ISimpleActionHandler simpleActionHandler = null): base(deviceSetState, hirouting)
        {
            this.simpleActionHandler = simpleActionHandler;
            // The as-cast keeps only StateCacheObject instances; any other IStateCacheObject
            // implementation ends up null, and UpdateState then logs a warning instead of running
            // simple actions.
            this.parentStateCacheObject = stateCacheObject as StateCacheObject;

			SimpleActionData = null;
        }
        #endregion
        #region public accessors and properties

        [XmlIgnore]
        [IgnoreDataMember]
        public ISimpleActionHandler SimpleActionHandler
        {
            get { return this.simpleActionHandler; }
            set { this.simpleActionHandler = value; }
        }

        
		/// <summary>
		/// Gets or sets a copy of the complete SimpleAction event context while running/waiting/pooling for SimpleAction/SmsAction execution
		/// or as buffer for SimpleAction context recovery from fallback mechanism (which may also run on different central node).
		/// </summary>
		/// <value>The state of the simple action.</value>
		[CustomProtoMember(1)]
		[DataMember]
	    public StateCacheSimpleActionData SimpleActionData { get => this.simpleActionData; set => this.simpleActionData = value; }


        [IgnoreDataMember]
        [XmlIgnore]
        public IStateCacheObject ParentStateCacheObject
        {
            get
            {
                return this.parentStateCacheObject;
            }
            set
            {
                this.parentStateCacheObject = value;
            }
        }
        #endregion

        /// <summary>
        /// A null newstate changes nothing and raises no event. For state-changing input, obsolete
        /// and downlink-only updates return early; otherwise message code, annex, downlinks, meta
        /// status, event id, follow-up, routing, initiation data and comments are taken over. Every
        /// path that reaches the end clears DownlinksUpdate, may generate a new event id, runs
        /// simple actions and notifies once.
        /// </summary>
        public override void UpdateState(object sender, StateCacheState newstate, EventIdUpdateMode eventIdUpdateMode, bool updatehirouting = false, StateCacheCallingContext callingContext = StateCacheCallingContext.Unspecified, int eventIdGeneratorCustomer = -1, int eventIdGeneratorSite = -1)
        {
            if (newstate == null)
            {
                return;
            }

            bool msgCodeChange = false;
            // Snapshot taken before the fields are overwritten, so the handler later receives the
            // previous message code as oldMsgCode.
            MessageCode oldMsgCode = new MessageCode(this.MessageCode);

            // Input that is not state changing skips all field copying but still reaches the
            // DownlinksUpdate reset, event id generation, simple actions and the notification
            // below.
            if (newstate.IsStateChanging)
            {
                msgCodeChange = !this.MessageCode.Equals(newstate.MessageCode);

                // An obsolete marker only adds its bit to the existing state and notifies; the
                // rest of newstate is dropped, and the return skips the DownlinksUpdate reset and
                // simple actions.
                if (newstate.IsMetaStatusBitSet(MetaStatusBits.StateEntityObsolete))
                {
                    Logger.DebugFormatFast("UpdateState(C): MSB StateEntityObsolete set");

                    // Nur beim Status überlagern
                    this.MetaStatus |= MetaStatusBits.StateEntityObsolete;

                    this.OnStateChanged(sender, this);

                    return;
                }


                // Downlink-only updates are honoured outside a file restore. A changed message
                // code means newstate disagrees with the cached state, so it is dropped without
                // any notification.
                if (newstate.IsMetaStatusBitSet(MetaStatusBits.DownlinksUpdate) && callingContext != StateCacheCallingContext.CentralRestoringFromFile)
                {
                    if (msgCodeChange)
                    {
                        Logger.WarnFormatFast("UpdateState(C): MSB DownlinksUpdate set and messageCode changed -> newstate {0} ignored", newstate);

                        return;
                    }
                    else
                    {
                        Logger.DebugFormatFast("UpdateState(C): MSB DownlinksUpdate set -> alloweddl taken from newstate {0} and propagated as StateChange", newstate);

                        // Only AllowedDownlinks is taken; the DownlinksUpdate bit set next stays
                        // on until a later call gets past this block to the reset further down.
                        this.AllowedDownlinks = newstate.AllowedDownlinks;

                        this.MetaStatus |= MetaStatusBits.DownlinksUpdate;

                        this.OnStateChanged(sender, this);

                        return;
                    }
                }

                // Recalc. of dirty here in UpdateState
                this.dirty = false;

                this.MessageCode = newstate.MessageCode;
                this.AnnexXmlValue = newstate.AnnexXmlValue;
                this.AllowedDownlinks = newstate.AllowedDownlinks;
                // dirty ends true only when the message code changed, and that selects the meta
                // status branch below.
                this.dirty |= msgCodeChange;

                // StatusBits 31-16, Reset-Masks from newstate
                if (callingContext == StateCacheCallingContext.CentralRestoringFromFile)
                {
                    // A restore takes the saved meta status word whole, including the bits the
                    // other branches protect.
                    this.MetaStatus = newstate.MetaStatus;
                }
                else if ((newstate.MetaStatus & MetaStatusBits.StatusUpdate) != 0 && !this.dirty)
                {
                    // Sonderfall: NEUE STATUSMELDUNG UND GLEICHER DOWNLINK-BESCHLUSS -> Union of Status-Masks -> 
                    // und keine Aufdatierung der übrigen Felder und damit auch keine
                    // Löschung von evtl. vorhandenen Kommentaren, wenn der SMS-Zustand gleich bleibt

                    // Update of 31-16 StatusBits only
                    this.MetaStatus = (this.MetaStatus & MetaStatusBits.AllExceptByte3And4) | (newstate.MetaStatus & MetaStatusBits.AllOfByte3And4);

                    this.MetaStatus |= MetaStatusBits.StatusUpdateNoChange;

                    // Switching to DontUpdate keeps the event id, skips new id generation below,
                    // leaves user comments in place, and makes the handler receive newstate's
                    // event id.
                    eventIdUpdateMode = EventIdUpdateMode.DontUpdate;
                }
                else
                {
                    // A real state change takes the event-changeable bits from newstate and keeps
                    // only the bits under MaskForNonBits from this state.
                    this.MetaStatus = (newstate.MetaStatus & MetaStatusBits.ChangableByEvent) | (this.MetaStatus & MetaStatusBits.MaskForNonBits);
                }

                // EventId
                if (eventIdUpdateMode == EventIdUpdateMode.TakeEventIdFromNewState)
                {
                    // A null event id in newstate clears this one; otherwise a new EventId
                    // instance is built so the two states do not hold the same object.
                    if (newstate.EventId != null)
                    {
                        this.EventId = new EventId(newstate.EventId);
                    }
                    else
                    {
                        this.EventId = null;
                    }
                }

                // FollowUp
                this.FollowUpDate = newstate.FollowUpDate;
                // Follow-up date, hi and user are taken in every mode, even when the event id is
                // kept.
                this.FollowUpHi = newstate.FollowUpHi;
                this.FollowUpUser = newstate.FollowUpUser;

                // HIRouting
                if (updatehirouting)
                {
                    // Routing is overwritten only when the caller asks for it.
                    this.HiRouting = newstate.HiRouting;
                }

                // InitiationData -> StateChange
                this.InitiationData = newstate.InitiationData;

                // UserComment -> StateChange
                if (callingContext == StateCacheCallingContext.CentralRestoringFromFile)
                {
                    // A restore takes the saved comments as they are.
                    this.UserComments = newstate.UserComments;
                }
                else if (eventIdUpdateMode != EventIdUpdateMode.DontUpdate)
                {
                    // New EventID -> UserComments should be also new

                    if (this.UserComments != null)
                    {
                        // Taking or generating an event id starts a new event, so comments that
                        // belonged to the previous one are dropped.
                        this.UserComments = null;
                        Logger.DebugFormatFast("UpdateState(C): UserComments ==> null with newstate {0}-{1}", newstate.DeviceSet, newstate.MessageCode);
                    }
                }
                else if (UserComments != null)
                {
                    // With DontUpdate the comments stay, since the event has not changed.
                    Logger.DebugFormatFast("UpdateState(C): UserComments not changed with newstate {0}-{1}", newstate.DeviceSet, newstate.MessageCode);
                }


            }

            // Reset on every path that reaches this point, including non-state-changing input.
            this.SetMetaStatusBits(MetaStatusBits.None, MetaStatusBits.DownlinksUpdate);

            // Generated after the fields are applied, so this new id is what the handler receives
            // below.
            if (eventIdUpdateMode == EventIdUpdateMode.GenerateNewEventId)
            {
                // when newstate sets a new event entity, a new event id will be generated for that event entity

                this.AssignNewEventId(eventIdGeneratorCustomer, eventIdGeneratorSite);
            }


            // Simple actions run only with an attached handler that reports itself ready;
            // otherwise the update ends with the notification alone.
            if (this.SimpleActionHandler != null && this.SimpleActionHandler.SimpleActionHandlerReady4Processing)
            {
                if (this.ParentStateCacheObject == null)
                {
                    Logger.WarnFormatFast("UpdateState(C): ParentStateCacheObject == null for {0} -- {1}", sender as StateCacheObject, newstate);
                }
                else
                {
                    // Event id and initiation data are passed as new instances, not this state's
                    // own objects; the event id is the freshly generated one in GenerateNewEventId
                    // mode, otherwise newstate's. The out values are applied only when the call
                    // returns true.
                    if (this.simpleActionHandler.ExecuteSimpleActions("UpdSta",
                            this.ParentStateCacheObject,
                            this.DeviceSet,
                            newstate.MessageCode,
                            newstate.IsMetaStatusBitSet(MetaStatusBits.StatusUpdate),
                            newstate.MetaStatus,
                            newstate.AnnexXmlValue,
                            (eventIdUpdateMode == EventIdUpdateMode.GenerateNewEventId) ?
                                    new EventId(this.EventId) :
                                    (newstate.EventId != null) ?
                                        new EventId(newstate.EventId) :
                                        null,
                            (this.InitiationData != null) ?
                                new InitiationData(this.InitiationData) :
                                null,

                            oldMsgCode,
                            this.SimpleActionData,

                            this.IsMetaStatusBitSet(MetaStatusBits.ObjectActionOutstanding),
                            this.IsMetaStatusBitSet(MetaStatusBits.DeviceSetActionOutstanding),
                            this.IsMetaStatusBitSet(MetaStatusBits.StateActionOutstanding),
                            this.IsMetaStatusBitSet(MetaStatusBits.AutoSwitchDone),

                            out bool newSimpleActionData,
                            out StateCacheSimpleActionData newSimpleActionDataValue,

                            out bool changeSimpleActionMetaStatuses,
                            out bool doResetOldObjectActionOutstanding,
                            out bool doResetOldDeviceSetActionOutstanding,
                            out bool doResetOldStateActionOutstanding,
                            out bool doResetOldAutoSwitchDoneMetaStatus))
                    {

                        // Replaces the stored context, which is the serialized part of this
                        // object.
                        if (newSimpleActionData)
                        {
                            this.SimpleActionData = newSimpleActionDataValue;

                            Logger.DebugFormatFast("UpdateState(C): Updated SimpleActionData for objId={0} dset={1}", this.ParentStateCacheObject.Id, newstate.DeviceSet);
                        }

                        if (changeSimpleActionMetaStatuses)
                        {
                            // Each of the three outstanding bits lands in exactly one mask: the
                            // set mask when its doResetOld flag is true, the reset mask otherwise.
                            // AutoSwitchDone is touched only when the new message code is state
                            // changing. Example: flags true, false, false, false with a
                            // state-changing code give set mask ObjectActionOutstanding and reset
                            // mask DeviceSetActionOutstanding, StateActionOutstanding and
                            // AutoSwitchDone.
                            MetaStatusBits metaStatusSetMask =
                                (doResetOldObjectActionOutstanding ? MetaStatusBits.ObjectActionOutstanding : 0)
                                | (doResetOldDeviceSetActionOutstanding ? MetaStatusBits.DeviceSetActionOutstanding : 0)
                                | (doResetOldStateActionOutstanding ? MetaStatusBits.StateActionOutstanding : 0)
                                | ((newstate.MessageCode.IsStateChanging && doResetOldAutoSwitchDoneMetaStatus) ? MetaStatusBits.AutoSwitchDone : 0);

                            MetaStatusBits metaStatusResetMask =
                                (!doResetOldObjectActionOutstanding ? MetaStatusBits.ObjectActionOutstanding : 0)
                                | (!doResetOldDeviceSetActionOutstanding ? MetaStatusBits.DeviceSetActionOutstanding : 0)
                                | (!doResetOldStateActionOutstanding ? MetaStatusBits.StateActionOutstanding : 0)
                                // Reset triggered by MSG-Update only
                                | ((newstate.MessageCode.IsStateChanging && !doResetOldAutoSwitchDoneMetaStatus) ? MetaStatusBits.AutoSwitchDone : 0)
                                ;

                            // Do Reset of old SimpleAction-MetaStati
                            this.SetMetaStatusBits(metaStatusSetMask, metaStatusResetMask);

                            Logger.DebugFormatFast("UpdateState(C): Set SimpleAction-MSBs for objId={0} dset={1}"
                                + "  setMask={2} resetMask={3}", this.ParentStateCacheObject.Id, this.DeviceSet, metaStatusSetMask.ToHexString(), metaStatusResetMask.ToHexString());
                        }
                    }
                }
            }
			

            // Raised once for every non-null update that gets this far, whether or not it was
            // state changing.
            this.OnStateChanged(sender, this);
        }


        /// <summary>
        /// With simpleActionsAntiTriggering and a ready handler, the handler first gets to cancel
        /// pending actions while it still sees the bits as they were; then the masks are applied,
        /// and a notification follows only on a real change and only when notify is set.
        /// </summary>
        public override void UpdateMetaStatusBit(object sender, MetaStatusBits setMask, MetaStatusBits resetMask, bool notify = false, bool simpleActionsAntiTriggering = false)
        {

            if (simpleActionsAntiTriggering && this.SimpleActionHandler != null && this.SimpleActionHandler.SimpleActionHandlerReady4Processing)
            {
                // Clear SimpleAction-MSBs Part 1: Reset resp. ongoing simpleActions depending on the resetmasks

                bool isObjectActionOutstanding = this.IsMetaStatusBitSet(MetaStatusBits.ObjectActionOutstanding);
                bool isDeviceSetActionOutstanding = this.IsMetaStatusBitSet(MetaStatusBits.DeviceSetActionOutstanding);
                bool isStateActionOutstanding = this.IsMetaStatusBitSet(MetaStatusBits.StateActionOutstanding);

                bool doResetObjectActionOutstanding = (resetMask & MetaStatusBits.ObjectActionOutstanding) != 0;
                bool doResetDeviceSetActionOutstanding = (resetMask & MetaStatusBits.DeviceSetActionOutstanding) != 0;
                bool doResetStateActionOutstanding = (resetMask & MetaStatusBits.StateActionOutstanding) != 0;

                // The handler is called only when at least one outstanding bit is both set now and
                // present in resetMask. Example: ObjectActionOutstanding set and in resetMask
                // calls it; the same bit in resetMask but already clear does not.
                if ((isObjectActionOutstanding && doResetObjectActionOutstanding) ||
                    (isDeviceSetActionOutstanding && doResetDeviceSetActionOutstanding) ||
                    (isStateActionOutstanding && doResetStateActionOutstanding))
                {
                    if (this.ParentStateCacheObject == null)
                    {
                        Logger.WarnFormatFast("UpdateMetaStatusBit: ParentStateCacheObject == null for {0}. AntiTriggering of SimpleActions not possible", sender as StateCacheObject);
                    }
                    else
                    {
                        // Requested resets and current flags are passed together; a true result
                        // with newSimpleActionData replaces the stored context.
                        if (this.simpleActionHandler.ResetSimpleActionsByMetaStatus(

                                   this.ParentStateCacheObject,
                                   this.DeviceSet,
                                   doResetObjectActionOutstanding,
                                   doResetDeviceSetActionOutstanding,
                                   doResetStateActionOutstanding,

                                  this.EventId != null ? new EventId(this.EventId) : null,
                                  this.InitiationData != null ? new InitiationData(this.InitiationData) : null,
                                  this.MessageCode,
                                  this.SimpleActionData,

                                  isObjectActionOutstanding,
                                  isDeviceSetActionOutstanding,
                                  isStateActionOutstanding,
                                  this.IsMetaStatusBitSet(MetaStatusBits.AutoSwitchDone),

                                  out bool newSimpleActionData,
                                  out StateCacheSimpleActionData newSimpleActionDataValue
                                )
                            )
                        {
                            if (newSimpleActionData)
                            {
                                this.SimpleActionData = newSimpleActionDataValue;
                                Logger.DebugFormatFast("UpdateMetaStatusBit: : Updated SimpleActionData for objId={0} dset={1}", this.ParentStateCacheObject.Id, this.DeviceSet);
                            }
                        }
                    }
                }
            }

            // Cleared first, so the check below reflects only whether SetMetaStatusBits marks a
            // change in this call.
            this.dirty = false;

            this.SetMetaStatusBits(setMask, resetMask);

            // Without a change, nothing is raised even when notify is true.
            if (!this.dirty)
            {
                return;
            }

            if (notify)
            {
                this.OnStateChanged(sender, this);
            }
        }


        /// <summary>
        /// Calling it without an argument clears the stored context.
        /// </summary>
        public override void SetSimpleActionData(StateCacheSimpleActionData newSimpleActionData = null)
		{
			this.SimpleActionData = newSimpleActionData;
        }


        public override StateCacheSimpleActionData GetSimpleActionData()
        {
	        return this.SimpleActionData;
        }
    }
}
