using System.Windows.Forms;

namespace PIMControls
{
	/// <summary>
	/// Called when a appointment of the calendar has been right clicked
	/// </summary>
	public delegate void AppointmentRightClickedDelegate(string id, string userId, object sender, MouseEventArgs e);
}
