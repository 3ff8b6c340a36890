using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Each test starts with an empty company registry and its own temporary folder for data
	/// folders.
	/// </summary>
	public abstract class FolderTest : IDisposable
	{
		protected readonly string Root = Path.Combine(Path.GetTempPath(), "dft-" + Guid.NewGuid().ToString("N"));

		protected FolderTest()
		{
			foreach (string file in new[] { "Companies.xml", "DoNotShowAgain.txt", "GL.exe", "AP.exe" })
			{
				File.Delete(Path.Combine(SystemFolder, file));
			}
			Directory.CreateDirectory(Root);
		}

		protected static string SystemFolder
		{
			get { return Sage.Configuration.Paths.Accounting.SystemFolder; }
		}

		protected string NewFolder(string name)
		{
			string path = Path.Combine(Root, name);
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>
		/// A data folder whose ts.ctl names the company, with any further "Key=Value" lines.
		/// </summary>
		protected string CompanyFolder(string name, string company, params string[] lines)
		{
			string path = NewFolder(name);
			File.WriteAllLines(Path.Combine(path, "ts.ctl"), new[] { "CompanyName=" + company }.Concat(lines));
			return path;
		}

		protected static string ControlFile(string folder)
		{
			return File.ReadAllText(Path.Combine(folder, "ts.ctl"));
		}

		protected static string[] RegisteredPaths()
		{
			return new Sage.Business.CRE.CompanyManagementService().GetAllCompaniesAndFolders().Rows.Cast<System.Data.DataRow>()
				.Select(row => (string)row[Sage.Business.CRE.CompanyManagementServiceConstants.DataFolderPath]).ToArray();
		}

		protected static void RegisterDeveloperId()
		{
			Interop.tsObjectFactory.ObjectFactoryClass.RegisterDeveloperID("YOUR-DEVELOPER-ID");
		}

		public void Dispose()
		{
			Directory.Delete(Root, true);
		}
	}

	/// <summary>
	/// Answers the dialogs that a call opens, in order, from a timer on the calling thread: each
	/// step gets the topmost open form and returns true once it has acted on it. A dialog left
	/// unanswered for ten seconds is cancelled, and Dispose then fails the test.
	/// </summary>
	public sealed class DialogScript : IDisposable
	{
		private readonly Queue<Func<Form, bool>> _steps;
		private readonly Timer _timer = new Timer { Interval = 100 };
		private int _idleTicks;
		private bool _cancelled;
		public readonly List<string> Shown = new List<string>();

		public DialogScript(params Func<Form, bool>[] steps)
		{
			_steps = new Queue<Func<Form, bool>>(steps);
			_timer.Tick += delegate { Step(); };
			_timer.Start();
		}

		private void Step()
		{
			List<Form> forms = Application.OpenForms.Cast<Form>().Where(form => form.Visible).ToList();
			if (forms.Count == 0)
			{
				return;
			}
			Form top = forms.Last();
			if (_steps.Count > 0 && _steps.Peek()(top))
			{
				Shown.Add(TextOf(top));
				_steps.Dequeue();
				_idleTicks = 0;
			}
			else if (++_idleTicks > 100)
			{
				_timer.Stop();
				_cancelled = true;
				forms.ForEach(form => form.DialogResult = DialogResult.Cancel);
			}
		}

		/// <summary>
		/// The form's name and caption, and its message or labels.
		/// </summary>
		public static string TextOf(Form form)
		{
			FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			IEnumerable<string> texts = message != null ? new[] { (string)message.GetValue(form) } : All<Label>(form).Select(label => label.Text);
			return form.Name + " " + form.Text + " " + string.Join(" ", texts);
		}

		public static IEnumerable<T> All<T>(Control parent) where T : Control
		{
			foreach (Control child in parent.Controls.Cast<Control>().ToList())
			{
				if (child is T)
				{
					yield return (T)child;
				}
				foreach (T grandChild in All<T>(child))
				{
					yield return grandChild;
				}
			}
		}

		public static T Named<T>(Form form, string name) where T : Control
		{
			return All<T>(form).Single(control => control.Name == name);
		}

		/// <summary>
		/// On a form showing the given text: runs the action, then clicks the button once the
		/// timer's turn is over, so that what the click opens is answered by the next step.
		/// </summary>
		public static Func<Form, bool> Press(string button, string showing, Action<Form> first = null)
		{
			return form =>
			{
				if (!TextOf(form).Contains(showing))
				{
					return false;
				}
				if (first != null)
				{
					first(form);
				}
				Button target = All<Button>(form).First(b => b.Visible && (b.Text.Replace("&", "") == button || b.Name == button));
				form.BeginInvoke(new MethodInvoker(target.PerformClick));
				return true;
			};
		}

		/// <summary>
		/// Types the text into the named text box and leaves it, as the user would.
		/// </summary>
		public static void Type(Form form, string textBox, string text)
		{
			Named<TextBox>(form, textBox).Text = text;
			form.ValidateChildren();
		}

		public void Dispose()
		{
			_timer.Dispose();
			Assert.True(_steps.Count == 0 && !_cancelled, "Dialogs not reached or left unanswered; shown: " + string.Join(" / ", Shown));
		}
	}
}
