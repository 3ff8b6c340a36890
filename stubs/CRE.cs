// Stand-in for the host program's company registry service and folder settings
// (Sage.Business.CRE), which can't be had here. The registry is one table of companies and their
// data folders, kept in Companies.xml in the configured system folder, so a later run sees it.
// A folder's settings are kept in FolderSettings.txt in that folder.
using System;
using System.Data;
using System.IO;
using Interop.tsGoldControlFile;

namespace Sage.Business.CRE
{
	public static class CompanyManagementServiceConstants
	{
		public const string DataFolderPath = "DataFolderPath";
	}

	public class CompanyAndFolderClass
	{
		private readonly DataRow _row;

		public CompanyAndFolderClass(DataRow row)
		{
			_row = row;
		}

		public string CompanyName { get { return (string)_row["CompanyName"]; } }
		public string DataFolderPath { get { return (string)_row[CompanyManagementServiceConstants.DataFolderPath]; } }

		/// <summary>
		/// 0 when the registry was not told the folder's type.
		/// </summary>
		public int DataFolderType { get { return _row["DataFolderType"] == DBNull.Value ? 0 : (int)_row["DataFolderType"]; } }
	}

	public class CompanyManagementService
	{
		public enum DataFolderPathStatus
		{
			IdenticalToExisting,
			CompanyIdDoesNotMatchPath,
			RegisteredToCompany
		}

		private readonly DataTable _table;

		public CompanyManagementService()
		{
			_table = new DataTable("CompanyFolder");
			_table.Columns.Add("CompanyId", typeof(string));
			_table.Columns.Add("CompanyName", typeof(string));
			_table.Columns.Add(CompanyManagementServiceConstants.DataFolderPath, typeof(string));
			_table.Columns.Add("DataFolderDescription", typeof(string));
			_table.Columns.Add("DataFolderType", typeof(int));
			if (File.Exists(RegistryFile))
			{
				_table.ReadXml(RegistryFile);
			}
		}

		private static string RegistryFile
		{
			get { return Path.Combine(Sage.Configuration.Paths.Accounting.SystemFolder, "Companies.xml"); }
		}

		public DataTable GetAllCompaniesAndFolders()
		{
			return _table.Copy();
		}

		/// <summary>
		/// Only the rows whose data folder exists.
		/// </summary>
		public DataTable GetAllAccessibleCompaniesAndFolders()
		{
			DataTable table = _table.Copy();
			foreach (DataRow row in table.Select())
			{
				if (!Directory.Exists(new CompanyAndFolderClass(row).DataFolderPath))
				{
					table.Rows.Remove(row);
				}
			}
			return table;
		}

		/// <summary>
		/// A path already registered is registered again with the new values.
		/// </summary>
		public void AddCompanyAndPath(string companyName, string dataFolderPath, string description, int dataFolderType)
		{
			Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(companyName, "companyName", "AddCompanyAndPath");
			Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(dataFolderPath, "dataFolderPath", "AddCompanyAndPath");
			RemoveRows(dataFolderPath);
			string companyId = GetCompanyId(companyName);
			_table.Rows.Add(companyId.Length > 0 ? companyId : Guid.NewGuid().ToString(), companyName, dataFolderPath,
				(object)description ?? DBNull.Value, dataFolderType);
			Save();
		}

		public void RemoveDataFolderPath(string dataFolderPath)
		{
			RemoveRows(dataFolderPath);
			Save();
		}

		/// <summary>
		/// Empty when no company of that name is registered.
		/// </summary>
		public string GetCompanyId(string companyName)
		{
			foreach (DataRow row in _table.Rows)
			{
				if (string.Equals((string)row["CompanyName"], companyName, StringComparison.OrdinalIgnoreCase))
				{
					return (string)row["CompanyId"];
				}
			}
			return string.Empty;
		}

		public bool CompanyExists(string companyName)
		{
			return GetCompanyId(companyName).Length > 0;
		}

