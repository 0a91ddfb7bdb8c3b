using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PIMControls.Tests
{
	public class CalendarTests
	{
		static List<DayView> Days(Calendar calendar)
		{
			return Ui.All<DayView>(calendar);
		}

		static DayView Day(Calendar calendar, DateTime day)
		{
			// Single throws when no column or more than one column shows the day. The test
			// therefore fails if the day is missing or duplicated.
			return Days(calendar).Single(d => d.day == day);
		}

		[Fact]
		public void DetailedView_ShowsAColumnADayWithTimeLineHeadersAndAllDayStrips()
		{
			// One screenshot of the time line is kept per culture, so the two can be compared
			// after both calendars are gone.
			Bitmap[] timeLines = new Bitmap[2];
			string[] cultures = { "en-US", "de-DE" };
			for (int i = 0; i < 2; i++)
			{
				Calendar calendar = Ui.NewCalendar(ViewTypes.DETAILED, Ui.Monday, Ui.Monday.AddDays(2), cultures[i]);
				using (Ui.Show(calendar))
				{
					List<DayView> days = Days(calendar);
					Assert.Equal(new[] { Ui.Monday, Ui.Monday.AddDays(1), Ui.Monday.AddDays(2) }, days.Select(d => d.day));
					// 48 lines are 24 hours at two half-hour lines each.
					Assert.All(days, d => Assert.Equal(48 * calendar.DayLineHeight, d.Height));
					// The first column starts right of the time line. With ShowTimeLine off, the
					// test further down expects Left to be 0.
					Assert.True(days[0].Left > 0);
					// Each all-day strip must start at the same x as its day column.
					Assert.Equal(days.Select(d => d.Left), Ui.All<TimelessContainer>(calendar).Select(s => s.Left));
					Assert.Equal(new[] { "Calendar", "Tasks" }, Ui.All<TabPage>(calendar).Select(t => t.Text));

					// Only the hour matters here: the date lies outside the shown days, and the
					// scrolling test expects an offset based on the hour alone. Noon brings the
					// afternoon labels into view for the screenshot.
					calendar.ScrollCalendar(new DateTime(2026, 1, 1, 12, 0, 0));
					Panel dayPanel = (Panel)days[0].Parent;
					timeLines[i] = Ui.Screen(dayPanel);

					Bitmap headers = Ui.Screen(Ui.All<TabPage>(calendar)[0]);
					// A new range rebuilds the columns, so the old DayView must be disposed and
					// the header drawing must change.
					calendar.SetDisplay(Ui.Monday.AddDays(7), Ui.Monday.AddDays(9));
					Assert.True(days[0].IsDisposed);
					Assert.False(Ui.SameImage(headers, Ui.Screen(Ui.All<TabPage>(calendar)[0])));
					Assert.Equal(Ui.Monday.AddDays(7), Days(calendar)[0].day);
					// Setting End alone narrows the range to Monday plus 7 through Monday plus 8,
					// which is two columns.
					calendar.End = Ui.Monday.AddDays(8);
					Assert.Equal(2, Days(calendar).Count);
				}
			}
			// 12-hour labels for en-US, 24-hour ones otherwise: the afternoon hours differ.
			Assert.False(Ui.SameImage(timeLines[0], timeLines[1]));
		}

		[Fact]
		public void Appointments_AreShownAtTheirTimesInTheAllDayStripAndOnEveryDayTheyTouch()
		{
			Calendar calendar = Ui.NewCalendar(ViewTypes.DETAILED, Ui.Monday, Ui.Monday.AddDays(2));
			using (Ui.Show(calendar))
			{
				int line = calendar.DayLineHeight;
				Ui.AddDate(calendar, "a", Ui.Monday.AddHours(9), Ui.Monday.AddHours(10));
				Ui.AddDate(calendar, "b", Ui.Monday.AddHours(9.5), Ui.Monday.AddHours(10.5));
				// a runs 9:00 to 10:00 and b runs 9:30 to 10:30, so they overlap and b is placed
				// directly right of a.
				Assert.Equal(Ui.Block(calendar, "a").Right, Ui.Block(calendar, "b").Left);
				Ui.AddDate(calendar, "all", Ui.Monday.AddDays(1), Ui.Monday.AddDays(1), true);
				// From Monday 20:00 to Wednesday 08:00 touches all three shown days, which gives
				// the three "multi" blocks checked below.
				Ui.AddDate(calendar, "multi", Ui.Monday.AddHours(20), Ui.Monday.AddDays(2).AddHours(8));
				calendar.UpdateAll();

				DateView a = Ui.Block(calendar, "a"), b = Ui.Block(calendar, "b");
				// 9:00 is 9 × 2 = 18 lines from the top, and one hour is 2 lines high.
				Assert.Equal(new Rectangle(a.Left, 18 * line, a.Width, 2 * line), a.Bounds);
				Assert.Equal(a.Right, b.Left);
				Assert.Equal(3, Ui.All<DateView>(calendar).Count(dv => dv.Id == "multi"));
				// Index 1 is Tuesday's strip, where the all-day entry for Monday plus 1 belongs.
				TimelessContainer tuesday = Ui.All<TimelessContainer>(calendar)[1];
				Assert.Equal("all", ((TimelessEntry)tuesday.Items[0]).Id);

				calendar.ChangeDate("a", "Lunch", Ui.Monday.AddHours(12), Ui.Monday.AddHours(13));
				DateView lunch = Ui.Block(calendar, "a");
				// 12:00 is 12 × 2 = 24 lines down.
				Assert.Equal(24 * line, lunch.Top);
				calendar.RemoveDate("b");
				Assert.DoesNotContain(Ui.All<DateView>(calendar), dv => dv.Id == "b");
				// Removing b rebuilds the blocks, so even the block of the unrelated entry a is
				// replaced and disposed.
				Assert.True(lunch.IsDisposed);
				calendar.RemoveDate("multi");
				Assert.DoesNotContain(Ui.All<DateView>(calendar), dv => dv.Id == "multi");
				calendar.RemoveAllDates();
				// The test expects the blocks and the strip items to be gone only after UpdateView
				// has run.
				calendar.UpdateView();
				Assert.Empty(Ui.All<DateView>(calendar));
				Assert.Empty(tuesday.Items);
			}
		}

		static IEnumerable<string> TaskList(Calendar calendar)
		{
			// The last section header sits in the task panel, so its parent is that panel. This
			// needs at least one header to exist.
			Panel todoPanel = (Panel)Ui.All<InPanelHeaderView>(calendar).Last().Parent;
			// Sorting by Top yields headers and rows in their on-screen order. Headers contribute
			// their text and rows contribute their task id.
			return todoPanel.Controls.Cast<Control>().OrderBy(c => c.Top).Select(c => c is TodoView ? ((TodoView)c).todo.Id : c.Text);
		}

		static void AddTasks(Calendar calendar)
		{
			// The flag pairs are (true, false) for near deadline, (false, false) for open and
			// (false, true) for done. The done task is due on the same Monday as the urgent one.
			calendar.AddTodo(true, false, "urgent", "Send offer", "Info urgent", Ui.Fitmaps(Color.Red), Color.Red, Ui.Monday, 1, true, false);
			calendar.AddTodo(false, false, "normal", "Book hotel", "Info normal", Ui.Fitmaps(Color.Gold), Color.Gold, Ui.Monday.AddDays(3), 2, true, false);
			calendar.AddTodo(false, true, "done", "Minutes", "Info done", Ui.Fitmaps(Color.Gray), Color.Gray, Ui.Monday, 3, true, true);
		}

		[Fact]
		public void Tasks_StandUnderTheirHeadersOnTheTasksTabAndUnderTheQuickViewsAppointments()
		{
			Calendar calendar = Ui.NewCalendar(ViewTypes.DETAILED, Ui.Monday, Ui.Monday.AddDays(2));
			using (Ui.Show(calendar))
			{
				AddTasks(calendar);
				calendar.BringTodoTabToFront();
				// Pump lets the tab switch and layout finish before the task list is read.
				Ui.Pump();
				Assert.Equal(new[] { "Near deadline", "urgent", "Open", "normal", "Done", "done" }, TaskList(calendar));
				// In the detailed view the calendar's first child is the TabControl holding the
				// two tabs.
				Assert.Equal("Tasks", ((TabControl)calendar.Controls[0]).SelectedTab.Text);
				calendar.BringCalendarTabToFront();
				Assert.Equal("Calendar", ((TabControl)calendar.Controls[0]).SelectedTab.Text);

				calendar.RemoveAllTodos();
				// The task rows disappear only after SetDisplay.
				calendar.SetDisplay();
				Assert.Empty(Ui.All<TodoView>(calendar));
			}

			Calendar quick = Ui.NewCalendar(ViewTypes.QUICK, Ui.Monday, Ui.Monday.AddDays(2));
			using (Ui.Show(quick, DockStyle.Top))
			{
				Ui.AddDate(quick, "a", Ui.Monday.AddHours(9), Ui.Monday.AddHours(10));
				AddTasks(quick);
				quick.SetDisplay();
				// The quick view lists open tasks under a single "Tasks" header, and the done task
				// is left out.
				Assert.Equal(new[] { "Tasks", "urgent", "normal" }, TaskList(quick));
				Panel todoPanel = (Panel)Ui.All<TodoView>(quick)[0].Parent;
				// The task panel starts exactly where the panel of appointments ends.
				Assert.Equal(Days(quick)[0].Parent.Bottom, todoPanel.Top);
				Assert.Equal(Days(quick)[0].Parent.Width, Ui.All<TodoView>(quick)[0].Width);
			}
		}

		[Fact]
		public void Holidays_AreDrawnInTheirColumnUntilRemoved()
		{
			Calendar calendar = Ui.NewCalendar(ViewTypes.DETAILED, Ui.Monday, Ui.Monday.AddDays(2));
			using (Ui.Show(calendar))
			{
				Bitmap plain = Ui.Screen(Days(calendar)[1]);
				calendar.AddHoliday(Ui.Monday.AddDays(1), "Feast");
				calendar.SetDisplay();
				Assert.Equal("Feast", Days(calendar)[1].holidayName);
				Assert.False(Ui.SameImage(plain, Ui.Screen(Days(calendar)[1])));

				calendar.RemoveAllHolidays();
				calendar.SetDisplay();
				Assert.True(Ui.SameImage(plain, Ui.Screen(Days(calendar)[1])));
			}

			Calendar overview = Ui.NewCalendar(ViewTypes.OVERVIEW, Ui.Monday, Ui.Monday.AddDays(6));
			using (Ui.Show(overview))
			{
				overview.AddHoliday(Ui.Monday.AddDays(1), "Feast");
				overview.SetDisplay();
				Assert.Equal("Feast", Day(overview, Ui.Monday.AddDays(1)).holidayName);
			}
		}

		[Fact]
		public void Overview_ShowsWholeWeeksWithTheWeekendSharingAColumnAndMonthsShaded()
		{
			// 25 November 2026 is a Wednesday, so its week starts on Monday 23 November.
			DateTime wednesday = new DateTime(2026, 11, 25);
			Calendar calendar = Ui.NewCalendar(ViewTypes.OVERVIEW, wednesday, wednesday.AddDays(6));
			using (Ui.Show(calendar))
			{
				Ui.AddDate(calendar, "a", wednesday.AddHours(9), wednesday.AddHours(10));
				Ui.AddDate(calendar, "all", wednesday, wednesday, true);
				calendar.UpdateView();

				List<DayView> days = Days(calendar);
				// The range from Wednesday 25 November to Tuesday 1 December is widened to whole
				// weeks: Monday 23 November through Sunday 6 December, 14 days.
				Assert.Equal(new DateTime(2026, 11, 23), days.First().day);
				Assert.Equal(new DateTime(2026, 12, 6), days.Last().day);
				// Seven weekdays fit into six columns because Saturday and Sunday share one.
				Assert.Equal(6, days.Select(d => d.Left).Distinct().Count());
				DayView saturday = Day(calendar, new DateTime(2026, 11, 28)), sunday = Day(calendar, new DateTime(2026, 11, 29));
				Assert.Equal(saturday.Left, sunday.Left);
				// Sunday is stacked directly under Saturday in that shared column.
				Assert.Equal(saturday.Bottom, sunday.Top);

				Assert.Equal(Day(calendar, new DateTime(2026, 11, 26)).BackColor, Day(calendar, new DateTime(2026, 11, 27)).BackColor);
				// 30 November and 1 December fall in different months, so their shading must
				// differ. 26 and 27 November share a month and a colour.
				Assert.NotEqual(Day(calendar, new DateTime(2026, 11, 30)).BackColor, Day(calendar, new DateTime(2026, 12, 1)).BackColor);
				// The all-day entry is listed before the timed one even though it was added
				// second.
				Assert.Equal(new[] { "all", "a" }, Day(calendar, wednesday).dayDates.Cast<DateView>().Select(dv => dv.Id));
			}
		}

		[Fact]
		public void QuickView_ListsOnlyDaysWithAppointmentsAndFitsItsHeight()
		{
			Calendar calendar = Ui.NewCalendar(ViewTypes.QUICK, Ui.Monday, Ui.Monday.AddDays(6));
			int sizeChanges = 0;
			// The handler only counts calls, and at least one call is expected once the quick view
			// sizes itself.
			calendar.ContentSizeChanged = delegate { sizeChanges++; };
			using (Ui.Show(calendar, DockStyle.Top))
			{
				Ui.AddDate(calendar, "a", Ui.Monday.AddHours(9), Ui.Monday.AddHours(10));
				Ui.AddDate(calendar, "b", Ui.Monday.AddDays(2).AddHours(9), Ui.Monday.AddDays(2).AddHours(10));
				AddTasks(calendar);
				calendar.SetDisplay();

				// Of the seven days, only Monday and Wednesday have appointments, so only those
				// two appear.
				Assert.Equal(new[] { Ui.Monday, Ui.Monday.AddDays(2) }, Days(calendar).Select(d => d.day));
				Panel dayPanel = (Panel)Days(calendar)[0].Parent;
				Assert.Equal("Appointments", Ui.All<InPanelHeaderView>(dayPanel)[0].Text);
				Panel todoPanel = (Panel)Ui.All<TodoView>(calendar)[0].Parent;
				// The quick view's height is exactly its two panels stacked, with nothing else
				// around them.
				Assert.Equal(dayPanel.Height + todoPanel.Height, calendar.Height);
				Assert.True(sizeChanges > 0);

				// A changed appointment keeps the days stacked and is listed under its start day only.
				calendar.ChangeDate("b", "Moved", Ui.Monday.AddDays(2).AddHours(11), Ui.Monday.AddDays(3).AddHours(10));
				Assert.Equal(Days(calendar)[0].Bottom, Days(calendar)[1].Top);
				calendar.SetDisplay();
				// b now runs from Wednesday 11:00 to Thursday 10:00, yet no Thursday is added.
				Assert.Equal(new[] { Ui.Monday, Ui.Monday.AddDays(2) }, Days(calendar).Select(d => d.day));

				calendar.MaxHeight = 60;
				calendar.SetDisplay();
				// A MaxHeight of 60 caps the view's height at exactly 60.
				Assert.Equal(60, calendar.Height);

				// Changing the view type through SetDisplay rebuilds the calendar as detailed,
				// with three columns and three strips for Monday to Wednesday.
				calendar.SetDisplay(Ui.Monday, Ui.Monday.AddDays(2), ViewTypes.DETAILED);
				Assert.Equal(3, Days(calendar).Count);
				Assert.Equal(3, Ui.All<TimelessContainer>(calendar).Count);
			}
		}

		[Fact]
		public void Scrolling_MovesTheDaysAndTellsTheHost()
		{
			Calendar calendar = Ui.NewCalendar(ViewTypes.DETAILED, Ui.Monday, Ui.Monday.AddDays(2));
			List<Point> offsets = new List<Point>();
			calendar.ContentScrolled = delegate(Point offset) { offsets.Add(offset); };
			using (Ui.Show(calendar))
			{
				Panel dayPanel = (Panel)Days(calendar)[0].Parent;
				calendar.ScrollCalendar(new DateTime(2026, 1, 1, 6, 0, 0));
				// 48 × line / 24 is 2 × line, times 6 hours gives 12 lines. With a line of 20
				// pixels the expected Y is -240, negative because the content moves up.
				Assert.Equal(-(48 * calendar.DayLineHeight / 24 * 6), calendar.GetScrollPosition().Y);
				calendar.ScrollCalendar(new Point(0, -100));
				Assert.Equal(new Point(0, -100), calendar.GetScrollPosition());

				Ui.Call(dayPanel, "OnScroll", new ScrollEventArgs(ScrollEventType.SmallIncrement, 100));
				Ui.Call(dayPanel, "OnMouseWheel", Ui.Mouse(MouseButtons.None, 5, 5));
				// Only two reports are expected for the four scroll actions: (0,-100) first and
				// the final position last.
				Assert.Equal(new[] { new Point(0, -100), calendar.GetScrollPosition() }, offsets);
			}
		}

		[Theory]
		[InlineData(ViewTypes.DETAILED)]
		[InlineData(ViewTypes.OVERVIEW)]
		public void Print_RendersTheViewOntoAnySurface(ViewTypes viewType)
		{
			Calendar calendar = Ui.NewCalendar(viewType, Ui.Monday, Ui.Monday.AddDays(2));
			using (Ui.Show(calendar))
			{
				Ui.AddDate(calendar, "a", Ui.Monday.AddHours(9), Ui.Monday.AddHours(10));
				calendar.UpdateAll();
				Bitmap page = new Bitmap(800, 1000);
				using (Graphics g = Graphics.FromImage(page))
				{
					// Clearing to white first means any orange found afterwards was drawn by
					// Print.
					g.Clear(Color.White);
					calendar.Print(g, new Rectangle(0, 0, 800, 1000));
				}
				Assert.True(Ui.Shows(page, Color.Orange));
			}
		}

		[Fact]
		public void LookAndLanguage_ApplyColoursFontTimeLineAndWeekdayNames()
		{
			Calendar calendar = Ui.NewCalendar(ViewTypes.DETAILED, Ui.Monday, Ui.Monday.AddDays(2));
			using (Form form = Ui.Show(calendar))
			{
				AddTasks(calendar);
				calendar.SetDisplay();
				// The colours take effect by position: the 4th (Honeydew) colours the day columns,
				// the 8th (Azure) the task rows and the 1st (Linen) the text of the all-day
				// strips.
				calendar.SetAllColors(Color.Linen, Color.Wheat, Color.Blue, Color.Honeydew, Color.Gray, Color.Snow, Color.Gray, Color.Azure, Color.White, Color.White, Color.Silver, Color.White, Color.Silver, Color.Green);
				Assert.All(Days(calendar), d => Assert.Equal(Color.Honeydew, d.BackColor));
				Assert.All(Ui.All<TodoView>(calendar), t => Assert.Equal(Color.Azure, t.BackColor));
				Assert.Equal(Color.Linen, Ui.All<TimelessContainer>(calendar)[0].ForeColor);

				Bitmap arrow = new Bitmap(10, 10);
				using (Graphics g = Graphics.FromImage(arrow))
				{
					g.Clear(Color.Magenta);
				}
				calendar.ArrowLeft = arrow;
				calendar.ArrowRight = arrow;
				// With no top margin, a point 8 pixels into the calendar tab falls on the 10-by-10
				// magenta left arrow.
				calendar.TopMargin = 0;
				Bitmap screen = Ui.Screen(calendar);
				Assert.Equal(Color.Magenta.ToArgb(), screen.GetPixel(Ui.All<TabPage>(calendar)[0].Left + 8, Ui.All<TabPage>(calendar)[0].Top + 8).ToArgb());

				calendar.NormalFont = new Font("Arial", 14);
				calendar.ShowTimeLine = false;
				calendar.SetDisplay();
				// The line height follows the font, at font height plus 6, and the day keeps its
				// 48 lines.
				Assert.Equal(calendar.NormalFont.Height + 6, calendar.DayLineHeight);
				Assert.Equal(48 * calendar.DayLineHeight, Days(calendar)[0].Height);
				Assert.Equal(0, Days(calendar)[0].Left);

				form.Width += 100;
				Ui.Pump();
				// After the form grows, ResizeInnerPanels must widen the task rows to the Tasks
				// tab's client width.
				calendar.ResizeInnerPanels();
				Assert.Equal(Ui.All<TabPage>(calendar)[1].ClientRectangle.Width, Ui.All<TodoView>(calendar)[0].Width);

				calendar.UpdateLanguage();
				Assert.Equal("Monday", calendar.WeekDayNames[0]);
				// The names start with Monday at index 0, so index 6 is Sunday.
				Assert.Equal("Su", calendar.ShortWeekDayNames[6]);
			}
		}

		[Fact]
		public void MouseOnAppointments_ReachesTheHost()
		{
			Calendar calendar = Ui.NewCalendar(ViewTypes.DETAILED, Ui.Monday, Ui.Monday.AddDays(2));
			List<string> heard = new List<string>();
			calendar.AppointmentDoubleClicked = delegate(string id, string userId) { heard.Add("double " + id + " " + userId); };
			calendar.AppointmentRightClicked = delegate(string id, string userId, object sender, MouseEventArgs e) { heard.Add("right " + id); };
			calendar.DateMoved = delegate(string id, string userId, DateTime start, DateTime end) { heard.Add("moved " + id + " " + start.ToString("ddd HH:mm") + "-" + end.ToString("HH:mm")); };
			calendar.DateResized = delegate(string id, string userId, DateTime start, DateTime end) { heard.Add("resized " + id + " " + start.ToString("HH:mm") + "-" + end.ToString("HH:mm")); };
			using (Ui.Show(calendar))
			{
				int line = calendar.DayLineHeight;
				Ui.AddDate(calendar, "a", Ui.Monday.AddHours(9), Ui.Monday.AddHours(10));
				Ui.AddDate(calendar, "night", Ui.Monday.AddDays(2), Ui.Monday.AddDays(2).AddHours(1));
				calendar.UpdateAll();
				DateView a = Ui.Block(calendar, "a");

				Ui.Call(a, "OnMouseMove", Ui.Mouse(MouseButtons.None, 20, 2));
				Assert.Equal("Info a", ((ToolTip)Ui.Get(a, "subjectTip")).GetToolTip(a));
				Ui.Call(a, "OnMouseHover", EventArgs.Empty);
				// Hovering sets hotState and leaving clears it.
				Assert.True((bool)Ui.Get(a, "hotState"));
				Ui.Call(a, "OnMouseLeave", EventArgs.Empty);
				Assert.False((bool)Ui.Get(a, "hotState"));
				Ui.Call(a, "OnDoubleClick", EventArgs.Empty);
				Ui.Call(a, "OnMouseUp", Ui.Mouse(MouseButtons.Right, 20, 20));

				// Resize at the bottom edge by two lines.
				Ui.Call(a, "OnMouseDown", Ui.Mouse(MouseButtons.Left, 20, a.Height - 2));
				// Moving two lines down extends the end by two half-hours, from 10:00 to 11:00,
				// giving the expected "resized a 09:00-11:00".
				Ui.Call(a, "OnMouseMove", Ui.Mouse(MouseButtons.Left, 20, a.Height - 2 + 2 * line + 1));
				Ui.Call(a, "OnMouseUp", Ui.Mouse(MouseButtons.Left, 20, a.Height - 2));

				// Shrink a block at midnight by one line at its top edge.
				DateView night = Ui.Block(calendar, "night");
				// "night" starts at Wednesday 00:00. Pulling its top edge down one line moves the
				// start to 00:30 and leaves the end at 01:00.
				Ui.Call(night, "OnMouseDown", Ui.Mouse(MouseButtons.Left, 20, 2));
				Ui.Call(night, "OnMouseMove", Ui.Mouse(MouseButtons.Left, 20, 2 + line + 1));
				Ui.Call(night, "OnMouseUp", Ui.Mouse(MouseButtons.Left, 20, 2));

				// Drag by one column and one hour.
				Ui.Call(a, "OnMouseDown", Ui.Mouse(MouseButtons.Left, 20, line));
				Point from = (Point)Ui.Get(a, "oldMousePos");
				// The offset between the first two columns is one day's width.
				int column = Days(calendar)[1].Left - Days(calendar)[0].Left;
				// Drag events carry screen coordinates, so the drop point is converted from
				// calendar coordinates.
				Point to = calendar.PointToScreen(new Point(from.X + column, from.Y + 2 * line));
				DragEventArgs drag = new DragEventArgs(new DataObject(a), 0, to.X, to.Y, DragDropEffects.Move, DragDropEffects.None);
				Ui.Call(calendar, "OnDragOver", drag);
				Ui.Call(calendar, "OnDragDrop", drag);

				// After the resize, a runs 9:00 to 11:00. Dropping it one column right and two
				// lines lower keeps its two hours and moves it to Tuesday 10:00 to 12:00.
				Assert.Equal(new[] { "double a ann", "right a", "resized a 09:00-11:00", "resized night 00:30-01:00", "moved a Tue 10:00-12:00" }, heard);
				// The moved block now belongs to Tuesday's column.
				Assert.Equal(Ui.Monday.AddDays(1), ((DayView)Ui.Block(calendar, "a").Parent).day);
			}
		}

		[Fact]
		public void MouseOnTasksAllDayStripsFreeSlotsAndHeader_ReachesTheHost()
		{
			Calendar calendar = Ui.NewCalendar(ViewTypes.DETAILED, Ui.Monday, Ui.Monday.AddDays(2));
			List<string> heard = new List<string>();
			calendar.TaskDoubleClicked = delegate(string id, string userId) { heard.Add("task double " + id + " " + userId); };
			calendar.TaskRightClicked = delegate(string id, string userId, object sender, MouseEventArgs e) { heard.Add("task right " + id + " " + userId); };
			calendar.TimelessContainerDoubleClicked = delegate(DateTime day, string userId, TimelessEntry te) { heard.Add("strip double " + day.Day + " " + te.Id); };
			calendar.TimelessContainerRightClicked = delegate(DateTime day, string userId, TimelessEntry te, object sender, MouseEventArgs e) { heard.Add("strip right " + day.Day + " " + te.Id); };
			calendar.CalendarDoubleClicked = delegate(DateTime hit, string userId, bool onHeader) { heard.Add("slot " + hit.ToString("dd HH:mm")); };
			calendar.CalendarClicked = delegate(bool hasScrollBar) { heard.Add("clicked " + hasScrollBar); };
			calendar.HeaderClicked = delegate(string userId, HeaderClickLocation location) { heard.Add("header " + location); };
			using (Ui.Show(calendar))
			{
				AddTasks(calendar);
				Ui.AddDate(calendar, "all", Ui.Monday, Ui.Monday, true);
				calendar.SetDisplay();

				TodoView task = Ui.All<TodoView>(calendar)[0];
				Assert.Equal("Info urgent", ((ToolTip)Ui.Get(task, "subjectTip")).GetToolTip(task));
				Ui.Call(task, "OnDoubleClick", EventArgs.Empty);
				Ui.Call(task, "OnMouseUp", Ui.Mouse(MouseButtons.Right, 5, 5));

				TimelessContainer strip = Ui.All<TimelessContainer>(calendar)[0];
				// A strip reports the selected entry, so entry 0 is selected before the strip is
				// clicked.
				strip.SelectedIndex = 0;
				Ui.Call(strip, "OnDoubleClick", EventArgs.Empty);
				Ui.Call(strip, "OnMouseUp", Ui.Mouse(MouseButtons.Right, 5, 3));

				DayView monday = Days(calendar)[0];
				// y = 5 lines + 3 falls in the sixth half-hour line, 5 × 30 min = 02:30. The
				// mouse-down itself is expected to report "clicked True" before the double click
				// reports the slot.
				Ui.Call(monday, "OnMouseDown", Ui.Mouse(MouseButtons.Left, 20, 5 * calendar.DayLineHeight + 3));
				Ui.Call(monday, "OnDoubleClick", EventArgs.Empty);

				TabPage page = Ui.All<TabPage>(calendar)[0];
				int width = monday.Parent.Width;
				// The left edge, the middle and the right edge of the header give LEFT, CENTER and
				// RIGHT.
				foreach (int x in new[] { 5, width / 2, width - 5 })
				{
					Ui.Call(page, "OnMouseDown", Ui.Mouse(MouseButtons.Left, x, 5));
				}

				Assert.Equal(new[] { "task double urgent ann", "task right urgent ann", "strip double 14 all", "strip right 14 all",
					"clicked True", "slot 14 02:30", "header LEFT", "header CENTER", "header RIGHT" }, heard);
			}
		}

		[Fact]
		public void DesignerCalendar_ShowsTodayAndTheNextThreeDays()
		{
			Calendar calendar = new Calendar();
			using (Ui.Show(calendar))
			{
				// The parameterless constructor is expected to show today and the next three days,
				// four columns in all.
				Assert.Equal(Enumerable.Range(0, 4).Select(i => DateTime.Today.AddDays(i)), Days(calendar).Select(d => d.day));
				Assert.Equal(new[] { "Calendar", "Tasks" }, Ui.All<TabPage>(calendar).Select(t => t.Text));
				Assert.Equal("Monday", calendar.WeekDayNames[0]);
			}
		}

		[Fact]
		public void BlockPlacement_RoundsToHalfHoursKeepsOneLineAndRunsPastMidnight()
		{
			Calendar calendar = Ui.NewCalendar(ViewTypes.DETAILED, Ui.Monday, Ui.Monday.AddDays(1));
			using (Ui.Show(calendar))
			{
				int line = calendar.DayLineHeight;
				Ui.AddDate(calendar, "quarter", Ui.Monday.AddHours(9.75), Ui.Monday.AddHours(10.75).AddMinutes(5));
				Ui.AddDate(calendar, "short", Ui.Monday.AddHours(12), Ui.Monday.AddHours(12).AddMinutes(10));
				Ui.AddDate(calendar, "night", Ui.Monday.AddHours(23), Ui.Monday.AddHours(25));
				calendar.UpdateAll();

				DayView monday = Days(calendar)[0];
				// The block starting at 9:45 is expected at 19 lines (9:30) and 2 lines (one hour)
				// high.
				Assert.Equal(new[] { 19 * line, 2 * line }, new[] { Ui.Block(calendar, "quarter").Top, Ui.Block(calendar, "quarter").Height });
				// A 10-minute entry still gets one full line.
				Assert.Equal(line, Ui.Block(calendar, "short").Height);
				DateView[] night = Ui.All<DateView>(calendar).Where(dv => dv.Id == "night").ToArray();
				// The part before midnight runs to the bottom of Monday's column, 2 pixels short
				// of its height.
				Assert.Equal(monday.Height - 2, night[0].Bottom);
				// The remainder on Tuesday starts at 0 and covers 00:00 to 01:00, which is 2
				// lines.
				Assert.Equal(new[] { 0, 2 * line }, new[] { night[1].Top, night[1].Height });
			}
		}

		[Fact]
		public void Overlaps_GoIntoTheLowestFreeLaneAndWidenOverFreeLanes()
		{
			// Start and end are the same day, so exactly one column is shown.
			Calendar calendar = Ui.NewCalendar(ViewTypes.DETAILED, Ui.Monday, Ui.Monday);
			using (Ui.Show(calendar))
			{
				Ui.AddDate(calendar, "long", Ui.Monday.AddHours(9), Ui.Monday.AddHours(11));
				Ui.AddDate(calendar, "first", Ui.Monday.AddHours(9), Ui.Monday.AddHours(10));
				Ui.AddDate(calendar, "second", Ui.Monday.AddHours(10), Ui.Monday.AddHours(11));
				Ui.AddDate(calendar, "alone", Ui.Monday.AddHours(14), Ui.Monday.AddHours(15));
				calendar.UpdateAll();

				DateView along = Ui.Block(calendar, "long"), first = Ui.Block(calendar, "first"), second = Ui.Block(calendar, "second"), alone = Ui.Block(calendar, "alone");
				// first overlaps long and takes the next lane to its right.
				Assert.Equal(along.Right, first.Left);
				// second starts when first ends, so it reuses first's lane instead of opening a
				// third one.
				Assert.Equal(first.Left, second.Left);
				Assert.Equal(along.Left, alone.Left);
				// alone overlaps nothing, so it spans both lanes and is twice as wide.
				Assert.Equal(2 * along.Width, alone.Width);
			}
		}

		[Fact]
		public void OverviewWidening_CoversEdgeDaysOfTheWeek()
		{
			DateTime sunday = Ui.Monday.AddDays(6);
			Calendar calendar = Ui.NewCalendar(ViewTypes.OVERVIEW, sunday, sunday.AddDays(1));
			using (Ui.Show(calendar))
			{
				// The range from Sunday to the next Monday is widened to the full weeks around it,
				// Monday through Monday plus 13.
				Assert.Equal(new[] { Ui.Monday, Ui.Monday.AddDays(13) }, new[] { Days(calendar).First().day, Days(calendar).Last().day });
				calendar.SetDisplay(Ui.Monday, sunday);
				// A range that is already exactly one week stays as it is.
				Assert.Equal(new[] { Ui.Monday, sunday }, new[] { Days(calendar).First().day, Days(calendar).Last().day });
			}
		}

		[Fact]
		public void ChangeDate_MovesTheBlockToAnotherDay()
		{
			Calendar calendar = Ui.NewCalendar(ViewTypes.DETAILED, Ui.Monday, Ui.Monday.AddDays(2));
			using (Ui.Show(calendar))
			{
				Ui.AddDate(calendar, "a", Ui.Monday.AddHours(9), Ui.Monday.AddHours(10));
				calendar.UpdateAll();
				calendar.ChangeDate("a", "Moved", Ui.Monday.AddDays(1).AddHours(11), Ui.Monday.AddDays(1).AddHours(12.5));

				DateView a = Ui.Block(calendar, "a");
				Assert.Equal(Ui.Monday.AddDays(1), ((DayView)a.Parent).day);
				// 11:00 is 22 lines down, and 90 minutes is 3 lines.
				Assert.Equal(new[] { 22, 3 }, new[] { a.Top / calendar.DayLineHeight, a.Height / calendar.DayLineHeight });
				Assert.Equal("Moved", a.cDate.Subject);

				// An all-day entry leaves the strip of the day it left and gets no block.
				Ui.AddDate(calendar, "all", Ui.Monday, Ui.Monday, true);
				calendar.ChangeDate("all", "Outing", Ui.Monday.AddDays(1), Ui.Monday.AddDays(1));
				List<TimelessContainer> strips = Ui.All<TimelessContainer>(calendar);
				// Monday's strip is now empty and Tuesday's holds the entry.
				Assert.Equal(new[] { 0, 1 }, new[] { strips[0].Items.Count, strips[1].Items.Count });
				Assert.DoesNotContain(Ui.All<DateView>(calendar), dv => dv.Id == "all");
			}
		}

		[Fact]
		public void OverviewDrag_MovesAWholeDay()
		{
			Calendar calendar = Ui.NewCalendar(ViewTypes.OVERVIEW, Ui.Monday, Ui.Monday.AddDays(6));
			DateTime moved = DateTime.MinValue;
			calendar.DateMoved = delegate(string id, string userId, DateTime start, DateTime end) { moved = start; };
			using (Ui.Show(calendar))
			{
				Ui.AddDate(calendar, "a", Ui.Monday.AddHours(9), Ui.Monday.AddHours(10));
				calendar.UpdateView();
				DateView a = Ui.Block(calendar, "a");
				Ui.Call(a, "OnMouseDown", Ui.Mouse(MouseButtons.Left, a.Width / 2, 3));
				Point from = (Point)Ui.Get(a, "oldMousePos");
				// Two columns to the right, same height: the drop should move the day from Monday
				// to Wednesday and keep 9:00.
				Point to = calendar.PointToScreen(new Point(from.X + 2 * a.Parent.Width, from.Y));
				DragEventArgs drag = new DragEventArgs(new DataObject(a), 0, to.X, to.Y, DragDropEffects.Move, DragDropEffects.None);
				Ui.Call(calendar, "OnDragOver", drag);
				Ui.Call(calendar, "OnDragDrop", drag);

				Assert.Equal(Ui.Monday.AddDays(2).AddHours(9), moved);

				// A file dragged over the calendar opens no error box.
				DragEventArgs file = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { "notes.txt" }), 0, to.X, to.Y, DragDropEffects.Move, DragDropEffects.None);
				// The box check runs the drag-over and closes any message box that appears. Null
				// means none appeared.
				Assert.Null(Ui.Box(() => Ui.Call(calendar, "OnDragOver", file), box => box.Close()));
			}
		}
	}
}
