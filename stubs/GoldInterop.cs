// Stand-in for the host program's core library (Sage.GoldInterop), which can't be had here.
using System;
using System.IO;

namespace Sage.GoldInterop
{
	public static class tsxCore
	{
		/// <summary>
		/// Writes an empty control file into the folder; false when it can't be written.
		/// </summary>
		public static bool CreateEmptyDataFolder(string path)
		{
			try
			{
				File.WriteAllText(Path.Combine(path, "ts.ctl"), string.Empty);
				return true;
			}
			catch (Exception e)
			{
				Sage.Diagnostics.EventLogger.WriteMessage("tsxCore", e.Message, Sage.Diagnostics.MessageType.Error);
				return false;
			}
		}

		/// <summary>
		/// Copies the settings in one folder's control file to another folder.
		/// </summary>
		public static void CopyDataFolderSettings(string fromPath, string toPath)
		{
			File.Copy(Path.Combine(fromPath, "ts.ctl"), Path.Combine(toPath, "ts.ctl"), true);
		}
	}
}
