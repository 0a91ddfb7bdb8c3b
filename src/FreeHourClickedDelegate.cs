using System;
using System.Collections;

namespace PIMControls
{
	/// <summary>
	/// Called when someone clicked on a free time in the internal calendar
	/// </summary>
	/// <param name="start">point of time from which the timeframe should start</param>
	/// <param name="neededHours">timeinterval which was selected that should be find</param>
	/// <param name="involvedUsers">invovled user(s)</param>
	public delegate void FreeHourClickedDelegate(DateTime start, int neededHours, ArrayList involvedUsers);
}
