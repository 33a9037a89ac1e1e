namespace At.Soldera.Sms2.Shared.DynamicObjects.Auditing
{
	using System;

	/// <summary>
	/// Datentypen der Werte in Audit Trail Einträgen.
	/// </summary>
	public enum EnumAuditDataTypes
	{
		String = 0,
		Integer = 1,

		/// <summary>
		/// Date and time kinds start at 11, which leaves 2 to 10 unassigned.
		/// </summary>
		Date = 11,
		DateTime = 12,
		Time = 13,

		PersonAttributeEnumeration = 100,
	}
}
