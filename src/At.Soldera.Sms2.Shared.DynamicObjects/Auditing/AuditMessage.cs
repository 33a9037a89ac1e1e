using System.Collections.Generic;
using At.Soldera.Sms2.Shared.Base;
using At.Soldera.Sms2.Shared.DynamicObjects.Message;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Auditing
{
    //This message objects are created in the ServiceLayer
    //and passed to the SMSServer which forwards them to the SMSAudit
    //via LogAudit message type
    public class AuditMessage
    {
        public InitiationData InitiationData { get; set; }

        public DateTimeWithTimeZoneInfo ChangeTimeStamp { get; set; }
        
        public EnumAuditCategories Category { get; set; }

        /// <summary>
        /// None of the collections is initialized here, so all stay null until a sender sets them.
        /// </summary>
        public IEnumerable<PropertyChangeAuditData> PropertyChanges { get; set; }

        /// <summary>
        /// Relation changes travel apart from property changes, each with its own nested property
        /// list.
        /// </summary>
        public IEnumerable<RelationChangeAuditData> RelationChanges { get; set; }
        
        //Used in SMSServer when sending audit data other than PropertyChange/RelationChange
        public List<KeyValuePair<string, string>> KeyValueList { get; set; }
    }
}
