/*
 * Shows a modal dialog in which the user builds a list of data folders and, on OK, writes that
 * list to the data folder persistence store. ProvideFolderList is the COM-facing wrapper: it
 * creates ProvideFolderListWinForm, passes it a title and an optional prefill list, shows it, and
 * turns the result into 1 or 0. On load the form assigns per-control help pages and adds the
 * prefill entries silently. Typed, browsed and prefilled paths all pass through AddToFolderList
 * and IsValidPath. Deletions are only recorded in m_PathsToDelete until OK, when CreateDirFiles
 * removes those paths from the store, creates the rest and adds them. A message filter tracks the
 * left mouse button so that an Enter arriving during a click is ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.InteropServices;
using System.IO;

using Sage.ApplicationServices.UI;
using Sage.UI.Help;
using Sage.UI.WindowsAPI;
using Sage.Diagnostics;
using Sage.IO;

using Interop.tsDataFolder;
using Sage.Configuration;
using Sage.Business.CRE;
using Sage.AOF;

namespace Sage.ApplicationServices.UI
{
    /// <summary>
    /// COM-visible entry point for the Specify Data Folders dialog.
    /// </summary>
    [Guid("D9AF9557-64BF-4e06-AA46-2B9234BBA389"),
    ClassInterface(ClassInterfaceType.None),
    ComVisible(true),
    ProgId("EVNONOR.AS.SpecifyFolders")]
    public class ProvideFolderList : ITSModalDialog, IProvideFolderList
    {
        /// <summary>
        /// Copied into the form's title on every ShowDialog call.
        /// </summary>
        private string _dlgTitleText = "Specify Data Folder Paths";
        /// <summary>
        /// Null unless PrefillList was called, in which case the form adds nothing on load.
        /// </summary>
        private IDataFolderList _dataFolderList;

        /// <summary>
        /// Shows this instance.
        /// Returns 1 if the dialog was confirmed with OK, otherwise 0.
        /// </summary>
        /// <returns></returns>
        /// <remarks>Useful for COM clients. Otherwise, please use ShowDialog(...). </remarks>
        public int Show()
        {
            return ShowDialog(IntPtr.Zero); // use a null window pointer
        }
        /// <summary>
        /// ShowDialog is implemented for clients that need a modal version of this dialog.
        /// Returns 1 if the dialog was confirmed with OK, otherwise 0.
        /// </summary>
        /// <param name="parentHandle">Handle to the parent window (i.e. MDIs form's handle)</param>
        /// <returns></returns>
        public int ShowDialog(IntPtr parentHandle)
        {
            DialogResult dr = DialogResult.None;
            ProvideFolderListWinForm dlg = new ProvideFolderListWinForm();
            dlg.Text = Text;
            dlg.PrefillList = _dataFolderList;

            if (parentHandle == IntPtr.Zero)
            {
                dr = dlg.ShowDialog();
            }
            else
            {
                // Control.FromHandle returns null for a handle that is not a WinForms control,
                // such as a native parent window. In that case the dialog is shown without an
                // explicit owner, as in the branch above.
                Control myWindow = Control.FromHandle(parentHandle);
                dr = dlg.ShowDialog(myWindow);
            }
            // The result is already captured in dr, so the form can be disposed before the return
            // value is chosen.
            dlg.Dispose();
            GC.Collect();

            // Any result other than OK gives 0. This includes Cancel and the result of a form
            // closed by ok_btn_Click after a failed save.
            if (dr != DialogResult.OK)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Gets or sets the text displayed in the title bar of the dialog box.
        /// </summary>
        public string Text
        {
            get { return _dlgTitleText; }
            set { _dlgTitleText = value; }
        }

        /// <summary>
		/// Fills the Specify Data Folders dialog box's list box with a pre-existing list of data folders.
		/// </summary>
        public void PrefillList(IDataFolderList dfList)
        {
            // Only stored here; the form reads the list when it loads.
            _dataFolderList = dfList;
        }
    }

    internal class ProvideFolderListWinForm : Form, IMessageFilter
    {
        private Sage.UI.Help.HelpProvider m_Helper;

        private static readonly string HELP_FILE = "tsPath://Help/CORE.CHM";
        private static readonly string DIALOG_TITLE = "Specify Data Folders";

        #region Member Variables
        /// <summary>
        /// Every PotentialFullFolderPath ever accepted, including ones later deleted from the list
        /// box. Entries are never removed, so CreateDirFiles sees deletions through
        /// m_PathsToDelete.
        /// </summary>
        private ArrayList m_DataFolderList = new ArrayList();
        /// <summary>
        /// Paths removed from the list box are held here until OK, so CreateDirFiles can take them
        /// out of the store. Lookups use fresh objects, so membership depends on
        /// PotentialFullFolderPath equality.
        /// </summary>
        private ArrayList m_PathsToDelete = new ArrayList();
        /// <summary>
        /// Start folder for the Browse dialog. It becomes the configured data folder, falls back to
        /// the sample data folder, and then follows each accepted path.
        /// </summary>
        private string m_LastPath;
        private bool m_AllowDelete;
        private IDataFolderList m_prefillList;
        private SystemModeEnum m_CurrentMode;
        #endregion

        private SystemModeEnum SystemMode
        {
            get
            {
                // The enum's default value doubles as "not read yet". If the configured mode is
                // itself the default, it is read again on every access.
                if (m_CurrentMode == default(SystemModeEnum))
                {
                    m_CurrentMode = Sage.Configuration.Paths.AccountingPaths.SystemMode;
                }
                return m_CurrentMode;
            }
        }

        #region Constructors and Destructor

        public ProvideFolderListWinForm()
        {
            InitializeComponent();

            // The filter is registered here and removed again in Dispose(true), so
            // PreFilterMessage runs only while the form is alive.
            Application.AddMessageFilter(this);

            Sage.Configuration.IAccountingPaths accountingPaths = Sage.Configuration.Paths.AccountingPaths;

            m_LastPath = accountingPaths.DataFolder;
            if (m_LastPath == null || m_LastPath == string.Empty)
            {
                m_LastPath = accountingPaths.SampleDataFolder;
            }

            m_Helper = new Sage.UI.Help.HelpProvider();
            m_Helper.FormHelpFile = HELP_FILE;
            m_Helper.FormHelpTopicPage = "otherwin/9095_0.htm";
            m_Helper.Parent = this;
        }

        public bool AllowDelete
        {
            get { return m_AllowDelete; }
            set
            {
                m_AllowDelete = value;
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unregisters the filter added in the constructor; otherwise the application's
                // filter list would keep calling into a disposed form.
                Application.RemoveMessageFilter(this);
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListBox dataFolderListBox;
        private System.Windows.Forms.TextBox pathTextBox;
        private System.Windows.Forms.Button browse_btn;
        private System.Windows.Forms.Button ok_btn;
        private System.Windows.Forms.Button cancel_btn;
        private System.Windows.Forms.Button help_btn;
        private System.ComponentModel.Container components;
        private System.Windows.Forms.MenuItem deletePath;
        private System.Windows.Forms.ContextMenu folderListContextMenu;

        /// <summary>
        /// Flag GetAsyncKeyState during LButtonDown. There could be a race condition, where 
        /// Return is pressed during a file dialog browse operation. This flag will try and mitigate that problem.
        /// 
        /// After a file dialog operation, this should fall out of scope.
        /// </summary>
        private bool inLButtonDown = false;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProvideFolderListWinForm));
            this.label1 = new System.Windows.Forms.Label();
            this.dataFolderListBox = new System.Windows.Forms.ListBox();
            this.folderListContextMenu = new System.Windows.Forms.ContextMenu();
            this.deletePath = new System.Windows.Forms.MenuItem();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.pathTextBox = new System.Windows.Forms.TextBox();
            this.browse_btn = new System.Windows.Forms.Button();
            this.ok_btn = new System.Windows.Forms.Button();
            this.cancel_btn = new System.Windows.Forms.Button();
            this.help_btn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 16);
            this.label1.TabIndex = 0;
            this.label1.Tag = "4";
            this.label1.Text = "Specified folders:";
            // 
            // dataFolderListBox
            // 
            this.dataFolderListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataFolderListBox.BackColor = System.Drawing.SystemColors.ControlLight;
            this.dataFolderListBox.ContextMenu = this.folderListContextMenu;
            this.dataFolderListBox.HorizontalScrollbar = true;
            this.dataFolderListBox.Location = new System.Drawing.Point(8, 32);
            this.dataFolderListBox.Name = "dataFolderListBox";
            this.dataFolderListBox.Size = new System.Drawing.Size(424, 82);
            this.dataFolderListBox.TabIndex = 1;
            this.dataFolderListBox.TabStop = false;
            this.dataFolderListBox.Tag = "4";
            this.dataFolderListBox.MouseDown += new MouseEventHandler(this.OnMouseDown);
            this.dataFolderListBox.KeyDown += new KeyEventHandler(this.OnListBoxKeyDown);
            // 
            // folderListContextMenu
            // 
            this.folderListContextMenu.MenuItems.AddRange(
                        new MenuItem[] { this.deletePath });
            // 
            // deletePath
            // 
            this.deletePath.Index = 0;
            this.deletePath.Text = "Delete";
            this.deletePath.Click += new EventHandler(this.OnDeletePath);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.Location = new System.Drawing.Point(8, 128);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(360, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "Click [Browse] to browse your hard drives for data folders.";
            //
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.Location = new System.Drawing.Point(8, 152);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 16);
            this.label3.TabIndex = 3;
            this.label3.Tag = "5";
            this.label3.Text = "Data folder path:";
            // 
            // pathTextBox
            // 
            this.pathTextBox.AcceptsReturn = true;
            this.pathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pathTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.pathTextBox.AutoCompleteSource = AutoCompleteSource.AllSystemSources;
            this.pathTextBox.Location = new System.Drawing.Point(8, 168);
            this.pathTextBox.Name = "pathTextBox";
            this.pathTextBox.Size = new System.Drawing.Size(344, 20);
            this.pathTextBox.TabIndex = 4;
            this.pathTextBox.Tag = "5";
            this.pathTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pathTextBox_KeyDown);
            // 
            // browse_btn
            // 
            this.browse_btn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.browse_btn.BackColor = System.Drawing.SystemColors.Control;
            this.browse_btn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.browse_btn.Location = new System.Drawing.Point(360, 165);
            this.browse_btn.Name = "browse_btn";
            this.browse_btn.Size = new System.Drawing.Size(72, 23);
            this.browse_btn.TabIndex = 5;
            this.browse_btn.Tag = "6";
            this.browse_btn.Text = "&Browse...";
            this.browse_btn.UseVisualStyleBackColor = false;
            this.browse_btn.Click += new System.EventHandler(this.browse_btn_Click);
            // 
            // ok_btn
            // 
            this.ok_btn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ok_btn.BackColor = System.Drawing.SystemColors.Control;
            this.ok_btn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ok_btn.Location = new System.Drawing.Point(200, 208);
            this.ok_btn.Name = "ok_btn";
            this.ok_btn.Size = new System.Drawing.Size(72, 23);
            this.ok_btn.TabIndex = 6;
            this.ok_btn.Tag = "";
            this.ok_btn.Text = "&OK";
            this.ok_btn.UseVisualStyleBackColor = false;
            this.ok_btn.Click += new System.EventHandler(this.ok_btn_Click);
            // 
            // cancel_btn
            // 
            this.cancel_btn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancel_btn.BackColor = System.Drawing.SystemColors.Control;
            this.cancel_btn.CausesValidation = false;
            this.cancel_btn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel_btn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancel_btn.Location = new System.Drawing.Point(280, 208);
            this.cancel_btn.Name = "cancel_btn";
            this.cancel_btn.Size = new System.Drawing.Size(72, 23);
            this.cancel_btn.TabIndex = 7;
            this.cancel_btn.Tag = "";
            this.cancel_btn.Text = "Cancel";
            this.cancel_btn.UseVisualStyleBackColor = false;
            // 
            // help_btn
            // 
            this.help_btn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.help_btn.BackColor = System.Drawing.SystemColors.Control;
            this.help_btn.CausesValidation = false;
            this.help_btn.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.help_btn.Location = new System.Drawing.Point(360, 208);
            this.help_btn.Name = "help_btn";
            this.help_btn.Size = new System.Drawing.Size(72, 23);
            this.help_btn.TabIndex = 8;
            this.help_btn.Tag = "";
            this.help_btn.Text = "&Help";
            this.help_btn.UseVisualStyleBackColor = false;
            this.help_btn.Click += new System.EventHandler(this.help_btn_Click);
            // 
            // ProvideFolderListWinForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancel_btn;
            this.ClientSize = new System.Drawing.Size(440, 238);
            this.Controls.Add(this.help_btn);
            this.Controls.Add(this.cancel_btn);
            this.Controls.Add(this.ok_btn);
            this.Controls.Add(this.browse_btn);
            this.Controls.Add(this.pathTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dataFolderListBox);
            this.Controls.Add(this.label1);
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(360, 264);
            this.Name = "ProvideFolderListWinForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "9095";
            this.Text = "Specify Data Folder Paths";
            this.Load +=
                        new System.EventHandler(this.ProvideFolderListWinForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Event Handlers

        public IDataFolderList PrefillList
        {
            get { return m_prefillList; }
            set { m_prefillList = value; }
        }

        // intercept keyboard events in the pathTextBox
        private void pathTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is ignored while the filter reports a left button held down, and the flag is
            // then cleared so the next Enter is handled. Empty text acts as OK. Otherwise the text
            // is added and cleared only if accepted, so a rejected path stays in the box for
            // editing.
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
            {
                if (!inLButtonDown)
                {
                    if (pathTextBox.Text.Length == 0)
                    {
                        ok_btn_Click(this, new EventArgs());
                    }
                    else if (AddToFolderList(pathTextBox.Text, false))
                    {
                        pathTextBox.Text = string.Empty;
                    }
                    e.Handled = true;
                }
                inLButtonDown = false;
            }
        }

        private bool InvalidPathChar(char pathChar)
        {
            // Wraps the single character in a string so IndexOfAny can test it against the
            // framework's invalid path characters.
            return pathChar.ToString().IndexOfAny(Path.GetInvalidPathChars()) >= 0;
        }

        private bool IsValidPath(PotentialFullFolderPath path, bool silent)
        {
            string errorText = string.Empty;
            bool isValid = false;
            bool isUNCPath = false;
            bool createdDirectory = false;

            // A mapped drive letter is replaced by its UNC form before any check. The duplicate
            // test and the list box therefore use the UNC path, so a folder on a drive mapped to
            // \\server\share is listed under \\server\share.
            if (Sage.IO.PathUtils.IsPathMappedDrive(path.FullPath))
            {
                path.FullPath = Sage.IO.PathUtils.GetUNCPathForFilePath(path.FullPath);
            }

            // The list holds PotentialFullFolderPath objects, so a match is tried both against the
            // object and against its path string. A folder deleted from the list box may be added
            // again.
            if ((m_DataFolderList.IndexOf(path) >= 0 || m_DataFolderList.IndexOf(path.FullPath) >= 0) && !m_PathsToDelete.Contains(path))
            {
                errorText = "Folder is already in the list.";
            }
            else if (PotentialFullFolderPath.CheckAccessRights(path.FullPath) == PotentialFullFolderPath.AccessRights.PathExistsNotAccessible)
            {
                errorText = string.Format(CultureInfo.CurrentCulture, tsDataFolderDialogs.NotEnoughPermissions, path.FullPath);
            }
            else
            {
                try
                {
                    isUNCPath = path.IsUNCPath();
                    // The UNC flag is taken from the path first. The UNCPath case below also
                    // forces it, which turns off the local-path confirmation.
                    PathStatus status = path.IsValidPath();
                    switch (status)
                    {
                        case PathStatus.ExistingDataDirectory:
                            isValid = true;
                            break;
                        case PathStatus.NotDataDirectory:
                            string newPath = path.FullPath;
                            // The creation dialog may change the path, so its result replaces the
                            // one being checked. This prompt is shown even when silent is true.
                            isValid = AskCreateDirectory(ref newPath);
                            // A folder that was just created skips the local-path confirmation
                            // below.
                            createdDirectory = isValid;
                            path.FullPath = newPath;
                            break;
                        case PathStatus.UNCPath:
                            isUNCPath = true;
                            isValid = true;
                            break;
                        case PathStatus.RelativePath:
                            errorText = "Relative paths not supported. Provide the full path.";
                            break;
                        case PathStatus.InvalidDrive:
                            errorText = "That folder does not start with a valid drive letter.";
                            break;
                        case PathStatus.PathNotCreatable:
                            errorText = "Cannot create the data folder. Check with your network\n";
                            errorText += "administrator to establish network permissions.";
                            break;
                        case PathStatus.InvalidChars:
                            errorText = "Invalid characters in the path provided.";
                            break;
                        case PathStatus.EmptyPath:
                            errorText = "No path name provided.";
                            break;
                        case PathStatus.EmbeddedData:
                            errorText = "The data folder you selected is an offline data folder and is not available when in enterprise mode.\n";
                            errorText += "To access this data folder, you must disconnect from the network.";
                            break;
                        default:
                            errorText = "Unable to add path provided.";
                            break;
                    }
                }
                catch (System.Exception exc)
                {
                    // Any exception from the path checks becomes the warning text instead of
                    // propagating out of the method.
                    errorText = exc.Message;
                }
            }

            // Silent callers get neither warnings nor the confirmation. An error just returns
            // false, and a valid local path is accepted without a question.
            if (!silent && errorText != string.Empty)
            {
                MessageBox.Show(this, errorText, DIALOG_TITLE,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (!silent && !isUNCPath && isValid && !createdDirectory)
            {
                // A local, non-UNC path that already holds data needs an explicit Yes. No is the
                // default button, so pressing Enter rejects the path.
                if (MessageBox.Show(this, tsDataFolderDialogs.NotUNCMessage, Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    isValid = true;
                }
                else
                {
                    isValid = false;
                }
            }
            return isValid;
        }

        private bool AddToFolderList(string path, bool silent)
        {
            // The cleaned text is what becomes m_LastPath. IsValidPath may still rewrite
            // folderPath.FullPath to a UNC or newly created path before it is listed.
            path = PotentialFullFolderPath.CleanPath(path);
            PotentialFullFolderPath folderPath = new PotentialFullFolderPath(path);
            if (IsValidPath(folderPath, silent))
            {
                m_LastPath = path;
                // A folder deleted earlier is only taken off the delete list; its object is still
                // in m_DataFolderList.
                if (m_PathsToDelete.Contains(folderPath))
                {
                    m_PathsToDelete.Remove(folderPath);
                }
                else
                {
                    m_DataFolderList.Add(folderPath);
                }
                // The list box shows the possibly rewritten FullPath. DeleteFromFolderList later
                // rebuilds a PotentialFullFolderPath from this same string.
                int index = dataFolderListBox.Items.Add(folderPath.FullPath);
                return index >= 0;
            }
            return false;
        }

        private void DeleteFromFolderList()
        {
            int index = dataFolderListBox.SelectedIndex;
            if (index >= 0)
            {
                string path = (string)dataFolderListBox.Items[index];
                // A fresh object is recorded. Matching it later in IsValidPath, AddToFolderList
                // and CreateDirFiles relies on PotentialFullFolderPath equality.
                m_PathsToDelete.Add(new PotentialFullFolderPath(path));
                dataFolderListBox.Items.RemoveAt(index);
                // Keeps a selection after the removal. Deleting index 2 of 3 items leaves 2, so
                // the index steps back to 1. Deleting index 0 selects the item that moved into
                // slot 0.
                if (dataFolderListBox.Items.Count > 0)
                {
                    if (index >= dataFolderListBox.Items.Count)
                    {
                        index--;
                    }
                    dataFolderListBox.SelectedIndex = index;
                }
            }
        }

        private void browse_btn_Click(object sender, System.EventArgs e)
        {
            ShellFolderBrowser browser = new ShellFolderBrowser();
            browser.BrowseFlags = BrowseFlags.ReturnOnlyFSDirs | BrowseFlags.DontGoBelowDomain |
                BrowseFlags.ShowStatusText | BrowseFlags.Validate | BrowseFlags.NewDialogStyle;
            browser.Title = "Select data directory";
            browser.InitFolderPath = m_LastPath;
            // The && chain short-circuits, so the virtualization warning appears only when a
            // folder was chosen and accepted. The warning does not undo the add.
            if (browser.ShowDialog() && AddToFolderList(browser.FolderPath, false) &&
                Sage.IO.PathUtils.PathCanPotentiallyBeVirtualized(browser.FolderPath))
            {
                MessageBox.Show(this, tsDataFolderDialogs.ERROR_NON_LUA_COMPLIANCY, DIALOG_TITLE,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private bool CheckPathValidity(IDataFolderListPersistence dirFile, RealFullFolderPath path, List<RealFullFolderPath> checkedPaths)
        {
            // checkedPaths is shared across the whole CreateDirFiles loop, so each folder is
            // checked against those already tracked during this save.
            return dirFile.CheckAndTrackDataFolder(path, checkedPaths);
        }

        private void CreateDirFiles()
        {
            IDataFolderListPersistence dirFile = DataFolderListPersistenceFactory.GetDataFolderListPersistence();
            // The stored list is loaded first so that additions and removals apply on top of it.
            // It is saved only if the loop finishes without an exception.
            dirFile.Load();
            List<RealFullFolderPath> checkedPaths = new List<RealFullFolderPath>();
            foreach (PotentialFullFolderPath folderPath in m_DataFolderList)
            {
                try
                {
                    // Delete takes precedence over create: a folder that was listed and then
                    // deleted is removed from the store and not created.
                    if (m_PathsToDelete.Contains(folderPath))
                    {
                        dirFile.RemoveFolderPath(folderPath.FullPath);
                    }
                    else if (folderPath.CreateDataDirectory())
                    {
                        // A folder that fails CheckAndTrackDataFolder has already been created on
                        // disk but is not added to the store.
                        if (CheckPathValidity(dirFile, new RealFullFolderPath(folderPath.FullPath), checkedPaths))
                        {
                            dirFile.AddFolderPath(folderPath.FullPath);
                        }
                    }
                    else
                    {
                        // A folder that cannot be created only produces a warning. The loop moves
                        // on, and the remaining folders are still saved.
                        string errorText = string.Format(CultureInfo.CurrentCulture, tsDataFolderDialogs.CantCreateOrAccessDataFolder, folderPath.FullPath);
                        MessageBox.Show(this, errorText, DIALOG_TITLE,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                catch (System.Exception exc)
                {
                    // The error is logged and rethrown, which stops the loop and skips Save, so
                    // none of this session's additions or removals reach the store.
                    Sage.Diagnostics.EventLogger.WriteMessage("Desktop", exc.Message, Sage.Diagnostics.MessageType.Error);
                    throw exc;
                }
            }
            dirFile.Save();
        }

        private void ok_btn_Click(object sender, System.EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // Text left in the box is added first. If it is rejected, the dialog stays open
                // with focus on the box and nothing is saved.
                if (pathTextBox.Text != string.Empty && pathTextBox.Text.Length > 0)
                {
                    if (AddToFolderList(pathTextBox.Text, false))
                    {
                        pathTextBox.Text = string.Empty;
                    }
                    else
                    {
                        pathTextBox.Focus();
                        return; // don't dismiss the dialog
                    }
                }

                // This counts the list box, not m_DataFolderList. If every entry was deleted, the
                // warning below is shown and the pending deletions are not saved.
                if (dataFolderListBox.Items.Count > 0)
                {
                    try
                    {
                        CreateDirFiles();
                        DialogResult = DialogResult.OK;
                        return;
                    }
                    catch (System.Security.SecurityException)
                    {
                        MessageBox.Show(this, "You do not have access rights to create data folders on this computer.",
                            DIALOG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    catch (System.Exception exc) // probably an exception from Dirfile or CS.DLL
                    {
                        string errorText = string.Format(CultureInfo.CurrentCulture, "Unable to create the data folder(s) provided.\n\n{0}",
                            exc.Message);

                        MessageBox.Show(this, errorText, DIALOG_TITLE,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    finally
                    {
                        // Runs after each of the three returns above, so the dialog closes even
                        // after an error message. Success has already set OK. In the error cases
                        // DialogResult is still unset, and a closed modal form then reports
                        // Cancel, which the wrapper turns into 0.
                        Close();
                    }
                }
                else
                {
                    MessageBox.Show(this, "At least one valid data directory must be specified.", DIALOG_TITLE,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    pathTextBox.Focus();
                }
            }
            finally
            {
                // Restores the cursor on every exit, including the early return when the typed
                // path is rejected.
                Cursor.Current = Cursors.Default;
            }
        }

        private void PrefillDialog()
        {
            // Runs from Load. With no prefill list, nothing is added.
            if (Created && dataFolderListBox.Created && (PrefillList != null))
            {
                for (int i = 0; i < PrefillList.Count; i++)
                {
                    // Silent adds drop invalid or duplicate entries without a message. A folder
                    // holding no data still raises the create prompt from IsValidPath.
                    AddToFolderList(PrefillList.GetItem(i).Path, true);
                }
            }
        }

        //used to set the HelpID of a control to the FormsHelpTopicPage + ControlTag
        private void SetHelpIds(Control.ControlCollection controls)
        {
            // Child controls are handled before their parent's own Tag is checked. Only controls
            // whose Tag is a non-empty string get a page, so the three buttons with empty tags are
            // skipped.
            foreach (Control controlChild in controls)
            {
                if (controlChild.Controls.Count > 0)
                    SetHelpIds(controlChild.Controls);

                if (controlChild.Tag != null && controlChild.Tag is string && string.Empty != (string)controlChild.Tag)
                {
                    m_Helper.SetHelpFile(controlChild, null);
                    // A control tagged "4" gets the page otherwin/9095_0.htm#9095_4.
                    m_Helper.SetHelpPage(controlChild,
                        string.Format("{0}#9095_{1}", m_Helper.FormHelpTopicPage, controlChild.Tag));
                }
            }
        }


        private void ProvideFolderListWinForm_Load(object sender, System.EventArgs e)
        {
            // Help pages are assigned first and the prefill entries are added afterwards, both
            // during Load.
            SetHelpIds(Controls);
            PrefillDialog();
        }

        // Runs when the Help button is clicked:
        private void help_btn_Click(object sender, System.EventArgs e)
        {
            m_Helper.ShowFormHelp();
        }
        #endregion




        #region MyMembers

        // used to create a new directory
        private static DirectoryInfo AncestorWithExistingParent(DirectoryInfo dirInfo)
        {
            // is this directory the ancestor?
            if (dirInfo.Parent == null)
                return dirInfo;

            // does this directory's parent exist? If so, return directory
            if (dirInfo.Parent.Exists)
                return dirInfo;

            // find the next ancestor up the tree:
            return AncestorWithExistingParent(dirInfo.Parent);

        }

        /// <summary>
        /// Return false if the user doesn't want to create the specified directory
        /// or cancels the creation dialog.
        /// Return true if the user creates the data folder.
        /// 
        /// This function will refresh the supplied path and replace it with the path returned
        /// by the creation dialog.
        /// </summary>
        private bool AskCreateDirectory(ref string path)
        {
            // this directory does not currently contain any data - do you want to create it?
            string question = "This directory does not currently contain any data.\nDo you want to create it?";
            DialogResult dr = MessageBox.Show(this, question,
                DIALOG_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                CreateNewDataFolder cndf = new CreateNewDataFolder();

                cndf.Path = path;
                // The folder name is the default company name. C:\Data\Acme\ gives Acme once the
                // trailing backslash is trimmed, whereas without the trim GetFileName would return
                // an empty name.
                cndf.CompanyName = Path.GetFileName(path.TrimEnd('\\'));

                int result = cndf.ShowDialog(Handle);
                // path takes the dialog's path whatever the result, so the caller sees the
                // dialog's value even when creation is cancelled.
                path = cndf.Path;

                if (result > 0)
                    return true;
                else
                    return false;
            }

            return false;
        }

        private static bool IsExistingDataDirectory(string dir_path)
        {
            // check for ts.ctl
            string controlFile = dir_path + @"\ts.ctl";
            // A folder counts as a data directory when it contains ts.ctl. C:\Data is checked as
            // C:\Data\ts.ctl, and a trailing backslash on the input gives a doubled separator.
            if (File.Exists(controlFile))
            {
                return true;
            }

            return false;
        }

        private void OnListBoxKeyDown(object sender, KeyEventArgs e)
        {
            // The Delete key requires AllowDelete, whereas the context menu item calls
            // DeleteFromFolderList without that check.
            if (AllowDelete && e.KeyCode == Keys.Delete)
            {
                DeleteFromFolderList();
                e.Handled = true;
            }
        }

        void OnDeletePath(object sender, EventArgs e)
        {
            DeleteFromFolderList();
        }
        private void EnableDelete(bool enable)
        {
            // The item is found by its caption, so changing the menu text would stop it from being
            // enabled or disabled.
            foreach (MenuItem mi in folderListContextMenu.MenuItems)
            {
                if (mi.Text == "Delete")
                {
                    mi.Enabled = enable;
                    break;
                }
            }
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            bool selected = false;

            // A right-click on an item selects it and enables Delete. Any other button, or a
            // right-click on empty space, disables it.
            if (e.Button == MouseButtons.Right)
            {
                int index = dataFolderListBox.IndexFromPoint(e.X, e.Y);
                if (index >= 0)
                {
                    dataFolderListBox.SelectedIndex = index;
                    selected = true;
                }
            }
            EnableDelete(selected);
        }

        #endregion
        public bool PreFilterMessage(ref Message m)
        {
            // Messages are recognised by the text that Message.ToString produces rather than by
            // their message number.
            if (m.ToString().Contains("WM_LBUTTONDOWN"))
            {
                inLButtonDown = true;
            }

            if (inLButtonDown && m.ToString().Contains("WM_LBUTTONUP"))
            {
                inLButtonDown = false;
            }

            // Returning false passes every message on to its normal handler; the filter only
            // observes the messages.
            return false;
        }
    }
}
