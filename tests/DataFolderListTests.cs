/*
 * Exercises DataFolderList, PervasiveDataFolderManager, DataFolderListDatabase,
 * DataFolderListPersistence and PublishCompanyInformation against data folders made by the
 * FolderTest helpers. Most tests follow one order: Load, change the list with AddItem or
 * DeleteItem, Save, then Load a fresh instance, so the checks are on what a new instance reads
 * back rather than on the instance that made the change. Some tests rewrite or delete a folder's
 * ts.ctl directly to change what the folder reports after it was listed.
 */
using System;
using System.IO;
using Sage.ApplicationServices.UI;
using Xunit;

namespace Tests
{
	public class DataFolderListTests : FolderTest
	{
		[Fact]
		public void AddedFolderIsSavedAndLoadedWithItsCompanyDescriptionAndType()
		{
			// The extra argument carries a DataFolderDescription line, which the test expects back
			// as Description after a Save and a fresh Load.
			string folder = CompanyFolder("co1", "Acme", "DataFolderDescription=Main books");
			DataFolderList list = new DataFolderList();
			list.Load();
			Assert.True(list.AddItem(folder));
			list.Save();

			DataFolderList loaded = new DataFolderList();
			loaded.Load();
			Assert.Equal(1, loaded.Count);
			IDataFolderInfo info = loaded.GetItem(0);
			Assert.Equal(folder, info.Path);
			Assert.Equal("Acme", info.CompanyName);
			Assert.Equal("Main books", info.Description);
			// With no FolderType value and a path that does not start with two backslashes, the
			// data folder stub reports dataFolderRegular, expected here as RegularDataFolder.
			Assert.Equal(FolderType.RegularDataFolder, info.Type);
		}

		[Fact]
		public void AddItemRefusesFoldersWithoutControlFileOrCompanyAndListsARepeatOnce()
		{
			DataFolderList list = new DataFolderList();
			list.Load();
			// The two refusals differ: a folder with no control file gives false, while a control
			// file whose company name is empty throws InvalidDataFolderException.
			Assert.False(list.AddItem(NewFolder("empty")));
			Assert.Throws<InvalidDataFolderException>(() => list.AddItem(CompanyFolder("nameless", "")));
			string folder = CompanyFolder("co1", "Acme");
			Assert.True(list.AddItem(folder));
			// A repeated add of the same path still returns true, but Count stays 1.
			Assert.True(list.AddItem(folder));
			Assert.Equal(1, list.Count);
		}

		[Fact]
		public void DeleteItemChecksTheIndexAndSaveRemovesTheFolder()
		{
			string first = CompanyFolder("co1", "Acme");
			string second = CompanyFolder("co2", "Beta");
			DataFolderList list = new DataFolderList();
			list.Load();
			list.AddItem(first);
			list.AddItem(second);
			list.Save();

			DataFolderList loaded = new DataFolderList();
			loaded.Load();
			// With two items the valid indexes are 0 and 1, so both 2 and -1 are expected to
			// throw.
			Assert.Throws<ArgumentOutOfRangeException>(() => loaded.DeleteItem(2));
			Assert.Throws<ArgumentOutOfRangeException>(() => loaded.DeleteItem(-1));
			// Deleting index 0 twice empties the list, because the second item moves to index 0
			// after the first delete; second is then added back so the saved list holds it alone.
			loaded.DeleteItem(0);
			loaded.DeleteItem(0);
			Assert.True(loaded.AddItem(second));
			loaded.Save();

			DataFolderList again = new DataFolderList();
			again.Load();
			Assert.Equal(1, again.Count);
			Assert.Equal(second, again.GetItem(0).Path);
			// DeleteAll is checked only on this instance's Count; no Save follows it.
			again.DeleteAll();
			Assert.Equal(0, again.Count);
		}

