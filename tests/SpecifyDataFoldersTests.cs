/*
 * Exercises the data folder list dialog and the checks beneath it. PotentialFullFolderPath
 * classifies typed paths, the persistence object from DataFolderListPersistenceFactory checks
 * folders against the company registry, and DataFolderList loads and saves the registered list.
 * Dialog tests seed the list with Load, AddItem and Save, answer prompts with DialogScript, and
 * then read the registry back through RegisteredPaths. The non-UI checks call SuppressUI(true) and
 * capture messages by redirecting Console.Error.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Sage.ApplicationServices.UI;
using Xunit;
using static Tests.DialogScript;

namespace Tests
{
	public class SpecifyDataFoldersTests : FolderTest
	{
		[Fact]
		public void TypedFolderIsSavedToTheRegistry()
		{
			string folder = CompanyFolder("co1", "Acme");
			ProvideFolderList dialog = new ProvideFolderList();
			int result;
			using (new DialogScript(
				Press("OK", "ProvideFolderListWinForm", form => Type(form, "pathTextBox", folder)),
				Press("Yes", "so that the program can run")))
			{
				result = dialog.Show();
			}

			Assert.Equal(1, result);
			DataFolderList list = new DataFolderList();
			list.Load();
			// The path is saved with a trailing backslash.
			Assert.Equal(folder + @"\", list.GetItem(0).Path);
		}

		[Fact]
		public void DeletedPrefilledFolderLeavesTheRegistryOnOK()
		{
			// The backslashes match the form in which the list stores paths, so the registry
			// comparison at the end succeeds.
			string deleted = CompanyFolder("co1", "Acme") + @"\";
			string kept = CompanyFolder("co2", "Beta") + @"\";
			DataFolderList prefill = new DataFolderList();
			prefill.Load();
			prefill.AddItem(deleted);
			prefill.AddItem(kept);
			// The list is saved before it is prefilled, so the registry starts with both folders.
			prefill.Save();
			ProvideFolderList dialog = new ProvideFolderList();
			dialog.PrefillList(prefill);

			int result;
			using (new DialogScript(
				Press("OK", "ProvideFolderListWinForm", form =>
				{
					ListBox folders = Named<ListBox>(form, "dataFolderListBox");
					folders.SelectedIndex = 0;
					// The first context-menu item, clicked with the first entry selected, is
					// expected to remove that entry.
					folders.ContextMenu.MenuItems[0].PerformClick();
				})))
			{
				result = dialog.Show();
			}

			Assert.Equal(1, result);
			Assert.Equal(new[] { kept }, RegisteredPaths());
		}

		[Fact]
		public void NewFolderOfARegisteredCompanyGetsItsDescriptionFromTheResolver()
		{
			string registered = CompanyFolder("co1", "Acme") + @"\";
			// This is a second folder for the same company, so adding it opens the resolver form.
			string added = CompanyFolder("co2", "Acme");
			DataFolderList list = new DataFolderList();
			list.Load();
			list.AddItem(registered);
			list.Save();

			using (DialogScript script = new DialogScript(
				Press("OK", "ProvideFolderListWinForm", form => Type(form, "pathTextBox", added)),
				Press("Yes", "UNC (network) path"),
				Press("OK", "DataFolderResolverForm", form => Type(form, "_descriptionTextBox", "Second office"))))
			{
				Assert.Equal(1, new ProvideFolderList().Show());
				// Shown[2] is the text of the third answered form, the resolver, which names the
				// added path.
				Assert.Contains(added, script.Shown[2]);
			}

			// The new folder is added after the existing one, and the description from the
			// resolver is written into its ts.ctl.
			Assert.Equal(new[] { registered, added + @"\" }, RegisteredPaths());
			Assert.Contains("DataFolderDescription=Second office", ControlFile(added));
		}

		[Fact]
		public void RejectedPathsGiveTheirMessagesAndHelpFollowsTheControl()
		{
			string folder = CompanyFolder("co1", "Acme") + @"\";
			DataFolderList prefill = new DataFolderList();
			prefill.Load();
			// The prefilled list is never saved, so the registry stays empty and the final check
			// relies on that.
			prefill.AddItem(folder);
			ProvideFolderList dialog = new ProvideFolderList();
			dialog.PrefillList(prefill);
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			// Console.Out is redirected before Show so that the help request raised on the path
			// box is captured.
			Console.SetOut(output);

			int result;
			try
			{
				using (new DialogScript(
					Press("OK", "ProvideFolderListWinForm", form => Type(form, "pathTextBox", "data/co2")),
					Press("OK", "Relative paths not supported."),
					Press("OK", "ProvideFolderListWinForm", form => Type(form, "pathTextBox", folder)),
					Press("OK", "Folder is already in the list."),
					Press("OK", "ProvideFolderListWinForm", form => Type(form, "pathTextBox", NewFolder("empty"))),
					Press("No", "does not currently contain any data"),
					Press("Cancel", "ProvideFolderListWinForm", form => typeof(Control)
						.GetMethod("OnHelpRequested", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(Named<TextBox>(form, "pathTextBox"), new object[] { new HelpEventArgs(Point.Empty) }))))
				{
					result = dialog.Show();
				}
			}
			finally
			{
				Console.SetOut(console);
			}

			Assert.Equal(0, result);
			// Help on the path box maps to this page and anchor in the compiled help file.
			Assert.Contains("CORE.CHM page otherwin/9095_0.htm#9095_5", output.ToString());
			Assert.Empty(RegisteredPaths());
		}

		[Fact]
		public void EmptyFolderOffersToCreateANewCompanyThere()
		{
			// The folder name newco becomes the default company name on the create dialog that
			// opens from the Yes answer.
			string empty = NewFolder("newco");
			ProvideFolderList dialog = new ProvideFolderList();
			string companyName = null;
			using (new DialogScript(
				Press("OK", "ProvideFolderListWinForm", form => Type(form, "pathTextBox", empty)),
				Press("Yes", "does not currently contain any data"),
				Press("Cancel", "CreateNewDataFolderWinForm", form => companyName = Named<TextBox>(form, "_companyNameTextBox").Text),
				Press("Cancel", "ProvideFolderListWinForm")))
			{
				dialog.Show();
			}

			Assert.Equal("newco", companyName);
		}

		[Fact]
		public void IsValidPathReportsEachStatus()
		{
			// A file where a folder is expected makes any path below it uncreatable.
			File.WriteAllText(Path.Combine(Root, "file"), string.Empty);
			string missing = Path.Combine(Root, "new", "co2");

			Assert.Equal(PathStatus.EmptyPath, new PotentialFullFolderPath(string.Empty).IsValidPath());
			Assert.Equal(PathStatus.InvalidChars, new PotentialFullFolderPath(Root + "/a\0b").IsValidPath());
			Assert.Equal(PathStatus.RelativePath, new PotentialFullFolderPath("data/co1").IsValidPath());
			Assert.Equal(PathStatus.ExistingDataDirectory, new PotentialFullFolderPath(CompanyFolder("co1", "Acme")).IsValidPath());
			Assert.Equal(PathStatus.NotDataDirectory, new PotentialFullFolderPath(NewFolder("empty")).IsValidPath());
			// A path that does not exist is reported as not being a data directory, and the check
			// creates nothing on disk.
			Assert.Equal(PathStatus.NotDataDirectory, new PotentialFullFolderPath(missing).IsValidPath());
			Assert.False(Directory.Exists(Path.Combine(Root, "new")));
			Assert.Equal(PathStatus.PathNotCreatable, new PotentialFullFolderPath(Path.Combine(Root, "file", "co3")).IsValidPath());
			Assert.Equal(PathStatus.PotentialVirtualization,
				new PotentialFullFolderPath(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)).IsValidPath());
		}

		[Fact]
		public void CleanPathEndsWithOneBackslash()
		{
			// Surrounding spaces are trimmed, repeated trailing backslashes collapse to one, and a
			// bare drive gets one added.
			Assert.Equal(@"c:\data\", PotentialFullFolderPath.CleanPath(@" c:\data\\\ "));
			Assert.Equal(@"c:\", PotentialFullFolderPath.CleanPath("c:"));
		}

		[Fact]
		public void CheckAndTrackDataFolderRejectsAFolderOfAnotherCompanyAndReportsAMismatch()
		{
			// The ts.ctl in this folder names Beta, but the folder is published under Acme.
			// Gamma's folder is published as Delta, which gives a mismatch.
			string registeredToAcme = CompanyFolder("co1", "Beta");
			string mismatched = CompanyFolder("co3", "Gamma");
			PublishCompanyInformation publish = new PublishCompanyInformation();
			publish.PublishCompany("Acme", registeredToAcme, "user", "secret");
			publish.PublishCompany("Beta", CompanyFolder("co2", "Beta"), "user", "secret");
			publish.PublishCompany("Delta", mismatched, "user", "secret");
			IDataFolderListPersistence persistence = DataFolderListPersistenceFactory.GetDataFolderListPersistence();
			persistence.SuppressUI(true);
			persistence.Load();
			StringWriter log = new StringWriter();
			TextWriter error = Console.Error;
			Console.SetError(log);
			try
			{
				// A folder published to a company other than the one its ts.ctl names is rejected,
				// while the mismatched folder is accepted but logged.
				Assert.False(persistence.CheckDataFolder(new RealFullFolderPath(registeredToAcme)));
				Assert.True(persistence.CheckDataFolder(new RealFullFolderPath(mismatched)));
			}
			finally
			{
				Console.SetError(error);
			}

			Assert.Contains("registered to another company", log.ToString());
			Assert.Contains("The data folder " + mismatched + " is registered for a company other than", log.ToString());
		}

		[Fact]
		public void CopiedFolderIsReplacedOnlyWhenTheUserSaysSo()
		{
			string original = CompanyFolder("co1", "Acme");
			string copy = CompanyFolder("co2", "Acme");
			DateTime created = new DateTime(2020, 1, 2, 3, 4, 5);
			foreach (string folder in new[] { original, copy })
			{
				// Giving both ts.ctl files the same creation and write times, together with the
				// same company name, makes the second folder look like a copy of the first.
				File.SetCreationTime(Path.Combine(folder, "ts.ctl"), created);
				File.SetLastWriteTime(Path.Combine(folder, "ts.ctl"), created);
			}
			DataFolderList list = new DataFolderList();
			list.Load();
			list.AddItem(original);
			list.Save();

			Assert.False(CheckCopy(original, copy, "Don't Replace"));
			Assert.Equal(new[] { original }, RegisteredPaths());
			// The registry then holds only the copy, so answering Replace drops the original as
			// well as accepting the copy.
			Assert.True(CheckCopy(original, copy, "Replace"));
			Assert.Equal(new[] { copy }, RegisteredPaths());
		}

		/// <summary>
		/// A fresh persistence object checks the original first and then the copy with the same
		/// checkedPaths list, so the copy is compared with the tracked original. The copy is
		/// registered only if it is accepted, and the list is saved after either answer.
		/// </summary>
		private static bool CheckCopy(string original, string copy, string answer)
		{
			IDataFolderListPersistence persistence = DataFolderListPersistenceFactory.GetDataFolderListPersistence();
			persistence.SuppressUI(true);
			persistence.Load();
			List<RealFullFolderPath> checkedPaths = new List<RealFullFolderPath>();
			Assert.True(persistence.CheckAndTrackDataFolder(new RealFullFolderPath(original), checkedPaths));
			bool result;
			// The copy prompt is found by the form name TaskMessageBox, and its text is checked
			// while the script is still open.
			using (DialogScript script = new DialogScript(Press(answer, "TaskMessageBox")))
			{
				result = persistence.CheckAndTrackDataFolder(new RealFullFolderPath(copy), checkedPaths);
				Assert.Contains("Data folder " + copy + " is a copy of data folder " + original, script.Shown[0]);
			}
			if (result)
			{
				persistence.AddFolderPath(copy);
			}
			persistence.Save();
			return result;
		}
	}
}
