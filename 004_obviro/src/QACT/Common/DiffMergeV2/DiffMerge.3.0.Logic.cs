/*
 * Opens a calibration file on the right-hand side of the diff/merge window, fills its device and
 * device-pair combo boxes, and drives the comparisons that build paired left/right tree views.
 * Opening goes through OpenRightACDBFile, which calls OpenACDBFile and then either compares two
 * .qwsp workspaces or hands the first session file to LoadRightACDBFile. LoadRightACDBFile resets
 * merge state, fills the combo boxes and starts CompareACDBFilesDelegate when m_shouldCompare is
 * set. The whole-file, single-device and device-pair comparisons share one pattern:
 * CompareAndGeneratePrimaryIndicesTrees builds the root nodes, the roots are added to the tree
 * views, and CompareAllSecondaryIndices fills in the next level. Every change to a control goes
 * through Dispatcher.Invoke at Background priority, so the caller waits until the UI thread has
 * applied it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.Diagnostics.Logging;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using com.obviro.mm.avt.qact.Common;
using IDiffMergeDataProcessor = obviro.mm.avt.QACT.Controller.IDiffMergeDataProcessor;

namespace QACT.Common.DiffMergeV2
{
    /// <summary>
    /// Interaction logic for DiffMergeV3.xaml
    /// </summary>
    public partial class DiffMergeV3  : Window
    {
        /// <summary>
        /// Adds one combo box item for each TX/RX pairing found in lstDevInfo. For example, a
        /// device with ID 5 that reports paired RX IDs [7, 9] produces two items, 5→7 and 5→9.
        /// Devices whose paired-ID list is null add nothing, and a null lstDevInfo leaves the combo
        /// box as it was.
        /// </summary>
        private void InitializeDevPairs(ComboBox devPairComboBox,
                                        IDiffMergeDataProcessor acdbFile,
                                        List<DeviceProperties> lstDevInfo)
        {
            if (lstDevInfo == null)
            {
                return;
            }

            foreach (DeviceProperties deviceProperties in lstDevInfo)
            {
                List<uint> rxDevIDs = deviceProperties.GetPairedRxDeviceIds();

                //ACDB File does not support Device Pairs
                if (rxDevIDs == null)
                {
                    continue;
                }

                // The TX side of every item in this loop is the outer device, so its name lookup
                // is repeated once for each RX ID.
                foreach (uint rxDevId in rxDevIDs)
                {
                    DevPairComboBoxItem item = new DevPairComboBoxItem();

                    item.TX_Id = deviceProperties.DeviceId;
                    item.RX_Id = rxDevId;

                    string txDevName = "";
                    // The TX name always comes from the file's index-name lookup with
                    // TABLE_INDEX.UNKNOWN, not from DeviceProperties.
                    acdbFile.GetIndexName(
                        TABLE_INDEX.UNKNOWN,
                        deviceProperties.DeviceId,
                        out txDevName,
                        true);
                    item.TX_Name = txDevName;

                    // The RX name comes from the RX device's own properties when that device is in
                    // the same list. When it is not, it falls back to the same index-name lookup
                    // used for the TX name.
                    DeviceProperties rxDeviceProperties = lstDevInfo.Find(x => (x.DeviceId == rxDevId));

                    if (rxDeviceProperties != null)
                    {
                        item.RX_Name = rxDeviceProperties.GetDeviceName();
                    }
                    else
                    {
                        string rxDevName = "";
                        acdbFile.GetIndexName(
                            TABLE_INDEX.UNKNOWN,
                            rxDevId,
                            out rxDevName,
                            true);
                        item.RX_Name = rxDevName;
                    }

                    // The item is built off the UI thread. Only the Items.Add call is marshalled
                    // to the UI thread, and each pair is added in a separate synchronous call.
                    this.Dispatcher.Invoke(new Action(() =>
                        {
                            devPairComboBox.Items.Add(item);
                        }), DispatcherPriority.Background);
                }
            }
        }

        /// <summary>
        /// Empties the whole-file, device and device-pair trees and the data tabs. The .qwsp
        /// comparison trees are left alone; ResetAllControls clears those separately.
        /// </summary>
        private void ClearAllControls()
        {
            ClearACDBTreeViews();
            ClearDevCompareTreeViews();
            ClearDevPairCompareTreeViews();
            ClearDataViews();
        }

        private void ClearDataViews()
        {
            List<TabItem> tabItemsToRemove = new List<TabItem>();
            foreach (TabItem tabItem in m_tabControl.Items)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                }
                ), DispatcherPriority.Background);
            }

            foreach (TabItem item in tabItemsToRemove)
            {
                this.Dispatcher.Invoke(new Action(() =>
                    {m_tabControl.Items.Remove(item);}), 
                    DispatcherPriority.Background);
            }
        }
        /// <summary>
        /// The three Clear*TreeViews methods that follow share this shape: a status message, wait
        /// cursor on, both sides cleaned, then status and cursor reset. Only the pair of views and
        /// root models differs.
        /// </summary>
        private void ClearACDBTreeViews()
        {
            SetStatusLabel("Clearing trees...");
            EnableWaitCursor();
            CleanTreeView(m_leftTreeView, m_leftRoot);
            CleanTreeView(m_rightTreeView, m_rightRoot);
            SetStatusLabel("");
            DisableWaitCursor();
        }

        private void ClearDevCompareTreeViews()
        {
            SetStatusLabel("Clearing trees...");
            EnableWaitCursor();
            CleanTreeView(m_leftDevTreeView, m_leftDevRoot);
            CleanTreeView(m_rightDevTreeView, m_rightDevRoot);
            SetStatusLabel("");
            DisableWaitCursor();
        }

        private void ClearDevPairCompareTreeViews()
        {
            SetStatusLabel("Clearing trees...");
            EnableWaitCursor();
            CleanTreeView(m_leftDevPairTreeView, m_leftDevPairRoot);
            CleanTreeView(m_rightDevPairTreeView, m_rightDevPairRoot);
            SetStatusLabel("");
            DisableWaitCursor();
        }

        /// <summary>
        /// Uses CleanQwspTreeView rather than CleanTreeView because the workspace comparison trees
        /// are separate views with their own roots.
        /// </summary>
        private void ClearQwspCompareTreeViews()
        {
            SetStatusLabel("Clearing trees...");
            EnableWaitCursor();
            CleanQwspTreeView(m_treeViewQwspLeft, m_leftQwspRoot);
            CleanQwspTreeView(m_treeViewQwspRight, m_rightQwspRoot);
            SetStatusLabel("");
            DisableWaitCursor();
        }

        /// <summary>
        /// Replaces whatever is loaded on the right side with fileName. The open, OK and cancel
        /// buttons stay disabled until loading ends, on the success path and on the failure path
        /// alike.
        /// </summary>
        private void OpenRightACDBFile(string fileName)
        {
            EnableWaitCursor();
            this.Dispatcher.Invoke(new Action(() => 
            {
                m_leftOpenBtn.IsEnabled = false;
                m_rightOpenBtn.IsEnabled = false;
                m_okBtn.IsEnabled = false;
                m_cancelBtn.IsEnabled = false;
            }), DispatcherPriority.Background);

            // A file already loaded on the right is dropped first, and its device and device-pair
            // combo boxes go back to their default text.
            if (m_rightFileLoaded == true)
            {
                m_rightACDBFile = null;
                InitializeComboBox(m_devComboBoxRight, DEV_COMBO_DEFAULT_TEXT);
                InitializeComboBox(m_devPairComboBoxRight, DEVPAIR_COMBO_DEFAULT_TEXT);
            }

            // A fresh controller is created on every open, so no parsed state carries over from
            // the last right-hand file.
            m_rightACDBFile = new OfflineController();
            
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_labelRightPanel.Text = "Loading ...";
                m_rightTextBox.Text = fileName;
                m_rightTextBox.Background = Brushes.White;
                m_rightTextBox.Foreground = Brushes.Black;
            }), DispatcherPriority.Background);

            // m_rightFileLoaded is passed by ref, so OpenACDBFile can set it even when the
            // returned result is later treated as a failure.
            RESULT result = OpenACDBFile(fileName, ref m_rightACDBFile, ref m_rightFileLoaded);

            m_rightACDBFile.ImportCodecDefinitions();

            // This result means the file opened but uses module or topology IDs it cannot resolve.
            // The user may import a .qwsp workspace to supply them. Whether or not one is
            // imported, the result is then turned into SUCCESS so loading carries on.
            if (result == RESULT.SUCCESS_REQUIRE_WSP_FOR_OPENDSP)
            {
                MessageBoxResult res =
                MessageBox.Show("This file contains a unknown Module/Topology IDs. Please import its workspace file. Otherwise Diff/Merge may not work properly.\r\nDo you want to import a workspace file?",
                "Warning!",
                MessageBoxButton.YesNo);
                if(res == MessageBoxResult.Yes)
                {
                    // The file dialog runs inside the dispatcher call so it opens on the UI
                    // thread. The workspace is imported only when the dialog returns true.
                    this.Dispatcher.Invoke(new Action(() =>
                        {
                            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                            string fileName_local = "";

                            // Set filter for file extension and default file extension
                            dlg.Filter = "Calibration files (*.qwsp)|*.qwsp";
                            dlg.Title = "Open a Calibration File";

                            // Display OpenFileDialog by calling ShowDialog method
                            Nullable<bool> result_local = dlg.ShowDialog();

                            // Get the selected file name and display in a TextBox
                            if (result_local == true)
                            {
                                // Open selected file
                                fileName_local = dlg.FileName;
                                m_rightACDBFile.ImportWorkspace(fileName_local);
                            }
                        }), DispatcherPriority.Background);
                }

                result = RESULT.SUCCESS;
            }

            // Any result other than SUCCESS discards the new controller and re-enables all four
            // buttons, because the final enable step further down is never reached on this path.
            if (result != RESULT.SUCCESS)
            {
                m_rightACDBFile = null;
                this.Dispatcher.Invoke(new Action(() =>
                {
                    m_labelRightPanel.Text = "Unable to load files. Please check logs for more information.";
                    m_leftOpenBtn.IsEnabled = true;
                    m_rightOpenBtn.IsEnabled = true;
                    m_okBtn.IsEnabled = true;
                    m_cancelBtn.IsEnabled = true;
                }), DispatcherPriority.Background);

                DisableWaitCursor();
                return;
            }

            // The session file list yields the files that make up the opened session. For a plain
            // ACDB file, only its first entry is loaded.
            m_rightACDBFile.GetSessionFileList(out m_rightQwspFiles);

            // The check is case-sensitive, so only a lower-case ".qwsp" suffix takes the workspace
            // path. In that mode the file is recorded as the right workspace, and CompareQwspFiles
            // runs once the session list is non-null.
            if (fileName.EndsWith(".qwsp"))
            {
                m_rightQwspIndexNameMap.Clear();
                if (m_rightQwspFiles != null)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        m_labelRightPanel.Text = "Loading .qwsp complete. Load other .qwsp file to start comparison.";
                        m_rightSaveBtn.IsEnabled = true; 
                        m_rightQwspTextBox.Text = fileName;
                    }), DispatcherPriority.Background);
                    m_isRightQwsp = true;
                    m_rightQwspFileName = fileName;
                    CompareQwspFiles();
                }
            }
            else
            {
                // Non-workspace files go straight into the ACDB comparison path through the first
                // session entry.
                LoadRightACDBFile(m_rightQwspFiles[0]);
            }

            this.Dispatcher.Invoke(new Action(() =>
            {
                // The open buttons stay disabled only while both sides hold .qwsp workspaces. In
                // every other case they are re-enabled. ResetAllControls clears both flags and
                // turns them back on.
                bool isOpenBtnsEnabled = !((m_isLeftQwsp == true) && (m_isRightQwsp == true));
                m_leftOpenBtn.IsEnabled = isOpenBtnsEnabled;
                m_rightOpenBtn.IsEnabled = isOpenBtnsEnabled;
                m_okBtn.IsEnabled = true;
                m_cancelBtn.IsEnabled = true;
            }), DispatcherPriority.Background);

            DisableWaitCursor();
        }

        /// <summary>
        /// Loads one session file's device data into the right side. Any earlier right-hand load is
        /// wiped first, including all pending merge selections, because they refer to the old
        /// file's trees.
        /// </summary>
        private void LoadRightACDBFile(QSMFileTypeInfo fileInfo)
        {
            if (m_rightFileLoaded == true)
            {
                m_rightFileModified = false;
                InitializeComboBox(m_devComboBoxRight, DEV_COMBO_DEFAULT_TEXT);
                InitializeComboBox(m_devPairComboBoxRight, DEVPAIR_COMBO_DEFAULT_TEXT);
                ClearAllControls();
                m_indexHashToMerge.Clear();
                m_devIndexHashToMerge.Clear();
                m_devPairDataToMerge.Clear();

                // modules
                m_dataToMerge.Clear();

                // devices
                m_devDataToMerge.Clear();

                // device pair
                m_devPairDataToMerge.Clear();
            }

            this.Dispatcher.Invoke(new Action(() =>
            {
                m_labelRightPanel.Text = "Loading ...";
                m_rightTextBox.Text = fileInfo.FilePath;
                m_rightTextBox.Background = Brushes.White;
                m_rightTextBox.Foreground = Brushes.Black;
            }), DispatcherPriority.Background);

            List<DeviceProperties> lstDevInfo;
            // lstDevInfo may come back null. Both Initialize calls that follow then leave their
            // combo boxes at the default text.
            m_rightACDBFile.GetAllDeviceInfo(fileInfo, out lstDevInfo);

            InitializeDevices(m_devComboBoxRight, m_rightACDBFile, lstDevInfo);
            InitializeDevPairs(m_devPairComboBoxRight, m_rightACDBFile, lstDevInfo);

            this.Dispatcher.Invoke(new Action(() =>
            {
                m_labelRightPanel.Text = "Loading .acdb file complete. Load other acdb file to start comparison.";
                m_rightSaveBtn.IsEnabled = true; 
            }), DispatcherPriority.Background);

            // m_curRightLoadedFile records which session file the right-hand trees and combo boxes
            // now describe.
            m_curRightLoadedFile = fileInfo;

            // An ACDB comparison starts here only when m_shouldCompare is set.
            // CompareACDBFilesDelegate itself does nothing until both sides are loaded.
            if (m_shouldCompare == true)
            {
                CompareACDBFilesDelegate();
            }
        }

        /// <summary>
        /// Opens fileName into acdb, times the load, shows the elapsed seconds in the status bar
        /// and logs them. The value returned is the controller's own result code, or FAILURE for an
        /// empty name or a thrown exception.
        /// </summary>
        private RESULT OpenACDBFile(string fileName, ref IDiffMergeDataProcessor acdb, ref bool fileLoaded)
        {
            // An empty name fails at once, without touching the controller, the cursor or the
            // status label.
            if (fileName == "")
            {
                return RESULT.FAILURE;
            }

            QACTRESULT result = new QACTRESULT();

            try
            {
                EnableWaitCursor();
                System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
                stopWatch.Start();
                SetStatusLabel("Loading " + fileName + "...");
                result = acdb.OpenFile(fileName);
                // fileLoaded is set for four result codes, including FILE_NOT_FOUND_ERROR and
                // FILE_PARSE_ERROR. For any other code it keeps the value it had on entry.
                if (result.Result == RESULT.SUCCESS
                    || result.Result == RESULT.SUCCESS_REQUIRE_WSP_FOR_OPENDSP
                    || result.Result == RESULT.FILE_NOT_FOUND_ERROR
                    || result.Result == RESULT.FILE_PARSE_ERROR)
                {
                    fileLoaded = true;
                }
                stopWatch.Stop();

                TimeSpan ts = stopWatch.Elapsed;
                // Seconds are rounded to two places, so an elapsed time of 1.23456 s is shown as
                // "1.23 sec".
                double sec = Math.Round(ts.TotalSeconds, 2);
                SetStatusLabel("Loading complete in " + sec.ToString() + " sec");
                Logger.Instance.Log(LogMsgTypes.Information, LOGTAG, "Loading " + fileName + " complete in " + sec.ToString() + " sec");
            }
            catch (Exception e)
            {
                // On an exception the wait cursor is turned off here, because the return below
                // skips the DisableWaitCursor call that follows the try block.
                DisableWaitCursor();
                MessageBox.Show(e.Message);
                return RESULT.FAILURE;
            }

            DisableWaitCursor();

            return result.Result;
        }

        /// <summary>
        /// Returns the window to its initial state. Both controllers are released, both loaded
        /// flags are cleared, and the combo boxes, labels, progress bar and tab order are reset.
        /// </summary>
        private void ResetAllControls()
        {
            ClearAllControls();
            m_leftACDBFile = null;
            m_rightACDBFile = null;
            m_leftFileLoaded = false;
            m_rightFileLoaded = false;
            m_tabSequence.Clear();

            InitializeComboBox(m_devComboBoxLeft, DEV_COMBO_DEFAULT_TEXT);
            InitializeComboBox(m_devPairComboBoxLeft, DEVPAIR_COMBO_DEFAULT_TEXT);
            InitializeComboBox(m_devComboBoxRight, DEV_COMBO_DEFAULT_TEXT);
            InitializeComboBox(m_devPairComboBoxRight, DEVPAIR_COMBO_DEFAULT_TEXT);

            this.Dispatcher.Invoke(new Action(() =>
                {
                    m_leftSaveBtn.IsEnabled = false;
                    m_rightSaveBtn.IsEnabled = false;
                    m_leftTextBox.Text = "";
                    m_rightTextBox.Text = "";
                    m_leftTreeView.Visibility = Visibility.Hidden;
                    m_leftPanelStatusBorder.Visibility = Visibility.Visible;
                    m_rightTreeView.Visibility = Visibility.Hidden;
                    m_rightPanelStatusBorder.Visibility = Visibility.Visible;
                    m_labelLeftPanel.Visibility = Visibility.Visible;
                    m_labelRightPanel.Visibility = Visibility.Visible;
                    m_labelLeftPanel.Text = DEFAULT_PANEL_TEXT;
                    m_labelRightPanel.Text = DEFAULT_PANEL_TEXT;
                    m_toolStripProgressBar.Visibility = Visibility.Hidden;
                    // The .qwsp comparison view is torn down only when both sides were workspaces,
                    // which also lifts the button lock set at the end of OpenRightACDBFile.
                    if ((m_isLeftQwsp == true) && (m_isRightQwsp == true))
                    {
                        ClearQwspCompareTreeViews();
                        m_leftOpenBtn.IsEnabled = true;
                        m_rightOpenBtn.IsEnabled = true;
                        m_isLeftQwsp = false;
                        m_isRightQwsp = false;
                        m_QWSPComparison.Visibility = Visibility.Hidden;
                    }
                    // Index 1 selects the second tab of m_tabControl.
                    m_tabControl.SelectedIndex = 1;
                }), DispatcherPriority.Background);
            SetStatusLabel("");
            SetMinMaxForProgressBar(0, 0);
            UpdateProgressBar(0);
        }

        /// <summary>
        /// Compares the two loaded files end to end. It builds both primary-index trees, attaches
        /// their roots to the views, then compares secondary indices under each table node. The
        /// method does nothing unless both m_leftFileLoaded and m_rightFileLoaded are true.
        /// </summary>
        private void CompareACDBFilesDelegate()
        {
            if (m_leftFileLoaded == true && m_rightFileLoaded == true)
            {
                this.Dispatcher.Invoke(new Action(() => { m_ACDBComparison.Header = ACDB_COMPARISON; }), DispatcherPriority.Background);
                EnableWaitCursor();
                try
                {
                    System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
                    this.Dispatcher.Invoke(new Action(() =>
                                                        {
                                                            m_labelLeftPanel.Text = "Comparison in progress. Please wait...";
                                                            m_labelRightPanel.Text = "Comparison in progress. Please wait...";
                                                            m_toolStripProgressBar.Visibility = Visibility.Visible;
                                                        }), DispatcherPriority.Background);
                   
                    stopWatch.Start();
                    // DiffCompareType.ALL with null section filters compares every primary index
                    // in both files, unlike the device and device-pair comparisons, which pass
                    // one-device or two-device filters.
                    CompareAndGeneratePrimaryIndicesTrees(DiffCompareType.ALL,
                                                          m_leftTreeView,
                                                          ref m_leftRoot,
                                                          m_rightTreeView,
                                                          ref m_rightRoot,
                                                          null, null);
                    
                    this.Dispatcher.Invoke(new Action(() =>
                                                        {
                                                            m_leftTreeView.Items.Add(m_leftRoot);
                                                            m_rightTreeView.Items.Add(m_rightRoot);
                                                            m_toolStripProgressBar.Visibility = Visibility.Hidden;
                                                        }), DispatcherPriority.Background);
                    // The roots are shown before the secondary comparison runs, so the table nodes
                    // can display their loading text while it proceeds.
                    CompareAllSecondaryIndices(m_leftRoot, m_rightRoot);
                    
                    this.Dispatcher.Invoke(new Action(() =>
                                                        {
                                                            m_okBtn.IsEnabled = true;
                                                            m_cancelBtn.IsEnabled = true;
                                                        }), DispatcherPriority.Background);
                    
                    stopWatch.Stop();
                    
                    SetStatusLabel("Comparison complete in " + Math.Round(stopWatch.Elapsed.TotalSeconds, 2).ToString() + " sec");
                    Logger.Instance.Log(LogMsgTypes.Information, LOGTAG, "Comparison complete in " + Math.Round(stopWatch.Elapsed.TotalSeconds, 2).ToString() + " sec");
                }
                catch (OutOfMemoryException)
                {
                    // Running out of memory lowers the display mode one step and retries. ALL
                    // becomes DIFFERENCES if the user agrees, DIFFERENCES becomes NONE without
                    // asking, and a failure in NONE resets everything. For example, an
                    // out-of-memory error in ALL followed by Yes clears the trees, sets
                    // DIFFERENCES and calls this method again.
                    MessageBoxResult result = MessageBoxResult.None;
                    if (m_showWhatData == DiffShowType.ALL)
                    {
                        result = MessageBox.Show("Ran out of memory while trying to show all calibration data. Would you like to compare data which are different? \r\n\r\n Tip: You can use Device and Device pair comparison to compare individual devices and device pairs.", "Warning!", MessageBoxButton.YesNo);

                    }
                    else if (m_showWhatData == DiffShowType.DIFFERENCES)
                    {
                        result = MessageBoxResult.Yes;
                    }

                    // Declining in ALL mode leaves result as No and goes to ResetAllControls,
                    // which closes both files.
                    if (result == MessageBoxResult.Yes)
                    {
                        ClearACDBTreeViews();

                        //to try to clear some memory
                        GC.Collect();

                        SetMinMaxForProgressBar(0, 0);
                        UpdateProgressBar(0);

                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            m_toolStripProgressBar.Visibility = Visibility.Hidden;
                        }), DispatcherPriority.Background);

                        // In NONE mode, or any other display mode, the else branch resets
                        // everything and returns, which ends the chain of retries.
                        if (m_showWhatData == DiffShowType.ALL)
                        {
                            m_showWhatData = DiffShowType.DIFFERENCES;
                            this.Dispatcher.Invoke(new Action(() => { m_diffStatusLabel.Text = DISPLAY_MODE_SHOW_DIFFERENCES; }), DispatcherPriority.Background);
                        }
                        else if (m_showWhatData == DiffShowType.DIFFERENCES)
                        {
                            this.Dispatcher.Invoke(new Action(() => { m_diffStatusLabel.Text = DISPLAY_MODE_SHOW_NONE; }), DispatcherPriority.Background);
                            m_showWhatData = DiffShowType.NONE;

                        }
                        else
                        {
                            // do not try to show anything, just clear all controls (trees, tables, etc)
                            ResetAllControls();
                            return;
                        }

                        // The retry is a recursive call. Each level runs with a smaller display
                        // mode until the comparison fits in memory or the window is reset.
                        CompareACDBFilesDelegate();
                    }
                    else
                    {
                        // close all trees and files
                        ResetAllControls();
                    }
                }
                catch (Exception e)
                {
                    // Any other exception is shown to the user and then the window is closed.
                    MessageBox.Show(e.Message);
                    CloseWindow();
                }
                DisableWaitCursor();
             
            }
        }

        /// <summary>
        /// Compares secondary indices under every table node of leftRootNode against the matching
        /// node found under rightRootNode. Children of the left root that are not
        /// TableCheckBoxTreeViewModel are skipped.
        /// </summary>
        private void CompareAllSecondaryIndices(RootCheckBoxTreeViewModel leftRootNode,
                                                RootCheckBoxTreeViewModel rightRootNode)
        {
            foreach (CheckBoxTreeViewModel leftNode in leftRootNode.Children)
            {

                if (!(leftNode is TableCheckBoxTreeViewModel))
                {
                    continue;
                }

                // The counterpart is looked up in the right tree, and both nodes are flagged as
                // loading so the UI shows progress on each side.
                CheckBoxTreeViewModel rightNode = FindAnotherTreeNode(leftNode, rightRootNode);

                leftNode.IsLoading = true;
                rightNode.IsLoading = true;

                int i = 1;
                string loadingText;

                foreach (var leftNode2 in leftNode.Children)
                {
                    // The counter starts at 1, so a table with 10 children shows "(Comparing
                    // 1/10)" up to "(Comparing 10/10)" on both sides.
                    loadingText = String.Format("(Comparing {0}/{1})", i, leftNode.Children.Count);
                    leftNode.LoadingText = loadingText;
                    rightNode.LoadingText = loadingText;

                    CheckBoxTreeViewModel rightNode2 = FindAnotherTreeNode(leftNode2, rightRootNode);

                    // Only pairs where both sides are primary-index nodes are compared. A child
                    // with no primary-index counterpart still advances the counter.
                    if (leftNode2 is PrimaryIndicesCheckBoxTreeViewModel
                        && rightNode2 is PrimaryIndicesCheckBoxTreeViewModel)
                    {
                        PrimaryIndicesCheckBoxTreeViewModel leftNodeAPS = ((PrimaryIndicesCheckBoxTreeViewModel)leftNode2);
                        PrimaryIndicesCheckBoxTreeViewModel rightNodeAPS = ((PrimaryIndicesCheckBoxTreeViewModel)rightNode2);
                        CompareSecondaryIndicesTrees(ref leftNodeAPS, ref rightNodeAPS);
                    }

                    i++;
                }

                leftNode.IsLoading = false;
                rightNode.IsLoading = false;
            }
        }

        /// <summary>
        /// Compares one selected device from each file. Each side's filter holds just that device's
        /// ID, and the results go into the device comparison trees instead of the whole-file trees.
        /// </summary>
        private void CompareDevices(DevComboBoxItem leftItem, DevComboBoxItem rightItem)
        {
            List<uint> xDevices = new List<uint>() { leftItem.ID };
            PrimaryIndices xSect = new PrimaryIndices(xDevices.ToArray());

            List<uint> yDevices = new List<uint>() { rightItem.ID };
            PrimaryIndices ySect = new PrimaryIndices(yDevices.ToArray());

            ClearDevCompareTreeViews();
            EnableWaitCursor();

            try
            {
                // IGNORE_DEVICE is used with one-device filters, so devices with different IDs on
                // the two sides can still be matched against each other.
                CompareAndGeneratePrimaryIndicesTrees(DiffCompareType.IGNORE_DEVICE, m_leftDevTreeView, ref m_leftDevRoot, m_rightDevTreeView, ref m_rightDevRoot, xSect, ySect);

                this.Dispatcher.Invoke(new Action(() =>
                                                    {
                                                        m_leftDevTreeView.Items.Add(m_leftDevRoot);
                                                        m_rightDevTreeView.Items.Add(m_rightDevRoot);
                                                        m_toolStripProgressBar.Visibility = Visibility.Hidden;
                                                    }), DispatcherPriority.Background);

                CompareAllSecondaryIndices(m_leftDevRoot, m_rightDevRoot);
            }
            catch (Exception e)
            {
                // A failure here only shows a message. Unlike the whole-file comparison, it
                // neither closes the window nor retries.
                MessageBox.Show(e.Message);
            }

            DisableWaitCursor();
        }

        /// <summary>
        /// Compares one device pair from each file in the device-pair trees. Both filters are built
        /// as TX ID then RX ID, so the two pairs are matched in the same order.
        /// </summary>
        private void CompareDevicePairs(DevPairComboBoxItem leftItem, DevPairComboBoxItem rightItem)
        {
            List<uint> xDevices = new List<uint>() { leftItem.TX_Id, leftItem.RX_Id };
            PrimaryIndices xSect = new PrimaryIndices(xDevices.ToArray());

            List<uint> yDevices = new List<uint>() { rightItem.TX_Id, rightItem.RX_Id };
            PrimaryIndices ySect = new PrimaryIndices(yDevices.ToArray());

            ClearDevPairCompareTreeViews();
            EnableWaitCursor();

            try
            {
                // IGNORE_DEVICE_PAIR plays the same role for pairs that IGNORE_DEVICE plays in
                // CompareDevices. Roots are attached before the secondary comparison, just as
                // there.
                CompareAndGeneratePrimaryIndicesTrees(DiffCompareType.IGNORE_DEVICE_PAIR, m_leftDevPairTreeView, ref m_leftDevPairRoot, m_rightDevPairTreeView, ref m_rightDevPairRoot, xSect, ySect);

                this.Dispatcher.Invoke(new Action(() =>
                                                    {
                                                        m_leftDevPairTreeView.Items.Add(m_leftDevPairRoot);
                                                        m_rightDevPairTreeView.Items.Add(m_rightDevPairRoot);
                                                        m_toolStripProgressBar.Visibility = Visibility.Hidden;
                                                    }), DispatcherPriority.Background);

                CompareAllSecondaryIndices(m_leftDevPairRoot, m_rightDevPairRoot);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

            DisableWaitCursor();
        }
    }
}
