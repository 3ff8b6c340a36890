/*
 * Drives the new-company dialog and the default-path logic, then checks the ts.ctl control file,
 * the folder settings and the company registry that result. Each test starts from FolderTest's
 * empty registry and fresh temporary root. DialogScript answers the expected dialogs in order and
 * fails the test if one is never reached or is left open. The last two tests compare default paths
 * with and without a last data folder, and the second reads its configuration in a separate
 * AppDomain so that the running domain's settings stay untouched.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Sage.ApplicationServices.UI;
using Sage.Business.CRE;
using Xunit;
using static Tests.DialogScript;

namespace Tests
{
	public class NewCompanyTests : FolderTest
	{
		[Fact]
		public void NewCompanyCreatesItsFolderSettingsAndRegistryEntry()
		{
			RegisterDeveloperId();
			// FolderTest deletes GL.exe and AP.exe before every test, so only this test runs with
			// them present in the system folder.
			File.WriteAllText(Path.Combine(SystemFolder, "GL.exe"), string.Empty);
			File.WriteAllText(Path.Combine(SystemFolder, "AP.exe"), string.Empty);
			string target = Path.Combine(Root, "delta");
			CreateNewDataFolder company = new CreateNewDataFolder();
			company.Path = target;
			// This is read before a company name is typed, so it records whether the city box
			// starts out locked.
			bool lockedBeforeName = false;
			int result;
			// The answers must come in this order: the form itself, then a Yes prompt, then the
			// setup-wizard notice. Each Press waits until the topmost visible form's text contains
			// its phrase.
			using (new DialogScript(
				Press("OK", "CreateNewDataFolderWinForm", form =>
				{
					lockedBeforeName = Named<TextBox>(form, "_cityTextBox").ReadOnly;
					Type(form, "_companyNameTextBox", "Delta");
					Named<CheckBox>(form, "_chkUseSetupWizard").Checked = true;
					Type(form, "_cityTextBox", "Springfield");
					Type(form, "_dataFolderDescription", "Books");
				}),
				Press("Yes", "so that the program can run"),
				Press("OK", "setup wizard")))
			{
				// Show blocks in its modal loop, and the script's timer ticks on this same thread
				// to answer each dialog.
				result = company.Show();
			}

			Assert.True(lockedBeforeName, "locked");
			Assert.Equal(1, result);
			Assert.Equal("Delta", company.CompanyName);
			// The stored path gains a trailing backslash, and the registry check below expects the
			// same form.
			Assert.Equal(target + @"\", company.Path);
			Assert.Equal("Books", company.Description);
			Assert.Equal(FolderType.RegularDataFolder, company.Type);
			Assert.Contains("CompanyName=Delta", ControlFile(target));
			Assert.Contains("City=Springfield", ControlFile(target));
			Assert.True(new DatabaseFolderSettings(target).SetupMode);
			Assert.Equal(new[] { target + @"\" }, RegisteredPaths());
		}

		[Fact]
		public void CurrentSetupIsOfferedAndCopiedFromTheLastDataFolder()
		{
			RegisterDeveloperId();
			// This writes into the configured data folder, outside Root, so the finally block
			// deletes it to keep it from leaking into other tests.
			string current = Sage.Configuration.Paths.AccountingPaths.DataFolder;
			Directory.CreateDirectory(current);
			File.WriteAllText(Path.Combine(current, "ts.ctl"), "CompanyName=Current\nAcctMethod=1\n");
			string target = Path.Combine(Root, "epsilon");
			CreateNewDataFolder company = new CreateNewDataFolder();
			company.Path = target;
			company.CompanyName = "Epsilon";
			bool offered = false;
			try
			{
				// The copy box is read as the form first appears, so this records its default
				// rather than a choice made by the test.
				using (new DialogScript(
					Press("OK", "CreateNewDataFolderWinForm", form => offered = Named<CheckBox>(form, "_copyCurrentCheckBox").Checked),
					Press("Yes", "UNC (network) path")))
				{
					Assert.Equal(1, company.Show());
				}
			}
			finally
			{
				Directory.Delete(current, true);
			}

			Assert.True(offered);
			// The settings come from the current folder's ts.ctl, but the company name is replaced
			// by the new one.
			Assert.Contains("AcctMethod=1", ControlFile(target));
			Assert.Contains("CompanyName=Epsilon", ControlFile(target));
		}

		[Fact]
		public void OKRefusesAnExistingCompanyAnExistingDataFolderAndAProtectedPath()
		{
			string existing = CompanyFolder("co1", "Acme");
			// Publishing Acme makes the first OK collide with an existing company name.
			new PublishCompanyInformation().PublishCompany("Acme", existing, "user", "secret");
			CreateNewDataFolder company = new CreateNewDataFolder();
			company.Path = Path.Combine(Root, "fresh");
			company.CompanyName = "Acme";
			int result;
			// Each rejection message returns to the form, so the script alternates between the
			// form and the message until the final Cancel.
			using (new DialogScript(
				Press("OK", "CreateNewDataFolderWinForm"),
				Press("OK", "A company with this name already exists."),
				Press("OK", "CreateNewDataFolderWinForm", form =>
				{
					Type(form, "_companyNameTextBox", "Fresh");
					Type(form, "_pathTextBox", existing);
				}),
				Press("OK", "You cannot select an existing data folder."),
				Press("OK", "CreateNewDataFolderWinForm", form =>
					Type(form, "_pathTextBox", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData))),
				Press("OK", "you do not have read/write permissions"),
				Press("Cancel", "CreateNewDataFolderWinForm")))
			{
				result = company.Show();
			}

			// After Cancel, Show returns 0, the name typed on the form is not kept, and the
			// default folder is never created.
			Assert.Equal(0, result);
			Assert.Equal("Acme", company.CompanyName);
			Assert.False(Directory.Exists(Path.Combine(Root, "fresh")));
		}

		[Fact]
		public void DefaultPathIsTheCompanyNameBesideTheLastDataFolder()
		{
			NewDataFolderInfo info = new NewDataFolderInfo();
			info.CompanyName = "Zeta";
			// This expects the test configuration's last data folder to lie under TestData in the
			// base directory, so the name Zeta is placed beside it.
			Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData", "Zeta") + @"\", info.FolderPath);
		}

		[Fact]
		public void WithoutALastDataFolderTheDefaultPathIsTheNameAlone()
		{
			string config = Path.Combine(Root, "NoDataFolder.config");
			File.WriteAllText(config, "<configuration><appSettings><add key=\"SystemFolder\" value=\"TestSystem\" /></appSettings></configuration>");
			// The new domain's configuration sets only SystemFolder, so no last data folder is
			// known there.
			AppDomain domain = AppDomain.CreateDomain("NoDataFolder", null,
				new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
			try
			{
				// DoCallBack runs the static method inside the other domain, and the results come
				// back through SetData and GetData.
				domain.DoCallBack(TypeCompanyName);
				Assert.Equal(@"Zeta\", domain.GetData("FolderPath"));
				Assert.Equal(PathStatus.RelativePath, domain.GetData("Status"));
			}
			finally
			{
				// Unloading in finally frees the domain even when an assertion fails.
				AppDomain.Unload(domain);
			}
		}

		private static void TypeCompanyName()
		{
			NewDataFolderInfo info = new NewDataFolderInfo();
			info.CompanyName = "Zeta";
			AppDomain.CurrentDomain.SetData("FolderPath", info.FolderPath);
			AppDomain.CurrentDomain.SetData("Status", info.FolderPathStatus);
		}
	}
}
