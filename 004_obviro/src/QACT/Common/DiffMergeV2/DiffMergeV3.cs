/*
 * Side-by-side WPF window that loads two calibration files, a left and a right, each through its
 * own IDiffMergeDataProcessor, and prepares them for comparison and merging. When the left file
 * opens, the window creates a new processor, resolves the file's session list and then takes one
 * of two paths. A .qwsp file builds file trees, but only once both sides are .qwsp. Any other file
 * loads the first file from its session list, fills the device and device-pair combo boxes, and
 * then runs the ACDB comparison. Pending merges are kept in uint-keyed and DiffClick-keyed
 * dictionaries for the ACDB, device and device-pair tabs. Every control change is marshalled
 * through Dispatcher.Invoke at Background priority, so the loading methods can run off the UI
 * thread.
 */
namespace QACT.Common.DiffMergeV2
{
    using com.obviro.mm.avt.qact.QACTSessionManagerNS;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
    using Microsoft.Win32;
    using obviro.mm.avt.QACT.Controller;
    using ResourcesLibrary;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Windows.Markup;
    using com.obviro.mm.avt.qact.Common;
    using IDiffMergeDataProcessor = obviro.mm.avt.QACT.Controller.IDiffMergeDataProcessor;

    public partial class DiffMergeV3 : Window, IDisposable, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Full paths of the .qwsp files. The two-argument constructor sets them, and opening a
        /// left .qwsp file overwrites the left one. InitializeQwspTreeView uses them for the root
        /// label and Tag.
        /// </summary>
        private string m_leftQwspFileName;
        private string m_rightQwspFileName;
        /// <summary>
        /// Per-side data processors. Each open replaces the left one with a new OfflineController,
        /// and a failed open leaves it null.
        /// </summary>
        private IDiffMergeDataProcessor m_leftACDBFile;
        private IDiffMergeDataProcessor m_rightACDBFile;
        /// <summary>
        /// Session entries currently shown on each side. The closing prompt reads their FileName to
        /// list unsaved files.
        /// </summary>
        private QSMFileTypeInfo m_curLeftLoadedFile;
        private QSMFileTypeInfo m_curRightLoadedFile;
        /// <summary>
        /// Unsaved-change flags. The closing handler checks them, and both a discard on close and
        /// reloading the left file reset them.
        /// </summary>
        private bool m_leftFileModified;
        private bool m_rightFileModified;
        /// <summary>
        /// Set through the ref argument of OpenACDBFile. When LoadLeftACDBFile sees the left flag
        /// already true, it first clears the earlier load's UI and merge state.
        /// </summary>
        private bool m_leftFileLoaded;
        private bool m_rightFileLoaded;
        /// <summary>
        /// True once that side has opened a .qwsp file. When both are true, CompareQwspFiles builds
        /// the trees and the open buttons stay disabled.
        /// </summary>
        private bool m_isLeftQwsp;
        private bool m_isRightQwsp;
        private RootCheckBoxTreeViewModel m_leftRoot;
        private RootCheckBoxTreeViewModel m_rightRoot;
        private CheckBoxQwspTreeViewModel m_leftQwspRoot;
        private CheckBoxQwspTreeViewModel m_rightQwspRoot;
        private RootCheckBoxTreeViewModel m_leftDevRoot;
        private RootCheckBoxTreeViewModel m_rightDevRoot;
        private RootCheckBoxTreeViewModel m_leftDevPairRoot;
        private RootCheckBoxTreeViewModel m_rightDevPairRoot;
        private CheckBoxQwspTreeViewModel m_leftSelectedQwspItem;
        private CheckBoxQwspTreeViewModel m_rightSelectedQwspItem;
        private DiffShowType m_showWhatData;
        /// <summary>
        /// Per-side maps from a uint key to an inner uint-to-name map. Opening a new left .qwsp
        /// file clears the left one.
        /// </summary>
        private Dictionary<uint, Dictionary<uint, string>> m_leftQwspIndexNameMap;
        private Dictionary<uint, Dictionary<uint, string>> m_rightQwspIndexNameMap;
        /// <summary>
        /// Pending merge pairs keyed by uint, one dictionary each for the ACDB, device and
        /// device-pair tabs. The closing handler clears them by tab index 1, 2 and 3 respectively.
        /// </summary>
        private Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>> m_indexHashToMerge;
        private Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>> m_devIndexHashToMerge;
        private Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>> m_devPairIndexHashToMerge;
        /// <summary>
        /// The same three tabs' pending merges, grouped one level higher by DiffClick.
        /// </summary>
        private Dictionary<DiffClick, Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>>> m_dataToMerge;
        private Dictionary<DiffClick, Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>>> m_devDataToMerge;
        private Dictionary<DiffClick, Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>>> m_devPairDataToMerge;
        /// <summary>
        /// Starts with the tab index selected at construction.
        /// </summary>
        private List<int> m_tabSequence;
        /// <summary>
        /// Gates the call to CompareACDBFilesDelegate at the end of LoadLeftACDBFile. While it is
        /// false, a load only fills the UI.
        /// </summary>
        private bool m_shouldCompare = true;
        private List<QSMFileTypeInfo> m_leftQwspFiles;
        private List<QSMFileTypeInfo> m_rightQwspFiles;
        /// <summary>
        /// While true, the Closing handler cancels any attempt to close the window.
        /// </summary>
        private bool m_isBackgroundProcessRunning;
        /// <summary>
        /// Colour values held per window. InitializeQwspTreeView sets the .qwsp root's ForeColor
        /// directly to ColorVal.Black.
        /// </summary>
        private ColorVal m_redBrush = ColorVal.Red;
        private ColorVal m_blueBrush = ColorVal.Blue;
        private ColorVal m_GrayBrush = ColorVal.Gray;
        private ColorVal m_blackBrush = ColorVal.Black;
        private object m_saveSender;
        private bool m_isTriggerFromUI = true;
        private const string LOGTAG = "DiffMerge";
        private const string DEV_COMBO_DEFAULT_TEXT = "---Select a device---";
        private const string DEVPAIR_COMBO_DEFAULT_TEXT = "---Select a device pair---";
        /// <summary>
        /// These strings equal control names declared in the window's markup, such as
        /// m_leftTreeView and m_treeViewQwspLeft.
        /// </summary>
        private const string ACDB_LEFT_TREEVIEW_NAME = "m_leftTreeView";
        private const string ACDB_RIGHT_TREEVIEW_NAME = "m_rightTreeView";
        private const string DEV_LEFT_TREEVIEW_NAME = "m_leftDevTreeView";
        private const string DEV_RIGHT_TREEVIEW_NAME = "m_rightDevTreeView";
        private const string DEVPAIR_LEFT_TREEVIEW_NAME = "m_leftDevPairTreeView";
        private const string DEVPAIR_RIGHT_TREEVIEW_NAME = "m_rightDevPairTreeView";
        private const string QWSP_LEFT_TREEVIEW_NAME = "m_treeViewQwspLeft";
        private const string QWSP_RIGHT_TREEVIEW_NAME = "m_treeViewQwspRight";
        /// <summary>
        /// Text for the diff status label. The constructor starts the label at the SHOW ALL value.
        /// </summary>
        private const string DISPLAY_MODE_SHOW_ALL = "SHOW ALL";
        private const string DISPLAY_MODE_SHOW_DIFFERENCES = "SHOW DIFF";
        private const string DISPLAY_MODE_SHOW_NONE = "SHOW NONE";
        private const string ACDB_COMPARISON = "ACDB Comparison";
        private const string DEFAULT_PANEL_TEXT = "Load .acdb/.qwsp files to start comparison.";

