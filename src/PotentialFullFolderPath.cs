/*
 * Checks whether a folder path the user typed can serve as a data folder, returning a PathStatus
 * from IsValidPath, and can create or register the folder. IsValidPath tests in this order: empty,
 * invalid characters, UNC, relative, drive, and then whether the folder exists, is a data folder
 * or can be virtualized. For a missing folder it proves the path can be created by creating it and
 * then deleting every directory it added. NewDataFolderInfo calls CreateDataDirectory and then
 * PersistPath on the same object.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Sage.Diagnostics;
using Sage.IO;

namespace Sage.ApplicationServices.UI
{
    internal class PotentialFullFolderPath : FullFolderPathBase
    {
        public PotentialFullFolderPath()
        {
        }

        public PotentialFullFolderPath(string path) : base(path)
        {
        }

        #region AccessRights enum

        public enum AccessRights
        {
            PathExistsAndIsAccessible, // everything works!
            PathExistsNotAccessible, // folder exists, but you can't write there
            PathDoesNotExist // you need to create it...
        }

        #endregion

        public bool HasInvalidChars()
        {
            return FullPath != null && FullPath != string.Empty && (FullPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0);
        }

        /// <summary>
        /// Walks up from dirInfo and returns the highest directory that is still missing, which is
        /// the first one Create would add; e.g. for "C:\A\B\C" with only "C:\" existing it returns
        /// "C:\A". A root is returned as is.
        /// </summary>
        private static DirectoryInfo AncestorWithExistingParent(DirectoryInfo dirInfo)
        {
            if (dirInfo.Parent == null)
            {
                return dirInfo;
            }
            if (dirInfo.Parent.Exists)
            {
                return dirInfo;
            }
            return AncestorWithExistingParent(dirInfo.Parent);
        }

        public bool IsRelativePath()
        {
            ArgumentValidator.ValidateNonEmptyString(FullPath, "FullPath", "PotentialFullFolderPath");
            // A rooted path that starts with a backslash, e.g. "\Data", counts as relative because
            // it names no drive; IsValidPath tests for UNC paths before it gets here.
            return !Path.IsPathRooted(FullPath) || FullPath[0] == '\\';
        }

        public bool IsUNCPath()
        {
            return FullPath.IndexOf(@"\\") == 0;
        }

        public bool IsEmbeddedData()
        {
            var path = new RealFullFolderPath(FullPath);
            // Both must hold: the installation runs in embedded mode and the folder itself is
            // classified as embedded data.
            return Configuration.Paths.Accounting.SystemMode == Configuration.SystemModeEnum.Embedded && path.Type == FolderType.EmbeddedData;
        }

        public static AccessRights CheckAccessRights(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    // Writes a uniquely named probe file, named from a new GUID with its
                    // separators replaced by underscores, reads it back and deletes it.
                    string fileName = Path.Combine(path, Guid.NewGuid().ToString().Replace("{", "_").Replace("}", "_").Replace("-", "_"));
                    FileStream fileStream = File.Create(fileName);
                    try
                    {
                        var streamWriter = new StreamWriter(fileStream);
                        streamWriter.Write("test");
                        streamWriter.Close();

                        File.ReadAllText(fileName);
                    }
                    finally
                    {
                        // The test file is closed and deleted even when the write or read fails.
                        fileStream.Dispose();
                        File.Delete(fileName);
                    }

                    return AccessRights.PathExistsAndIsAccessible;
                }
                return AccessRights.PathDoesNotExist;
            }
            catch
            {
                // Any exception while creating, writing, reading or deleting the probe is reported
                // as existing but not accessible.
                return AccessRights.PathExistsNotAccessible;
            }
        }

        /// <summary>
        /// This function trims off all trailing '\' at the end of the string, then it adds 
        /// one on at the end no matter what. So: "c:\" -> "c:\"; "c:\\" -> "c:\"; and "c:" -> "c:\"
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string CleanPath(string path)
        {
            // E.g. " C:\Data\\ " becomes "C:\Data\"; an empty or blank string becomes "\".
            path = path.Trim();
            while (path.EndsWith(@"\"))
            {
                path = path.Remove(path.Length - 1);
            }
            path += @"\";
            return path;
        }

        public PathStatus IsValidPath()
        {
            if (FullPath == null || FullPath == string.Empty)
            {
                return PathStatus.EmptyPath;
            }
            if (HasInvalidChars())
            {
                return PathStatus.InvalidChars;
            }

            // UNC paths skip the drive and creation checks and are classified only by whether they
            // hold a ts.ctl control file.
            if( IsUNCPath() )
            {
                if (IsExistingDataDirectory())
                {
                    if (IsEmbeddedData())
                    {
                        return PathStatus.EmbeddedData;
                    }
                    return PathStatus.ExistingDataDirectory;
                }

                return PathStatus.NotDataDirectory;
            }

            if ( IsRelativePath() )
            {
                return PathStatus.RelativePath;
            }

            if( StartsWithValidDriveLetter() == false )
            {
                return PathStatus.InvalidDrive;
            }

            if (PathExists())
            {
                if (IsExistingDataDirectory())
                {
                    if (IsEmbeddedData())
                    {
                        return PathStatus.EmbeddedData;
                    }
                    return PathStatus.ExistingDataDirectory;
                }
                // An existing folder that is not a data folder is reported as
                // PotentialVirtualization when PathUtils says its path could be redirected.
                if (      PathCanBeVirtualized())
                {
                    return PathStatus.PotentialVirtualization;
                }
                return PathStatus.NotDataDirectory;
            }

            // For a missing folder the path is actually created to prove that it can be, and the
            // finally block then deletes the topmost new directory recursively, leaving the disk
            // as it was.
            DirectoryInfo newestParentDir = null;
            bool dirCreated = false;
            try
            {
                var path = new DirectoryInfo(FullPath);
                newestParentDir = AncestorWithExistingParent(path);

                // Before we attempt to create the path - we check to see that it has yet to have been redirected.
                // we did a similar operation just above, but that works only if the directory actually exists on disk.
                if (PathUtils.PathCanPotentiallyBeVirtualized(path.Parent.FullName))
                {
                    return PathStatus.PotentialVirtualization;
                }
                path.Create();
                dirCreated = true;
            }
            catch (Exception e)
            {
                dirCreated = false;
                EventLogger.WriteMessage("Desktop", e.Message, MessageType.Error);
            }
            finally
            {
                // Exists is first read here, after the creation attempt, so a failed or skipped
                // creation deletes nothing.
                if (newestParentDir != null && newestParentDir.Exists)
                {
                    try
                    {
                        newestParentDir.Delete(recursive: true);
                    }
                    catch (Exception e)
                    {
                        EventLogger.WriteMessage("Desktop", e.Message, MessageType.Error);
                    }
                }
            }

            if (!dirCreated)
            {
                // Creation failures of any kind, including a missing parent, are logged and
                // reported as PathNotCreatable.
                return PathStatus.PathNotCreatable;
            }

            return PathStatus.NotDataDirectory;
        }

        public bool CreateDataDirectory()
        {
            bool bRetVal = true;
            // An existing data folder is left untouched and counts as success; otherwise the
            // directory is created if needed and an empty data folder is set up in it.
            if (!IsExistingDataDirectory())
            {
                Directory.CreateDirectory(FullPath);
                bRetVal = Sage.GoldInterop.tsxCore.CreateEmptyDataFolder(FullPath);
            }
            return bRetVal;
        }

        public bool PersistPath()
        {
            bool bRetVal = true;

            try
            {
                // The path is added only when the persistence check accepts it; a rejected path
                // still returns true, and any exception is logged and returns false.
                IDataFolderListPersistence persistence = DataFolderListPersistenceFactory.GetDataFolderListPersistence();
                persistence.Load();
                if( persistence.CheckDataFolder( new RealFullFolderPath( FullPath ) ) )
                {
                    persistence.AddFolderPath(FullPath);
                    persistence.Save();
                }
            }
            catch (Exception e)
            {
                EventLogger.WriteMessage("Desktop", e.Message, MessageType.Error);
                bRetVal = false;
            }

            return bRetVal;
        }
    }
}
