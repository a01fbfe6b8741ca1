using System.Collections;
using System.Collections.Generic;
namespace Itenso.TimePeriod {
	// ------------------------------------------------------------------------
	public interface ICalendarPeriodCollectorFilter : ICalendarVisitorFilter
	{

		// ----------------------------------------------------------------------
		IList< MonthRange > CollectingMonths { get; }

		// ----------------------------------------------------------------------
		IList< DayRange > CollectingDays { get; }

		// ----------------------------------------------------------------------
		IList< HourRange > CollectingHours { get; }

	} // interface ICalendarPeriodCollectorFilter

} // namespace Itenso.TimePeriod
