/*
 * Collects company details and a data folder path for a new company in a modal dialog, and creates
 * the folder when OK is pressed. Every control is data-bound to one NewDataFolderInfo, so user
 * edits land there, and the public properties read the results back after the dialog closes. Until
 * CompanyNameChanged sees a non-empty company name, the other fields stay read-only and OK and
 * Browse stay disabled. On OK, the handler checks for a duplicate company, then branches on the
 * folder's path status to create the folder or to warn.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using Sage.UI.WindowsAPI;
using Sage.UI.Help;

namespace Sage.ApplicationServices.UI
{
    internal class CreateNewDataFolderWinForm : System.Windows.Forms.Form
	{
        #region Fields

		private System.ComponentModel.Container components;

		/// <summary>
		/// Shared model behind every binding, the OK handler, Browse and the public properties; it
		/// is created with the form, so the bindings have a target before InitializeComponent
		/// returns.
		/// </summary>
		private NewDataFolderInfo _folderInfo = new NewDataFolderInfo();

		private System.Windows.Forms.Button _okBtn;
		private System.Windows.Forms.Button _cancelBtn;
		private System.Windows.Forms.Button _helpBtn;
		private System.Windows.Forms.Button _browseBtn;
		private System.Windows.Forms.CheckBox _copyCurrentCheckBox;
		private System.Windows.Forms.CheckBox _chkUseSetupWizard;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox _companyNameTextBox;
		private System.Windows.Forms.TextBox _addressTextBox1;
		private System.Windows.Forms.TextBox _addressTextBox2;
		private System.Windows.Forms.TextBox _cityTextBox;
		private System.Windows.Forms.TextBox _stateTextBox;
		private System.Windows.Forms.TextBox _zipTextBox;
		private System.Windows.Forms.TextBox _phoneTextBox;
		private System.Windows.Forms.TextBox _pathTextBox;
		private System.Windows.Forms.TextBox _webTextBox;
		private System.Windows.Forms.TextBox _emailTextBox;
		private System.Windows.Forms.TextBox _faxTextBox;
		private System.Windows.Forms.Panel pnlCompanyInfo;
		private System.Windows.Forms.Panel pnlCurrentSetup;
		private System.Windows.Forms.Panel pnlSetupWizard;
		private System.Windows.Forms.Panel pnlButtons;
		private Sage.UI.Help.HelpProvider _helper;
		private System.Windows.Forms.TextBox _dataFolderDescription;
		private System.Windows.Forms.Label DataFolderDescriptionLabel;

		/// <summary>
		/// Registered application-wide in the constructor and removed in the Closing handler; the
		/// two calls must stay paired.
		/// </summary>
		private Sage.UI.WindowsAPI.EnterAsTabMessageFilter _msgFilter = new Sage.UI.WindowsAPI.EnterAsTabMessageFilter();

        #endregion

        #region Constructor and Disposal

		public CreateNewDataFolderWinForm()
		{
			InitializeComponent();

			Application.AddMessageFilter(_msgFilter);

			// Each binding writes control edits into the matching _folderInfo property; the OK
			// handler and ExistingParent read those properties, not the controls.
			_companyNameTextBox.DataBindings.Add("Text", _folderInfo, "CompanyName");
			_addressTextBox1.DataBindings.Add("Text", _folderInfo, "Address1");
			_addressTextBox2.DataBindings.Add("Text", _folderInfo, "Address2");
			_cityTextBox.DataBindings.Add("Text", _folderInfo, "City");
			_stateTextBox.DataBindings.Add("Text", _folderInfo, "State");
			_zipTextBox.DataBindings.Add("Text", _folderInfo, "ZipCode");
			_phoneTextBox.DataBindings.Add("Text", _folderInfo, "Phone");
			_pathTextBox.DataBindings.Add("Text", _folderInfo, "FolderPath");
			_copyCurrentCheckBox.DataBindings.Add("Checked", _folderInfo, "UseCurrent");
			_chkUseSetupWizard.DataBindings.Add("Checked", _folderInfo, "UseSetupWizard");
			_emailTextBox.DataBindings.Add("Text", _folderInfo, "Email");
			_webTextBox.DataBindings.Add("Text", _folderInfo, "WebAddress");
			_faxTextBox.DataBindings.Add("Text", _folderInfo, "Fax");
            _dataFolderDescription.DataBindings.Add("Text", _folderInfo, "DataFolderDescription");
            
			// The checkbox is created with Enabled = false, so even when it is shown it stays
			// greyed until CompanyNameChanged finds a company name.
			if (_folderInfo.CanUseCurrent())
			{
				_folderInfo.UseCurrent = true;
				_copyCurrentCheckBox.Visible = true;
			}
			else
			{
				_copyCurrentCheckBox.Visible = false;
			}

			// Subscribed after the bindings exist, so the handler can switch every bound control
			// between read-only and editable.
			_folderInfo.CompanyNameChanged += new EventHandler(CompanyNameChanged);

			// Sets the starting state; afterwards CompanyNameChanged recomputes it from the same
			// two conditions.
			_chkUseSetupWizard.Enabled = _folderInfo.UseSetupWizardAvailable() && HaveCompanyName();

			//set up help
			_helper = new Sage.UI.Help.HelpProvider();
			_helper.FormHelpFile = HELP_FILE;
			// Base page that SetHelpIds extends with a per-control anchor.
			_helper.FormHelpTopicPage = "file/9000_0.htm";
			_helper.Parent = this;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
        #endregion

        #region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this._companyNameTextBox = new System.Windows.Forms.TextBox();
			this._addressTextBox1 = new System.Windows.Forms.TextBox();
			this._addressTextBox2 = new System.Windows.Forms.TextBox();
			this._cityTextBox = new System.Windows.Forms.TextBox();
			this._stateTextBox = new System.Windows.Forms.TextBox();
			this._zipTextBox = new System.Windows.Forms.TextBox();
			this._phoneTextBox = new System.Windows.Forms.TextBox();
			this._pathTextBox = new System.Windows.Forms.TextBox();
			this._copyCurrentCheckBox = new System.Windows.Forms.CheckBox();
			this._okBtn = new System.Windows.Forms.Button();
			this._cancelBtn = new System.Windows.Forms.Button();
			this._helpBtn = new System.Windows.Forms.Button();
			this._browseBtn = new System.Windows.Forms.Button();
			this._webTextBox = new System.Windows.Forms.TextBox();
			this._emailTextBox = new System.Windows.Forms.TextBox();
			this._faxTextBox = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this._chkUseSetupWizard = new System.Windows.Forms.CheckBox();
			this.pnlCompanyInfo = new System.Windows.Forms.Panel();
			this._dataFolderDescription = new System.Windows.Forms.TextBox();
			this.DataFolderDescriptionLabel = new System.Windows.Forms.Label();
			this.pnlCurrentSetup = new System.Windows.Forms.Panel();
			this.pnlSetupWizard = new System.Windows.Forms.Panel();
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.pnlCompanyInfo.SuspendLayout();
			this.pnlCurrentSetup.SuspendLayout();
			this.pnlSetupWizard.SuspendLayout();
			this.pnlButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(13, 1);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(141, 24);
			this.label1.TabIndex = 0;
			this.label1.Text = "Company name:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(13, 29);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(141, 24);
			this.label2.TabIndex = 2;
			this.label2.Text = "Address:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(13, 86);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(141, 22);
			this.label3.TabIndex = 5;
			this.label3.Text = "City St ZIP:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(13, 113);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(141, 24);
			this.label4.TabIndex = 9;
			this.label4.Text = "Phone number:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(13, 248);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(141, 23);
			this.label5.TabIndex = 11;
			this.label5.Text = "Data folder path name:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _companyNameTextBox
			// 
			this._companyNameTextBox.Location = new System.Drawing.Point(156, 3);
			this._companyNameTextBox.MaxLength = 33;
			this._companyNameTextBox.Name = "_companyNameTextBox";
			this._companyNameTextBox.Size = new System.Drawing.Size(271, 20);
			this._companyNameTextBox.TabIndex = 1;
			this._companyNameTextBox.Tag = "1";
			// 
			// _addressTextBox1
			// 
			this._addressTextBox1.Location = new System.Drawing.Point(156, 31);
			this._addressTextBox1.MaxLength = 33;
			this._addressTextBox1.Name = "_addressTextBox1";
			this._addressTextBox1.ReadOnly = true;
			this._addressTextBox1.Size = new System.Drawing.Size(271, 20);
			this._addressTextBox1.TabIndex = 3;
			this._addressTextBox1.Tag = "2";
			this._addressTextBox1.Enter += new System.EventHandler(this.OnEnterControl);
			// 
			// _addressTextBox2
			// 
			this._addressTextBox2.Location = new System.Drawing.Point(156, 59);
			this._addressTextBox2.MaxLength = 33;
			this._addressTextBox2.Name = "_addressTextBox2";
			this._addressTextBox2.ReadOnly = true;
			this._addressTextBox2.Size = new System.Drawing.Size(271, 20);
			this._addressTextBox2.TabIndex = 4;
			this._addressTextBox2.Tag = "2";
			this._addressTextBox2.Enter += new System.EventHandler(this.OnEnterControl);
			// 
			// _cityTextBox
			// 
			this._cityTextBox.Location = new System.Drawing.Point(156, 88);
			this._cityTextBox.MaxLength = 15;
			this._cityTextBox.Name = "_cityTextBox";
			this._cityTextBox.ReadOnly = true;
			this._cityTextBox.Size = new System.Drawing.Size(121, 20);
			this._cityTextBox.TabIndex = 6;
			this._cityTextBox.Tag = "4";
			this._cityTextBox.Enter += new System.EventHandler(this.OnEnterControl);
			// 
			// _stateTextBox
			// 
			this._stateTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this._stateTextBox.Location = new System.Drawing.Point(286, 88);
			this._stateTextBox.MaxLength = 4;
			this._stateTextBox.Name = "_stateTextBox";
			this._stateTextBox.ReadOnly = true;
			this._stateTextBox.Size = new System.Drawing.Size(38, 20);
			this._stateTextBox.TabIndex = 7;
			this._stateTextBox.Tag = "5";
			this._stateTextBox.Enter += new System.EventHandler(this.OnEnterControl);
			// 
			// _zipTextBox
			// 
			this._zipTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this._zipTextBox.Location = new System.Drawing.Point(333, 88);
			this._zipTextBox.MaxLength = 10;
			this._zipTextBox.Name = "_zipTextBox";
			this._zipTextBox.ReadOnly = true;
			this._zipTextBox.Size = new System.Drawing.Size(94, 20);
			this._zipTextBox.TabIndex = 8;
			this._zipTextBox.Tag = "6";
			this._zipTextBox.Enter += new System.EventHandler(this.OnEnterControl);
			// 
			// _phoneTextBox
			// 
			this._phoneTextBox.Location = new System.Drawing.Point(156, 115);
			this._phoneTextBox.MaxLength = 15;
			this._phoneTextBox.Name = "_phoneTextBox";
			this._phoneTextBox.ReadOnly = true;
			this._phoneTextBox.Size = new System.Drawing.Size(121, 20);
			this._phoneTextBox.TabIndex = 10;
			this._phoneTextBox.Tag = "7";
			this._phoneTextBox.Enter += new System.EventHandler(this.OnEnterControl);
			// 
			// _pathTextBox
			// 
			this._pathTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this._pathTextBox.Location = new System.Drawing.Point(156, 250);
			this._pathTextBox.MaxLength = 255;
			this._pathTextBox.Name = "_pathTextBox";
			this._pathTextBox.ReadOnly = true;
			this._pathTextBox.Size = new System.Drawing.Size(271, 20);
			this._pathTextBox.TabIndex = 14;
			this._pathTextBox.Tag = "8";
			this._pathTextBox.Enter += new System.EventHandler(this.OnEnterControl);
			this._pathTextBox.Validating += new CancelEventHandler(_pathTextBox_Validating);
			// 
			// _copyCurrentCheckBox
			// 
			this._copyCurrentCheckBox.Enabled = false;
			this._copyCurrentCheckBox.Location = new System.Drawing.Point(155, 10);
			this._copyCurrentCheckBox.Name = "_copyCurrentCheckBox";
			this._copyCurrentCheckBox.Size = new System.Drawing.Size(159, 19);
			this._copyCurrentCheckBox.TabIndex = 16;
			this._copyCurrentCheckBox.Tag = "9";
			this._copyCurrentCheckBox.Text = "Use current setup";
			// 
			// _okBtn
			// 
			this._okBtn.Enabled = false;
			this._okBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._okBtn.Location = new System.Drawing.Point(248, 14);
			this._okBtn.Name = "_okBtn";
			this._okBtn.Size = new System.Drawing.Size(84, 26);
			this._okBtn.TabIndex = 17;
			this._okBtn.Text = "&OK";
			this._okBtn.Click += new System.EventHandler(this._okBtn_Click);
			// 
			// _cancelBtn
			// 
			this._cancelBtn.CausesValidation = false;
			this._cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancelBtn.Location = new System.Drawing.Point(342, 14);
			this._cancelBtn.Name = "_cancelBtn";
			this._cancelBtn.Size = new System.Drawing.Size(84, 26);
			this._cancelBtn.TabIndex = 18;
			this._cancelBtn.Text = "Cancel";
			// 
			// _helpBtn
			// 
			this._helpBtn.CausesValidation = false;
			this._helpBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._helpBtn.Location = new System.Drawing.Point(435, 14);
			this._helpBtn.Name = "_helpBtn";
			this._helpBtn.Size = new System.Drawing.Size(84, 26);
			this._helpBtn.TabIndex = 19;
			this._helpBtn.Text = "&Help";
			this._helpBtn.Click += new System.EventHandler(this._helpBtn_Click);
			// 
			// _browseBtn
			// 
			this._browseBtn.Enabled = false;
			this._browseBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._browseBtn.Location = new System.Drawing.Point(434, 245);
			this._browseBtn.Name = "_browseBtn";
			this._browseBtn.Size = new System.Drawing.Size(84, 27);
			this._browseBtn.TabIndex = 15;
			this._browseBtn.Text = "&Browse...";
			this._browseBtn.Click += new System.EventHandler(this._browseBtn_Click);
			// 
			// _webTextBox
			// 
			this._webTextBox.Location = new System.Drawing.Point(156, 209);
			this._webTextBox.MaxLength = 254;
			this._webTextBox.Name = "_webTextBox";
			this._webTextBox.ReadOnly = true;
			this._webTextBox.Size = new System.Drawing.Size(271, 20);
			this._webTextBox.TabIndex = 13;
			this._webTextBox.Tag = "12";
			// 
			// _emailTextBox
			// 
			this._emailTextBox.Location = new System.Drawing.Point(156, 177);
			this._emailTextBox.MaxLength = 50;
			this._emailTextBox.Name = "_emailTextBox";
			this._emailTextBox.ReadOnly = true;
			this._emailTextBox.Size = new System.Drawing.Size(271, 20);
			this._emailTextBox.TabIndex = 12;
			this._emailTextBox.Tag = "11";
			// 
			// _faxTextBox
			// 
			this._faxTextBox.Location = new System.Drawing.Point(156, 145);
			this._faxTextBox.MaxLength = 15;
			this._faxTextBox.Name = "_faxTextBox";
			this._faxTextBox.ReadOnly = true;
			this._faxTextBox.Size = new System.Drawing.Size(121, 20);
			this._faxTextBox.TabIndex = 11;
			this._faxTextBox.Tag = "10";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(58, 143);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(96, 16);
			this.label9.TabIndex = 18;
			this.label9.Text = "Fax:";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(58, 207);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(96, 24);
			this.label8.TabIndex = 19;
			this.label8.Text = "Web Address:";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(58, 175);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(96, 24);
			this.label7.TabIndex = 20;
			this.label7.Text = "Email:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _chkUseSetupWizard
			// 
			this._chkUseSetupWizard.Location = new System.Drawing.Point(155, 5);
			this._chkUseSetupWizard.Name = "_chkUseSetupWizard";
			this._chkUseSetupWizard.Size = new System.Drawing.Size(161, 24);
			this._chkUseSetupWizard.TabIndex = 21;
			this._chkUseSetupWizard.Tag = "13";
			this._chkUseSetupWizard.Text = "Use setup wizard";
			// 
			// pnlCompanyInfo
			// 
			this.pnlCompanyInfo.Controls.Add(this._dataFolderDescription);
			this.pnlCompanyInfo.Controls.Add(this.DataFolderDescriptionLabel);
			this.pnlCompanyInfo.Controls.Add(this._phoneTextBox);
			this.pnlCompanyInfo.Controls.Add(this._pathTextBox);
			this.pnlCompanyInfo.Controls.Add(this.label1);
			this.pnlCompanyInfo.Controls.Add(this._browseBtn);
			this.pnlCompanyInfo.Controls.Add(this._addressTextBox1);
			this.pnlCompanyInfo.Controls.Add(this._faxTextBox);
			this.pnlCompanyInfo.Controls.Add(this._webTextBox);
			this.pnlCompanyInfo.Controls.Add(this.label3);
			this.pnlCompanyInfo.Controls.Add(this._emailTextBox);
			this.pnlCompanyInfo.Controls.Add(this.label4);
			this.pnlCompanyInfo.Controls.Add(this.label5);
			this.pnlCompanyInfo.Controls.Add(this._companyNameTextBox);
			this.pnlCompanyInfo.Controls.Add(this.label9);
			this.pnlCompanyInfo.Controls.Add(this.label8);
			this.pnlCompanyInfo.Controls.Add(this.label7);
			this.pnlCompanyInfo.Controls.Add(this.label2);
			this.pnlCompanyInfo.Controls.Add(this._addressTextBox2);
			this.pnlCompanyInfo.Controls.Add(this._cityTextBox);
			this.pnlCompanyInfo.Controls.Add(this._stateTextBox);
			this.pnlCompanyInfo.Controls.Add(this._zipTextBox);
			this.pnlCompanyInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlCompanyInfo.Location = new System.Drawing.Point(0, 0);
			this.pnlCompanyInfo.Name = "pnlCompanyInfo";
			this.pnlCompanyInfo.Size = new System.Drawing.Size(526, 311);
			this.pnlCompanyInfo.TabIndex = 22;
			// 
			// _dataFolderDescription
			// 
			this._dataFolderDescription.Location = new System.Drawing.Point(155, 285);
			this._dataFolderDescription.MaxLength = 50;
			this._dataFolderDescription.Name = "_dataFolderDescription";
			this._dataFolderDescription.ReadOnly = true;
			this._dataFolderDescription.Size = new System.Drawing.Size(271, 20);
			this._dataFolderDescription.TabIndex = 22;
			this._dataFolderDescription.Tag = "14";
			// 
			// DataFolderDescriptionLabel
			// 
			this.DataFolderDescriptionLabel.Location = new System.Drawing.Point(13, 285);
			this.DataFolderDescriptionLabel.Name = "DataFolderDescriptionLabel";
			this.DataFolderDescriptionLabel.Size = new System.Drawing.Size(141, 23);
			this.DataFolderDescriptionLabel.TabIndex = 21;
			this.DataFolderDescriptionLabel.Text = "Data folder description:";
			this.DataFolderDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// pnlCurrentSetup
			// 
			this.pnlCurrentSetup.Controls.Add(this._copyCurrentCheckBox);
			this.pnlCurrentSetup.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlCurrentSetup.Location = new System.Drawing.Point(0, 311);
			this.pnlCurrentSetup.Name = "pnlCurrentSetup";
			this.pnlCurrentSetup.Size = new System.Drawing.Size(526, 38);
			this.pnlCurrentSetup.TabIndex = 23;
			// 
			// pnlSetupWizard
			// 
			this.pnlSetupWizard.Controls.Add(this._chkUseSetupWizard);
			this.pnlSetupWizard.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlSetupWizard.Location = new System.Drawing.Point(0, 349);
			this.pnlSetupWizard.Name = "pnlSetupWizard";
			this.pnlSetupWizard.Size = new System.Drawing.Size(526, 35);
			this.pnlSetupWizard.TabIndex = 24;
			// 
			// pnlButtons
			// 
			this.pnlButtons.Controls.Add(this._okBtn);
			this.pnlButtons.Controls.Add(this._cancelBtn);
			this.pnlButtons.Controls.Add(this._helpBtn);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlButtons.Location = new System.Drawing.Point(0, 384);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(526, 53);
			this.pnlButtons.TabIndex = 25;
			// 
			// CreateNewDataFolderWinForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CausesValidation = false;
			this.ClientSize = new System.Drawing.Size(526, 432);
			this.Controls.Add(this.pnlButtons);
			this.Controls.Add(this.pnlSetupWizard);
			this.Controls.Add(this.pnlCurrentSetup);
			this.Controls.Add(this.pnlCompanyInfo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateNewDataFolderWinForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Tag = "9000";
			this.Text = "New Company";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CreateNewDataFolderWinForm_Closing);
			this.Load += new System.EventHandler(this.CreateNewDataFolderWinForm_Load);
			this.pnlCompanyInfo.ResumeLayout(false);
			this.pnlCompanyInfo.PerformLayout();
			this.pnlCurrentSetup.ResumeLayout(false);
			this.pnlSetupWizard.ResumeLayout(false);
			this.pnlButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
#endregion

		#region Ok Button Click

		/// <summary>
		/// Validates the company name and the target path, creates the data folder, and closes with
		/// DialogResult.OK only on success; every other path leaves the dialog open.
		/// </summary>
		private void _okBtn_Click(object sender, System.EventArgs e)
		{
			Sage.Business.CRE.CompanyManagementService cms = new Sage.Business.CRE.CompanyManagementService();

			//check to see if we have an existing database
			if (cms.CompanyExists(_folderInfo.CompanyName))
			{
				MessageBox.Show(tsDataFolderDialogs.CompanyNameConflict, tsDataFolderDialogs.NewCompanyCaption,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// Returns focus to the name so the user can change it; the dialog stays open.
				_companyNameTextBox.Focus();
				return;
			}

			// FolderPathStatus classifies the typed path; creation happens only for
			// NotDataDirectory.
			PathStatus ps = _folderInfo.FolderPathStatus;
			switch (ps)
			{
				case PathStatus.NotDataDirectory:

					// A mapped drive is converted to its UNC form first, so such a path passes the
					// IsUNCPath check below without asking the user.
					PotentialFullFolderPath ppath = new PotentialFullFolderPath( _folderInfo.FolderPath );

                    if (Sage.IO.PathUtils.IsPathMappedDrive(ppath.FullPath))
                    {
                        //convert mapped drive path to UNC path
                        ppath.FullPath = Sage.IO.PathUtils.GetUNCPathForFilePath(ppath.FullPath);
                    }

					// For a non-UNC path the user must confirm; the default button is No
					// (Button2), and answering No returns with nothing created.
					if (!ppath.IsUNCPath() && MessageBox.Show(this,tsDataFolderDialogs.NotUNCMessage, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
					{
						return;
					}
					// The old cursor is saved and put back at the end of this case, whether
					// creation succeeds or fails.
					Cursor oldCursor = this.Cursor;
					this.Cursor = Cursors.WaitCursor;
					if (_folderInfo.CreateNewDataDirectory())
					{
						// Setting OK before Close tells the caller to read Path, Type,
						// FolderCompanyName and the other properties.
						DialogResult = DialogResult.OK;
						Close();
					}
					else
					{
						MessageBox.Show(this, "Cannot create data folder.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					this.Cursor = oldCursor;
					break;

				// The path status reports that the location lacks read/write permission; the
				// message box links a topic in UAC.chm inside the help folder.
				case PathStatus.PotentialVirtualization:
					
					MessageBox.Show(this, "Warning:\nYou cannot save your company's data folder here because you do not have read/write permissions to this location. \nYou must contact your administrator to set read/write permissions to this location or you must save the data folder to a location in which you already have these permissions.",
						this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1
						, 0, System.IO.Path.Combine(Sage.Configuration.Paths.HelpFolder,"UAC.chm"),
						System.Windows.Forms.HelpNavigator.Topic, "Accounting_UAC_Messages\\Company_Location_Error.htm");
					break;

				case PathStatus.ExistingDataDirectory:
					MessageBox.Show(this, "You cannot select an existing data folder.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;

				default:
					MessageBox.Show(this, "Cannot create data folder.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;

			}

		}

		#endregion

		#region Browse Button Click

		/// <summary>
		/// Opens a shell folder browser limited to file-system directories, starting at the nearest
		/// existing ancestor of the current path, and stores the chosen folder in
		/// _folderInfo.FolderPath only if the user confirms.
		/// </summary>
		private void _browseBtn_Click(object sender, System.EventArgs e)
		{

			ShellFolderBrowser sfb = new ShellFolderBrowser();

			sfb.BrowseFlags = BrowseFlags.NewDialogStyle | BrowseFlags.ReturnOnlyFileSystemDirectories | BrowseFlags.CreateFolderButton | BrowseFlags.OnlyFileSystemAncestors;
			sfb.Title = "Select data directory";

            sfb.InitFolderPath =  ExistingParent(_folderInfo.FolderPath);

			if (sfb.ShowDialog(this))
			{
				_folderInfo.FolderPath = sfb.FolderPath;
			}
		}

		#endregion

		#region Context-sensitive Help Handling

		/// <summary>
		/// Walks the control tree depth-first and gives each control with a non-empty string Tag
		/// its own help anchor; a phone box tagged "7" gets "file/9000_0.htm#9000_7".
		/// </summary>
		private void SetHelpIds(Control.ControlCollection controls)
		{
			foreach (Control childControl in controls)
			{
				if (childControl.Controls.Count > 0) //do recursively first
				{
					SetHelpIds(childControl.Controls);
				}
				if (childControl.Tag != null 
					&& childControl.Tag is System.String 
					&& (string)childControl.Tag != string.Empty)
				{
					_helper.SetHelpFile(childControl, null); //use prevailing
					_helper.SetHelpPage(childControl, string.Format("{0}#9000_{1}", _helper.FormHelpTopicPage, childControl.Tag));
				}

			}
		}


		/// <summary>
		/// Runs on Load, after InitializeComponent has set every Tag and nested the controls in
		/// their panels.
		/// </summary>
		private void CreateNewDataFolderWinForm_Load(object sender, System.EventArgs e)
		{
			SetHelpIds(this.Controls);
		}

		private void _helpBtn_Click(object sender, System.EventArgs e)
		{
			_helper.ShowFormHelp();
		}


		#endregion

		/// <summary>
		/// Wired to the Enter event of the address, city, state, ZIP, phone and path boxes, so
		/// tabbing into them with no company name warns and sends focus back to the name box.
		/// </summary>
		private void OnEnterControl(object sender, System.EventArgs e)
		{
			if (!HaveCompanyName())
			{
				MessageBox.Show(this, "You must provide a company name.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				_companyNameTextBox.Select();
			}
		}

		/// <summary>
		/// Get existing parent folder for provided filepath.
		/// </summary>
		private string ExistingParent(String path)
		{
            try
            {
                // Climbs Parent from _folderInfo.FolderPath until a directory exists; if only
                // C:\Data exists, C:\Data\New\Co yields C:\Data. A missing root ends with null,
                // and a path that DirectoryInfo rejects throws; both return an empty string.
                DirectoryInfo dinfo = new DirectoryInfo(_folderInfo.FolderPath);
                while (dinfo != null && !dinfo.Exists)
                {
                    dinfo = dinfo.Parent;
                }
                if (dinfo != null)
                {
                    return dinfo.FullName;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }

		}

        /// <summary>
        /// Lets the caller preset the company name before showing the dialog and read it
        /// afterwards.
        /// </summary>
        public string FolderCompanyName
        {
            get { return _folderInfo.CompanyName; }
            set { _folderInfo.CompanyName = value; }
        }

        public string DataFolderDescription
        {
            get { return _folderInfo.DataFolderDescription; }
        }

        public FolderType Type
		{
			get { return _folderInfo.Type; }
		}

		/// <summary>
		/// Writable, so the caller can preset the folder path before the dialog is shown.
		/// </summary>
		public string Path
		{
			get { return _folderInfo.FolderPath; }
			set { _folderInfo.FolderPath = value; }
		}


		public bool UseSetupWizard
		{
			get { return _folderInfo.UseSetupWizard; }
		}

		/// <summary>
		/// Only the exact empty string counts as a missing name.
		/// </summary>
		bool HaveCompanyName()
		{
			return _folderInfo.CompanyName != String.Empty;
		}

		/// <summary>
		/// Switches all entry fields, OK and Browse together, so no field can be edited and no
		/// folder created without a company name.
		/// </summary>
		void CompanyNameChanged(object sender, System.EventArgs e)
		{
			bool enable = HaveCompanyName();
			_addressTextBox1.ReadOnly = !enable;
			_addressTextBox2.ReadOnly = !enable;
			_cityTextBox.ReadOnly = !enable;
			_stateTextBox.ReadOnly = !enable;
			_zipTextBox.ReadOnly = !enable;
			_phoneTextBox.ReadOnly = !enable;
			_pathTextBox.ReadOnly = !enable;
			_emailTextBox.ReadOnly = !enable;
			_webTextBox.ReadOnly = !enable;
			_faxTextBox.ReadOnly = !enable;
		    _dataFolderDescription.ReadOnly = !enable;

			// The copy-current checkbox is toggled only while UseCurrent is true, the state the
			// constructor sets when CanUseCurrent succeeds.
			if (_folderInfo.UseCurrent)
			{
				_copyCurrentCheckBox.Enabled = enable;
			}

			// The wizard checkbox needs both a company name and UseSetupWizardAvailable, the same
			// rule the constructor uses.
			_chkUseSetupWizard.Enabled = enable && _folderInfo.UseSetupWizardAvailable();
                         
			_okBtn.Enabled = enable;
			_browseBtn.Enabled = enable;
		}


		/// <summary>
		/// Static readonly, so it is initialized before the constructor assigns it to FormHelpFile.
		/// </summary>
		private static readonly string HELP_FILE = "tsPath://Help/CORE.CHM";


		private void CreateNewDataFolderWinForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Removes the filter added in the constructor so it stops handling messages once the
			// dialog closes.
			Application.RemoveMessageFilter(_msgFilter);		
		}

		/// <summary>
		/// Normalizes the typed path through CleanPath when focus leaves the box; Cancel and Help
		/// have CausesValidation = false, so clicking them skips this step.
		/// </summary>
		private void _pathTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			_pathTextBox.Text = PotentialFullFolderPath.CleanPath(_pathTextBox.Text);
		}

	}
}
