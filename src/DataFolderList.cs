using System;
using System.Collections;
using System.Runtime.InteropServices;
using Sage.Diagnostics;
using Sage.IO;

namespace Sage.ApplicationServices.UI
{
	/// <summary>
	/// A container for DataFolderInfo instances. Can Load and Save from and to
	/// some persistent data store.
	/// </summary>
	[Guid("E0BF93C2-AD49-4396-A14D-CCFBAF26E750")]
	[ProgId("EVNONOR.AS.DataFolderList")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class DataFolderList : IDataFolderList
	{
		/// <summary>
		/// Created lazily by DirFile on first use, so every DataFolderList instance owns its own
		/// persistence object and its own path indices.
		/// </summary>
		private IDataFolderListPersistence _folderListPersistence;
		/// <summary>
		/// Each entry is a FolderInfo whose PathListIndex points into DirFile's path list; several
		/// entries may share one index.
		/// </summary>
		private ArrayList _folderInfoList;

		/// <summary>
		/// Constructs and initializes an empty DataFolderList.
		/// </summary>
		public DataFolderList() {}

		/// <summary>
		/// Resets the DataFolderList to its initial state. All items will be removed.
		/// </summary>
		public void DeleteAll()
		{
			if (_folderInfoList != null) {
				_folderInfoList.Clear();
				_folderInfoList = null;
			}
		}

		/// <summary>
		/// Loads data folder paths from the persistent store.
		/// Before loading, the DataFolderList is reset.
		/// </summary>
		public void Load() {
			// Resetting first means a failed load leaves the list empty rather than holding stale
			// entries.
			DeleteAll();
			if (DirFile.Load()) {
				// Reading DirFile.List also merges every loaded company row into the persistence
				// path list, so paths come from both the store and any earlier adds.
				foreach (RelativeFolderPath path in DirFile.List) {
					AddItem(path.ToString());
				}
			}
		}

		/// <summary>
		/// Loads data folder paths from the persistent store without checking
		/// that the data folders are locally accessible.  See the <see
		/// cref="Load"/> overload for non-access checked loading.
		/// </summary>
		public void LoadWithoutAccessibilityCheck()
		{
			DeleteAll();
			if (DirFile.LoadWithoutAccessibilityCheck())
			{
				foreach (RelativeFolderPath path in DirFile.List)
				{
					AddItem(path.ToString());
				}
			}
			else
			{
				// Unlike Load, a failed load here throws instead of returning quietly with an
				// empty list.
				throw new Exception();
			}
		}

		/// <summary>
		/// Adds a new data folder path to the DataFolderList tracked paths.
		/// Will add a new item to the end of the list.
		/// </summary>
		/// <param name="newPath">Folder path to attempt to add; do not use mapped paths (e.g x:\path). Any mapped paths will 
		/// be converted to UNC paths.
		/// </param>
		/// <returns>true if the item could be added, false otherwise</returns>
		public bool AddItem(string newPath) {
			PotentialFullFolderPath fullPath = new PotentialFullFolderPath(newPath);
			// Only InvalidPath is rejected outright; every other validation result falls through
			// to the existence check.
			switch(fullPath.IsValidPath()) {
				case PathStatus.InvalidPath:
					// No longer supported!
					throw new Exception("No longer supported");
			}
			// Short-circuits, so a folder that is not an existing data directory is never handed
			// to the persistence layer.
			return fullPath.IsExistingDataDirectory() && AddRealPath(newPath);
		}

		/// <summary>
		/// Removes a data folder from the DataFolderList.
		/// If the item does not exist, no error will occur.
		/// </summary>
		/// <param name="index">index of the data folder to remove</param>
		public void DeleteItem(int index) {
			// Both validators run before the cast below, so a bad index fails with a validation
			// error instead of an ArrayList exception.
			ArgumentValidator.ValidateMinIntegerValue(FolderInfoList.Count, "num paths", "DataFolderList", 0);
			ArgumentValidator.ValidateIntegerRange(index, "index", "DataFolderList", 0, FolderInfoList.Count);

			// Deletion is by the persistence index, not the display index, so all display entries
			// sharing that path are dropped together.
			int relativePathIndex = ((FolderInfo) FolderInfoList[index]).PathListIndex;
			DeletePath(relativePathIndex);
			// Must run after DeletePath: persistence indices above the removed one shift down by
			// one, and the stored PathListIndex values are shifted here to match.
			TrimPathInfoList(relativePathIndex);
		}

		/// <summary>
		/// Returns a DataFolderInfo containing all available information about the given
		/// data folder.
		/// </summary>
		/// <param name="idx">index of the data folder</param>
		/// <returns>A DataFolderInfo containing the information of the indexed item</returns>
		public IDataFolderInfo GetItem(int idx) {
			return (IDataFolderInfo) FolderInfoList[idx];
		}
    
		/// <summary>
		/// Returns the number of DataFolderInfo items currently being managed by this instance of DataFolderList.
		/// </summary>
		public int Count {
			get { return FolderInfoList.Count; }
		}

		/// <summary>
		/// Persists this DataFolderList to some data store. On save, the DataFolderList's state at Load time is replaced
		/// by the current state of the DataFolderList.
		/// </summary>
		public void Save() {
			// Additions and removals made since Load reach the store only here.
			DirFile.Save();
		}

		/// <summary>
		/// Optionally turns off informational user interface (errors, etc.) Turn this on if
		/// this component is called from an automated set of classes, this prevents user interface
		/// from showing up
		/// This should be called before Load() and Save().  Adding and removing items will fail.
		/// If certain prerequisites haven't been met (e.g., the data folder is being saved on a
		/// different machine in a case where it is ambiguous whether another data folder currently
		/// exists, and the database currently holds the correct OriginatingMachineName.
		/// </summary>
		/// <param name="suppress"></param>
		public void SuppressUI(bool suppress) {
			DirFile.SuppressUI(suppress);
		}

		private void TrimPathInfoList(int relativePathIndex) {
			for (int i = 0; i < FolderInfoList.Count; i++) {
				// Example: deleting index 2 removes entries with index 2 and turns 3 and 4 into 2
				// and 3.
				if (((FolderInfo)FolderInfoList[i]).PathListIndex == relativePathIndex) {
					FolderInfoList.RemoveAt(i);
					// Steps back so the element that slid into slot i is not skipped.
					i--;
				} else if (((FolderInfo)FolderInfoList[i]).PathListIndex > relativePathIndex){
					((FolderInfo)FolderInfoList[i]).PathListIndex--;
				}
			}
		}

		private void DeletePath(int relPathIndex) {
			DirFile.RemoveItem(relPathIndex);
		}

		private bool AddRealPath(string newFullPath) {
			bool result = false;
			try { 
				RealFullFolderPath rfp = new RealFullFolderPath(newFullPath);
				// The path is registered with persistence first; a negative index keeps it out of
				// the display list.
				result = AddRealPathToInfoList(rfp, DirFile.AddFolderPath(rfp.FullPath));
			} 
			catch (InvalidDataFolderException) 
			{
				// An invalid data folder is reported as a plain false rather than an exception.
				result = false;
			}
			return result;
		}

		private bool AddRealPathToInfoList(RealFullFolderPath realPath, int pathIdx) {
			bool result = false;
			if (pathIdx >= 0) {
				// Stored display entries always use the UNC form, so a mapped drive letter and its
				// share name compare as the same folder.
				string uncFolderPath = PathUtils.UNCPathFromMappedFolder(realPath.FullPath);
				RealFullFolderPath uncPath = new RealFullFolderPath(uncFolderPath);
				FolderInfo newInfo = new FolderInfo(uncPath);
				newInfo.PathListIndex = pathIdx;
				// Duplicate display entries are skipped, but the call still reports success.
				if (FolderInfoList.IndexOf(newInfo) == -1) {
					FolderInfoList.Add(newInfo);
				}
				result = true;
			}
			return result;
		}

		private ArrayList FolderInfoList {
			get {
				if (_folderInfoList == null) {
					_folderInfoList = new ArrayList();
				}
				return _folderInfoList;
			}
		}

		private IDataFolderListPersistence DirFile {
			get {
				if (_folderListPersistence == null) {
					// Each instance gets a new persistence object from the factory, never a shared
					// one.
					_folderListPersistence = DataFolderListPersistenceFactory.GetDataFolderListPersistence();
				}
				return _folderListPersistence;
			}
		}
	}
}
