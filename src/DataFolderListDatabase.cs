using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Sage.AOF;
using Sage.Business.CRE;
using Sage.Diagnostics;
using Sage.IO;
using Sage.Windows.Forms.Controls;

namespace Sage.ApplicationServices.UI
{
	/// <summary>
	/// Internal class which encapsulates all database-specific code for managing
	/// the data folder list.
	/// </summary>
	internal class DataFolderListDatabase : IDataFolderListPersistence, IMessageFilter
	{
		private const string TSCTL = "ts.ctl";

		/// <summary>
		/// Folders the user chose to replace with a copy; they are removed from the store on Save.
		/// </summary>
		private List<string> _fullRemovalList = new List<string>();
		private List<RelativeFolderPath> _paths = new List<RelativeFolderPath>();
		/// <summary>
		/// Paths removed with RemoveItem; they stay in the store until Save passes them to
		/// RemoveMissing.
		/// </summary>
		private List<RelativeFolderPath> _explicitHideRequested = new List<RelativeFolderPath> ();
		private DataTable _folders = null;
		private CompanyManagementService _managementService = null;
		/// <summary>
		/// Nothing shown changes this from zero, so PreFilterMessage always lets messages through
		/// here.
		/// </summary>
		private int _SaveCount = 0;
		private bool _uiIsSuppressed = false;

		public DataFolderListDatabase() {
			// The message filter is removed only by the finalizer, so the application holds a
			// reference to this object until it is unregistered.
			Application.AddMessageFilter(this);
			_managementService = new CompanyManagementService();
		}

		~DataFolderListDatabase() {
			Application.RemoveMessageFilter(this);
		}

		/// <summary>
		/// Returns a list of all relative data folder paths managed by this
		/// instance of DataFolderListDatabase.
		/// </summary>
		public IList List {
			get {
				// Every read merges the loaded rows back into _paths, except the paths removed with
				// RemoveItem.
				if (_folders != null) {
					// Forces the update of folders that are currently
					// missing for from the company list.
					foreach (DataRow row in _folders.Rows) {
						CompanyAndFolderClass companyAndFolderRow = new CompanyAndFolderClass(row);
						if (!_explicitHideRequested.Contains(new RelativeFolderPath(companyAndFolderRow.DataFolderPath))) {
							AddFolderPath(companyAndFolderRow.DataFolderPath);
						}
					}
				}
				return _paths;
			}
		}

		public void Clear() {
			// Throws if called before a successful load, because _folders is still null.
			_folders.Clear();
			// Update the static/global cache to prevent subsequent calls from
			// using outdated data.
			UpdateDataFolderCache(true);
		}

		/// <summary>
		/// Load the data folder list from the database without checking
		/// for accessibility first.  See the <see cref="Load()"/> method for
		/// accessibility checked loading.
		/// </summary>
		/// <returns></returns>
		public bool LoadWithoutAccessibilityCheck()
		{
			return _Load(false);
		}

		/// <summary>
		/// Load the Data Folder information from the database to cache it in memory.
		/// </summary>
		/// <returns>true if successful, false if not</returns>
		public bool Load() {
			return _Load(true);
		}

		/// <summary>
		/// Adds a new folder path to this instance of DataFolderListDatabase, relative
		/// to the location of this executable.
		/// </summary>
		/// <param name="newPath">The location of the new folder; this path must exist.</param>
		/// <returns>a positive integer which identifies the new path in this instance
		/// of DataFolderListDatabase.</returns>
		public int AddFolderPath(string newPath) 
		{
			RelativeFolderPath newRelPath;

			// Adding a path again takes back an earlier RemoveItem, so Save keeps it in the store.
			_explicitHideRequested.Remove(new RelativeFolderPath(newPath));
			// Check to see that the file doesn't already exist -- there
			// is no reason to add the same file paths more than once.
			if (!_paths.Contains(new RelativeFolderPath(newPath))) 
			{
				newRelPath = new RelativeFolderPath(newPath);
				_paths.Add(newRelPath);
			}

			// the following call will always return >= 0 because we just added.
			return _paths.IndexOf(new RelativeFolderPath(newPath));
		}

