/*
 * A fixed-size modal dialog whose eleven text boxes are each bound to a property of the
 * NewDataFolderInfo passed in, so it edits that object directly rather than a copy. With the
 * default binding mode, a box's text is written into the object when that box validates, usually
 * as focus leaves it. MaxLength limits only typing, so a longer value coming in from the object is
 * shown in full. The form never saves the object; the caller does.
 */
using System;
using System.Windows.Forms;

namespace Sage.ApplicationServices.UI
{
	/// <summary>
	/// Shows a data folder's company fields for editing; OK keeps the edits in the folder info,
	/// which its caller then saves.
	/// </summary>
	internal class DataFolderSettingsForm : System.Windows.Forms.Form
	{
		#region Fields

		private System.ComponentModel.Container components;

		/// <summary>
		/// The object all bindings read from and write to; the form keeps the reference but does
		/// not dispose it.
		/// </summary>
		private NewDataFolderInfo _folderInfo;

		private System.Windows.Forms.Button _okBtn;
		private System.Windows.Forms.Button _cancelBtn;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _companyNameTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox _addressTextBox1;
		private System.Windows.Forms.TextBox _addressTextBox2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox _cityTextBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox _stateTextBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox _zipTextBox;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox _phoneTextBox;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox _faxTextBox;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox _emailTextBox;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox _webTextBox;
		private System.Windows.Forms.Label DataFolderDescriptionLabel;
		private System.Windows.Forms.TextBox _dataFolderDescription;

		#endregion

		#region Constructor and Disposal

