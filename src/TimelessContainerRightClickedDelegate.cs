using System;
using System.Windows.Forms;

namespace PIMControls
{
	/// <summary>
	/// Called when a entry within the timeless container of the internal calendar has been right clicked
	/// </summary>
	/// <param name="day">DateTime on which day this container is</param>
	/// <param name="userId">UserID which calendar container</param>
	/// <param name="te">TimelessEntry which has been clicked</param>
	public delegate void TimelessContainerRightClickedDelegate(DateTime day, string userId, TimelessEntry te, object sender, MouseEventArgs e);
}
