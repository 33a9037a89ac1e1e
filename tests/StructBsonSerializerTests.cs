/*
 * Checks that struct values survive a write to BSON and a read back through StructBsonSerializer.
 * The static constructor registers the serializer for each struct type once, before any test runs.
 * One test round-trips a document holding plain, nullable, null and extreme struct values. The
 * other checks which fields the serializer writes and that an unknown element in stored data is
 * skipped on read.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Tests
{
    using System;
    using At.Soldera.Sms2.Shared.Base;
    using At.Soldera.Sms2.Shared.DynamicObjects.Message;
    using MongoDB.Bson;
    using MongoDB.Bson.Serialization;
    using Xunit;

    public class StructBsonSerializerTests
    {
        static StructBsonSerializerTests()
        {
            // The nullable struct is registered as its own type, so the nullable properties also
            // go through the struct serializer.
            foreach (var type in new[] { typeof(MessageCode), typeof(DateTimeWithTimeZoneInfo), typeof(DateTimeWithTimeZoneInfo?), typeof(MessageCodeExtended) })
            {
                BsonSerializer.RegisterSerializer(type, new StructBsonSerializer(type));
            }
        }

        [Fact]
        public void StructsComeBackFromBson()
        {
            var now = DateTimeWithTimeZoneInfo.Now;
            var document = new Document
            {
                Code = new MessageCode(1000, 10, 1),
                Time = now,
                NoTime = null,
                SomeTime = DateTimeWithTimeZoneInfo.MaxValue,
                EventId = new EventId(7, now, 1, 2)
            };

            var readBack = BsonSerializer.Deserialize<Document>(document.ToBson());

            Assert.Equal(document.Code, readBack.Code);
            Assert.Equal(now, readBack.Time);
            // BSON dates hold only milliseconds, so equal ticks show that the full time value
            // comes back.
            Assert.Equal(now.Ticks, readBack.Time.Ticks);
            // A null nullable struct must come back as null, not as a default struct.
            Assert.Null(readBack.NoTime);
            Assert.Equal(DateTimeWithTimeZoneInfo.MaxValue, readBack.SomeTime);
            Assert.Equal(document.EventId, readBack.EventId);
        }

        [Fact]
        public void NonSerializedFieldsAreLeftOutAndUnknownElementsSkipped()
        {
            var code = new MessageCodeExtended(1000, 10, 1, "<annex><zone>3</zone></annex>");
            // The annex is parsed from the XML string, and its zone element reads back as the int
            // 3.
            Assert.Equal(3, code.Annex.GetAnnexValue<int>("zone"));

            var written = new BsonDocument("Code", code.ToBsonDocument(typeof(MessageCodeExtended)));
            // Only these two elements, in this order, are written, so the parsed Annex property
            // stays out of the stored form.
            Assert.Equal(new[] { "annexXmlValue", "messageCode" }, written["Code"].AsBsonDocument.Names);

            // An element unknown to the struct is put first, so reading must skip it and still
            // rebuild an equal value.
            written["Code"].AsBsonDocument.InsertAt(0, new BsonElement("removedField", "x"));
            var readBack = BsonSerializer.Deserialize<ExtendedDocument>(written);
            Assert.Equal(code, readBack.Code);
        }

        public class Document
        {
            public MessageCode Code { get; set; }

            public DateTimeWithTimeZoneInfo Time { get; set; }

            public DateTimeWithTimeZoneInfo? NoTime { get; set; }

            public DateTimeWithTimeZoneInfo? SomeTime { get; set; }

            public EventId EventId { get; set; }
        }

        public class ExtendedDocument
        {
            public MessageCodeExtended Code { get; set; }
        }
    }
}
