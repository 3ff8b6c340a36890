namespace Sage.ApplicationServices.UI
{
	/// <summary>
	/// One entry of a DataFolderList: the information of a real data folder. Entries with the
	/// same path are equal.
	/// </summary>
	internal class FolderInfo : IDataFolderInfo
	{
		private readonly RealFullFolderPath _path;
		private int _pathListIndex = -1;

		public FolderInfo(RealFullFolderPath path)
		{
			_path = path;
		}

		/// <summary>
		/// Index of the path in the list's persistence object.
		/// </summary>
		public int PathListIndex
		{
			get { return _pathListIndex; }
			set { _pathListIndex = value; }
		}

		public string CompanyName
		{
			get { return _path.CompanyName; }
		}

		public string Path
		{
			get { return _path.FullPath; }
		}

		public string Description
		{
			get { return _path.DataFolderDescription; }
		}

		public FolderType Type
		{
			get { return _path.Type; }
		}

		public override bool Equals(object obj)
		{
			FolderInfo other = obj as FolderInfo;
			return other != null && _path.Equals(other._path);
		}

		public override int GetHashCode()
		{
			return _path.GetHashCode();
		}
	}
}
