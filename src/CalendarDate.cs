using System;
using System.Collections;
using System.Drawing;

namespace PIMControls
{
	/// <summary>
	/// Represents an abstract model for an appointment
	///	Is used to determine location and length of a date. 
	/// </summary>
	public class CalendarDate
	{
		private string id;
		private string userId;
		private bool writeAccess;
		private DateTime start;
		private DateTime end;
		private bool isAllDay;
		private string subject;
		private ArrayList fitmaps;
		private Color color;
		private string infoText;
		/// <summary>
		/// Stored but never read within this class.
		/// </summary>
		private bool privateProtection;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="subject">Appointment subject</param>
		/// <param name="infoText">Tooltip for the appointment</param>
		/// <param name="fitmaps">must contain bitmaps in four different sizes (according to: GetFittingBitmap(int maxHeight)</param>
		/// <param name="color">back color of appointment</param>
		/// <param name="start">start of appointment</param>
		/// <param name="end">end of appointment</param>
		/// <param name="isAllDay">indicates if this appointment is a all day appointment</param>
		public CalendarDate(string id, string userId, string subject, string infoText, ArrayList fitmaps, Color color, 
			DateTime start, DateTime end, bool isAllDay, bool writeAccess, bool privateProtection)
		{
			this.writeAccess = writeAccess;
			this.id = id;
			this.userId = userId;
			this.start = start;
			this.end = end;
			this.isAllDay = isAllDay;
			this.subject = subject;
			this.fitmaps = fitmaps;
			this.color = color;
			this.infoText = infoText;
			this.privateProtection = privateProtection;
		}

		/// <summary>
		/// Gets the bitmap is the smallest possible size - but at least 16 pixel
		/// </summary>
		/// <param name="maxHeight">height which is available for the bitmap</param>
		internal Bitmap GetFittingBitmap(int maxHeight)
		{
			// Picks by the available height: under 24 takes index 0, under 32 index 1, under 48
			// index 2, otherwise index 3. A height of 30 gives index 1. The list must hold four
			// bitmaps in ascending size, or the cast or index fails.
			if (maxHeight < 24)
				return (Bitmap)fitmaps[0];

			if (maxHeight < 32)
				return (Bitmap)fitmaps[1];

			if (maxHeight < 48) 
				return (Bitmap)fitmaps[2];
			
			return (Bitmap)fitmaps[3];
		}

		/// <summary>
		/// Sets the fitting bitmaps
		/// </summary>
		/// 
		/// <remarks>Are set when these bitmap sizes will be used later on.</remarks>
		internal ArrayList Fitmaps
		{
			// Replaces the whole list without a size check, so the four-entry rule for
			// GetFittingBitmap must be kept by the caller.
			set
			{
				this.fitmaps = value;
			}
		}

		/// <summary>
		/// Gets the tooltip for the appointment
		/// </summary>
		internal string InfoText
		{
			get
			{
				return infoText;
			}
		}

		/// <summary>
		/// Get or sets the appointment subject
		/// </summary>
		/// 
		/// <remarks>Should contain a small bitmap as first characters (max 16x16 pixel)</remarks>
		internal string Subject
		{
			get
			{
				return subject;
			}

			set
			{
				this.subject = value;
			}
		}

		/// <summary>
		/// Gets a ID of this appointment - which is set in the constructor
		/// </summary>
		internal string Id
		{
			get
			{
				return id;
			}
		}

		/// <summary>
		/// Gets user id for appointment
		/// </summary>
		internal string UserId
		{
			get
			{
				return userId;
			}
		}

		/// <summary>
		/// Checks if the item is writable
		/// </summary>
		internal bool WriteAccess
		{
			get
			{
				return writeAccess;
			}
		}


		/// <summary>
		/// Gets or sets the start date of an appointment
		/// </summary>
		internal DateTime Start
		{
			get
			{
				return start;
			}

			// Start and End are set independently with no ordering check, so a move or resize can
			// leave End before Start unless the caller sets both consistently.
			set
			{
				start = value;
			}
		}

		/// <summary>
		/// Gets or sets the end date of an appointment
		/// </summary>
		internal DateTime End
		{
			get
			{
				return end;
			}
			set
			{
				end = value;
			}
		}


		/// <summary>
		/// Gets if the appointment is a all day appointment
		/// </summary>
		internal bool IsAllDay
		{
			get
			{
				return isAllDay;
			}
		}

		/// <summary>
		/// Gets the color of the appointment
		/// </summary>
		internal Color Color
		{
			get
			{
				return color;
			}
		}
		
	}
}
