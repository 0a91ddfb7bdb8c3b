using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace PIMControls
{
	/// <summary>
	/// Timeless appointment container
	/// </summary>
	public class TimelessContainer : ListBox
	{

		/// <summary>
		/// A ListBox listing the appointments of one day that have no set time; each row is an icon
		/// column of iconSize.Width followed by the subject.
		/// </summary>
		private Calendar calendar;
		private DateTime day;
		private Color highlightColor;
		private Size iconSize;
		private CoolTip coolTip;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="calendar">calendar it belongs to</param>
		/// <param name="day">associated day</param>
		/// <param name="highlightColor">highlight color</param>
		/// <param name="backColor">background color</param>
		/// <param name="left">x</param>
		/// <param name="top">y</param>
		/// <param name="width">width</param>
		/// <param name="height">height</param>
		public TimelessContainer(Calendar calendar, DateTime day, Color highlightColor, Color backColor, int left, int top, int width, int height)
		{
			this.calendar = calendar;
			this.day = day;
			this.BackColor = backColor;
			this.highlightColor = highlightColor;
			Location = new Point(left, top);
			Size = new Size(width, height);

			// Fixed 16x16 icon column; row height, the text offset and the symbol position are all
			// derived from it.
			iconSize = new Size(16, 16);
			coolTip = new CoolTip();

			//ListBox settings
			DrawMode = DrawMode.OwnerDrawVariable;
			// With OwnerDrawVariable the list asks MeasureItem for every row height, and the
			// custom IndexFromPoint depends on those heights.
			MeasureItem += new MeasureItemEventHandler(TimelessContainer_MeasureItem);
			DrawItem += new DrawItemEventHandler(TimelessContainer_DrawItem);
			MouseMove += new MouseEventHandler(TimelessContainer_MouseMove);
			DoubleClick += new EventHandler(TimelessContainer_DoubleClick);
			MouseUp += new MouseEventHandler(TimelessContainer_MouseUp);

			// Fills the list immediately, so the calendar must be able to answer GetDatesForDay
			// when this constructor runs.
			UpdateDates();
		}

		/// <summary>
		/// Show tooltip on mouseover
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TimelessContainer_MouseMove(object sender, MouseEventArgs e)
		{
			// Uses the private IndexFromPoint below, which walks the variable row heights from
			// TopIndex.
			int index = IndexFromPoint(e.X, e.Y);
			if (index > -1)
			{
				TimelessEntry tEntry = (TimelessEntry)Items[index];
				coolTip.SetToolTip(this, tEntry.InfoText);
			}
			else
			{
				// An empty text clears the tooltip when the pointer is below the last row.
				coolTip.SetToolTip(this, "");
			}
		}

		/// <summary>
		/// Highlight color
		/// </summary>
		internal Color HighlightColor
		{
			get
			{
				return highlightColor;
			}
			set
			{
				highlightColor = value;
			}
		}

		/// <summary>
		/// Get appointments for associated day.
		/// </summary>
		internal void UpdateDates()
		{
			// Clearing first means a null result from the calendar leaves an empty list rather
			// than stale entries.
			Items.Clear();
			ArrayList list = calendar.GetDatesForDay(day, true, false);
			if (list == null)
			{
				return;
			}
			//iterate over dates:
			foreach (CalendarDate date in list)
			{
				// Bitmaps are requested at icon height so they fit the 16 pixel column.
				TimelessEntry tEntry = new TimelessEntry(date.Id, date.Subject, date.InfoText, date.GetFittingBitmap(iconSize.Height), date.Color, date.WriteAccess);
				Items.Add(tEntry);
			}
			Refresh();
		}

		/// <summary>
		/// Draw itself
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TimelessContainer_DrawItem(object sender, DrawItemEventArgs e)
		{
			Graphics g = e.Graphics;

			if (e.Index < 0)
			{
				return;
			}

			TimelessEntry tEntry = (TimelessEntry) Items[e.Index];
			if (tEntry == null)
			{
				return;
			}

			//Draw background:
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
			{
				// The fill starts after the icon column, so the icon area keeps the list's own
				// background even for a selected row.
				SolidBrush highlightBrush = new SolidBrush(highlightColor);
				e.Graphics.FillRectangle(highlightBrush, e.Bounds.X + iconSize.Width, e.Bounds.Y, e.Bounds.Width - iconSize.Width, e.Bounds.Height);
				highlightBrush.Dispose();
			}

			else
			{
				SolidBrush backBrush = new SolidBrush(BackColor);
				e.Graphics.FillRectangle(backBrush, e.Bounds.X + iconSize.Width, e.Bounds.Y, e.Bounds.Width - iconSize.Width, e.Bounds.Height);
				backBrush.Dispose();
			}

			//Draw text:
			int txtY = e.Bounds.Y;
			int imgY = e.Bounds.Y;

			// Centres the shorter element within a row of Math.Max(icon, font) height; e.g. font
			// 12 and icon 16 moves the text down 16/2 - 12/2 - 1 = 1 pixel.
			if (Font.Height < iconSize.Height)//Draw higher
			{
				txtY += iconSize.Height / 2 - Font.Height / 2 - 1;
			}

			else//Draw lower
			{
				imgY += Font.Height / 2 - iconSize.Height / 2;
			}

			g.DrawString(tEntry.Subject, Font, Brushes.Black, iconSize.Width, txtY);

			//Draw icon if any
			if (tEntry.Bitmap != null)
			{
				// Returning here means a row draws either its bitmap or the colour square, never
				// both.
				g.DrawImage(tEntry.Bitmap, 0, imgY, tEntry.Bitmap.Width, tEntry.Bitmap.Height);
				return;
			}

			//No icon, draw symbol instead
			SolidBrush brush = new SolidBrush(tEntry.Color);
			int width = 6;
			int height = 6;
			// A 6x6 square centred in the icon cell: x = 16/2 - 6/2 = 5.
			int x = iconSize.Width / 2 - width / 2;
			int y = e.Bounds.Y + iconSize.Height / 2 - height / 2;
			Rectangle rect = new Rectangle(x, y, width, height);
			g.FillRectangle(brush, rect);
			brush.Dispose();
		}

		/// <summary>
		/// Get index from point
		/// </summary>
		/// <param name="x">x</param>
		/// <param name="y">y</param>
		/// <returns>index or -1</returns>
		private int IndexFromPoint(int x, int y)
		{
			// Starts at the first visible row and steps down one measured row at a time until the
			// point is inside one or the client area ends.
			int index = TopIndex;
			Rectangle r = new Rectangle(new Point(0, 0), ClientSize);
			if (index > -1)
			{
				while ((index < Items.Count) && (r.Top < ClientSize.Height))
				{
					r.Height = GetItemHeight(index);
					if (r.Contains(x, y))
					{
						break;
					}

					r.Offset(0, r.Height);
					index++;
				}
			}

			// If the loop ran past the last item without a hit, index equals Items.Count, which
			// maps to -1.
			if (index == -1 || (index + 1) > Items.Count)
			{
				index = -1;
			}

			return index;
		}

		private void TimelessContainer_MeasureItem(object sender, MeasureItemEventArgs e)
		{
			// Each row is as tall as the larger of the icon and the font, so neither gets clipped.
			e.ItemHeight = Math.Max(iconSize.Height, Font.Height);
		}

		/// <summary>
		/// Call the double click event sub
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TimelessContainer_DoubleClick(object sender, EventArgs e)
		{
			int selIndex = SelectedIndex;
			TimelessEntry tEntry = null;
			// The handler is still raised with a null entry when nothing is selected, so the day
			// itself can be acted on.
			if (selIndex > -1)
			{
				tEntry = (TimelessEntry) Items[selIndex];
			}

			//If event sub if available, call it:
			if (calendar.TimelessContainerDoubleClicked != null)
			{
				calendar.TimelessContainerDoubleClicked(day, calendar.UserId, tEntry);
			}
		}

		/// <summary>
		/// Show right click menu
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TimelessContainer_MouseUp(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				int index = IndexFromPoint(e.X, e.Y);
				TimelessEntry tEntry = null;

				// Right-clicking a row selects it before the handler runs, so the handler sees the
				// same entry as the selection.
				if (index > -1)
				{
					tEntry = (TimelessEntry) Items[index];
					SetSelected(index, true);
				}

				else if (SelectedIndex > -1)
				{
					// Right-clicking empty space clears the selection, matching the null entry
					// passed on.
					SetSelected(this.SelectedIndex, false);//Deselect
				}

				//Call event sub
				if (calendar.TimelessContainerRightClicked != null)
				{
					calendar.TimelessContainerRightClicked(day, calendar.UserId, tEntry, sender, e);
				}
			}
		}

		/// <summary>
		/// UserId of associated calendar
		/// </summary>
		public string CalendarUserId
		{
			get
			{
				return this.calendar.UserId;
			}
		}

		/// <summary>
		/// Day
		/// </summary>
		public DateTime Day
		{
			get
			{
				return day;
			}
		}
	}
}
