/*
 * Checks logbook comments and their update history. Factory methods build a comment for each entry
 * kind and set its entry type and the update mode of each field. The kinds are a generated
 * downlink, a comment added to a downlink or an uplink, and a free comment. Further tests cover
 * value equality that includes list contents and the printed header. They also cover history
 * entries built from initiation data or from plain strings, the copies those entries keep of text
 * lists, and the primary object hint of audit categories.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Tests
{
    using System.Collections.Generic;
    using At.Soldera.Sms2.Shared.Base;
    using At.Soldera.Sms2.Shared.DynamicObjects.Archive;
    using At.Soldera.Sms2.Shared.DynamicObjects.Auditing;
    using At.Soldera.Sms2.Shared.DynamicObjects.Element;
    using At.Soldera.Sms2.Shared.DynamicObjects.Extensions;
    using At.Soldera.Sms2.Shared.DynamicObjects.Message;
    using Xunit;

    public class LogbookTests
    {
        /// <summary>
        /// The transfer string is the time, a semicolon, then the time zone id. ToTransferString on
        /// this value is expected to give back a string that parses to the same value.
        /// </summary>
        private static readonly DateTimeWithTimeZoneInfo Noon = DateTimeWithTimeZoneInfo.FromTransferString("2026-12-10T12:00:00Z;UTC");

        private static readonly SmsObjectId Central = new SmsObjectId(10100001, 1, 1, 0, 0, "central");

        private static readonly SmsObjectId User = new SmsObjectId(10100001, 2, 1, 0, 0, "user-1");

        /// <summary>
        /// Each call builds a new generated-downlink comment, so a test can change one and compare
        /// it with another built from the same arguments.
        /// </summary>
        private static LogbookComment DownlinkComment()
        {
            return LogbookComment.CreateLogbookCommentForGenerateDownlink(
                new InitiationData(User, Noon, null, InitiationFlags.None), new List<SmsObjectId> { Central }, Noon, User, 2, new MessageCode(5, 1), 3,
                "entrance", "open", "port 1", "door", new List<SmsObjectId>(), new List<string>(), new List<SmsObjectId>(), new List<string>(),
                "opened for the guard", 1, new EventId(7, Noon, 1, 2), 1, 2);
        }

        [Fact]
        public void CommentsAreMadeForEachKindOfEntry()
        {
            var downlink = DownlinkComment();
            Assert.Equal(LogbookEntryType.TrvbDownlinkComment, downlink.LogbookEntryType);
            // A generated downlink comment replaces every field rather than keeping or appending.
            Assert.Equal(LogbookFieldUpdateMode.Replace, downlink.AbbreviationUpdateMode);
            Assert.Equal(LogbookFieldUpdateMode.Replace, downlink.ExplanationUpdateMode);
            Assert.Equal(LogbookFieldUpdateMode.Replace, downlink.CommentStringUpdateMode);
            Assert.Equal(LogbookFieldUpdateMode.Replace, downlink.AlarmCountUpdateMode);
            Assert.True(downlink.CommentingDownlinkAtTriggering);

            // The arguments follow the factory's parameter order. Here the comment string is
            // appended, the other fields are kept, and -1 is passed in the alarm count position.
            var toDownlink = LogbookComment.CreateLogbookCommentForAddLogbookCommentForDownlink(
                "mid", null, new List<SmsObjectId> { Central }, Noon, null, null, LogbookFieldUpdateMode.Keep, null, null, LogbookFieldUpdateMode.Keep,
                "more", LogbookFieldUpdateMode.Append, -1, LogbookFieldUpdateMode.Keep, null, -1, new EventId(8, Noon, 1, 2), 2);
            Assert.Equal(LogbookEntryType.TrvbDownlinkComment, toDownlink.LogbookEntryType);
            Assert.Equal(LogbookFieldUpdateMode.Append, toDownlink.CommentStringUpdateMode);
            // The event id passed in becomes DownlinkEventId, with sequence number 8.
            Assert.Equal(8, toDownlink.DownlinkEventId.SequenceNumber);

            var toUplink = LogbookComment.CreateLogbookCommentForAddLogbookCommentForUplink(
                "mid", null, new List<SmsObjectId> { Central }, Noon, null, null, LogbookFieldUpdateMode.Keep, null, null, LogbookFieldUpdateMode.Keep,
                "seen", LogbookFieldUpdateMode.Replace, 2, LogbookFieldUpdateMode.Replace, new EventId(7, Noon, 1, 2), 1);
            Assert.Equal(LogbookEntryType.TrvbUplinkComment, toUplink.LogbookEntryType);
            Assert.Equal(2, toUplink.AlarmCount);

            // A free comment takes a single central id, which becomes a one-item list. The
            // optional arguments left out give the comment string mode Keep and device set -1.
            var free = LogbookComment.CreateLogbookCommentForAddLogbookCommentForFreeComment("mid", null, Central, Noon, commentString: "shift change");
            Assert.Equal(LogbookEntryType.TrvbFreeComment, free.LogbookEntryType);
            Assert.Equal(new[] { Central }, free.CentralSmsObjectIds);
            Assert.Equal(LogbookFieldUpdateMode.Keep, free.CommentStringUpdateMode);
            Assert.Equal(-1, free.DeviceSet);

            // A parameterless comment starts with -1 for its numbers and MessageCode.Empty for its
            // code.
            var empty = new LogbookComment();
            Assert.Equal(-1, empty.EternalNumber);
            Assert.Equal(-1, empty.AlarmCount);
            Assert.Equal(MessageCode.Empty, empty.MessageCode);
        }

        [Fact]
        public void CommentsCompareFieldByFieldAndPrint()
        {
            var comment = DownlinkComment();
            // Comments compare by value: two built from the same arguments are equal with ==, hash
            // alike and collapse to one in a set, and null is unequal from either side.
            Assert.True(comment == DownlinkComment());
            Assert.Single(new HashSet<LogbookComment> { comment, DownlinkComment() });
            Assert.False(comment == null);
            Assert.True(null != comment);

            var otherText = DownlinkComment();
            otherText.CommentString = "closed";
            Assert.False(comment.Equals(otherText));

            var otherIds = DownlinkComment();
            // Adding to the central list and replacing it with a different list both break
            // equality, so the lists are compared by content.
            otherIds.CentralSmsObjectIds.Add(User);
            Assert.False(comment.Equals(otherIds));
            otherIds.CentralSmsObjectIds = new List<SmsObjectId> { User };
            Assert.False(comment.Equals(otherIds));
            var otherTexts = DownlinkComment();
            otherTexts.AbbreviationLocationTexts.Add("hall");
            Assert.False(comment.Equals(otherTexts));

            // With one central id the header prints that id. Once a second id is added it prints
            // the count, 2, instead.
            Assert.StartsWith("<LobookComment: Central:10100001/1/1/0/0/central Type:TrvbDownlinkComment", comment.ToString());
            comment.CentralSmsObjectIds.Add(User);
            Assert.StartsWith("<LobookComment: Central:2 Type:", comment.ToString());
        }

        [Fact]
        public void HistoryEntriesTakeTheInitiation()
        {
            // The entry takes the user id's item as User and prints a missing initiator as
            // "(null)". It stores the Elevated flag as the number 4, and keeps the date as a
            // transfer string that parses back to the same value.
            var entry = new LogbookUpdateHistoryEntry(new InitiationData(null, Noon, User, InitiationFlags.Elevated), "user-1@site", "User One", "ws", Noon, LogbookFieldUpdateMode.Append);
            Assert.Equal("user-1", entry.User);
            Assert.Equal("(null)", entry.Initiator);
            Assert.Equal(4, entry.InitiationFlag);
            Assert.Equal(Noon.ToTransferString(), entry.DateTimeWtziAsStrg);
            Assert.Equal(Noon, DateTimeWithTimeZoneInfo.FromTransferString(entry.DateTimeWtziAsStrg));

            // The string constructor stores the user, initiator and long initiator names as given.
            var fromStrings = new LogbookUpdateHistoryEntry("u", "u@site", "U", "i", "I", 1, Noon, LogbookFieldUpdateMode.Keep);
            Assert.Equal("u", fromStrings.User);
            Assert.Equal("i", fromStrings.Initiator);
            Assert.Equal("I", fromStrings.InitiatorLong);
        }

        [Fact]
        public void HistoryEntryKindsKeepCopiesOfTheirValues()
        {
            var texts = new List<string> { "a" };
            var abbreviations = new LogbookAbbreviationUpdateHistoryEntry("u", null, null, "i", null, 0, Noon, LogbookFieldUpdateMode.Replace, texts, null);
            var explanations = new LogbookExplanationUpdateHistoryEntry(new InitiationData(User), null, null, null, Noon, LogbookFieldUpdateMode.Replace, texts, texts);
            // Adding to the source list after construction must not reach the entries, so each
            // entry keeps its own copy, and a null list stays null.
            texts.Add("b");

            Assert.Equal(new[] { "a" }, abbreviations.Abbreviations);
            Assert.Null(abbreviations.AbbreviationLocationTexts);
            Assert.Equal(new[] { "a" }, explanations.Explanations);
            Assert.Equal(new[] { "a" }, explanations.ExplanationLocationTexts);
            Assert.Equal("seen", new LogbookCommentStringUpdateHistoryEntry("u", null, null, "i", null, 0, Noon, LogbookFieldUpdateMode.Replace, "seen").CommentString);
            Assert.Equal(3, new LogbookAlarmCountUpdateHistoryEntry(new InitiationData(User), null, null, null, Noon, LogbookFieldUpdateMode.Replace, 3).AlarmCount);
        }

        [Fact]
        public void AuditCategoriesHintAtTheirPrimaryObject()
        {
            // Categories without a primary object give "none", while LocationText points to
            // "lists".
            Assert.Equal("none", EnumAuditCategories.Undefined.PrimaryObjectHint());
            Assert.Equal("none", EnumAuditCategories.ReportPrinted.PrimaryObjectHint());
            Assert.Equal("lists", EnumAuditCategories.LocationText.PrimaryObjectHint());
        }
    }
}
