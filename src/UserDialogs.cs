using System.Windows.Forms;
using System.Resources;
using System.Globalization;

namespace PIMControls
{
	/// <summary>
	/// Message boxes whose texts are taken from the calendar's resources in the given culture.
	/// </summary>
	public class UserDialogs
	{
		/// <summary>
		/// Some culture information
		/// </summary>
		protected CultureInfo currentCulture;
		/// <summary>
		/// Resource manager to get localized strings
		/// </summary>
		protected ResourceManager rm;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="rm">calendar's resource manager</param>
		/// <param name="culture">culture information</param>
		public UserDialogs(ResourceManager rm, CultureInfo culture)
		{
			this.rm = rm;
			this.currentCulture = culture;
		}

		/// <summary>
		/// Ask whether or not a change should affect all occurrences.
		/// </summary>
		/// <returns>Possible responses are: DialogResult.Yes=all, DialogResult.No=single, DialogResult.Cancel=exit</returns>
		public DialogResult AskAffectAllRecurrings()
		{

			// Yes applies the change to all occurrences, No to this one only, and Cancel aborts
			// it.
			return MessageBox.Show(rm.GetString ("TXT_CHANGE_ALL_RECURRINGS", currentCulture),
								   rm.GetString("TXT_CHANGE_RECURRINGS", currentCulture),
								   MessageBoxButtons.YesNoCancel);
		}

		/// <summary>
		/// Ask user to delete an associate/other calendar's user's calendar
		/// </summary>
		/// <param name="login">user's login name</param>
		/// <param name="fullName">user's real name</param>
		/// <returns>Dialog result</returns>
		public DialogResult AskDeleteUser(string login, string fullName)
		{
			// The format string receives login as {0} and fullName as {1}.
			string text = string.Format(rm.GetString ("FORMAT_DELETE_USER", currentCulture), login, fullName);
			return MessageBox.Show(text, rm.GetString ("HEADER_DELETE_USER", currentCulture), MessageBoxButtons.YesNo);
		}
	}
}
