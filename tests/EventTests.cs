/*
 * Checks the event types built from an object id and a device set state: uplinks, plain events,
 * downlinks with a trigger event, comment wrappers, user comments, comment updates and meta status
 * updates. The Camera helper lets the customer vary. In the State helper the message category
 * decides whether an event is state changing, non state changing or a downlink. The tests cover
 * classification, customer filtering, initiator and user checks, equality and ordering, deep
 * copies and the printed forms.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Tests
{
    using System;
    using System.Collections.Generic;
    using At.Soldera.Sms2.Shared.Base;
    using At.Soldera.Sms2.Shared.DynamicObjects.Element;
    using At.Soldera.Sms2.Shared.DynamicObjects.Message;
    using At.Soldera.Sms2.Shared.DynamicObjects.StateCache;
    using Xunit;

    public class EventTests
    {
        private static readonly SmsObjectId User = new SmsObjectId(10100001, 2, 1, 0, 0, "user-1");

        /// <summary>
        /// Camera id with a selectable customer, the third constructor part. Customer 0 is used to
        /// test the customer filter.
        /// </summary>
        private static SmsObjectId Camera(int customer = 1)
        {
            return new SmsObjectId(10600001, 11, customer, 2, 3, "cam-7");
        }

        /// <summary>
        /// State for device set 0 with the given category. Its initiation data names the camera as
        /// initiator and User as user.
        /// </summary>
        private static DeviceSetState State(int category)
        {
            return new DeviceSetState(0, MetaStatusBits.None, new MessageCode(category, 10, 1), new InitiationData(Camera(), DateTimeWithTimeZoneInfo.Now, User));
        }

        [Fact]
        public void UplinkTellsWhetherItChangesTheState()
        {
            var uplink = new Uplink { SmsObjectId = Camera(), DeviceSetState = State(1000) };

            // Category 1000 is below 10000 and so is state changing, while 20000 falls in the non
            // state changing band. An uplink with no state answers false to both.
            Assert.True(uplink.IsStatusChanging);
            Assert.False(uplink.IsNonStateChanging);
            Assert.True(new Uplink { SmsObjectId = Camera(), DeviceSetState = State(20000) }.IsNonStateChanging);
            Assert.False(new Uplink().IsStatusChanging);
            Assert.False(new Uplink().IsNonStateChanging);
            // An empty uplink reports HiRouting -1, and ToString ends with that value.
            Assert.Equal(-1, new Uplink().HiRouting);
            Assert.EndsWith(" HiRouting:-1", uplink.ToString());
        }

        [Fact]
        public void CustomerFilterAndInitiatorChecks()
        {
            var uplink = new Uplink { SmsObjectId = Camera(), DeviceSetState = State(1000) };
            // A filter of -1 accepts any customer, and otherwise the customer must match. An id
            // with customer 0 passes any filter, and an uplink with no object id fails every
            // filter.
            Assert.True(uplink.IsCustomerValid(-1));
            Assert.True(uplink.IsCustomerValid(1));
            Assert.False(uplink.IsCustomerValid(2));
            Assert.True(new Uplink { SmsObjectId = Camera(0) }.IsCustomerValid(2));
            Assert.False(new Uplink().IsCustomerValid(1));

            // Both checks look into the state's InitiationData. A state with no initiation data,
            // or no state at all, gives false.
            Assert.True(uplink.HasInitiator);
            Assert.True(uplink.HasUser);
            Assert.False(new Uplink { DeviceSetState = new DeviceSetState() }.HasInitiator);
            Assert.False(new Uplink().HasUser);
        }

        [Fact]
        public void EventsCompareByIdThenState()
        {
            var uplink = new Uplink { SmsObjectId = Camera(), DeviceSetState = State(1000) };
            // Uplinks are equal when object id and state match, and changing only the customer
            // makes them unequal.
            Assert.True(uplink == new Uplink { SmsObjectId = Camera(), DeviceSetState = State(1000) });
            Assert.True(uplink != new Uplink { SmsObjectId = Camera(2), DeviceSetState = State(1000) });
            // With equal ids the state decides: category 1000 sorts before 1001. An uplink also
            // compares against a plain SmsEvent.
            Assert.True(uplink.CompareTo(new SmsEvent { SmsObjectId = Camera(), DeviceSetState = State(1001) }) < 0);
            Assert.Throws<ArgumentException>(() => uplink.CompareTo((object)"event"));
            // An event without an object id sorts first. An event that has an id but no state
            // sorts before one that has a state.
            Assert.True(new SmsEvent().CompareTo(uplink) < 0);
            Assert.True(uplink.CompareTo(new SmsEvent { SmsObjectId = Camera() }) > 0);
        }

        [Fact]
        public void DownlinkCopyIsDeep()
        {
            var downlink = new Downlink
            {
                SmsObjectId = Camera(),
                DeviceSetState = State(200000),
                TriggerEvent = new Uplink { SmsObjectId = Camera(), DeviceSetState = State(1000) }
            };

            // The copy constructor duplicates the object id, the state and the trigger event down
            // to the trigger's own state.
            var copy = new Downlink(downlink);

            Assert.Equal(downlink.SmsObjectId, copy.SmsObjectId);
            Assert.NotSame(downlink.SmsObjectId, copy.SmsObjectId);
            Assert.Equal(downlink.DeviceSetState, copy.DeviceSetState);
            Assert.NotSame(downlink.DeviceSetState, copy.DeviceSetState);
            Assert.Equal(downlink.TriggerEvent, copy.TriggerEvent);
            Assert.NotSame(downlink.TriggerEvent.DeviceSetState, copy.TriggerEvent.DeviceSetState);
            // Copying a downlink that has no trigger must leave the copy without one.
            Assert.False(new Downlink(new Downlink { SmsObjectId = Camera(), DeviceSetState = State(200000) }).HasTriggerEvent);

            var comment = new UserComment("on my way", null);
            var logbookComment = new LogbookComment();
            // The wrapper keeps the given comment objects by reference and still equals the
            // downlink it wraps.
            var withComment = new DownlinkWithComment(downlink, comment, logbookComment);
            Assert.Same(comment, withComment.UserComment);
            Assert.Same(logbookComment, withComment.LogbookComment);
            Assert.Equal(downlink, withComment);

            // The printed form lists the object id and device set, then yes or no for whether a
            // user comment and a logbook comment are present.
            Assert.Equal("DLwUC <ObjId: 10600001/11/1/2/3/cam-7 DS: 0 UC:yes LBC:no>", new DownlinkWithUserComment(downlink, comment, null).ToString());
        }

        [Fact]
        public void CommentsAndUpdatesCopyTheirParts()
        {
            var comment = new UserComment("on my way", new InitiationData(User));
            var copy = new UserComment(comment);
            // User comments with equal text and initiation data are equal and hash alike, so the
            // set keeps one. The copy still owns separate initiation data. Different initiation
            // data or different text breaks equality.
            Assert.Equal(comment, copy);
            Assert.Single(new HashSet<UserComment> { comment, copy });
            Assert.NotSame(comment.InitiationData, copy.InitiationData);
            Assert.NotEqual(comment, new UserComment("on my way", null));
            Assert.NotEqual(comment, new UserComment("done", comment.InitiationData));

            // Copying an update duplicates its object id, event id and comment, and keeps the
            // ForDownlink flag.
            var update = new UserCommentUpdate(Camera(), 2, new EventId(7, 1, 2), comment, true, "session", DateTimeWithTimeZoneInfo.Now, true);
            var updateCopy = new UserCommentUpdate(update);
            Assert.Equal(update.ObjectId, updateCopy.ObjectId);
            Assert.NotSame(update.ObjectId, updateCopy.ObjectId);
            Assert.Equal(update.EventId, updateCopy.EventId);
            Assert.NotSame(update.EventId, updateCopy.EventId);
            Assert.Equal(update.UserComment, updateCopy.UserComment);
            Assert.NotSame(update.UserComment, updateCopy.UserComment);
            Assert.True(updateCopy.ForDownlink);

            var metaStatusUpdate = new MetaStatusUpdate(Camera(), 2, MetaStatusBits.EventSeen, MetaStatusBits.Mute, null, MetaStatusChangeMode.ById, null, DateTimeWithTimeZoneInfo.Now, null);
            // ToString prints the device set, then both masks as sixteen hex digits without 0x:
            // EventSeen as the set mask and Mute as the reset mask.
            Assert.Equal("DS: 2 SetMask: 0000000100000000 ResetMask: 0000000000010000", metaStatusUpdate.ToString());
        }
    }
}
