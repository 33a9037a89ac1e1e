/*
 * Records a logbook change of the alarm count, adding the new count to the user, initiator, time
 * and update-mode data of the base history entry. The two constructors mirror the base
 * constructors. One takes user, initiator and flag as plain values, the other reads them from an
 * InitiationData. Both then store the count as given.
 */
using System;
using System.Runtime.Serialization;
using At.Soldera.Sms2.Shared.DynamicObjects.Message;
using MongoDB.Bson.Serialization.Attributes;
using At.Soldera.Sms2.Shared.Base;


namespace At.Soldera.Sms2.Shared.DynamicObjects.Archive
{
    [Serializable]
    [DataContract]
    [BsonIgnoreExtraElements]
    public class LogbookAlarmCountUpdateHistoryEntry : LogbookUpdateHistoryEntry
    {
        // Webservice-Serializes property
        [DataMember]
        public int AlarmCount { get; set; }

        public LogbookAlarmCountUpdateHistoryEntry(string user, string userItemDomainResolved, string userLong, string initiator, string initiatorLong, Byte initiationFlag, DateTimeWithTimeZoneInfo dtwtzi, LogbookFieldUpdateMode updateMode, int alarmCount)
            : base(user, userItemDomainResolved, userLong, initiator, initiatorLong, initiationFlag, dtwtzi, updateMode)
        {
            this.AlarmCount = alarmCount;
        }

        /// <summary>
        /// With a null initiationData the base leaves user, initiator and flag unset, but the count
        /// is still stored.
        /// </summary>
        public LogbookAlarmCountUpdateHistoryEntry(InitiationData initiationData, string userItemDomainResolved, string userLong, string initiatorLong, DateTimeWithTimeZoneInfo dtwtzi, LogbookFieldUpdateMode updateMode, int alarmCount)
            : base(initiationData, userItemDomainResolved, userLong, initiatorLong, dtwtzi, updateMode)
        {
            this.AlarmCount = alarmCount;
        }
    }
}
