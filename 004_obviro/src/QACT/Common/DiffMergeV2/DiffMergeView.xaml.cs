/*
 * Handlers for a window that compares two loaded files side by side in paired left and right tree
 * views, and merges parameter data between them. Selections in device and device-pair combo boxes,
 * or double-clicks on file nodes, start a comparison. Double-clicking a matching leaf node opens a
 * per-parameter comparison tab, and a history of tab indices decides which tab gets focus when one
 * is closed. Pending merges are kept in per-tab dictionaries and tracked by the left/right
 * modified flags. A background save pushes those merges into the files before writing them, and
 * cancelling or switching selection either applies or discards them. m_isTriggerFromUI guards node
 * handlers while trees are cleared in code.
 */
using obviro.mm.avt;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.Controller;
using com.obviro.mm.avt.qact;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MessageBox = System.Windows.MessageBox;
using WinFormsOpenFileDialog = System.Windows.Forms.OpenFileDialog;
using com.obviro.mm.avt.qact.Common;
using IDiffMergeDataProcessor = obviro.mm.avt.QACT.Controller.IDiffMergeDataProcessor;

namespace QACT.Common.DiffMergeV2
{
    public partial class DiffMergeV3 : Window, IDisposable
    {
#region Background Worker Events

        /// <summary>
        /// Runs as a BackgroundWorker DoWork handler, off the UI thread, so every control change is
        /// marshalled through Dispatcher.Invoke. Each Invoke blocks until the UI thread runs it.
        /// Each side is merged and saved only if its modified flag is set. Any exception stops the
        /// remaining work and makes e.Result false.
        /// </summary>
        private void saveFileBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Stays true for the whole run, including the failure path, and is cleared only at the
            // very end.
            m_isBackgroundProcessRunning = true;
            bool bSaveSucceed = true;
            // Locks the buttons while saving so no other save, open or close can start mid-write.
            // Open buttons of a QWSP-sourced side are not touched, so their state is left as it
            // was.
            Dispatcher.Invoke(() =>
                                        {
                                            m_okBtn.IsEnabled = false;
                                            m_cancelBtn.IsEnabled = false;
                                            if (!m_isLeftQwsp)
                                                m_leftOpenBtn.IsEnabled = false;
                                            m_leftSaveBtn.IsEnabled = false;
                                            if (!m_isRightQwsp)
                                                m_rightOpenBtn.IsEnabled = false;
                                            m_rightSaveBtn.IsEnabled = false;
                                        }, DispatcherPriority.Background);

            try
            {
                if (m_leftFileModified)
                {
                    // Pending changes destined for the left file are stored under the ON_RIGHT
                    // key, so they are pushed into the left data before it is written.
                    MergeUpdatedData(DiffClick.ON_RIGHT);
                    EnableWaitCursor();
                    SetStatusLabel("Saving: " + m_curLeftLoadedFile.FileName);
                    Dispatcher.Invoke(() =>
                                                {
                                                    m_leftPanelStatusBorder.Visibility = System.Windows.Visibility.Visible;
                                                    m_labelLeftPanel.Visibility = System.Windows.Visibility.Visible;
                                                    m_labelLeftPanel.Text = "Saving file. Please wait...";
                                                    m_leftTreeView.Visibility = System.Windows.Visibility.Collapsed;
                                                }, DispatcherPriority.Background);
                    // The stopwatch only times SaveFileAs, so the logged duration leaves out the
                    // merge and the UI updates.
                    Stopwatch stopWatch = new Stopwatch();
                    stopWatch.Start();
                    m_leftACDBFile.SaveFileAs(new List<QSMFileTypeInfo>() { m_curLeftLoadedFile });
                    stopWatch.Stop();
                    double timeTaken = stopWatch.Elapsed.TotalSeconds;
                    Logger.Instance.Log(LogMsgTypes.Information, LOGTAG, "Saving " + m_curLeftLoadedFile.FileName + " complete in " + timeTaken.ToString() + " sec");
                    SetStatusLabel("Save complete.");
                    Dispatcher.Invoke(() =>
                                                {
                                                    m_leftPanelStatusBorder.Visibility = System.Windows.Visibility.Collapsed;
                                                    m_labelLeftPanel.Visibility = System.Windows.Visibility.Collapsed;
                                                    m_leftTreeView.Visibility = System.Windows.Visibility.Visible;
                                                }, DispatcherPriority.Background);

                    DisableWaitCursor();
                    // Cleared only after a successful save. If SaveFileAs throws, the flag stays
                    // set and a later cancel or save still sees the file as modified.
                    m_leftFileModified = false;
                }

                if (m_rightFileModified)
                {
                    // Mirror of the left side: changes for the right file are stored under
                    // ON_LEFT.
                    MergeUpdatedData(DiffClick.ON_LEFT);
                    EnableWaitCursor();
                    SetStatusLabel("Saving: " + m_curRightLoadedFile.FileName);
                    Dispatcher.Invoke(() =>
                                                {
                                                    m_rightPanelStatusBorder.Visibility = System.Windows.Visibility.Visible;
                                                    m_labelRightPanel.Visibility = System.Windows.Visibility.Visible;
                                                    m_labelRightPanel.Text = "Saving file. Please wait...";
                                                    m_rightTreeView.Visibility = System.Windows.Visibility.Collapsed;
                                                }, DispatcherPriority.Background);
                    Stopwatch stopWatch = new Stopwatch();
                    stopWatch.Start();
                    m_rightACDBFile.SaveFileAs(new List<QSMFileTypeInfo>() { m_curRightLoadedFile });
                    stopWatch.Stop();
                    double timeTaken = stopWatch.Elapsed.TotalSeconds;
                    Logger.Instance.Log(LogMsgTypes.Information, LOGTAG, "Saving " + m_curRightLoadedFile.FileName + " complete in " + timeTaken.ToString() + " sec");
                    SetStatusLabel("Save complete.");
                    Dispatcher.Invoke(() =>
                                                {
                                                    m_rightPanelStatusBorder.Visibility = System.Windows.Visibility.Collapsed;
                                                    m_labelRightPanel.Visibility = System.Windows.Visibility.Collapsed;
                                                    m_rightTreeView.Visibility = System.Windows.Visibility.Visible;
                                                }, DispatcherPriority.Background);

                    DisableWaitCursor();
                    m_rightFileModified = false;
                }
            }
            catch (Exception ex)
            {
                bSaveSucceed = false;
                SetStatusLabel("Failed to complete Save operation!!");
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Failed to save data.", ex.Message + "\r\n" + ex.StackTrace);
                DisableWaitCursor();
            }

