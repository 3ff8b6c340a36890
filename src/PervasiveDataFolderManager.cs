/*
 * Keeps a persisted list of data folder paths in step with callers: it adds and removes entries by
 * path and saves the list straight after each change. The list is loaded once in the constructor,
 * with or without its accessibility check.
 */
namespace Sage.ApplicationServices.UI
{
    public class PervasiveDataFolderManager
    {
        private readonly DataFolderList dataFolderListManager;

        public PervasiveDataFolderManager(bool loadWithSecurityCheck = true)
        {
            dataFolderListManager = new DataFolderList();
            if (loadWithSecurityCheck)
            {
                dataFolderListManager.Load();
                return;
            }
            dataFolderListManager.LoadWithoutAccessibilityCheck();
        }

        /// <summary>
        /// returns true if the folder already exists in the list of persisted terminal-specific data folders
        /// </summary>
        public bool AddDataFolder(string folderPath)
        {
            // Adding saves at once; a path already in the list leaves the list untouched.
            if (!DataFolderExists(folderPath))
            {
                dataFolderListManager.AddItem(folderPath);
                dataFolderListManager.Save();
                return false;
            }  
            
            return true;
        }

        public bool DataFolderExists(string folderPath)
        {
            return FindDataFolder(folderPath) >= 0;
        }

        public void RemoveDataFolder(string folderPath)
        {
            var dataFolderIndex = FindDataFolder(folderPath);
            // An unknown path is ignored, so nothing is saved.
            if (dataFolderIndex < 0)
            {
                return;
            }

            dataFolderListManager.DeleteItem(dataFolderIndex);
            dataFolderListManager.Save();
        }

        /// <summary>
        /// Linear scan that compares each item's Path with folderPath through Equals; it returns
        /// the first match's index, or -1 when none matches.
        /// </summary>
        private int FindDataFolder(string folderPath)
        {
            for (var index = 0; index < dataFolderListManager.Count; index++)
            {
                var dataFolderInfo = dataFolderListManager.GetItem(index);
                if (dataFolderInfo.Path.Equals(folderPath))
                {
                    return index;
                }
            }

            return -1;
        }
    }
}
