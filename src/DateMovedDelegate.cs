using System;

namespace PIMControls
{
	/// <summary>
	/// Called when a calendar date has been moved
	/// </summary>
	/// <param name="dateId">AppointmentID</param>
	/// <param name="userId">UserID from which calendar the appointment has been moved</param>
	/// <param name="start">Start datetime of the appointment</param>
	/// <param name="end">End datetime of the appointment</param>
	public delegate void DateMovedDelegate(string dateId, string userId, DateTime start, DateTime end);
}