		[Fact]
		public void ListedFolderIsReadThroughTheRegistryCache()
		{
			string folder = CompanyFolder("co1", "Acme");
			DataFolderList list = new DataFolderList();
			list.Load();
			list.AddItem(folder);
			list.Save();
			// The control file now names another company and a FolderType of Network, yet the
			// fresh list is expected to report Acme and Regular, so its values come from what was
			// stored at Save rather than from a new read of ts.ctl.
			File.WriteAllText(Path.Combine(folder, "ts.ctl"), "CompanyName=Renamed\nFolderType=Network\n");

			DataFolderList loaded = new DataFolderList();
			loaded.Load();
			Assert.Equal("Acme", loaded.GetItem(0).CompanyName);
			Assert.Equal(FolderType.RegularDataFolder, loaded.GetItem(0).Type);
		}

		[Fact]
		public void SuppressedUIReportsAFailedSaveAsAnException()
		{
			string folder = CompanyFolder("co1", "Acme");
			DataFolderList list = new DataFolderList();
			// SuppressUI is set before Load; with it set, the failing Save is expected to surface
			// as an ApplicationException carrying the message checked below.
			list.SuppressUI(true);
			list.Load();
			list.AddItem(folder);
			// Removing ts.ctl after AddItem but before Save makes the folder fail only when Save
			// checks it.
			File.Delete(Path.Combine(folder, "ts.ctl"));

			ApplicationException e = Assert.Throws<ApplicationException>(() => list.Save());
			Assert.Equal("Failed to add the data folder: " + folder + " not a data folder.", e.Message);
		}

		[Fact]
		public void ManagerAddsAFolderOnceAndRemovesIt()
		{
			string folder = CompanyFolder("co1", "Acme");
			// The first AddDataFolder returns false yet adds the folder, as the next
			// DataFolderExists shows; a second add of the same path returns true.
			Assert.False(new PervasiveDataFolderManager().AddDataFolder(folder));

			PervasiveDataFolderManager manager = new PervasiveDataFolderManager();
			Assert.True(manager.DataFolderExists(folder));
			Assert.True(manager.AddDataFolder(folder));
			manager.RemoveDataFolder(folder);
			Assert.False(new PervasiveDataFolderManager(false).DataFolderExists(folder));
			Assert.False(manager.AddDataFolder(folder));
			Assert.True(new PervasiveDataFolderManager().DataFolderExists(folder));
		}

		[Fact]
		public void RemovedPathStaysOutOfTheStoresList()
		{
			string folder = CompanyFolder("co1", "Acme");
			new PervasiveDataFolderManager().AddDataFolder(folder);
			DataFolderListDatabase store = new DataFolderListDatabase();
			store.Load();
			store.RemoveFolderPath(folder);
			// The path was added through the manager just before, and RemoveFolderPath on the
			// loaded store is expected to leave List empty.
			Assert.Empty(store.List);
		}

		[Fact]
		public void TextListIsRewrittenWhenItsLastPathIsRemoved()
		{
			// The workstation folder comes from the WorkstationSystemFolder app setting through
			// the Paths stub; the text list is Misc/tswk.dir under it.
			string file = Path.Combine(Path.Combine(Sage.Configuration.Paths.AccountingPaths.WorkstationSystemFolder, "Misc"), "tswk.dir");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			// The file starts with Root as its only line, so removing that path and saving must
			// leave an empty file rather than the old line.
			File.WriteAllText(file, Root + Environment.NewLine);
			DataFolderListPersistence list = new DataFolderListPersistence();
			list.Load();
			list.RemoveFolderPath(Root);
			list.Save();
			Assert.Equal(string.Empty, File.ReadAllText(file));
		}

		[Fact]
		public void PublishedCompanyIsListed()
		{
			string folder = CompanyFolder("co1", "Beta");
			// Publishing the company with its folder is expected to make that folder the list's
			// only item, with Beta read back as its company name; the user and password arguments
			// are not checked here.
			new PublishCompanyInformation().PublishCompany("Beta", folder, "user", "secret");

			DataFolderList list = new DataFolderList();
			list.Load();
			Assert.Equal(1, list.Count);
			Assert.Equal(folder, list.GetItem(0).Path);
			Assert.Equal("Beta", list.GetItem(0).CompanyName);
		}
	}
}
