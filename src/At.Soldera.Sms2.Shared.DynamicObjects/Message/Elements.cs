/*
 * Adds to SmsEvent two lists of element object ids and one flag, held as plain auto-properties.
 */
using System.Collections.Generic;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;


namespace At.Soldera.Sms2.Shared.DynamicObjects.Message
{
    public class Elements : SmsEvent
    {
        /// <summary>
        /// Neither list is initialised here, so both stay null until a caller assigns them.
        /// </summary>
        public List<SmsElementObjectId> SrcDynamic { get; set; }
        public List<SmsElementObjectId> SrcStatic { get; set; }
        public bool IsIntrinisc { get; set; }
    }
}
