using System;
using System.Collections;
using System.IO;

namespace Sage.ApplicationServices.UI
{
	/// <summary>
	/// List of folders used to search for on the HD
	/// </summary>
	internal class DataFolderListPersistence
	{
		/// <summary>
		/// Both list files share one format: one folder path per line, in list order.
		/// </summary>
		static readonly string WORKSTATION_DIRFILE = "tswk.dir"	;
		static readonly string ENTERPRISE_DIRFILE	 = "ts.dir";
		/// <summary>
		/// Cached for the life of the process. Null means not yet worked out, and an empty string
		/// means no file is available in this setup, so the warning is logged only once.
		/// </summary>
		static string _enterpriseDirFile = null;
		static string _workstationDirFile = null;

		ArrayList _folderPaths = null;
		bool _listDirty = true;

		#region Constructor(s) / Finalizer

		public DataFolderListPersistence()
		{
		}

		#endregion

		#region Instance methods

		/// <summary>
		/// Create a new text format stream
		/// </summary>
		/// <param name="file">Destination file</param>
		/// <returns></returns>
		static StreamWriter CreateTextStream(string file)
		{
			StreamWriter textStream = null;
			if( file != null && file != string.Empty)
			{
				try
				{
					// CreateText replaces any existing file, so every save rewrites the whole
					// list. On failure the error is logged and null returned, so callers must
					// check for it.
					textStream = File.CreateText(file);
				}
				catch (Exception e)
				{
					Sage.Diagnostics.EventLogger.WriteMessage("Data Folder List", e.Message, Sage.Diagnostics.MessageType.Error);
					textStream = null;
				}
			}
			return textStream;
		}


		#endregion

		#region Instance properties / accessors

		/// <summary>
		/// Get the folder path list
		/// </summary>
		public IList List
		{
			get
			{
				// The wrapper stops callers from changing the list but still shows later adds and
				// removes.
				return ArrayList.ReadOnly(PathList);
			}
		}

		IList PathList
		{
			get
			{
				if( _folderPaths == null )
				{
					_folderPaths = new ArrayList();
				}
				return _folderPaths;
			}
		}

		#endregion

		#region Instance methods

		/// <summary>
		/// Helper method to read directory paths from a text file.
		/// </summary>
		/// <param name="file">Path to the source text file.</param>
		void LoadDirFile( string file)
		{
			try
			{
				using (StreamReader sr = File.OpenText(file))
				{
					// Each line goes through AddFolderPath, so blank lines are skipped and a path
					// already read from the other file is not added twice.
					while (sr.Peek() >= 0)
					{
						AddFolderPath( sr.ReadLine() );
					}
				}
			}
			catch (FileNotFoundException)
			{
				// Ignore the fact that a file does not exist, it will be created when the list is saved
			}
			catch (Exception e)
			{
				Sage.Diagnostics.EventLogger.WriteMessage("Data Folder List", e.Message, Sage.Diagnostics.MessageType.Error);
			}
		}

		#region List management

		/// <summary>
		/// Erase the path entries from the list
		/// </summary>
		public void Clear()
		{
			if (_folderPaths != null)
			{
				// The same list is emptied, so a List view taken earlier shows what is loaded next.
				// The dirty flag is left as it is.
				_folderPaths.Clear();
			}
		}

		/// <summary>
		/// Property to create the enterprise dir file full path.
		/// </summary>
		static string EnterpriseDirFile
		{
			get
			{
				if (_enterpriseDirFile == null)
				{
					if (Sage.Configuration.Paths.Accounting.SystemMode == Sage.Configuration.SystemModeEnum.Enterprise)
					{
                        _enterpriseDirFile = Sage.Configuration.Paths.AccountingPaths.MiscellaneousFolderItem(ENTERPRISE_DIRFILE);
					}
					else 
					{
						Sage.Diagnostics.EventLogger.WriteMessage("Desktop", "No enterprise system folder when not in enterprise mode.", Sage.Diagnostics.MessageType.Warning);
						_enterpriseDirFile = string.Empty;
                    
					}
				}
				return _enterpriseDirFile;
			}
		}

