using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace PIMControls
{
	/// <summary>
	/// Calendar UI appointment, duty or note representation
	/// </summary>
	public class DateView : Panel
	{
		/// <summary>
		/// Panel showing one calendar date; in the day view it can be moved by dragging and resized
		/// at its top or bottom edge in dayLineHeight steps of 30 minutes each.
		/// </summary>
		internal CalendarDate cDate;
		internal Calendar calendar;
		private ViewTypes viewType;
		internal int lane;
		/// <summary>
		/// True while this view is the source of a drag, which ends if the view is disposed.
		/// </summary>
		internal bool dragged;
		Rectangle dragBoxFromMouseDown;
		internal Point oldMousePos;

		private readonly int ST_BOTTOM_RESIZE = 1;
		private readonly int ST_TOP_RESIZE = 2;
		/// <summary>
		/// Left unassigned, so it is 0 and differs from the two resize states.
		/// </summary>
		private readonly int ST_NOTHING;
		private int state;

		CoolTip subjectTip;
		Bullet bullet;
		/// <summary>
		/// Example: a 24 pixel high view gets 8 pixel grips; a 60 pixel one gets 10.
		/// </summary>
		int resizeAreaHeight;//Resizing areas at top and bottom are a third of the height, at most 10.

		bool hotState;
		Font normalFont;
		Font hotFont;
		int markWidth;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cDate">associated calendar date</param>
		/// <param name="viewType">viewtype</param>
		/// <param name="calendar">calendar</param>
		/// <param name="backcolor">color</param>
		/// <param name="bounds">rectangle</param>
		public DateView(CalendarDate cDate, ViewTypes viewType, Calendar calendar, Color backcolor, Rectangle bounds)
		{
			Location = new Point(bounds.Left, bounds.Top);
			Size = new Size(bounds.Width, bounds.Height);
			// Computed from the height given at construction and not updated by resizing later.
			resizeAreaHeight = Math.Min(10, this.Height/3);
			this.cDate = cDate;
			this.viewType = viewType;
			this.calendar = calendar;
			normalFont = calendar.normalFont;
			hotFont = normalFont;
			markWidth = 5;
			ForeColor = calendar.ForeColor;
			BackColor = backcolor;
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			// Set delegates
			ParentChanged += new EventHandler(DateView_ParentChanged);

			//init mouse events:
			MouseDown += new MouseEventHandler(DayDate_MouseDown);
			MouseUp += new MouseEventHandler(DayDate_MouseUp);
			MouseMove += new MouseEventHandler(DayDate_MouseMove);
			DoubleClick += new EventHandler(DayDate_DoubleClick);
			MouseHover += new EventHandler(DateView_MouseHover);
			MouseLeave += new EventHandler(DateView_MouseLeave);

			//subject tooltip:
			subjectTip = new CoolTip();

			Bitmap iconBitmap = null;
			// The quick view of the calendar takes precedence over this view's own type; the
			// bullet there is square at the full height.
			if (this.calendar.viewType == ViewTypes.QUICK)
			{
				iconBitmap = cDate.GetFittingBitmap(Height);
				bullet = new Bullet(iconBitmap, cDate.Color, new Size(Height, Height));
			}

			else if (this.viewType == ViewTypes.OVERVIEW)
			{
				iconBitmap = cDate.GetFittingBitmap(Height);
				bullet = new Bullet(iconBitmap, cDate.Color, new Size(Height, Height));
			}

			else if (this.viewType == ViewTypes.DETAILED)
			{
				// In the day view the bullet matches one time line minus a 2 pixel margin, not the
				// height of the view.
				iconBitmap = cDate.GetFittingBitmap(this.calendar.dayLineHeight - 2);
				bullet = new Bullet(iconBitmap, cDate.Color, new Size(calendar.dayLineHeight - 2, calendar.dayLineHeight - 2));
			}
		}

		/// <summary>
		/// Called when the dateview's parent changes.
		/// </summary>
		/// <param name="sender">datview</param>
		/// <param name="e">event data</param>
		private void DateView_ParentChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Paint itself
		/// </summary>
		/// <param name="e">event data</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			Graphics g = e.Graphics;
			Font f = hotState?hotFont:normalFont;

			if (this.viewType == ViewTypes.DETAILED)//Mark with color
			{
				SolidBrush brush = new SolidBrush(cDate.Color);
				g.DrawRectangle(Pens.Black, 0, 0, Width - 1, Height - 1);
				g.FillRectangle(brush, 0, 0, markWidth, Height - 1);
				brush.Dispose();
				int currentX = markWidth + 1;
				currentX += bullet.Draw(g, currentX, 1, BulletDrawMode.DRAW_ONLY_WHEN_ICON);//Draw bullet

				string txt = ControlUtilities.ShortenString(g, f, cDate.Subject, Width - currentX);
				int currentY = calendar.dayLineHeight / 2 - f.Height / 2 - 1;
				g.DrawString(txt, f, Brushes.Black, currentX, currentY);

				string dateText = cDate.Start.ToString("t") + " - " + cDate.End.ToString("t");
				// If a second line would not fit, the time range is printed right-aligned on the
				// subject line over a white patch.
				if ((currentY + f.Height + 5) > Height)
				{
					dateText = cDate.Start.ToString("t") + "-" + cDate.End.ToString("t");
					currentX = Width - (int) g.MeasureString(dateText, f).Width - 1;
					g.FillRectangle(Brushes.White, currentX - 2, currentY, Width - currentX - 2, f.Height);
				}

				else
				{
					currentY += f.Height;
				}

				g.DrawString(dateText, f, Brushes.Black, currentX, currentY);
			}

			else
			{
				Pen backPen = new Pen(BackColor);
				g.DrawRectangle(backPen, 0, 0, Width - 1, Height - 1);
				backPen.Dispose();
				int currentX = 0;
				int currentY = Height/2 - normalFont.Height/2;
				SolidBrush foreBrush = new SolidBrush(ForeColor);

				currentX += bullet.Draw (g, 0, 0, BulletDrawMode.DRAW_ICON_OR_SYMBOL) + 2;

				if (!cDate.IsAllDay)//draw dateText
				{
					string dateTxt = cDate.Start.ToShortTimeString();
					g.DrawString(dateTxt, f, foreBrush, currentX, currentY);
					// Leaves room for the widest expected time: a 24-hour form for German
					// cultures, otherwise one with an AM/PM suffix.
					if(Thread.CurrentThread.CurrentCulture.ToString().StartsWith("de"))
					{
						currentX += (int)g.MeasureString("88:88", f).Width + 8;//wild guess how wide the thing might be
					}
					else
					{
						currentX += (int)g.MeasureString("88:88PM", f).Width + 2;//wild guess how wide the thing might be
					}
				}

				string text = ControlUtilities.ShortenString(g, f, cDate.Subject, Width - currentX);
				g.DrawString (text, f, foreBrush, currentX, currentY);
				foreBrush.Dispose();
			}
		}

		#region event initiation and HandleCalendarEvent
		//Mouse events:

		/// <summary>
		/// Start dragging and resizing
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event data</param>
		private void DayDate_MouseDown(object sender, MouseEventArgs e)
		{
			//Needed for drag and drop
			Size dragSize = SystemInformation.DragSize;
			dragBoxFromMouseDown = new Rectangle(new Point(e.X - dragSize.Width / 2,e.Y - dragSize.Height / 2), dragSize);
			// Kept in calendar coordinates because the view moves while being resized, so its own
			// coordinates would change under the pointer.
			oldMousePos = calendar.PointToClient(PointToScreen(new Point(e.X, e.Y)));

			// Only writable dates in the day view can be resized; otherwise state keeps its
			// earlier value.
			if (cDate.WriteAccess && viewType == ViewTypes.DETAILED)
			{
				// The bottom grip is checked first, so on a very short view it takes priority over
				// the top one.
				if (e.Y < Height && e.Y > Height - resizeAreaHeight)
				{
					state = ST_BOTTOM_RESIZE;
				}

				else if (e.Y < resizeAreaHeight)
				{
					state = ST_TOP_RESIZE;
				}

				else
				{
					state = ST_NOTHING;
				}
			}

			// Keeps the view above overlapping dates during the drag or resize.
			BringToFront();
		}
		/// <summary>
		/// Stop dragging and resizing
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event data</param>
		private void DayDate_MouseUp(object sender, MouseEventArgs e)
		{
			dragBoxFromMouseDown = Rectangle.Empty;

			if (e.Button == MouseButtons.Left)
			{
				if (this.viewType == ViewTypes.DETAILED)
				{
					if (this.state == ST_BOTTOM_RESIZE || this.state == ST_TOP_RESIZE)
					{
						if (calendar.DateResized != null)
						{
							// Reports the final times only once, at release; the resize itself has
							// already changed cDate.
							calendar.DateResized(this.cDate.Id, calendar.UserId, this.cDate.Start, this.cDate.End);
						}
					}
					this.state = ST_NOTHING;
				}
			}

			else if (e.Button == MouseButtons.Right)
			{
				if (calendar.AppointmentRightClicked != null)
				{
					calendar.AppointmentRightClicked(this.cDate.Id, calendar.UserId, sender, e);
				}
			}
		}

		/// <summary>
		/// Show tooltip, resize and drag.
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event data</param>
		private void DayDate_MouseMove(object sender, MouseEventArgs e)
		{
			//Draw subject tooltip:
			if (e.Y < normalFont.Height)
			{
				subjectTip.SetToolTip(this, this.cDate.InfoText);
			}

			else
			{
				subjectTip.SetToolTip(this, "");
			}

			//Resize:
			if (cDate.WriteAccess && viewType == ViewTypes.DETAILED)//bottom and top resize
			{
				if (e.Y < Height && e.Y > Height - resizeAreaHeight)
				{
					Cursor = Cursors.SizeNS;
				}

				else if (e.Y < resizeAreaHeight)
				{
					Cursor = Cursors.SizeNS;
				}

				else
				{
					Cursor = Cursors.Default;
				}
			}

			if((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				if (state == ST_BOTTOM_RESIZE || state == ST_TOP_RESIZE)//it's a resize operation
				{
					Point newMousePos = calendar.PointToClient(PointToScreen(new Point(e.X, e.Y)));
					Point diff = new Point(newMousePos.X - oldMousePos.X, newMousePos.Y - oldMousePos.Y);

					// Nothing happens until the pointer has moved more than one line; steps is
					// truncated toward zero, so e.g. a 45 pixel move with 20 pixel lines gives 2
					// steps, i.e. 60 minutes.
					if (Math.Abs(diff.Y) > calendar.dayLineHeight)//enough changed
					{
						int steps = diff.Y / calendar.dayLineHeight;

						if (state == ST_TOP_RESIZE)
						{
							// The top edge is not moved past the top of the parent.
							if (Top + steps * calendar.dayLineHeight < 0)
							{
								return;
							}

							// At least one line of height always remains.
							if (Height - steps * calendar.dayLineHeight < calendar.dayLineHeight)
							{
								return;
							}

							cDate.Start = cDate.Start.AddMinutes(steps * 30);
							SuspendLayout();
							Height -= steps * calendar.dayLineHeight;
							Top += steps * calendar.dayLineHeight;
							ResumeLayout(false);
						}

						else
						{
							// The bottom edge is allowed at most 5 pixels beyond the parent.
							if (Top + Height + diff.Y > Parent.Height+5)
							{
								return;
							}

							if (Height + steps * calendar.dayLineHeight < calendar.dayLineHeight)
							{
								return;
							}

							cDate.End = cDate.End.AddMinutes(steps * 30);
							Height += steps * calendar.dayLineHeight;
						}

						calendar.ManageIntersections();
						Parent.Refresh();

						// The reference point only advances after an applied step, so smaller
						// moves add up until a full line is crossed.
						oldMousePos = newMousePos;
						return;
					}
				}

				else//it's a drag operation
				{
					if (dragBoxFromMouseDown != Rectangle.Empty)
					{
						if (!dragBoxFromMouseDown.Contains(e.X, e.Y))
						{
							// Starts only once the pointer leaves the system drag rectangle
							// centred on the press, so plain clicks do not start a drag.
							dragged = true;
							DoDragDrop(this, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll);
							dragged = false;
							calendar.validDraggingAction = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Call an event sub associated with double clicks
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event data</param>
		private void DayDate_DoubleClick(object sender, EventArgs e)
		{
			//If event sub if available, call it:
			if (calendar.AppointmentDoubleClicked != null)
			{
				calendar.AppointmentDoubleClicked(cDate.Id, calendar.UserId);
			}
		}

		/// <summary>
		/// Show hot state
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event data</param>
		private void DateView_MouseHover(object sender, EventArgs e)
		{
			hotState = true;
			Refresh();
		}

		/// <summary>
		/// Stop showing hot state
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event data</param>
		private void DateView_MouseLeave(object sender, EventArgs e)
		{
			hotState = false;
			Refresh();
		}
		#endregion

		/// <summary>
		/// UserId of associated calendar
		/// </summary>
		public string UserId
		{
			get
			{
				return calendar.UserId;
			}
		}

		/// <summary>
		/// Id of associated appointment
		/// </summary>
		public string Id
		{
			get
			{
				return this.cDate.Id;
			}
		}
	}
}
