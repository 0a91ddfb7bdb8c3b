namespace PIMControls
{
	/// <summary>
	/// NONE marks a click outside the left, center and right buttons; handlers should expect it.
	/// </summary>
	public enum HeaderClickLocation {LEFT, CENTER, RIGHT, NONE};

	/// <summary>
	/// Called when someone clicked on a calendar header
	/// </summary>
	/// <param name="calendarUserId">UserID which calendar has been clicked</param>
	/// <param name="location">HeaderClickLocation which clickable button has been clicked</param>
	public delegate void HeaderClickedDelegate(string calendarUserId, HeaderClickLocation location);
}
