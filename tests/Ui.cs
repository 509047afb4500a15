using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SPStudio.Tests
{
	/// <summary>
	/// Closes the main windows that a test leaves open, failed or not, so that the run can end.
	/// </summary>
	public class UiTest : IDisposable
	{
		public void Dispose()
		{
			foreach(Form f in new ArrayList(Application.OpenForms))
				if(f is Desktop)
					f.Close();
		}
	}

	/// <summary>
	/// Drives the program as a user does: menu items by their text, controls by their name, and
	/// each modal dialog answered by the test while the code that opened it waits.
	/// </summary>
	static class Ui
	{
		/// <summary>
		/// The main window, shown as the program shows it.
		/// </summary>
		public static Desktop desktop()
		{
			Desktop d = new Desktop();
			d.Show();
			return d;
		}

		public static MenuItem item(Form form, params string[] path)
		{
			Menu menu = form.Menu;
			foreach(string text in path)
			{
				MenuItem found = null;
				foreach(MenuItem m in menu.MenuItems)
					if(m.Text == text)
						found = m;
				menu = found ?? throw new ArgumentException("no menu item " + text);
			}
			return (MenuItem)menu;
		}

		public static void click(Form form, params string[] path)
		{
			item(form, path).PerformClick();
		}

		public static Control control(Form form, string name)
		{
			return form.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// A handler answering a dialog: fills the named text boxes, then clicks the named button.
		/// </summary>
		public static Action<Form> fill(string button, params string[] nameValues)
		{
			return f =>
			{
				for(int i = 0; i < nameValues.Length; i += 2)
					control(f, nameValues[i]).Text = nameValues[i + 1];
				((Button)control(f, button)).PerformClick();
			};
		}

		/// <summary>
		/// Runs the action; each modal dialog it opens gets the next answer, and each message box
		/// is closed. A dialog left open with no answer to give is closed after a minute, so a
		/// broken test fails instead of hanging. Returns the messages shown. A timer
		/// does not tick again while its tick runs, so message boxes that an answer opens are
		/// closed by a second one.
		/// </summary>
		public static ArrayList answering(Action action, params Action<Form>[] answers)
		{
			ArrayList messages = new ArrayList();
			ArrayList closed = new ArrayList();
			int next = 0;
			DateTime since = DateTime.Now;
			Timer dialogs = new Timer();
			Timer boxes = new Timer();
			dialogs.Interval = boxes.Interval = 20;
			boxes.Tick += delegate
			{
				foreach(Form f in new ArrayList(Application.OpenForms))
				{
					FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					if(text != null && f.Visible)
					{
						// A box may need closing more than once, but counts once.
						if(!closed.Contains(f))
						{
							closed.Add(f);
							messages.Add(text.GetValue(f));
						}
						f.Close();
					}
				}
			};
			dialogs.Tick += delegate
			{
				foreach(Form f in new ArrayList(Application.OpenForms))
				{
					if(f.Visible && f.Modal && f.GetType().Assembly == typeof(Desktop).Assembly)
					{
						if(next < answers.Length)
						{
							answers[next++](f);
							since = DateTime.Now;
						}
						else if(DateTime.Now - since > TimeSpan.FromMinutes(1))
							f.Close();
						return;
					}
				}
			};
			dialogs.Start();
			boxes.Start();
			try
			{
				action();
			}
			finally
			{
				dialogs.Dispose();
				boxes.Dispose();
			}
			return messages;
		}

		public static string tempDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "spstudio-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string image(string dir, string name, int width, int height)
		{
			string file = Path.Combine(dir, name);
			using(Bitmap b = new Bitmap(width, height))
				b.Save(file, System.Drawing.Imaging.ImageFormat.Png);
			return file;
		}

		/// <summary>
		/// Writes a workspace file in the layout Workspace.save writes; each image is a file, a
		/// degree and one outline of x, y pairs.
		/// </summary>
		public static string wks(string dir, string name, double fov, int width, int height, params object[] images)
		{
			StringWriter w = new StringWriter();
			w.WriteLine(dir); w.WriteLine(name); w.WriteLine(fov); w.WriteLine(0);
			w.WriteLine(-width); w.WriteLine(-height); w.WriteLine(height); w.WriteLine(width); w.WriteLine(height);
			for(int i = 0; i < images.Length; i += 3)
			{
				w.WriteLine("BEGIN_IMAGE"); w.WriteLine(images[i]); w.WriteLine(images[i + 1]);
				int[] outline = (int[])images[i + 2];
				if(outline.Length > 0)
				{
					w.WriteLine("BEGIN_GROUP");
					foreach(int v in outline)
						w.WriteLine(v);
					w.WriteLine("END_GROUP");
				}
				w.WriteLine("END_IMAGE");
			}
			string file = Path.Combine(dir, name + ".wks");
			File.WriteAllText(file, w.ToString());
			return file;
		}

		public static object call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
		}

		public static object field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}
	}
}
