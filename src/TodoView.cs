using System;
using System.Drawing;
using System.Windows.Forms;

namespace PIMControls
{
	/// <summary>
	/// Calendar UI task representation: one row with bullet, deadline and subject
	/// </summary>
	public class TodoView : Panel
	{
		private Calendar calendar;
		internal CalendarTodo todo;
		private Font normalFont;
		private Bullet bullet;
		private CoolTip subjectTip;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="calendar">calendar</param>
		/// <param name="todo">associated task</param>
		/// <param name="panel">panel the row is placed in, which gives its width</param>
		/// <param name="left">x</param>
		/// <param name="top">y</param>
		/// <param name="normalFont">font of the row, which gives its height</param>
		public TodoView(Calendar calendar, CalendarTodo todo, Panel panel, int left, int top, Font normalFont)
		{
			this.calendar = calendar;
			this.todo = todo;
			this.normalFont = normalFont;
			this.Location = new Point(left, top);
			this.Size = new Size(panel.Width, normalFont.Height + 2);
			this.BackColor = calendar.ViewType == ViewTypes.QUICK ? calendar.QuickBackColor : calendar.TodoLargeBackColor;
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			this.bullet = new Bullet(todo.GetFittingBitmap(this.Height), todo.Color, new Size(this.Height, this.Height));
			this.subjectTip = new CoolTip();
			this.subjectTip.SetToolTip(this, todo.InfoText);

			this.DoubleClick += new EventHandler(TodoView_DoubleClick);
			this.MouseUp += new MouseEventHandler(TodoView_MouseUp);
		}

		/// <summary>
		/// Paint itself
		/// </summary>
		/// <param name="e">event data</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			SolidBrush brush = new SolidBrush(this.ForeColor);
			int currentX = this.bullet.Draw(g, 0, 0, BulletDrawMode.DRAW_ICON_OR_SYMBOL) + 2;
			int currentY = this.Height / 2 - this.normalFont.Height / 2;

			string dateText = this.todo.End.ToShortDateString();
			g.DrawString(dateText, this.normalFont, brush, currentX, currentY);
			currentX += (int)g.MeasureString(dateText, this.normalFont).Width + 2;

			string text = ControlUtilities.ShortenString(g, this.normalFont, this.todo.Subject, this.Width - currentX);
			g.DrawString(text, this.normalFont, brush, currentX, currentY);
		}

		/// <summary>
		/// Call the event sub associated with double clicks
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event data</param>
		private void TodoView_DoubleClick(object sender, EventArgs e)
		{
			if (this.calendar.TaskDoubleClicked != null)
			{
				this.calendar.TaskDoubleClicked(this.todo.Id, this.calendar.UserId);
			}
		}

		/// <summary>
		/// Call the event sub associated with right clicks
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event data</param>
		private void TodoView_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right && this.calendar.TaskRightClicked != null)
			{
				this.calendar.TaskRightClicked(this.todo.Id, this.calendar.UserId, sender, e);
			}
		}
	}
}