		/// <summary>
		/// This method try to locate the folder path into the indexed list based on
		/// the incoming path and remove it from the list if found (Bug#68579-Data folder is not removed from the database while removing).
		/// </summary>
		/// <param name="delPath">Incoming path</param>
		public void RemoveFolderPath(string delPath) 
		{
			if (List.Contains(new RelativeFolderPath(delPath)))
			{
				RemoveItem(_paths.IndexOf(new RelativeFolderPath(delPath)));
			}
		}
		/// <summary>
		/// Removes a folder path from the data being managed by this class.  This method does
		/// not immediately remove the path from the data store, it is simply note that the
		/// path is removed and this prevents it from appearing in the paths list.  Not until
		/// <see cref="Save()"/> is called, however, will the actual path information be removed
		/// from the data persistence store.
		/// </summary>
		/// <param name="index">The index of the path to remove; which was assigned via
		/// <see cref="AddFolderPath(string)"/>.</param>
		public void RemoveItem(int index) 
		{
			// The path is remembered before removal so Save can delete it from the store; the
			// indices of later paths shift down by one.
			_explicitHideRequested.Add(_paths[index]);
			_paths.RemoveAt(index);
		}

		/// <summary>
		/// Persists the data managed by this class to a data persistence store.
		/// </summary>
		public void Save() 
		{
			// New folders are added before hidden ones are removed, and the replaced copies are
			// removed last, so a path in the removal list is never added again in the same save.
			AddNew();
			RemoveMissing();
			_explicitHideRequested.Clear();
			foreach (string dataFolderPath in _fullRemovalList) 
			{
				_managementService.RemoveDataFolderPath(dataFolderPath);
				// Also drops the replaced path from memory, so a later Save does not add it again.
				_paths.Remove(new RelativeFolderPath(dataFolderPath));
			}
			_fullRemovalList.Clear();
		}

