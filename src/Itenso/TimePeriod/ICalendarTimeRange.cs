namespace Itenso.TimePeriod {
	// ------------------------------------------------------------------------
	/// <summary>
	/// Describes a timer period range based on a calendar.
	/// </summary>
	public interface ICalendarTimeRange : ITimeRange
	{

		// ----------------------------------------------------------------------
		ITimeCalendar Calendar { get; }

	} // interface ICalendarTimeRange

} // namespace Itenso.TimePeriod
