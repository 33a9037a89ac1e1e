using At.Soldera.Sms2.Shared.DynamicObjects.Message;
using MongoDB.Bson.Serialization.Attributes;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Auditing
{
    /// <remarks>
    /// Der Datentyp eines Element-Objects wird hier als SmsElementTypSpec abgebildet. 
    /// </remarks>
    public class PropertyChangeAuditData
    {
        /// <summary>
        /// Typed id; the archived AuditPropertyChangeData keeps it as a string.
        /// </summary>
        public SmsObjectId ObjectId { get; set; }
        //Menschen-lesbare Kurzidentifikation bzw. Objektname.
        //ElementObject: PkLongName
        public string ObjectLocationText { get; set; }

        //Sowohl Relations- als auch Element- bzw. Unit-Properties (eher nachgeordnete Bedeutung)
        public string PropertyId { get; set; }

        public EnumAuditDataTypes DataType { get; set; }

        public string AdditionalDataTypeInfo { get; set; }

        /// <summary>
        /// Untyped old and new values. DataType, and for RelationList also AdditionalDataTypeInfo,
        /// say how to read them.
        /// </summary>
        public object PreviousValue { get; set; }

        public object NewValue { get; set; }
    }

}
