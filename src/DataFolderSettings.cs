using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Sage.ApplicationServices.UI;


namespace Sage.ApplicationServices.UI
{
	/// <summary>
	/// Driver for the DataFolderSettingsForm to tie into the COM manager.
	/// </summary>
	[Guid("FF1C2A6F-90C7-40ec-AED9-C105915D3A40")]
	[ProgId("EVNONOR.AS.DataFolderSettings")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class DataFolderSettings : ITSModalDialog, IDataFolderInfo
	{
		private NewDataFolderInfo _folderInfo = new NewDataFolderInfo();
		private bool _canPathPotentiallyBeVirtualized;

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public DataFolderSettings() 
		{
			_canPathPotentiallyBeVirtualized = false;
		}

		/// <summary>
		/// Display the dialog and set the parent based on the incoming handle.
		/// </summary>
		/// <param name="parentHandle"></param>
		/// <returns></returns>
		public int ShowDialog(IntPtr parentHandle) 
		{
			DialogResult result = DialogResult.None;
			int realResult = 0;

			// Close runs in the finally block, so the folder info is closed even if the form
			// throws.
			_folderInfo.Open();
			try
			{
				DataFolderSettingsForm form = new DataFolderSettingsForm( _folderInfo );
				if (parentHandle == IntPtr.Zero) 
				{
					result = form.ShowDialog();
				
				}
				else 
				{
					// The handle must belong to a WinForms control in this process; otherwise
					// FromHandle yields null and the dialog has no owner.
					Control ctrl = Control.FromHandle(parentHandle);
					result = form.ShowDialog(ctrl);
				}
				// Only OK saves; any other result returns 0 and discards the edits.
				if (result == DialogResult.OK)
				{
					_folderInfo.Save();
					realResult = 1;
				}
				form.Dispose();

				// Garbage collecting appears to circumvent bug 101651, Wrong packaging used for sage c library interop
				// in a COM component.  This only happens with the WPF version of the screen.
				GC.Collect();
			}
			finally 
			{
				_folderInfo.Close();
			}
			return realResult;
		}

		/// <summary>
		/// Display the dialog
		/// </summary>
		/// <returns></returns>
		public int Show() 
		{
			return ShowDialog( IntPtr.Zero );
		}

		/// <summary>
		/// Not custom writable
		/// </summary>
		public string Text 
		{
			get 
			{
				// Always null; assignments are ignored.
				return null;
			}
			set 
			{}}

		/// <summary>
		/// The name of the Company associated with the data folder
		/// </summary>
		public string CompanyName 
		{
			get 
			{
				return _folderInfo.CompanyName;
			}
			// The setter ignores its value, so the company name comes only from the folder info.
			set {}
		}

		/// <summary>
		/// Description associated with the Data Folder.
		/// </summary>
		public string Description 
		{
			get 
			{
				return _folderInfo.DataFolderDescription;
			}
		}

		/// <summary>
		/// Path associated with the data folder
		/// </summary>
		public string Path 
		{
			get 
			{
				return _folderInfo.FolderPath;
			}
			set 
			{
				_folderInfo.FolderPath = value;
			}
		}

		public FolderType Type 
		{
			get 
			{
				// Always Normal whatever is assigned.
				return FolderType.Normal;
			}
			set {}
		}

		/// <summary>
		/// Allows/disallows virtualization of the incoming path.
		/// </summary>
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
	}
}
