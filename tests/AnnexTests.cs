/*
 * Round-trip tests for Annex. Each test builds an annex through Create, FromValues or the Add
 * methods, usually turns it into an XML string and reads it back with FromXmlString, and compares
 * the result with freshly built fixtures. The fixture helpers return a new but equal object on
 * each call, so the assertions rely on value equality, not references. The tests also cover path
 * syntax, repeated paths, copying, removal, containment, date defaults, DateTime handling and
 * culture independence.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using At.Soldera.Sms2.Shared.Base;
    using At.Soldera.Sms2.Shared.DynamicObjects.Annexes;
    using At.Soldera.Sms2.Shared.DynamicObjects.Element;
    using At.Soldera.Sms2.Shared.DynamicObjects.Message;
    using Xunit;

    public class AnnexTests
    {
        /// <summary>
        /// A fixed UTC instant: the part before ';' parses as UTC and "UTC" becomes the zone id, so
        /// results do not depend on the machine's clock or zone. Equality compares only the UTC
        /// ticks.
        /// </summary>
        private static readonly DateTimeWithTimeZoneInfo Noon = DateTimeWithTimeZoneInfo.FromTransferString("2026-12-10T12:00:00Z;UTC");

        private static readonly SmsObjectId User = new SmsObjectId(10100001, 2, 1, 0, 0, "user-1");

        /// <summary>
        /// The instance number is the only part that varies, so Camera(1), Camera(2) and Camera(4)
        /// are distinct ids while repeated Camera() calls are equal.
        /// </summary>
        private static SmsObjectId Camera(int instance = 3)
        {
            return new SmsObjectId(10600001, 11, 1, 2, instance, "cam-7");
        }

        /// <summary>
        /// The state carries its own nested annex string, initiation data and event id, so one
        /// event exercises several nested objects. The status argument is the only input that
        /// changes between calls.
        /// </summary>
        private static Uplink Event(int status)
        {
            var state = new DeviceSetState(2, MetaStatusBits.None, new MessageCode(1000, 10, status), "<annex><zone>3</zone></annex>");
            state.InitiationData = new InitiationData(Camera(), Noon, User, InitiationFlags.Elevated, Noon, ActionType.ActionDeviceSet, 4);
            state.EventId = new EventId(7, Noon, 1, 2);
            return new Uplink { SmsObjectId = Camera(), DeviceSetState = state };
        }

        private static RecordingEntry Recording()
        {
            // The initializer sets start, context and a trigger event. UpdateDetail then adds one
            // detail, which the test at 742 expects to be the only one after the round trip.
            var entry = new RecordingEntry("sink-1", 5, 6, 2, Camera(8), null, false, true) { Start = Noon, Context = "ctx", TriggerEvent = Event(1) };
            entry.UpdateDetail(new RecordingDetail(9, Camera(10), RecordingEntryStatus.Ok, RecordingStatus.Running, Noon, Noon, false), Noon, false, true);
            return entry;
        }

        private static Annex RoundTrip(Annex annex)
        {
            // Goes through the text form, so every value the tests store must survive XML
            // serialization.
            return Annex.FromXmlString(annex.ToXmlString());
        }

        [Fact]
        public void SmsObjectIdComesBackFromTheAnnexXml()
        {
            var annex = Annex.Create("annex");
            annex.AddSmsObjectId("alarm.source", Camera());

            var readBack = RoundTrip(annex).GetSmsObjectId("alarm.source");

            Assert.Equal(Camera(), readBack);
        }

        [Fact]
        public void PlainValuesComeBack()
        {
            // Keys mix '.' and '/' as separators, and "a/number" is read back below as "a.number",
            // so both separators address the same path.
            var annex = Annex.FromValues(new Dictionary<string, object> { { "a.text", "door open" }, { "a/number", 42 }, { "a.flag", true } });
            annex.AddValue("a.kind", ActionType.ActionMessage);
            annex.AddValue("a.time", Noon);
            annex.AddValue("list.numbers", new[] { 1, 2, 3 });
            annex.AddValue("list.kinds", new List<ActionType> { ActionType.ActionObject, ActionType.ActionMessage });
            annex.AddValue("list.times", new[] { Noon, Noon + TimeSpan.FromHours(1) });
            annex.AddValue("list.contacts", new[] { new Contact { Name = "guard", Phone = 110 } });

            // Checked before the round trip: a bool is written as lowercase "true".
            Assert.Contains("<flag>true</flag>", annex.ToXmlString());
            annex = RoundTrip(annex);
            Assert.Equal("door open", annex.GetAnnexValue<string>("a.text"));
            Assert.Equal(42, annex.GetAnnexValue<int>("a.number"));
            Assert.True(annex.GetAnnexValue<bool>("/annex/a/flag"));
            Assert.Equal(ActionType.ActionMessage, annex.GetAnnexValue<ActionType>("a.kind"));
            // The same stored date is read three ways: through the dedicated getter, through the
            // getter with an absolute path and the throwing mode, and as a nullable generic value.
            Assert.Equal(Noon, annex.GetDateTimeWithTimeZoneInfo("a.time"));
            Assert.Equal(Noon, annex.GetDateTimeWithTimeZoneInfo("/annex/a/time", Annex.DefaultDateValue.ThrowException));
            Assert.Equal(Noon, annex.GetAnnexValue<DateTimeWithTimeZoneInfo?>("a.time"));
            Assert.Equal(new[] { 1, 2, 3 }, annex.GetAnnexValues<int>("list.numbers"));
            Assert.Equal(new[] { ActionType.ActionObject, ActionType.ActionMessage }, annex.GetAnnexValues<ActionType>("list.kinds"));
            Assert.Equal(new[] { Noon, Noon + TimeSpan.FromHours(1) }, annex.GetAnnexValues<DateTimeWithTimeZoneInfo>("list.times"));
            // The single Contact is stored as child elements named after its properties, so
            // "list.contacts.Name" addresses its Name.
            Assert.Equal("guard", annex.GetAnnexValue<string>("list.contacts.Name"));
            Assert.Equal(110, annex.GetAnnexValue<int>("list.contacts.Phone"));
            Assert.True(annex.HasAnnexValue<int>("a.number"));
            Assert.False(annex.TryGetAnnexValue("a.missing", out int missing));

            // The current culture is switched to one whose decimal separator is a comma, and 1.5
            // and 2.5 must still come back. Number writing and reading therefore cannot depend on
            // the thread's culture. The finally block restores the culture for later tests.
            var culture = CultureInfo.CurrentCulture;
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            CultureInfo.CurrentCulture = comma;
            try
            {
                var ratios = RoundTrip(Annex.Create("annex").AddValue("ratio", 1.5).AddValue("ratios", new[] { 2.5 }));
                Assert.Equal(1.5, ratios.GetAnnexValue<double>("ratio"));
                Assert.Equal(new[] { 2.5 }, ratios.GetAnnexValues<double>("ratios"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ObjectsComeBack()
        {
            var comment = new UserComment("on my way", new InitiationData(User, Noon, null, InitiationFlags.Elevated, Noon, ActionType.ActionObject, 2));
            var rollCall = new RollCallEntry(Camera(), Noon, 30, Noon + TimeSpan.FromSeconds(30), true);
            var annex = Annex.Create("annex");
            annex.AddSmsObjectIds("ids", new[] { Camera(1), Camera(2) });
            annex.AddEvent("event", Event(1));
            annex.AddEvents("events", new[] { Event(2), Event(3) });
            annex.AddUserComment("comment", comment);
            annex.AddRecordingEntry("recording", Recording());
            annex.AddRollCallEntry("rollcall", rollCall);
            // A RecordingDetail goes in through the generic AddValue and is read back at 743 with
            // GetAnnexValue<RecordingDetail>.
            annex.AddValue("detail", Recording().Details[0]);

            annex = RoundTrip(annex);
            Assert.Equal(new[] { Camera(1), Camera(2) }, annex.GetSmsObjectIds("ids"));

            var readEvent = annex.GetEvent("event");
            // Equality of the whole Uplink is asserted first. The nested initiation data, event id
            // and annex string are then compared one by one, so a loss in any of them shows up
            // separately.
            Assert.Equal(Event(1), readEvent);
            Assert.Equal(Event(1).DeviceSetState.InitiationData, readEvent.DeviceSetState.InitiationData);
            Assert.Equal(Event(1).DeviceSetState.EventId, readEvent.DeviceSetState.EventId);
            Assert.Equal(Event(1).DeviceSetState.AnnexXmlValue, readEvent.DeviceSetState.AnnexXmlValue);
            Assert.Equal(new[] { Event(2), Event(3) }, annex.GetEvents("events"));

            Assert.Equal(comment, annex.GetUserComment("comment"));

            Assert.True(annex.TryGetRecordingEntry("recording", out RecordingEntry recording));
            Assert.Equal(Recording(), recording);
            Assert.Equal(Noon, recording.Start);
            Assert.Equal(Recording().Details[0], recording.Details.Single());
            Assert.Equal(Camera(10), annex.GetAnnexValue<RecordingDetail>("detail").Segment);

            var readRollCall = annex.GetRollCallEntry("rollcall");
            // RollCallEntry equality ignores times and flags, as 854 shows, so the timeout time
            // and the unreliable flag are checked on their own.
            Assert.Equal(rollCall, readRollCall);
            Assert.Equal(rollCall.TimeoutTime, readRollCall.TimeoutTime);
            Assert.True(readRollCall.Unreliable);
        }

        [Fact]
        public void HelpersTellWhatIsThere()
        {
            var annex = Annex.Create("annex");
            annex.AddValue("id", Camera());
            annex.AddEvent("event", Event(1));
            annex.AddUserComment("comment", new UserComment("seen", null));
            annex.AddRollCallEntry("rollcall", new RollCallEntry(Camera(), Noon, 0, Noon, false));

            Assert.True(annex.HasSmsObjectId("id"));
            Assert.True(annex.HasEvent("event"));
            Assert.True(annex.HasUserComment("comment"));
            Assert.True(annex.HasRollCallEntry("rollcall"));
            Assert.False(annex.HasSmsObjectId("missing"));
            Assert.False(annex.HasEvent("missing"));
            Assert.False(annex.HasUserComment("missing"));
            Assert.False(annex.HasRollCallEntry("missing"));
            Assert.False(annex.TryGetSmsObjectId("missing", out SmsObjectId id));
            Assert.True(annex.TryGetEvent("event", out SmsEvent smsEvent));
            Assert.True(annex.TryGetUserComment("comment", out UserComment comment));
            Assert.True(annex.TryGetRollCallEntry("rollcall", out RollCallEntry rollCall));
        }

        [Fact]
        public void PathsAreAddedSetRemovedAndListed()
        {
            var annex = Annex.Create("annex");
            annex.AddValue("a.b", 1);
            // Adding to an existing path appends a sibling rather than replacing it, giving [1,
            // 2].
            annex.AddValue("a.b", 2);
            Assert.Equal(new[] { 1, 2 }, annex.GetAnnexValues<int>("a.b"));

            // SetAnnexValue collapses the repeated siblings into one value. A path that starts
            // with the root name "annex" addresses the same element as one without it.
            annex.SetAnnexValue("annex.a.b", 4);
            Assert.Equal(new[] { 4 }, annex.GetAnnexValues<int>("a.b"));
            annex.SetAnnexValue("a.b", 3);
            Assert.Equal(new[] { 3 }, annex.GetAnnexValues<int>("a.b"));

            // The copy is independent: after the path is removed from the original, the copy still
            // reads 3. The second RemoveAnnexPath returns false because nothing is left to remove.
            var copy = annex.CopyAnnex();
            Assert.True(annex.RemoveAnnexPath("a.b"));
            Assert.False(annex.RemoveAnnexPath("a.b"));
            Assert.Equal(3, copy.GetAnnexValue<int>("a.b"));

            copy.AddValue("c", "x");
            // TagValues lists each leaf as a root-prefixed dotted path with its text value, in
            // document order.
            Assert.Equal(
                new[] { new KeyValuePair<string, string>("annex.a.b", "3"), new KeyValuePair<string, string>("annex.c", "x") },
                copy.TagValues);
            Assert.True(copy.RemoveAnnexPath("c"));
            Assert.Equal(new[] { new KeyValuePair<string, string>("annex.a.b", "3") }, copy.TagValues);

            // With a root other than "annex", a relative path, a path with the root name and an
            // absolute path all resolve to the same element.
            var incident = Annex.Create("incident").AddValue("incidentNo", 4711).AddValue("site", 7);
            Assert.Equal(4711, incident.GetAnnexValue<int>("incidentNo"));
            Assert.Equal(4711, incident.GetAnnexValue<int>("incident/incidentNo"));
            Assert.Equal(4711, incident.GetAnnexValue<int>("/incident/incidentNo"));
            Assert.Equal(7, incident.GetAnnexValue<int>("site"));
        }

        [Fact]
        public void AnnexContainsAnotherWhenAllItsValuesStandHere()
        {
            var annex = Annex.FromValues(new Dictionary<string, object> { { "a.b", 1 }, { "c", "x" } });

            // ContainsAnnex is true when every value of the other annex stands here with the same
            // value. A differing value, an absent path or a different root name (815) makes it
            // false. The string overload accepts XML text.
            Assert.True(annex.ContainsAnnex(Annex.FromValues(new Dictionary<string, object> { { "a.b", 1 } })));
            Assert.True(annex.ContainsAnnex(annex.ToXmlString()));
            Assert.False(annex.ContainsAnnex(Annex.FromValues(new Dictionary<string, object> { { "a.b", 2 } })));
            Assert.False(annex.ContainsAnnex(Annex.FromValues(new Dictionary<string, object> { { "d", 1 } })));
            Assert.False(annex.ContainsAnnex(Annex.FromValues(new Dictionary<string, object> { { "a.b", 1 } }, "other")));

            var listed = Annex.Create("annex").AddValue("a", 1).AddValue("a", 2);
            // With repeated paths, the single value 1 is found among [1, 2], but an annex holding
            // only 1 does not contain [1, 2].
            Assert.True(listed.ContainsAnnex(Annex.Create("annex").AddValue("a", 1)));
            Assert.False(Annex.Create("annex").AddValue("a", 1).ContainsAnnex(listed));
        }

        [Fact]
        public void MissingOrBadDatesGiveTheDefaultOfTheMode()
        {
            var annex = Annex.FromValues(new Dictionary<string, object> { { "bad", "soon" } });

            // Without a mode, a missing date gives the current time, bracketed here by two reads
            // of Now.
            var before = DateTimeWithTimeZoneInfo.Now;
            var now = annex.GetDateTimeWithTimeZoneInfo("missing");
            Assert.True(before <= now && now <= DateTimeWithTimeZoneInfo.Now);
            Assert.Equal(DateTimeWithTimeZoneInfo.MinValue, annex.GetDateTimeWithTimeZoneInfo("missing", Annex.DefaultDateValue.MinValue));
            // Text that is not a date, such as "soon", falls back to the mode's default just like
            // a missing path.
            Assert.Equal(DateTimeWithTimeZoneInfo.MaxValue, annex.GetDateTimeWithTimeZoneInfo("bad", Annex.DefaultDateValue.MaxValue));
            // In throw mode, a missing path raises IOException and unparsable text raises
            // FormatException.
            Assert.Throws<IOException>(() => annex.GetDateTimeWithTimeZoneInfo("missing", Annex.DefaultDateValue.ThrowException));
            Assert.Throws<FormatException>(() => annex.GetDateTimeWithTimeZoneInfo("bad", Annex.DefaultDateValue.ThrowException));
        }

        [Fact]
        public void InvalidXmlAndDateTimeAreRefused()
        {
            // Malformed XML is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => Annex.FromXmlString("<annex><a></annex>"));
            // A plain DateTime is refused with ArgumentException both when added and when read,
            // even from an empty annex. Passing true as Create's second argument allows it, and
            // the value then survives reading back and CopyAnnex.
            Assert.Throws<ArgumentException>(() => Annex.Create("annex").AddValue("a", DateTime.Now));
            Assert.Throws<ArgumentException>(() => Annex.Create("annex").GetAnnexValue<DateTime>("a"));
            Assert.Contains("<a>", Annex.Create("annex", true).AddValue("a", DateTime.Now).ToXmlString());
            var time = new DateTime(2026, 12, 10, 12, 0, 0);
            Assert.Equal(time, Annex.Create("annex", true).AddValue("a", time).GetAnnexValue<DateTime>("a"));
            Assert.Equal(time, Annex.Create("annex", true).AddValue("a", time).CopyAnnex().GetAnnexValue<DateTime>("a"));
        }

        [Fact]
        public void RollCallEntryPrintsItsTimesAndComparesByArea()
        {
            var entry = new RollCallEntry(Camera(), Noon, 30, Noon + TimeSpan.FromSeconds(30), false);

            // ToString prints the id in angle brackets with slash-separated parts, the start time,
            // the timeout in seconds with its end time (12:00:00 plus 30 s gives 12:00:30), and
            // "reliable" when the last constructor argument is false.
            Assert.Equal("RollCallEntry [<10600001/11/1/2/3/cam-7>, 2026-12-10 12:00:00, 30 (2026-12-10 12:00:30)] (reliable)", entry.ToString());
            // Entries built from the same Camera() are equal, and their hash codes agree so the
            // HashSet keeps one, even though start, timeout, timeout time and flag all differ.
            // Only a different id (Camera(4)) makes them unequal.
            Assert.Equal(entry, new RollCallEntry(Camera(), Noon + TimeSpan.FromHours(1), 0, Noon, true));
            Assert.Single(new HashSet<RollCallEntry> { entry, new RollCallEntry(Camera(), Noon + TimeSpan.FromHours(1), 0, Noon, true) });
            Assert.NotEqual(entry, new RollCallEntry(Camera(4), Noon, 30, Noon, false));
        }
    }

    /// <summary>
    /// A plain serializable class with public properties, used at 678 to store an arbitrary object
    /// in an annex.
    /// </summary>
    [Serializable]
    public class Contact
    {
        public string Name { get; set; }

        public int Phone { get; set; }
    }
}
