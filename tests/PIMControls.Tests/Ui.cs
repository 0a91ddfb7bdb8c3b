using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using PIMControls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PIMControls.Tests
{
	/// <summary>
	/// Plays the host: shows controls on a form under the display and reaches their handlers.
	/// </summary>
	internal static class Ui
	{
		internal static readonly ResourceManager Strings = new ResourceManager("PIMControls.Strings", typeof(Calendar).Assembly);
		internal static readonly DateTime Monday = new DateTime(2026, 12, 14);

		/// <summary>
		/// Shows a form first and then docks the control into it, as a host adds a control to its
		/// open window.
		/// </summary>
		internal static Form Show(Control control, DockStyle dock = DockStyle.Fill)
		{
			Form form = new Form();
			form.Size = new Size(1000, 700);
			form.StartPosition = FormStartPosition.Manual;
			form.Show();
			form.Controls.Add(control);
			control.Dock = dock;
			Pump();
			return form;
		}

		internal static Calendar NewCalendar(ViewTypes viewType, DateTime start, DateTime end, string culture = "de-DE")
		{
			return new Calendar("ann", "Ann", Strings, new CultureInfo(culture), viewType, start, end, true, true, true);
		}

		internal static void Pump()
		{
			for (int i = 0; i < 5; i++)
			{
				Application.DoEvents();
			}
		}

		/// <summary>
		/// All controls of a type below root, in the order of the control tree.
		/// </summary>
		internal static List<T> All<T>(Control root) where T : Control
		{
			List<T> found = new List<T>();
			foreach (Control c in root.Controls)
			{
				if (c is T)
				{
					found.Add((T)c);
				}
				found.AddRange(All<T>(c));
			}
			return found;
		}

		internal static DateView Block(Calendar calendar, string id)
		{
			return All<DateView>(calendar).Single(dv => dv.Id == id);
		}

		/// <summary>
		/// Calls a protected or private method, such as a control's own OnMouseDown.
		/// </summary>
		internal static object Call(object target, string name, params object[] args)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args.Length);
				if (m != null)
				{
					return m.Invoke(target, args);
				}
			}
			throw new MissingMethodException(name);
		}

		internal static object Get(object target, string name)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (f != null)
				{
					return f.GetValue(target);
				}
			}
			throw new MissingFieldException(name);
		}

		/// <summary>
		/// Runs the action and returns the title and text of a message box that it opens, after
		/// answer has closed it; null when none opens.
		/// </summary>
		internal static string Box(Action action, Action<Form> answer)
		{
			string shown = null;
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				timer.Stop();
				Form box = Application.OpenForms.Cast<Form>().Last(f => f.Modal);
				shown = box.Text + ": " + Get(box, "msgbox_text");
				answer(box);
			};
			timer.Start();
			action();
			timer.Stop();
			return shown;
		}

		internal static MouseEventArgs Mouse(MouseButtons button, int x, int y)
		{
			return new MouseEventArgs(button, 1, x, y, 0);
		}

		/// <summary>
		/// Four square bitmaps of 16, 24, 32 and 48 pixels filled with one colour.
		/// </summary>
		internal static ArrayList Fitmaps(Color color)
		{
			ArrayList fitmaps = new ArrayList();
			foreach (int size in new int[] { 16, 24, 32, 48 })
			{
				Bitmap bitmap = new Bitmap(size, size);
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(color);
				}
				fitmaps.Add(bitmap);
			}
			return fitmaps;
		}

		internal static void AddDate(Calendar calendar, string id, DateTime start, DateTime end, bool allDay = false)
		{
			calendar.AddDate(id, "ann", "Subject " + id, "Info " + id, Fitmaps(Color.Orange), Color.Orange, start, end, allDay, true, true, false);
		}

		/// <summary>
		/// What the control shows on the screen now, at most its top maxHeight pixels.
		/// </summary>
		internal static Bitmap Screen(Control control, int maxHeight = 400)
		{
			Pump();
			Size size = new Size(control.Width, Math.Min(control.Height, maxHeight));
			Bitmap bitmap = new Bitmap(size.Width, size.Height);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.CopyFromScreen(control.PointToScreen(Point.Empty), Point.Empty, size);
			}
			return bitmap;
		}

		internal static bool Shows(Bitmap image, Color color)
		{
			for (int x = 0; x < image.Width; x++)
			{
				for (int y = 0; y < image.Height; y++)
				{
					if (image.GetPixel(x, y).ToArgb() == color.ToArgb())
					{
						return true;
					}
				}
			}
			return false;
		}

		internal static bool SameImage(Bitmap a, Bitmap b)
		{
			for (int x = 0; x < a.Width; x++)
			{
				for (int y = 0; y < a.Height; y++)
				{
					if (a.GetPixel(x, y) != b.GetPixel(x, y))
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
