namespace PIMControls
{
	/// <summary>
	/// Called when a appointment of the calendar has been clicked
	/// </summary>
	/// <param name="id">AppointmentID</param>
	/// <param name="userId">UserID which is the source of this appointment</param>
	public delegate void AppointmentDoubleClickedDelegate(string id, string userId);
}