		public DataFolderSettingsForm(NewDataFolderInfo folderInfo)
		{
			// Must run before the bindings, which attach to the controls it creates.
			InitializeComponent();

			_folderInfo = folderInfo;
			// Property names are strings matched when each binding is added, so renaming a
			// NewDataFolderInfo property without changing its string here makes this constructor
			// throw ArgumentException.
			_companyNameTextBox.DataBindings.Add("Text", _folderInfo, "CompanyName");
			_addressTextBox1.DataBindings.Add("Text", _folderInfo, "Address1");
			_addressTextBox2.DataBindings.Add("Text", _folderInfo, "Address2");
			_cityTextBox.DataBindings.Add("Text", _folderInfo, "City");
			_stateTextBox.DataBindings.Add("Text", _folderInfo, "State");
			_zipTextBox.DataBindings.Add("Text", _folderInfo, "ZipCode");
			_phoneTextBox.DataBindings.Add("Text", _folderInfo, "Phone");
			_faxTextBox.DataBindings.Add("Text", _folderInfo, "Fax");
			_emailTextBox.DataBindings.Add("Text", _folderInfo, "Email");
			_webTextBox.DataBindings.Add("Text", _folderInfo, "WebAddress");
			_dataFolderDescription.DataBindings.Add("Text", _folderInfo, "DataFolderDescription");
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
			this._companyNameTextBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this._addressTextBox1 = new System.Windows.Forms.TextBox();
			this._addressTextBox2 = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this._cityTextBox = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this._stateTextBox = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this._zipTextBox = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this._phoneTextBox = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this._faxTextBox = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this._emailTextBox = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this._webTextBox = new System.Windows.Forms.TextBox();
			this.DataFolderDescriptionLabel = new System.Windows.Forms.Label();
			this._dataFolderDescription = new System.Windows.Forms.TextBox();
			this._okBtn = new System.Windows.Forms.Button();
			this._cancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(13, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(141, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "Company name:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _companyNameTextBox
			// 
			this._companyNameTextBox.Location = new System.Drawing.Point(156, 12);
			this._companyNameTextBox.MaxLength = 33;
			this._companyNameTextBox.Name = "_companyNameTextBox";
			this._companyNameTextBox.Size = new System.Drawing.Size(271, 20);
			this._companyNameTextBox.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(13, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(141, 20);
			this.label2.TabIndex = 2;
			this.label2.Text = "Address:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _addressTextBox1
			// 
			this._addressTextBox1.Location = new System.Drawing.Point(156, 40);
			this._addressTextBox1.MaxLength = 33;
			this._addressTextBox1.Name = "_addressTextBox1";
			this._addressTextBox1.Size = new System.Drawing.Size(271, 20);
			this._addressTextBox1.TabIndex = 3;
			// 
			// _addressTextBox2
			// 
			this._addressTextBox2.Location = new System.Drawing.Point(156, 68);
			this._addressTextBox2.MaxLength = 33;
			this._addressTextBox2.Name = "_addressTextBox2";
			this._addressTextBox2.Size = new System.Drawing.Size(271, 20);
			this._addressTextBox2.TabIndex = 4;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(13, 96);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(141, 20);
			this.label3.TabIndex = 5;
			this.label3.Text = "City:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _cityTextBox
			// 
			this._cityTextBox.Location = new System.Drawing.Point(156, 96);
			this._cityTextBox.MaxLength = 15;
			this._cityTextBox.Name = "_cityTextBox";
			this._cityTextBox.Size = new System.Drawing.Size(271, 20);
			this._cityTextBox.TabIndex = 6;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(13, 124);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(141, 20);
			this.label4.TabIndex = 7;
			this.label4.Text = "State:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _stateTextBox
			// 
			this._stateTextBox.Location = new System.Drawing.Point(156, 124);
			this._stateTextBox.MaxLength = 4;
			this._stateTextBox.Name = "_stateTextBox";
			this._stateTextBox.Size = new System.Drawing.Size(271, 20);
			this._stateTextBox.TabIndex = 8;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(13, 152);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(141, 20);
			this.label5.TabIndex = 9;
			this.label5.Text = "ZIP:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _zipTextBox
			// 
			this._zipTextBox.Location = new System.Drawing.Point(156, 152);
			this._zipTextBox.MaxLength = 10;
			this._zipTextBox.Name = "_zipTextBox";
			this._zipTextBox.Size = new System.Drawing.Size(271, 20);
			this._zipTextBox.TabIndex = 10;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(13, 180);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(141, 20);
			this.label6.TabIndex = 11;
			this.label6.Text = "Phone number:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _phoneTextBox
			// 
			this._phoneTextBox.Location = new System.Drawing.Point(156, 180);
			this._phoneTextBox.MaxLength = 15;
			this._phoneTextBox.Name = "_phoneTextBox";
			this._phoneTextBox.Size = new System.Drawing.Size(271, 20);
			this._phoneTextBox.TabIndex = 12;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(13, 208);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(141, 20);
			this.label7.TabIndex = 13;
			this.label7.Text = "Fax:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _faxTextBox
			// 
			this._faxTextBox.Location = new System.Drawing.Point(156, 208);
			this._faxTextBox.MaxLength = 15;
			this._faxTextBox.Name = "_faxTextBox";
			this._faxTextBox.Size = new System.Drawing.Size(271, 20);
			this._faxTextBox.TabIndex = 14;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(13, 236);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(141, 20);
			this.label8.TabIndex = 15;
			this.label8.Text = "Email:";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _emailTextBox
			// 
			this._emailTextBox.Location = new System.Drawing.Point(156, 236);
			this._emailTextBox.MaxLength = 50;
			this._emailTextBox.Name = "_emailTextBox";
			this._emailTextBox.Size = new System.Drawing.Size(271, 20);
			this._emailTextBox.TabIndex = 16;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(13, 264);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(141, 20);
			this.label9.TabIndex = 17;
			this.label9.Text = "Web Address:";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _webTextBox
			// 
			this._webTextBox.Location = new System.Drawing.Point(156, 264);
			this._webTextBox.MaxLength = 254;
			this._webTextBox.Name = "_webTextBox";
			this._webTextBox.Size = new System.Drawing.Size(271, 20);
			this._webTextBox.TabIndex = 18;
			// 
			// DataFolderDescriptionLabel
			// 
			this.DataFolderDescriptionLabel.Location = new System.Drawing.Point(13, 292);
			this.DataFolderDescriptionLabel.Name = "DataFolderDescriptionLabel";
			this.DataFolderDescriptionLabel.Size = new System.Drawing.Size(141, 20);
			this.DataFolderDescriptionLabel.TabIndex = 19;
			this.DataFolderDescriptionLabel.Text = "Data folder description:";
			this.DataFolderDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _dataFolderDescription
			// 
			this._dataFolderDescription.Location = new System.Drawing.Point(156, 292);
			this._dataFolderDescription.MaxLength = 50;
			this._dataFolderDescription.Name = "_dataFolderDescription";
			this._dataFolderDescription.Size = new System.Drawing.Size(271, 20);
			this._dataFolderDescription.TabIndex = 20;
			// 
			// _okBtn
			// 
			this._okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._okBtn.Location = new System.Drawing.Point(248, 328);
			this._okBtn.Name = "_okBtn";
			this._okBtn.Size = new System.Drawing.Size(84, 26);
			this._okBtn.TabIndex = 21;
			this._okBtn.Text = "&OK";
			// 
			// _cancelBtn
			// 
			this._cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancelBtn.Location = new System.Drawing.Point(342, 328);
			this._cancelBtn.Name = "_cancelBtn";
			this._cancelBtn.Size = new System.Drawing.Size(84, 26);
			this._cancelBtn.TabIndex = 22;
			this._cancelBtn.Text = "Cancel";
			// 
			// DataFolderSettingsForm
			// 
			this.AcceptButton = this._okBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this._cancelBtn;
			this.ClientSize = new System.Drawing.Size(440, 366);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._companyNameTextBox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._addressTextBox1);
			this.Controls.Add(this._addressTextBox2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._cityTextBox);
			this.Controls.Add(this.label4);
			this.Controls.Add(this._stateTextBox);
			this.Controls.Add(this.label5);
			this.Controls.Add(this._zipTextBox);
			this.Controls.Add(this.label6);
			this.Controls.Add(this._phoneTextBox);
			this.Controls.Add(this.label7);
			this.Controls.Add(this._faxTextBox);
			this.Controls.Add(this.label8);
			this.Controls.Add(this._emailTextBox);
			this.Controls.Add(this.label9);
			this.Controls.Add(this._webTextBox);
			this.Controls.Add(this.DataFolderDescriptionLabel);
			this.Controls.Add(this._dataFolderDescription);
			this.Controls.Add(this._okBtn);
			this.Controls.Add(this._cancelBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DataFolderSettingsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Data Folder Settings";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
