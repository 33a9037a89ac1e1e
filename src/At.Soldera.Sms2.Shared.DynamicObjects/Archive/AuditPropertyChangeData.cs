using System;
using System.Runtime.Serialization;
using At.Soldera.Sms2.Shared.DynamicObjects.Auditing;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;
using MongoDB.Bson.Serialization.Attributes;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Archive
{
    /// <remarks>
    /// Die Instanzen sind die Eigenschaftsänderungen einer GUI-auf-Änderung von Relationen.
    /// </remarks>
    [Serializable]
    [DataContract]
    [BsonIgnoreExtraElements]
    public class AuditPropertyChangeData
    {
        /// <remarks>
        /// Die ObjectId des veränderten Objects (Element(e) in der Änderungsliste) oder SmsObjectId.Empty (Unit) bei Users, Mandants etc (Relation).
        /// </remarks>
        [DataMember]
        public string ObjectIdAsStrg { get; set; }

        /// <summary>
        /// Location text of the changed object, stored as a plain string next to the id, so the
        /// record can be shown without the object.
        /// </summary>
        [DataMember]
        public string ObjectLocationText { get; set; }

        /// <summary>
        /// Same location text marked SysLang; both variants are serialized side by side.
        /// </summary>
        [DataMember]
        public string ObjectLocationTextSysLang { get; set; }

        /// <remarks>
        /// PropertyId oder RelationGroupId.
        /// </remarks>
        /// <value>
        /// Im Fall einer geänderten Relationsbeziehung die Gruppen-ID der gelöschten/hinzugefügten Elements.
        /// Zusätzlich steht hier ein wildcard `*`, falls alle Relationen aus Sicht des änderbaren Objects
        /// gelöscht wurden.
        /// </value>
        [DataMember]
        public string PropId { get; set; }

        /// <remarks>
        /// Der Datentyp des veränderten Werts: RelationList oder einer der DatePropertyDataTypes.
        /// </remarks>
        [DataMember]
        public EnumAuditDataTypes DataType { get; set; }

        /// <remarks>
        /// Bei DataType == RelationList der String-Wert für den geänderen DatenTyp: Int, String, DateTime, ... aus DataContent.GetTypeIdString(). 
        /// Ansonsten null.
        /// </remarks>
        [DataMember]
        public string AdditionalDataTypeInfo { get; set; }

        /// <remarks>
        /// Der ehemalige Wert bzw. die Änderungen (Added, Encoded) einer Relationsbeziehung.
        /// </remarks>
        [DataMember]
        public object PrevValueOriginal { get; set; }

        /// <summary>
        /// String form of the previous value, kept next to the untyped object, so a reader need not
        /// know the object's runtime type.
        /// </summary>
        [DataMember]
        public string PrevValueAsString { get; set; }

        /// <remarks>
        /// Der neue Wert bzw. die Änderungen (Deleted, Edited, Added, Encoded) einer Relationsbeziehung.
        /// </remarks>
        [DataMember]
        public object NewValueOriginal { get; set; }

        /// <summary>
        /// String form of the new value, paired with NewValueOriginal the same way.
        /// </summary>
        [DataMember]
        public string NewValueAsString { get; set; }
    }
}
