/*
 * Wraps a relative folder path string so that equality and hashing ignore letter case.
 */
using System;

namespace Sage.ApplicationServices.UI
{
	internal class RelativeFolderPath
	{
		string _relativePath = string.Empty;

		public RelativeFolderPath(string relPath)
		{
			_relativePath = relPath;
		}

		public override string ToString()
		{
			return _relativePath;
		}

		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
				return false;

			RelativeFolderPath other = (RelativeFolderPath)obj;
			return (String.Compare(ToString(), other.ToString(), true) == 0);
		}

		public override int GetHashCode()
		{
			// Lowercasing keeps the hash consistent with the case-insensitive Equals, so "Data"
			// and "DATA" hash alike.
			return _relativePath.ToLower().GetHashCode();
		}
	}
}
