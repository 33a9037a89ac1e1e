using MongoDB.Bson.Serialization.Attributes;
using System.Collections.Generic;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Auditing
{
    /// <remarks>
    /// Es könnte mit dieser Datenklasse verdeutlicht werden, dass sich in der Abbildung unter einem änderbaren Objekts eine komplette Liste an Relationsänderungen befinden kann.
    /// </remarks>
    public class RelationChangeAuditData
    {
        /// <summary>
        /// Kind of relation change, kept as the enum value.
        /// </summary>
        public EnumAuditRelationChangeTypes RelationChangeType { get; set; }

        //Represents parent node in treeview (element order-group)
        public SmsObjectId HeadObjectId { get; set; }
        public string HeadObjectLocationText { get; set; }

        //Represents child node in treeview (element)
        public SmsObjectId ElementObjectId { get; set; }
        public string ElementObjectLocationText { get; set; }
        
        //Represents relation id 
        public int GroupTypeSystem { get; set; }
        /// <summary>
        /// Plain ints next to GroupTypeSystem; GroupTypeText gives their readable label.
        /// </summary>
        public int GroupType { get; set; }
        public string GroupTypeText { get; set; }
        
        /// <summary>
        /// In the archived form, these changes and the element id exclude each other.
        /// </summary>
        public IEnumerable<PropertyChangeAuditData> RelationProperties { get; set; }
    }
}
