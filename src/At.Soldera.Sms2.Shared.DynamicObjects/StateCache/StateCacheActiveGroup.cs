namespace At.Soldera.Sms2.Shared.DynamicObjects.StateCache
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.Serialization;

	using At.Soldera.Sms2.Shared.Base;
	using At.Soldera.Sms2.Shared.DynamicObjects.Element;
	using At.Soldera.Sms2.Shared.DynamicObjects.Message;

	#region class StateCacheActiveGroup 

	/// <summary>
	/// Information about table id
	/// </summary>
	[CustomProtoContract(true)]
	[Serializable]
	[DataContract]
	public class StateCacheActiveGroup
	{
		#region Properties

		/// <summary>
		/// Table id of object causing actions
		/// </summary>
		[CustomProtoMember(Order = 1, IsRequired = true)]
		[DataMember]
		public ActionType CauseTableId { get; set; }

		/// <summary>
		/// Cause state
		/// </summary>
		[CustomProtoMember(Order = 2, IsRequired = false)]
		[DataMember]
		public MessageCode CauseState { get; set; }

		/// <summary>
		/// Action group
		/// </summary>
		[CustomProtoMember(Order = 3, IsRequired = true)]
		[DataMember]
		public int ActionGroup { get; set; }	
		
		/// <summary>
		/// Has anti dls actions 
		/// </summary>
		[CustomProtoMember(Order = 4, IsRequired = true)]
		[DataMember]
		public bool HasAntiDls { get; set; }
		#endregion
		#region Constructors

		/// <summary>
		/// Empty default Constructor
		/// </summary>
		public StateCacheActiveGroup()
		{
			// The enum value named ActionObject is the default cause table id.
			CauseTableId = ActionType.ActionObject;
			ActionGroup  = -1;
			// A stored Empty cause state acts as a wildcard in FindGroup and RemoveGroup and
			// matches any requested state.
			CauseState   = MessageCode.Empty;
			HasAntiDls   = false;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="causeTableId"></param>
		/// <param name="causeState"></param>
		/// <param name="actionGroup"></param>
		/// <param name="hasAntiDls"></param>
		public StateCacheActiveGroup(ActionType causeTableId, MessageCode causeState, int actionGroup, bool hasAntiDls)
		{
			// CreateCopy builds its copies through this constructor, so every field added here
			// must also be passed there.
			CauseTableId	= causeTableId;
			CauseState		= causeState;
			ActionGroup		= actionGroup;
			HasAntiDls		= hasAntiDls;
		}

		#endregion
	}

	#endregion
}
