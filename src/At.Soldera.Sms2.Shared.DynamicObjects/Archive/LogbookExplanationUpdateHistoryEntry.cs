/*
 * Records a logbook change that sets a list of explanations, adding the explanation values and
 * their location texts to the shared history entry. Both constructors pass the user, initiator,
 * time and update mode to the matching base constructor and then store copies of the two lists.
 * Because the lists are copied, later changes to the caller's lists do not reach the entry. A null
 * list stays null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using At.Soldera.Sms2.Shared.DynamicObjects.Message;
using At.Soldera.Sms2.Shared.Base;
using MongoDB.Bson.Serialization.Attributes;


namespace At.Soldera.Sms2.Shared.DynamicObjects.Archive
{
    [Serializable]
    [DataContract]
    [BsonIgnoreExtraElements]
    public class LogbookExplanationUpdateHistoryEntry: LogbookUpdateHistoryEntry
    {
        // Webservice-Serializes property
        [DataMember]
        public List<string> Explanations { get; set; }

        [DataMember]
        public List<string> ExplanationLocationTexts { get; set; }

        public LogbookExplanationUpdateHistoryEntry(string user, string userItemDomainResolved, string userLong, string initiator, string initiatorLong, Byte initiationFlag, DateTimeWithTimeZoneInfo dtwtzi, LogbookFieldUpdateMode updateMode, List<string> explanations, List<string> explanationLocationTexts)
            : base(user, userItemDomainResolved, userLong, initiator, initiatorLong, initiationFlag, dtwtzi, updateMode)
        {
            // The two lists are copied separately, and nothing here ties an explanation to a
            // location text at the same index.
            this.Explanations = explanations == null ? null : new List<string>(explanations);
            this.ExplanationLocationTexts = explanationLocationTexts == null ? null : new List<string>(explanationLocationTexts);
        }

        public LogbookExplanationUpdateHistoryEntry(InitiationData initiationData, string userItemDomainResolved, string userLong, string initiatorLong, DateTimeWithTimeZoneInfo dtwtzi, LogbookFieldUpdateMode updateMode, List<string> explanations, List<string> explanationLocationTexts)
            : base(initiationData, userItemDomainResolved, userLong, initiatorLong, dtwtzi, updateMode)
        {
            this.Explanations = explanations == null ? null : new List<string>(explanations);
            this.ExplanationLocationTexts = explanationLocationTexts == null ? null : new List<string>(explanationLocationTexts);
        }
    }
}
