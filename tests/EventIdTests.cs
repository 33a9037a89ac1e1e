/*
 * Checks event ids and initiation data. Event ids must compare equal only when every part matches,
 * and their copies must be independent. The archive form of an id is checked for both a set id and
 * a null id. Initiation data is checked for deep copy, equality, flag tests, keeping its subsystem
 * date and printed form.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Tests
{
    using System;
    using At.Soldera.Sms2.Shared.Base;
    using At.Soldera.Sms2.Shared.DynamicObjects.Element;
    using At.Soldera.Sms2.Shared.DynamicObjects.Extensions;
    using At.Soldera.Sms2.Shared.DynamicObjects.Message;
    using Xunit;

    public class EventIdTests
    {
        private static readonly DateTimeWithTimeZoneInfo Noon = new DateTimeWithTimeZoneInfo(new DateTime(2026, 12, 10, 12, 0, 0, DateTimeKind.Utc));

        [Fact]
        public void EventIdsCompareByAllPartsAndCopy()
        {
            var id = new EventId(7, Noon, 1, 2);
            // The copy constructor gives an independent object: setting the copy's SequenceNumber
            // later leaves the original at 7.
            var copy = new EventId(id);

            Assert.Equal(id, copy);
            Assert.Equal(id, (EventId)id.Clone());
            // Each of the next four ids differs from id in a single constructor argument (sequence
            // number, time, then each of the two trailing numbers), and each must be unequal.
            Assert.NotEqual(id, new EventId(8, Noon, 1, 2));
            Assert.NotEqual(id, new EventId(7, Noon + TimeSpan.FromSeconds(1), 1, 2));
            Assert.NotEqual(id, new EventId(7, Noon, 3, 2));
            Assert.NotEqual(id, new EventId(7, Noon, 1, 3));

            copy.SequenceNumber = 9;
            Assert.Equal(7, id.SequenceNumber);
        }

        [Fact]
        public void ArchiveIdIsSortableUtcTimeAndSequenceNumber()
        {
            // The archive id is the UTC time in sortable form to whole seconds, with the sequence
            // number appended directly after the seconds, here 7.
            Assert.Equal("2026-12-10T12:00:007", new EventId(7, Noon, 1, 2).EventIdForArchive());

            var before = DateTime.UtcNow.AddSeconds(-1);
            // On a null id the extension does not throw. It uses the current UTC time and sequence
            // number 0, so the first 19 characters parse back to a time within a second of now.
            var archiveId = ((EventId)null).EventIdForArchive();
            Assert.EndsWith("0", archiveId);
            Assert.InRange(DateTime.Parse(archiveId.Substring(0, 19)), before, DateTime.UtcNow.AddSeconds(1));
        }

        [Fact]
        public void InitiationDataCopiesComparesAndPrints()
        {
            var user = new SmsObjectId(10100001, 2, 1, 0, 0, "user-1");
            var data = new InitiationData(new SmsObjectId(10100001, 1, 1, 0, 0, "ws-1"), Noon, user, InitiationFlags.Elevated, Noon);
            var copy = new InitiationData(data);

            Assert.Equal(data, copy);
            // The copy holds its own user and initiator ids. ActionGroup takes part in equality,
            // so changing it on the copy breaks equality.
            Assert.NotSame(data.User, copy.User);
            Assert.NotSame(data.Initiator, copy.Initiator);
            copy.ActionGroup = 3;
            Assert.NotEqual(data, copy);

            Assert.True(data.IsInitiationFlagSet(InitiationFlags.Elevated));
            Assert.False(data.IsInitiationFlagSet(InitiationFlags.MultiLoginGroup));

            // Assigning null to SubsystemDate keeps the earlier value, noon.
            data.SubsystemDate = null;
            Assert.Equal(Noon, data.SubsystemDate);

            var text = data.ToString();
            Assert.Contains("Itor:ws-1", text);
            Assert.Contains("User:user-1", text);
            Assert.Contains("SubsyDate:", text);
            // ToString labels each part with a short tag, and the Elevated flag shows as
            // Flags:100.
            Assert.Contains("Flags:100", text);
        }
    }
}
