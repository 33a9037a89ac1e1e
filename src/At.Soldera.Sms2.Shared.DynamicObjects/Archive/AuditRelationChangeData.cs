using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using At.Soldera.Sms2.Shared.DynamicObjects.Auditing;
using MongoDB.Bson.Serialization.Attributes;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Archive
{
    /// <summary>
    /// Mirrors RelationChangeAuditData, but ids are held as strings and the property changes as a
    /// concrete List.
    /// </summary>
    [Serializable]
    [DataContract]
    [BsonIgnoreExtraElements]
    public class AuditRelationChangeData
    {
        [DataMember]
        public EnumAuditRelationChangeTypes AuditRelationChangeType { get; set; }

        /// <remarks>
        /// ObjectId of the object that is referenden the changing elements in the drag and drop list or SmsObjectId.Empty, 
        /// if the object to which the changes refer to are unit objects (e.g. users etc.)
        /// </remarks>
        [DataMember]
        public string HeadObjectIdAsStrg { get; set; }

        [DataMember]
        public string HeadObjectLocationText { get; set; }

        [DataMember]
        public string HeadObjectLocationTextSysLang { get; set; }

        /// <remarks>
        /// ObjectId of the object that is changed by the remove or drop action. This Id must be null, then the RelationProperties are set and vice versa.
        /// </remarks>
        [DataMember]
        public string ElemObjectIdAsStrg { get; set; }

        [DataMember]
        public string ElemObjectLocationText { get; set; }

        [DataMember]
        public string ElemObjectLocationTextSysLang { get; set; }


        /// <summary>
        /// GroupTypeSystem and GroupType are stored as plain ints; GroupTypeText is the readable
        /// label for them.
        /// </summary>
        [DataMember]
        public int GroupTypeSystem { get; set; }

        [DataMember]
        public int GroupType { get; set; }

        [DataMember]
        public string GroupTypeText { get; set; }

        /// <summary>
        /// These relation property changes and ElemObjectIdAsStrg exclude each other: exactly one
        /// of them is set.
        /// </summary>
        [DataMember]
        public List<AuditPropertyChangeData> RelationProperties { get; set; }
    }

}
