namespace PIMControls
{
	/// <summary>
	/// Called when the calendar was resized
	/// </summary>
	/// <param name="calendar">the affected calendar</param>
	public delegate void ContentSizeChangedDelegate(Calendar calendar);
}
