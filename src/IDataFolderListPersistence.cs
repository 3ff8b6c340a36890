/*
 * Declares the status codes a data-folder path check can report and the contract for a persisted
 * list of data folder paths, which callers load, edit, save and check.
 */
using System.Collections.Generic;

namespace Sage.ApplicationServices.UI
{
	enum PathStatus
    {
        RelativePath,
        InvalidDrive,
        ExistingDataDirectory,
        NotDataDirectory,
        InvalidPath,
        InvalidChars,
        PathNotCreatable,
        EmptyPath,
        UNCPath,
        EmbeddedData,
        PotentialVirtualization
    }

	interface IDataFolderListPersistence
    {
        System.Collections.IList List
        {
            get;
        }
        void Clear();
        bool Load();
        bool LoadWithoutAccessibilityCheck();
        int AddFolderPath(string newPath);
        void RemoveFolderPath(string delPath);
        void RemoveItem(int index);
        void Save();
        bool CheckDataFolder(RealFullFolderPath path);
        /// <summary>
        /// Unlike CheckDataFolder, this also receives a caller-owned list of paths already checked.
        /// </summary>
        bool CheckAndTrackDataFolder(RealFullFolderPath path, List<RealFullFolderPath> checkedPaths);
        void SuppressUI(bool suppress);
    }
}
