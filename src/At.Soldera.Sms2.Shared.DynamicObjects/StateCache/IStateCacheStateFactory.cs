/*
 * A covariant state factory; omitted arguments pass hirouting -1 and a null cache object.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.StateCache
{
    public interface IStateCacheStateFactory<out T> where T : StateCacheState
    {
        T CreateNewStateCacheState(Message.DeviceSetState state, int hirouting = -1, IStateCacheObject stateCacheObject = null);
    }
}
