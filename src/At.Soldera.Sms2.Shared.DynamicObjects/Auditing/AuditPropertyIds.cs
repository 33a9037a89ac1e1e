namespace At.Soldera.Sms2.Shared.DynamicObjects.Auditing
{
	/// <summary>
	/// Voll qualifizierte Property-Bezeichner für die detaillierte Audit Tabelle.
	/// PID == PropertyIdentifier
	/// </summary>
	public static class AuditPropertyIds
	{
		#region location defintions
		/// <summary>
		/// Identifiers are "PID::", then the group name and a dot for nested groups, then the
		/// property name, e.g. "PID::CardCommon.PinCode". This location identifier has no group
		/// segment. Each string has to stay unique, since the value, not the constant name,
		/// identifies the property.
		/// </summary>
		public const string PropIdLocationText = "PID::LocationText";
		#endregion

		#region card definitions

		/// <summary>
		/// Card-only properties. Properties shared by cards and card profiles are in CardCommon,
		/// and profile-only ones are in CardProfile, so each string carries its class name, e.g.
		/// "PID::Card.CardProfileId". These are const fields, so their text is copied into every
		/// assembly that uses them at compile time. A changed value only takes effect in those
		/// assemblies after they are rebuilt, and values written earlier under the old text will
		/// not match the new one.
		/// </summary>
		public static class Card
		{
			/// <summary>
			/// An array of items, in the given order
			/// </summary> 
			public const string CardProfileId = "PID::Card.CardProfileId";
		}

		/// <summary>
		/// Common fields of card profiles and cards, which are inherited by cards profiles to cards at creating.
		/// </summary>
		public static class CardCommon
		{
			#region static fields
			/// <summary>
			/// An integer scalar.
			/// </summary>
			public const string EscortLevelId = "PID::CardCommon.EscortLevelId";

			/// <summary>
			/// A string
			/// </summary>
			public const string BookingSecurityLevelId = "PID::CardCommon.BookingSecurityLevelId";

			/// <summary>
			/// A bool scalar.
			/// </summary>
			public const string HasCheckedInput = "PID::CardCommon.HasCheckedInput";


			/// <summary>
			/// A string scalar.
			/// </summary>
			public const string OfflinePegasysTimeModel = "PID::CardCommon.OfflinePegasysTimeModel";

			/// <summary>
			/// A bool scalar.
			/// </summary>
			public const string OfflineHasAccessOnCardPrep = "PID::CardCommon.OfflineHasAccessOnCardPrep";

			/// <summary>
			/// A bool scalar.
			/// </summary>
			public const string OfflineHasOfficeFunction = "PID::CardCommon.OfflineHasOfficeFunction";

			/// <summary>
			/// A string scalar.
			/// </summary>
			public const string PinCode = "PID::CardCommon.PinCode";

			/// <summary>
			/// A date-time scalar.
			/// Used for cards only, though effectively copied from profiles to cards by the ui when both are editing.
			/// No inheritance in the common sense.
			/// </summary>
			public const string ValidFrom = "PID::CardCommon.ValidFrom";

			/// <summary>
			/// A date-time scalar.
			/// Used for cards only, though effectively copied from profiles to cards by the ui when both are editing.
			/// No inheritance in the common sense.
			/// </summary>
			public const string ValidTo = "PID::CardCommon.ValidTo";

			/// <summary>
			/// An array of items, in the given order.
			/// Used for cards only.
			/// </summary>
			public const string PegasysTimeModels = "PID::CardCommon.PegasysTimeModels";

			/// <summary>
			/// An array of items, in the given order.
			/// Used for cards only.
			/// </summary>
			public const string Schedules = "PID::CardCommon.Schedules";
			#endregion
		}

		/// <summary>
		/// Card profiles data set
		/// </summary>
		/// <remarks>Common card and card profile properties are in CardCommon class.</remarks>
		public static class CardProfile
		{
			#region static fields
			/// <summary>
			/// An integer scalar.
			/// </summary>
			public const string AccessRemovingReaderAction = "PID::CardProfile.AccessRemovingReaderAction";

			/// <summary>
			/// An integer scalar.
			/// </summary>
			public const string RetractionReaderAction = "PID::CardProfile.RetractionReaderAction";

			/// <summary>
			/// A bool scalar.
			/// </summary>
			public const string CardNeedsNoPerson = "PID::CardProfile.CardNeedsNoPerson";

			/// <summary>
			/// A int scalar.
			/// </summary>
			public const string CardNotUsedNotifyDays = "PID::CardProfile.CardNotUsedNotifyDays";

			/// <summary>
			/// A int scalar.
			/// </summary>
			public const string CardNotUsedDeactivateDays = "PID::CardProfile.CardNotUsedDeactivateDays";

			/// <summary>
			/// A bool scalar.
			/// </summary>
			public const string DeassignRemovesAssignments = "PID::CardProfile.DeassignRemovesAssignments";

			/// <summary>
			/// A int scalar.
			/// </summary>
			public const string CardDuressDeactivateTimeout = "PID::CardProfile.CardDuressDeactivateTimeout";

			/// <summary>
			/// A bool scalar.
			/// </summary>
			public const string RemoveExpiredAssignments = "PID::CardProfile.RemoveExpiredAssignments";

			/// <summary>
			/// A int scalar.
			/// </summary>
			public const string RelativeValidity = "PID::CardProfile.RelativeValidity";

			/// <summary>
			/// A string scalar.
			/// </summary>
			public const string RelativeValidityUnit = "PID::CardProfile.RelativeValidityUnit";

			/// <summary>
			/// A int scalar.
			/// </summary>
			public const string RelativeReplacementValidity = "PID::CardProfile.RelativeReplacementValidity";

			/// <summary>
			/// A string scalar.
			/// </summary>
			public const string RelativeReplacementValidityUnit = "PID::CardProfile.RelativeReplacementValidityUnit";

			/// <summary>
			/// A int scalar.
			/// </summary>
			public const string CardPackageRangeFrom = "PID::CardProfile.CardPackageRangeFrom";

			/// <summary>
			/// A string scalar.
			/// </summary>
			public const string CardPackagePrefix = "PID::CardProfile.CardPackagePrefix";

			/// <summary>
			/// A string scalar.
			/// </summary>
			public const string CardPackagePostfix = "PID::CardProfile.CardPackagePostfix";

			/// <summary>
			/// A integer scalar.
			/// </summary>
			public const string CardExpiresNotificationDays = "PID::CardProfile.CardExpiresNotificationDays";

			/// <summary>
			/// A string scalar.
			/// </summary>
			public const string CardExpiresNotificationTime = "PID::CardProfile.CardExpiresNotificationTime";
			#endregion
		}
		#endregion
	}
}
