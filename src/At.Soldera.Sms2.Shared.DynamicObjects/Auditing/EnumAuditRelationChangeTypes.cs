namespace At.Soldera.Sms2.Shared.DynamicObjects.Auditing
{
	/// <summary>
	/// Art der Änderung einer Beziehung in Audit Trail Einträgen.
	/// </summary>
	public enum EnumAuditRelationChangeTypes
	{
		/// <summary>
		/// Zero is the default of an unset field, so it stands for undefined.
		/// </summary>
		Undefined = 0,
		Added = 1,
		Changed = 2,
		Removed = 3,
	}
}
