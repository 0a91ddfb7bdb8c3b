/*
 * Draws a small marker, either a bitmap or a filled bar in a fixed color, centred inside a box of
 * fixed size, and reports how much horizontal space the drawing used. The constructor fixes the
 * drawn size once, and each Draw call only centres that size at the given offsets.
 */
using System;
using System.Drawing;
namespace PIMControls {
	public class Bullet {
		private Rectangle bounds;
		private Bitmap bitmap;
		private Color color;
		/// <summary>
		/// Size actually drawn. With a bitmap it never exceeds the box in either dimension; without
		/// one it is the narrow bar chosen below.
		/// </summary>
		private Size bulletSize;
		
		public Bullet(Bitmap bitmap, Color color, Size totalSize) {
			this.bounds = new Rectangle(0,0,totalSize.Width, totalSize.Height);
			this.bitmap = bitmap;
			this.color = color;
			if(bitmap != null) {
				// Each side is clamped on its own, so a 32x32 bitmap in a 16x20 box becomes 16x20
				// and is stretched to that shape when drawn.
				this.bulletSize = new Size(Math.Min(this.bitmap.Width, this.bounds.Width), Math.Min(this.bitmap.Height, this.bounds.Height));
			} else {
				// With no bitmap the marker is a bar at most 4 pixels wide and 4 pixels shorter
				// than the box; a 16x20 box gives a 4x16 bar, leaving 2 pixels above and below
				// once centred.
				this.bulletSize = new Size(Math.Min(this.bounds.Width, 4), this.bounds.Height - 4);
			}
		}

		/// <summary>
		/// Returns the horizontal space used, so a caller can advance its left position.
		/// DRAW_ICON_OR_SYMBOL draws the bitmap or the bar and returns the box width;
		/// DRAW_ONLY_WHEN_ICON draws and returns the width only when a bitmap exists, and otherwise
		/// returns 0.
		/// </summary>
		public int Draw(Graphics gfx, int leftOffset, int topOffset, BulletDrawMode drawMode)
		{
			if (drawMode == BulletDrawMode.DRAW_ICON_OR_SYMBOL)
			{
				if (this.bitmap != null)
				{
					// Integer centring: for a 16x20 box and a 4x16 bar, x = 8 - 2 + leftOffset and
					// y = 10 - 8 + topOffset.
					int x = this.bounds.Width / 2 - bulletSize.Width / 2 + leftOffset;
					int y = this.bounds.Height / 2 - bulletSize.Height / 2 + topOffset;
					// The image is drawn at the clamped bulletSize, so a bitmap larger than the box
					// is scaled down to fit it.
					gfx.DrawImage(
						this.bitmap,
						x,
						y,
						this.bulletSize.Width,
						this.bulletSize.Height); // image + bullet coordinates
				}
				else
				{
					int x = this.bounds.Width / 2 - bulletSize.Width / 2 + leftOffset;
					int y = this.bounds.Height / 2 - bulletSize.Height / 2 + topOffset;
					SolidBrush brush = new SolidBrush(this.color);
					gfx.FillRectangle(brush, x, y, this.bulletSize.Width, this.bulletSize.Height);
					// A new brush is created on each call, so it is disposed here to release its
					// GDI handle.
					brush.Dispose();
				}
				return this.bounds.Width;
			}
			else if (drawMode == BulletDrawMode.DRAW_ONLY_WHEN_ICON)
			{
				if (this.bitmap != null)
				{
					int x = this.bounds.Width / 2 - bulletSize.Width / 2 + leftOffset;
					int y = this.bounds.Height / 2 - bulletSize.Height / 2 + topOffset;
					gfx.DrawImage(
						this.bitmap,
						x,
						y,
						this.bulletSize.Width,
						this.bulletSize.Height); // image + bullet coordinates
					return this.bounds.Width;
				}
			}
			return 0;
		}

	
		
		public Rectangle Bounds {
			get {
				return this.bounds;
			}
		}
		
		public int Width {
			get {
				return this.bounds.Width;
			}
		}
	}
}
