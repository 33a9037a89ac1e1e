/*
 * Covariant: a factory of a derived class type can serve where
 * IStateCacheObjectFactory<IStateCacheObject> is expected.
 */
using At.Soldera.Sms2.Shared.DynamicObjects.Element;

namespace At.Soldera.Sms2.Shared.DynamicObjects.StateCache
{
    public interface IStateCacheObjectFactory<out T> where T : IStateCacheObject
    {
        T CreateNewStateCacheObject(SmsObjectId id);
    }
}
