using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalsaNo.Tests
{
	/// <summary>
	/// Drives the program's windows from a test: private members through reflection, mouse
	/// events through the controls, and modal dialogs answered from a timer that ticks in
	/// their message loop.
	/// </summary>
	static class Ui
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public static readonly string Folder = Path.Combine(Path.GetTempPath(), "jalsano-tests-" + Guid.NewGuid().ToString("N"));

		public static T Get<T>(object owner, string field)
		{
			return (T)owner.GetType().GetField(field, Any).GetValue(owner);
		}

		/// <summary>
		/// Calls a method of the owner by name, the first one with that many parameters.
		/// </summary>
		public static object Call(object owner, string method, params object[] args)
		{
			MethodInfo m = owner.GetType().GetMethods(Any).First(x => x.Name == method && x.GetParameters().Length == args.Length);
			try { return m.Invoke(owner, args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		/// <summary>
		/// Clicks a menu or control handler of the form: Click(form, "menuItem2_Click").
		/// </summary>
		public static void Click(object owner, string handler)
		{
			Call(owner, handler, null, EventArgs.Empty);
		}

		/// <summary>
		/// Runs the action; each modal dialog that opens meanwhile is handed to the next answer.
		/// </summary>
		public static void Answer(Action action, params Action<Form>[] answers)
		{
			int next = 0;
			Exception failure = null;
			HashSet<Form> seen = new HashSet<Form>();
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && !seen.Contains(f));
				if (dialog == null)
					return;
				seen.Add(dialog);
				try
				{
					if (next >= answers.Length)
						throw new InvalidOperationException("Unexpected dialog: " + dialog.Text + " " + Message(dialog));
					answers[next++](dialog);
				}
				catch (Exception e)
				{
					failure = failure ?? e;
					dialog.Close();
				}
			};
			timer.Start();
			try { action(); }
			finally { timer.Stop(); timer.Dispose(); }
			if (failure != null)
				throw failure;
			Assert.Equal(answers.Length, next);
		}

		public static string Message(Form box)
		{
			FieldInfo text = box.GetType().GetField("msgbox_text", Any);
			return text == null ? null : (string)text.GetValue(box);
		}

		/// <summary>
		/// An answer that expects a message box with this text and presses OK.
		/// </summary>
		public static Action<Form> Expect(string message)
		{
			return box => { Assert.Equal(message, Message(box)); Press(box, "OK"); };
		}

		/// <summary>
		/// An answer for a file dialog: types the path, picks the filter, and opens or saves.
		/// </summary>
		public static Action<Form> File(string path, int filterIndex = 0)
		{
			return dialog =>
			{
				List<ComboBox> boxes = All(dialog).OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)).ToList();
				if (filterIndex > 0)
					boxes.First(c => c.DropDownStyle == ComboBoxStyle.DropDownList).SelectedIndex = filterIndex - 1;
				boxes.First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				Button button = All(dialog).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save");
				button.PerformClick();
			};
		}

		public static void Press(Form dialog, string text)
		{
			All(dialog).OfType<Button>().First(b => b.Text == text).PerformClick();
		}

		public static IEnumerable<Control> All(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				yield return c;
				foreach (Control k in All(c))
					yield return k;
			}
		}

		/// <summary>
		/// Raises a mouse event on the control, as the pointer would: "Down", "Move" or "Up".
		/// </summary>
		public static void Mouse(Control control, string what, int x, int y, MouseButtons button = MouseButtons.Left)
		{
			Call(control, "OnMouse" + what, new MouseEventArgs(button, what == "Move" ? 0 : 1, x, y, 0));
		}

		public static void Drag(Control control, int x1, int y1, int x2, int y2)
		{
			Mouse(control, "Down", x1, y1);
			Mouse(control, "Move", (x1 + x2) / 2, (y1 + y2) / 2);
			Mouse(control, "Move", x2, y2);
			Mouse(control, "Up", x2, y2);
		}

		/// <summary>
		/// What the control paints, through its own paint handlers.
		/// </summary>
		public static Bitmap Snapshot(Control control)
		{
			Bitmap image = new Bitmap(control.Width, control.Height);
			control.DrawToBitmap(image, new Rectangle(0, 0, control.Width, control.Height));
			return image;
		}

		/// <summary>
		/// Writes a picture of one colour, with more drawn on it, and returns its path.
		/// </summary>
		public static string Picture(string name, int width, int height, Color color, Action<Graphics> draw = null)
		{
			Directory.CreateDirectory(Folder);
			string path = Path.Combine(Folder, name);
			using (Bitmap image = new Bitmap(width, height))
			using (Graphics g = Graphics.FromImage(image))
			{
				g.Clear(color);
				if (draw != null)
					draw(g);
				image.Save(path, name.EndsWith(".jpg") ? ImageFormat.Jpeg : ImageFormat.Png);
			}
			return path;
		}

		/// <summary>
		/// A shown main window with both pictures opened through its drop handlers.
		/// </summary>
		public static Form1 Open(string left, string right)
		{
			Form1 form = new Form1();
			form.Show();
			if (left != null)
				Drop(form, "pictureBox1_DragDrop", left);
			if (right != null)
				Drop(form, "pictureBox2_DragDrop", right);
			return form;
		}

		public static void Drop(Form1 form, string handler, string path)
		{
			DataObject data = new DataObject(DataFormats.FileDrop, new string[] { path });
			Call(form, handler, null, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
		}

		public static void AssertColor(Color expected, Color actual, int tolerance = 2)
		{
			Assert.True(Math.Abs(expected.R - actual.R) <= tolerance && Math.Abs(expected.G - actual.G) <= tolerance && Math.Abs(expected.B - actual.B) <= tolerance,
				"expected " + expected + " but got " + actual);
		}
	}
}
