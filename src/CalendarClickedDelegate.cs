namespace PIMControls
{
	/// <summary>
	/// Called when the internal calendar has been clicked
	/// </summary>
	/// <param name="hasScrollBar">Indicates if the has internal calendar has a scrollbar</param>
	public delegate void CalendarClickedDelegate(bool hasScrollBar);
}
