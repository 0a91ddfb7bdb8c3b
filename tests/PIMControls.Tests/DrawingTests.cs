/*
 * Checks three drawing helpers on their own, with no shown control: which of a date's bitmaps
 * suits a height, what a Bullet paints in each mode with and without an icon, and how
 * ShortenString cuts text to a pixel width.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using Xunit;

namespace PIMControls.Tests
{
	public class DrawingTests
	{
		[Fact]
		public void GetFittingBitmap_ChoosesByTheAvailableHeight()
		{
			ArrayList fitmaps = Ui.Fitmaps(Color.Red);
			CalendarDate date = new CalendarDate("a", "ann", "s", "i", fitmaps, Color.Red, DateTime.Today, DateTime.Today, false, true, false);
			// Each height picks the largest of the 16, 24, 32 and 48 pixel bitmaps that is not
			// taller than it, so 31 gives 24 and 47 gives 32.
			Assert.Equal(new[] { 0, 1, 1, 2, 2, 3 }, new[] { 23, 24, 31, 32, 47, 48 }.Select(h => fitmaps.IndexOf(date.GetFittingBitmap(h))));
		}

		[Fact]
		public void BulletDraw_DrawsTheIconTheColourBarOrNothing()
		{
			Bitmap icon = (Bitmap)Ui.Fitmaps(Color.Blue)[0];
			string[] drawn = new string[4];
			int i = 0;
			foreach (Bitmap bitmap in new[] { icon, null })
			{
				foreach (BulletDrawMode mode in new[] { BulletDrawMode.DRAW_ICON_OR_SYMBOL, BulletDrawMode.DRAW_ONLY_WHEN_ICON })
				{
					Bitmap canvas = new Bitmap(20, 20);
					using (Graphics g = Graphics.FromImage(canvas))
					{
						g.Clear(Color.White);
						int width = new Bullet(bitmap, Color.Red, new Size(10, 10)).Draw(g, 0, 0, mode);
						drawn[i++] = width + " " + canvas.GetPixel(5, 5).Name;
					}
				}
			}
			// The blue icon is drawn in both modes. Without an icon, a red bar is drawn; in
			// DRAW_ONLY_WHEN_ICON nothing is drawn and the width returned is 0.
			Assert.Equal(new[] { "10 ff0000ff", "10 ff0000ff", "10 ffff0000", "0 ffffffff" }, drawn);
		}

		[Fact]
		public void ShortenString_KeepsFittingTextAndCutsTheRestWithDots()
		{
			using (Graphics g = Graphics.FromImage(new Bitmap(10, 10)))
			{
				Font font = new Font("Arial", 9);
				string text = "A long subject for a small block";
				int width = (int)g.MeasureString("A long...", font).Width + 1;
				Assert.Equal(text, ControlUtilities.ShortenString(g, font, text, 1000));
				Assert.Equal("A long...", ControlUtilities.ShortenString(g, font, text, width));
				// A width too narrow even for the dots yields an empty string.
				Assert.Equal("", ControlUtilities.ShortenString(g, font, text, 1));
			}
		}
	}
}