        #region Controls
        #endregion

        #region Constructor Related
        /// <summary>
        /// InitializeComponent has to run first, because every later line touches controls it
        /// creates, starting with m_tabControl. The merge, apply, OK and cancel buttons start
        /// disabled. OpenLeftACDBFile later enables OK and cancel after a load attempt.
        /// </summary>
        public DiffMergeV3()
        {
            InitializeComponent();
            this.m_tabSequence = new List<int>();
            this.m_tabSequence.Add(this.m_tabControl.SelectedIndex);
            this.m_leftQwspIndexNameMap = new Dictionary<uint, Dictionary<uint, string>>();
            this.m_rightQwspIndexNameMap = new Dictionary<uint, Dictionary<uint, string>>();
            this.m_indexHashToMerge = new Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>>();
            this.m_devIndexHashToMerge = new Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>>();
            this.m_devPairIndexHashToMerge = new Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>>();
            this.m_dataToMerge = new Dictionary<DiffClick, Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>>>();
            this.m_devDataToMerge = new Dictionary<DiffClick, Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>>>();
            this.m_devPairDataToMerge = new Dictionary<DiffClick, Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>>>();
            // Each combo box is seeded with only its placeholder at index 0, and device entries
            // are appended after it.
            this.InitializeComboBox(this.m_devComboBoxLeft, "---Select a device---");
            this.InitializeComboBox(this.m_devComboBoxRight, "---Select a device---");
            this.InitializeComboBox(this.m_devPairComboBoxLeft, "---Select a device pair---");
            this.InitializeComboBox(this.m_devPairComboBoxRight, "---Select a device pair---");
            base.Closing += new System.ComponentModel.CancelEventHandler(this.DiffMergeV3_Closing);
            this.m_diffStatusLabel.Text = "SHOW ALL";
            this.m_okBtn.IsEnabled = false;
            this.m_cancelBtn.IsEnabled = false;
            this.m_applyBtn.IsEnabled = false;
            this.m_leftToRightMergeBtn.IsEnabled = false;
            this.m_rightToLeftMergeBtn.IsEnabled = false;
            // Paired with Utils.DisposeUtils in the Closing handler, which runs only on the paths
            // where the window is actually allowed to close.
            Utils.InitializeUtils();
        }

