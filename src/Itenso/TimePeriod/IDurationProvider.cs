using System;
namespace Itenso.TimePeriod {

	// ------------------------------------------------------------------------
	public interface IDurationProvider
	{

		// ----------------------------------------------------------------------
		TimeSpan GetDuration( DateTime start, DateTime end );

	} // interface IDurationProvider

} // namespace Itenso.TimePeriod
