namespace At.Soldera.Sms2.Shared.DynamicObjects.StateCache
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Runtime.Serialization;
	using System.Xml.Serialization;
	using System.Threading;

	using At.Soldera.Sms2.Shared.Base;
	using At.Soldera.Sms2.Shared.DynamicObjects.Element;
	using At.Soldera.Sms2.Shared.DynamicObjects.Message;

	using log4net;

	#region Class StateCacheState
	/// <summary>
	/// Cache class for one message code per object and device
	/// multiple messages per object and device are possible
	/// </summary>
	[Serializable]
	[DataContract]
	[KnownType(typeof(StateCacheStateCen))]
	[XmlInclude(typeof(StateCacheStateCen))]
	[CustomProtoContract(true)]
	public class StateCacheState : DeviceSetState
	{
		#region state changed handling
		/// <summary>
		/// State changed event
		/// </summary>
		[field: NonSerialized]
		public event StateCacheObject.StateChangedEventHandler StateChanged;

		/// <summary>the message code changed event.</summary>
		[field: NonSerialized]
		public event Action<StateCacheState, MessageCode> MessageCodeChanged;

		/// <summary>
		/// Fires state changed event
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="state">The state.</param>
		public void OnStateChanged(object sender, StateCacheState state)
		{
			// Takes one atomic snapshot of the delegate, so a handler that unsubscribes between
			// the null check and the call cannot make the invocation hit null.
			StateCacheObject.StateChangedEventHandler sh = Interlocked.CompareExchange(ref StateChanged, null, null);
			if (sh != null)
			{
				sh(sender, state);
			}
		}

		/// <summary>
		/// The on message code changed.
		/// </summary>
		/// <param name="state">
		/// The state.
		/// </param>
		/// <param name="messageCode">
		/// The message code.
		/// </param>
		public void OnMessageCodeChanged(StateCacheState state, MessageCode messageCode)
		{
			// Same snapshot pattern as OnStateChanged, for the same reason.
			var sh = Interlocked.CompareExchange(ref MessageCodeChanged, null, null);
			if (sh != null)
			{
				sh(state, messageCode);
			}
		}
		#endregion
		#region Properties
		
		/// <summary>
		/// Reference to hi entity responsible for routing address of this object
		/// </summary>
		private int hiRouting;

		/// <summary>Gets or sets the hi routing.</summary>
		[CustomProtoMember(Order = 101, IsRequired = false)]
		[DataMember]
		public int HiRouting
		{
			get { return hiRouting; }
			set
			{
				if (value != hiRouting)
				{
					hiRouting = value;
					OnPropertyChanged("HiRouting");
				}
			}
		}
		#endregion

		#region Constructor

		/// <summary>
		/// Default constructor
		/// </summary>
		public StateCacheState() 
		{
			// -1 is the same default that the other constructor takes when no hi routing is
			// passed.
			hiRouting = -1;
		}

		/// <summary>
		///  create new object to cache state info with data from given new state
		/// </summary>
		/// <param name="deviceSetState">DeviceSetState message</param>
		/// <param name="hiRouting">reference to hi entity responsible for routing address of this object</param>
		public StateCacheState(DeviceSetState deviceSetState, int hiRouting = -1) 
			: base(deviceSetState, true)
		{
			this.hiRouting = hiRouting;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Updates current state with new state received in DeviceSetState message.
		/// Each object has to additionally to the meta info store state and state revision level.
		/// State means active list number - but also can be other info.
		/// </summary>
		/// <param name="sender">object which induced state change and fires state changed event</param>
		/// <param name="newstate">new cached state object</param>
		/// <param name="eventIdUpdateMode">event id update modes</param>
		/// <param name="updatehirouting">should hirouting be updated to that in newstate</param>
		/// <param name="callingContext">The calling Context.</param>
		/// <param name="eventIdGeneratorCustomer">customer value to be used for eventid generation</param>
		/// <param name="eventIdGeneratorSite">site value value to be used for eventid generation</param>
		public virtual void UpdateState(object sender, StateCacheState newstate, EventIdUpdateMode eventIdUpdateMode, bool updatehirouting = false, StateCacheCallingContext callingContext = StateCacheCallingContext.Unspecified, int eventIdGeneratorCustomer = -1, int eventIdGeneratorSite = -1)
		{
			if (newstate == null)
			{
				return;
			}

			if (newstate.IsStateChanging)
			{
				// This must be computed before MessageCode is overwritten below, because the
				// result drives both the dirty flag and the MessageCodeChanged event.
				bool messageCodeChanged = !MessageCode.Equals(newstate.MessageCode);
				// An obsolete entity only gets the flag OR'ed in and is announced. No field, event
				// id or comment is touched, and the event-id generation at the end is skipped. A
				// subscribing client takes the full update instead.
				if (newstate.IsMetaStatusBitSet(MetaStatusBits.StateEntityObsolete) && callingContext != StateCacheCallingContext.ClientSubscribing)
				{
					Logger.DebugFormatFast("UpdateState: MSB StateEntityObsolete set");
					MetaStatus |= MetaStatusBits.StateEntityObsolete;
					OnStateChanged(sender, this);
					return;
				}
				// A downlink-only update may not carry a new message code. If it does, the whole
				// newstate is dropped without any StateChanged notification.
				if (newstate.IsMetaStatusBitSet(MetaStatusBits.DownlinksUpdate) && callingContext != StateCacheCallingContext.ClientSubscribing)
				{ 
					if (messageCodeChanged)
					{
						Logger.WarnFormatFast("UpdateState: MSB DownlinksUpdate set and messageCode changed -> newstate {0} ignored", newstate);
						return;
					}
					Logger.DebugFormatFast("UpdateState: MSB DownlinksUpdate set -> alloweddl taken from newstate {0}", newstate);
					AllowedDownlinks = newstate.AllowedDownlinks;
					MetaStatus |= MetaStatusBits.DownlinksUpdate;
					OnStateChanged(sender, this);
					return;
				}
				// Clear dirty here so that, by the status check below, it reflects at least a
				// message-code change within this update.
				dirty = false;
				MessageCode	= newstate.MessageCode;
				AnnexXmlValue	= newstate.AnnexXmlValue;
				AllowedDownlinks = newstate.AllowedDownlinks;
				dirty |= messageCodeChanged;
				// A subscribing client takes the complete meta status from newstate.
				if (callingContext == StateCacheCallingContext.ClientSubscribing)
				{	
					MetaStatus = newstate.MetaStatus;
				}
				else if ((newstate.MetaStatus & MetaStatusBits.StatusUpdate) != 0 && !dirty)
				{
					// For a status update with an unchanged code, bytes 3 and 4 come from newstate
					// and all other bits are kept.
					MetaStatus = (MetaStatus & MetaStatusBits.AllExceptByte3And4) | (newstate.MetaStatus & MetaStatusBits.AllOfByte3And4);
					// Forcing DontUpdate keeps the current event id, skips event-id generation at
					// the end and leaves user comments alone.
					eventIdUpdateMode = EventIdUpdateMode.DontUpdate;
				}
				else
				{	
					// Only bits that events may change are taken from newstate. The non-bit fields
					// (MaskForNonBits) stay as they are.
					MetaStatus = (newstate.MetaStatus & MetaStatusBits.ChangableByEvent) | (MetaStatus & MetaStatusBits.MaskForNonBits);
				}

				if (eventIdUpdateMode == EventIdUpdateMode.TakeEventIdFromNewState)
				{
					// A new EventId built from newstate's, so this cache never holds newstate's
					// instance.
					if (newstate.EventId != null)
					{
						this.EventId = new EventId(newstate.EventId);
					}
					else
					{
						this.EventId = null;
					}
				}
				FollowUpDate = newstate.FollowUpDate;
				FollowUpHi = newstate.FollowUpHi;
				FollowUpUser = newstate.FollowUpUser;
				if (updatehirouting)
				{
					// The HiRouting setter raises PropertyChanged only when the value actually
					// differs.
					HiRouting = newstate.HiRouting;	
				}
				InitiationData = newstate.InitiationData;
				// Comment handling: a subscribing client takes newstate's comments. A
				// FollowupNotification update keeps them. Any other update with a non-default
				// event id mode drops them, together with the old event.
				if (callingContext == StateCacheCallingContext.ClientSubscribing)
				{
					UserComments = newstate.UserComments;
				}
				else if (newstate.IsMetaStatusBitSet(MetaStatusBits.FollowupNotification))
				{
					Logger.DebugFormatFast("UpdateState: UserComments not changed with marked (FollowupNotification) newstate {0}-{1}", newstate.DeviceSet, newstate.MessageCode);
				}
				else if (eventIdUpdateMode != default(EventIdUpdateMode))
				{	
					if (UserComments != null)
					{
						UserComments = null;
						Logger.DebugFormatFast("UpdateState: UserComments ==> null with newstate {0}-{1}", newstate.DeviceSet, newstate.MessageCode);
					}
				}
				else if (UserComments != null)
				{
					Logger.DebugFormatFast("UpdateState: UserComments not changed with newstate {0}-{1}", newstate.DeviceSet, newstate.MessageCode);
				}

				// MessageCodeChanged is raised before the final StateChanged, so its handlers run
				// before the general state handlers.
				if (messageCodeChanged)
				{
					this.OnMessageCodeChanged(this, newstate.MessageCode);
				}
			}

			// when the value option is set, the event ids are updated with new values for valid states (valid statecode)
			if (eventIdUpdateMode == EventIdUpdateMode.GenerateNewEventId)
			{	
				// This also runs when newstate is not state-changing, unless the status-update
				// branch has switched the mode to DontUpdate.
				this.AssignNewEventId(eventIdGeneratorCustomer, eventIdGeneratorSite);
			}

			// notify handlers (GUI) that an event is available
			this.OnStateChanged(sender, this);
		}

		/// <summary>
		/// Update follow up time in state cache
		/// </summary>
		/// <param name="sender">StateCacheObject</param>
		/// <param name="date">time for followup</param>
		/// <param name="hi">hi entity for followup</param>
		/// <param name="user">hub/phone that should be informed</param>
		/// <param name="eventId">event for which followup time is in place</param>
		/// <param name="reset">Act only if date not erlier then now (false) or reset followup time por eantry (true)</param>
		/// <param name="resetSeenAtFollowUp">reset seen flag</param>
		public void SetFollowUpTime(object sender, DateTimeWithTimeZoneInfo? date, SmsObjectId hi, SmsObjectId user, EventId eventId, bool reset = false, bool resetSeenAtFollowUp = false) 
		{
			// no change if state not changing 
			if (!IsStateChanging)
			{
				// A state that is not changing has no follow-up; this is neither stored nor
				// notified.
				return;
			}

			// Cleared so that only the follow-up assignments below decide whether a notification
			// is raised.
			dirty = false;

			// in case of reset, set nullable date and entity values to null
			if ((eventId != null && SequenceNumber == eventId.SequenceNumber && date > DateTimeWithTimeZoneInfo.Now) || 
				FollowUpDate > DateTimeWithTimeZoneInfo.Now || 
				reset)
			{
				// On reset, only the date is cleared. Hi and user are still taken from the
				// arguments.
				FollowUpDate = (reset ? null : date);
				FollowUpHi = hi;
				FollowUpUser = user;

				if (dirty)
				{
					// The notification bit is set first and cleared again on reset, so a reset
					// always leaves FollowupNotification off.
					MetaStatus |= MetaStatusBits.FollowupNotification;

					if (reset)
					{
						ResetMetaStatusBit(MetaStatusBits.FollowupNotification);
						if (resetSeenAtFollowUp)
						{
							// reset seen flag
							ResetMetaStatusBit(MetaStatusBits.EventSeen);
						}

					}

					// Raised only when one of the follow-up values really changed.
					this.OnStateChanged(sender, this);
				}
			}
		}

		/// <summary>
		/// The add user comment.
		/// </summary>
		/// <param name="userComment">
		/// The user comment.
		/// </param>
		public void AddUserComment(UserComment userComment)
		{
			// The list is created on first use, so UserComments may be null until a comment is
			// added.
			if (UserComments == null)
			{
				UserComments = new List<UserComment>();
			}

			UserComments.Add(userComment);
			// Add does not go through the property setter, so the change is announced here
			// explicitly.
			this.OnPropertyChanged("UserComments");
		}

		/// <summary>
		/// Updates meta status bit of current state.
		/// </summary>
		/// <param name="sender">object which induced state change and fires state changed event</param>
		/// <param name="setMask">meta status bits to be set</param>
		/// <param name="resetMask">meta status bits to be reset</param>
		/// <param name="notify">fire state change notification</param>
		/// <param name="simpleActionsAntiTriggering">anti simple action supression handling</param>
		public virtual void UpdateMetaStatusBit(object sender, MetaStatusBits setMask, MetaStatusBits resetMask, bool notify = false, bool simpleActionsAntiTriggering = false)
		{
			// Cleared so that only SetMetaStatusBits decides whether anything changed.
			dirty = false;
			SetMetaStatusBits(setMask, resetMask);
			if (!dirty)
			{
				return; // nothing changed --> nothing todo, but do not additionally set opaction
			}

			// Even with a real change, handlers hear about it only when notify is requested.
			if (notify)
			{
				this.OnStateChanged(sender, this);
			}
		}

		/// <summary>
		/// Sets simple action dl field to given new value
		/// </summary>
		/// <param name="newSimpleActionData">new simple action data value, default null</param>
		public virtual void SetSimpleActionData(StateCacheSimpleActionData newSimpleActionData = null)
		{
		}

		/// <summary>
		/// Get simple action dl field
		/// </summary>
		/// <returns></returns>
		public virtual StateCacheSimpleActionData GetSimpleActionData()
		{
			// The base state keeps no simple action data; only the central subclass stores it.
			return null;
		}

		/// <summary>
		/// Logger for current class
		/// </summary>
		private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		#endregion

	}
	#endregion
}
