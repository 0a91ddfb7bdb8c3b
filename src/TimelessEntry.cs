using System.Drawing;

namespace PIMControls
{
	/// <summary>
	/// Holds informationen for a entry in a timeless calendar area
	/// </summary>
	public class TimelessEntry
	{
		private string id;
		private string subject;
		private Bitmap bitmap;
		private Color color;
		private bool writeAccess;
		private string infoText;

		/// <summary>
		/// Stores all values as given; nothing is checked, so subject, id or bitmap may be null.
		/// The bitmap and color are visible only inside this assembly.
		/// </summary>
		public TimelessEntry(string id,string subject, string infoText, Bitmap bitmap, Color color, bool writeAccess)
		{
			this.id=id;
			this.subject = subject;
			this.infoText = infoText;
			this.bitmap = bitmap;
			this.color = color;
			this.writeAccess = writeAccess;
		}

		/// <summary>
		/// Returns the subject so list-style controls show it as the entry's text.
		/// </summary>
		public override string ToString()
		{
			return subject;
		}

		/// <summary>
		/// ID to associate this timeless entry with an object
		/// </summary>
		public string Id
		{
			get
			{
				return id;
			}
		}

		/// <summary>
		/// Gets the subjects or title of the timeless entry
		/// </summary>
		public string Subject
		{
			get
			{
				return subject;
			}
		}

		/// <summary>
		/// Gets the text used as ToolTip for this timeless entry
		/// </summary>
		public string InfoText
		{
			get 
			{
				return infoText;
			}
		}

		/// <summary>
		/// Gets the bitmap for this this timeless entry
		/// </summary>
		internal Bitmap Bitmap
		{
			get
			{
				return bitmap;
			}
		}

		/// <summary>
		/// Gets the background color for this bitmap
		/// </summary>
		internal Color Color
		{
			get
			{
				return color;
			}
		}

		/// <summary>
		/// Gets if this item is writeable
		/// </summary>
		public bool WriteAccess
		{
			// Read-only after construction; a change of write access needs a new entry.
			get
			{
				return this.writeAccess;
			}
		}

	}
}
