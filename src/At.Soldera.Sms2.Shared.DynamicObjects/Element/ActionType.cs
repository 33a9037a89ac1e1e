/*
 * Serializable action kinds numbered 0 to 3; Undefined equals default(ActionType), the value of
 * any unset field.
 */
using System.Runtime.Serialization;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Element
{
    [DataContract]
    public enum ActionType
    {
        [EnumMember]
        Undefined = 0,

        [EnumMember]
        ActionObject = 1,

        [EnumMember]
        ActionDeviceSet = 2,

        [EnumMember]
        ActionMessage = 3
    }
}
