using System.Drawing;

namespace PIMControls
{
	/// <summary>
	/// Helpers shared by the calendar's views
	/// </summary>
	internal class ControlUtilities
	{
		/// <summary>
		/// Returns the text as it is when it fits the width, otherwise the longest start of it
		/// followed by "..." that fits, or an empty string when not even "..." fits.
		/// </summary>
		/// <param name="g">graphics to measure with</param>
		/// <param name="f">font the text is drawn in</param>
		/// <param name="text">text to shorten</param>
		/// <param name="width">available width in pixels</param>
		internal static string ShortenString(Graphics g, Font f, string text, int width)
		{
			if (g.MeasureString(text, f).Width <= width)
			{
				return text;
			}

			for (int i = text.Length - 1; i >= 0; i--)
			{
				string shortText = text.Substring(0, i) + "...";
				if (g.MeasureString(shortText, f).Width <= width)
				{
					return shortText;
				}
			}
			return "";
		}
	}
}
