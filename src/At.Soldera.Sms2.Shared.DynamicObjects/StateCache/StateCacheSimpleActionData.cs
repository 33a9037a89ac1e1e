namespace At.Soldera.Sms2.Shared.DynamicObjects.StateCache
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Linq;
	using System.Runtime.Serialization;

	using At.Soldera.Sms2.Shared.Base;
	using At.Soldera.Sms2.Shared.DynamicObjects.Message;
	using At.Soldera.Sms2.Shared.DynamicObjects.Element;

	#region Class StateCacheSimpleActionData
	/// <summary>
	/// Cache class for active dynamic lists
	/// </summary>
	[CustomProtoContract(true)]
	[Serializable]
	[DataContract]
	public class StateCacheSimpleActionData
	{
		#region Properties

		/// <summary>
		/// List of active groups
		/// </summary>
		[CustomProtoMember(Order = 1, IsRequired = false)]
		[DataMember]
		public List<StateCacheActiveGroup> ActiveGroups { get; set; }
		#endregion

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public StateCacheSimpleActionData()
		{
			// Null means no active groups. RemoveGroup restores null once the list becomes empty,
			// so callers test for null rather than for a zero count.
			ActiveGroups = null;
		}
		#endregion

		#region Public methods

		#region CreateCopy
		/// <summary>
		/// Create deep copy of given object
		/// </summary>
		/// <param name="sad">given object</param>
		/// <returns></returns>
		public static StateCacheSimpleActionData CreateCopy(StateCacheSimpleActionData sad)
		{
			if (sad == null)
				return null;

			var simpleActionData = new StateCacheSimpleActionData();
			if (sad.ActiveGroups != null)
			{
				// Each group is rebuilt as a new instance, so changing the copy's groups never
				// affects the source object.
				simpleActionData.ActiveGroups = new List<StateCacheActiveGroup>(sad.ActiveGroups.Count);
				simpleActionData.ActiveGroups.AddRange(sad.ActiveGroups.Select(ag => new StateCacheActiveGroup(ag.CauseTableId, ag.CauseState, ag.ActionGroup, ag.HasAntiDls)));
			}
			return simpleActionData;
		}
		#endregion

		/// <summary>
		/// Find particular action group index in given simple action data object
		/// </summary>
		/// <param name="sad">given SimpleActionData object</param>
		/// <param name="causeTableId">table id of cause object</param>
		/// <param name="causeState">new message/state</param>
		/// <param name="actionGroup">action group</param>
		/// <returns>true if found</returns>
		public static bool FindGroup(StateCacheSimpleActionData sad, ActionType causeTableId, MessageCode causeState, int actionGroup)
		{
			if (sad == null || sad.ActiveGroups == null)
				return false;

			bool found = false;
			// The scan does not stop at the first match; it always walks the whole list.
			foreach (StateCacheActiveGroup acg in sad.ActiveGroups)
			{
				if (acg.ActionGroup == actionGroup)
				{
					if (acg.CauseTableId == causeTableId)
					{
						// Only a stored non-Empty state has to equal the requested state. A stored
						// Empty state matches every state.
						if (acg.CauseState != MessageCode.Empty)
							if (!acg.CauseState.Equals(causeState))
								continue;

						found = true;
					}
				}
			}
			return found;
		}

		/// <summary>
		/// Add particular action group to given simple action data object
		/// </summary>
		/// <param name="sad">given SimpleActionData object</param>
		/// <param name="actionGroup">action group</param>
		/// <param name="hasAntiDls">true, if corresponding actions have anti dls actions</param>
		/// <param name="causeTableId">table id of cause object</param>
		/// <param name="causeState">new message/state</param>
		/// <returns>true if added, false if already in place</returns>
		public static bool AddGroup(ref StateCacheSimpleActionData sad, int actionGroup, bool hasAntiDls, ActionType causeTableId, MessageCode causeState)
		{
			// The parameter is passed by ref so the caller's null reference can be replaced by a
			// new container.
			if (sad == null)
				sad = new StateCacheSimpleActionData();

			if (sad.ActiveGroups == null)
				sad.ActiveGroups = new List<StateCacheActiveGroup>();

			// Because of the wildcard match, a group with any state is not added when an
			// Empty-state entry for the same group and table id exists. Entries that differ only
			// by a non-Empty state are added.
			if (FindGroup(sad, causeTableId, causeState, actionGroup))
				return false;

			sad.ActiveGroups.Add(new StateCacheActiveGroup(causeTableId, causeState, actionGroup, hasAntiDls));

			return true;
		}

		/// <summary>
		/// remove particular action group from given simple action data object
		/// </summary>
		/// <param name="sad">given SimpleActionData object</param>
		/// <param name="actionGroup">action group</param>
		/// <param name="causeTableId">table id of cause object</param>
		/// <param name="causeState">new message/state</param>
		/// <returns>true if removed, false if not element in list</returns>
		public static bool RemoveGroup(ref StateCacheSimpleActionData sad, int actionGroup, ActionType causeTableId, MessageCode causeState)
		{
			if (sad == null || sad.ActiveGroups == null)
				return false;

			if (!FindGroup(sad, causeTableId, causeState, actionGroup))
				return false;

			// Removes every matching entry, wildcard entries included. For example, with entries
			// (3, ActionMessage, Empty) and (3, ActionMessage, X), removing group 3 with state Y
			// removes only the first entry.
			sad.ActiveGroups.RemoveAll(ag => ag.ActionGroup == actionGroup && ag.CauseTableId == causeTableId &&
											 (ag.CauseState == MessageCode.Empty || ag.CauseState.Equals(causeState)));

			// An emptied list collapses both the list and the caller's reference to null, keeping
			// null as the only "no groups" form.
			if (sad.ActiveGroups.Count == 0)
			{
				sad.ActiveGroups = null;
				sad = null;
			}
			return true;
		}

		/// <summary>
		/// Ask for object / device set / message action outstanding
		/// </summary>
		/// <param name="sad">given object</param>
		/// <param name="objectActionOutstanding">reference nonobject (i.e. clearDL) action outstanding member, return true if outstanding</param>
		/// <param name="deviceSetActionOutstanding">reference deviceset action outstanding member, return true if outstanding</param>
		/// <param name="stateActionOutstanding">reference state (message) action outstanding member, return true if outstanding</param>
		public static void ActionsOutstanding(StateCacheSimpleActionData sad, out bool objectActionOutstanding, out bool deviceSetActionOutstanding, out bool stateActionOutstanding)
		{
			objectActionOutstanding = false;
			deviceSetActionOutstanding = false;
			stateActionOutstanding = false;
				
			if (sad == null || sad.ActiveGroups == null)
				return;

			foreach (StateCacheActiveGroup acg in sad.ActiveGroups)
			{
				// Groups without anti dls actions never set any of the flags.
				if (acg.HasAntiDls)
				{
					if (acg.CauseTableId == ActionType.ActionMessage)
					{
						stateActionOutstanding = true;
					}

					else if (acg.CauseTableId == ActionType.ActionDeviceSet)
					{
						deviceSetActionOutstanding = true;
					}
					else
					{
						// Every cause table id other than message or device set counts as an
						// object action.
						objectActionOutstanding = true;
					}
				}
			}
		}
		
		/// <summary>
		/// Convert to human readable string
		/// </summary>
		/// <returns>"human readable string"</returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture,
								"ActiveGroups.Count:{0}",
								(ActiveGroups == null ? "null" : ActiveGroups.Count.ToString(CultureInfo.InvariantCulture)));
		}

		#endregion

	}
	#endregion
}
