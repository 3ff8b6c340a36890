// Stand-in for the maker's Windows Forms controls (Sage.Windows.Forms.Controls), which can't be
// had here: a message box that remembers "don't show again" (in DoNotShowAgain.txt in the
// configured system folder), a message box with custom button texts, and the Win32 message
// numbers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Sage.Windows.Forms.Controls
{
	public enum WM
	{
		PAINT = 0x000F,
		TIMER = 0x0113
	}

	public class DoNotShowAgainMessageBox : Form
	{
		private readonly string _entry;
		private Label _messageLabel;
		private CheckBox _doNotShowCheckBox;
		private Button _okButton;
		private Button _cancelButton;

		public DoNotShowAgainMessageBox(string key, string property)
		{
			_entry = key + "|" + property;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this._messageLabel = new Label();
			this._doNotShowCheckBox = new CheckBox();
			this._okButton = new Button();
			this._cancelButton = new Button();
			this.SuspendLayout();
			// 
			// _messageLabel
			// 
			this._messageLabel.Location = new Point(12, 12);
			this._messageLabel.Name = "_messageLabel";
			this._messageLabel.Size = new Size(396, 80);
			// 
			// _doNotShowCheckBox
			// 
			this._doNotShowCheckBox.Location = new Point(12, 100);
			this._doNotShowCheckBox.Name = "_doNotShowCheckBox";
			this._doNotShowCheckBox.Size = new Size(250, 20);
			this._doNotShowCheckBox.Text = "Don't show this message again";
			// 
			// _okButton
			// 
			this._okButton.DialogResult = DialogResult.OK;
			this._okButton.Location = new Point(252, 130);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new Size(75, 23);
			this._okButton.Text = "OK";
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = DialogResult.Cancel;
			this._cancelButton.Location = new Point(333, 130);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new Size(75, 23);
			this._cancelButton.Text = "Cancel";
			this._cancelButton.Visible = false;
			// 
			// DoNotShowAgainMessageBox
			// 
			this.AcceptButton = this._okButton;
			this.ClientSize = new Size(420, 165);
			this.Controls.Add(this._messageLabel);
			this.Controls.Add(this._doNotShowCheckBox);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DoNotShowAgainMessageBox";
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		private static string SuppressedFile
		{
			get { return Path.Combine(Sage.Configuration.Paths.Accounting.SystemFolder, "DoNotShowAgain.txt"); }
		}

		/// <summary>
		/// False once "don't show again" was ticked for this key and property.
		/// </summary>
		public bool ShouldShowMessage
		{
			get { return !File.Exists(SuppressedFile) || Array.IndexOf(File.ReadAllLines(SuppressedFile), _entry) < 0; }
		}

		public string DialogTitle
		{
			get { return Text; }
			set { Text = value; }
		}

		public string MessageText
		{
			get { return _messageLabel.Text; }
			set { _messageLabel.Text = value; }
		}

		public bool ShowCancel
		{
			get { return CancelButton != null; }
			set
			{
				_cancelButton.Visible = value;
				CancelButton = value ? _cancelButton : null;
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (_doNotShowCheckBox.Checked && ShouldShowMessage)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(SuppressedFile));
				File.AppendAllText(SuppressedFile, _entry + Environment.NewLine);
			}
			base.OnFormClosed(e);
		}
	}

	public class TaskMessageBoxOptions
	{
		/// <summary>
		/// Only the custom button texts are used by this stand-in.
		/// </summary>
		public TaskMessageBoxOptions(bool verificationChecked, string verificationText, Dictionary<DialogResult, string> customButtonText, bool allowCancellation)
		{
			CustomButtonText = customButtonText;
		}

		public Dictionary<DialogResult, string> CustomButtonText { get; private set; }
	}

	/// <summary>
	/// A message box with details under the text and the custom button texts of its options.
	/// </summary>
	public static class TaskMessageBox
	{
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, TaskMessageBoxOptions options, string details)
		{
			DialogResult[] results;
			switch (buttons)
			{
				case MessageBoxButtons.OKCancel: results = new[] { DialogResult.OK, DialogResult.Cancel }; break;
				case MessageBoxButtons.YesNo: results = new[] { DialogResult.Yes, DialogResult.No }; break;
				case MessageBoxButtons.YesNoCancel: results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
				case MessageBoxButtons.RetryCancel: results = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
				case MessageBoxButtons.AbortRetryIgnore: results = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }; break;
				default: results = new[] { DialogResult.OK }; break;
			}
			using (Form form = new Form())
			{
				form.Text = caption;
				form.Name = "TaskMessageBox";
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MaximizeBox = false;
				form.MinimizeBox = false;
				form.StartPosition = FormStartPosition.CenterScreen;
				form.ClientSize = new Size(440, 170);
				form.Controls.Add(new Label { Text = text, Location = new Point(12, 12), Size = new Size(416, 40) });
				form.Controls.Add(new Label { Text = details, Location = new Point(12, 56), Size = new Size(416, 60) });
				for (int i = 0; i < results.Length; i++)
				{
					string buttonText;
					if (options == null || options.CustomButtonText == null || !options.CustomButtonText.TryGetValue(results[i], out buttonText))
					{
						buttonText = results[i].ToString();
					}
					Button button = new Button { Text = buttonText, DialogResult = results[i], Name = results[i].ToString(), Size = new Size(100, 26) };
					button.Location = new Point(form.ClientSize.Width - (results.Length - i) * 106, 130);
					form.Controls.Add(button);
					if (results[i] == DialogResult.Cancel)
					{
						form.CancelButton = button;
					}
				}
				return form.ShowDialog();
			}
		}
	}
}
