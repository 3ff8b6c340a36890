/*
 * Describes a folder that must already be a data folder, and fills in its company name,
 * description and folder type. The OnFullPathChanged override throws InvalidDataFolderException
 * when the folder is not a data directory or when no company name can be found. Each value is
 * looked up first in a process-scope DataTable held in the AOF working set. Only on a miss is it
 * read from disk through the tsDataFolder COM class. That disk read fills all three backing fields
 * at once and runs at most once per instance, so later misses reuse its results.
 */
using System;

using Sage.Configuration;

namespace Sage.ApplicationServices.UI
{
    class RealFullFolderPath : FullFolderPathBase
    {

        public RealFullFolderPath(string fullPath)
        {
            FullPath = fullPath;
        }
        /// <summary>
        /// No separator is inserted between drive and path. If relPath renders as \Data and drive
        /// is 'D', FullPath becomes D:\Data, but a relPath rendering as Data would give D:Data.
        /// </summary>
        public RealFullFolderPath(RelativeFolderPath relPath, char drive)
        {
            FullPath = string.Format("{0}:{1}",drive,relPath.ToString());
        }

        protected override void OnFullPathChanged()
        {
            if (IsExistingDataDirectory())
            {
                // The name and description are both looked up before the emptiness check below, so
                // a rejected folder has already paid for both lookups and possibly the disk read.
                _companyName = GetCachedCompanyName();
                _dataFolderDescription = GetCachedDescription();
                if (string.IsNullOrEmpty(this.CompanyName))
                {
                    throw new InvalidDataFolderException(this.FullPath);
                }
                // Set through the Type property, which only changes memory.
                this.Type = GetCachedFolderType();
            }
            else
            {
                throw new InvalidDataFolderException(this.FullPath);
            }
        }

        /// <summary>
        /// Check the Working Set, if not present there,
        /// load it from disk.
        /// </summary>
        /// <returns></returns>
        private string GetCachedCompanyName()
        {
            // The empty string marks a miss here, so a cached row whose company name is empty also
            // falls through to the disk read.
            string companyName = "";
            Sage.AOF.WorkingSet oWorkingSet = new Sage.AOF.WorkingSet();
            if (oWorkingSet.Contains(tsDataFolderDialogs.DataFolderCache, Sage.AOF.WorkingSetScope.Process))
            {
                System.Data.DataTable dt = oWorkingSet.GetValue(tsDataFolderDialogs.DataFolderCache, Sage.AOF.WorkingSetScope.Process) as System.Data.DataTable;
                // Single quotes are doubled so the path can sit inside a quoted DataTable filter
                // literal, so C:\O'Brien becomes C:\O''Brien. Only exactly one matching row counts
                // as a hit; none or several are treated as a miss.
                System.Data.DataRow[] rows = dt.Select(string.Format(System.Globalization.CultureInfo.CurrentCulture, tsDataFolderDialogs.WhereDataFolderEquals,this.FullPath.Replace("'", "''")));
                if (rows.Length == 1)
                {
                    Sage.Business.CRE.CompanyAndFolderClass row = new Sage.Business.CRE.CompanyAndFolderClass(rows[0]);
                    companyName = row.CompanyName;
                }
            }
            if (string.IsNullOrEmpty(companyName))
            {
                // The disk read writes _companyName directly. Because it also fills the
                // description and type fields, later misses in the other two lookups reuse this
                // same read.
                LoadAllInformationFromDisk();
                companyName = _companyName;
            }
            return companyName;
        }

