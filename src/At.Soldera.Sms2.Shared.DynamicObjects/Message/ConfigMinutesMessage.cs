/*
 * Plain data holder for a minutes entry with its author and creation time. BSON deserialization
 * skips document fields that have no matching property.
 */
using System;
using MongoDB.Bson.Serialization.Attributes;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    [Serializable]
    [BsonIgnoreExtraElements]
    public class ConfigMinutesMessage
    {
        public int MinutesNumber { get; set; }

        public string UserId { get; set; }

        public int UserType { get; set; }

        public DateTime CreationTime { get; set; }

        public string Minutes { get; set; }
    }
}
