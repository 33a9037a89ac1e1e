using System;
using System.Runtime.Serialization;
using MongoDB.Bson.Serialization.Attributes;
using At.Soldera.Sms2.Shared.Base;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    /// <summary>
    /// Diese Klasse repräsentiert den Uplink
    /// </summary>
    [Serializable]
    [DataContract]
    [BsonIgnoreExtraElements]
    public class Uplink : SmsEvent
    {
        #region ctor

        /// <summary>
        /// Hier steht der Default Routing Switch damit vorhandene Uplink automatisch 
        /// umrouten können
        /// </summary>
        public Uplink()
        {
            // HiRouting is a DataMember. A deserializer that skips constructors, as
            // DataContractSerializer does, leaves it at 0 instead of -1.
            HiRouting = -1;
        }
        #endregion

        /// <summary>
        /// Bit für das zu setzende Routing Kennzeichen
        /// </summary>
        [DataMember]
        public int HiRouting{ get; set; }


        /// <summary>
        /// Gibt an, ob der Uplink zu einer Zustandsänderung führen könnte
        /// </summary>
        public Boolean IsStatusChanging
        {
            get
            {
                // With no DeviceSetState, both IsStatusChanging and IsNonStateChanging return
                // false, so neither property is the negation of the other.
                if (DeviceSetState != null)
                {
                    return DeviceSetState.MessageCode.IsStateChanging;
                }
                return false;
            }
        }

        /// <summary>
        /// Gibt an, ob der Uplink nicht zu einer Zustandsänderung führen könnte
        /// </summary>
        public Boolean IsNonStateChanging
        {
            get
            {
                if (DeviceSetState != null)
                {
                    return DeviceSetState.MessageCode.IsNonStateChanging;
                }
                return false;
            }
        }

        /// <summary>
        /// ToString Override
        /// </summary>
        /// <returns>Formatierte Ausgabe</returns>
        public override string ToString()
        {
            return string.Format("{0} HiRouting:{1}",
              base.ToString(), HiRouting);
        }
    }
}
