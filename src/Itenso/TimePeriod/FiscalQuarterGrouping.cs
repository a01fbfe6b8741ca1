/*
 * Declares three quarter groupings: FourFourFiveWeeks, FourFiveFourWeeks and FiveFourFourWeeks.
 */
namespace Itenso.TimePeriod
{
	// ------------------------------------------------------------------------
	public enum FiscalQuarterGrouping
	{
		FourFourFiveWeeks,
		FourFiveFourWeeks,
		FiveFourFourWeeks
	} // enum FiscalQuarterGrouping

} // namespace Itenso.TimePeriod
