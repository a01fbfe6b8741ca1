/*
 * Declares two duration format choices, Compact and Detailed, for callers.
 */
namespace Itenso.TimePeriod {
	// ------------------------------------------------------------------------
	public enum DurationFormatType
	{
		Compact,
		Detailed
	} // enum DurationFormatType

} // namespace Itenso.TimePeriod
