using System;
using System.Collections.Generic;
namespace Itenso.TimePeriod {
	// ------------------------------------------------------------------------
	public interface ITimePeriodChain : ITimePeriodContainer, IList< ITimePeriod >
	{

		// ----------------------------------------------------------------------
		new DateTime Start { get; set; }

		// ----------------------------------------------------------------------
		new DateTime End { get; set; }
		
		// ----------------------------------------------------------------------
		ITimePeriod First { get; }
		
		// ----------------------------------------------------------------------
		ITimePeriod Last { get; }
		
	} // interface ITimePeriodChain

} // namespace Itenso.TimePeriod
