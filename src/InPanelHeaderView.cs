using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PIMControls
{
	/// <summary>
	/// Section header inside a list panel: one line of text on a vertical gradient
	/// </summary>
	public class InPanelHeaderView : Panel
	{
		private Color backColor1;
		private Color backColor2;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="text">header text</param>
		/// <param name="panel">panel the header is placed in, which gives its width</param>
		/// <param name="top">y</param>
		/// <param name="backColor1">color at the top of the gradient</param>
		/// <param name="backColor2">color at the bottom of the gradient</param>
		public InPanelHeaderView(string text, Panel panel, int top, Color backColor1, Color backColor2)
		{
			this.Text = text;
			this.backColor1 = backColor1;
			this.backColor2 = backColor2;
			this.Location = new Point(0, top);
			this.Size = new Size(panel.Width, this.Font.Height + 4);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		/// <summary>
		/// Paint itself
		/// </summary>
		/// <param name="e">event data</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			LinearGradientBrush brush = new LinearGradientBrush(new Point(0, 0), new Point(0, this.Height), this.backColor1, this.backColor2);
			g.FillRectangle(brush, 0, 0, this.Width, this.Height);
			g.DrawLine(Pens.Black, 0, this.Height - 1, this.Width, this.Height - 1);
			g.DrawString(this.Text, this.Font, Brushes.Black, 2, this.Height / 2 - this.Font.Height / 2);
		}
	}
}
