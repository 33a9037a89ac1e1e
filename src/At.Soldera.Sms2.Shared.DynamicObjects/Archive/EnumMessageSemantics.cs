/*
 * Classifies what a message means: booking outcomes, including escort variants, and reader and
 * door messages in 1–7, then card lifecycle events in 11–18.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Archive
{
	public enum EnumMessageSemantics
	{
		Undefined = 0,
		ValidBooking = 1,
		ValidEscortBooking = 2,
		InvalidBooking = 3,
		InvalidEscortBooking = 4,
		OtherBooking = 5,
		KeyreaderMessage = 6,
		DoorMessage = 7,

		CardAssignment = 11,
		CardDeassignment = 12,
		CardActivationDepricated = 13,
		CardDeactivation = 14,
		CardLoss = 15,
		CardObsolescence = 16,
		CardReplacement = 17,
		CardOther = 18,
	}
}
