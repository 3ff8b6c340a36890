/*
 * Checks the data folder settings dialog, the setup-wizard warning and the help provider. The
 * warning tests change the folder's flags through DatabaseFolderSettings and expect Show to return
 * 1 without any dialog when no warning is due, and 0 when the warning is cancelled. An empty
 * DialogScript confirms that no dialog opens, because any dialog would go unanswered and fail
 * Dispose. The help test captures Console output and invokes Control's protected OnHelpRequested
 * through reflection.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Sage.ApplicationServices.UI;
using Sage.Business.CRE;
using Xunit;
using static Tests.DialogScript;

namespace Tests
{
	public class SettingsWarningHelpTests : FolderTest
	{
		[Fact]
		public void SettingsAreSavedOnOKAndNotOnCancel()
		{
			RegisterDeveloperId();
			string folder = CompanyFolder("co1", "Acme", "City=Oldtown");
			DataFolderSettings settings = new DataFolderSettings();
			settings.Path = folder;

			using (new DialogScript(Press("OK", "DataFolderSettingsForm", form => Type(form, "_cityTextBox", "Newtown"))))
			{
				Assert.Equal(1, settings.Show());
			}
			Assert.Contains("City=Newtown", ControlFile(folder));
			Assert.Equal("Acme", settings.CompanyName);

			// Cancel returns 0 and leaves the ts.ctl written by the earlier OK unchanged.
			using (new DialogScript(Press("Cancel", "DataFolderSettingsForm", form => Type(form, "_cityTextBox", "Elsewhere"))))
			{
				Assert.Equal(0, settings.Show());
			}
			Assert.Contains("City=Newtown", ControlFile(folder));
		}

		[Fact]
		public void SetupWarningShowsOnlyInSetupModeUntilSuppressed()
		{
			string folder = CompanyFolder("co1", "Acme");
			SetupWizardWarning warning = new SetupWizardWarning();
			warning.Text = folder;
			using (new DialogScript())
			{
				Assert.Equal(1, warning.Show());
			}

			// Turning on UseSetupWizard puts the folder into the mode in which the warning
			// appears.
			new DatabaseFolderSettings(folder).UseSetupWizard = true;
			using (new DialogScript(Press("Cancel", "Running any other applications")))
			{
				Assert.Equal(0, warning.Show());
			}
			// Every check box on the warning is ticked, and the next Show relies on this to stay
			// silent.
			using (new DialogScript(Press("OK", "Running any other applications", form =>
			{
				foreach (CheckBox box in All<CheckBox>(form))
				{
					box.Checked = true;
				}
			})))
			{
				Assert.Equal(1, warning.Show());
			}
			using (new DialogScript())
			{
				Assert.Equal(1, warning.Show());
			}
		}

		[Fact]
		public void BeginningBalancesWarningShowsEveryTime()
		{
			string folder = CompanyFolder("co1", "Acme");
			DatabaseFolderSettings folderSettings = new DatabaseFolderSettings(folder);
			folderSettings.UseSetupWizard = true;
			folderSettings.DataStore.SetBooleanValue("GeneralSettings", "BeginningBalancesMode", true);
			SetupWizardWarning warning = new SetupWizardWarning();
			warning.Text = folder;

			// Both calls show the warning, so ticking options does not suppress this kind of
			// warning.
			using (new DialogScript(Press("OK", "Beginning Balances")))
			{
				Assert.Equal(1, warning.Show());
			}
			using (new DialogScript(Press("Cancel", "Beginning Balances")))
			{
				Assert.Equal(0, warning.Show());
			}
		}

		[Fact]
		public void WinHelpProviderShowsTopicsByTheTags()
		{
			string helpFile = Path.Combine(Sage.Configuration.Paths.HelpFolder, "CORE.HLP");
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			using (Form form = new Form())
			{
				// The form tag 9090 and the button tag 4 combine into context 9090/4 for the
				// button's popup, while ShowHelp on the form gives 9090/0.
				form.Tag = "9090";
				Button button = new Button();
				button.Tag = "4";
				form.Controls.Add(button);
				WinHelpProvider helper = new WinHelpProvider(form, "CORE.HLP");
				helper.SetPopupHelpHandler(button);
				Console.SetOut(output);
				try
				{
					typeof(Control).GetMethod("OnHelpRequested", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(button, new object[] { new HelpEventArgs(Point.Empty) });
					helper.ShowHelp();
				}
				finally
				{
					// Console.Out is restored in finally so that later tests write to the real
					// console.
					Console.SetOut(console);
				}
			}

			Assert.Contains("popup: " + helpFile + " context 9090/4", output.ToString());
			Assert.Contains("topic: " + helpFile + " context 9090/0", output.ToString());
			using (Form form = new Form())
			{
				form.Tag = "main";
				// A form tag that is not a number makes the constructor throw FormatException.
				Assert.Throws<FormatException>(() => new WinHelpProvider(form, "CORE.HLP"));
			}
		}
	}
}
