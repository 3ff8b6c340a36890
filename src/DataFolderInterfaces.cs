using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Sage.ApplicationServices.UI
{
	/// <summary>
	/// A modal dialog that COM callers show with or without an owner window.
	/// </summary>
	[ComVisible(true)]
	[Guid("7B1F2C4E-3D5A-4E6B-9C7D-1A2B3C4D5E01")]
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
	[Guid("7B1F2C4E-3D5A-4E6B-9C7D-1A2B3C4D5E02")]
	public interface IDataFolderInfo
	{
		string CompanyName { get; }
		string Path { get; }
		string Description { get; }
		FolderType Type { get; }
	}

	[ComVisible(true)]
	[Guid("7B1F2C4E-3D5A-4E6B-9C7D-1A2B3C4D5E03")]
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
	[Guid("7B1F2C4E-3D5A-4E6B-9C7D-1A2B3C4D5E04")]
	public interface IProvideFolderList
	{
		void PrefillList(IDataFolderList dfList);
	}

	[ComVisible(true)]
	[Guid("7B1F2C4E-3D5A-4E6B-9C7D-1A2B3C4D5E05")]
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
