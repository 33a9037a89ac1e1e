namespace At.Soldera.Sms2.Shared.DynamicObjects.StateCache
{
	using At.Soldera.Sms2.Shared.DynamicObjects.Message;

	/// <summary>
	/// Create new StateCache State
	/// </summary>
	public class StateCacheStateFactory : IStateCacheStateFactory<StateCacheState>
	{
		#region methods
		/// <summary>
		/// Creates a new state cache state.
		/// </summary>
		/// <returns>The new state cache state.</returns>
		public StateCacheState CreateNewStateCacheState(DeviceSetState state, int hirouting = -1, IStateCacheObject stateCacheObject = null)
		{
			// Only state and hirouting are passed on, and hirouting is -1 when the caller gives
			// none.
			return new StateCacheState(state, hirouting);
		}
		#endregion methods
	}
}
