/*
 * Records a logbook change of the comment text, adding the new comment string to the user,
 * initiator, time and update-mode data of the base history entry. The two constructors mirror the
 * base constructors, one with plain user and initiator values and one with an InitiationData. Both
 * store the string as given, including null.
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
    public class LogbookCommentStringUpdateHistoryEntry : LogbookUpdateHistoryEntry
    {
        // Webservice-Serializes property
        [DataMember]
        public string CommentString { get; set; }

        public LogbookCommentStringUpdateHistoryEntry(string user, string userItemDomainResolved, string userLong, string initiator, string initiatorLong, Byte initiationFlag, DateTimeWithTimeZoneInfo dtwtzi, LogbookFieldUpdateMode updateMode, string commentString)
            : base(user, userItemDomainResolved, userLong, initiator, initiatorLong, initiationFlag, dtwtzi, updateMode)
        {
            this.CommentString = commentString;
        }

        /// <summary>
        /// With a null initiationData only time, update mode and the comment are filled in, and the
        /// user and initiator fields stay null.
        /// </summary>
        public LogbookCommentStringUpdateHistoryEntry(InitiationData initiationData, string userItemDomainResolved, string userLong, string initiatorLong, DateTimeWithTimeZoneInfo dtwtzi, LogbookFieldUpdateMode updateMode, string commentString)
            : base(initiationData, userItemDomainResolved, userLong, initiatorLong, dtwtzi, updateMode)
        {
            this.CommentString = commentString;
        }
    }
}