		public bool DataFolderEntryExists(string dataFolderPath)
		{
			return FindRow(dataFolderPath) != null;
		}

		/// <summary>
		/// IdenticalToExisting for a path not registered yet, which would join a company already
		/// known as a further folder; RegisteredToCompany for a path already registered under the
		/// company; CompanyIdDoesNotMatchPath for a path registered under another company.
		/// </summary>
		public DataFolderPathStatus DataFolderPathPartOfCompany(string dataFolderPath, string companyName)
		{
			DataRow row = FindRow(dataFolderPath);
			if (row == null)
			{
				return DataFolderPathStatus.IdenticalToExisting;
			}
			return string.Equals((string)row["CompanyName"], companyName, StringComparison.OrdinalIgnoreCase)
				? DataFolderPathStatus.RegisteredToCompany : DataFolderPathStatus.CompanyIdDoesNotMatchPath;
		}

		/// <summary>
		/// True when a registered folder of the company exists.
		/// </summary>
		public bool CompanyHasVisiblePaths(string companyId)
		{
			foreach (DataRow row in _table.Rows)
			{
				if ((string)row["CompanyId"] == companyId && Directory.Exists(new CompanyAndFolderClass(row).DataFolderPath))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Registers the company's data folder. The folder's description and type are left to
		/// be read from the folder; this stand-in keeps no credentials and does not read the
		/// last argument.
		/// </summary>
		public void PublishCompanyConnection(string companyName, string dataFolderPath, string username, string password, bool reserved)
		{
			AddCompanyAndPath(companyName, dataFolderPath, null, 0);
		}

		private DataRow FindRow(string dataFolderPath)
		{
			foreach (DataRow row in _table.Rows)
			{
				if (string.Equals(new CompanyAndFolderClass(row).DataFolderPath, dataFolderPath, StringComparison.OrdinalIgnoreCase))
				{
					return row;
				}
			}
			return null;
		}

		private void RemoveRows(string dataFolderPath)
		{
			for (DataRow row = FindRow(dataFolderPath); row != null; row = FindRow(dataFolderPath))
			{
				_table.Rows.Remove(row);
			}
		}

		private void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(RegistryFile));
			_table.WriteXml(RegistryFile, XmlWriteMode.WriteSchema);
		}
	}

	public class DatabaseFolderSettings
	{
		private const string GENERAL = "GeneralSettings";
		private readonly FolderSettingsStore _dataStore;

		public DatabaseFolderSettings(string dataFolderPath)
		{
			_dataStore = new FolderSettingsStore(Path.Combine(dataFolderPath, "FolderSettings.txt"));
		}

		public FolderSettingsStore DataStore
		{
			get { return _dataStore; }
		}

		public bool SetupMode
		{
			get { return _dataStore.GetBooleanValue(GENERAL, "SetupMode"); }
		}

		/// <summary>
		/// Setting it also puts the folder in setup mode, or takes it out.
		/// </summary>
		public bool UseSetupWizard
		{
			get { return _dataStore.GetBooleanValue(GENERAL, "UseSetupWizard"); }
			set
			{
				_dataStore.SetBooleanValue(GENERAL, "UseSetupWizard", value);
				_dataStore.SetBooleanValue(GENERAL, "SetupMode", value);
			}
		}
	}

	/// <summary>
	/// A folder's settings as "Section/Key=Value" lines.
	/// </summary>
	public class FolderSettingsStore
	{
		private readonly string _file;

		internal FolderSettingsStore(string file)
		{
			_file = file;
		}

		public bool GetBooleanValue(string section, string key)
		{
			string value;
			return ControlFileText.Read(_file).TryGetValue(section + "/" + key, out value) && bool.Parse(value);
		}

		internal void SetBooleanValue(string section, string key, bool value)
		{
			var values = ControlFileText.Read(_file);
			values[section + "/" + key] = value.ToString();
			ControlFileText.Write(_file, values);
		}
	}
}