		/// <summary>
		/// Performs checking operations to see if the path described by <paramref name="path" />
		/// is a valid choice depending on <see cref="UIIsSuppressed" />. 
		/// </summary>
		/// <param name="path">The path to check.</param>
		/// <param name="checkedPaths">A list off data folder paths which have already been checked.  This value can be <see langword="null" /></param>
		/// <returns>Whether or not the path meets all criteria for allowable paths.</returns>
		public bool CheckAndTrackDataFolder( RealFullFolderPath path, List<RealFullFolderPath> checkedPaths ) {
			bool result = false;
			// Empty when the company is not registered yet; that state drives the branches below.
			string companyId = _managementService.GetCompanyId(path.CompanyName );
            bool existingCompanyOnDataServer = _managementService.DataFolderEntryExists(path.FullPath);
			// Measured before adding the path, so a folder never matches itself here.
			bool companyInCheck = CompanyInList(checkedPaths, path);
			if ( checkedPaths != null ) {
				checkedPaths.Add( path );
			}

			// -----
			// First, we want to determine our global state.  Do we already have the company defined
			// in the database, or are we about to add it?  We call this a brand new company.
			// If we already have it, then we've changed our current state.
			// ***** 23.101 - We need to treat a rebuilt data folder( with no paths) the same as a new company, 
			// otherwise we won't have a way to tell if we should allow the replacement of folder to happen without warning.
            if ( string.IsNullOrEmpty(companyId) && existingCompanyOnDataServer )
			{
				ReportIssueNoException(
					string.Format( CultureInfo.CurrentCulture, 
						tsDataFolderDialogs.CompanyNameMismatch,
						path.FullPath ), 
						tsDataFolderDialogs.NewCompanyWarningCaption, 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Exclamation );
				return true;
			}

			// Ok, this is a Company that exists already in STO, or has been added via the Controller
			// and is going to exist in STO.
			if ( !string.IsNullOrEmpty(companyId) || companyInCheck ) 
			{
				CompanyManagementService.DataFolderPathStatus folderStat = _managementService.DataFolderPathPartOfCompany(path.FullPath, path.CompanyName);

				if ( folderStat == CompanyManagementService.DataFolderPathStatus.IdenticalToExisting ) 
				{
					// In case this is an identical path, we want to see if it IS indeed just the same path, or if it
					// is a totally new folder just copied from somewhere else.
					string matchingPath = "";
					// Two different folders whose ts.ctl files have the same creation time are
					// treated as copies of one another.
					if( !IsUniqueCreationTime ( path, checkedPaths, ref matchingPath ) )
					{

						Dictionary<DialogResult, string> customButtonText = new Dictionary<DialogResult, string>();
						customButtonText.Add( DialogResult.OK, tsDataFolderDialogs.Replace );
						customButtonText.Add( DialogResult.Cancel, tsDataFolderDialogs.DontReplace );

						DialogResult sameFolderResult = TaskMessageBox.Show( tsDataFolderDialogs.DataFolderSameQuestion, 
							tsDataFolderDialogs.DataFolderSameCaption, 
							MessageBoxButtons.OKCancel, 
							MessageBoxIcon.Question,
							new TaskMessageBoxOptions(false, String.Empty, customButtonText, true),
							string.Format( CultureInfo.CurrentCulture, tsDataFolderDialogs.DataFolderSameAsAnother,	path.FullPath, matchingPath ) );

						if ( sameFolderResult == DialogResult.Cancel ) 
						{
							// We don't want to add this data folder.
							result = false;
						}
						else 
						{
							// In this case, we are in the DataFolder\PLUS\Company\PLUS\Company\PLUS manner.
							// We need to remove the matching one.  Add it to the removal list for the persistence
							// manager to handle.
							_fullRemovalList.Add(matchingPath);
							result = true;
						}
					}
					else 
					{
						// This is the Main machine (in conversion), so full paths are being added.
						// We allow the paths to be added in this case, because, well, they should be!
						if ( _uiIsSuppressed ) 
						{
							// We are in an automated set of calls, so we'll just rely on the calling
							// code to know about the unique Data Folder IDs if necessary.
							result = true;
						}
						else 
						{
							// The resolver dialog is shown only when the company already has
							// visible paths; cancelling it leaves the result false.
							if ( _managementService.CompanyHasVisiblePaths( companyId ) ) 
							{
								DataFolderResolverForm form = new DataFolderResolverForm( path.CompanyName, path.FullPath, path.DataFolderDescription );
								if ( form.ShowDialog() == DialogResult.OK ) 
								{
									path.DataFolderDescription = form.DataFolderDescription;
									result = true;	
								}
							}
							else 
							{
								/*
									SDL# 80095 
									Code is added in order to ensure that when 
									1) trying to add new data folder with invalid(wrong) path before the actual right path, 
									2) Company ID is already associated with some other path, 
									3) New data folder path contains all the files that are there in TS (i.e. new database is moved/transferred in some other folder, say for the sake of matching configuration),
									then it should allow user to create new data folder with new path.

									In this case first of all it should display the message about Invalid database and allow user to add the new path.
									SDL #84185 changed the logic. to use the data folder IDs instead of the company ID as the key. 
								*/
								result = true;						
							}
						}
					}
				}
				else if ( folderStat == CompanyManagementService.DataFolderPathStatus.CompanyIdDoesNotMatchPath ) 
				{
					// Logged rather than shown when UI is suppressed, and the folder is rejected.
					ReportIssueNoException(
						tsDataFolderDialogs.SecurityRestrictionMessage,
						tsDataFolderDialogs.SecurityRestrictionCaption,
						MessageBoxButtons.OK, 
						MessageBoxIcon.Hand );
					result = false;
				}
				else 
				{
					result = true;
				}
			}
			else 
			{
				// A company that is neither registered nor already checked in this pass is always
				// accepted.
				result = true;
			}

			return result;
		}
		/// <summary>
		/// Performs checking operations to see if the path described by <paramref name="path" />
		/// is a valid choice depending on <see cref="UIIsSuppressed" />. 
		/// </summary>
		/// <param name="path">The path to check.</param>
		/// <returns>Whether or not the path meets all criteria for allowable paths.</returns>
		public bool CheckDataFolder(RealFullFolderPath path) {
			return CheckAndTrackDataFolder( path, null );
		}

