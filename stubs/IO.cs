// Stand-in for the maker's path helpers (Sage.IO), which can't be had here.
using System;
using System.IO;

namespace Sage.IO
{
	public static class PathUtils
	{
		/// <summary>
		/// A path on a drive letter that is a network drive.
		/// </summary>
		public static bool IsPathMappedDrive(string path)
		{
			try
			{
				return path != null && path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0])
					&& new DriveInfo(path.Substring(0, 1)).DriveType == DriveType.Network;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		/// <summary>
		/// A network drive's share name needs the operating system's network provider, which is
		/// not here, so every path comes back as it was given.
		/// </summary>
		public static string GetUNCPathForFilePath(string path)
		{
			return path;
		}

		public static string UNCPathFromMappedFolder(string path)
		{
			return IsPathMappedDrive(path) ? GetUNCPathForFilePath(path) : path;
		}

		/// <summary>
		/// True for a path under one of the system's protected program folders, where a
		/// program without administrator rights has its writes redirected.
		/// </summary>
		public static bool PathCanPotentiallyBeVirtualized(string path)
		{
			Environment.SpecialFolder[] protectedFolders = {
				Environment.SpecialFolder.ProgramFiles, Environment.SpecialFolder.ProgramFilesX86,
				Environment.SpecialFolder.Windows, Environment.SpecialFolder.CommonApplicationData };
			string full = Path.GetFullPath(path).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
			foreach (Environment.SpecialFolder folder in protectedFolders)
			{
				string root = Environment.GetFolderPath(folder);
				if (root.Length > 0 && full.StartsWith(root.TrimEnd('\\', '/') + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}
	}
}
