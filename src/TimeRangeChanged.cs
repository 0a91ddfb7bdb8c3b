using System;

namespace PIMControls
{
	/// <summary>
	/// Called on a selection change of the timebar
	/// </summary>
	/// <param name="firstSelected">first selected time</param>
	/// <param name="lastSelected">last selected time</param>
	public delegate void TimeRangeChanged(DateTime firstSelected, DateTime lastSelected);
}
