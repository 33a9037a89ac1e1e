/*
 * Byte-sized recording codes, each with a zero member as its default; both status enums reserve 99
 * for Invalid, while RecordingType's trigger kinds start at 11.
 */
using At.Soldera.Sms2.Shared.DynamicObjects.Element;
using log4net;

namespace At.Soldera.Sms2.Shared.DynamicObjects.Element
{
    public enum RecordingType : byte
    {
        Default = 0,
        Permanent = 1,
        PreEvent = 2,
        Alarm = 11,
        Motion = 12,
        Manual = 13
    }

    public enum RecordingStatus : byte
    {
        Inactive = 0,
        Running = 1,
        Invalid = 99
    }

    public enum RecordingEntryStatus : byte
    {
        Ok = 0,
        Error = 1,
        SegmentMissing = 2,
        Invalid = 99
    }
}
