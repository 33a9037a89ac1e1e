/*
 * Unit tests cover how a scheduler entry moves between states depending on its mode, when an entry
 * may be used now given its priority and its driver context's earliest begin date, and how driver
 * contexts are built, compared, ordered and printed. All entries and contexts are made for the
 * same client id and the current time, so only mode, priority, begin-date offset and update type
 * vary between cases.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Tests
{
    using System;
    using At.Soldera.Sms2.Shared.Base;
    using At.Soldera.Sms2.Shared.DynamicObjects.Element;
    using At.Soldera.Sms2.Shared.DynamicObjects.Scheduler;
    using At.Soldera.Sms2.Shared.DynamicObjects.Subsystem;
    using Xunit;

    public class SchedulerTests
    {
        private static readonly SmsObjectId Client = new SmsObjectId(10600001, 11, 1, 2, 3, "cam-7");

        /// <summary>
        /// The trailing 5 comes back as the entry's Context.Entry through SchedulerEventArgs, even
        /// when no context is passed.
        /// </summary>
        private static SchedulerEntry Entry(SchedulerMode mode, int prio = 1, SchedulerDriverContext context = null)
        {
            return new SchedulerEntry(Client, DateTimeWithTimeZoneInfo.Now, new SubsystemCode(10600001), context, mode, prio, 5);
        }

        /// <summary>
        /// The third constructor argument acts as the earliest begin date, which the usability test
        /// shifts an hour forward or back.
        /// </summary>
        private static SchedulerDriverContext Context(TimeSpan fromNow, SchedulerDriverContext.StatusUpdateType type = SchedulerDriverContext.StatusUpdateType.Request)
        {
            var now = DateTimeWithTimeZoneInfo.Now;
            return new SchedulerDriverContext(Client, now, now + fromNow, type);
        }

        [Fact]
        public void EntryRunsThroughItsStates()
        {
            // An Insert entry counts as initialised from the start, and removal or timeout
            // requests made before acceptance leave it initialised.
            var entry = Entry(SchedulerMode.Insert);
            Assert.True(entry.IsInitialisationDone);
            Assert.False(entry.StartedTimeSet);

            entry.SetAsToBeRemoved();
            Assert.True(entry.IsInitialisationDone);
            entry.SetToBeTimedOut();
            Assert.True(entry.IsInitialisationDone);

            // Acceptance marks the request active and records the start time.
            entry.SetToAcceptedAndRunning();
            Assert.True(entry.IsRequestAcceptedAndRunning);
            Assert.True(entry.IsRequestActiv);
            Assert.True(entry.StartedTimeSet);

            // After acceptance a timeout takes effect, and a later removal request does not
            // replace the timed-out state.
            entry.SetToBeTimedOut();
            Assert.True(entry.IsTimedOut);
            Assert.True(entry.IsRequestActiv);
            entry.SetAsToBeRemoved();
            Assert.True(entry.IsTimedOut);
            Assert.Equal(5, new SchedulerEventArgs(entry).SchedulerEntry.Context.Entry);
        }

        [Fact]
        public void SoftConnectedEntryStartsInitialisedAndMayBeRemoved()
        {
            // A soft-connected entry stays initialised even after acceptance and never becomes an
            // active request, yet can still be marked for removal.
            var entry = Entry(SchedulerMode.SsdConnectedSoft);
            Assert.True(entry.IsInitialised);
            entry.SetToAcceptedAndRunning();
            Assert.True(entry.IsInitialised);
            Assert.False(entry.IsRequestActiv);
            entry.SetAsToBeRemoved();
            Assert.True(entry.IsToBeRemoved);

            // An accepted Update entry, unlike a timed-out one, switches to be removed.
            var running = Entry(SchedulerMode.Update);
            running.SetToAcceptedAndRunning();
            running.SetAsToBeRemoved();
            Assert.True(running.IsToBeRemoved);
        }

        [Fact]
        public void EntryIsUsableByPriorityAndEarliestBeginDate()
        {
            // Priority 0 is usable before the earliest begin date; priority 1 waits for it;
            // without a context the entry is usable at once.
            Assert.True(Entry(SchedulerMode.Insert, 0, Context(TimeSpan.FromHours(1))).SchedulerEntryCanBeUsedNow());
            Assert.False(Entry(SchedulerMode.Insert, 1, Context(TimeSpan.FromHours(1))).SchedulerEntryCanBeUsedNow());
            Assert.True(Entry(SchedulerMode.Insert, 1, Context(TimeSpan.FromHours(-1))).SchedulerEntryCanBeUsedNow());
            Assert.True(Entry(SchedulerMode.Insert, 1).SchedulerEntryCanBeUsedNow());
        }

        [Fact]
        public void DriverContextsCompareByOwnerAndUpdateType()
        {
            var now = DateTimeWithTimeZoneInfo.Now;
            // The two-argument constructor yields device set -1, a status request, and an earliest
            // begin date of the given time; an int third argument sets the device set.
            var context = new SchedulerDriverContext(Client, now);
            Assert.Equal(-1, context.DeviceSet);
            Assert.True(context.IsStatusRequest);
            Assert.Equal(now, context.EarliestBeginDate);
            Assert.True(Context(TimeSpan.Zero, SchedulerDriverContext.StatusUpdateType.Synchronisation).IsStatusSynchronisation);
            Assert.True(Context(TimeSpan.Zero, SchedulerDriverContext.StatusUpdateType.LayerRequest).IsLayerStatusRequest);
            Assert.Equal(7, new SchedulerDriverContext(Client, now, 7).DeviceSet);

            // Equality ignores the begin date, and EqualsContextOwner needs the same owner and
            // update type and returns false for null.
            Assert.True(context == Context(TimeSpan.FromHours(1)));
            Assert.True(context.EqualsContextOwner(Context(TimeSpan.FromHours(1))));
            Assert.False(context.EqualsContextOwner(Context(TimeSpan.Zero, SchedulerDriverContext.StatusUpdateType.LayerRequest)));
            Assert.False(context.EqualsContextOwner(null));
            Assert.True(context != new SchedulerDriverContext(new SmsObjectId(10600001, 11, 1, 2, 4, "cam-8"), now));
            // A status request orders before a layer request for the same owner, and a lower owner
            // id orders first.
            Assert.True(context.CompareTo(Context(TimeSpan.Zero, SchedulerDriverContext.StatusUpdateType.LayerRequest)) < 0);
            Assert.True(context.CompareTo(new SchedulerDriverContext(new SmsObjectId(10600002, 11, 1, 2, 3, "cam-7"), now)) < 0);
            // ToString starts with the owner in slash form after "O:", followed by the type after
            // "T:".
            Assert.StartsWith("O:10600001/11/1/2/3/cam-7 T:", context.ToString());
            Assert.False(context.Equals((object)"context"));
            // Equals with a non-context object returns false, while CompareTo with one throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => context.CompareTo((object)"context"));
            // A null owner orders before a set owner from either side of the comparison.
            Assert.True(new SchedulerDriverContext(null, now).CompareTo(context) < 0);
            Assert.True(context.CompareTo(new SchedulerDriverContext(null, now)) > 0);
        }
    }
}
