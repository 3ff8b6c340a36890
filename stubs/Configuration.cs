// Stand-in for the maker's configuration library (Sage.Configuration), which can't be had here.
// Every folder comes from the running program's appSettings; a relative one is taken from the
// program's own folder.
using System;
using System.Configuration;
using System.IO;

namespace Sage.Configuration
{
	public enum SystemModeEnum
	{
		Standard,
		Enterprise,
		Embedded
	}

	public interface IAccountingPaths
	{
		SystemModeEnum SystemMode { get; }
		string SystemFolder { get; }
		string WorkstationSystemFolder { get; }
		string DataFolder { get; }
		string SampleDataFolder { get; }
		string MiscellaneousFolderItem(string name);
	}

	public static class Paths
	{
		private class SettingsPaths : IAccountingPaths
		{
			public SystemModeEnum SystemMode
			{
				get
				{
					string mode = ConfigurationManager.AppSettings["SystemMode"];
					return string.IsNullOrEmpty(mode) ? SystemModeEnum.Standard : (SystemModeEnum)Enum.Parse(typeof(SystemModeEnum), mode, true);
				}
			}

			public string SystemFolder { get { return Folder("SystemFolder"); } }
			public string WorkstationSystemFolder { get { return Folder("WorkstationSystemFolder"); } }
			public string DataFolder { get { return Folder("DataFolder"); } }
			public string SampleDataFolder { get { return Folder("SampleDataFolder"); } }

			public string MiscellaneousFolderItem(string name)
			{
				return Path.Combine(Path.Combine(SystemFolder, "Misc"), name);
			}
		}

		private static readonly IAccountingPaths _paths = new SettingsPaths();

		public static IAccountingPaths Accounting { get { return _paths; } }
		public static IAccountingPaths AccountingPaths { get { return _paths; } }
		public static string HelpFolder { get { return Folder("HelpFolder"); } }

		/// <summary>
		/// "tsPath://Name/file" gives the file in the folder of the setting NameFolder; a dotted
		/// name is read by its last part, so "Accounting.Help" is HelpFolder.
		/// </summary>
		public static string ResolveUrl(string url)
		{
			const string scheme = "tsPath://";
			if (!url.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException("Not a tsPath URL: " + url, "url");
			}
			string rest = url.Substring(scheme.Length);
			int slash = rest.IndexOf('/');
			string name = slash < 0 ? rest : rest.Substring(0, slash);
			string folder = Folder(name.Substring(name.LastIndexOf('.') + 1) + "Folder");
			if (folder.Length == 0)
			{
				throw new ArgumentException("No folder is set for " + url, "url");
			}
			return slash < 0 ? folder : Path.Combine(folder, rest.Substring(slash + 1));
		}

		private static string Folder(string setting)
		{
			string value = ConfigurationManager.AppSettings[setting];
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}
			return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, value));
		}
	}
}
