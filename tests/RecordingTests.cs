/*
 * Unit tests pin down how a recording entry keeps one detail per segment and derives its sink,
 * status, recording state, expiry and equality from those details, and how a single detail reacts
 * to status, timeout, pause and cloning. Every test builds its objects through the shared helpers,
 * so all details share one fixed timestamp and segment ids that differ only in their instance
 * number. Entry-level status and recording state are read only after UpdateRecordingState has been
 * called on the changed details. Tests that touch the dummy segment or dummy segment group first
 * call the matching static Create method, because those dummies are static and must exist before
 * use.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Tests
{
    using System;
    using System.Linq;
    using At.Soldera.Sms2.Shared.Base;
    using At.Soldera.Sms2.Shared.DynamicObjects.Element;
    using At.Soldera.Sms2.Shared.DynamicObjects.Message;
    using Xunit;

    public class RecordingTests
    {
        /// <summary>
        /// A fixed timestamp keeps Start and Stop comparisons deterministic; details from Detail
        /// start here and stop one minute later.
        /// </summary>
        private static readonly DateTimeWithTimeZoneInfo Noon = DateTimeWithTimeZoneInfo.FromTransferString("2026-12-10T12:00:00Z;UTC");

        /// <summary>
        /// Two calls with the same instance compare equal, which the sink assertions rely on when
        /// they compare freshly built ids.
        /// </summary>
        private static SmsObjectId Segment(int instance)
        {
            return new SmsObjectId(10600001, 11, 1, 2, instance, "cam-" + instance);
        }

        /// <summary>
        /// Defaults give a healthy running detail; a zero connection id still compares equal to a
        /// detail for the same segment with id 17 (see DetailFollowsItsStatus), which is why
        /// updates with id 0 find the stored detail.
        /// </summary>
        private static RecordingDetail Detail(int segment, uint connectionId, RecordingStatus state = RecordingStatus.Running, RecordingEntryStatus status = RecordingEntryStatus.Ok)
        {
            return new RecordingDetail(connectionId, Segment(segment), status, state, Noon, Noon + TimeSpan.FromMinutes(1), false);
        }

        /// <summary>
        /// The sixth argument becomes the non-BOS sink and the seventh the BOS sink; the first bool
        /// chooses BOS mode and the last sets IsActive, as EntryPicksItsSink shows.
        /// </summary>
        private static RecordingEntry Entry(bool active = true)
        {
            return new RecordingEntry("sink-1", 5, 6, 2, Segment(1), Segment(2), false, active);
        }

        [Fact]
        public void EntryTracksItsDetails()
        {
            var entry = Entry();

            // Adding an unknown segment returns true plus the stored detail, whose Start is
            // MinValue although the passed detail starts at Noon, so an add does not take the
            // incoming times.
            var added = entry.UpdateDetail(Detail(3, 0), Noon, false);
            Assert.True(added.Item1);
            Assert.Equal(DateTimeWithTimeZoneInfo.MinValue, added.Item2.Start);

            // With the trailing true flag, an update of the known segment returns false and the
            // same stored instance, and takes over connection id, Start, Stop and recording state.
            var updated = entry.UpdateDetail(Detail(3, 17, RecordingStatus.Inactive), Noon, false, true);
            Assert.False(updated.Item1);
            Assert.Same(added.Item2, updated.Item2);
            Assert.Equal(17u, updated.Item2.ConnectionId);
            Assert.Equal(Noon, updated.Item2.Start);
            Assert.Equal(Noon + TimeSpan.FromMinutes(1), updated.Item2.Stop);
            Assert.Equal(RecordingStatus.Inactive, updated.Item2.RecordingState);

            // With its only detail inactive, the entry reports Inactive and Error even though it
            // was built active with an Ok status.
            entry.UpdateRecordingState();
            Assert.Equal(RecordingStatus.Inactive, entry.RecordingState);
            Assert.Equal(RecordingEntryStatus.Error, entry.Status);
        }

        [Fact]
        public void EntryPicksItsSink()
        {
            Assert.Equal(Segment(1), Entry().Sink);
            Assert.Equal(RecordingEntryStatus.Ok, Entry().Status);
            // In BOS mode Sink switches to the BOS sink while both sinks stay readable separately.
            var bos = new RecordingEntry("sink-1", 5, 6, 2, Segment(1), Segment(2), true, true);
            Assert.Equal(Segment(2), bos.Sink);
            Assert.Equal(Segment(2), bos.BosSink);
            Assert.Equal(Segment(1), bos.NonBosSink);
            // A BOS entry without a BOS sink reports SegmentMissing.
            Assert.Equal(RecordingEntryStatus.SegmentMissing, new RecordingEntry("sink-1", 5, 6, 2, Segment(1), null, true, true).Status);

            RecordingDetail.CreateDummySegment(1);
            // A non-BOS sink that is the dummy segment also counts as missing.
            Assert.Equal(RecordingEntryStatus.SegmentMissing, new RecordingEntry("sink-1", 5, 6, 2, RecordingDetail.DummySegment, null, false, true).Status);
        }

        [Fact]
        public void UpdatesOfKnownDetailsFollowTheirRules()
        {
            var entry = Entry();
            // Added through the four-argument form so that the later checks start from a detail
            // whose Start is Noon.
            var detail = entry.UpdateDetail(Detail(3, 17), Noon, false, true).Item2;

            // An update with connection id 0 finds the stored detail instead of adding a second
            // one.
            Assert.False(entry.UpdateDetail(Detail(3, 0), Noon, false).Item1);
            Assert.Single(entry.Details);

            var earlier = Detail(3, 17);
            // Without the trailing flag an earlier Start is not taken over, so the stored Start
            // stays at Noon.
            earlier.Start = Noon - TimeSpan.FromHours(1);
            entry.UpdateDetail(earlier, Noon, false);
            Assert.Equal(Noon, detail.Start);

            // With the third argument true the stored connection id drops to 0 and the incoming
            // status is taken; the entry then shows SegmentMissing while still Running.
            entry.UpdateDetail(Detail(3, 17, RecordingStatus.Running, RecordingEntryStatus.SegmentMissing), Noon, true);
            Assert.Equal(0u, detail.ConnectionId);
            Assert.Equal(RecordingEntryStatus.SegmentMissing, detail.Status);
            entry.UpdateRecordingState();
            Assert.Equal(RecordingEntryStatus.SegmentMissing, entry.Status);
            Assert.Equal(RecordingStatus.Running, entry.RecordingState);

            // An inactive entry whose only detail is inactive reports SegmentMissing rather than
            // Error.
            var inactive = Entry(false);
            inactive.UpdateDetail(Detail(4, 1, RecordingStatus.Inactive), Noon, false);
            inactive.UpdateRecordingState();
            Assert.Equal(RecordingEntryStatus.SegmentMissing, inactive.Status);
        }

        [Fact]
        public void StaleDetailsExpireWhileTheDvsRecords()
        {
            var entry = Entry();
            // The second UpdateDetail argument is the detail's last-update time, so this one is an
            // hour old and the next is current.
            var stale = entry.UpdateDetail(Detail(3, 17), DateTimeWithTimeZoneInfo.Now - TimeSpan.FromHours(1), false).Item2;
            var fresh = entry.UpdateDetail(Detail(4, 18), DateTimeWithTimeZoneInfo.Now, false).Item2;

            // With a one-minute timeout and the second argument true, the entry itself is not
            // expired, but the stale detail is returned, marked faulty with Error, and removed
            // from Details.
            var result = entry.IsExpired(TimeSpan.FromMinutes(1), true);

            Assert.False(result.Item1);
            Assert.Equal(new[] { stale }, result.Item2);
            Assert.True(stale.IsFaulty);
            Assert.Equal(RecordingEntryStatus.Error, stale.Status);
            Assert.Equal(new[] { fresh }, entry.Details);

            // A Stop ten seconds in the past makes the entry expire under the one-minute timeout,
            // while a Stop of now does not.
            entry.Stop = DateTimeWithTimeZoneInfo.Now - TimeSpan.FromSeconds(10);
            Assert.True(entry.IsExpired(TimeSpan.FromMinutes(1), true).Item1);
            entry.Stop = DateTimeWithTimeZoneInfo.Now;
            Assert.False(entry.IsExpired(TimeSpan.FromMinutes(1), true).Item1);
        }

        [Fact]
        public void EntrySwitchesSinksPausesAndCopies()
        {
            var entry = Entry();
            // Calling SetBosSink twice appends the BOS marker to Additional only once;
            // SetNonBosSink strips it again and restores the non-BOS sink.
            entry.SetBosSink();
            entry.SetBosSink();
            Assert.Equal("sink-1|B", entry.Additional);
            Assert.Equal(Segment(2), entry.Sink);
            Assert.True(entry.IsBos);
            entry.SetNonBosSink();
            Assert.Equal("sink-1", entry.Additional);
            Assert.Equal(Segment(1), entry.Sink);

            var detail = entry.UpdateDetail(Detail(3, 17), Noon, false).Item2;
            // SetStopped finds the stored detail through a separate instance for the same segment
            // and marks that stored detail.
            Assert.True(entry.SetStopped(Detail(3, 17)));
            Assert.True(detail.HasBeenStopped);
            entry.ResetAllConnectionIds();
            Assert.Equal(0u, detail.ConnectionId);

            // Pausing clears IsActive and sets Inactive; continuing restores both.
            entry.PauseRecording();
            Assert.False(entry.IsActive);
            Assert.Equal(RecordingStatus.Inactive, entry.RecordingState);
            entry.ContinueRecording();
            Assert.True(entry.IsActive);
            Assert.Equal(RecordingStatus.Running, entry.RecordingState);

            // The trigger event is set so that Clone has a nested object to carry over; the clone
            // equals the entry and holds an equal but separate detail.
            entry.TriggerEvent = new SmsEvent { DeviceSetState = new DeviceSetState { EventId = new EventId(7) } };
            var clone = entry.Clone();
            Assert.Equal(entry, clone);
            Assert.Equal(detail, clone.Details.Single());
            Assert.NotSame(detail, clone.Details.Single());
            // After the sink switches, pause and trigger event, the entry no longer equals a
            // freshly built one, and a fresh clone starts with Changed false.
            Assert.False(entry.Equals(Entry()));
            Assert.False(Entry().Clone().Changed);

            // The second removal of the same detail returns false because it is already gone.
            Assert.True(entry.RemoveDetail(detail));
            Assert.False(entry.RemoveDetail(detail));
        }

        [Fact]
        public void EntryKindsAndProlonging()
        {
            // The static dummy group must exist before the detail that uses it is built; any
            // detail on it marks the entry as a dummy recording.
            RecordingEntry.CreateDummySegmentGroup(1);
            var dummy = Entry();
            dummy.UpdateDetail(new RecordingDetail(1, RecordingEntry.DummySegmentGroup, RecordingEntryStatus.Ok, RecordingStatus.Running, Noon, Noon, false), Noon, false);
            Assert.True(dummy.IsDummyRecording);
            Assert.False(Entry().IsDummyRecording);

            // Motion counts as a triggered recording type, Manual does not.
            Assert.True(new RecordingEntry { RecordType = RecordingType.Motion }.IsTriggeredRecording);
            Assert.False(new RecordingEntry { RecordType = RecordingType.Manual }.IsTriggeredRecording);

            var entry = Entry();
            // Prolonging needs both a NextRefreshTime in the past and an active entry.
            Assert.False(entry.IsToBeProlonged);
            entry.NextRefreshTime = DateTimeWithTimeZoneInfo.Now - TimeSpan.FromSeconds(1);
            Assert.True(entry.IsToBeProlonged);
            entry.IsActive = false;
            Assert.False(entry.IsToBeProlonged);
        }

        [Fact]
        public void DetailFollowsItsStatus()
        {
            RecordingDetail.CreateDummySegment(1);
            // A detail on the dummy segment ignores the Ok and Running passed in and reports
            // SegmentMissing and Invalid.
            var dummy = new RecordingDetail(1, RecordingDetail.DummySegment, RecordingEntryStatus.Ok, RecordingStatus.Running, Noon, Noon, false);
            Assert.Equal(RecordingEntryStatus.SegmentMissing, dummy.Status);
            Assert.Equal(RecordingStatus.Invalid, dummy.RecordingState);

            var detail = Detail(3, 17);
            Assert.True(detail.IsRecording);
            Assert.False(detail.RecordingStatusChanged);
            // Setting an error status clears IsRecording and raises RecordingStatusChanged until
            // ResetChangedFlag is called.
            detail.Status = RecordingEntryStatus.Error;
            Assert.False(detail.IsRecording);
            Assert.True(detail.RecordingStatusChanged);
            detail.ResetChangedFlag();
            Assert.False(detail.RecordingStatusChanged);

            var stale = Detail(3, 17);
            stale.SetLastUpdate(DateTimeWithTimeZoneInfo.Now - TimeSpan.FromHours(1));
            // Expiring with the second argument false times the detail out, sets it Inactive and
            // clears its connection id without marking it faulty; with true it is marked faulty.
            stale.IsExpired(TimeSpan.FromMinutes(1), false);
            Assert.True(stale.IsTimedOut);
            Assert.Equal(RecordingStatus.Inactive, stale.RecordingState);
            Assert.Equal(0u, stale.ConnectionId);
            Assert.False(stale.IsFaulty);
            var recording = Detail(4, 18);
            recording.SetLastUpdate(DateTimeWithTimeZoneInfo.Now - TimeSpan.FromHours(1));
            recording.IsExpired(TimeSpan.FromMinutes(1), true);
            Assert.True(recording.IsFaulty);

            // The clone is taken after the Error status was set, so it keeps that status and is
            // not recording; a paused faulty detail clones with its fault, pause and changed flag
            // intact.
            var clone = detail.Clone();
            Assert.Equal(detail.Status, clone.Status);
            Assert.False(clone.IsRecording);
            recording.DoPause();
            var faultyClone = recording.Clone();
            Assert.True(faultyClone.IsFaulty);
            Assert.True(faultyClone.IsPaused);
            Assert.True(faultyClone.RecordingStatusChanged);
            Assert.True(clone.Equals(detail));
            // Id 0 matches id 17 on the same segment, while 18 against 17 or a different segment
            // does not match.
            Assert.True(Detail(3, 0).Equals(Detail(3, 17)));
            Assert.False(Detail(3, 18).Equals(Detail(3, 17)));
            Assert.False(Detail(4, 17).Equals(Detail(3, 17)));
        }
    }
}
