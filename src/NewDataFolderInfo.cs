/*
 * Collects the settings for a new or existing company data folder and reads or writes them through
 * a control-file COM object. Each property setter raises its change event only when the value
 * really changes. The COM data-folder object, the default base path and the control file are
 * created on first use and cached. Setting a company name while no folder path is set derives a
 * path under the parent of the last used data folder. CreateNewDataDirectory ties it together: it
 * creates the folder, optionally copies the last folder's settings, writes the control definition,
 * stores the setup-wizard flag and adds the path to the folder list.
 */
using System;
using System.IO;
using Interop.tsDataFolder;
using Interop.tsGoldControlFile;

namespace Sage.ApplicationServices.UI
{
	internal class NewDataFolderInfo
	{
        /// <summary>
        /// Each Changed event fires only after its backing field actually changes; assigning an
        /// equal value raises nothing.
        /// </summary>
        public event System.EventHandler UseCurrentChanged;
        public event System.EventHandler UseSetupWizardChanged;
        public event System.EventHandler FolderPathChanged;
        public event System.EventHandler PhoneChanged;
        public event System.EventHandler FaxChanged;
        public event System.EventHandler WebChanged;
        public event System.EventHandler EmailChanged;
        public event System.EventHandler ZipCodeChanged;
        public event System.EventHandler StateChanged;
        public event System.EventHandler CityChanged;
        /// <summary>
        /// Raised before CompanyName changes, with the trimmed new name as sender rather than this
        /// object; setting Cancel keeps the old name.
        /// </summary>
        public event System.ComponentModel.CancelEventHandler CompanyNameChanging;
        public event System.EventHandler CompanyNameChanged;
        public event System.EventHandler Address1Changed;
        public event System.EventHandler Address2Changed;
        public event System.EventHandler AccountingMethodChanged;
        public event System.EventHandler BatchTotalsChanged;
        public event System.EventHandler DataFolderDescriptionChanged;
        #region Data Members

        /// <summary>
        /// Flags and codes stay false or 0 until they are set or loaded by Open.
        /// </summary>
        private bool _useCurrent = false;
        private bool _bUseSetupWizard = false;
        private short _accountingMethod = 0;
        private short _batchTotals = 0;
        /// <summary>
        /// Created on first use by the DataFolder property and reused afterwards.
        /// </summary>
        private Interop.tsDataFolder.IDataFolder _dataFolder;
        /// <summary>
        /// Null until FolderPath is first assigned; until then FolderPath reads as empty and
        /// FolderPathStatus as EmptyPath.
        /// </summary>
        private PotentialFullFolderPath _path;
        /// <summary>
        /// Cached parent of the last used data folder; it stays null while that parent cannot be
        /// found, so the lookup is retried on each access.
        /// </summary>
        private string _defaultBasePath;
        /// <summary>
        /// Bound to the folder path current when it was first built; later FolderPath changes do
        /// not rebuild it.
        /// </summary>
        private Interop.tsGoldControlFile.IControlFile _controlFile;

        /// <summary>
        /// Text fields start as empty strings, not null.
        /// </summary>
        private string _companyName = string.Empty;
        private string _address1 = string.Empty;
        private string _address2 = string.Empty;
        private string _city = string.Empty;
        private string _state = string.Empty;
        private string _zip = string.Empty;
        private string _phoneNumber = string.Empty;
        private string _faxNumber = string.Empty;
        private string _email = string.Empty;
        private string _webAddress = string.Empty;
        private string _dataFolderDescription = string.Empty;
        private string _lastFolderPath = string.Empty;

        /// <summary>
        /// Given to the object factory before it creates the control file.
        /// </summary>
        private readonly string TIMBERLINE_DEV_ID = "YOUR-DEVELOPER-ID"; 
        #endregion

        #region Constructors...

        public NewDataFolderInfo()
		{
		}

        #endregion

        #region Public Properties

        public string CompanyName
        {
            get
            {
                return _companyName;
            }

            set
            {
                // The trimmed value is what listeners see and what gets stored, so " Acme " and
                // "Acme" count as the same name.
                Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(value, "CompanyName", "NewDataFolderInfo");
                string companyName = value.Trim();

                System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs(false);
                if (this.CompanyNameChanging != null)
                {
                    this.CompanyNameChanging(companyName, args);
                }

                // A cancelled or unchanged name stops here, so neither the Changed event nor the
                // default path derivation runs.
                if (!args.Cancel && (_companyName != companyName))
                {
                    _companyName = companyName;
                    if (this.CompanyNameChanged != null)
                    {
                        this.CompanyNameChanged(this, EventArgs.Empty);
                    }
                    // Runs after listeners hear of the new name, and it only fills FolderPath
                    // while FolderPath is still empty.
                    CreateDefaultFolderPath();
                }
            }
        }

