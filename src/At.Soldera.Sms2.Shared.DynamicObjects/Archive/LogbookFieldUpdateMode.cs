/*
 * Byte-sized choice of keeping, appending to or replacing a logbook field.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Archive
{
	public enum LogbookFieldUpdateMode : byte
	{
		Keep,
		Append,
		Replace,
	}
}
