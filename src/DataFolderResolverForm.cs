/*
 * A fixed-size modal dialog that shows a company name and a data folder path as plain labels
 * beside a description box limited to 50 typed characters. The constructor fills all three after
 * InitializeComponent creates the controls. The caller reads the edited text back through
 * DataFolderDescription once the dialog closes. Enter and Esc act as OK and Cancel, which set the
 * dialog result.
 */
using System;
using System.Windows.Forms;

namespace Sage.ApplicationServices.UI
{
	/// <summary>
	/// Shown when a company that already has data folders gets one more: shows the company and
	/// the path, and lets the folder's description be edited to tell the folders apart.
	/// </summary>
	internal class DataFolderResolverForm : System.Windows.Forms.Form
	{
		#region Fields

		private System.ComponentModel.Container components;

		private System.Windows.Forms.Button _okBtn;
		private System.Windows.Forms.Button _cancelBtn;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label _companyNameLabel;
		private System.Windows.Forms.Label _pathLabel;
		private System.Windows.Forms.TextBox _descriptionTextBox;

		#endregion

		#region Constructor and Disposal

		public DataFolderResolverForm(string companyName, string path, string description)
		{
			InitializeComponent();

			_companyNameLabel.Text = companyName;
			_pathLabel.Text = path;
			_descriptionTextBox.Text = description;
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
			this._companyNameLabel = new System.Windows.Forms.Label();
			this._pathLabel = new System.Windows.Forms.Label();
			this._descriptionTextBox = new System.Windows.Forms.TextBox();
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
			// _companyNameLabel
			// 
			this._companyNameLabel.Location = new System.Drawing.Point(156, 12);
			this._companyNameLabel.Name = "_companyNameLabel";
			this._companyNameLabel.Size = new System.Drawing.Size(271, 20);
			this._companyNameLabel.TabIndex = 1;
			this._companyNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(13, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(141, 20);
			this.label2.TabIndex = 2;
			this.label2.Text = "Data folder path:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _pathLabel
			// 
			this._pathLabel.Location = new System.Drawing.Point(156, 40);
			this._pathLabel.Name = "_pathLabel";
			this._pathLabel.Size = new System.Drawing.Size(271, 20);
			this._pathLabel.TabIndex = 3;
			this._pathLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(13, 68);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(141, 20);
			this.label3.TabIndex = 4;
			this.label3.Text = "Data folder description:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _descriptionTextBox
			// 
			this._descriptionTextBox.Location = new System.Drawing.Point(156, 68);
			this._descriptionTextBox.MaxLength = 50;
			this._descriptionTextBox.Name = "_descriptionTextBox";
			this._descriptionTextBox.Size = new System.Drawing.Size(271, 20);
			this._descriptionTextBox.TabIndex = 5;
			// 
			// _okBtn
			// 
			this._okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._okBtn.Location = new System.Drawing.Point(248, 104);
			this._okBtn.Name = "_okBtn";
			this._okBtn.Size = new System.Drawing.Size(84, 26);
			this._okBtn.TabIndex = 6;
			this._okBtn.Text = "&OK";
			// 
			// _cancelBtn
			// 
			this._cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancelBtn.Location = new System.Drawing.Point(342, 104);
			this._cancelBtn.Name = "_cancelBtn";
			this._cancelBtn.Size = new System.Drawing.Size(84, 26);
			this._cancelBtn.TabIndex = 7;
			this._cancelBtn.Text = "Cancel";
			// 
			// DataFolderResolverForm
			// 
			this.AcceptButton = this._okBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this._cancelBtn;
			this.ClientSize = new System.Drawing.Size(440, 142);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._companyNameLabel);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._pathLabel);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._descriptionTextBox);
			this.Controls.Add(this._okBtn);
			this.Controls.Add(this._cancelBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DataFolderResolverForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Data Folder";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Returns whatever is in the box however the dialog closed, so the caller checks the
		/// dialog result first.
		/// </summary>
		public string DataFolderDescription
		{
			get { return _descriptionTextBox.Text; }
		}
	}
}
