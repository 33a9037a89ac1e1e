/*
 * Mode switches for state cache updates, each starting at zero. The event-id and sequence-number
 * modes share one scheme: 0 skips the update, 1 copies the value from the new state, and 2
 * generates a new one.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.StateCache
{
    public enum EventIdUpdateMode
    {
        DontUpdate = 0,
        TakeEventIdFromNewState = 1,
        GenerateNewEventId = 2
    }

    public enum MetaStatusChangeMode
    {
        ById = 0,
        ByDeviceSet = 1,
        ByFunc = 2
    }

    public enum SeqNoUpdateMode
    {
        DontUpdate = 0,
        TakeSeqNoFromNewState = 1,
        GenerateNewSeqNo = 2
    }

    public enum StateCacheCallingContext
    {
        Unspecified = 0,
        CentralRestoringFromFile = 1,
        ClientSubscribing = 2
    }
}