        public string Address1
        {
            get
            {
                return _address1;
            }

            set
            {
                // Unlike CompanyName, this setter and the other text setters store the value
                // untrimmed after the ValidateNonNullReference call.
                Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(value, "Address1", "NewDataFolderInfo");
                if (_address1 != value)
                {
                    _address1 = value;
                    if (this.Address1Changed != null)
                    {
                        this.Address1Changed(this, EventArgs.Empty);
                    }
                }
            }
        }

        public string Address2
        {
            get
            {
                return _address2;
            }

            set
            {
                Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(value, "Address2", "NewDataFolderInfo");
                if (_address2 != value)
                {
                    _address2 = value;
                    if (this.Address2Changed != null)
                    {
                        this.Address2Changed(this, EventArgs.Empty);
                    }
                }
            }
        }

        public string City
        {
            get
            {
                return _city;
            }

            set
            {
                Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(value, "City", "NewDataFolderInfo");
                if (_city != value)
                {
                    _city = value;
                    if (this.CityChanged != null)
                    {
                        this.CityChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public string State
        {
            get
            {
                return _state;
            }

            set
            {
                Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(value, "State", "NewDataFolderInfo");
                if (_state != value)
                {
                    _state = value;
                    if (this.StateChanged != null)
                    {
                        this.StateChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public string ZipCode
        {
            get
            {
                return _zip;
            }

            set
            {
                Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(value, "ZipCode", "NewDataFolderInfo");
                if (_zip != value)
                {
                    _zip = value;
                    if (this.ZipCodeChanged != null)
                    {
                        this.ZipCodeChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public string Phone
		{
            get
            {
                return _phoneNumber;
            }

            set
            {
                Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(value, "Phone", "NewDataFolderInfo");
                if (_phoneNumber != value)
                {
                    _phoneNumber = value;
                    if (this.PhoneChanged != null)
                    {
                        this.PhoneChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

		public string Fax
		{
            get
            {
                return _faxNumber;
            }

            set
            {
                Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(value, "Fax", "NewDataFolderInfo");
                if (_faxNumber != value)
                {
                    _faxNumber = value;
                    if (this.FaxChanged != null)
                    {
                        this.FaxChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public string Email
        {
            get
            {
                return _email;
            }

            set
            {
                Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(value, "Email", "NewDataFolderInfo");
                if (_email != value)
                {
                    _email = value;
                    if (this.EmailChanged != null)
                    {
                        this.EmailChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public string WebAddress
        {
            get
            {
                return _webAddress;
            }

            set
            {
                Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(value, "Web Address", "NewDataFolderInfo");
                if (_webAddress != value)
                {
                    _webAddress = value;
                    if (this.WebChanged != null)
                    {
                        this.WebChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public string FolderPath
        {
            get
            {
                if (_path == null)
                {
                    return string.Empty;
                }
                return _path.FullPath;
            }

            set
            {
                // The raw value is compared with the cleaned stored one: after "C:\Data\" is
                // stored, assigning "C:\Data" reassigns the same cleaned path and still raises
                // FolderPathChanged.
                Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(value, "FolderPath", "NewDataFolderInfo");
                if (_path == null)
                {
                    // The first assignment creates the path object that IsValidPath,
                    // CreateDataDirectory and PersistPath later act on.
                    _path = new PotentialFullFolderPath();
                }

                if (_path.FullPath != value)
                {
                    // CleanPath trims spaces and leaves exactly one trailing backslash, so
                    // "C:\Data\\ " is stored as "C:\Data\".
                    _path.FullPath = PotentialFullFolderPath.CleanPath(value);
                    if (FolderPathChanged != null)
                    {
                        FolderPathChanged(this, EventArgs.Empty);
                    }
                }

            }
        }

        public string DataFolderDescription
        {
            get
            {
                return _dataFolderDescription;
            }

            set
            {
                
                Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(value, "DataFolderDescription", "NewDataFolderInfo");
                if (_dataFolderDescription != value)
                {
                    _dataFolderDescription = value;
                    if (this.DataFolderDescriptionChanged != null)
                    {
                        this.DataFolderDescriptionChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Read only by CopyCurrent during CreateNewDataDirectory, and it has effect only when
        /// CanUseCurrent also holds.
        /// </summary>
        public bool UseCurrent
        {
            get
            {
                return _useCurrent;
            }

            set
            {
                if (_useCurrent != value)
                {
                    _useCurrent = value;
                    if (UseCurrentChanged != null)
                    {
                        UseCurrentChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Stored in the folder's database settings at the end of a successful
        /// CreateNewDataDirectory.
        /// </summary>
        public bool UseSetupWizard
        {
            get
            {
                return _bUseSetupWizard;
            }

            set
            {
                if (_bUseSetupWizard != value)
                {
                    _bUseSetupWizard = value;
                    if (this.UseSetupWizardChanged != null)
                    {
                        this.UseSetupWizardChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Filled from the control definition's AcctMethod by Open and written back by Save.
        /// </summary>
        public short AccountingMethod
        {
            get
            {
                return _accountingMethod;
            }
            
            set
            {
                if (_accountingMethod != value)
                {
                    _accountingMethod = value;
                    if (this.AccountingMethodChanged != null)
                    {
                        this.AccountingMethodChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public short BatchTotals
        {
            get
            {
                return _batchTotals;
            }

            set
            {
                if (_batchTotals != value)
                {
                    _batchTotals = value;
                    if (this.BatchTotalsChanged != null)
                    {
                        this.BatchTotalsChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public FolderType Type
        {
            get
            {
                // The COM object classifies the folder on each read; an empty path returns
                // InvalidDataFolder without creating the COM object.
                if (FolderPath != string.Empty)
                {
                    return FolderTypeConverter.FromCOM(this.DataFolder.GetFolderType(FolderPath));
                }

                return FolderType.InvalidDataFolder;
            }
        }

        public PathStatus FolderPathStatus
        {
            get
            {
                if (_path == null)
                {
                    return PathStatus.EmptyPath;
                }
                // Each read reruns the full IsValidPath check, which for a missing directory
                // creates and then deletes folders on disk, so every read touches the file system.
                return _path.IsValidPath();
            }
        }

        #endregion

        #region Private Functions

        private IDataFolder DataFolder
        {
            get
            {
                if (_dataFolder == null)
                {
                    // The component is created once and reused by Type, DefaultBasePath,
                    // CanUseCurrent and CopyCurrent.
                    _dataFolder = (IDataFolder)Sage.Activation.TypeFactory.CreateCOMComponent("tsDataFolder.DataFolder");
                }
                return _dataFolder;
            }
        }

        private string DefaultBasePath
        {
            get
            {
                if (_defaultBasePath == null)
                {
                    try
                    {
                        // E.g. a last data folder "C:\Data\Co1" gives "C:\Data"; a root folder has
                        // no parent and leaves the value null.
                        DirectoryInfo directory = new DirectoryInfo(this.DataFolder.LastDataFolder);
                        if (directory.Parent != null)
                        {
                            _defaultBasePath = directory.Parent.FullName;
                        }
                    }
                    catch (Exception e)
                    {
                        // The failure is logged and the property returns null, which
                        // CreateDefaultFolderPath treats as an empty base.
                        Sage.Diagnostics.EventLogger.WriteMessage("NewDataFolderInfo", "Unable to access current data folder\n" + e.Message, Sage.Diagnostics.MessageType.Error);
                    }
                }
                return _defaultBasePath;
            }
        }

        private IControlFile TSControlFile
        {
            get
            {
                if (_controlFile == null)
                {
                    Interop.tsDataConnection.IDataConnection dataConn = (Interop.tsDataConnection.IDataConnection)Sage.Activation.TypeFactory.CreateCOMComponent("Timberline.GoldDataConnection.DataConnection");
				    // The connection is opened for FolderPath as it stands now, so FolderPath must
				    // be set before the control file is first used.
				    dataConn.Connect(this.FolderPath);

                    Interop.tsObjectFactory.IObjectFactory factory = (Interop.tsObjectFactory.IObjectFactory)Sage.Activation.TypeFactory.CreateCOMComponent("tsObjectFactory.Factory");
                    factory.DeveloperID = TIMBERLINE_DEV_ID;
                    // The created control file receives the connection through
                    // IRequireDataConnection before it is used.
                    _controlFile = (IControlFile)factory.CreateObject("TsGoldControlFile.ControlFile");
                    ((Interop.tsDataConnection.IRequireDataConnection)_controlFile).DataConnection = dataConn;
                }
                return _controlFile;
            }
        }
        
        private void CreateDefaultFolderPath()
        {
            // Only an empty FolderPath is filled here, so renaming the company never replaces a
            // path that is already set.
            if (this.FolderPath == string.Empty && this.CompanyName != string.Empty)
            {
                // we will strip off any potential illegal characters (e.g. asterisks) here;
                // any remaining errors will be handled appropriately when
                // the directory is attempted to be created, etc...
                string path = this.CompanyName;
                // Invalid characters are removed one at a time until none remain; e.g. company
                // "Acme|Co" under base "C:\Data" becomes "C:\Data\AcmeCo", which the FolderPath
                // setter stores as "C:\Data\AcmeCo\".
                int invalidCharIndex = path.IndexOfAny(Path.GetInvalidPathChars());
                while (invalidCharIndex >= 0)
                {
                    path = path.Remove(invalidCharIndex, 1);
                    invalidCharIndex = path.IndexOfAny(Path.GetInvalidPathChars());
                }

                // If DefaultBasePath is null, the path is just the name, which IsValidPath then
                // reports as a relative path.
                this.FolderPath = Path.Combine(this.DefaultBasePath ?? string.Empty, path);
            }
        }
        
		private void CopyCurrent()
		{
			// Settings are copied from the last used data folder into FolderPath only when
			// UseCurrent is set and that folder has a company name.
			if ((UseCurrent ==  true) &&  (CanUseCurrent() == true))
			{
				// Copy settings 
				Sage.GoldInterop.tsxCore.CopyDataFolderSettings(this.DataFolder.LastDataFolder, this.FolderPath);
			}
		}

		private bool CheckForInstalledApplications( string sAbbreviation )
		{
            // E.g. abbreviation "GL" counts as installed when GL.exe sits directly in the
            // accounting system folder.
            string systemFolder = Sage.Configuration.Paths.Accounting.SystemFolder;

            string strInterface = sAbbreviation + ".exe";
			
            
            return File.Exists(Path.Combine(systemFolder, strInterface));
		}

        /// <summary>
        /// Any failure, including creating or connecting the control file, yields null instead of
        /// an exception.
        /// </summary>
        public Interop.tsGoldControlFile.IControlInterfaceDef InterfaceDef( string appAbbr )
        {
            try
            {
                return (IControlInterfaceDef) this.TSControlFile.get_InterfaceDef( appAbbr );
            }
            catch ( Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// Returns false instead of throwing when the control file cannot be reached or the call
        /// fails.
        /// </summary>
        public bool SetInterfaceDef( string appAbbr, Interop.tsGoldControlFile.ControlInterfaceDef interfaceDef )
        {
            try
            {
                this.TSControlFile.set_InterfaceDef( appAbbr, interfaceDef );
                return true;
            }
            catch ( Exception )
            {
                return false;
            }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Values are loaded only when Open(true) succeeds; otherwise the properties keep their
        /// values and no events are raised.
        /// </summary>
        public void Open()
        {
            // Touching TSControlFile connects to FolderPath if no connection exists yet.
            IControlFile ctlFile = this.TSControlFile;
            if (ctlFile.Open(true) == true)
            {
                ControlDef def = (ControlDef)ctlFile.ControlDef;
                // Values pass through the setters, so each differing value raises its event and
                // CompanyName is trimmed; when FolderPath is already set, loading a name does not
                // derive a new path.
                this.CompanyName = def.CompanyName;
                this.Address1 = def.AddressOne;
                this.Address2 = def.AddressTwo;
                this.City = def.City;
                this.State = def.State;
                this.ZipCode = def.Zip;
                this.Phone = def.Phone;
                this.Fax = def.Fax;
                this.Email = def.Email;
                this.WebAddress = def.WebAddress;
                this.AccountingMethod  = def.AcctMethod;
                this.BatchTotals = def.BatchTotals;
                this.DataFolderDescription = def.DataFolderDescription;
            }
        }

        /// <summary>
        /// Copies every property back into the control definition, assigns the definition and
        /// writes it; the control file stays open, and any failure is logged and reported as false.
        /// </summary>
        public bool Save()
        {
            try
            {
                ControlDef def = (ControlDef)this.TSControlFile.ControlDef;
                def.CompanyName = this.CompanyName;
                def.AddressOne = this.Address1;
                def.AddressTwo = this.Address2;
                def.City = this.City;
                def.State = this.State;
                def.Zip = this.ZipCode;
                def.Phone = this.Phone;
                def.WebAddress = this.WebAddress;
                def.Email = this.Email;
                def.Fax = this.Fax;
                def.AcctMethod = this.AccountingMethod;
                def.BatchTotals = this.BatchTotals;
                def.DataFolderDescription = this.DataFolderDescription;
                this.TSControlFile.ControlDef = def;
                this.TSControlFile.Write();
                return true;
            }
            catch (Exception e)
            {
                Sage.Diagnostics.EventLogger.WriteMessage("SaveDataFolderInfo", "Unable to save the data folder settings\n" + e.Message, Sage.Diagnostics.MessageType.Error);
                return false;
            }
        }

        /// <summary>
        /// Creates and connects the control file if it was never used, then closes it.
        /// </summary>
        public void Close()
        {
            this.TSControlFile.Close();
        }

        /// <summary>
        /// FolderPath must be set first; without it the missing path object throws, and that error
        /// is logged like any other failure and returns false.
        /// </summary>
        public bool CreateNewDataDirectory()
        {
            bool bResult = false;
            try
            {
                // Creates the directory and an empty data folder unless ts.ctl already exists
                // there; the remaining steps run only when this succeeds.
                if (_path.CreateDataDirectory())
                {
                    // Copying runs before the control file is opened, so the company details below
                    // are written after any copied settings.
                    this.CopyCurrent();
                    this.TSControlFile.Open(true);
                    ControlDef def = (ControlDef)this.TSControlFile.ControlDef;
                    def.CompanyName = this.CompanyName;
                    def.AddressOne = this.Address1;
                    def.AddressTwo = this.Address2;
                    def.City = this.City;
                    def.State = this.State;
                    def.Zip = this.ZipCode;
                    def.Phone = this.Phone;
                    def.Fax = this.Fax;
                    def.WebAddress = this.WebAddress;
                    def.Email = this.Email;
                    def.DataFolderDescription = this.DataFolderDescription;
                    this.TSControlFile.ControlDef = def;
                    this.TSControlFile.Write();
                    this.TSControlFile.Close();

                    // The setup-wizard flag is stored through the folder's database settings only
                    // after the control file is written and closed.
                    Sage.Business.CRE.DatabaseFolderSettings dfs = new Sage.Business.CRE.DatabaseFolderSettings(_path.FullPath);
                    dfs.UseSetupWizard = UseSetupWizard;

                    // Adds the folder to the persisted folder list, provided that list's check
                    // accepts it.
                    _path.PersistPath();
                    bResult = true;
                }
            }
            catch (Exception e)
            {
                // A failure at any step is logged and returns false; steps that already completed
                // are not undone.
                Sage.Diagnostics.EventLogger.WriteMessage("NewDataFolderInfo", "Unable to create the new company\n" + e.Message, Sage.Diagnostics.MessageType.Error);
            }
            return bResult;
        }

        public bool CanUseCurrent()
        {
            bool bResult = false;
            try
            {
                // Gives true only when a last data folder is recorded and the COM object returns a
                // non-empty company name for it; errors are logged and leave false.
                if (this.DataFolder.LastDataFolder != string.Empty)
                {
                    string currentCompanyName = this.DataFolder.GetCompanyName( this.DataFolder.LastDataFolder);
                    bResult = ((currentCompanyName != null) && (currentCompanyName != string.Empty));
                }
            }
            catch (Exception e)
            {
                Sage.Diagnostics.EventLogger.WriteMessage("NewDataFolderInfo", "Unable to access current data folder\n" + e.Message, Sage.Diagnostics.MessageType.Error);
            }
            return bResult;
        }

        public bool UseSetupWizardAvailable()
        {
            // The wizard is offered only when both GL.exe and AP.exe exist in the system folder.
            if( CheckForInstalledApplications("GL" ) && CheckForInstalledApplications("AP" ) )
            {
                return true;    // Both are installed
            }                
            return false;       // One or both are not installed
		}

        #endregion

    }
}
