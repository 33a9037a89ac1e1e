/*
 * Numbers the kinds of diagnostic parameter values: single scalars below 100, arrays from 101, a
 * string list at 150, filter strings from 1000, filter parameter sets from 10000 and a dictionary
 * at 100000.
 */
namespace At.Soldera.Sms2.Shared.DynamicObjects.Diagnostic
{
	using System;

	/// <summary>
	/// Type of diagnostic data
	/// </summary>
	[Flags]
	public enum DiagnosticParameterTyp
	{
		Void = 0,
		Integer = 1,
		String = 2,
		Float = 3,
		Double = 4,
		SmsObjectId = 5,
		Long = 6,

		IntegerArray = 101,
		StringArray = 102,
		FloatArray = 103,
		DoubleArray = 104,
		SmsObjectIdArray = 105,
		TransferableSmsStateArray = 106,

		ListOfStrings = 150,

		SmsObjectFilterString = 1000,
		MessageCodeFilterString = 1001,

		SmsObjectFilterParams = 10000,
		MessageCodeFilterParams = 10001,

		DictonarySmsObjectIdAndListOfString = 100000,
	}
}
