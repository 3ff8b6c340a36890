/*
 * Lets the user build a first data folder list, either by searching drives through a COM component
 * created from a ProgID or by opening a folder-specification dialog; when either returns OK the
 * form closes with OK itself. WinHelpProvider attaches F1 help to the form and its buttons: the
 * form's Tag supplies the major context ID and each control's Tag the minor one, used against a
 * help file whose full path is resolved once on first use.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Sage.Activation;
using Sage.Configuration;
using Sage.Diagnostics;
using Sage.UI.WindowsAPI;

namespace Sage.ApplicationServices.UI
{
	/// <summary>
	/// Summary description for FirstTimeDataFolderSelectWinForm.
	/// </summary>
	internal class FirstTimeDataFolderSelectWinForm : System.Windows.Forms.Form
	{
		#region Member Variables

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button _SearchBtn;
		private System.Windows.Forms.Button _specFoldersBtn;
		private System.Windows.Forms.Button _helpBtn;
		private System.Windows.Forms.Button _cancelBtn;
		private System.Windows.Forms.GroupBox groupBox1;
		private WinHelpProvider m_Helper;
		private System.ComponentModel.Container components = null;

		static readonly string HELP_FILE = "CORE.HLP";
		static readonly string TSDATAFOLDERUI_PROGID = "tsDataFolderUI.DataFolder";
		#endregion

		public FirstTimeDataFolderSelectWinForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// This must follow InitializeComponent, because the provider reads the form's Tag
			// ("9090") as its major ID and would get no value before the designer code sets it.
			m_Helper = new WinHelpProvider(this, HELP_FILE);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FirstTimeDataFolderSelectWinForm));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this._SearchBtn = new System.Windows.Forms.Button();
			this._specFoldersBtn = new System.Windows.Forms.Button();
			this._helpBtn = new System.Windows.Forms.Button();
			this._cancelBtn = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(256, 40);
			this.label1.TabIndex = 0;
			this.label1.Text = "If Solvinor data files exist on your computer, click [Search] or [Specify Folder" +
				"s] to build a data folder selection list.";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 64);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(256, 40);
			this.label2.TabIndex = 1;
			this.label2.Text = "If no Solvinor data files exist on your computer, click [Specify Folders] to set" +
				" up the location of your Solvinor data folders.";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(48, 120);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(312, 32);
			this.label3.TabIndex = 3;
			this.label3.Text = "Searching drives can take a long time depending on how many folders and drives the" +
				"re are on your computer.";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 120);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(32, 32);
			this.label4.TabIndex = 2;
			this.label4.Text = "Note:";
			// 
			// _SearchBtn
			// 
			this._SearchBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._SearchBtn.Location = new System.Drawing.Point(16, 24);
			this._SearchBtn.Name = "_SearchBtn";
			this._SearchBtn.Size = new System.Drawing.Size(96, 23);
			this._SearchBtn.TabIndex = 5;
			this._SearchBtn.Tag = "4";
			this._SearchBtn.Text = "&Search...";
			this._SearchBtn.Click += new System.EventHandler(this._SearchBtn_Click);
			// 
			// _specFoldersBtn
			// 
			this._specFoldersBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._specFoldersBtn.Location = new System.Drawing.Point(16, 56);
			this._specFoldersBtn.Name = "_specFoldersBtn";
			this._specFoldersBtn.Size = new System.Drawing.Size(96, 23);
			this._specFoldersBtn.TabIndex = 6;
			this._specFoldersBtn.Tag = "5";
			this._specFoldersBtn.Text = "S&pecify Folders...";
			this._specFoldersBtn.Click += new System.EventHandler(this._specFoldersBtn_Click);
			// 
			// _helpBtn
			// 
			this._helpBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._helpBtn.Location = new System.Drawing.Point(304, 160);
			this._helpBtn.Name = "_helpBtn";
			this._helpBtn.Size = new System.Drawing.Size(80, 23);
			this._helpBtn.TabIndex = 6;
			this._helpBtn.Tag = "3";
			this._helpBtn.Text = "&Help";
			this._helpBtn.Click += new System.EventHandler(this._helpBtn_Click);
			// 
			// _cancelBtn
			// 
			this._cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancelBtn.Location = new System.Drawing.Point(216, 160);
			this._cancelBtn.Name = "_cancelBtn";
			this._cancelBtn.Size = new System.Drawing.Size(80, 23);
			this._cancelBtn.TabIndex = 5;
			this._cancelBtn.Tag = "2";
			this._cancelBtn.Text = "Cancel";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this._specFoldersBtn,
																					this._SearchBtn});
			this.groupBox1.Location = new System.Drawing.Point(256, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(128, 96);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Selection tools";
			// 
			// FirstTimeDataFolderSelectWinForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this._cancelBtn;
			this.ClientSize = new System.Drawing.Size(394, 190);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBox1,
																		  this._helpBtn,
																		  this._cancelBtn,
																		  this.label4,
																		  this.label3,
																		  this.label2,
																		  this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FirstTimeDataFolderSelectWinForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Tag = "9090";
			this.Text = "Data Folder Selection";
			this.Load += new System.EventHandler(this.FirstTimeDataFolderSelectWinForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Form events

		private void _specFoldersBtn_Click(object sender, System.EventArgs e)
		{
			ProvideFolderList specFolders = new ProvideFolderList();
			
			// The form closes only on OK, so cancelling the dialog leaves this form open for
			// another choice.
			if( specFolders.ShowDialog(this.Handle) == (int)DialogResult.OK)
			{
				this.DialogResult  = DialogResult.OK;
				this.Close();
			}
		}

		private void _SearchBtn_Click(object sender, System.EventArgs e)
		{
			// If no component is returned, the click does nothing and the form stays open.
			IFolderSearch search = (IFolderSearch) TypeFactory.CreateCOMComponent(TSDATAFOLDERUI_PROGID);

			if( search != null)
			{
				if(search.DataFolderSearch() == DialogResult.OK)
				{
					this.DialogResult  = DialogResult.OK;
					this.Close();
				}
			}
		}

		private void _helpBtn_Click(object sender, System.EventArgs e)
		{
			m_Helper.ShowHelp();
		}
		#endregion

		#region Form event handlers

		private void FirstTimeDataFolderSelectWinForm_Load(object sender, System.EventArgs e)
		{
			// The form itself was hooked in the provider's constructor; these calls add each
			// button so F1 on it shows its own popup.
			m_Helper.SetPopupHelpHandler(this._SearchBtn);
			m_Helper.SetPopupHelpHandler(this._specFoldersBtn);
			m_Helper.SetPopupHelpHandler(this._helpBtn);
			m_Helper.SetPopupHelpHandler(this._cancelBtn);
		}

		#endregion

	}

	/// <summary>
	/// Helper class to do help context processing for Win32 windows.
	///
	/// Win32 help files map onto the various windows either by ID or by title.
	/// This class maps onto help file navigation via ID.
	///
	///  Basic help dialog can navigate by control ID whenever F1 popup help is triggered.
	///
	///  The win form control tag property is expected to provide the minor ID for context
	///  navigation.
	/// </summary>
	public class WinHelpProvider
	{
		private string m_helpFile = null;
		private string m_helpFileFullPath = string.Empty;
		private UInt16 m_majorID = 0;
		private Form m_winForm = null;
			
		public WinHelpProvider(Form form, string helpFile )
		{
			m_winForm = form;
			this.SetPopupHelpHandler(form);

			m_helpFile = helpFile;

			String HID = (String) form.Tag;
			// The form's Tag must hold a number in the UInt16 range, or this conversion throws
			// while the form is being built.
			m_majorID = Convert.ToUInt16(HID);
		}

		#region Instance Properties

		public UInt16 MajorID
		{
			get
			{
				return m_majorID;
			}
			set
			{
				m_majorID = value;
			}
		}


		string FullHelpFile
		{
			get 
			{
				// The empty-string check caches the resolved path, so the URL is resolved once and
				// reused for later help calls.
				if( m_helpFileFullPath == string.Empty && m_helpFile != string.Empty)
				{
					m_helpFileFullPath = Paths.ResolveUrl(@"tsPath://Accounting.Help/" + m_helpFile);
				}
				return m_helpFileFullPath;
			}
		}

		#endregion

		public void SetPopupHelpHandler(Control ctl)
		{
			ctl.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.helpForControl);
		}

		void helpForControl(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			// F1 on the form itself shows no popup, yet the event is still marked handled.
			if (!(sender is Form))
			{
				Control ctl = sender as Control;

				if ( ctl != null)
				{
					// For example, F1 on the Search button (Tag "4") opens popup topic 4 under
					// major ID 9090.
					this.ShowPopupHelp( Convert.ToUInt16(ctl.Tag));
				}
			}
			hlpevent.Handled = true;
		}

		public void ShowHelp()
		{
			// Opens the main topic for the form's major ID, with a minor ID of zero.
			Win32WinHelp.ShowHelp(m_winForm, FullHelpFile, 
														Win32WinHelp.HELP_CONTEXT, m_majorID, 0);
		}

		void ShowPopupHelp(UInt16 minorID)
		{
			Win32WinHelp.ShowHelp(m_winForm, FullHelpFile, 
														Win32WinHelp.HELP_CONTEXTPOPUP, m_majorID, minorID);
		}

	}
}
