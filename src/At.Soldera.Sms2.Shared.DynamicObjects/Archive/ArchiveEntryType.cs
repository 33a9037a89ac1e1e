/*
 * Byte codes for archive entry kinds: messages and comments 1–5, action 11, database changes
 * 21–23, logbook comment 41.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Archive
{
	using System;

	public enum ArchiveEntryType : byte
	{
		Unknown = 0,
		Uplink = 1,
		Downlink = 2,
		MetaStatusUpdate = 3,
		UserComment = 4,
		ConfigMinutes = 5,

		Action = 11,

		DbChange = 21,
		DbObjectAdded = 22,
		DbObjectRemoved = 23,

		LogbookComment = 41,
	}
}
