using System;
namespace Itenso.TimePeriod {

	// ------------------------------------------------------------------------
	public interface IClock
	{

		// ----------------------------------------------------------------------
		DateTime Now { get; }

	} // interface IClock

} // namespace Itenso.TimePeriod