        /// <summary>
        /// Chains to the default constructor so controls and collections exist first, then only
        /// records the two paths. Nothing is opened here.
        /// </summary>
        public DiffMergeV3(string leftFile, string rightFile)
            : this()
        {
            this.m_leftQwspFileName = leftFile;
            this.m_rightQwspFileName = rightFile;
        }
        #endregion

        #region Window Closing Event
        /// <summary>
        /// Three outcomes are possible. A running background task blocks the close. Unsaved changes
        /// prompt the user. Otherwise Utils is disposed and the window closes.
        /// </summary>
        private void DiffMergeV3_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.m_isBackgroundProcessRunning)
            {
                MessageBox.Show("Background process in progress, please wait...", "Warning!");
                e.Cancel = true;
            }
            else
            {
                if (this.m_leftFileModified || this.m_rightFileModified)
                {
                    // The prompt lists one line per modified side. For example, with only the
                    // right side modified it reads the header, the right file name, then the
                    // question.
                    string messageBoxText = "The following files are modified:";
                    if (this.m_leftFileModified)
                    {
                        messageBoxText = messageBoxText + "\r\n" + this.m_curLeftLoadedFile.FileName;
                    }
                    if (this.m_rightFileModified)
                    {
                        messageBoxText = messageBoxText + "\r\n" + this.m_curRightLoadedFile.FileName;
                    }
                    messageBoxText = messageBoxText + "\r\n\r\nWould you like to cancel your changes?";
                    MessageBoxResult result1 = MessageBox.Show(messageBoxText, "Warning!", MessageBoxButton.YesNo);
                    // "Yes" means discard. The flags are reset and the close proceeds. "No" sets
                    // e.Cancel and keeps the window and its data open.
                    if (result1 == MessageBoxResult.Yes)
                    {
                        this.m_leftFileModified = false;
                        this.m_rightFileModified = false;
                        // Only the selected tab's merge dictionaries are cleared. With tab 0, the
                        // .qwsp tab, selected, none of them are cleared.
                        if (this.m_tabControl.SelectedIndex == 1)
                        {
                            this.m_indexHashToMerge.Clear();
                            this.m_dataToMerge.Clear();
                        }
                        else if (this.m_tabControl.SelectedIndex == 2)
                        {
                            this.m_devIndexHashToMerge.Clear();
                            this.m_devDataToMerge.Clear();
                        }
                        else if (this.m_tabControl.SelectedIndex == 3)
                        {
                            this.m_devPairIndexHashToMerge.Clear();
                            this.m_devPairDataToMerge.Clear();
                        }
                        Utils.DisposeUtils();
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                else
                {
                    Utils.DisposeUtils();
                }
            }
        }

        #endregion

        #region Initialization Functions
        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the combo box holds just the placeholder, selected,
        /// before this method returns. Callers then append entries after it.
        /// </summary>
        private void InitializeComboBox(ComboBox cBox, string defaultText)
        {
            base.Dispatcher.Invoke(new Action(() =>
            {
                cBox.Items.Clear();
                cBox.Items.Add(defaultText);
                cBox.SelectedIndex = 0;
            }), DispatcherPriority.Background, new object[0]);
        }
        #endregion

        #region Open Files
        /// <summary>
        /// Returns an empty string when the dialog is cancelled, otherwise the chosen path. Each
        /// branch sets the same .qwsp filter, so only .qwsp files are offered whatever the load
        /// state.
        /// </summary>
        private string OpenFileDlg()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            string fileName = "";

            if (m_isLeftQwsp || m_isRightQwsp)
            {
                openFileDialog.Filter = "Calibration files (*.qwsp)|*.qwsp";
            }
            else if (m_leftFileLoaded || m_rightFileLoaded)
            {
                openFileDialog.Filter = "Calibration files (*.qwsp)|*.qwsp";
            }
            else
            {
                openFileDialog.Filter = "Calibration files (*.qwsp)|*.qwsp";
            }

            openFileDialog.Title = "Open a Calibration File";

            if (openFileDialog.ShowDialog() == true)
            {
                fileName = openFileDialog.FileName;
            }
            return fileName;
        }

        /// <summary>
        /// Mouse.OverrideCursor applies to the whole application until DisableWaitCursor sets it
        /// back to null. That is why OpenLeftACDBFile calls DisableWaitCursor on both its failure
        /// return and its normal end.
        /// </summary>
        private void EnableWaitCursor()
        {
            base.Dispatcher.Invoke(new Action(() =>
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }), DispatcherPriority.Background, new object[0]);
        }

        private void DisableWaitCursor()
        {
            base.Dispatcher.Invoke(new Action(() =>
            {
                Mouse.OverrideCursor = null;
            }), DispatcherPriority.Background, new object[0]);
        }

        /// <summary>
        /// Marshals the status text onto the UI thread, so it can be called from a worker thread.
        /// </summary>
        private void SetStatusLabel(string status)
        {
            base.Dispatcher.Invoke(new Action(() =>
            {
                m_statusTxtBlock.Text = status;
            }), DispatcherPriority.Background, new object[0]);
        }

        /// <summary>
        /// Opens a file into the left side. It disables the open, OK and cancel buttons, resets the
        /// left combo boxes if a file was already loaded, and creates a fresh processor. It then
        /// opens the file and branches on the extension to either the .qwsp tree path or the ACDB
        /// device path. It re-enables the buttons at the end.
        /// </summary>
        private void OpenLeftACDBFile(string fileName)
        {
            EnableWaitCursor();

            base.Dispatcher.Invoke(new Action(() =>
            {
                // Blocks a second open or a dialog result while this load is still in progress.
                // Both exit paths below restore these buttons.
                m_leftOpenBtn.IsEnabled = false;
                m_rightOpenBtn.IsEnabled = false;
                m_okBtn.IsEnabled = false;
                m_cancelBtn.IsEnabled = false;
            }), DispatcherPriority.Background, new object[0]);

            if (m_leftFileLoaded)
            {
                m_leftACDBFile = null;
                InitializeComboBox(m_devComboBoxLeft, DEV_COMBO_DEFAULT_TEXT);
                InitializeComboBox(m_devPairComboBoxLeft, DEVPAIR_COMBO_DEFAULT_TEXT);
            }
            m_leftACDBFile = new obviro.mm.avt.QACT.Controller.OfflineController();
            base.Dispatcher.Invoke(new Action(() =>
            {
                m_labelLeftPanel.Text = "Loading ...";
                // Update the TextBox text.
                this.m_leftTextBox.Text = fileName;
                this.m_leftTextBox.Background = System.Windows.Media.Brushes.White;
                this.m_leftTextBox.Foreground = System.Windows.Media.Brushes.Black;
            }), DispatcherPriority.Background, new object[0]);
            // OpenACDBFile receives the processor and the loaded flag by ref, so it can update
            // m_leftACDBFile and m_leftFileLoaded directly.
            RESULT result = OpenACDBFile(fileName, ref m_leftACDBFile, ref m_leftFileLoaded);
            m_leftACDBFile.ImportCodecDefinitions();
            // This result is still treated as success. The user may import a workspace, but
            // declining or cancelling the dialog also continues the load.
            if (result == RESULT.SUCCESS_REQUIRE_WSP_FOR_OPENDSP)
            {
                MessageBoxResult ask = MessageBox.Show("This file contains a unknown Module/Topology IDs. Please import its workspace file. Otherwise Diff/Merge may not work properly.\r\nDo you want to import a workspace file?", "Warning!", MessageBoxButton.YesNo);
                if (ask == MessageBoxResult.Yes)
                {
                    // The file dialog is shown inside Dispatcher.Invoke so it runs on the UI
                    // thread even when this method does not.
                    base.Dispatcher.Invoke(new Action(() =>
                    {
                        OpenFileDialog openFileDialog = new OpenFileDialog();
                        string wspFile = "";

                        openFileDialog.Filter = "Calibration files (*.qwsp)|*.qwsp";

                        openFileDialog.Title = "Open a Calibration File";

                        if (openFileDialog.ShowDialog() == true)
                        {
                            wspFile = openFileDialog.FileName;
                            m_leftACDBFile.ImportWorkspace(wspFile);
                        }
                    }), DispatcherPriority.Background, new object[0]);
                }
                result = RESULT.SUCCESS;
            }
            // Any result other than SUCCESS at this point drops the processor, shows the error
            // text, restores the buttons and cursor, and returns without touching the left trees
            // or combo boxes.
            if (result != RESULT.SUCCESS)
            {
                m_leftACDBFile = null;
                base.Dispatcher.Invoke(new Action(() =>
                {
                    m_labelLeftPanel.Text = "Unable to load files. Please check logs for more information.";
                    m_leftOpenBtn.IsEnabled = true;
                    m_rightOpenBtn.IsEnabled = true;
                    m_okBtn.IsEnabled = true;
                    m_cancelBtn.IsEnabled = true;
                }), DispatcherPriority.Background, new object[0]);
                DisableWaitCursor();
                return;
            }

            // The session file list is needed by both branches: the .qwsp branch builds its tree
            // from it, and the ACDB branch loads its first entry.
            m_leftACDBFile.GetSessionFileList(out m_leftQwspFiles);
            // string.EndsWith(string) is case-sensitive, so a path ending in ".QWSP" takes the
            // ACDB branch instead.
            if (fileName.EndsWith(".qwsp"))
            {
                m_leftQwspIndexNameMap.Clear();
                if (m_leftQwspFiles != null)
                {
                    base.Dispatcher.Invoke(new Action(() =>
                    {
                        m_labelLeftPanel.Text = "Loading .qwsp complete. Load other .qwsp file to start comparison.";
                        m_leftSaveBtn.IsEnabled = true;
                        m_leftQwspTextBox.Text = fileName;
                    }), DispatcherPriority.Background, new object[0]);
                    // The left .qwsp state is recorded before CompareQwspFiles runs, because that
                    // method does nothing until m_isRightQwsp is also true.
                    m_isLeftQwsp = true;
                    m_leftQwspFileName = fileName;
                    CompareQwspFiles();
                }
            }
            else
            {
                LoadLeftACDBFile(m_leftQwspFiles[0]);
            }

            base.Dispatcher.Invoke(new Action(() =>
            {
                // If both qwsp are loaded, disable left and right open buttons
                bool enable = !(m_isLeftQwsp && m_isRightQwsp);

                m_leftOpenBtn.IsEnabled = enable;
                m_rightOpenBtn.IsEnabled = enable;
                m_okBtn.IsEnabled = true;
                m_cancelBtn.IsEnabled = true;
            }), DispatcherPriority.Background, new object[0]);

            DisableWaitCursor();
        }

        /// <summary>
        /// Loads one ACDB file from the left session into the device and device-pair combo boxes,
        /// then records it as the current left file. A reload first resets all three tabs' merge
        /// dictionaries, not only the selected tab's.
        /// </summary>
        private void LoadLeftACDBFile(QSMFileTypeInfo fileInfo)
        {
            // If a file is loaded already, clear UI and data structures
            if (m_leftFileLoaded)
            {
                m_leftFileModified = false;
                InitializeComboBox(m_devComboBoxLeft, DEV_COMBO_DEFAULT_TEXT);
                InitializeComboBox(m_devPairComboBoxLeft, DEVPAIR_COMBO_DEFAULT_TEXT);
                ClearAllControls();
                this.m_indexHashToMerge.Clear();
                this.m_devIndexHashToMerge.Clear();
                this.m_devPairIndexHashToMerge.Clear();
                this.m_dataToMerge.Clear();
                this.m_devDataToMerge.Clear();
                this.m_devPairDataToMerge.Clear();
            }
            base.Dispatcher.Invoke(new Action(() =>
            {
                m_labelLeftPanel.Text = "Loading ...";
                this.m_leftTextBox.Text = fileInfo.FilePath;
                this.m_leftTextBox.Background = System.Windows.Media.Brushes.White;
                this.m_leftTextBox.Foreground = System.Windows.Media.Brushes.Black;
            }), DispatcherPriority.Background, new object[0]);

            List<DeviceProperties> devInfoList;
            // If the processor returns a null list, InitializeDevices returns without adding
            // anything, and the combo box keeps just its placeholder.
            m_leftACDBFile.GetAllDeviceInfo(fileInfo, out devInfoList);
            InitializeDevices(m_devComboBoxLeft, m_leftACDBFile, devInfoList);
            InitializeDevPairs(m_devPairComboBoxLeft, m_leftACDBFile, devInfoList);
            base.Dispatcher.Invoke(new Action(() =>
            {
                m_labelLeftPanel.Text = "Loading .acdb file complete. Load other .acdb file to start comparison.";
                m_leftSaveBtn.IsEnabled = true;
            }), DispatcherPriority.Background, new object[0]);
            // Set before the comparison runs, so the comparison and the closing prompt both see
            // the new file.
            m_curLeftLoadedFile = fileInfo;
            if (m_shouldCompare)
            { 
            CompareACDBFilesDelegate();
            }
        }

        /// <summary>
        /// Case-insensitive ordering by file name. For example, "b.acdb" against "A.acdb" gives a
        /// positive result, so "A.acdb" sorts first.
        /// </summary>
        private static int CompareFileNames(QSMFileTypeInfo x, QSMFileTypeInfo y)
        {
            return String.Compare(x.FileName, y.FileName, true);
        }

        /// <summary>
        /// Builds an off-screen model, without adding it to the TreeView, whose root is labelled
        /// with the .qwsp file name and tagged with its full path. Each child is one session entry,
        /// tagged with its QSMFileTypeInfo. The list is sorted in place, so the caller's list
        /// (m_leftQwspFiles or m_rightQwspFiles) is reordered too.
        /// </summary>
        private void InitializeQwspTreeView(System.Windows.Controls.TreeView treeView, ref CheckBoxQwspTreeViewModel root, string fileName, List<QSMFileTypeInfo> acdbFileInfoList)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            string rootName = fileInfo.Name;


            // Form the root node of the expected tree structure
            root = new CheckBoxQwspTreeViewModel(null, rootName);
            root.Tag = fileName;
            root.ForeColor = ColorVal.Black;

            // Initialize tree view
            base.Dispatcher.Invoke(new Action(() =>
            {
                treeView.Foreground = System.Windows.Media.Brushes.Black;
            }), DispatcherPriority.Background, new object[0]);

            // Sort acdbFileInfoList based on file name
            Comparison<QSMFileTypeInfo> comparison = CompareFileNames;
            acdbFileInfoList.Sort(comparison);

            // For each selected files, initialize its tree for comparison
            foreach (QSMFileTypeInfo selectedFile in acdbFileInfoList)
            {
                // Workspace entries, and entries whose file is not found on disk, get no node.
                if (selectedFile.IsWorkspaceFile) continue;
                string selectedFilePath = selectedFile.FilePath;
                FileInfo fileInfo1 = new FileInfo(selectedFilePath);
                if (fileInfo1.Exists)
                {
                    // Add a subnode for each file in the Qwsp
                    CheckBoxQwspTreeViewModel treeViewItem = new CheckBoxQwspTreeViewModel(root, fileInfo1.Name);
                    treeViewItem.Tag = selectedFile;
                    // DB_DELTA_SOFTWARE_BASE entries appear in the tree but are disabled.
                    if (selectedFile.FileType == FILE_CATEGORY.DB_DELTA_SOFTWARE_BASE)
                        treeViewItem.IsEnabled = false;
                    root.Children.Add(treeViewItem);

                }
            }
        }

        /// <summary>
        /// Runs only when both sides hold .qwsp files. It resets the ACDB text boxes to read-only
        /// and blank, shows the .qwsp tab and selects it, builds both tree models, and finally
        /// attaches their roots to the two TreeViews on the UI thread.
        /// </summary>
        private void CompareQwspFiles()
        {
            // Compare two qwsp files only when both qwsp files are loaded
            if (m_isLeftQwsp && m_isRightQwsp)
            {
                base.Dispatcher.Invoke(new Action(() =>
                {
                    // Update UI Controls
                    m_labelLeftPanel.Text = "Select .acdb file to start comparison.";
                    m_labelRightPanel.Text = "Select .acdb file to start comparison.";
                    this.m_leftTextBox.Text = "";
                    this.m_leftTextBox.IsReadOnly = true;
                    this.m_leftOpenBtn.IsEnabled = false;
                    this.m_leftSaveBtn.IsEnabled = false;
                    this.m_rightTextBox.Text = "";
                    this.m_rightTextBox.IsReadOnly = true;
                    this.m_rightOpenBtn.IsEnabled = false;
                    this.m_rightSaveBtn.IsEnabled = false;
                    this.m_ACDBComparison.Header = ACDB_COMPARISON;

                    this.m_QWSPComparison.Visibility = System.Windows.Visibility.Visible;
                    this.m_leftSaveBtn.Visibility = System.Windows.Visibility.Visible;
                    this.m_rightSaveBtn.Visibility = System.Windows.Visibility.Visible;
                    // Tab 0 is the .qwsp comparison tab, the one whose Visibility is set just
                    // above. In the Closing handler it matches none of the cases that clear merge
                    // state.
                    this.m_tabControl.SelectedIndex = 0;
                }), DispatcherPriority.Background, new object[0]);

                // Both trees are built before the second Invoke, so each root already has all its
                // children when it is added to its TreeView.
                InitializeQwspTreeView(m_treeViewQwspLeft, ref m_leftQwspRoot, m_leftQwspFileName, m_leftQwspFiles);
                InitializeQwspTreeView(m_treeViewQwspRight, ref m_rightQwspRoot, m_rightQwspFileName, m_rightQwspFiles);

                base.Dispatcher.Invoke(new Action(() =>
                {
                    this.m_treeViewQwspLeft.Items.Add(m_leftQwspRoot);
                    this.m_treeViewQwspRight.Items.Add(m_rightQwspRoot);
                }), DispatcherPriority.Background, new object[0]);

            }
        }

        /// <summary>
        /// Adds one combo box entry per device, in list order, after the placeholder. Each entry
        /// pairs the device ID with the name that the processor's GetIndexName returns for the
        /// DEVICE table.
        /// </summary>
        private void InitializeDevices(ComboBox devComboBox, IDiffMergeDataProcessor acdbFile, List<DeviceProperties> lstDevInfo)
        {
            if (lstDevInfo == null)
                return;
            foreach (DeviceProperties dp in lstDevInfo)
            {
                DevComboBoxItem newItem = new DevComboBoxItem();
                string devName = "";
                acdbFile.GetIndexName(com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX.DEVICE, dp.DeviceId, out devName, true);
                newItem.Name = devName;
                newItem.ID = dp.DeviceId;
                // Each entry is added in its own synchronous Invoke, so entries appear in the same
                // order as lstDevInfo.
                base.Dispatcher.Invoke(new Action(() =>
                {
                    devComboBox.Items.Add(newItem);
                }), DispatcherPriority.Background, new object[0]);
            }
        }

        #endregion

    }
}
