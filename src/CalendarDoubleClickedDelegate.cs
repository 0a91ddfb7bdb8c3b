using System;

namespace PIMControls
{
	/// <summary>
	/// Signals that the a empty spot in the internal calendar has been double clicked
	/// </summary>
	/// <param name="hitDate">DateTime where the user double clicked</param>
	/// <param name="userId">string with the UserID where the user has clicked</param>
	/// <param name="clickOnHeader">bool value which tells if the user clicked on the header</param>
	public delegate void CalendarDoubleClickedDelegate(DateTime hitDate, string userId, bool clickOnHeader);
}