		/// <summary>
		/// This lets the persistence factory "suppress" the UI, which would indicate that
		/// the calling code doesn't want reporting to happen
		/// to the user via message boxes, etc.  Instead, the error is handled internally and
		/// no exception is thrown to the caller.
		/// </summary>
		/// <param name="suppress"></param>
		public void SuppressUI( bool suppress ) 
		{
			// Changes how later issues are reported: ReportIssue then throws and
			// ReportIssueNoException logs instead of showing a message box.
			_uiIsSuppressed = suppress;
		}

		/// <summary>
		/// Depending on the value from the UI is suppressed, we'll either show a message box,
		/// or log some information about the issue.
		/// </summary>
		private void ReportIssueNoException( Form parentForm, string text, string caption, MessageBoxButtons button, MessageBoxIcon icon ) 
		{
			if ( _uiIsSuppressed ) 
			{
				EventLogger.WriteMessage("DataFolderListDatabase", text, MessageType.Warning);
			}
			else 
			{
				if ( parentForm != null ) 
				{
					MessageBox.Show( parentForm, text, caption, button, icon );
				}
				else 
				{
					MessageBox.Show( text, caption, button, icon );
				}
			}
		}


		private void ReportIssueNoException( string text, string caption, MessageBoxButtons button, MessageBoxIcon icon )
		{
			ReportIssueNoException( null, text, caption, button, icon );
		}

		/// <summary>
		/// Depending on the value from the UI is suppressed, we'll either show a message box,
		/// or throw a higher level exception, reporting it back up.
		/// </summary>
		private void ReportIssue( Form parentForm, string text, string caption, MessageBoxButtons button, MessageBoxIcon icon, Exception innerException ) 
		{
			if ( _uiIsSuppressed ) 
			{
				// With UI suppressed the failure reaches the caller as an exception, so loads and
				// saves stop at the first error.
				throw new ApplicationException( text, innerException );
			}
			else 
			{
				if ( parentForm != null ) 
				{
					MessageBox.Show( parentForm, text, caption, button, icon );
				}
				else 
				{
					MessageBox.Show( text, caption, button, icon );
				}
			}
		}

		private void ReportIssue( string text, string caption, MessageBoxButtons button, MessageBoxIcon icon, Exception e )
		{
			ReportIssue( null, text, caption, button, icon, e );
		}

		private void ReportIssue( string text, string caption, MessageBoxButtons button, MessageBoxIcon icon )
		{
			ReportIssue( null, text, caption, button, icon, null );
		}

		/// <summary>
		/// Executes the data folder loading logic
		/// </summary>
		/// <param name="doAccessibilityCheck">Indicates whether or not access should be checked.</param>
		/// <returns>true if successful, false otherwise</returns>
		private bool _Load(bool doAccessibilityCheck)
		{
			bool result = false;

			try
			{
				// Cleared before the query, so a failed load leaves an empty path list rather than
				// the previous one.
				_paths.Clear();
				// Load the Data Folder list
				if (doAccessibilityCheck)
				{
					_folders = _managementService.GetAllAccessibleCompaniesAndFolders();
				}
				else
				{
					_folders = _managementService.GetAllCompaniesAndFolders();
				}
				// Refreshes the shared working-set copy so other readers see the newly loaded
				// table.
				UpdateDataFolderCache(false);
				// Hide requests from before the reload are dropped, so they are never applied by a
				// later Save.
				_explicitHideRequested.Clear();
				result = true;
			} 
			catch (Exception e)
			{
				ReportIssue(
					string.Format( 
						CultureInfo.CurrentCulture, 
						tsDataFolderDialogs.FailedToLoad,
						e.Message), 
						tsDataFolderDialogs.CantLoadCaption, 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Hand, 
						e);
			}
			return result;
		}

