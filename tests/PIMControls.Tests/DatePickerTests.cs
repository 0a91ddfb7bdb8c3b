/*
 * Drives a shown DatePicker by calling its protected mouse handlers through reflection, then
 * checks what it reports and what reaches the screen. DayPoint aims at a date's cell using the
 * picker's private layout fields. Press and Drag feed those points to OnMouseDown and OnMouseMove.
 * ShowDecember fixes the first month to December 2026 and collects each TimeRangeChanged report as
 * "dd.MM-dd.MM". Drawing is judged by screenshots.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Xunit;

namespace PIMControls.Tests
{
	public class DatePickerTests
	{
		/// <summary>
		/// The middle of a day's cell in the picker's first month.
		/// </summary>
		static Point DayPoint(DatePicker picker, DateTime day)
		{
			// Weeks start on Monday, so the weekday of the first is shifted to Monday 0 through
			// Sunday 6 and the day is added. 1 December 2026 is a Tuesday, so the 8th lands in
			// cell 8: row 1, column 1.
			int cell = ((int)new DateTime(day.Year, day.Month, 1).DayOfWeek + 6) % 7 + day.Day - 1;
			int column = (int)Ui.Get(picker, "colWidth"), row = (int)Ui.Get(picker, "dayRowHeight");
			int top = (int)Ui.Get(picker, "headerHeight") + (int)Ui.Get(picker, "subHeaderHeight");
			return new Point(picker.SideMargin + cell % 7 * column + column / 2, top + cell / 7 * row + row / 2);
		}

		static void Press(DatePicker picker, Point point)
		{
			Ui.Call(picker, "OnMouseDown", Ui.Mouse(MouseButtons.Left, point.X, point.Y));
		}

		[Fact]
		public void Months_FitTheHeightWithTodayBoxedEntriesBoldArrowsPagingAndTheCulturesNames()
		{
			DatePicker picker = new DatePicker();
			Assert.Equal(new Size(184, 280), picker.Size);
			Bitmap arrow = new Bitmap(10, 10);
			picker.ArrowLeft = arrow;
			picker.ArrowRight = arrow;
			picker.CurrentDateColor = Color.Lime;
			picker.GradientColorTop = Color.Blue;
			picker.GradientColorBottom = Color.Blue;
			picker.Culture = new CultureInfo("en-US");
			using (Ui.Show(picker, DockStyle.None))
			{
				picker.Height = 600;
				Bitmap screen = Ui.Screen(picker, 600);
				// Both gradient colours are blue, so each run of blue in the column just inside
				// the margin is one month header. The count must equal the whole months that fit
				// in 600 pixels.
				int headers = 0;
				for (int y = 0; y < screen.Height; y++)
				{
					if (screen.GetPixel(picker.SideMargin + 2, y).ToArgb() == Color.Blue.ToArgb() && (y == 0 || screen.GetPixel(picker.SideMargin + 2, y - 1).ToArgb() != Color.Blue.ToArgb()))
					{
						headers++;
					}
				}
				Assert.Equal(600 / (int)Ui.Get(picker, "monthHeight"), headers);
				Assert.True(Ui.Shows(screen, Color.Lime));

				Rectangle next = (Rectangle)Ui.Get(picker, "rightArrowRect");
				Press(picker, new Point(next.X + 1, next.Y + 1));
				// Paging on one month takes today's month out of view, so its lime box disappears.
				Assert.Equal(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1), picker.StartDate);
				Assert.False(Ui.Shows(Ui.Screen(picker, 600), Color.Lime));
				Rectangle back = (Rectangle)Ui.Get(picker, "leftArrowRect");
				Press(picker, new Point(back.X + 1, back.Y + 1));

				Bitmap plain = Ui.Screen(picker);
				picker.AddEntryForDay(picker.StartDate.AddDays(8));
				picker.AddEntryForDay(picker.StartDate.AddDays(8));
				picker.Refresh();
				Assert.False(Ui.SameImage(plain, Ui.Screen(picker)));
				// Two adds for one day outlast a single remove; only RemoveAllEntries brings back
				// the plain picture.
				picker.RemoveEntryForDay(picker.StartDate.AddDays(8));
				picker.Refresh();
				Assert.False(Ui.SameImage(plain, Ui.Screen(picker)));
				picker.RemoveAllEntries();
				picker.Refresh();
				Assert.True(Ui.SameImage(plain, Ui.Screen(picker)));

				// Setting Culture alone repaints nothing; the names change only after
				// UpdateLanguage.
				picker.Culture = new CultureInfo("de-DE");
				Assert.True(Ui.SameImage(plain, Ui.Screen(picker)));
				picker.UpdateLanguage();
				Assert.False(Ui.SameImage(plain, Ui.Screen(picker)));
			}
		}

		/// <summary>
		/// Shows a picker of December 2026 whose reported ranges land in the list.
		/// </summary>
		static Form ShowDecember(DatePicker picker, List<string> ranges)
		{
			picker.TimeRangeChanged = delegate(DateTime first, DateTime last) { ranges.Add(first.ToString("dd.MM") + "-" + last.ToString("dd.MM")); };
			Form form = Ui.Show(picker, DockStyle.None);
			picker.StartDate = new DateTime(2026, 12, 1);
			Ui.Pump();
			return form;
		}

		static void Drag(DatePicker picker, int fromDay, int toDay)
		{
			Point end = DayPoint(picker, new DateTime(2026, 12, toDay));
			Press(picker, DayPoint(picker, new DateTime(2026, 12, fromDay)));
			// The button stays down and no OnMouseUp follows, so each caller decides how the drag
			// ends.
			Ui.Call(picker, "OnMouseMove", Ui.Mouse(MouseButtons.Left, end.X, end.Y));
		}

		[Fact]
		public void Selection_ByDraggingOrTheWeekMarginIsReportedAndSetRangesComeIntoView()
		{
			DatePicker picker = new DatePicker();
			List<string> ranges = new List<string>();
			using (ShowDecember(picker, ranges))
			{
				Drag(picker, 8, 10);
				Point end = DayPoint(picker, new DateTime(2026, 12, 10));
				Ui.Call(picker, "OnMouseUp", Ui.Mouse(MouseButtons.Left, end.X, end.Y));
				// Back to an earlier day, then released over the header: both keep the range.
				Drag(picker, 10, 8);
				Point start = DayPoint(picker, new DateTime(2026, 12, 8));
				Ui.Call(picker, "OnMouseUp", Ui.Mouse(MouseButtons.Left, start.X, start.Y));
				Drag(picker, 8, 10);
				Ui.Call(picker, "OnMouseUp", Ui.Mouse(MouseButtons.Left, 5, 5));
				Point later = DayPoint(picker, new DateTime(2026, 12, 12));
				// A move with no button held after the release must not extend the selection.
				Ui.Call(picker, "OnMouseMove", Ui.Mouse(MouseButtons.None, later.X, later.Y));
				Assert.Equal(new DateTime(2026, 12, 10), picker.LastSelected);
				// x = 5 lies in the left margin, so the press selects the whole week of the 16th,
				// Monday 14 to Sunday 20.
				Press(picker, new Point(5, DayPoint(picker, new DateTime(2026, 12, 16)).Y));
				// The backward drag gives the same ordered range. The three drags and the margin
				// press add exactly one report each.
				Assert.Equal(new[] { "08.12-10.12", "08.12-10.12", "08.12-10.12", "14.12-20.12" }, ranges);

				// The 18 days are widened to whole weeks, Monday 1 to Sunday 21 February 2027, and
				// February becomes the first month shown.
				picker.SetSelectedRange(new DateTime(2027, 2, 3), new DateTime(2027, 2, 20));
				Assert.Equal(new[] { new DateTime(2027, 2, 1), new DateTime(2027, 2, 21), new DateTime(2027, 2, 1) }, new[] { picker.FirstSelected, picker.LastSelected, picker.StartDate });
			}
		}

		[Fact]
		public void Selection_WidensLongDragsToWeeksAndTakesFirstRowWeeksFromThePreviousMonth()
		{
			DatePicker picker = new DatePicker();
			List<string> ranges = new List<string>();
			using (ShowDecember(picker, ranges))
			{
				// Wednesday 9 to Thursday 17 spans more than a week and is reported as Monday 7 to
				// Sunday 20.
				Drag(picker, 9, 17);
				Ui.Call(picker, "OnMouseLeave", EventArgs.Empty);
				// The first row starts on Monday 30 November, so this week is taken partly from
				// November.
				Press(picker, new Point(5, DayPoint(picker, new DateTime(2026, 12, 1)).Y));
				Assert.Equal(new[] { "07.12-20.12", "30.11-06.12" }, ranges);
			}
		}
	}
}
