/*
 * A Downlink is an SmsEvent that can carry the event that triggered it. Its copy constructor
 * creates new id and state objects for the downlink and for any trigger.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;
using At.Soldera.Sms2.Shared.Utils;
using MongoDB.Bson.Serialization.Attributes;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    [Serializable]
    [BsonIgnoreExtraElements]
    [DataContract]    
    public class Downlink : SmsEvent
    {
        [DataMember]
        public SmsEvent TriggerEvent { get; set; }

        public bool HasTriggerEvent
        {
            get
            {
                return this.TriggerEvent != null;
            }
        }

        public Downlink()
        { 
        }

        public Downlink(Downlink downlink)
        {
          // Creates new id and state objects so the copy does not share them with the source. A
          // null source id becomes an id with default fields.
          this.SmsObjectId = new SmsObjectId(downlink.SmsObjectId);
          this.DeviceSetState = new DeviceSetState(downlink.DeviceSetState);
          if (downlink.HasTriggerEvent)
          {
            // The trigger is rebuilt as a plain SmsEvent even if the source trigger was a
            // subclass; only its id and state are copied.
            this.TriggerEvent = new SmsEvent();
            this.TriggerEvent.SmsObjectId = new SmsObjectId(downlink.TriggerEvent.SmsObjectId);
            this.TriggerEvent.DeviceSetState = new DeviceSetState(downlink.TriggerEvent.DeviceSetState);
          }
        }

        public override string ToString()
        {
            // Appends the trigger's text after "Trigger:", or nothing when there is no trigger.
            return string.Format("{0} Trigger:{1} ", base.ToString(), this.TriggerEvent != null ? this.TriggerEvent.ToString() : string.Empty);
        }
    }
}