        /// <summary>
        /// Check the Working Set, if not present there,
        /// load it from disk.
        /// </summary>
        /// <returns></returns>
        private string GetCachedDescription()
        {
            // Null, not empty, marks a miss here. An empty cached description is returned as is,
            // while a DBNull value, or no cached row, triggers the disk read.
            string description = null;
            Sage.AOF.WorkingSet oWorkingSet = new Sage.AOF.WorkingSet();
            if (oWorkingSet.Contains(tsDataFolderDialogs.DataFolderCache, Sage.AOF.WorkingSetScope.Process))
            {
                System.Data.DataTable dt = oWorkingSet.GetValue(tsDataFolderDialogs.DataFolderCache, Sage.AOF.WorkingSetScope.Process) as System.Data.DataTable;
                System.Data.DataRow[] rows = dt.Select(string.Format(System.Globalization.CultureInfo.CurrentCulture, tsDataFolderDialogs.WhereDataFolderEquals, this.FullPath.Replace("'", "''")));
                if (rows.Length == 1)
                {
                    description = (rows[0][tsDataFolderDialogs.DataFolderDescription]==System.DBNull.Value)?null:rows[0][tsDataFolderDialogs.DataFolderDescription].ToString();
                }
            }
            if (description == null)
            {
                LoadAllInformationFromDisk();
                description = _dataFolderDescription;
            }
            return description;
        }

        private FolderType GetCachedFolderType()
        {
            FolderType ft = FolderType.Unknown;
            Sage.AOF.WorkingSet oWorkingSet = new Sage.AOF.WorkingSet();
            if (oWorkingSet.Contains(tsDataFolderDialogs.DataFolderCache, Sage.AOF.WorkingSetScope.Process))
            {
                System.Data.DataTable dt = oWorkingSet.GetValue(tsDataFolderDialogs.DataFolderCache, Sage.AOF.WorkingSetScope.Process) as System.Data.DataTable;
                System.Data.DataRow[] rows = dt.Select(string.Format(System.Globalization.CultureInfo.CurrentCulture, tsDataFolderDialogs.WhereDataFolderEquals, this.FullPath.Replace("'", "''")));
                if (rows.Length == 1)
                {
                    Sage.Business.CRE.CompanyAndFolderClass row = new Sage.Business.CRE.CompanyAndFolderClass(rows[0]);
                    // The cast is numeric, so the cached value maps onto FolderType by its number.
                    ft = (FolderType)row.DataFolderType;
                }
            }
            // A cache miss, or a row that does not know the type, leaves Unknown, which triggers
            // the disk read.
            if (ft == FolderType.Unknown)
            {
                LoadAllInformationFromDisk();
                // might still be empty if no
                // information available on disk.
                ft = _type;
            }
            return ft;

        }

        #region Members
        /// <summary>
        /// Also written by LoadAllInformationFromDisk through its out parameter, not only by the
        /// setter and OnFullPathChanged.
        /// </summary>
        string _dataFolderDescription;

        public string DataFolderDescription
        {
            get { return _dataFolderDescription; }
            set 
            { 
                _dataFolderDescription = value;
                // Every assignment is written straight back for FullPath through the COM class.
                // The CompanyName and Type setters, by contrast, change only memory.
                Interop.tsDataFolder.DataFolderClass dfClass = new Interop.tsDataFolder.DataFolderClass();
                dfClass.SetDataFolderDescription(this.FullPath, _dataFolderDescription);
            }
        }
        string _companyName;
        public string CompanyName
        {
            get { return _companyName; }
            set { _companyName = value; }
        }
        /// <summary>
        /// Slow and expensive. Try GetCachedCompanyName
        /// </summary>
        /// <returns></returns>
        void LoadAllInformationFromDisk()
        {
            // _loaded limits the COM read to one per instance. Later calls change nothing, so
            // values assigned through the setters afterwards are not overwritten.
            if (!_loaded)
            {
                Interop.tsDataFolder.DataFolderClass dfClass = new Interop.tsDataFolder.DataFolderClass();
                Interop.tsDataFolder.DataFolderType tsDataFolderType;
                dfClass.GetDataFolderInformation(FullPath,
                    out _companyName, out _dataFolderDescription,
                    out tsDataFolderType);
                // The COM folder type is translated into FolderType here, and the result is what
                // GetCachedFolderType falls back to on a miss.
                _type = Sage.ApplicationServices.UI.FolderTypeConverter.FromCOM(tsDataFolderType);
                _loaded = true;
            }
        }

        /// <summary>
        /// Set once the disk read has run, whether or not it produced a company name.
        /// </summary>
        bool _loaded = false;

        FolderType _type = FolderType.Unknown;
        public FolderType Type
        {
            get { return _type; }
            set { _type = value; }
        }

#endregion
    }
}
