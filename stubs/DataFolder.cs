// Stand-in for the host program's data folder component (Interop.tsDataFolder), which can't be
// had here. It reads and writes the folder's ts.ctl in the format of ControlFile.cs; the folder
// type is the control file's FolderType value, else Network for a UNC path and Regular otherwise.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Interop.tsGoldControlFile;

namespace Interop.tsDataFolder
{
	public enum DataFolderType
	{
		dataFolderRegular,
		dataFolderNetwork,
		dataFolderEmbedded
	}

	public interface IDataFolder
	{
		DataFolderType GetFolderType(string path);
		string LastDataFolder { get; }
		string GetCompanyName(string path);
	}

	[ProgId("tsDataFolder.DataFolder")]
	public class DataFolderClass : IDataFolder
	{
		public DataFolderType GetFolderType(string path)
		{
			string type;
			if (ControlFileText.Read(ControlFileText.FileOf(path)).TryGetValue("FolderType", out type))
			{
				return (DataFolderType)Enum.Parse(typeof(DataFolderType), "dataFolder" + type, true);
			}
			return path.StartsWith(@"\\") ? DataFolderType.dataFolderNetwork : DataFolderType.dataFolderRegular;
		}

		/// <summary>
		/// The data folder set in the program's settings.
		/// </summary>
		public string LastDataFolder
		{
			get { return Sage.Configuration.Paths.AccountingPaths.DataFolder; }
		}

		public string GetCompanyName(string path)
		{
			return Value(ControlFileText.Read(ControlFileText.FileOf(path)), "CompanyName");
		}

		public void GetDataFolderInformation(string path, out string companyName, out string description, out DataFolderType type)
		{
			Dictionary<string, string> values = ControlFileText.Read(ControlFileText.FileOf(path));
			companyName = Value(values, "CompanyName");
			description = Value(values, "DataFolderDescription");
			type = GetFolderType(path);
		}

		public void SetDataFolderDescription(string path, string description)
		{
			Dictionary<string, string> values = ControlFileText.Read(ControlFileText.FileOf(path));
			values["DataFolderDescription"] = description ?? string.Empty;
			ControlFileText.Write(ControlFileText.FileOf(path), values);
		}

		private static string Value(Dictionary<string, string> values, string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : string.Empty;
		}
	}
}
