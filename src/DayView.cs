/*
 * Shows one calendar day as a panel in one of three layouts: a detailed grid of half-hour slots,
 * an overview cell with a date header, or a quick list. Each calendar entry in the day gets its
 * own DateView child control. The constructor takes its styling from the owning Calendar and then
 * calls UpdateDates, which fetches the day's entries and sends each one to the matching Update
 * method. That method finds the entry's existing view by Id and moves it, creates a new view, or
 * removes the view when the entry no longer touches this day. In the detailed layout,
 * ManageIntersections then arranges overlapping views side by side in lanes. OnPaint draws the
 * background for the current layout; a mouse-down records the position that a later double-click
 * turns into a time.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Windows.Forms;
using System.Text;
namespace PIMControls {
	public class DayView: Panel {

		private Calendar calendar;
		internal DateTime day;
		private ViewTypes viewType;

		private int lineHeight;
		internal ArrayList dayDates;
		private int headerHeight;
		internal int leftMargin;
		internal int rightMargin;

		private Point lastClickPosition;

		private Color lineColor;
		private Color brightLineColor;

		private Font normalFont;
		
		private LinearGradientBrush qvDateHeaderGradientBrush;
		private LinearGradientBrush ovDateHeaderGradientBrush;
		private Pen qvDateHeaderPen;

		internal Font overviewDateFont;
		internal Font quickViewDateFont;
		internal Font detailedHolidayFont;
		internal Color overviewDateForeground;
		internal string holidayName;
		private string log="";
		/// <summary>
		/// In the quick layout the panel height is recomputed from its entries and written back
		/// through height, so the caller can place the next panel below it.
		/// </summary>
		public DayView(Calendar calendar, DateTime day, ViewTypes viewType, Color backcolor, int left, int top, int width, ref int height, string holidayName) {
			this.calendar = calendar;
			
			this.day = day;

			SetStandardConfiguration();
			this.holidayName = holidayName;

			this.AutoScroll = true;
			if(calendar.showHolidayNames && this.holidayName != "") {
				// A holiday name needs a second text row in the header. The rotated holiday font
				// is sized from the column width and kept between 4 and 50; for example, a width
				// of 40 gives 20.
				this.headerHeight = (normalFont.Height+1) * 2;
				this.detailedHolidayFont = new Font("Arial", Math.Min(50,Math.Max(width - 20,4)));
			} else {
				this.headerHeight = normalFont.Height + 1;
			}
			
			this.viewType = viewType;

			dayDates = new ArrayList();

			this.Left = left;
			this.Width = width;
			this.Top = top;
			this.Height = height;
			this.BackColor = backcolor;

			// The Math.Max keeps the gradient's two points apart even when the header height is 0.
			ovDateHeaderGradientBrush = new LinearGradientBrush(
				new Point(0,0),
				new Point(0,Math.Max(headerHeight,1)),
				this.calendar.DayHeaderBackColor1,
				this.calendar.DayHeaderBackColor2);
			this.DoubleClick += new EventHandler(CalendarDay_DoubleClick);
			this.MouseDown += new MouseEventHandler(DayView_MouseDown);
			int newHeight = 0;
			// The first load follows the calendar's view type; detailed days leave out all-day
			// entries.
			if(calendar.viewType == ViewTypes.OVERVIEW) {
				UpdateDates(true, true);
			} else if (calendar.viewType == ViewTypes.DETAILED) {
				UpdateDates(false, true);
			} else if (calendar.viewType == ViewTypes.QUICK) {
				newHeight = UpdateDates(true, true);
				this.Height = newHeight;
				height = newHeight;
			}

		}

		public void SetStandardConfiguration() {
			lineColor = Color.Gray;
			brightLineColor = Color.LightGray;

			normalFont = calendar.normalFont;
			
			overviewDateForeground = Color.White;
			overviewDateFont = new Font("Arial", normalFont.Size);
			quickViewDateFont = new Font("Arial", normalFont.Size, FontStyle.Underline);
			qvDateHeaderGradientBrush = new LinearGradientBrush(
				new Point(0,0),
				new Point(0,Math.Max(this.Height,1)),
				Color.FromArgb( 255, 255, 255, 255),
				Color.FromArgb( 255, 203, 204, 218 ));

			qvDateHeaderPen = new Pen(Color.FromArgb( 255, 203, 204, 218 ), 1.0f);

			if(viewType == ViewTypes.OVERVIEW) {
				this.AutoScroll = true;
			} else {
				this.AutoScroll = false;
			}
			lineHeight = calendar.dayLineHeight;
			leftMargin = 10;
			rightMargin = 10;

			// Together with AllPaintingInWmPaint, this makes OnPaint's background and grid paint
			// off-screen, which avoids flicker.
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		/// <summary>
		/// In the detailed layout each line is a 30-minute slot. With a line height of 20, Y = 130
		/// gives slot 6, which is 03:00. The other layouts return midnight of the day.
		/// </summary>
		private DateTime GetDateForPosition(Point mousePosition) {
			DateTime dateOfPosition = day.Date;
			if(calendar.viewType == ViewTypes.DETAILED) {
				int lane = mousePosition.Y / calendar.dayLineHeight;
				dateOfPosition=dateOfPosition.AddMinutes(30 * lane);
			}
			return dateOfPosition;
		}
		/// <summary>
		/// Places one entry on the half-hour grid. Passing manageIntersections as false lets a bulk
		/// caller lay out the lanes just once at the end.
		/// </summary>
		internal void UpdateDetailedDate(CalendarDate cDate, bool manageIntersections) {
			DateView dv = null;
			foreach(DateView dateView in this.dayDates) {
				if(dateView.cDate.Id == cDate.Id) {
					dv = dateView;
					break;
				}
			}

			// The entry touches this day unless it starts after the day or ends before it.
			if(!(cDate.Start.Date > this.day.Date || cDate.End.Date < this.day.Date)) {
				int top, height, minutesstart, daydiff, diff;

				top = 0;
				height = this.lineHeight;
				if(cDate.Start.Date == this.day.Date) {
					minutesstart = cDate.Start.Hour * 60 + cDate.Start.Minute;
					// Start times are rounded down to a slot: 09:15 is 555 minutes, which is slot
					// 18, so top = 18 * lineHeight.
					top+= (minutesstart / 30 * lineHeight);
					
					if(cDate.End.Date == this.day.Date) {
						// Length is also counted in whole slots: 09:15 to 10:45 is 90 minutes,
						// which is 3 slots.
						height = ((int) (cDate.End - cDate.Start).TotalMinutes / 30) * lineHeight;
					} else if (cDate.End.Date > this.day.Date) {
						// An entry that runs past midnight stretches to 2 pixels above the panel's
						// bottom.
						height = this.Height - top - 2;
					}
				} else {
					// An entry that began on an earlier day keeps top at 0. Its height is the
					// minutes left after this day's start, capped to the panel height below the
					// header.
					daydiff = (int)(this.day - cDate.Start).TotalMinutes;
					diff = (int)(cDate.End - cDate.Start).TotalMinutes - daydiff;
					height = Math.Min((diff/30 * lineHeight), this.Height - this.headerHeight - 1);
				}
				// Every visible entry is at least one line tall, even with zero length.
				height = Math.Max(this.lineHeight, height);
				
				if(dv == null) {
					Rectangle bounds = new Rectangle(leftMargin, top, this.Width - leftMargin - rightMargin, height);
					dv = new DateView(cDate, this.viewType, calendar, this.BackColor, bounds);
					this.dayDates.Add(dv);
					this.Controls.Add(dv);
				} else {
					dv.Top = top;
					dv.Height = height;
					dv.Refresh();
				}
			} else {
				this.dayDates.Remove(dv);
				this.Controls.Remove(dv);
			}
			if (manageIntersections) {
				ManageIntersections(null);
			}
		}
			
		/// <summary>
		/// Stacks entries as rows under the header. Each row is the font height plus 6, and row n
		/// starts at headerHeight + 2 + n * rowHeight. With a font height of 13 and a header of 14,
		/// row 2 starts at 54.
		/// </summary>
		public void UpdateOverviewDate(CalendarDate cDate, int number) {
			DateView dv = null;
			foreach(DateView dateView in this.dayDates) {
				if(dateView.cDate.Id == cDate.Id) {
					dv = dateView;
					break;
				}
			}

			if(cDate.Start.Date <= this.day.Date) {
				if(cDate.End.Date >= this.day.Date) {

					int height, top, bottom;
					height = this.normalFont.Height + 6;
					top = this.headerHeight + 2;
					bottom = top + (number * height);
						
					Rectangle bounds = new Rectangle(1, bottom, this.Width - 2, height);
					if(dv == null) {
						dv = new DateView(cDate, this.viewType, calendar, this.BackColor, bounds);
						this.dayDates.Add(dv);
						this.Controls.Add(dv);
					} else {
						dv.Location = new Point(bounds.Left, bounds.Top);
						dv.Size= new Size(bounds.Width, bounds.Height);
						dv.Refresh();
					}
					// Returning here skips the removal below, which is reached only when the entry
					// does not touch this day.
					return;
				}
			} 
			this.dayDates.Remove(dv);
			this.Controls.Remove(dv);
		}
	
		/// <summary>
		/// Like the overview rows, but the rows start under a single text line whatever the header
		/// height. Returns the row height so UpdateDates can add it up, or -1 after removing the
		/// entry.
		/// </summary>
		public int UpdateQuickDate(CalendarDate cDate, int number) {
			DateView dv = null;
			foreach(DateView dateView in this.dayDates) {
				if(dateView.cDate.Id == cDate.Id) {
					dv = dateView;
					break;
				}
			}

			if(cDate.Start.Date <= this.day.Date) {
				if(cDate.End.Date >= this.day.Date) {
					int height, top, bottom;
					height = this.normalFont.Height + 6;
					top = this.normalFont.Height + 1;
					bottom = top + (number * height);
						
					Rectangle bounds = new Rectangle(1, bottom, this.Width - 2, height);
					if(dv == null) {
						dv = new DateView(cDate, this.viewType, calendar, this.BackColor, bounds);
						this.dayDates.Add(dv);
						this.Controls.Add(dv);
					} else {
						dv.Location = new Point(bounds.Left, bounds.Top);
						dv.Size= new Size(bounds.Width, bounds.Height);
						dv.Refresh();
					}
					return height;
				}
			} 
			this.dayDates.Remove(dv);
			this.Controls.Remove(dv);
			return -1;
		}

		/// <summary>
		/// Number counts every entry in the returned list and sets the row for the overview and
		/// quick layouts. Height starts at one line for the date heading; three quick rows of 19
		/// after a line of 20 give 77. When the calendar returns null nothing changes and one line
		/// height is returned.
		/// </summary>
		internal int UpdateDates(bool getAllDayEntries, bool getTimedEntries) {
			int height = lineHeight;
			ArrayList cDates = calendar.GetDatesForDay(day, getAllDayEntries, getTimedEntries);
			if(cDates == null) {
				return height;
			}
			int number = 0;
			foreach(CalendarDate cDate in cDates) {
				if(viewType == ViewTypes.DETAILED) {
					UpdateDetailedDate(cDate, false);
				} else if (viewType == ViewTypes.OVERVIEW) {
					UpdateOverviewDate(cDate, number);
				} else if (viewType == ViewTypes.QUICK) {
					height += UpdateQuickDate(cDate, number);
				}
				number++;
			}
			ManageIntersections(null);
			if(viewType == ViewTypes.QUICK) {
				this.Height = height;
			}
			return height;
		}

		/// <summary>
		/// Rebuilds every view from scratch. Only the quick layout reports a computed height; the
		/// others return the line height.
		/// </summary>
		internal int ReDisplayAllDates() {
			int height = lineHeight; 
			// The old views are disposed, so their window handles are released. A view being
			// dragged is kept, since its drag would end.
			foreach(DateView dv in dayDates) {
				if(!dv.dragged) {
					dv.Dispose();
				}
			}
			dayDates.Clear();
			this.Controls.Clear();
			if(calendar.viewType == ViewTypes.OVERVIEW) {
				UpdateDates(true, true);
			} else if (calendar.viewType == ViewTypes.QUICK) {
				height = UpdateDates(true, true);
			} else {
				UpdateDates(false, true);
			}
			this.Refresh();
			return height;
		}

		/// <summary>
		/// Turns a Y position into a time on this day, first removing the header and then counting
		/// half-hour slots. With a header of 14 and a line height of 20, a Y of 134 gives slot 6,
		/// which is 03:00.
		/// </summary>
		internal DateTime DateTimeForYPos(int top) {
			int minutes, lane, height;
			height = top - this.headerHeight;
			lane = height / lineHeight;
			minutes = lane * 30;
			return new DateTime(day.Year, day.Month, day.Day, minutes/60, minutes % 60, 0);
		}

		/// <summary>
		/// Runs only for the detailed layout. Each view starts alone in the lane with its own
		/// index. In list order, each view moves to the lowest lane with no vertical overlap, or
		/// stays in its own lane if every lower lane overlaps. Example: 9-10, 9:30-10:30 and 11-12
		/// give lanes 0, 1 and 0.
		/// </summary>
		internal void ManageIntersections(DateView exception) {
			if(dayDates.Count == 0 || calendar.viewType != ViewTypes.DETAILED) {
				return;
			}

			ArrayList workList = new ArrayList(this.dayDates.Count);
			foreach(DateView dateView in dayDates) {
				Lane lane = new Lane(dateView);
				workList.Add(lane);
			}
			int lanes = 0;
			int currentLane = 0;
			foreach(DateView dv in dayDates) {
				int bestLane = currentLane;
				for(int i = currentLane; i >= 0; i--) {
					bool intersected = false;
					foreach(DateView to in ((Lane)workList[i]).dates) {
						// Two vertical spans overlap when either one's top lies inside the other.
						// Spans that only touch at an edge do not overlap.
						if((to.Top >= dv.Top && to.Top < dv.Top + dv.Height) || (to.Top < dv.Top && to.Top + to.Height > dv.Top)) {
							intersected = true;
						}
					}
					if(!intersected) {
						bestLane = i;
					}
					intersected = false;
				}
				if(currentLane != bestLane) {					
					((Lane)workList[currentLane]).dates.Remove(dv);
					((Lane)workList[bestLane]).dates.Add(dv);
				}
				dv.lane = bestLane;
				currentLane++;
			}
			
			foreach(Lane lane in workList) {
				if(lane.dates.Count > 0) {
					lanes++;
				}
			}
			// The column width is the inner width divided by the number of non-empty lanes.
			// Continuing the example, a width of 200 with margins of 10 gives 90 per lane, and the
			// 11-12 view spans lane 1 too, so it is 180 wide. The exception view keeps its Left,
			// but its width is still recomputed.
			foreach(DateView dv in dayDates) {
				int width = (this.Width - leftMargin - rightMargin)/ lanes;
				
				if(dv != exception) {
					dv.Left = leftMargin + (dv.lane * width);
				}

				int spannedLanes = 1;
				for(int i = dv.lane+1; i < lanes; i++) {
						
					bool intersected = false;
					foreach(DateView to in ((Lane)workList[i]).dates) {
						if((to.Top >= dv.Top && to.Top < dv.Top + dv.Height) || (to.Top < dv.Top && to.Top + to.Height > dv.Top)) {
							intersected = true;
							break;
						}
					}
					if(intersected) {
						break;
					}
					spannedLanes++;
				}
				dv.Width = width * spannedLanes;
				dv.Invalidate(false);
			}
		}

		protected override void OnPaint (PaintEventArgs e) {
			base.OnPaint (e);
			Graphics gfx = e.Graphics;
				

			int topOffset=0, leftOffset =0, boxHeight=0;
			
			// AutoScrollPosition is negative once scrolled, so adding it moves the drawing along
			// with the content.
			topOffset = this.AutoScrollPosition.Y;
			leftOffset = this.AutoScrollPosition.X;

			if(viewType == ViewTypes.DETAILED ) {
				
				// highlight weekends
				if( day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday) {
					SolidBrush weekendBrush = new SolidBrush(calendar.weekendDetailedBackColor);
					gfx.FillRectangle(weekendBrush, new Rectangle (0, 0, Width, Height));
					weekendBrush.Dispose();
				}
				// horizontal lines
				Pen brightLinePen = new Pen(brightLineColor, 1.0f);
				Pen linePen = new Pen(lineColor, 1.0f);
				// There are 48 lines, one under each half-hour slot: odd ones fall on the half
				// hour in the bright colour, and even ones mark full hours.
				for (int i = 1; i <= 48; i++) {
					boxHeight = lineHeight * i;

					if(i%2 == 1) {
						gfx.DrawLine(brightLinePen, leftMargin, boxHeight, this.Width, boxHeight);
					} else {
						gfx.DrawLine(linePen, leftMargin, boxHeight, this.Width, boxHeight);
					}
				}
				brightLinePen.Dispose();
				linePen.Dispose();
				if(calendar.showHolidayNames && this.holidayName != "") {
					Matrix nextMatrix = gfx.Transform;
					// After a 90-degree rotation the text runs down the column. A y of minus half
					// the width minus half the font height centres it across the column.
					nextMatrix.RotateAt(90, new PointF(0,0));
					gfx.Transform=nextMatrix;
					int y = -(this.Width/2) - this.detailedHolidayFont.Height/2;
					SolidBrush holidayBrush = new SolidBrush(calendar.holidayColor);
					gfx.DrawString(this.holidayName, this.detailedHolidayFont, holidayBrush,new PointF(0,y));
					holidayBrush.Dispose();
					return;
				}
				// vertical lines = none
			} else if (viewType == ViewTypes.OVERVIEW) { //overview
				// paint background
				SolidBrush backBrush = new SolidBrush(this.BackColor);
				gfx.FillRectangle(backBrush,	0,
					topOffset,
					this.Width -1, this.Height -1 + topOffset);
				backBrush.Dispose();

				// draw border
				gfx.DrawLine(Pens.White, 0, this.Height - 1 + topOffset, 
					0, 0);
				gfx.DrawLine(Pens.White, 0, topOffset, 
					this.Width - 1, 0);
				gfx.DrawLine(Pens.Black, this.Width - 1, topOffset, 
					this.Width - 1, this.Height - 1);
				gfx.DrawLine(Pens.Black, this.Width - 1, this.Height - 1 + topOffset, 
					0, this.Height - 1);
				
				// draw date header
					gfx.FillRectangle(ovDateHeaderGradientBrush,
						leftOffset,
						topOffset,
						this.Width -1, headerHeight+topOffset);

					gfx.DrawLine(Pens.White, leftOffset, topOffset, this.Width, topOffset);
					gfx.DrawLine(Pens.White, leftOffset, topOffset, 0, HeaderHeight + topOffset);
					gfx.DrawLine(Pens.Black, this.Width - 1 + leftOffset, topOffset, 
						this.Width - 1 + leftOffset, HeaderHeight + topOffset);
					gfx.DrawLine(Pens.Black, this.Width - 1 + leftOffset, HeaderHeight + topOffset, 
						leftOffset, HeaderHeight + topOffset);
				string date = day.ToShortDateString();
				Font dateFont = normalFont;
				

				// Today's date is shown in bold, using a font that is created here and disposed
				// below.
				if (day.Date == DateTime.Now.Date) {
					dateFont = new Font(normalFont.Name, normalFont.Size, FontStyle.Bold);
				}
				SolidBrush fontBrush = new SolidBrush(Color.Black);

				SizeF size = gfx.MeasureString(date, dateFont);
				int width = (int)size.Width;
				// draw date label
				gfx.DrawString(date, dateFont, fontBrush,
					this.Width - width + leftOffset, topOffset);
				
				if (calendar.showHolidayNames && this.holidayName != "") {
					int holidayWidth = (int)gfx.MeasureString(this.holidayName, dateFont).Width;
					gfx.DrawString(this.holidayName, dateFont, fontBrush,
						this.Width - holidayWidth , dateFont.Height );
				}
				fontBrush.Dispose();
				if (dateFont != normalFont) {
					dateFont.Dispose();
				}
			} else if (viewType == ViewTypes.QUICK) {
				// paint background
				gfx.FillRectangle(new SolidBrush(this.BackColor),	0,
					0,
					this.Width -1, this.Height -1);

				// The weekday name comes from resources keyed by the upper-case DayOfWeek name,
				// such as "MONDAY", in the calendar's culture.
				string text = calendar.ResourceManager.GetString(day.DayOfWeek.ToString().ToUpper(), calendar.Culture);
				text = text + ", " + day.ToShortDateString();
				gfx.DrawString(text, quickViewDateFont, Brushes.Black, 0,0);
			}

		}
		/// <summary>
		/// One column in the lane layout; each starts with a single view.
		/// </summary>
		private class Lane {
			internal ArrayList dates;
			public Lane(DateView first) {
				this.dates = new ArrayList();
				this.dates.Add(first);
			}
		}

		internal Color LineColor {
			get {
				return lineColor;
			}
			set {
				lineColor = value;
			}
		}

		internal Color BrightLineColor {
			get {
				return brightLineColor;
			}
			set {
				brightLineColor = value;
			}
		}
		internal int LineHeight {
			get {
				return lineHeight;
			}
			set {
				// Changing the line height or header height repaints the panel at once, because
				// the grid and header depend on them.
				lineHeight = value;
				this.Refresh();
			}
		}

		internal int HeaderHeight {
			get {
				return headerHeight;
			}
			set {
				headerHeight = value;
				this.Refresh();
			}
		}

		internal Font NormalFont {
			get {
				return normalFont;
			}
			set {
				normalFont = value;
			}
		}
		internal Font OverviewDateFont {
			get {
				return overviewDateFont;
			}
			set {
				overviewDateFont = value;
			}
		}

		/// <summary>
		/// DoubleClick carries no coordinates, so the last mouse-down position is used instead.
		/// Clicks count as on the header only in the overview layout.
		/// </summary>
		private void CalendarDay_DoubleClick(object sender, EventArgs e) {
			DateTime dateOfPosition = GetDateForPosition(lastClickPosition);
			bool onHeader=false;
			if(calendar.ViewType == ViewTypes.OVERVIEW && lastClickPosition.Y < this.headerHeight) {
				onHeader = true;
			}
			if(calendar.calendarDoubleClickedDelegate != null) {
				calendar.calendarDoubleClickedDelegate(dateOfPosition, calendar.UserId, onHeader);
			}
		}
		private void DayView_MouseDown(object sender, MouseEventArgs e) {
			// Stored for the double-click handler; the calendar's click callback receives its
			// ShowScrollBar value.
			this.lastClickPosition = new Point(e.X, e.Y);
			if(calendar.CalendarClicked != null) {
				calendar.CalendarClicked(calendar.ShowScrollBar);
			}
		}
	}
}
