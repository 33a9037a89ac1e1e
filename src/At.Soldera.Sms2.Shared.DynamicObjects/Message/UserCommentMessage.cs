/*
 * Links a user comment to its object, event, device set and central time stamp. When read from
 * BSON, stored fields without a matching property are ignored.
 */
using System;
using At.Soldera.Sms2.Shared.Base;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;
using MongoDB.Bson.Serialization.Attributes;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
  [Serializable]
  [BsonIgnoreExtraElements]
  public class UserCommentMessage
  {
    public SmsObjectId Object { get; set; }

    public EventId EventId { get; set; }

    public Int32 DeviceSet { get; set; }

    public DateTimeWithTimeZoneInfo CentralTimeStamp { get; set; }

    public UserComment UserComment{ get; set; }
  }
}
