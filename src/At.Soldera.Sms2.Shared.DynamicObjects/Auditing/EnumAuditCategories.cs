namespace At.Soldera.Sms2.Shared.DynamicObjects.Auditing
{
	/// <summary>
	/// Kategorien, die Audit Trail Einträgen zur groben Klassifizierung zugewiesen werden.
	/// </summary>
	public enum EnumAuditCategories
	{
		/// <summary>
		/// Nicht definiert, z.B. wg. (Übertragungsfehler).
		/// </summary>
		Undefined = 0,

		#region location definitions
		/// <summary>
		/// Locationtext of a device
		/// </summary>
		LocationText = 1,
		#endregion

		#region card defintions
		/// <summary>
		/// Ausweis anlegen, ändern, löschen, der Asscoiation aufheben, neu erzeugen etc.
		/// </summary>
		/// <remarks>
		/// Humanresources->Cards (card datasets)
		/// </remarks>
		Card = 11,

		/// <summary>
		/// Ausweisvorlagen anlegen, ändern, löschen, wobei Ausweise, an welche die Vorlagen gebunden wurden, 
		/// ggf. angepasst oder neu erzeugt werden.
		/// </summary>
		/// <remarks>
		/// Humanresources->CardsEdit (card dataset (ist card===template))
		/// </remarks>
		CardProfile = 12,
		#endregion

		#region authrorization defintions
		/// <summary>
		/// Zutrittsprofil anlegen, ändern, löschen.
		/// </summary>
		/// <remarks>
		/// Authorization->CardAccessSettings (accessprofile dataset)
		/// </remarks>
		AccessProfile = 21,
		#endregion

		#region topology definitions
		/// <summary>
		/// Lesergruppe anlegen, ändern, löschen. 
		/// </summary>
		/// <remarks>
		/// Topology->ReaderGroups (readergroupdataset)
		/// </remarks>
		ReaderGroup = 32,

		/// <summary>
		/// Zutrittsbereich anlegen, ändern, löschen. 
		/// </summary>
		/// <remarks>
		/// Topology->AccessAreaRecords (accessareadataset)
		/// </remarks>
		AccessArea = 34,
		#endregion

		#region humanresource data defintions
		/// <summary>
		/// Person anlegen, ändern, löschen. 
		/// </summary>
		/// <remarks>
		/// Humanresources->
		/// (personal dataset)
		///		-> master
		///		-> basic settings PersonalAccess.Master 
		///		-> escort level PersonalAccess.Master.EscortLevelNumber
		///		-> route PersonalAccess.Master.RouteText
		///		-> required reader action PersonalAccess.Master.AccessRemovingReaderAction
		///		-> Can login PersonalAccess.Master.ClientLoginFlag
		///		-> Wants notify PersonalAccess.Master.CardNotUsedNotifyFlag
		///		-> Card never expires PersonalAccess.Master.CardNeverExpires
		///		-> client login data PersonalAccess.Master.ClientName, PersonalAccess.Master.ClientPassword
		///
		///		PersonalAccessItem.TimeStampRaw
		///		PersonalAccessItem.TimeStampRawSpecified
		///		PersonalAccessItem.StartOfDay
		///		PersonalAccessItem.TimeModelNumber
		///
		///	-> SMS Memberships (PersonalAccess.Master.SmsGroup0..31.SmsPassword0..9
		///	-> Map relations
		///	-> Office function relations
		/// </remarks>
		Person = 51,
		#endregion

		#region humanresource data defintions
		/// <summary>
		/// Schedule anlegen, ändern, löschen. 
		/// </summary>
		/// <remarks>
		/// Humanresources->Schedules->schedule (scheduledataset)
		/// </remarks>
		ScheduleDefinitions = 60,
		#endregion

		#region user definitions
		/// <summary>
		/// Runtime user anlegen, ändern, löschen.
		/// </summary>
		/// <remarks>
		/// Administration->User->All users / Administration->User->Groups / Administration->User->Permissions (runtimeuserdataset)
		/// </remarks>
		UserDefinitions = 70,
		#endregion

		#region report defintions

		/// <summary>
		/// Angewandet 
		/// </summary>
		/// <remarks>
		/// Report wird angewandt (Result wird erzeugt)
		/// </remarks>
        ReportEvaluated = 201,


		/// <summary>
		/// Exportiert 
		/// </summary>
		/// <remarks>
		/// Report wird exportiert (nach dem es angewandt worden ist, mit Result genartes Objekt als Samen)
		/// </remarks>
        ReportExported = 202,


		/// <summary>
		/// Printed 
		/// </summary>
		/// <remarks>
		/// Report wird gedruckt (nach dem es angewandt worden ist, mit Result genartes Objekt als Samen)
		/// </remarks>
        ReportPrinted = 203,
		#endregion
	}
}
