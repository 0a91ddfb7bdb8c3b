using System.Windows.Forms;

namespace PIMControls
{
	/// <summary>
	/// Called when someone right clicked a task within the calendar
	/// </summary>
	/// <param name="id">TaskID</param>
	/// <param name="userId">UserID which calendar has been clicked</param>
	public delegate void TaskRightClickedDelegate(string id, string userId, object sender, MouseEventArgs e);
}
