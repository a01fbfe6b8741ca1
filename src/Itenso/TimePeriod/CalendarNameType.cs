/*
 * Declares two calendar name choices, Full and Abbreviated, for callers.
 */
namespace Itenso.TimePeriod
{
	// ------------------------------------------------------------------------
	public enum CalendarNameType
	{
		Full,
		Abbreviated
	} // enum CalendarNameType

} // namespace Itenso.TimePeriod
