using System;

namespace PIMControls
{
	/// <summary>
	/// Called when a calendar date has been resized
	/// </summary>
	/// <param name="dateId">AppointmentID</param>
	/// <param name="userId">UserID from which calendar where the date has been resized</param>
	/// <param name="start">Start datetime of the new appointment resize</param>
	/// <param name="end">End datetime of the new appointment resize</param>
	public delegate void DateResizedDelegate(string dateId, string userId, DateTime start, DateTime end);
}
