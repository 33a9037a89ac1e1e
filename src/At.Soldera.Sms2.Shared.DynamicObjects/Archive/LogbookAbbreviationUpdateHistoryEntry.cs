/*
 * Records a logbook change that sets a list of abbreviations, adding the abbreviation values and
 * their location texts to the shared history entry. Both constructors pass the user, initiator,
 * time and update mode to the matching base constructor and then store copies of the two lists.
 * Because the lists are copied, later changes to the caller's lists do not alter the recorded
 * history. A null list stays null rather than becoming empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using At.Soldera.Sms2.Shared.DynamicObjects.Message;
using MongoDB.Bson.Serialization.Attributes;
using At.Soldera.Sms2.Shared.Base;


namespace At.Soldera.Sms2.Shared.DynamicObjects.Archive
{
    [Serializable]
    [DataContract]
    [BsonIgnoreExtraElements]
    public class LogbookAbbreviationUpdateHistoryEntry: LogbookUpdateHistoryEntry
    {
        // Webservice-Serializes property
        [DataMember]
        public List<string> Abbreviations { get; set; }

        [DataMember]
        public List<string> AbbreviationLocationTexts { get; set; }

        public LogbookAbbreviationUpdateHistoryEntry(string user, string userItemDomainResolved, string userLong, string initiator, string initiatorLong, Byte initiationFlag, DateTimeWithTimeZoneInfo dtwtzi, LogbookFieldUpdateMode updateMode, List<string> abbreviations, List<string> abbreviationLocationTexts)
            : base(user, userItemDomainResolved, userLong, initiator, initiatorLong, initiationFlag, dtwtzi, updateMode)
        {
            // Each list is copied on its own, so the entry keeps the contents as they were at
            // construction. The two lengths are not compared here.
            this.Abbreviations = abbreviations == null ? null : new List<string>(abbreviations);
            this.AbbreviationLocationTexts = abbreviationLocationTexts == null ? null : new List<string>(abbreviationLocationTexts);
        }

        public LogbookAbbreviationUpdateHistoryEntry(InitiationData initiationData, string userItemDomainResolved, string userLong, string initiatorLong, DateTimeWithTimeZoneInfo dtwtzi, LogbookFieldUpdateMode updateMode, List<string> abbreviations, List<string> abbreviationLocationTexts)
            : base(initiationData, userItemDomainResolved, userLong, initiatorLong, dtwtzi, updateMode)
        {
            this.Abbreviations = abbreviations == null ? null : new List<string>(abbreviations);
            this.AbbreviationLocationTexts = abbreviationLocationTexts == null ? null : new List<string>(abbreviationLocationTexts);
        }
    }
}
