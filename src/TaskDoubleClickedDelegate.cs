namespace PIMControls
{
	/// <summary>
	/// Called when someone has double clicked a task within the calendar
	/// </summary>
	/// <param name="id">TaskID</param>
	/// <param name="userId">UserID which calendar has been clicked</param>
	public delegate void TaskDoubleClickedDelegate(string id, string userId);
}
