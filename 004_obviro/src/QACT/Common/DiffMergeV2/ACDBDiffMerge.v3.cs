/*
 * Implements the merge side of a two-pane tree view that compares two ACDB files, covering how
 * check marks and colours move up each tree, queuing and applying merges, loading files and
 * closing the window. Each tab (1, 2 and 3) has a current selection of node pairs keyed by table
 * index (the m_*IndexHashToMerge fields) and a queue of pending merges keyed by direction (the
 * m_*DataToMerge fields). A merge button moves the current selection into that tab's queue,
 * recolours the nodes and marks the receiving file modified. MergeUpdatedData later writes the
 * queued pairs through MergeIndicesData, and OK or Apply asks before saving on a background
 * worker. File loading and saving also run on BackgroundWorker threads, and
 * m_isBackgroundProcessRunning is set while a load is in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using obviro.mm.avt.QACT.Controller;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.ComponentModel;
using com.obviro.mm.avt.qact.Common;
using IDiffMergeDataProcessor = obviro.mm.avt.QACT.Controller.IDiffMergeDataProcessor;

namespace QACT.Common.DiffMergeV2
{
    /// <summary>
    /// Interaction logic for ACDBDiffMerge.xaml
    /// </summary>
    /// 
    public partial class DiffMergeV3 : Window
    {
        #region Node Line Color and Checkbox State Update
        /// <summary>
        /// Carries a child's check state up toward the root. Checking a node checks every unchecked
        /// ancestor, stopping at the first one that is already checked. Unchecking (false or null)
        /// clears a checked parent only when none of its children is still checked, and then
        /// repeats the test one level up. Example: parent P has children A (checked) and B
        /// (unchecked). When A is unchecked, no child of P is checked, so P is unchecked and P's
        /// own parent is tested. The sibling scan includes treeNode itself, so callers set the
        /// node's own IsChecked before calling.
        /// </summary>
        private void UpdateParentNodeCheckState(com.obviro.mm.avt.qact.Common.CheckBoxTreeViewModel treeNode, bool? checkState)
        {
            if (treeNode.Parent == null)
                return;

            // A null checkState takes the else branch below, so it is treated like unchecking.
            if (checkState == true)
            {
                if (treeNode.Parent.IsChecked != true)
                {
                    treeNode.Parent.IsChecked = checkState;
                    this.UpdateFontStyle(treeNode.Parent);
                    this.UpdateParentNodeCheckState(treeNode.Parent, checkState);
                    return;
                }
            }
            else if (treeNode.Parent.IsChecked == true)
            {
                // Despite its name, this stays true only while no child of the parent is checked.
                bool? isChecked = true;

                foreach (CheckBoxTreeViewModel sibling in treeNode.Parent.Children)
                {
                    if (sibling.IsChecked == true)
                    {
                        isChecked = false;
                        break;
                    }
                }

                if (isChecked == true)
                {
                    treeNode.Parent.IsChecked = checkState;
                    this.UpdateFontStyle(treeNode.Parent);
                    this.UpdateParentNodeCheckState(treeNode.Parent, checkState);
                }
            }
        }
        /// <summary>
        /// Only red and purple nodes can be checked; every other colour returns false.
        /// </summary>
        private bool isNodeCheckable(ColorVal color)
        {
            if (color == ColorVal.Red ||
                color == ColorVal.Purple)
                return true;
            return false;
        }
        /// <summary>
        /// Resets both nodes of each merged pair once their pairs have been queued, and recolours
        /// their ancestors. The pairs are the ones the merge buttons take from the current
        /// selection. m_isTriggerFromUI is false for the whole loop so that the check changes made
        /// here count as coming from code. It is set back to true only when the loop finishes.
        /// </summary>
        private void ClearTreeNodesAfterMerge(com.obviro.mm.avt.qact.QACTSessionManagerNS.DiffClick clickSide, Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>> indexHashToMerge)
        {
            m_isTriggerFromUI = false;
            foreach (uint index in indexHashToMerge.Keys)
            {
                foreach (KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel> pair in indexHashToMerge[index])
                {
                    ParamDataCheckBoxTreeViewModel leftTVM = pair.Key;
                    ParamDataCheckBoxTreeViewModel rightTVM = pair.Value;
                    //Update font color and checkbox state
                    leftTVM.ForeColor = ColorVal.Black;
                    // Flips the check mark, so a node checked for the merge ends up unchecked. A
                    // null (indeterminate) state stays null.
                    leftTVM.IsChecked = leftTVM.IsChecked == null ? null : !(bool)leftTVM.IsChecked;
                    this.UpdateFontStyle(leftTVM);
                    this.UpdateParentNodeCheckState(leftTVM, leftTVM.IsChecked);

                    rightTVM.ForeColor = ColorVal.Black;
                    rightTVM.IsChecked = rightTVM.IsChecked == null ? null : !(bool)rightTVM.IsChecked;
                    this.UpdateFontStyle(rightTVM);
                    this.UpdateParentNodeCheckState(rightTVM, rightTVM.IsChecked);

                    // Only the side that receives the data is marked green. A left click copies
                    // left to right, so the right node is green; a right click marks the left
                    // node.
                    if (clickSide == com.obviro.mm.avt.qact.QACTSessionManagerNS.DiffClick.ON_LEFT)
                    {
                        rightTVM.MergeColor = ColorVal.Green;
                        this.UpdateParentNodeColor(leftTVM, leftTVM.ForeColor, leftTVM.MergeColor);
                        this.UpdateParentNodeColor(rightTVM, rightTVM.ForeColor, rightTVM.MergeColor);
                    }
                    else if (clickSide == com.obviro.mm.avt.qact.QACTSessionManagerNS.DiffClick.ON_RIGHT)
                    {
                        leftTVM.MergeColor = ColorVal.Green;
                        this.UpdateParentNodeColor(leftTVM, leftTVM.ForeColor, leftTVM.MergeColor);
                        this.UpdateParentNodeColor(rightTVM, rightTVM.ForeColor, rightTVM.MergeColor);
                    }
                }
            }
            m_isTriggerFromUI = true;
        }
        /// <summary>
        /// Recomputes the colour of each ancestor from the distinct ForeColor values of the node
        /// and its siblings, then walks up to the root. Every ancestor on the path also takes
        /// mergeColor, so one green merge colours the whole chain up to the root. The colour
        /// parameter is not read; the parent's colour always comes from its children.
        /// </summary>
        private void UpdateParentNodeColor(com.obviro.mm.avt.qact.Common.CheckBoxTreeViewModel treeNode, ColorVal color, ColorVal mergeColor)
        {
            if (treeNode.Parent == null)
                return;

            List<ColorVal> uniqueColorList = new List<ColorVal>();
            foreach (CheckBoxTreeViewModel child in treeNode.Parent.Children)
            {
                if (!uniqueColorList.Contains(child.ForeColor))
                    uniqueColorList.Add(child.ForeColor);
            }
            treeNode.Parent.MergeColor = mergeColor;
            treeNode.Parent.ForeColor = this.GetNodeColor(uniqueColorList);
            this.UpdateParentNodeColor(treeNode.Parent, treeNode.Parent.ForeColor, mergeColor);

        }
        /// <summary>
        /// Reduces the colours found among a set of siblings to one colour for their parent. The
        /// checks run in order. Any purple, or red with blue, gives purple. Red with gray gives
        /// purple, and red alone or with black gives red. Any blue gives blue. Black or gray alone
        /// keeps that colour, but mixed with anything else it gives blue. An empty list gives
        /// black. Examples: {Red, Black} gives Red, and {Black, Gray} gives Blue.
        /// </summary>
        private ColorVal GetNodeColor(List<ColorVal> uniqueColorList)
        {
            if (uniqueColorList.Contains(ColorVal.Purple) || (uniqueColorList.Contains(ColorVal.Red) && uniqueColorList.Contains(ColorVal.Blue)))
                return ColorVal.Purple;
            if (uniqueColorList.Contains(ColorVal.Red))
            {
                if (uniqueColorList.Contains(ColorVal.Blue) || uniqueColorList.Contains(ColorVal.Gray))
                    return ColorVal.Purple;
                else
                    return ColorVal.Red;
            }
            if (uniqueColorList.Contains(ColorVal.Blue))
                return ColorVal.Blue;
            if (uniqueColorList.Contains(ColorVal.Black))
            {
                if (uniqueColorList.Count == 1)
                    return ColorVal.Black;
                return ColorVal.Blue;
            }
            if (uniqueColorList.Contains(ColorVal.Gray))
            {
                if (uniqueColorList.Count == 1)
                    return ColorVal.Gray;
                return ColorVal.Blue;
            }

            return ColorVal.Black;
        }

        #endregion

        #region Common
        /// <summary>
        /// Writes the pending merges for one direction on the active tab, then drops them from that
        /// tab's queue so they are not applied twice. Tab 1 uses m_dataToMerge, tab 2
        /// m_devDataToMerge and tab 3 m_devPairDataToMerge.
        /// </summary>
        private void MergeUpdatedData(DiffClick clickSideToMerge)
        {
            this.EnableWaitCursor();

            Dictionary<DiffClick, Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>>> dataToMerge = null;
            // The selected tab is a UI property, so it is read through Dispatcher.Invoke. Invoke
            // is synchronous, so dataToMerge is already set when the next step runs, even when
            // this method runs off the UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (this.m_tabControl.SelectedIndex == 1)
                    dataToMerge = m_dataToMerge;
                else if (this.m_tabControl.SelectedIndex == 2)
                    dataToMerge = m_devDataToMerge;
                else if (this.m_tabControl.SelectedIndex == 3)
                    dataToMerge = m_devPairDataToMerge;
            }), System.Windows.Threading.DispatcherPriority.Background);

            if (dataToMerge.ContainsKey(clickSideToMerge)){
                MergeData(clickSideToMerge, dataToMerge[clickSideToMerge]);
                dataToMerge.Remove(clickSideToMerge);
            }
            this.DisableWaitCursor();
        }
        /// <summary>
        /// For each table index, merges every queued pair between the two open files. The same
        /// table index is used on both files. Only the primary and secondary indices of the two
        /// nodes tell the source entry from the target entry.
        /// </summary>
        private void MergeData(DiffClick clickSide, Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>> indexHashToMerge)
        {
            bool mergeError;
            foreach (uint index in indexHashToMerge.Keys)
            {
                // The error flag is reset per table, so a table with at least one failed pair
                // shows one message box after all its pairs are tried.
                mergeError = false;
                foreach (KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel> pair in indexHashToMerge[index])
                {
                    SecondaryIndices leftSecIndices = pair.Key.SecIndices;
                    SecondaryIndices rightSecIndices = pair.Value.SecIndices;
                    PrimaryIndices leftPrimIndices = pair.Key.GetPrimeNodeVal();
                    PrimaryIndices rightPrimIndices = pair.Value.GetPrimeNodeVal();
                    if (clickSide == DiffClick.ON_LEFT)
                    {
                        // A left click merges from the left file into the right one. The left
                        // file's indices are passed first, as the source, and the right file with
                        // its indices follows as the target.
                        QACTRESULT mergeResult = m_leftACDBFile.MergeIndicesData(index, leftPrimIndices, leftSecIndices, m_rightACDBFile, index, rightPrimIndices, rightSecIndices);
                        if (mergeResult.Result != RESULT.SUCCESS)
                        {
                            mergeError = true;
                            string sError = string.Format("Unable to merge data for table: {0} from Indices: {1} {2}, to Indices {3}, {4} \r\n Error: {5}", index, leftPrimIndices, leftSecIndices, rightPrimIndices, rightSecIndices, mergeResult.Message);
                            // A failure is logged at Information level and the loop goes on to the
                            // next pair.
                            obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Information, LOGTAG, sError);
                        }
                        // The receiving node turns green even when the merge returned an error.
                        pair.Value.MergeColor = ColorVal.Green;
                        // change the parent nodes color to green since the node
                        this.UpdateParentNodeColor(pair.Value, pair.Value.ForeColor, pair.Value.MergeColor);
                    }
                    else if (clickSide == DiffClick.ON_RIGHT)
                    {
                        // Mirror of the left case: the right file's indices are the source and the
                        // left file is the target.
                        QACTRESULT mergeResult = m_rightACDBFile.MergeIndicesData(index, rightPrimIndices, rightSecIndices, m_leftACDBFile, index, leftPrimIndices, leftSecIndices);
                        if (mergeResult.Result != RESULT.SUCCESS)
                        {
                            mergeError = true;
                            string sError = string.Format("Unable to merge data for table: {0} from Indices: {1} {2}, to Indices {3}, {4} \r\n Error:{5}", index, rightPrimIndices, rightSecIndices, leftPrimIndices, leftSecIndices, mergeResult.Message);
                            obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Information, LOGTAG, sError);
                        }
                        pair.Key.MergeColor = ColorVal.Green;
                        // change the parent nodes color to green since the node
                        this.UpdateParentNodeColor(pair.Key, pair.Key.ForeColor, pair.Key.MergeColor);
                    }

                }
                if (mergeError == true)
                    MessageBox.Show("Unable to merge for an instance!", "Error!");
            }
        }
        /// <summary>
        /// Opens both configured files on a background thread so the window stays responsive while
        /// they load.
        /// </summary>
        private void Initialize()
        {
            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
            bgWorker.RunWorkerAsync();
        }
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The flag stays true from the start of the left load to the end of the right one. The
            // left file is always opened before the right.
            m_isBackgroundProcessRunning = true;
            OpenLeftACDBFile(this.m_leftQwspFileName);
            OpenRightACDBFile(this.m_rightQwspFileName);
            m_isBackgroundProcessRunning = false;
        }

        #region Event Handlers
        /// <summary>
        /// Event handler for window loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Files are loaded on start only when both names were supplied; otherwise the user
            // opens each side with its button.
            if (m_leftQwspFileName != null && m_rightQwspFileName != null)
                this.Initialize();
        }
        /// <summary>
        /// Handles the left open button clicking event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_leftOpenBtn_Click(object sender, RoutedEventArgs e)
        {
            // An empty path from the dialog ends the handler without loading anything.
            string file = this.OpenFileDlg();
            if (file == "")
                return;

            // The path goes to the worker in an object array, which leftBgWorker_DoWork unpacks as
            // its first element.
            object[] arguments = new object[] { file };
            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.DoWork += new DoWorkEventHandler(leftBgWorker_DoWork);
            bgWorker.RunWorkerAsync(arguments);

        }
        /// <summary>
        /// Runs on the worker thread: loads the chosen file into the left pane, with
        /// m_isBackgroundProcessRunning set for the whole load.
        /// </summary>
        private void leftBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            m_isBackgroundProcessRunning = true;
            object[] arguments = e.Argument as object[];
            string file = (string)arguments[0];
            this.OpenLeftACDBFile(file);
            m_isBackgroundProcessRunning = false;
        }

        /// <summary>
        /// Mirror of the left open button, loading the chosen file into the right pane.
        /// </summary>
        private void m_rightOpenBtn_Click(object sender, RoutedEventArgs e)
        {
            string file = this.OpenFileDlg();
            if (file == "")
                return;

            object[] arguments = new object[] { file };
            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.DoWork += new DoWorkEventHandler(rightBgWorker_DoWork);
            bgWorker.RunWorkerAsync(arguments);
        }
        private void rightBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            m_isBackgroundProcessRunning = true;
            object[] arguments = e.Argument as object[];
            string file = (string)arguments[0];
            this.OpenRightACDBFile(file);
            m_isBackgroundProcessRunning = false;
        }
        /// <summary>
        /// Maps a tree view name to the side that was clicked. Names matching neither list fall
        /// back to ON_LEFT.
        /// </summary>
        private DiffClick GetClickSideBasedOnName(string treeViewName)
        {
            DiffClick clickSide = DiffClick.ON_LEFT;

            switch (treeViewName)
            {
                case ACDB_LEFT_TREEVIEW_NAME:
                case DEV_LEFT_TREEVIEW_NAME:
                case DEVPAIR_LEFT_TREEVIEW_NAME:
                case QWSP_LEFT_TREEVIEW_NAME:
                    clickSide = DiffClick.ON_LEFT;
                    break;
                case ACDB_RIGHT_TREEVIEW_NAME:
                case DEV_RIGHT_TREEVIEW_NAME:
                case DEVPAIR_RIGHT_TREEVIEW_NAME:
                case QWSP_RIGHT_TREEVIEW_NAME:
                    clickSide = DiffClick.ON_RIGHT;
                    break;
            }
            return clickSide;
        }
        /// <summary>
        /// Picks the current-selection dictionary for the tab that owns the named tree. The QWSP
        /// names, and any unknown name, fall to the default m_indexHashToMerge. The field's
        /// reference is assigned, so the caller works on the shared dictionary itself, not a copy.
        /// </summary>
        private void GetIndexHashToMergeBasedOnName(string treeViewName, ref Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>> indexHash)
        {
            switch (treeViewName)
            {
                case ACDB_LEFT_TREEVIEW_NAME:
                case ACDB_RIGHT_TREEVIEW_NAME:
                    indexHash = m_indexHashToMerge;
                    break;
                case DEV_LEFT_TREEVIEW_NAME:
                case DEV_RIGHT_TREEVIEW_NAME:
                    indexHash = m_devIndexHashToMerge;
                    break;
                case DEVPAIR_LEFT_TREEVIEW_NAME:
                case DEVPAIR_RIGHT_TREEVIEW_NAME:
                    indexHash = m_devPairIndexHashToMerge;
                    break;
                default:
                    indexHash = m_indexHashToMerge;
                    break;
            }
        }
        /// <summary>
        /// Returns the root of the opposite tree on the same tab, so a node picked on one side can
        /// be matched on the other. The QWSP names and unknown names leave the result null.
        /// </summary>
        private RootCheckBoxTreeViewModel GetOtherTreeRootBasedOnName(string treeViewName)
        {
            RootCheckBoxTreeViewModel rootTVM = null;
            switch (treeViewName)
            {
                case ACDB_LEFT_TREEVIEW_NAME:
                    rootTVM = m_rightRoot;
                    break;
                case ACDB_RIGHT_TREEVIEW_NAME:
                    rootTVM = m_leftRoot;
                    break;
                case DEV_LEFT_TREEVIEW_NAME:
                    rootTVM = m_rightDevRoot;
                    break;
                case DEV_RIGHT_TREEVIEW_NAME:
                    rootTVM = m_leftDevRoot;
                    break;
                case DEVPAIR_LEFT_TREEVIEW_NAME:
                    rootTVM = m_rightDevPairRoot;
                    break;
                case DEVPAIR_RIGHT_TREEVIEW_NAME:
                    rootTVM = m_leftDevPairRoot;
                    break;
            }
            return rootTVM;
        }

        /// <summary>
        /// Handles the left to right data merging
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_leftToRightMergeBtn_Click(object sender, RoutedEventArgs e)
        {
            // The tab chooses both the current selection and the queue; tab 0 and any other tab
            // end the handler.
            Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>> indexHash = null;
            Dictionary<DiffClick, Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>>> dataToMerge = null;
            if (this.m_tabControl.SelectedIndex == 1)
            {
                indexHash = this.m_indexHashToMerge;
                dataToMerge = this.m_dataToMerge;
            }
            else if (this.m_tabControl.SelectedIndex == 2)
            {
                indexHash = this.m_devIndexHashToMerge;
                dataToMerge = this.m_devDataToMerge;
            }
            else if (this.m_tabControl.SelectedIndex == 3)
            {
                indexHash = this.m_devPairIndexHashToMerge;
                dataToMerge = this.m_devPairDataToMerge;
            }
            else
                return;
            
            // Without a selected pair there is nothing to queue, so the cursor and buttons are
            // left as they are.
            if (indexHash.Count <= 0)
                return;

            this.EnableWaitCursor();

            DiffClick clickSide = DiffClick.ON_LEFT;

            // Pairs are added to the ON_LEFT queue. A table already in the queue gets the new
            // pairs appended; a new table stores indexHash's list object itself. The copy
            // constructor on the next branch likewise copies only the index-to-list map, so those
            // lists are shared.
            if(dataToMerge.ContainsKey(clickSide))
            {
                foreach (uint index in indexHash.Keys)
                {
                    if (dataToMerge[clickSide].ContainsKey(index))
                        dataToMerge[clickSide][index].AddRange(indexHash[index]);
                    else
                        dataToMerge[clickSide].Add(index, indexHash[index]);
                }                
            }
            else
            {
                // A new map is needed here because indexHash is cleared a few lines below; adding
                // indexHash itself would leave an empty queue.
                dataToMerge.Add(clickSide, new Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>>(indexHash));
            }
            // Must run before the Clear below, because it walks the pairs held in indexHash.
            ClearTreeNodesAfterMerge(clickSide, indexHash);
            // Only the target file is marked modified. Nothing is written here; the queued pairs
            // are written by MergeUpdatedData.
            this.m_rightFileModified = true;
            indexHash.Clear();
            // Both merge buttons stay off until a new selection is made; Apply becomes available
            // for the queued change.
            this.m_leftToRightMergeBtn.IsEnabled = false;
            this.m_rightToLeftMergeBtn.IsEnabled = false;
            this.m_applyBtn.IsEnabled = true;
            this.DisableWaitCursor();

            this.SetStatusLabel("Merged data successfully.");
        }

        /// <summary>
        /// Handles the right to left data merging
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_rightToLeftMergeBtn_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>> indexHash = null;
            Dictionary<DiffClick, Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>>> dataToMerge = null;
            if (this.m_tabControl.SelectedIndex == 1)
            {
                indexHash = this.m_indexHashToMerge;
                dataToMerge = this.m_dataToMerge;
            }
            else if (this.m_tabControl.SelectedIndex == 2)
            {
                indexHash = this.m_devIndexHashToMerge;
                dataToMerge = this.m_devDataToMerge;
            }
            else if (this.m_tabControl.SelectedIndex == 3)
            {
                indexHash = this.m_devPairIndexHashToMerge;
                dataToMerge = this.m_devPairDataToMerge;
            }
            else
                return;

            if (indexHash.Count <= 0)
                return;

            this.EnableWaitCursor();

            // Same flow as the left-to-right handler, but pairs go to the ON_RIGHT queue and the
            // left file is the one marked modified.
            DiffClick clickSide = DiffClick.ON_RIGHT;
            if(dataToMerge.ContainsKey(clickSide))
            {
                foreach (uint index in indexHash.Keys)
                {
                    if (dataToMerge[clickSide].ContainsKey(index))
                        dataToMerge[clickSide][index].AddRange(indexHash[index]);
                    else
                        dataToMerge[clickSide].Add(index, indexHash[index]);
                }
            }
            else
            {
                dataToMerge.Add(clickSide, new Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>>(indexHash));
            }

            ClearTreeNodesAfterMerge(clickSide, indexHash);
            this.m_leftFileModified = true;
            indexHash.Clear();
            this.m_leftToRightMergeBtn.IsEnabled = false;
            this.m_rightToLeftMergeBtn.IsEnabled = false;
            this.m_applyBtn.IsEnabled = true;
            this.DisableWaitCursor();

            this.SetStatusLabel("Merged data successfully.");
        }

        

        /// <summary>
        /// Decides what happens after OK or a save. The window closes when either file is not
        /// loaded or neither side is a QWSP file. Otherwise it returns to tab 0 instead. A button
        /// other than m_okBtn, such as Apply, leaves the window as it is. A sender that is not a
        /// Button resets all controls.
        /// </summary>
        private void OkButtonCloseCheck(object sender)
        {
            if (sender is Button)
            {
                if ((sender as Button) == this.m_okBtn)
                {
                    if (!this.m_leftFileLoaded || !this.m_rightFileLoaded)
                    {
                        this.CloseWindow();
                    }
                    else
                    {
                        if (!m_isLeftQwsp && !m_isRightQwsp)
                        {
                            this.CloseWindow();
                        }
                        else
                        {
                            // The tab switch goes through the dispatcher at Background priority.
                            // Invoke waits for it to run before returning.
                            this.Dispatcher.Invoke(new Action(delegate() { this.m_tabControl.SelectedIndex = 0; }), System.Windows.Threading.DispatcherPriority.Background);
                        }
                    }
                }
            }
            else
            {
                this.ResetAllControls();
            }
        }

        private void CloseWindow()
        {
            this.Close();
        }

        /// <summary>
        /// Follows the same rules as OK. With a QWSP file on either side, the first cancel returns
        /// to tab 0 and a cancel on tab 0 closes the window.
        /// </summary>
        private void CancelButtonCloseCheck()
        {
            if (!this.m_leftFileLoaded || !this.m_rightFileLoaded)
            {
                this.CloseWindow();
            }
            else
            {
                if (!m_isLeftQwsp && !m_isRightQwsp)
                {
                    this.CloseWindow();
                }
                else
                {
                    if (this.m_tabControl.SelectedIndex != 0)
                        this.m_tabControl.SelectedIndex = 0;
                    else
                        this.CloseWindow();
                }
            }
        }

        /// <summary>
        /// Shared by OK and Apply. If neither file was modified, it goes straight to the close
        /// check. Otherwise it lists the modified files and asks before overwriting them, with
        /// extra wording when any of them is read-only. Yes starts the save in the background. No
        /// skips the save and goes to the close check.
        /// </summary>
        private void OKApplyClick(object sender)
        {
            try
            {
                
                if (m_leftFileModified || m_rightFileModified)
                {
                    // Both FileInfo objects are built even when only one file changed, so both
                    // loaded-file paths must be set.
                    FileInfo leftFile = new FileInfo(this.m_curLeftLoadedFile.FilePath);
                    FileInfo rightFile = new FileInfo(this.m_curRightLoadedFile.FilePath);
                    bool IsAnyFileReadOnly = false;
                    string sMessage = "The following files are modified:";
                    if (m_leftFileModified)
                    {
                        sMessage += "\r\n" + this.m_curLeftLoadedFile.FilePath;
                        if (leftFile.IsReadOnly)
                            IsAnyFileReadOnly = true;
                    }
                    if (m_rightFileModified)
                    {
                        sMessage += "\r\n" + this.m_curRightLoadedFile.FilePath;
                        if (rightFile.IsReadOnly)
                            IsAnyFileReadOnly = true;
                    }
                    if (IsAnyFileReadOnly)
                    {
                        sMessage += "\r\n\r\nWould you like to overwrite these \"readonly\" files with your changes?";
                    }
                    else
                    {
                        sMessage += "\r\n\r\nWould you like to overwrite these files with your changes?";
                    }
                    MessageBoxResult overWrite = MessageBox.Show(sMessage, "Warning!", MessageBoxButton.YesNo);
                    if (overWrite == MessageBoxResult.Yes)
                    {
                        if (m_leftFileModified)
                        {
                            // The read-only flag is cleared only on files that will be saved. If
                            // this fails, the user is told to use Save As, but the save below is
                            // still started.
                            try
                            {
                                if (leftFile.IsReadOnly)
                                    leftFile.IsReadOnly = false;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message + "\r\nPlease use \"Save As\" button to save your changes");
                            }
                        }
                        if (m_rightFileModified)
                        {
                            try
                            {
                                if (rightFile.IsReadOnly)
                                    rightFile.IsReadOnly = false;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message + "\r\nPlease use Save As button to save your changes");
                            }
                        }

                        // Stored so the completion handler can run the close check for the button
                        // that started the save.
                        this.m_saveSender = sender;
                        BackgroundWorker bgWorker = new BackgroundWorker();
                        bgWorker.DoWork += new DoWorkEventHandler(saveFileBgWorker_DoWork);
                        bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(saveFileBgWorker_RunWorkerCompleted);
                        bgWorker.RunWorkerAsync();
                        

                    }
                    else if (overWrite == MessageBoxResult.No)
                    {
                        OkButtonCloseCheck(sender);
                    }
                    else
                    {
                        // Cancel
                        return;
                    }
                    
                }
                else
                {
                    OkButtonCloseCheck(sender);
                }

            }
            catch (Exception ex)
            {
                // Any exception from building the prompt or starting the save is shown to the user
                // instead of being thrown on.
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        private void m_okBtn_Click(object sender, RoutedEventArgs e)
        {
            this.OKApplyClick(sender);
            
        }

        /// <summary>
        /// Apply is disabled right away, before the background save has finished.
        /// </summary>
        private void m_applyBtn_Click(object sender, RoutedEventArgs e)
        {
            this.OKApplyClick(sender);
            this.m_applyBtn.IsEnabled = false;
        }

        /// <summary>
        /// Runs when the background save finishes. e.Result must hold a bool. After a successful
        /// save the OK/Apply close check is repeated only if both modified flags are now false. For
        /// Apply this leaves the window open, because OkButtonCloseCheck acts only for m_okBtn.
        /// </summary>
        private void saveFileBgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool success = (bool)e.Result;
            if (success)
            {
                if (!m_leftFileModified && !m_rightFileModified && m_saveSender != null)
                    this.OkButtonCloseCheck(m_saveSender);
            }
        }
        #endregion
        #endregion
    }
}
