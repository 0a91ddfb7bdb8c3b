using System.Drawing;

namespace PIMControls
{
	/// <summary>
	/// Called when the user scrolls
	/// </summary>
	/// <param name="newOffset">Point with the current view offset</param>
	public delegate void ContentScrolledDelegate(Point newOffset);
}
