// Stand-in for the maker's Windows API wrappers (Sage.UI.WindowsAPI), which can't be had here.
// The folder browser hands on to WinForms' FolderBrowserDialog. WinHelp is a Windows viewer, so
// Win32WinHelp only reports the help file and context ids asked for on standard output.
using System;
using System.Windows.Forms;

namespace Sage.UI.WindowsAPI
{
	/// <summary>
	/// Enter in a control other than a button moves the focus on, as Tab does.
	/// </summary>
	public class EnterAsTabMessageFilter : IMessageFilter
	{
		private const int WM_KEYDOWN = 0x0100;

		public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg == WM_KEYDOWN && (Keys)(int)m.WParam == Keys.Enter)
			{
				Control control = Control.FromHandle(m.HWnd);
				Form form = control == null ? null : control.FindForm();
				if (form != null && !(control is ButtonBase))
				{
					form.SelectNextControl(control, true, true, true, true);
					return true;
				}
			}
			return false;
		}
	}

	[Flags]
	public enum BrowseFlags
	{
		ReturnOnlyFSDirs = 0x0001,
		ReturnOnlyFileSystemDirectories = ReturnOnlyFSDirs,
		DontGoBelowDomain = 0x0002,
		ShowStatusText = 0x0004,
		OnlyFileSystemAncestors = 0x0008,
		Validate = 0x0020,
		NewDialogStyle = 0x0040,
		CreateFolderButton = 0x10000
	}

	public class ShellFolderBrowser
	{
		public BrowseFlags BrowseFlags { get; set; }
		public string Title { get; set; }
		public string InitFolderPath { get; set; }
		public string FolderPath { get; private set; }

		public bool ShowDialog()
		{
			return ShowDialog(null);
		}

		/// <summary>
		/// True when a folder was chosen; FolderPath then holds it.
		/// </summary>
		public bool ShowDialog(IWin32Window owner)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.Description = Title;
				dialog.SelectedPath = InitFolderPath ?? string.Empty;
				dialog.ShowNewFolderButton = (BrowseFlags & (BrowseFlags.CreateFolderButton | BrowseFlags.NewDialogStyle)) != 0;
				if (dialog.ShowDialog(owner) != DialogResult.OK)
				{
					return false;
				}
				FolderPath = dialog.SelectedPath;
				return true;
			}
		}
	}

	public static class Win32WinHelp
	{
		public const uint HELP_CONTEXT = 0x0001;
		public const uint HELP_CONTEXTPOPUP = 0x0008;

		public static void ShowHelp(Control owner, string helpFile, uint command, uint majorId, uint minorId)
		{
			Console.WriteLine("WinHelp {0}: {1} context {2}/{3}", command == HELP_CONTEXTPOPUP ? "popup" : "topic", helpFile, majorId, minorId);
		}
	}
}

namespace Sage.UI.Help
{
	/// <summary>
	/// Keeps each control's help page and answers F1 and Help by reporting the help file and
	/// page asked for on standard output; the help viewer itself is not here.
	/// </summary>
	public class HelpProvider
	{
		private readonly System.Collections.Generic.Dictionary<Control, string> _files = new System.Collections.Generic.Dictionary<Control, string>();
		private readonly System.Collections.Generic.Dictionary<Control, string> _pages = new System.Collections.Generic.Dictionary<Control, string>();
		private Form _parent;

		public string FormHelpFile { get; set; }
		public string FormHelpTopicPage { get; set; }

		public Form Parent
		{
			get { return _parent; }
			set
			{
				_parent = value;
				_parent.HelpRequested += delegate(object sender, HelpEventArgs e) { ShowFormHelp(); e.Handled = true; };
			}
		}

		/// <summary>
		/// A null file makes the control use the form's help file.
		/// </summary>
		public void SetHelpFile(Control control, string helpFile)
		{
			_files[control] = helpFile;
		}

		public void SetHelpPage(Control control, string page)
		{
			if (!_pages.ContainsKey(control))
			{
				control.HelpRequested += OnControlHelpRequested;
			}
			_pages[control] = page;
		}

		public void ShowFormHelp()
		{
			Show(FormHelpFile, FormHelpTopicPage);
		}

		private void OnControlHelpRequested(object sender, HelpEventArgs e)
		{
			string helpFile;
			_files.TryGetValue((Control)sender, out helpFile);
			Show(helpFile ?? FormHelpFile, _pages[(Control)sender]);
			e.Handled = true;
		}

		private static void Show(string helpFile, string page)
		{
			Console.WriteLine("Help: {0} page {1}", Sage.Configuration.Paths.ResolveUrl(helpFile), page);
		}
	}
}