            // Runs after both success and failure, so the buttons are always unlocked again before
            // the worker ends.
            Dispatcher.Invoke(() =>
                                        {
                                            m_okBtn.IsEnabled = true;
                                            m_cancelBtn.IsEnabled = true;
                                            if (!m_isLeftQwsp)
                                                m_leftOpenBtn.IsEnabled = true;
                                            m_leftSaveBtn.IsEnabled = true;
                                            if (!m_isRightQwsp)
                                                m_rightOpenBtn.IsEnabled = true;
                                            m_rightSaveBtn.IsEnabled = true;
                                        }, DispatcherPriority.Background);

            // The Boolean result lets the RunWorkerCompleted handler tell success from failure
            // without looking at exceptions.
            e.Result = bSaveSucceed;
            m_isBackgroundProcessRunning = false;
        }

#endregion

        /// <summary>
        /// Closes the selected comparison tab and keeps m_tabSequence consistent with the new item
        /// indices. Example: sequence [1, 5, 3] while closing tab 3. RemoveAll gives [1, 5]. The
        /// shift makes it [1, 4]. The tab is removed, the last entry is dropped to give [1], and
        /// tab 1 is selected.
        /// </summary>
        private void m_closeBtn_Click(object sender, RoutedEventArgs e)
        {
            // Every occurrence of the closing index is removed before shifting, so the history
            // never refers to the tab being removed.
            m_tabSequence.RemoveAll(item => item == m_tabControl.SelectedIndex);
            // Must run before Items.RemoveAt so it uses the index of the tab being closed. Entries
            // above it move down by one to follow the items that slide left.
            ReinitializeTabSequence(m_tabControl.SelectedIndex);
            m_tabControl.Items.RemoveAt(m_tabControl.SelectedIndex);
            m_tabSequence.RemoveAt(m_tabSequence.Count - 1);
            m_tabControl.SelectedIndex = GetPrevTab();
        }

        /// <summary>
        /// Decrements each stored tab index greater than the removed one. Indices equal to or below
        /// it are left unchanged. Example: removing 2 turns [1, 3, 2, 4] into [1, 2, 2, 3].
        /// </summary>
        private void ReinitializeTabSequence(int removedPageIdx)
        {
            for (int i = 0; i < m_tabSequence.Count; i++)
            {
                if (m_tabSequence[i] > removedPageIdx)
                    --m_tabSequence[i];
            }
        }

