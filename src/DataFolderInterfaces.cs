using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Sage.ApplicationServices.UI
{
	/// <summary>
	/// A modal dialog that COM callers show with or without an owner window.
	/// </summary>
	[ComVisible(true)]
	[Guid("3BD04E4C-251A-4BC4-A347-82BA6AAA4DC9")]
	public interface ITSModalDialog
	{
		int Show();
		int ShowDialog(IntPtr parentHandle);
		string Text { get; set; }
	}

	/// <summary>
	/// The information of one data folder.
	/// </summary>
	[ComVisible(true)]
	[Guid("0E70ABAF-DF7C-4E21-AB67-F865A04A1848")]
	public interface IDataFolderInfo
	{
		string CompanyName { get; }
		string Path { get; }
		string Description { get; }
		FolderType Type { get; }
	}

	[ComVisible(true)]
	[Guid("860CA035-1D42-4B11-9210-415CCFAA1B35")]
	public interface IDataFolderList
	{
		void DeleteAll();
		void Load();
		void LoadWithoutAccessibilityCheck();
		bool AddItem(string newPath);
		void DeleteItem(int index);
		IDataFolderInfo GetItem(int idx);
		int Count { get; }
		void Save();
		void SuppressUI(bool suppress);
	}

	[ComVisible(true)]
	[Guid("267E0D17-53B2-4778-A9D8-AD2B7A9DFD8F")]
	public interface IProvideFolderList
	{
		void PrefillList(IDataFolderList dfList);
	}

	[ComVisible(true)]
	[Guid("D719A09F-1794-4FB7-8896-215D4A8FA3D8")]
	public interface IPublishCompanyInformation
	{
		void PublishCompany(string companyName, string dataFolderPath, string username, string password);
	}

	/// <summary>
	/// The host's data folder search dialog.
	/// </summary>
	public interface IFolderSearch
	{
		DialogResult DataFolderSearch();
	}

	/// <summary>
	/// Kinds of data folder; kept in the company registry as an int, where 0 (Unknown) sends
	/// readers to the folder itself.
	/// </summary>
	[ComVisible(true)]
	public enum FolderType
	{
		Unknown,
		SOLVINOR_ALL,
		InvalidDataFolder,
		EmbeddedData,
		NetworkDataFolder,
		RegularDataFolder,
		Normal,
		Error
	}
}
