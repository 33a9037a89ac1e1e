/*
 * Exercises the device set state, which holds meta status bits, a message code, an annex, an event
 * id, initiation data and comments for one device set. The tests cover merging an update, setting,
 * resetting and comparing bit masks, and numbering event ids from a static sequence counter. They
 * also cover shortcut properties that create the initiation data on demand, change notification,
 * annex parsing, deep copy, and equality and ordering. Alarm builds a fresh state for each test,
 * so no test sees another's changes to an instance.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Tests
{
    using System;
    using System.Collections.Generic;
    using At.Soldera.Sms2.Shared.Base;
    using At.Soldera.Sms2.Shared.DynamicObjects.Element;
    using At.Soldera.Sms2.Shared.DynamicObjects.Message;
    using Xunit;

    public class DeviceSetStateTests
    {
        /// <summary>
        /// Shared user id used as initiator or user. The parts follow the constructor order system,
        /// object type, customer, site, instance, item.
        /// </summary>
        private static readonly SmsObjectId User = new SmsObjectId(10100001, 2, 1, 0, 0, "user-1");

        /// <summary>
        /// Returns a new alarm state for device set 2 with only EventSeen set and an annex holding
        /// zone 3. Each call returns a separate instance, so tests can change it freely.
        /// </summary>
        private static DeviceSetState Alarm()
        {
            return new DeviceSetState(2, MetaStatusBits.EventSeen, new MessageCode(1000, 10, 1), "<annex><zone>3</zone></annex>");
        }

        [Fact]
        public void StateTakesAnUpdateAndSeesTheChange()
        {
            var state = Alarm();
            var update = new DeviceSetState(2, MetaStatusBits.StatusUpdate, new MessageCode(1000, 10, 2), new InitiationData(User));
            update.AssignNewEventId(1, 2);
            update.UserComments = new List<UserComment> { new UserComment("seen", null) };

            // The test expects true against an equal fresh alarm and false against the update,
            // which differs in status and meta status.
            Assert.True(state.CheckForStateChange(Alarm()));
            Assert.False(state.CheckForStateChange(update));

            // After the merge the state has the update's message code and meta status. It holds
            // the very same event id and initiation data objects, not copies, and takes the
            // update's single comment.
            state.UpdateState(update);
            Assert.Equal(update.MessageCode, state.MessageCode);
            Assert.Equal(MetaStatusBits.StatusUpdate, state.MetaStatus);
            Assert.Same(update.EventId, state.EventId);
            Assert.Same(update.InitiationData, state.InitiationData);
            Assert.Single(state.UserComments);

            // Merging a plain alarm that carries no event id, initiation data or comments keeps
            // the earlier ones, as the Same and Single checks require.
            state.UpdateState(Alarm());
            Assert.Same(update.EventId, state.EventId);
            Assert.Same(update.InitiationData, state.InitiationData);
            Assert.Single(state.UserComments);
        }

        [Fact]
        public void MetaStatusBitsAreSetResetAndCompared()
        {
            var state = Alarm();
            // Starting from EventSeen, setting Mute and then resetting EventSeen leaves exactly
            // Mute.
            state.SetMetaStatusBit(MetaStatusBits.Mute);
            state.ResetMetaStatusBit(MetaStatusBits.EventSeen);
            Assert.Equal(MetaStatusBits.Mute, state.MetaStatus);
            Assert.True(state.IsMetaStatusBitSet(MetaStatusBits.Mute));
            // With a mask, IsMetaStatusBitSet needs every bit of the mask to be set. Only Mute is
            // set, so Mute|EventSeen gives false.
            Assert.False(state.IsMetaStatusBitSet(MetaStatusBits.Mute | MetaStatusBits.EventSeen));

            // One call sets the first mask and resets the second: Mute becomes
            // EventSeen|Simulation.
            state.SetMetaStatusBits(MetaStatusBits.EventSeen | MetaStatusBits.Simulation, MetaStatusBits.Mute);
            Assert.Equal(MetaStatusBits.EventSeen | MetaStatusBits.Simulation, state.MetaStatus);
            // CheckForMetaStatusValueChange tells whether applying the set and reset masks would
            // change the value. With EventSeen|Simulation, setting EventSeen and resetting Mute
            // changes nothing, so the result is false. Resetting Simulation clears a bit, so the
            // result is true.
            Assert.False(state.CheckForMetaStatusValueChange(MetaStatusBits.EventSeen, MetaStatusBits.Mute));
            Assert.True(state.CheckForMetaStatusValueChange(MetaStatusBits.None, MetaStatusBits.Simulation));

            // The state is EventSeen|Simulation and other is EventSeen|Mute. Mute differs and
            // EventSeen matches. MetaStatusBitsSet returns the bits other has and the state lacks
            // (Mute), and MetaStatusBitsReseted returns the bits the state has and other lacks
            // (Simulation).
            var other = MetaStatusBits.EventSeen | MetaStatusBits.Mute;
            Assert.True(state.HasMetaStatusBitChanged(other, MetaStatusBits.Mute));
            Assert.False(state.HasMetaStatusBitsChanged(other, MetaStatusBits.EventSeen));
            Assert.Equal(MetaStatusBits.Mute, state.MetaStatusBitsSet(other));
            Assert.Equal(MetaStatusBits.Simulation, state.MetaStatusBitsReseted(other));
        }

        [Fact]
        public void EventIdsAreNumberedFromTheInitialSequenceNumber()
        {
            // The counter is static, so it is shared by every state in the process. The second
            // call with 5 must not lower it, since the first id assigned afterwards is expected to
            // be 1001.
            DeviceSetState.SetInitialSequenceNumber(1000);
            DeviceSetState.SetInitialSequenceNumber(5);
            var state = Alarm();

            // Each AssignNewEventId raises the counter before using it, 1000 to 1001 and then
            // 1002. The first argument becomes the event id's GeneratorCustomer.
            state.AssignNewEventId(1, 2);
            Assert.Equal(1001, state.SequenceNumber);
            Assert.Equal(1, state.EventId.GeneratorCustomer);
            state.AssignNewEventId(1, 2);
            Assert.Equal(1002, state.SequenceNumber);
            Assert.Equal(1002, DeviceSetState.GetCurrentSequenceNumber());
        }

        [Fact]
        public void InitiationShortcutsCreateTheInitiationData()
        {
            var noon = new DateTimeWithTimeZoneInfo(new DateTime(2026, 12, 10, 12, 0, 0, DateTimeKind.Utc));
            // Each shortcut setter on an otherwise empty state must create InitiationData and
            // store the value there, so reading it back through InitiationData finds the value.
            Assert.Equal(User, new DeviceSetState { Initiator = User }.InitiationData.Initiator);
            Assert.Equal(User, new DeviceSetState { User = User }.InitiationData.User);
            Assert.Equal(InitiationFlags.Elevated, new DeviceSetState { Flags = InitiationFlags.Elevated }.InitiationData.Flags);
            Assert.Equal(noon, new DeviceSetState { InitiatorDate = noon }.InitiationData.InitiatorDate);
            Assert.Equal(noon, new DeviceSetState { SubsystemDate = noon }.InitiationData.SubsystemDate);
            Assert.Equal(ActionType.ActionMessage, new DeviceSetState { ActionType = ActionType.ActionMessage }.InitiationData.ActionType);
            Assert.Equal(4, new DeviceSetState { ActionGroup = 4 }.InitiationData.ActionGroup);

            var state = new DeviceSetState { SubsystemDate = noon };
            // Date follows the event id's time, noon plus one hour, until SubsystemTimeReliable is
            // set. From then on it reports the initiation data's SubsystemDate, noon.
            state.EventId = new EventId(1, noon + TimeSpan.FromHours(1), 1, 2);
            Assert.Equal(noon + TimeSpan.FromHours(1), state.Date);
            state.SetMetaStatusBit(MetaStatusBits.SubsystemTimeReliable);
            Assert.Equal(noon, state.Date);
        }

        [Fact]
        public void ChangesAreNotifiedAndPastFollowUpsDropped()
        {
            var state = Alarm();
            var changed = new List<string>();
            state.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // A follow-up date in the past is dropped and reads back as null. A future date is
            // kept as given.
            state.FollowUpDate = DateTimeWithTimeZoneInfo.Now - TimeSpan.FromMinutes(1);
            Assert.Null(state.FollowUpDate);
            var later = DateTimeWithTimeZoneInfo.Now + TimeSpan.FromMinutes(5);
            state.FollowUpDate = later;
            Assert.Equal(later, state.FollowUpDate);

            state.MetaStatus = MetaStatusBits.Mute;
            // Each setter changes one part of the code. The MessageCode constructor order is
            // category, function, status, so status 7, function 8 and category 9 give
            // MessageCode(9, 8, 7).
            state.SetMessageCodeStatus(7);
            state.SetMessageCodeFunction(8);
            state.SetMessageCodeCategory(9);
            Assert.Equal(new MessageCode(9, 8, 7), state.MessageCode);
            // Contains checks only that these names were raised, not how often or in what order.
            Assert.Contains("MetaStatus", changed);
            Assert.Contains("MessageCode", changed);
        }

        [Fact]
        public void AnnexIsReadFromItsXmlValue()
        {
            var state = Alarm();
            Assert.Equal(3, state.Annex.GetAnnexValue<int>("zone"));

            // Setting AnnexXmlValue must refresh the parsed Annex, so the zone read moves from 3
            // to 4.
            state.AnnexXmlValue = "<annex><zone>4</zone></annex>";
            Assert.Equal(4, state.Annex.GetAnnexValue<int>("zone"));
        }

        [Fact]
        public void CopyIsDeep()
        {
            var state = Alarm();
            state.AssignNewEventId(1, 2);
            state.InitiationData = new InitiationData(User);
            state.AllowedDownlinks = new List<MessageCodeExtended> { new MessageCodeExtended(new MessageCode(5, 1)) };
            state.UserComments = new List<UserComment> { new UserComment("seen", null) };

            // The copy must equal the source while holding new event id, initiation data, downlink
            // list and comment objects, so changes to the copy cannot reach the source.
            var copy = new DeviceSetState(state);

            Assert.Equal(state, copy);
            Assert.Equal(state.EventId, copy.EventId);
            Assert.NotSame(state.EventId, copy.EventId);
            Assert.Equal(state.InitiationData, copy.InitiationData);
            Assert.NotSame(state.InitiationData, copy.InitiationData);
            Assert.NotSame(state.AllowedDownlinks, copy.AllowedDownlinks);
            Assert.Equal(state.UserComments[0], copy.UserComments[0]);
            Assert.NotSame(state.UserComments[0], copy.UserComments[0]);
        }

        [Fact]
        public void StatesCompareByMetaStatusCodeAndDeviceSet()
        {
            var state = Alarm();
            // Equality needs device set, meta status and message code to match. Each of the next
            // three states changes just one of them and must be unequal.
            Assert.True(state == Alarm());
            Assert.False(state == new DeviceSetState(3, MetaStatusBits.EventSeen, new MessageCode(1000, 10, 1)));
            Assert.False(state == new DeviceSetState(2, MetaStatusBits.None, new MessageCode(1000, 10, 1)));
            Assert.False(state == new DeviceSetState(2, MetaStatusBits.EventSeen, new MessageCode(1000, 10, 2)));
            // Device set 2 sorts before 3 even though the other state's meta status and code are
            // smaller, so the device set is compared first.
            Assert.True(state.CompareTo(new DeviceSetState(3, MetaStatusBits.None, new MessageCode(1, 1, 1))) < 0);
            // Comparing with an object that is not a state throws ArgumentException instead of
            // returning an order.
            Assert.Throws<ArgumentException>(() => state.CompareTo((object)"state"));
            // ToString prints MetaStatus as 0x followed by sixteen hex digits, which for EventSeen
            // is 0x0000000100000000.
            Assert.Contains("MetaStatus:0x0000000100000000", state.ToString());
        }
    }
}