        /// <summary>
        /// Walks the history from its newest entry and discards any index that no longer fits
        /// within the tab control's item count. The first valid one is returned.
        /// </summary>
        private int GetPrevTab()
        {
            while (m_tabSequence.Count > 0)
            {
                int index = m_tabSequence[m_tabSequence.Count - 1];
                if (index < m_tabControl.Items.Count)
                {
                    return index;
                }

                m_tabSequence.RemoveAt(m_tabSequence.Count - 1);
            }

            // With no usable history, falls back to tab index 1, the same index the cancel handler
            // treats as the file comparison tab.
            return 1;
        }

        /// <summary>
        /// When either file has unsaved merges, asks before discarding them. If the user answers
        /// No, nothing is reset and the window stays open. When nothing is modified, it goes
        /// straight to the close check.
        /// </summary>
        private void m_cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            if (m_leftFileModified || m_rightFileModified)
            {
                string bldMsg = "The following files are modified:";
                if (m_leftFileModified)
                {
                    bldMsg += ("\r\n" + m_curLeftLoadedFile.FileName);
                }
                if (m_rightFileModified)
                {
                    bldMsg += ("\r\n" + m_curRightLoadedFile.FileName);
                }
                bldMsg += "\r\n\r\nWould you like to cancel your changes?";
                MessageBoxResult res = MessageBox.Show(bldMsg, "Warning!", MessageBoxButton.YesNo);
                if (res == MessageBoxResult.Yes)
                {
                    m_leftFileModified = false;
                    m_rightFileModified = false;

                    Dictionary<DiffClick, Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>>> tempDataToMerge = null;
                    // Only tab indices 1, 2 and 3 have merge dictionaries (file, device, device
                    // pair). On any other tab the pending merges are left alone, but the modified
                    // flags are still cleared.
                    if (m_tabControl.SelectedIndex == 1)
                    {
                        tempDataToMerge = m_dataToMerge;
                    }
                    else if (m_tabControl.SelectedIndex == 2)
                    {
                        tempDataToMerge = m_devDataToMerge;
                    }
                    else if (m_tabControl.SelectedIndex == 3)
                    {
                        tempDataToMerge = m_devPairDataToMerge;
                    }

                    if (null != tempDataToMerge)
                    {
                        foreach (DiffClick cType in tempDataToMerge.Keys)
                        {
                            foreach (uint subsystemID in tempDataToMerge[cType].Keys)
                            {
                                List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>> paramList = tempDataToMerge[cType][subsystemID];

                                foreach (var pair in paramList)
                                {
                                    ParamDataCheckBoxTreeViewModel leftParamModel = pair.Key;
                                    ParamDataCheckBoxTreeViewModel rightParamModel = pair.Value;

                                    // Both nodes of each pending pair go back to red (different)
                                    // with no merge marker. UpdateParentNodeColor then carries
                                    // that state up the tree, so ancestor nodes stop showing a
                                    // merge.
                                    leftParamModel.ForeColor = ColorVal.Red;
                                    leftParamModel.MergeColor = ColorVal.Transparent;
                                    rightParamModel.ForeColor = ColorVal.Red;
                                    rightParamModel.MergeColor = ColorVal.Transparent;

                                    UpdateParentNodeColor(leftParamModel, leftParamModel.ForeColor, leftParamModel.MergeColor);
                                    UpdateParentNodeColor(rightParamModel, rightParamModel.ForeColor, rightParamModel.MergeColor);
                                }
                            }
                        }
                        // Clearing after the loop, not during it, keeps the dictionary stable
                        // while it is being enumerated.
                        tempDataToMerge.Clear();
                    }

                    CancelButtonCloseCheck();
                }
            }
            else
            {
                CancelButtonCloseCheck();
            }
        }

        /// <summary>
        /// Releasing resources here only means resetting the window's controls through
        /// ResetAllControls.
        /// </summary>
        public void Dispose()
        {
            ResetAllControls();
        }

        #region Tree View Scroll Management

        /// <summary>
        /// Keeps the right tree's vertical position equal to the left's. The ScrollViewer is looked
        /// up by its template part name each time, so the lookup gives null until the template is
        /// applied, and then the sync is skipped.
        /// </summary>
        private void m_leftTreeView_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollViewer svRight = m_rightTreeView.Template.FindName("_tv_scrollviewer_", m_rightTreeView) as ScrollViewer;
            // The inequality check breaks the feedback loop. Scrolling the right tree raises its
            // own ScrollChanged, which finds the left already at that offset and does nothing.
            if (svRight != null && svRight.VerticalOffset != e.VerticalOffset)
            {
                svRight.ScrollToVerticalOffset(e.VerticalOffset);
            }

            // Marking the routed event handled stops it bubbling to outer scroll handlers.
            e.Handled = true;
        }

        /// <summary>
        /// Mirror of the left handler: pushes the right tree's vertical offset onto the left tree.
        /// </summary>
        private void m_rightTreeView_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollViewer svLeft = m_leftTreeView.Template.FindName("_tv_scrollviewer_", m_leftTreeView) as ScrollViewer;
            if (svLeft != null && svLeft.VerticalOffset != e.VerticalOffset)
            {
                svLeft.ScrollToVerticalOffset(e.VerticalOffset);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Same two-way offset sync, applied to the pair of QWSP file trees.
        /// </summary>
        private void m_leftQwspTreeView_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollViewer svRight = m_treeViewQwspRight.Template.FindName("_tv_scrollviewer_", m_treeViewQwspRight) as ScrollViewer;
            if (svRight != null && svRight.VerticalOffset != e.VerticalOffset)
            {
                svRight.ScrollToVerticalOffset(e.VerticalOffset);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Reverse direction of the QWSP tree sync.
        /// </summary>
        private void m_rightQwspTreeView_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollViewer svLeft = m_treeViewQwspLeft.Template.FindName("_tv_scrollviewer_", m_treeViewQwspLeft) as ScrollViewer;
            if (svLeft != null && svLeft.VerticalOffset != e.VerticalOffset)
            {
                svLeft.ScrollToVerticalOffset(e.VerticalOffset);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Same two-way offset sync, applied to the device-to-device tab's trees.
        /// </summary>
        private void m_leftDevTreeView_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollViewer svRight = m_rightDevTreeView.Template.FindName("_tv_scrollviewer_", m_rightDevTreeView) as ScrollViewer;
            if (svRight != null && svRight.VerticalOffset != e.VerticalOffset)
            {
                svRight.ScrollToVerticalOffset(e.VerticalOffset);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Reverse direction of the device tree sync.
        /// </summary>
        private void m_rightDevTreeView_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollViewer svLeft = m_leftDevTreeView.Template.FindName("_tv_scrollviewer_", m_leftDevTreeView) as ScrollViewer;
            if (svLeft != null && svLeft.VerticalOffset != e.VerticalOffset)
            {
                svLeft.ScrollToVerticalOffset(e.VerticalOffset);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Same two-way offset sync, applied to the device-pair tab's trees.
        /// </summary>
        private void m_leftDevPairTreeView_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollViewer svRight = m_rightDevPairTreeView.Template.FindName("_tv_scrollviewer_", m_rightDevPairTreeView) as ScrollViewer;
            if (svRight != null && svRight.VerticalOffset != e.VerticalOffset)
            {
                svRight.ScrollToVerticalOffset(e.VerticalOffset);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Reverse direction of the device-pair tree sync.
        /// </summary>
        private void m_rightDevPairTreeView_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollViewer svLeft = m_leftDevPairTreeView.Template.FindName("_tv_scrollviewer_", m_leftDevPairTreeView) as ScrollViewer;
            if (svLeft != null && svLeft.VerticalOffset != e.VerticalOffset)
            {
                svLeft.ScrollToVerticalOffset(e.VerticalOffset);
            }

            e.Handled = true;
        }

        #endregion

        #region Combo box selection changed events

        /// <summary>
        /// SSR combo box selection changed event handler (Device to Device Tab)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_devComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A new device selection would replace the current comparison, so any pending device
            // merges must be applied or dropped first. The prompt lists the modified files.
            if (m_devDataToMerge != null && m_devDataToMerge.Count > 0)
            {
                string bldMsg = "The following files are modified:";
                if (m_leftFileModified)
                {
                    bldMsg += ("\r\n" + m_curLeftLoadedFile.FileName);
                }
                if (m_rightFileModified)
                {
                    bldMsg += ("\r\n" + m_curRightLoadedFile.FileName);
                }
                bldMsg += "\r\n\r\nWould you like to save your changes?";
                MessageBoxResult res = MessageBox.Show(bldMsg, "Warning!", MessageBoxButton.YesNoCancel);
                // Yes applies the merge for one side only. The left modified flag picks ON_RIGHT,
                // otherwise ON_LEFT, matching how the save worker maps sides.
                if (res == MessageBoxResult.Yes)
                {
                    if (m_leftFileModified)
                    {
                        MergeUpdatedData(DiffClick.ON_RIGHT);
                    }
                    else
                    {
                        MergeUpdatedData(DiffClick.ON_LEFT);
                    }
                }
                else if (res == MessageBoxResult.No)
                {
                    m_devDataToMerge.Clear();
                }
                else 
                {
                    // Cancel puts the previous selection back. The handler is detached during the
                    // reset so restoring the item does not re-enter this method and prompt again.
                    ComboBox cb = sender as ComboBox;
                    if (sender != null)
                    {
                        cb.SelectionChanged -= new SelectionChangedEventHandler(m_devComboBox_SelectionChanged);
                        if (e.RemovedItems.Count > 0)
                        {
                            cb.SelectedItem = e.RemovedItems[0];
                        }
                        cb.SelectionChanged += new SelectionChangedEventHandler(m_devComboBox_SelectionChanged);
                    }
                    // Returning here keeps the existing comparison on screen.
                    return;
                }
            }

            // A comparison runs only once both combo boxes hold a real item, not the placeholder
            // text. Changing just one side leaves the trees unchanged.
            if (m_devComboBoxLeft.SelectedItem != null && m_devComboBoxRight.SelectedItem != null
                && m_devComboBoxLeft.SelectedItem.ToString() != DEV_COMBO_DEFAULT_TEXT
                && m_devComboBoxRight.SelectedItem.ToString() != DEV_COMBO_DEFAULT_TEXT)
            {
                DevComboBoxItem left = (DevComboBoxItem)(this.m_devComboBoxLeft.SelectedItem);
                DevComboBoxItem right = (DevComboBoxItem)(this.m_devComboBoxRight.SelectedItem);
                // Both combo boxes stay disabled for the duration of the CompareDevices call.
                m_devComboBoxLeft.IsEnabled = false;
                m_devComboBoxRight.IsEnabled = false;
                CompareDevices(left, right);
                m_devComboBoxLeft.IsEnabled = true;
                m_devComboBoxRight.IsEnabled = true;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Device pair selection changed event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_devPairComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Same apply-or-discard prompt as the device handler, guarding the device-pair merges.
            if (m_devPairDataToMerge != null && m_devPairDataToMerge.Count > 0)
            {
                string bldMsg = "The following files are modified:";
                if (m_leftFileModified)
                {
                    bldMsg += ("\r\n" + m_curLeftLoadedFile.FileName);
                }
                if (m_rightFileModified)
                {
                    bldMsg += ("\r\n" + m_curRightLoadedFile.FileName);
                }
                bldMsg += "\r\n\r\nWould you like to save your changes?";
                MessageBoxResult res = MessageBox.Show(bldMsg, "Warning!", MessageBoxButton.YesNoCancel);
                if (res == MessageBoxResult.Yes)
                {
                    if (m_leftFileModified)
                    {
                        MergeUpdatedData(DiffClick.ON_RIGHT);
                    }
                    else
                    {
                        MergeUpdatedData(DiffClick.ON_LEFT);
                    }
                }
                else if (res == MessageBoxResult.No)
                {
                    m_devPairDataToMerge.Clear();
                }
                else
                {
                    // Cancel restores the previous pair with the handler detached, so the reset
                    // does not raise the prompt again.
                    ComboBox cb = sender as ComboBox;
                    if (sender != null)
                    {
                        cb.SelectionChanged -= new SelectionChangedEventHandler(m_devPairComboBox_SelectionChanged);
                        if (e.RemovedItems.Count > 0)
                        {
                            cb.SelectedItem = e.RemovedItems[0];
                        }
                        cb.SelectionChanged += new SelectionChangedEventHandler(m_devPairComboBox_SelectionChanged);
                    }
                    return;
                }
            }

            // Compares only when both pair combo boxes hold something other than the placeholder
            // text.
            if (m_devPairComboBoxLeft.SelectedItem != null && m_devPairComboBoxRight.SelectedItem != null
                && m_devPairComboBoxLeft.SelectedItem.ToString() != DEVPAIR_COMBO_DEFAULT_TEXT
                && m_devPairComboBoxRight.SelectedItem.ToString() != DEVPAIR_COMBO_DEFAULT_TEXT)
            {
                DevPairComboBoxItem left = (DevPairComboBoxItem)(this.m_devPairComboBoxLeft.SelectedItem);
                DevPairComboBoxItem right = (DevPairComboBoxItem)(this.m_devPairComboBoxRight.SelectedItem);
                m_devPairComboBoxLeft.IsEnabled = false;
                m_devPairComboBoxRight.IsEnabled = false;
                CompareDevicePairs(left, right);
                m_devPairComboBoxLeft.IsEnabled = true;
                m_devPairComboBoxRight.IsEnabled = true;
            }

            e.Handled = true;
        }

        #endregion

        #region QWSP related events

        /// <summary>
        /// Item node double click handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Reacts only to a selected node whose tag is exactly QSMFileTypeInfo.
            // GetType().Equals does not match derived types.
            TreeViewItem item = (TreeViewItem)sender;

            CheckBoxQwspTreeViewModel file = (item.DataContext as CheckBoxQwspTreeViewModel);
            if (null != file)
            {
                if (file.Tag != null && file.Tag.GetType().Equals(typeof(QSMFileTypeInfo)) && item.IsSelected)
                {
                    TreeView treeView = FindParent<TreeView>(item);
                    // m_isTriggerFromUI is false while both QWSP roots are cleared, so handlers
                    // that check it, such as the interface node double-click, ignore events raised
                    // by the clearing.
                    m_isTriggerFromUI = false;
                    m_leftQwspRoot.Clear();
                    m_rightQwspRoot.Clear();
                    m_isTriggerFromUI = true;
                    // The clicked file is checked in its tree first, and then the selected ACDB
                    // files are compared.
                    CheckAcdbFiles(item, treeView, true);
                    CompareSelectedACDBFiles();
                }
            }

            e.Handled = true;
        }

        #endregion

        #region Tree node selection events

        /// <summary>
        ///  Get column, parameter ids and value pair byte array from the acdb file
        /// </summary>
        /// <param name="acdbFile"></param>
        /// <param name="loadedFile"></param>
        /// <param name="tblID"></param>
        /// <param name="primeIds"></param>
        /// <param name="secIds"></param>
        /// <param name="mid"></param>
        /// <param name="paramID"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        private bool GetParamIdData(IDiffMergeDataProcessor acdbFile, QSMFileTypeInfo loadedFile, uint tblID,
                                    PrimaryIndices primeIds, SecondaryIndices secIds,
                                    out uint mid, out uint paramID, out byte[] payload)
        {
            // Outputs start at null or zero, so a caller sees defined values when any step fails.
            // Values fetched before a failing step are still left in their outputs.
            payload = null;
            mid = 0;
            paramID = 0;
            QACTRESULT resRet;
            // Entries in ADSP_CAL are read without a module index. Their module id is set to
            // UInt32.MaxValue instead of being looked up.
            if (tblID != (uint)AcdbTables.ADSP_CAL)
            {
                resRet = acdbFile.GetIndexValue(tblID, primeIds, secIds, TABLE_INDEX.MODULE, out mid);
                if (resRet.Result != RESULT.SUCCESS)
                {
                    return false;
                }
            }
            else
            {
                mid = UInt32.MaxValue;
            }

            // Lookups run in order (module, parameter, payload) and return false at the first
            // result that is not SUCCESS.
            resRet = acdbFile.GetIndexValue(tblID, primeIds, secIds, TABLE_INDEX.PARAM, out paramID);
            if (resRet.Result != RESULT.SUCCESS)
            {
                return false;
            }

            resRet = acdbFile.GetData(tblID, primeIds, secIds, out payload);
            if (resRet.Result != RESULT.SUCCESS)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Get tble ID, parm ID and payload array from the acdb files.
        /// </summary>
        /// <param name="acdbFile"></param>
        /// <param name="loadedFile"></param>
        /// <param name="tblID"></param>
        /// <param name="primeIds"></param>
        /// <param name="secIds"></param>
        /// <param name="mid"></param>
        /// <param name="paramID"></param>
        /// <param name="paramDefinition"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        private bool GetParamIdData(IDiffMergeDataProcessor acdbFile, QSMFileTypeInfo loadedFile, uint tblID,
                                    PrimaryIndices primeIds, SecondaryIndices secIds,
                                    out uint mid, out uint paramID, out IParamDefinition paramDefinition, out byte[] payload)
        {
            // Builds on the basic lookup and also resolves the parameter's definition. It returns
            // true only when the module definition is found and holds an entry whose ParamId
            // equals the fetched parameter id.
            if (GetParamIdData(acdbFile, loadedFile, tblID, primeIds, secIds, out mid, out paramID, out payload))
            {
                DSP_TYPE dspType = default(DSP_TYPE);
                // The file category picks which DSP's module definitions to search. COHO files use
                // COHO, SOC combined files use ADSP, and every other category uses CDSP.
                if (loadedFile.FileType == FILE_CATEGORY.ACDB_COHO_FILE)
                {
                    dspType = DSP_TYPE.COHO;
                }
                else if (loadedFile.FileType == FILE_CATEGORY.ACDB_SOC_COMBINED)
                {
                    dspType = DSP_TYPE.ADSP;
                }
                else
                {
                    dspType = DSP_TYPE.CDSP;
                }


                IModuleDefinition def;
                // If the first lookup fails and the type was not already CDSP, the lookup is
                // retried against CDSP. For example, a COHO file whose module is not found under
                // COHO is searched again under CDSP.
                if (acdbFile.GetModuleDefinition(dspType, mid, out def).Result != RESULT.SUCCESS &&
                    dspType != DSP_TYPE.CDSP)
                {
                    acdbFile.GetModuleDefinition(DSP_TYPE.CDSP, mid, out def);
                }

                if (def != null)
                {
                    // The out parameter is copied to a local because C# does not allow a lambda to
                    // capture an out parameter.
                    uint interfaceId = paramID;
                    paramDefinition = def.ParamDefinitions.FirstOrDefault(item => item.ParamId == interfaceId);
                    if (paramDefinition == null)
                    {
                        return false;
                    }
                }
                else
                {
                    paramDefinition = null;
                    return false;
                }

                return true;
            }

            paramDefinition = null;
            return false;
        }

        /// <summary>
        /// Double click event handler for Data tree view items
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnInterfaceNodeMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Opens a comparison tab for a selected leaf parameter node. m_isTriggerFromUI must be
            // true, so double-clicks raised while trees are rebuilt in code are ignored.
            if (m_isTriggerFromUI && sender is TreeViewItem)
            {
                TreeViewItem item = (TreeViewItem)sender;
                if (item.IsSelected)
                {
                    if (!item.HasHeader)
                        return;

                    CheckBoxTreeViewModel par = (CheckBoxTreeViewModel)item.Header;

                    // Only leaf nodes carry parameter data, so nodes with children are skipped.
                    if (par.Children.Count != 0)
                        return;

                    // The root's name tells which tree, left or right, the node came from. That
                    // decides which tree holds the matching node and which side was clicked.
                    RootCheckBoxTreeViewModel parRoot = CheckBoxTreeViewModel.GetRootParent(par);
                    CheckBoxTreeViewModel otherSideRoot = GetOtherTreeRootBasedOnName(parRoot.Name);

                    DiffClick clickSide = GetClickSideBasedOnName(parRoot.Name);

                    CheckBoxTreeViewModel matchingNode = FindAnotherTreeNode(par, otherSideRoot); ;

                    // Don't allow single side selections
                    if (par.ForeColor == ColorVal.Blue || par.ForeColor == ColorVal.Gray)
                    {
                        return;
                    }

                    // Both the clicked node and its counterpart must be parameter data nodes,
                    // since their secondary indices are read below. A missing counterpart fails
                    // this check too.
                    if (!(par is ParamDataCheckBoxTreeViewModel) || !(matchingNode is ParamDataCheckBoxTreeViewModel))
                        return;

                    string hdrText = par.DisplayText;

                    SecondaryIndices leftSecIds, rightSecIds;
                    uint leftTblID = 0, rightTblID = 0;
                    PrimaryIndices leftPrimeIds = null, rightPrimeIds = null;

                    bool bFetchLeftData = false, bFetchRightData = false;
                    // Table id, primary and secondary indices are read from each side's own node,
                    // so the left and right lookups below always use the right tree's values.
                    // Whichever side was clicked, the result is the same left/right layout.
                    if (clickSide == DiffClick.ON_LEFT)
                    {
                        leftTblID = par.GetTblNodeVal();
                        leftPrimeIds = par.GetPrimeNodeVal();
                        leftSecIds = ((ParamDataCheckBoxTreeViewModel)par).SecIndices;

                        rightTblID = matchingNode.GetTblNodeVal();
                        rightPrimeIds = matchingNode.GetPrimeNodeVal();
                        rightSecIds = ((ParamDataCheckBoxTreeViewModel)matchingNode).SecIndices;

                        // A green merge color marks a node that has been set to take the other
                        // side's data. Its payload is replaced below so the view shows the value
                        // it would have after merging.
                        if (par.MergeColor == ColorVal.Green)
                        {
                            bFetchLeftData = true;
                        }

                        if (matchingNode.MergeColor == ColorVal.Green)
                        {
                            bFetchRightData = true;
                        }
                    }
                    else
                    {
                        rightTblID = par.GetTblNodeVal();
                        rightPrimeIds = par.GetPrimeNodeVal();
                        rightSecIds = ((ParamDataCheckBoxTreeViewModel)par).SecIndices;

                        leftTblID = matchingNode.GetTblNodeVal();
                        leftPrimeIds = matchingNode.GetPrimeNodeVal();
                        leftSecIds = ((ParamDataCheckBoxTreeViewModel)matchingNode).SecIndices;
                        if (par.MergeColor == ColorVal.Green)
                        {
                            bFetchRightData = true;
                        }

                        if (matchingNode.MergeColor == ColorVal.Green)
                        {
                            bFetchLeftData = true;
                        }
                    }

                    if (leftPrimeIds == null || rightPrimeIds == null)
                    {
                        return;
                    }

                    // If a tab for this exact left/right index pair already exists, no new tab is
                    // added.
                    bool bexists = FindDataCompareViews(leftPrimeIds, leftSecIds, rightPrimeIds, rightSecIds);
                    if (!bexists)
                    {
                        // The tag keeps the indices of both nodes so FindDataCompareViews can
                        // later find this tab.
                        dataTabTagInfo tagInfo = new dataTabTagInfo();
                        tagInfo.LeftNodePrimeIds = leftPrimeIds;
                        tagInfo.LeftNodeParamGuid = leftSecIds;
                        tagInfo.RightNodePrimeIds = rightPrimeIds;
                        tagInfo.RightNodeParamGuid = rightSecIds;

                        uint leftMid, rightMid, leftParamID, rightParamID;
                        byte[] leftPayload = null;
                        byte[] rightPayload = null;
                        IParamDefinition leftParamDef, rightParamDef;
                        // The overload with parameter definitions is tried first. If either side
                        // has no resolvable definition, the else branch retries without them and
                        // fetches both payloads again.
                        if (GetParamIdData(m_leftACDBFile, m_curLeftLoadedFile, leftTblID, leftPrimeIds, leftSecIds, out leftMid, out leftParamID, out leftParamDef, out leftPayload)
                                && GetParamIdData(m_rightACDBFile, m_curRightLoadedFile, rightTblID, rightPrimeIds, rightSecIds, out rightMid, out rightParamID, out rightParamDef, out rightPayload))
                        {
                            // The swaps run in order. Example: if both sides are green, left first
                            // takes the right payload, and right then takes that same value, so
                            // both show the original right data.
                            if (bFetchLeftData)
                            {
                                leftPayload = rightPayload;
                            }
                            if (bFetchRightData)
                            {
                                rightPayload = leftPayload;
                            }

                            Control view;
                            // The view is built by the left file's processor even though it holds
                            // both sides' data.
                            QACTRESULT qRet = m_leftACDBFile.GetComparisionView(leftMid, leftParamID, leftPayload, leftParamDef, rightPayload, rightParamDef, out view);
                            if (qRet.Result == RESULT.SUCCESS)
                            {
                                TabItem newTab = new TabItem();
                                newTab.Content = view;
                                newTab.Header = hdrText;
                                newTab.Tag = tagInfo;

                                // The new tab is selected before its index is recorded, so
                                // SelectedIndex gives the new tab's position for the close-tab
                                // history.
                                m_tabControl.Items.Add(newTab);
                                m_tabControl.SelectedItem = newTab;
                                m_tabSequence.Add(m_tabControl.SelectedIndex);
                            }
                        }
                        else if (GetParamIdData(m_leftACDBFile, m_curLeftLoadedFile, leftTblID, leftPrimeIds, leftSecIds, out leftMid, out leftParamID, out leftPayload)
                                && GetParamIdData(m_rightACDBFile, m_curRightLoadedFile, rightTblID, rightPrimeIds, rightSecIds, out rightMid, out rightParamID, out rightPayload))
                        {
                            if (bFetchLeftData)
                            {
                                leftPayload = rightPayload;
                            }
                            if (bFetchRightData)
                            {
                                rightPayload = leftPayload;
                            }

                            Control view;
                            // Fallback view built from the raw payloads without parameter
                            // definitions. It is used only when the definition-based lookup failed
                            // on either side.
                            QACTRESULT qRet = m_leftACDBFile.GetComparisionView(leftMid, leftParamID, leftPayload, rightPayload, out view);
                            if (qRet.Result == RESULT.SUCCESS)
                            {
                                TabItem newTab = new TabItem();
                                newTab.Content = view;
                                newTab.Header = hdrText;
                                newTab.Tag = tagInfo;

                                m_tabControl.Items.Add(newTab);
                                m_tabControl.SelectedItem = newTab;
                                m_tabSequence.Add(m_tabControl.SelectedIndex);
                            }
                        }
                    }
                }
            }

            // Marked handled even when no tab was opened, so the double-click does not bubble to
            // parent tree items and run this handler again.
            e.Handled = true;
        }

        #endregion

    }
}
