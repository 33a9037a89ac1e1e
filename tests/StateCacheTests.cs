/*
 * Unit tests fix how a cached state merges an incoming state: which message code, meta-status
 * bits, event id, comments, downlinks and routing survive depends on the update's meta-status
 * bits, the event-id mode and the calling context. They also cover a cache object that relays
 * state changes only for states in its current collection, object validity and identity, follow-up
 * handling, the central state variant that hands action bookkeeping to an ISimpleActionHandler,
 * the static helpers for active action groups, and the factory. The private handler stub records
 * what the central state passes and returns fixed results, so tests can see where those results
 * land in the state.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Tests
{
    using System;
    using System.Collections.Generic;
    using At.Soldera.Sms2.Shared.Base;
    using At.Soldera.Sms2.Shared.DynamicObjects.Element;
    using At.Soldera.Sms2.Shared.DynamicObjects.Message;
    using At.Soldera.Sms2.Shared.DynamicObjects.StateCache;
    using At.Soldera.Sms2.Shared.Utils.Collections;
    using Xunit;

    public class StateCacheTests
    {
        /// <summary>
        /// The two codes differ only in their last part, so each test can see whether the message
        /// code was taken over.
        /// </summary>
        private static readonly MessageCode Alarm = new MessageCode(1000, 10, 1);

        private static readonly MessageCode Normal = new MessageCode(1000, 10, 0);

        private static SmsObjectId Camera(int instance = 3)
        {
            return new SmsObjectId(10600001, 11, 1, 2, instance, "cam-7");
        }

        /// <summary>
        /// The sequence number becomes the event id, which tests read back through SequenceNumber;
        /// every state carries the same annex.
        /// </summary>
        private static StateCacheState State(MessageCode code, MetaStatusBits metaStatus = MetaStatusBits.None, int sequenceNumber = 7)
        {
            var state = new StateCacheState(new DeviceSetState(2, metaStatus, code, "<annex><zone>3</zone></annex>"), 4);
            state.EventId = new EventId(sequenceNumber, 1, 2);
            return state;
        }

        /// <summary>
        /// Adds exactly one user comment so tests can check whether comments survive an update.
        /// </summary>
        private static StateCacheState Commented(StateCacheState state)
        {
            state.AddUserComment(new UserComment("seen", null));
            return state;
        }

        [Fact]
        public void ObjectRelaysTheStateChangesOfItsStates()
        {
            var camera = new StateCacheObject { Id = Camera() };
            var state = State(Normal);
            camera.States.Add(state);
            var changed = new List<StateCacheState>();
            camera.StateChanged += (sender, s) => changed.Add(s);

            // Updating a state that sits in its parent's collection raises the parent's
            // StateChanged with that state and takes over code and sequence number.
            state.UpdateState(camera, State(Alarm, MetaStatusBits.None, 8), EventIdUpdateMode.TakeEventIdFromNewState);

            Assert.Equal(new[] { state }, changed);
            Assert.Equal(Alarm, state.MessageCode);
            Assert.Equal(8, state.SequenceNumber);

            // After removal from States, updates are no longer relayed, and a snapshot built from
            // the camera holds its id and its current, now empty, states.
            camera.States.Remove(state);
            state.UpdateState(camera, State(Normal), EventIdUpdateMode.TakeEventIdFromNewState);
            Assert.Single(changed);

            var snapshot = new SmsState(camera);
            Assert.Equal(Camera(), snapshot.SmsObjectId);
            Assert.Empty(snapshot.States);

            // Clearing the collection also stops relaying; assigning a new collection that holds
            // the state resumes it, while a new collection holding another state does not.
            camera.States.Add(state);
            camera.States.Clear();
            state.UpdateState(camera, State(Alarm), EventIdUpdateMode.TakeEventIdFromNewState);
            Assert.Single(changed);

            camera.States = new ThreadSafeDispatcherAwareObservableCollection<StateCacheState> { state };
            state.UpdateState(camera, State(Normal), EventIdUpdateMode.TakeEventIdFromNewState);
            Assert.Equal(2, changed.Count);
            camera.States = new ThreadSafeDispatcherAwareObservableCollection<StateCacheState>();
            camera.States.Add(State(Normal));
            state.UpdateState(camera, State(Alarm), EventIdUpdateMode.TakeEventIdFromNewState);
            Assert.Equal(2, changed.Count);
        }

        [Fact]
        public void ObjectValidityAndIdentity()
        {
            var camera = new StateCacheObject { Id = Camera() };
            // Validity is unlimited by default, a positive span keeps the object valid, zero makes
            // it invalid, and -1 restores unlimited validity.
            Assert.True(camera.IsValidForever);
            camera.SetTimeSpan4Validity(60);
            Assert.True(camera.IsValid);
            Assert.False(camera.IsValidForever);
            camera.SetTimeSpan4Validity(0);
            Assert.False(camera.IsValid);
            camera.SetTimeSpan4Validity(-1);
            Assert.True(camera.IsValidForever);

            // Equality and ordering follow Id, and the hash code follows the current Id, so
            // changing Id while the object is held in a hash-based collection would strand it
            // there.
            Assert.True(camera == new StateCacheObject { Id = Camera() });
            Assert.False(camera == new StateCacheObject { Id = Camera(4) });
            Assert.True(camera.CompareTo(new StateCacheObject { Id = Camera(4) }) < 0);

            var hash = camera.GetHashCode();
            camera.Id = Camera(4);
            Assert.Equal(new StateCacheObject { Id = Camera(4) }.GetHashCode(), camera.GetHashCode());
            Assert.NotEqual(hash, camera.GetHashCode());
        }

        [Fact]
        public void ObsoleteStateOnlySetsItsBit()
        {
            var state = State(Normal);
            var notified = 0;
            state.StateChanged += (sender, s) => notified++;

            // An obsolete update sets only the obsolete bit: Mute and the new code are dropped,
            // and listeners are notified once.
            state.UpdateState(this, State(Alarm, MetaStatusBits.StateEntityObsolete | MetaStatusBits.Mute), EventIdUpdateMode.TakeEventIdFromNewState);

            Assert.Equal(Normal, state.MessageCode);
            Assert.Equal(MetaStatusBits.StateEntityObsolete, state.MetaStatus);
            Assert.Equal(1, notified);
        }

        [Fact]
        public void DownlinksUpdateNeedsTheSameCode()
        {
            var state = State(Normal);
            var downlinks = new List<MessageCodeExtended> { new MessageCodeExtended(new MessageCode(5, 1)) };
            var update = State(Alarm, MetaStatusBits.DownlinksUpdate);
            update.AllowedDownlinks = downlinks;

            // A downlinks update with a different code is ignored entirely; with the same code the
            // downlink list reference and the bit are taken.
            state.UpdateState(this, update, EventIdUpdateMode.TakeEventIdFromNewState);
            Assert.Null(state.AllowedDownlinks);
            Assert.Equal(MetaStatusBits.None, state.MetaStatus);

            update.MessageCode = Normal;
            state.UpdateState(this, update, EventIdUpdateMode.TakeEventIdFromNewState);
            Assert.Same(downlinks, state.AllowedDownlinks);
            Assert.Equal(MetaStatusBits.DownlinksUpdate, state.MetaStatus);
        }

        [Fact]
        public void StatusUpdateTakesOnlyBytes3And4()
        {
            var state = Commented(State(Normal, MetaStatusBits.EventSeen | MetaStatusBits.Mute));

            // A status update keeps EventSeen, drops Mute, takes BadStatus but not Maintenance or
            // the StatusUpdate bit, and keeps the old sequence number and comments.
            state.UpdateState(this, State(Normal, MetaStatusBits.StatusUpdate | MetaStatusBits.BadStatus | MetaStatusBits.Maintenance, 8), EventIdUpdateMode.TakeEventIdFromNewState);

            Assert.Equal(MetaStatusBits.EventSeen | MetaStatusBits.BadStatus, state.MetaStatus);
            Assert.Equal(7, state.SequenceNumber);
            Assert.Single(state.UserComments);
        }

        [Fact]
        public void NewEventTakesTheNewState()
        {
            var state = Commented(State(Normal, MetaStatusBits.EventSeen | MetaStatusBits.ObjectActionOutstanding));
            var update = State(Alarm, MetaStatusBits.Mute | MetaStatusBits.StateActionOutstanding, 8);
            update.AnnexXmlValue = "<annex><zone>4</zone></annex>";
            update.AllowedDownlinks = new List<MessageCodeExtended>();
            update.FollowUpDate = DateTimeWithTimeZoneInfo.Now + TimeSpan.FromHours(1);
            update.InitiationData = new InitiationData(Camera());
            update.HiRouting = 9;
            var codes = new List<MessageCode>();
            state.MessageCodeChanged += (s, code) => codes.Add(code);

            // A new code takes over annex, downlinks by reference, follow-up date, initiation data
            // and routing, copies the event id, clears comments and raises MessageCodeChanged
            // once.
            state.UpdateState(this, update, EventIdUpdateMode.TakeEventIdFromNewState, true);

            Assert.Equal(Alarm, state.MessageCode);
            Assert.Equal(update.AnnexXmlValue, state.AnnexXmlValue);
            Assert.Same(update.AllowedDownlinks, state.AllowedDownlinks);
            Assert.Equal(update.FollowUpDate, state.FollowUpDate);
            Assert.Same(update.InitiationData, state.InitiationData);
            Assert.Equal(9, state.HiRouting);
            // The merged bits keep ObjectActionOutstanding from the old state and Mute from the
            // update, and drop EventSeen and StateActionOutstanding.
            Assert.Equal(MetaStatusBits.Mute | MetaStatusBits.ObjectActionOutstanding, state.MetaStatus);
            Assert.Equal(update.EventId, state.EventId);
            Assert.NotSame(update.EventId, state.EventId);
            Assert.Null(state.UserComments);
            Assert.Equal(new[] { Alarm }, codes);

            // GenerateNewEventId ignores the incoming sequence number 9 and uses the current
            // global one, while the routing set earlier stays at 9.
            state.UpdateState(this, State(Normal, MetaStatusBits.None, 9), EventIdUpdateMode.GenerateNewEventId);
            Assert.Equal(9, state.HiRouting);
            Assert.Equal(DeviceSetState.GetCurrentSequenceNumber(), state.SequenceNumber);
        }

        [Fact]
        public void CommentsStayForFollowUpsAndSubscribingTakesAll()
        {
            var state = Commented(State(Normal, MetaStatusBits.EventSeen));
            // A follow-up notification keeps the comments, and so does an update with DontUpdate.
            state.UpdateState(this, State(Alarm, MetaStatusBits.FollowupNotification), EventIdUpdateMode.TakeEventIdFromNewState);
            Assert.Single(state.UserComments);

            state.UpdateState(this, State(Normal), EventIdUpdateMode.DontUpdate);
            Assert.Single(state.UserComments);

            var subscribed = State(Alarm, MetaStatusBits.StateEntityObsolete | MetaStatusBits.ObjectActionOutstanding);
            // A subscribing client takes the incoming bits wholesale, obsolete bit included, and
            // the comments are cleared.
            state.UpdateState(this, subscribed, EventIdUpdateMode.TakeEventIdFromNewState, false, StateCacheCallingContext.ClientSubscribing);
            Assert.Equal(subscribed.MetaStatus, state.MetaStatus);
            Assert.Null(state.UserComments);
        }

        [Fact]
        public void FollowUpTimeMarksTheState()
        {
            var state = State(Alarm, MetaStatusBits.EventSeen);
            var notified = 0;
            state.StateChanged += (sender, s) => notified++;
            var later = DateTimeWithTimeZoneInfo.Now + TimeSpan.FromHours(1);

            // An event id other than the state's own, 6 against 7, leaves the follow-up untouched.
            state.SetFollowUpTime(this, later, Camera(5), Camera(6), new EventId(6, 1, 2));
            Assert.Null(state.FollowUpDate);

            // With the matching event id, date and user are stored from the third and fifth
            // arguments, the follow-up bit is set, and listeners are notified once.
            state.SetFollowUpTime(this, later, Camera(5), Camera(6), new EventId(7, 1, 2));
            Assert.Equal(later, state.FollowUpDate);
            Assert.Equal(Camera(6), state.FollowUpUser);
            Assert.True(state.IsMetaStatusBitSet(MetaStatusBits.FollowupNotification));
            Assert.Equal(1, notified);

            // Clearing with both flags true also removes EventSeen and notifies again.
            state.SetFollowUpTime(this, null, null, null, null, true, true);
            Assert.Null(state.FollowUpDate);
            Assert.False(state.IsMetaStatusBitSet(MetaStatusBits.FollowupNotification));
            Assert.False(state.IsMetaStatusBitSet(MetaStatusBits.EventSeen));
            Assert.Equal(2, notified);
        }

        [Fact]
        public void MetaStatusUpdateNotifiesOnlyOnAChange()
        {
            var state = State(Alarm, MetaStatusBits.EventSeen);
            var notified = 0;
            state.StateChanged += (sender, s) => notified++;

            // The first mask sets bits and the second clears them; setting a bit already present
            // and clearing one that is absent changes nothing and sends no notification.
            state.UpdateMetaStatusBit(this, MetaStatusBits.EventSeen, MetaStatusBits.Mute, true);
            Assert.Equal(0, notified);
            state.UpdateMetaStatusBit(this, MetaStatusBits.Mute, MetaStatusBits.EventSeen, true);
            Assert.Equal(MetaStatusBits.Mute, state.MetaStatus);
            Assert.Equal(1, notified);
        }

        [Fact]
        public void CentralStateRestoresMarksAndResets()
        {
            // The central variant also marks an unchanged status update with StatusUpdateNoChange.
            var state = new StateCacheStateCen(State(Normal, MetaStatusBits.EventSeen));
            state.UpdateState(this, State(Normal, MetaStatusBits.StatusUpdate | MetaStatusBits.BadStatus), EventIdUpdateMode.TakeEventIdFromNewState);
            Assert.Equal(MetaStatusBits.EventSeen | MetaStatusBits.BadStatus | MetaStatusBits.StatusUpdateNoChange, state.MetaStatus);

            var restored = Commented(State(Alarm, MetaStatusBits.DownlinksUpdate | MetaStatusBits.ObjectActionOutstanding));
            // Restoring from file takes the code and comment list by reference, keeps
            // ObjectActionOutstanding and drops DownlinksUpdate.
            state.UpdateState(this, restored, EventIdUpdateMode.TakeEventIdFromNewState, false, StateCacheCallingContext.CentralRestoringFromFile);
            Assert.Equal(Alarm, state.MessageCode);
            Assert.Equal(MetaStatusBits.ObjectActionOutstanding, state.MetaStatus);
            Assert.Same(restored.UserComments, state.UserComments);
        }

        [Fact]
        public void CentralStateRunsSimpleActionsThroughTheHandler()
        {
            var handler = new SimpleActionHandler();
            var parent = new StateCacheObject { Id = Camera() };
            // With a parent and a handler, an update hands the handler the old code and old action
            // data and stores the new data it returns.
            var state = new StateCacheStateCen(State(Normal, MetaStatusBits.ObjectActionOutstanding), 4, parent, handler);
            var oldData = new StateCacheSimpleActionData();
            state.SimpleActionData = oldData;

            state.UpdateState(this, State(Alarm), EventIdUpdateMode.TakeEventIdFromNewState);

            Assert.Equal(Normal, handler.OldMessageCode);
            Assert.Same(oldData, handler.OldData);
            Assert.Same(handler.NewData, state.SimpleActionData);
            // The handler's outstanding flags and auto-switch result replace the action bits: the
            // object bit clears, and the state and auto-switch bits are set.
            Assert.Equal(MetaStatusBits.StateActionOutstanding | MetaStatusBits.AutoSwitchDone, state.MetaStatus);

            // Clearing the state-action bit with the last flag true calls the handler's reset
            // once; AutoSwitchDone stays because only that bit was cleared.
            state.UpdateMetaStatusBit(this, MetaStatusBits.None, MetaStatusBits.StateActionOutstanding, false, true);
            Assert.Equal(1, handler.Resets);
            Assert.Equal(MetaStatusBits.AutoSwitchDone, state.MetaStatus);

            // Without a parent the handler is not called, so its call count stays at the one from
            // the earlier state.
            var orphan = new StateCacheStateCen(State(Normal), 4, null, handler);
            orphan.UpdateState(this, State(Alarm), EventIdUpdateMode.TakeEventIdFromNewState);
            Assert.Equal(1, handler.Calls);
        }

        [Fact]
        public void ActiveGroupsAreAddedFoundRemovedAndCounted()
        {
            StateCacheSimpleActionData data = null;
            // AddGroup creates the data when it is null and rejects a second add of the same
            // group, type and code, even with a different flag.
            Assert.True(StateCacheSimpleActionData.AddGroup(ref data, 1, true, ActionType.ActionMessage, Alarm));
            Assert.False(StateCacheSimpleActionData.AddGroup(ref data, 1, false, ActionType.ActionMessage, Alarm));
            Assert.True(StateCacheSimpleActionData.AddGroup(ref data, 2, false, ActionType.ActionDeviceSet, MessageCode.Empty));
            // A device-set group added with an empty code is found with Normal, while a message
            // group added with Alarm is not found with Normal.
            Assert.True(StateCacheSimpleActionData.FindGroup(data, ActionType.ActionDeviceSet, Normal, 2));
            Assert.False(StateCacheSimpleActionData.FindGroup(data, ActionType.ActionMessage, Normal, 1));

            // Only the state-outstanding flag is set for these two groups.
            StateCacheSimpleActionData.ActionsOutstanding(data, out bool objectOutstanding, out bool deviceSetOutstanding, out bool stateOutstanding);
            Assert.False(objectOutstanding);
            Assert.False(deviceSetOutstanding);
            Assert.True(stateOutstanding);

            // The copy is independent: removing both groups sets data to null while the copy keeps
            // two groups.
            var copy = StateCacheSimpleActionData.CreateCopy(data);
            Assert.True(StateCacheSimpleActionData.RemoveGroup(ref data, 1, ActionType.ActionMessage, Alarm));
            Assert.False(StateCacheSimpleActionData.RemoveGroup(ref data, 1, ActionType.ActionMessage, Alarm));
            // A device-set group is removed with Normal although it was added with an empty code.
            Assert.True(StateCacheSimpleActionData.RemoveGroup(ref data, 2, ActionType.ActionDeviceSet, Normal));
            Assert.Null(data);
            Assert.Equal(2, copy.ActiveGroups.Count);
        }

        [Fact]
        public void FactoryMakesAStateWithItsHiRouting()
        {
            // The factory copies the given state and applies its second argument as routing.
            var state = new StateCacheStateFactory().CreateNewStateCacheState(State(Alarm), 9);
            Assert.Equal(9, state.HiRouting);
            Assert.Equal(Alarm, state.MessageCode);
        }

        /// <summary>
        /// Stub handler that always reports readiness, counts calls and resets, and hands out one
        /// fixed data instance so tests can assert identity.
        /// </summary>
        private class SimpleActionHandler : ISimpleActionHandler
        {
            public bool SimpleActionHandlerReady4Processing { get; set; } = true;

            public int Calls { get; private set; }

            public int Resets { get; private set; }

            public MessageCode OldMessageCode { get; private set; }

            public StateCacheSimpleActionData OldData { get; private set; }

            public StateCacheSimpleActionData NewData { get; } = new StateCacheSimpleActionData();

            /// <summary>
            /// Records the old code and data it receives, then always asks for both data and meta
            /// status to be updated, reporting only state actions outstanding and the auto switch
            /// done.
            /// </summary>
            public bool ExecuteSimpleActions(string context, IStateCacheObject sco, int dset, MessageCode messageCode, bool statusUpdate, MetaStatusBits metastatus, string annexXml, EventId triggerEventId, InitiationData triggerInitiationData, MessageCode oldMessageCode, StateCacheSimpleActionData oldSaData, bool oldObjectActionsOutstanding, bool oldDeviceSetActionsOutstanding, bool oldStateActionsOutstanding, bool oldAutoSwitchDone, out bool updateSaData, out StateCacheSimpleActionData newSaData, out bool updateMetaStatus, out bool newObjectActionsOutstanding, out bool newDeviceSetActionsOutstanding, out bool newStateActionsOutstanding, out bool autoSwitchDone)
            {
                this.Calls++;
                this.OldMessageCode = oldMessageCode;
                this.OldData = oldSaData;
                updateSaData = true;
                newSaData = this.NewData;
                updateMetaStatus = true;
                newObjectActionsOutstanding = false;
                newDeviceSetActionsOutstanding = false;
                newStateActionsOutstanding = true;
                autoSwitchDone = true;
                return true;
            }

            /// <summary>
            /// Counts resets and asks for no change to the action data.
            /// </summary>
            public bool ResetSimpleActionsByMetaStatus(IStateCacheObject sco, int dset, bool resetObjectActions, bool resetDeviceSetActions, bool resetStateActions, EventId triggerEventId, InitiationData triggerInitiationData, MessageCode oldMessageCode, StateCacheSimpleActionData oldSaData, bool oldObjectActionsOutstanding, bool oldDeviceSetActionsOutstanding, bool oldStateActionsOutstanding, bool oldAutoSwitchDone, out bool updateSaData, out StateCacheSimpleActionData newSaData)
            {
                this.Resets++;
                updateSaData = false;
                newSaData = null;
                return true;
            }
        }
    }
}