		/// <summary>
		/// Property to create the workstation dir file full path.
		/// </summary>
		static string WorkstationDirFile
		{
			get 
			{
				if (_workstationDirFile == null)
				{
					string wsPath = Sage.Configuration.Paths.AccountingPaths.WorkstationSystemFolder;
					if( wsPath == null || wsPath == string.Empty)
					{
						if (Sage.Configuration.Paths.Accounting.SystemMode != Sage.Configuration.SystemModeEnum.Enterprise)
						{
							Sage.Diagnostics.EventLogger.WriteMessage("Desktop", "Unable to provide workstation dir file.", Sage.Diagnostics.MessageType.Warning);
						}
						_workstationDirFile = string.Empty;
					}
					else
					{
						// Define the folders list relative to workstation folder
                        string serverFolderPath = Path.Combine(wsPath, "Misc");
						_workstationDirFile = Path.Combine(serverFolderPath, WORKSTATION_DIRFILE); 
					}
				}
				return _workstationDirFile;
			}
		}


		/// <summary>
		/// Load the folder path list
		/// </summary>
		public void Load()
		{
			// Clear first so a reload reflects only what is on disk. The enterprise file is read
			// before the workstation file, so its entries come first.
			Clear();
			if(Sage.Configuration.Paths.Accounting.SystemMode == Sage.Configuration.SystemModeEnum.Enterprise)
			{
				LoadDirFile(EnterpriseDirFile) ;
			}
			if( WorkstationDirFile != null && WorkstationDirFile != string.Empty)
			{
				LoadDirFile(WorkstationDirFile);
			}
			// AddFolderPath marks the list dirty while loading, but what was just read matches the
			// files.
			_listDirty = false;
		}

		/// <summary>
		/// Add a new folder path to the end of the folder path list, unless it is already listed.
		/// </summary>
		/// <param name="newPath">Fully qualified folder path to a set of data files</param>
		public int AddFolderPath(string newPath)
		{
			int idx = -1;
            if (newPath != null && newPath != string.Empty)
            {
                RelativeFolderPath relFolder = new RelativeFolderPath(newPath);
                // Duplicates are found through RelativeFolderPath equality, not by comparing the
                // raw text.
                idx = this.PathList.IndexOf(relFolder);
                if (idx < 0)
                {
                    _listDirty = true;
                    idx = this.PathList.Add(relFolder);
                }
                Sage.Diagnostics.ArgumentValidator.ValidateMinIntegerValue(idx, "pathIdx", "UpdateRelativePaths", 0);
            }
            return idx;
		}

		/// <summary>
		/// Remove an item from the folder path list
		/// </summary>
		/// <param name="delPath">Fully qualified path to a set of data files</param>
		public void RemoveFolderPath(string delPath)
		{
			int idx = this.PathList.IndexOf(new RelativeFolderPath(delPath));
			if( idx >= 0 )
			{
				_listDirty = true;
				RemoveItem(idx);
			}
		}

		/// <summary>
		/// Remove an item from the folder path list
		/// </summary>
		/// <param name="idx">The index to which the item resides</param>
		public void RemoveItem(int idx)
		{
			_listDirty = true;
			this.PathList.RemoveAt(idx);
		}

		/// <summary>
		/// Save the folder path list
		/// </summary>
		public void Save()
		{
			// If the list changed
			if( _listDirty )
			{
				// Nothing is written unless the list changed. An empty list empties both files.
				StreamWriter sw = null;
				StreamWriter swServer = null;
				try
				{
					if (Sage.Configuration.Paths.Accounting.SystemMode == Sage.Configuration.SystemModeEnum.Enterprise)
					{
						sw = CreateTextStream(EnterpriseDirFile);
					}
					if( WorkstationDirFile != null && WorkstationDirFile != string.Empty)
					{
						swServer = CreateTextStream(WorkstationDirFile);
					}

					// If neither file could be opened the list stays dirty, so a later Save tries
					// again.
					if( sw != null || swServer != null)
					{
						foreach (RelativeFolderPath relPath in PathList)
						{
							// Both files get the same entries in the same order. Paths with no
							// text are skipped.
							if( relPath.ToString() != null && relPath.ToString() != string.Empty)
							{
								if( swServer != null)
								{
									swServer.WriteLine(relPath.ToString()); 
								}
								if( sw != null)
								{
									sw.WriteLine(relPath.ToString()); 
								}
							}
						}
						// If no exceptions thrown
						_listDirty = false;
					}
				}
				catch (Exception e)
				{
					Sage.Diagnostics.EventLogger.WriteMessage("Data Folder List", e.Message, Sage.Diagnostics.MessageType.Error);
				}
				finally
				{
					// Always close the streams
					if( sw != null)
					{
						// Closing flushes what was written. This runs even when a write failed
						// part way.
						sw.Close();
					}
					if( swServer != null)
					{
						swServer.Close();
					}
				}
			}
		}
		#endregion

	}


	#endregion

}
