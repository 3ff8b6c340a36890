/*
 * Shows a COM-visible modal dialog that collects a new data folder's company name, path,
 * description and folder type. Callers may set Text, Path and CompanyName first, then call Show or
 * ShowDialog. Non-empty Path and CompanyName values prefill the Windows Forms dialog. The form's
 * values are copied back into the properties, and 1 is returned, only when the user confirms with
 * OK; otherwise the properties keep their previous values and 0 is returned.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Sage.AOF;
using IClassFactory = Sage.AOF.IClassFactory;

namespace Sage.ApplicationServices.UI
{
	/// <summary>
	/// With ClassInterfaceType.None, COM clients reach this class only through the interfaces it
	/// implements.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[Guid("EDC7E6D1-A9E9-4bd2-A7F1-2EC0617CC590")]
	[ProgId("EVNONOR.AS.CreateNewDataFolder")]    
	public class CreateNewDataFolder : ITSModalDialog, IDataFolderInfo
	{
		#region Member Variables & Constants

		private string _companyName = String.Empty;
		private string _path = String.Empty;
		private string _dataFolderDescription = String.Empty;
		private string _titleText = "New Company";
		/// <summary>
		/// This default stays in effect unless a dialog is confirmed with OK.
		/// </summary>
		private FolderType _folderType = FolderType.SOLVINOR_ALL;
		private bool _canPathPotentiallyBeVirtualized = false;
		private const string USE_SETUP_WIZARD_MESSAGE = "You have selected to use the setup wizard (Setup Central) to set up your company.\n" +
													    "To access Setup Central at a later time, go to the Sage Solvinor Desktop \n" +
														"(Tasks > Sage Solvinor Office > Common Tasks > Tools)";

		#endregion

		#region Methods

		#region Show methods

		/// <summary>
		/// Opens the dialog with no owner window.
		/// </summary>
		public int Show()
		{
			return ShowDialog(IntPtr.Zero);
		}

		public int ShowDialog(IntPtr parentHandle)
		{
			DialogResult dialogResult = DialogResult.None;
			CreateNewDataFolderWinForm form = new CreateNewDataFolderWinForm();

			form.Text = Text;

			// Empty strings leave the form's own defaults in place, so only values the caller
			// supplied override them.
			if (Path.Length > 0)
			{
				form.Path = Path;
			}
			if (CompanyName.Length > 0)
			{
				form.FolderCompanyName = CompanyName;
			}
			
			// Call to native Windows API DialogBox() caused what appeared to be some major memory leaks
			// since switching to this managed code call (TFS 54540).
			if (parentHandle == IntPtr.Zero)
			{
				dialogResult = form.ShowDialog();			
			}
			else
			{
				// The owner is found from the native handle so that the dialog is modal to that
				// window.
				Control control = Control.FromHandle(parentHandle);
				dialogResult = form.ShowDialog(control);
			}

			int retVal = 0;
			if (dialogResult == DialogResult.OK)
			{
				CompanyName = form.FolderCompanyName;
				_dataFolderDescription = form.DataFolderDescription;
				Path = form.Path;
				Type = form.Type;
								
				// The notice appears after the values are copied but before 1 is returned.
				if (form.UseSetupWizard)
				{
					MessageBox.Show(Control.FromHandle(parentHandle), USE_SETUP_WIZARD_MESSAGE, "Data Folder", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}

				retVal = 1;
			}

			// Dispose managed and then collect garbage
			form.Dispose();
			// A full garbage collection runs after every dialog, whether OK or cancelled.
			GC.Collect();

			return retVal;
		}

		#endregion

		#region Properties

		public string Text
		{
			set
			{
				_titleText = value;
			}
			get
			{
				return _titleText;
			}
		}
		
		public string CompanyName
		{
			get
			{
				return _companyName;
			}
			set
			{
				_companyName = value;
			}
		}

		public string Path
		{
			get
			{
				return _path;
			}
			set
			{
				_path = value;
			}
		}

		/// <summary>
		/// Read-only; it is set only from the form on OK, so it stays empty until a dialog is
		/// confirmed.
		/// </summary>
		public string Description
		{
			get
			{
				return _dataFolderDescription;
			}
		}

		public FolderType Type
		{
			get
			{
				return _folderType;
			}
			set
			{
				_folderType = value;
			}
		}

		public bool CanPathPotentiallyBeVirtualized
		{
			get
			{
				return _canPathPotentiallyBeVirtualized;
			}
			set
			{
				_canPathPotentiallyBeVirtualized = value;
			}
		}

		#endregion

		#endregion
	}
}
