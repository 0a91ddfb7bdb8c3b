/*
 * Asks the dialog questions for real and answers them through Ui.Box, whose timer finds the open
 * message box and clicks a button. Each check compares the returned answer together with the box's
 * title and text. A ListBox check covers TypedLabel.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PIMControls.Tests
{
	public class UserDialogsTests
	{
		/// <summary>
		/// Asks, reads the message box that opens and presses the answer's button.
		/// </summary>
		static string Answer(Func<DialogResult> ask, DialogResult answer)
		{
			DialogResult result = DialogResult.None;
			// The button is found by the answer's enum name, so it must be labelled exactly
			// "Cancel" or "Yes".
			string shown = Ui.Box(() => result = ask(), box => box.Controls.OfType<Button>().Single(b => b.Text == answer.ToString()).PerformClick());
			return result + " " + shown;
		}

		[Fact]
		public void Questions_ShowTheResourceTextsAndReturnTheAnswer()
		{
			UserDialogs dialogs = new UserDialogs(Ui.Strings, new CultureInfo("de-DE"));
			Assert.Equal("Cancel Change recurring appointment: " + Ui.Strings.GetString("TXT_CHANGE_ALL_RECURRINGS"),
				Answer(dialogs.AskAffectAllRecurrings, DialogResult.Cancel));
			// Both the user's name and id go into the question text.
			Assert.Equal("Yes Remove calendar: Remove the calendar of Ann Smith (ann)?",
				Answer(() => dialogs.AskDeleteUser("ann", "Ann Smith"), DialogResult.Yes));
		}
	}

	public class TypedLabelTests
	{
		[Fact]
		public void ListControl_ShowsATypedLabelByItsText()
		{
			ListBox list = new ListBox();
			Bitmap icon = new Bitmap(16, 16);
			using (Ui.Show(list))
			{
				list.Items.Add(new TypedLabel("k1", "Groceries", Color.Red, icon, 2));
				Assert.Equal("Groceries", list.GetItemText(list.Items[0]));
				TypedLabel label = (TypedLabel)list.Items[0];
				// The indentation comes back as a byte.
				Assert.Equal(new object[] { "k1", Color.Red, icon, (byte)2 }, new object[] { label.Key, label.Color, label.Bitmap, label.Indentation });
			}
		}
	}
}
