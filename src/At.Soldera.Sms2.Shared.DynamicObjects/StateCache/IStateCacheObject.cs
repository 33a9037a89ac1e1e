/*
 * A contract for a cached object keyed by SmsObjectId: its States live in a thread-safe observable
 * collection, it raises StateChanged and PropertyChanged, and CreateStateCacheObject returns
 * another IStateCacheObject.
 */
using System.ComponentModel;
using At.Soldera.Sms2.Shared.DynamicObjects.Element;
using At.Soldera.Sms2.Shared.Utils.Collections;

namespace At.Soldera.Sms2.Shared.DynamicObjects.StateCache
{
    public interface IStateCacheObject
    {
        ThreadSafeDispatcherAwareObservableCollection<StateCacheState> States { get; set; }

        SmsObjectId Id { get; set; }

        bool IsValid { get; }

        event StateCacheObject.StateChangedEventHandler StateChanged;

        event PropertyChangedEventHandler PropertyChanged;

        IStateCacheObject CreateStateCacheObject();

        void SetTimeSpan4Validity(int timespan);
    }
}
