/*
 * Declares three fiscal year alignments; None is the default, value zero.
 */
namespace Itenso.TimePeriod {
	// ------------------------------------------------------------------------
	public enum FiscalYearAlignment
	{
		None,
		LastDay,
		NearestDay
	} // enum FiscalYearAlignment

} // namespace Itenso.TimePeriod
