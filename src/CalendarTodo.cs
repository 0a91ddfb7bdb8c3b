using System;
using System.Collections;
using System.Drawing;

namespace PIMControls
{
	/// <summary>
	/// Represents an abstract model for a task. It is an all day date whose start and end are
	/// both the task's deadline.
	/// </summary>
	public class CalendarTodo : CalendarDate
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="subject">Task subject</param>
		/// <param name="infoText">Tooltip for the task</param>
		/// <param name="fitmaps">must contain bitmaps in four different sizes (according to: GetFittingBitmap(int maxHeight)</param>
		/// <param name="color">color of the bullet when there is no bitmap</param>
		/// <param name="todoUntil">deadline of the task</param>
		/// <param name="priority">priority, which the task list does not show</param>
		/// <param name="done">whether the task is done; the calendar keeps done tasks in a list of their own</param>
		public CalendarTodo(string id, string subject, string infoText, ArrayList fitmaps, Color color,
			DateTime todoUntil, int priority, bool done, bool writeAccess)
			: base(id, null, subject, infoText, fitmaps, color, todoUntil, todoUntil, true, writeAccess, false)
		{
		}
	}
}
