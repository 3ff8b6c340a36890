/*
 * Shows a COM-visible modal warning when the data named by Text is in setup mode, and reports
 * whether the caller should go on. ShowDialog reads the folder settings for Text. In
 * beginning-balances mode it shows a plain OK/Cancel box on every call. Otherwise it shows a box
 * the current user can suppress for later calls. Show delegates to ShowDialog with no parent
 * window. Both paths read Text, so it should be set before either call.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Sage.Windows.Forms.Controls;

namespace Sage.ApplicationServices.UI
{
	[Guid("2D9AA5AB-B7AA-4024-9D25-3CE3D7C82FB3")]
    [ProgId("EVNONOR.AS.SetupWizardWarning")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
	public class SetupWizardWarning : ITSModalDialog
    {
        private string _text;

        // strings for the dialogs that's displayed for pending warning
        private const string BEGBAL_SETUPWIZARD_WARNING = "You have begun to set up your Beginning Balances using Setup Central.\nWe strongly recommend that you do not modify your data until\nyou have finished setting up your Beginning Balances in Setup Central.";
        private const string SETUPWIZARD_WARNING_TEXT = "You have chosen to use the Northwind Suite setup wizard to set up your company. Running any other applications before you have completed your setup with Setup Central may interfere with the process. We recommend that you complete your setup using the setup wizard before you change any other settings.";
		

        /// <summary>
        /// Property name passed, together with the per-user key, to the do-not-show-again box.
        /// </summary>
        private const string PROPERTYNAME = "SetupWizardSetupModeWarning";

		/// <summary>
		/// Constructor for SetupWizardWarning class
		/// </summary>
        public SetupWizardWarning()
        {
        }

        public int ShowDialog(IntPtr parentHandle)
        {
            // Stays None when no dialog appears, and the final mapping turns None into 1.
            DialogResult result = DialogResult.None;
            Sage.Business.CRE.DatabaseFolderSettings dfs = new Sage.Business.CRE.DatabaseFolderSettings(this.Text);
            if (dfs.SetupMode)
            {
                // show warning if the company is in setup mode
                // first, check what mode
                // if it's beginning balances mode, we can show the dialog simply
                if (dfs.DataStore.GetBooleanValue("GeneralSettings", "BeginningBalancesMode"))
                {
                    result = System.Windows.Forms.MessageBox.Show(Form.FromHandle(parentHandle), BEGBAL_SETUPWIZARD_WARNING,
                        "Setup Warning", System.Windows.Forms.MessageBoxButtons.OKCancel,
                        System.Windows.Forms.MessageBoxIcon.Warning);
                }
                else
                {
                    // A zero handle means no owner, so the suppressible dialog is shown
                    // unparented.
                    Control owner = parentHandle == IntPtr.Zero ? null : Form.FromHandle(parentHandle);
                    // Keying the suppression on user name plus Text keeps the choice separate for
                    // each user and each Text value.
                    string userOwned_property = System.Windows.Forms.SystemInformation.UserName + this.Text;
                    DoNotShowAgainMessageBox c = new DoNotShowAgainMessageBox(userOwned_property, PROPERTYNAME);
                    // if it's any other mode, check by using the new dialog
                    if (c.ShouldShowMessage) // if haven't been shown already
                    {
                        c.DialogTitle = "Setup Warning";
                        c.MessageText = SETUPWIZARD_WARNING_TEXT;
                        c.ShowCancel = true;
                        result = ((Form)c).ShowDialog(owner);
                    }
                }
            }

            // Only Cancel maps to 0. OK, None (no dialog shown) and any other result map to 1.
            return result == DialogResult.Cancel ? 0 : 1;
        }

        public int Show()
        {
            // A zero handle tells ShowDialog to use no parent window for the suppressible dialog.
            return ShowDialog(IntPtr.Zero);
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
	}
}
