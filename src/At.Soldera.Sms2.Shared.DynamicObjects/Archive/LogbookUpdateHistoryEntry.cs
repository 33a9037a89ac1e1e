/*
 * Holds the shared part of every logbook history entry: who made the change, who or what initiated
 * it, the initiation flags, the time as a transfer string and the update mode. The KnownType
 * attributes let the data contract serializer accept the four derived entry types wherever this
 * base type is declared. Each subclass adds its changed value and chains to one of the two
 * constructors here.
 */
using System;
using System.Runtime.Serialization;
using At.Soldera.Sms2.Shared.Base;
using At.Soldera.Sms2.Shared.DynamicObjects.Archive;
using At.Soldera.Sms2.Shared.DynamicObjects.Message;
using MongoDB.Bson.Serialization.Attributes;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Archive
{
    [Serializable]
    [DataContract]
    [BsonIgnoreExtraElements]
    [KnownType(typeof(LogbookExplanationUpdateHistoryEntry))]
    [KnownType(typeof(LogbookAbbreviationUpdateHistoryEntry))]
    [KnownType(typeof(LogbookCommentStringUpdateHistoryEntry))]
    [KnownType(typeof(LogbookAlarmCountUpdateHistoryEntry))]
    public class LogbookUpdateHistoryEntry
    {
        // Webservice-Serializes property
        [DataMember]
        public string User { get; set; }

        [DataMember]
        public string Initiator { get; set; }

        [DataMember]
        public Byte InitiationFlag { get; set; }

        [DataMember] 
        public string DateTimeWtziAsStrg { get; set; }

        [DataMember]
        public LogbookFieldUpdateMode UpdateMode { get; set; }

        public LogbookUpdateHistoryEntry(string user, string userItemDomainResolved, string userLong, string initiator, string initiatorLong, Byte initiationFlag, DateTimeWithTimeZoneInfo dtwtzi, LogbookFieldUpdateMode updateMode)
        {
            this.User = user;
            this.UserItemDomainResolved = userItemDomainResolved;
            this.UserLong = userLong;
            this.Initiator = initiator;
            this.InitiatorLong = initiatorLong;
            this.InitiationFlag = initiationFlag;
            // The time is kept only as the string from ToTransferString, so readers of this entry
            // get text and must convert it back themselves.
            this.DateTimeWtziAsStrg = dtwtzi.ToTransferString();
            this.UpdateMode = updateMode;
        }

        public LogbookUpdateHistoryEntry(InitiationData initiationData, string userItemDomainResolved, string userLong, string initiatorLong, DateTimeWithTimeZoneInfo dtwtzi, LogbookFieldUpdateMode updateMode)
        {
            // When initiationData is null, user, initiator, flag and the three resolved and long
            // texts keep their defaults, while the time and update mode are still set.
            if (initiationData != null)
            {
                // A missing User or Initiator is stored as the literal text "(null)", whereas the
                // string-based constructor stores whatever is passed, null included.
                this.User = initiationData.User == null ? "(null)" : initiationData.User.Item;
                this.Initiator = initiationData.Initiator == null ? "(null)" : initiationData.Initiator.Item;
                this.InitiationFlag = (Byte)initiationData.Flags;
                this.UserItemDomainResolved = userItemDomainResolved;
                this.UserLong = userLong;
                this.InitiatorLong = initiatorLong;
            }
            this.DateTimeWtziAsStrg = dtwtzi.ToTransferString();
            this.UpdateMode = updateMode;
        }

        [DataMember]
        public string UserItemDomainResolved { get; set; }
        [DataMember]
        public string UserLong { get; set; }
        [DataMember]
        public string InitiatorLong { get; set; }
    }
}