		private bool IsUniqueCreationTime( RealFullFolderPath path, List<RealFullFolderPath> checkedPaths, ref string matchingPath ) {
			// Without a list of checked paths there is nothing to compare, so the folder always
			// counts as unique.
			if ( checkedPaths == null ) 
			{
				return true;
			}
			FileInfo info = new FileInfo ( Path.Combine ( path.FullPath, TSCTL ) );
			foreach( RealFullFolderPath existingPath in checkedPaths ) 
			{
				FileInfo existingInfo = new FileInfo ( Path.Combine ( existingPath.FullPath, TSCTL ) );
				// The same path is skipped so a folder is never matched against itself.
				if ( !path.FullPath.Equals( existingPath.FullPath ) ) 
				{
					if ( existingInfo.CreationTime.Equals( info.CreationTime ) ) 
					{
						matchingPath = existingPath.FullPath;
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Adds all of the new folders to
		/// the database.
		/// </summary>
		private void AddNew() 
		{
			foreach (RelativeFolderPath path in _paths) 
			{
				// This works since the GetAllCompaniesAndFolders method indexes
				// by Company name to ensure they are always unique.
				if ( (_folders.Select(string.Format( CultureInfo.CurrentCulture, "{0}='{1}'", CompanyManagementServiceConstants.DataFolderPath , path.ToString().Replace("'", "''"))).Length == 0) &&
					 (!_fullRemovalList.Contains( path.ToString() ) ) ) 
				{
					try 
					{
						// Mapped drive paths are turned into UNC form before storing, to match the
						// form used elsewhere in this class.
						RealFullFolderPath realPath = new RealFullFolderPath( PathUtils.UNCPathFromMappedFolder( path.ToString() ) );
						_managementService.AddCompanyAndPath( realPath.CompanyName, realPath.FullPath, realPath.DataFolderDescription, (int) realPath.Type );
					}
					catch (Exception e) 
					{
						ReportIssue(
							string.Format( 
								CultureInfo.CurrentCulture, 
								tsDataFolderDialogs.FailedToAddDataFolder,
								e.Message ), 
								tsDataFolderDialogs.FailedCaption, 
								MessageBoxButtons.OK, 
								MessageBoxIcon.Hand, 
								e);
					}
				}
			}
		}

		private void UpdateDataFolderCache( bool clear )
		{
			WorkingSet ws = new WorkingSet();
			if ( ws.Contains( tsDataFolderDialogs.DataFolderCache, WorkingSetScope.Process) ) 
			{
				ws.RemoveValue( tsDataFolderDialogs.DataFolderCache, WorkingSetScope.Process );
			}
			if ( !clear ) 
			{
				// A copy is stored, so later changes to _folders do not alter the cached table.
				ws.AddValue( tsDataFolderDialogs.DataFolderCache, _folders.Copy(), WorkingSetScope.Process );
			}
		}

		private void RemoveMissing() 
		{
			foreach( RelativeFolderPath longMissing in _explicitHideRequested ) 
			{
				try 
				{
					_managementService.RemoveDataFolderPath( longMissing.ToString() );
					// The loaded row goes too, so the path is neither listed nor taken as stored.
					foreach ( DataRow row in _folders.Select( string.Format( CultureInfo.CurrentCulture, tsDataFolderDialogs.WhereDataFolderEquals, longMissing.ToString().Replace( "'", "''" ) ) ) )
					{
						_folders.Rows.Remove( row );
					}
				}
                catch(Exception e) 
                {
                    ReportIssue(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            tsDataFolderDialogs.FailedToRemoveDataFolder,
                            e.Message),
                            tsDataFolderDialogs.FailedToRemoveCaption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand,
                            e);
                }
			}
		}

		private bool CompanyInList( List<RealFullFolderPath> paths, RealFullFolderPath path ) 
		{
			if ( paths == null ) 
			{
				return false;
			}
			bool result = false;

			foreach( RealFullFolderPath companyPath in paths ) 
			{
				// Company names are compared without regard to case.
				if ( companyPath.CompanyName.ToUpper() == path.CompanyName.ToUpper() ) 
				{
					result = true;
					break;
				}
			}
			return result;
		}

		#region IMessageFilter Members

		public bool PreFilterMessage(ref Message m) {
			// While a save is counted, every message except paint and timer is swallowed.
			if (_SaveCount > 0) 
			{
				switch ((WM) m.Msg)
				{
					case WM.PAINT:
					case WM.TIMER:
						return false;
				}
				return true;
			}
			return false;
		}

		#endregion
	}
}
