/*
 * Maps the COM data-folder type enumeration onto the managed FolderType, with one case for each of
 * the three known values.
 */
using Interop.tsDataFolder;

namespace Sage.ApplicationServices.UI
{
    internal class FolderTypeConverter
    {
        public static FolderType FromCOM(DataFolderType folderType)
        {
            // Any other value falls through the switch and stays InvalidDataFolder.
            FolderType type = FolderType.InvalidDataFolder;
            switch (folderType)
            {
                case DataFolderType.dataFolderEmbedded:
                    type = FolderType.EmbeddedData;
                    break;

                case  DataFolderType.dataFolderNetwork:
                    type = FolderType.NetworkDataFolder;
                    break;

                case  DataFolderType.dataFolderRegular:
                    type = FolderType.RegularDataFolder;
                    break;

            }

            return type;
        }
    }
}
