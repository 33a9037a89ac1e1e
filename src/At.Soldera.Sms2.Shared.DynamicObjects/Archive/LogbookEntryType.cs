/*
 * Byte codes for logbook entry kinds: uplink, downlink, their comments and free comments in 1–5,
 * with 7–16 held as Future values.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Archive
{
	public enum LogbookEntryType : byte
	{
		Unknown = 0,
		TrvbUplink = 1,
		TrvbDownlink = 2,
		TrvbUplinkComment = 3,
		TrvbDownlinkComment = 4,
		TrvbFreeComment = 5,
		Future07 = 7,
		Future08 = 8,
		Future09 = 9,
		Future10 = 10,
		Future11 = 11,
		Future12 = 12,
		Future13 = 13,
		Future14 = 14,
		Future15 = 15,
		Future16 = 16,
	}
}
