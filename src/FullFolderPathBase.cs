/*
 * Holds a folder path string and answers questions about it on disk: whether its root is an
 * existing local drive, whether the directory or its ts.ctl control file exists, and what its
 * drive letter and drive-less remainder are. Equality and hashing ignore case, so paths that
 * differ only in letter case match. Setting FullPath calls a virtual hook that derived types can
 * override. InvalidDataFolderException puts a folder path into its message.
 */
using System;
using System.IO;
using Interop.tsDataFolder;
using Interop.tsGoldControlFile;
using Sage.GoldInterop;
using Sage.Diagnostics;
using Sage.IO;

namespace Sage.ApplicationServices.UI
{
    internal abstract class FullFolderPathBase
    {
        private string _fullPath;

        public FullFolderPathBase()
        {
            // default do nothing constructor;
        }

        public FullFolderPathBase(string fullPath)
        {
            _fullPath = fullPath;
        }

        #region Overloaded FullFolderPathBase methods

        /// <summary>
        /// Only objects of exactly the same runtime type can be equal, so "C:\Data" and "c:\DATA"
        /// compare equal when both are the same subclass.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            FullFolderPathBase path = (FullFolderPathBase)obj;
            return (string.Compare(FullPath, path.FullPath, true) == 0);
        }

        /// <summary>
        /// Lowercasing before hashing makes case-insensitively equal paths hash alike, in line with
        /// Equals; FullPath must be non-null here.
        /// </summary>
        public override int GetHashCode()
        {
            return FullPath.ToLower().GetHashCode();
        }

        #endregion

        #region Public Propertys...
          
        public string FullPath
        {
            get { return _fullPath; }
            set 
            { 
                _fullPath = value;
                OnFullPathChanged();
            }
        }

        #endregion

        #region Protected Functions

        /// <summary>
        /// Runs after every FullPath assignment, even when the value is unchanged; the constructors
        /// set the field directly and do not call it.
        /// </summary>
        protected virtual void OnFullPathChanged()
        {
            // this function currently is just a stub that can/should be overridden by the derived classes...
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// E.g. "C:\Data" has root "C:\" and passes if that drive exists; a UNC root "\\srv\share"
        /// starts with a backslash and fails, a relative path has an empty root and fails, and any
        /// exception also yields false.
        /// </summary>
        public bool StartsWithValidDriveLetter()
        {
            try
            {
                string drive = Path.GetPathRoot(FullPath);
                return (drive != null && drive != string.Empty && !drive.StartsWith(@"\") && Directory.Exists(drive));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool PathExists()
        {
            return Directory.Exists(FullPath);
        }

        public bool PathCanBeVirtualized()
        {
            return PathUtils.PathCanPotentiallyBeVirtualized(FullPath);
        }

        public bool IsExistingDataDirectory()
        {
            string controlFile = FullPath + @"\ts.ctl";
            if (File.Exists(controlFile))
            {
                return true;
            }
            
            return false;
        }

        public char DriveLetter
        {
            get
            {
                if ((FullPath != string.Empty) && (FullPath.Length > 0))
                {
                    return char.ToUpper(FullPath[0]);
                }
                return '\0';
            }
        }

        public string AllButDrive
        {
            get
            {
                // E.g. "C:\Data\Co" gives "\Data\Co"; a path that starts with a separator, or has
                // none, is returned whole.
                int firstBackslash = FullPath.IndexOf(Path.DirectorySeparatorChar);
                if (firstBackslash > 0)
                {
                    return FullPath.Substring(firstBackslash);
                }
                else
                {
                    return FullPath;
                }
            }
        }
        #endregion
    }
    public class InvalidDataFolderException : ApplicationException
    {
        private static readonly string ExceptionMessage = "{0} not a data folder.";

        public InvalidDataFolderException(string folder) : base(string.Format(ExceptionMessage, folder))
        {
            
        }
    }
}
