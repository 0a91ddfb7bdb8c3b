/*
 * Builds a demonstration window around the calendar. The first command-line argument, if there is
 * one, picks the view type. The calendar and a date picker both cover the current Monday-to-Sunday
 * week. A few sample appointments, a holiday and three tasks are added, and each callback the
 * calendar offers prints what it receives to the console. Range changes in the picker are routed
 * to the calendar's SetDisplay, which is also called once when the form is first shown.
 * Application.Run then keeps the window open until it is closed.
 */
using System;
using System.Collections;
using System.Drawing;
using CultureInfo = System.Globalization.CultureInfo;
using System.Resources;
using System.Windows.Forms;
using PIMControls;

namespace Example
{
	/// <summary>
	/// Plays the host's part: a form with a date picker and a calendar of this week with a few
	/// sample entries, writing what the calendar reports to the console.
	/// </summary>
	public class Example
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment, and the calendar's OLE drag and drop
		/// depends on it as well.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			// The name is matched ignoring case, so "quick" selects ViewTypes.QUICK. A name that
			// is not a member makes Enum.Parse throw before any window exists.
			ViewTypes viewType = args.Length > 0 ? (ViewTypes)Enum.Parse(typeof(ViewTypes), args[0], true) : ViewTypes.DETAILED;
			// The base name is looked up in the assembly that contains Calendar, so the example
			// finds the control library's strings without shipping its own.
			ResourceManager rm = new ResourceManager("PIMControls.Strings", typeof(Calendar).Assembly);
			CultureInfo culture = CultureInfo.CurrentCulture;
			// DayOfWeek counts from Sunday as 0, and adding 6 modulo 7 turns it into days since
			// Monday. For a Wednesday (3) that gives 9 % 7 = 2, so the code steps back two days.
			// For a Sunday (0) it gives 6, so the code goes back to the Monday before it.
			DateTime monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));

			Form form = new Form();
			form.Text = "PIMControls example";
			form.Size = new Size(1000, 700);

			// The displayed range runs from monday to monday plus 6, which is the same seven days
			// the picker selects below.
			Calendar calendar = new Calendar("ann", "Ann's calendar", rm, culture, viewType, monday, monday.AddDays(6), true, true, true);
			// The quick view sets its own height, so it is docked to the top instead of filling.
			calendar.Dock = viewType == ViewTypes.QUICK ? DockStyle.Top : DockStyle.Fill;
			DatePicker picker = new DatePicker();
			picker.Dock = DockStyle.Left;
			picker.HeaderFontColor = Color.White;
			picker.GradientColorTop = Color.SteelBlue;
			picker.GradientColorBottom = Color.Navy;
			picker.SelectionBackColor = Color.LightSkyBlue;
			picker.SetSelectedRange(monday, monday.AddDays(6));
			// Docking is laid out from the back of the z-order. The picker is added last, so it
			// claims the left edge first and the calendar fills or tops the remaining area.
			form.Controls.Add(calendar);
			form.Controls.Add(picker);

			// This call and the next overlap from 10:00 to 10:30, so the two blocks share Monday's
			// column side by side.
			calendar.AddDate("1", "ann", "Team meeting", "Weekly team meeting", Fitmaps(Color.SteelBlue), Color.SteelBlue, monday.AddHours(9), monday.AddHours(10.5), false, true, false, false);
			calendar.AddDate("2", "ann", "Call with Bob", "Phone call", Fitmaps(Color.Orange), Color.Orange, monday.AddHours(10), monday.AddHours(11), false, true, false, false);
			// Start and end are the same midnight, which makes this an all-day entry that belongs
			// in Wednesday's strip rather than a timed block.
			calendar.AddDate("3", "ann", "Company outing", "The whole day", Fitmaps(Color.SeaGreen), Color.SeaGreen, monday.AddDays(2), monday.AddDays(2), true, true, false, false);
			// Runs from Tuesday 12:00 to Thursday 15:00, so it touches three days and gets a block
			// on each of them.
			calendar.AddDate("4", "ann", "Trade fair", "From Tuesday noon to Thursday", Fitmaps(Color.Purple), Color.Purple, monday.AddDays(1).AddHours(12), monday.AddDays(3).AddHours(15), false, true, false, false);
			calendar.AddDate("5", "ann", "Review of the quarterly figures with the whole finance department", "Long subject", Fitmaps(Color.Firebrick), Color.Firebrick, monday.AddDays(4).AddHours(14), monday.AddDays(4).AddHours(15), false, true, false, false);
			// Monday plus 5 is Saturday of the shown week.
			calendar.AddHoliday(monday.AddDays(5), "Holiday");
			// With the first flag set, the task lands under the near-deadline header. With the
			// second flag set, as on the third task below, it lands under the done header, which
			// is how the tests order tasks created with the same flags.
			calendar.AddTodo(true, false, "t1", "Send the offer", "Due soon", Fitmaps(Color.Red), Color.Red, monday.AddDays(1), 1, true, false);
			calendar.AddTodo(false, false, "t2", "Book the hotel", "Some time", Fitmaps(Color.Gold), Color.Gold, monday.AddDays(4), 2, true, false);
			calendar.AddTodo(false, true, "t3", "Write the minutes", "Done", Fitmaps(Color.Gray), Color.Gray, monday, 3, true, false);

			// The method group must match the picker's TimeRangeChanged delegate. A new picker
			// selection therefore redisplays the calendar for that range.
			picker.TimeRangeChanged = new TimeRangeChanged(calendar.SetDisplay);
			// Each callback is a delegate field assigned with =, so it holds exactly one handler
			// and replaces any handler set earlier.
			calendar.AppointmentDoubleClicked = delegate(string id, string userId) { Console.WriteLine("AppointmentDoubleClicked " + id + " " + userId); };
			calendar.AppointmentRightClicked = delegate(string id, string userId, object sender, MouseEventArgs e) { Console.WriteLine("AppointmentRightClicked " + id + " " + userId); };
			calendar.TaskDoubleClicked = delegate(string id, string userId) { Console.WriteLine("TaskDoubleClicked " + id + " " + userId); };
			calendar.TaskRightClicked = delegate(string id, string userId, object sender, MouseEventArgs e) { Console.WriteLine("TaskRightClicked " + id + " " + userId); };
			calendar.TimelessContainerDoubleClicked = delegate(DateTime day, string userId, TimelessEntry te) { Console.WriteLine("TimelessContainerDoubleClicked " + day.ToShortDateString() + " " + te); };
			calendar.TimelessContainerRightClicked = delegate(DateTime day, string userId, TimelessEntry te, object sender, MouseEventArgs e) { Console.WriteLine("TimelessContainerRightClicked " + day.ToShortDateString() + " " + te); };
			calendar.DateResized = delegate(string id, string userId, DateTime start, DateTime end) { Console.WriteLine("DateResized " + id + " " + start + " - " + end); };
			calendar.CalendarDoubleClicked = delegate(DateTime hitDate, string userId, bool onHeader) { Console.WriteLine("CalendarDoubleClicked " + hitDate + " " + onHeader); };
			calendar.HeaderClicked = delegate(string userId, HeaderClickLocation location) { Console.WriteLine("HeaderClicked " + location); };
			calendar.DateMoved = delegate(string id, string userId, DateTime start, DateTime end)
			{
				Console.WriteLine("DateMoved " + id + " " + start + " - " + end);
				// A recurrence question is asked after every move, and the answer is printed next
				// to the move.
				Console.WriteLine("AskAffectAllRecurrings " + new UserDialogs(rm, culture).AskAffectAllRecurrings());
			};

			// The entries added above become visible through this parameterless SetDisplay call.
			// Running it on Shown lays the calendar out once docking has given it its final size.
			form.Shown += delegate { calendar.SetDisplay(); };
			// Blocks here and runs the message loop until the form closes.
			Application.Run(form);
		}

		/// <summary>
		/// Four square bitmaps of 16, 24, 32 and 48 pixels in one colour, as CalendarDate requires.
		/// </summary>
		static ArrayList Fitmaps(Color color)
		{
			// The sizes are ascending: 16, 24, 32 and 48.
			ArrayList fitmaps = new ArrayList();
			foreach (int size in new int[] { 16, 24, 32, 48 })
			{
				// A new Bitmap starts fully transparent, so only the drawn circle shows.
				Bitmap bitmap = new Bitmap(size, size);
				Graphics g = Graphics.FromImage(bitmap);
				// The 2-pixel inset on every side leaves a circle of size minus 4. For the
				// 16-pixel bitmap that is a 12-pixel circle drawn at (2,2).
				g.FillEllipse(new SolidBrush(color), 2, 2, size - 4, size - 4);
				fitmaps.Add(bitmap);
			}
			return fitmaps;
		}
	}
}
