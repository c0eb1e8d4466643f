/*
 * Runs the compare step, the tab-driven button layout, mirrored expand, collapse and check actions
 * between the left and right trees, and "save as" for each side of the DiffMergeV3 window. Compare
 * takes the first checked workspace item from each side and loads both files on a
 * BackgroundWorker, left first and then right. The tree handlers copy each user action onto the
 * matching node in the other tree. They clear m_isTriggerFromUI while they do so, so the
 * programmatic changes do not re-enter the same handlers. Each save handler calls MergeUpdatedData
 * with the opposite side's DiffClick value, then writes the file under the chosen path and points
 * the workspace item at it.
 */
#region - Using Directives
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using obviro.mm.avt.QACT.Controller;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.Diagnostics.Profiler;
using com.obviro.mm.avt.qact.Common;
using IDiffMergeDataProcessor = obviro.mm.avt.QACT.Controller.IDiffMergeDataProcessor;
#endregion

namespace QACT.Common.DiffMergeV2
{
  /// <summary>
  /// Interaction logic for DiffMergeV3.xaml
  /// </summary>
  public partial class DiffMergeV3 : Window
  {
    /// <summary>
    /// Looks for an open data tab whose dataTabTagInfo holds all four index values, compared with
    /// ==. The first match is selected and true is returned; if none matches, false is returned and
    /// the selection is left unchanged.
    /// </summary>
    private bool FindDataCompareViews(PrimaryIndices leftPrimeIds, SecondaryIndices leftIndexHash, PrimaryIndices rightPrimeIds, SecondaryIndices rightIndexHash)
    {
      //  loop over all the child nodes 
      foreach (TabItem tabItem in m_tabControl.Items)
      {
        if (tabItem.Tag != null)
        {
          // Tabs with a null Tag are skipped, but any non-null Tag must be a dataTabTagInfo or
          // this cast throws InvalidCastException.
          dataTabTagInfo tabItemTagInfo = (dataTabTagInfo)tabItem.Tag;
          if (tabItemTagInfo.LeftNodePrimeIds == leftPrimeIds
              && tabItemTagInfo.LeftNodeParamGuid == leftIndexHash
              && tabItemTagInfo.RightNodePrimeIds == rightPrimeIds
              && tabItemTagInfo.RightNodeParamGuid == rightIndexHash)
          {
            // Selecting the tab raises SelectionChanged, so m_tabControl_SelectionChanged updates
            // the buttons and records the index.
            m_tabControl.SelectedItem = tabItem;
            return true;
          }
        }
      }

      return false;
    }

    private void m_compareBtn_Click(object sender, RoutedEventArgs e)
    {
      CompareSelectedACDBFiles();
    }

    /// <summary>
    /// Only the direct children of each workspace root are searched, and the first checked item
    /// with a non-null Tag wins on each side. The chosen items are kept in m_leftSelectedQwspItem
    /// and m_rightSelectedQwspItem so the save handlers can later repoint their Tag.
    /// </summary>
    private void CompareSelectedACDBFiles()
    {
      QSMFileTypeInfo leftFile = null;
      QSMFileTypeInfo rightFile = null;
      foreach (CheckBoxQwspTreeViewModel curItem in m_leftQwspRoot.Children)
      {
        // IsChecked is a bool?, so == true skips both unchecked (false) and indeterminate (null)
        // items.
        if (curItem.IsChecked == true && curItem.Tag != null)
        {
          leftFile = (QSMFileTypeInfo)curItem.Tag;
          m_leftSelectedQwspItem = curItem;
          break;
        }
      }
      foreach (CheckBoxQwspTreeViewModel curItem in m_rightQwspRoot.Children)
      {
        if (curItem.IsChecked == true && curItem.Tag != null)
        {
          rightFile = (QSMFileTypeInfo)curItem.Tag;
          m_rightSelectedQwspItem = curItem;
          break;
        }
      }

      // Both sides are required; if either is missing, nothing is loaded and no tab change
      // happens.
      if (leftFile == null || rightFile == null)
      {
        MessageBox.Show("Please select left ACDB file and right ACDB file for comparison.");
        return;
      }

      // Index 1 falls in the 1 to 3 data-view range of the selection handler, so the OK and Apply
      // buttons appear.
      m_tabControl.SelectedIndex = 1;
      m_labelLeftPanel.Text = "";
      m_labelRightPanel.Text = "";

      m_leftPanelStatusBorder.Visibility = Visibility.Visible;
      m_rightPanelStatusBorder.Visibility = Visibility.Visible;
      // RunWorkerAsync carries a single argument, so both files are packed into one array; DoWork
      // reads index 0 as left and index 1 as right.
      object[] data = new object[] { leftFile, rightFile };
      BackgroundWorker qwspBgWorker = new BackgroundWorker();
      qwspBgWorker.DoWork += new DoWorkEventHandler(qwspBgWorker_DoWork);
      qwspBgWorker.RunWorkerAsync(data);
      qwspBgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(qwspBgWorker_RunWorkerCompleted);
    }

    /// <summary>
    /// Closes the CompareACDBFiles profiling span that DoWork opens, so the measured time covers
    /// both file loads.
    /// </summary>
    void qwspBgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      PerformanceProfiler.Instance.Stop(ACTION.CompareACDBFiles);
    }

    /// <summary>
    /// Runs on a worker thread, so the button changes go through Dispatcher.Invoke.
    /// m_isBackgroundProcessRunning is true while the two loads run.
    /// </summary>
    void qwspBgWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      PerformanceProfiler.Instance.Start(ACTION.CompareACDBFiles);
      m_isBackgroundProcessRunning = true;
      object[] data = e.Argument as object[];
      QSMFileTypeInfo leftFile = (QSMFileTypeInfo)data[0];
      QSMFileTypeInfo rightFile = (QSMFileTypeInfo)data[1];

      // The flag is false while the left file loads and true while the right one loads, so any
      // code that reads it during loading sees true only on the second load.
      m_shouldCompare = false;
      LoadLeftACDBFile(leftFile);
      m_shouldCompare = true;
      LoadRightACDBFile(rightFile);
      // Invoke blocks the worker until the UI thread has disabled both open buttons, and only then
      // is the running flag cleared.
      this.Dispatcher.Invoke(new Action(() =>
      {
        m_leftOpenBtn.IsEnabled = false;
        m_rightOpenBtn.IsEnabled = false;
      }), System.Windows.Threading.DispatcherPriority.Background);

      m_isBackgroundProcessRunning = false;
    }

    /// <summary>
    /// The null checks skip calls that arrive before the buttons exist, and SelectedIndex -1 means
    /// no tab is selected. Index 0 shows Compare, Cancel and the merge buttons. Indices 1 to 3 show
    /// OK, Apply, Cancel and merge. Any higher index shows only Close.
    /// </summary>
    private void m_tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (m_compareBtn != null && m_okBtn != null && m_tabControl.SelectedIndex >= 0)
      {
        if (m_tabControl.SelectedIndex == 0)
        {
          m_compareBtn.Visibility = Visibility.Visible;
          m_closeBtn.Visibility = Visibility.Collapsed;
          m_okBtn.Visibility = Visibility.Collapsed;
          m_applyBtn.Visibility = Visibility.Collapsed;
          m_cancelBtn.Visibility = Visibility.Visible;
          m_leftToRightMergeBtn.Visibility = Visibility.Visible;
          m_rightToLeftMergeBtn.Visibility = Visibility.Visible;
        }
        else if (m_tabControl.SelectedIndex > 0 && m_tabControl.SelectedIndex <= 3) // data view tabs
        {
          m_compareBtn.Visibility = Visibility.Collapsed;
          m_closeBtn.Visibility = Visibility.Collapsed;
          m_okBtn.Visibility = Visibility.Visible;
          m_applyBtn.Visibility = Visibility.Visible;
          m_cancelBtn.Visibility = Visibility.Visible;
          m_leftToRightMergeBtn.Visibility = Visibility.Visible;
          m_rightToLeftMergeBtn.Visibility = Visibility.Visible;
        }
        else
        {
          m_compareBtn.Visibility = Visibility.Collapsed;
          m_closeBtn.Visibility = Visibility.Visible;
          m_okBtn.Visibility = Visibility.Collapsed;
          m_applyBtn.Visibility = Visibility.Collapsed;
          m_cancelBtn.Visibility = Visibility.Collapsed;
          m_leftToRightMergeBtn.Visibility = Visibility.Collapsed;
          m_rightToLeftMergeBtn.Visibility = Visibility.Collapsed;
        }
        // Every accepted selection is appended, repeats included, so m_tabSequence is a full
        // history of visited tab indices.
        m_tabSequence.Add(m_tabControl.SelectedIndex);
      }
      // SelectionChanged is a bubbling routed event, so marking it handled stops it from reaching
      // ancestors of the tab control.
      e.Handled = true;
    }

    /// <summary>
    /// Mirrors a user collapse onto the matching node of the other tree. The other tree's root is
    /// found from the name of the current node's root.
    /// </summary>
    void OnTreeCollapsed(object sender, RoutedEventArgs e)
    {
      if (m_isTriggerFromUI)
      {
        if (sender is TreeViewItem)
        {
          TreeViewItem curItem = (TreeViewItem)sender;
          if (!curItem.HasHeader)
            return;
          CheckBoxTreeViewModel curTreeViewModel = (CheckBoxTreeViewModel)curItem.Header;
          RootCheckBoxTreeViewModel curRootTreeViewModel = CheckBoxTreeViewModel.GetRootParent(curTreeViewModel);
          RootCheckBoxTreeViewModel otherRootTreeViewModel = GetOtherTreeRootBasedOnName(curRootTreeViewModel.Name);
          // Returning here happens before m_isTriggerFromUI is cleared, so the flag stays true.
          if (otherRootTreeViewModel == null)
            return;// could not find anotherTreeViewRootModel
          // Collapsing the other node raises this handler again for that node; with the flag
          // cleared, that call only marks the event handled and does not mirror back.
          m_isTriggerFromUI = false;
          CheckBoxTreeViewModel otherTreeModel = FindAnotherTreeNode(curTreeViewModel, otherRootTreeViewModel);
          if (otherTreeModel != null && otherTreeModel.IsExpanded)
            otherTreeModel.IsExpanded = false;

          m_isTriggerFromUI = true;
        }
      }
      e.Handled = true;
    }

    /// <summary>
    /// Mirrors a user expand onto the matching node of the other tree. For primary-index nodes, it
    /// first builds the secondary-index children of both sides if they are not yet complete.
    /// </summary>
    void OnTreeExpanded(object sender, RoutedEventArgs e)
    {
      if (m_isTriggerFromUI)
      {
        if (sender is TreeViewItem)
        {
          TreeViewItem curItem = (TreeViewItem)sender;
          if (!curItem.HasHeader)
            return;
          CheckBoxTreeViewModel curTreeViewModel = (CheckBoxTreeViewModel)curItem.Header;
          RootCheckBoxTreeViewModel curRootTreeViewModel = CheckBoxTreeViewModel.GetRootParent(curTreeViewModel);
          RootCheckBoxTreeViewModel otherRootTreeViewModel = GetOtherTreeRootBasedOnName(curRootTreeViewModel.Name);
          if (otherRootTreeViewModel == null)
            return;// could not find anotherTreeViewRootModel
          m_isTriggerFromUI = false;
          CheckBoxTreeViewModel otherTreeModel = FindAnotherTreeNode(curTreeViewModel, otherRootTreeViewModel);
          if (curTreeViewModel is PrimaryIndicesCheckBoxTreeViewModel)
          {
            PrimaryIndicesCheckBoxTreeViewModel curPrimaryModel, otherPrimaryModel;
            DiffClick curNodeClickSide = GetClickSideBasedOnName(curRootTreeViewModel.Name);
            // The models are arranged so that curPrimaryModel is always the left tree's node and
            // otherPrimaryModel the right tree's, whichever tree was clicked.
            // CompareAndGenerateSecondaryIndicesTrees therefore always receives them in left,
            // right order.
            if (curNodeClickSide == DiffClick.ON_LEFT)
            {
              curPrimaryModel = (PrimaryIndicesCheckBoxTreeViewModel)curTreeViewModel;
              otherPrimaryModel = (PrimaryIndicesCheckBoxTreeViewModel)otherTreeModel;
            }
            else
            {
              curPrimaryModel = (PrimaryIndicesCheckBoxTreeViewModel)otherTreeModel;
              otherPrimaryModel = (PrimaryIndicesCheckBoxTreeViewModel)curTreeViewModel;
            }
            // Only the left model's HasCompleteData is tested, but both are set true afterwards,
            // so each pair of nodes is regenerated once.
            if (!curPrimaryModel.HasCompleteData)
            {
              // Both child lists are emptied before regeneration, so no stale secondary nodes
              // remain beside the new ones.
              curTreeViewModel.Children.Clear();
              otherTreeModel.Children.Clear();
              CompareAndGenerateSecondaryIndicesTrees(ref curPrimaryModel, ref otherPrimaryModel, true);
              // If the expanded node is already checked, the check is pushed down again so the new
              // children match it. Resetting IsParsed makes CheckNodes take its primary-index
              // branch for this node.
              if (curTreeViewModel.IsChecked == true)
              {
                curTreeViewModel.IsParsed = false;
                CheckNodes(curNodeClickSide, curTreeViewModel, otherRootTreeViewModel);
                Dictionary<UInt32, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>> indexVsMergingData = null;
                GetIndexHashToMergeBasedOnName(curRootTreeViewModel.Name, ref indexVsMergingData);
                SetStatusLabel("Selecting data to merge. Please wait...");
                TreeView_AfterCheck(curNodeClickSide, curTreeViewModel, otherRootTreeViewModel, indexVsMergingData);
              }
              curPrimaryModel.HasCompleteData = true;
              otherPrimaryModel.HasCompleteData = true;
            }
          }

          // The other node is expanded only if it is collapsed, which avoids a needless property
          // change.
          if (otherTreeModel != null && !otherTreeModel.IsExpanded)
            otherTreeModel.IsExpanded = true;

          m_isTriggerFromUI = true;
        }
      }
      e.Handled = true;
    }

    /// <summary>
    /// Keeps one checked workspace file per side. The clicked box's state is captured before
    /// ClearAllSiblings and written back afterwards with the flag cleared, so it keeps the state
    /// the user gave it without re-entering this handler.
    /// </summary>
    void QwspCheckBox_Checked(object sender, RoutedEventArgs e)
    {
      if (m_isTriggerFromUI)
      {
        CheckBox curCheckBox = (CheckBox)sender;
        bool? isChecked = curCheckBox.IsChecked;
        TreeViewItem parentItem = FindParent<TreeViewItem>(curCheckBox);
        if (!parentItem.HasHeader)
          return;
        CheckBoxQwspTreeViewModel curQwspItem = (CheckBoxQwspTreeViewModel)parentItem.Header;
        CheckBoxQwspTreeViewModel.ClearAllSiblings(curQwspItem);
        m_isTriggerFromUI = false;
        curCheckBox.IsChecked = isChecked;
        m_isTriggerFromUI = true;
      }
    }

    /// <summary>
    /// Sets the given workspace item and the item with the same FileID in the opposite tree to
    /// checkState. Only the first FileID match is changed, and a tree name other than the two known
    /// names does nothing.
    /// </summary>
    private void CheckAcdbFiles(TreeViewItem tvi, TreeView tv, bool? checkState)
    {
      if (tvi == null || tv == null)
        return;
      if (!tvi.HasHeader)
        return;
      CheckBoxQwspTreeViewModel model = (CheckBoxQwspTreeViewModel)tvi.Header;
      CheckBoxQwspTreeViewModel otherRoot = null;
      switch (tv.Name)
      {
        case QWSP_LEFT_TREEVIEW_NAME:
          otherRoot = m_rightQwspRoot;
          break;
        case QWSP_RIGHT_TREEVIEW_NAME:
          otherRoot = m_leftQwspRoot;
          break;
      }

      if (otherRoot == null)
        return;

      DiffClick clickSide = GetClickSideBasedOnName(tv.Name);
      m_isTriggerFromUI = false;
      model.IsChecked = checkState;
      foreach (CheckBoxQwspTreeViewModel curItem in otherRoot.Children)
      {
        // Every item in the other root, and the given model, must carry a QSMFileTypeInfo Tag for
        // these casts to succeed.
        UInt64 otherFileId = ((QSMFileTypeInfo)curItem.Tag).FileID;
        UInt64 checkedFileId = ((QSMFileTypeInfo)model.Tag).FileID;
        if (otherFileId == checkedFileId)
        {
          curItem.IsChecked = checkState;
          break;
        }
      }

      m_isTriggerFromUI = true;
    }

    /// <summary>
    /// Copies check state to the matching node in the other tree, node by node, but only where the
    /// node's ForeColor passes isNodeCheckable. Root and table nodes recurse into their children. A
    /// primary-index node that is not yet parsed stops the recursion and instead generates its
    /// secondary-index trees, passing the left tree's node first.
    /// </summary>
    private void CheckNodes(DiffClick clickSide, CheckBoxTreeViewModel model, CheckBoxTreeViewModel otherModelRoot)
    {
      if (model == null)
        return;

      CheckBoxTreeViewModel otherModel = FindAnotherTreeNode(model, otherModelRoot);

      if (isNodeCheckable(model.ForeColor))
      {
        otherModel.IsChecked = model.IsChecked;
        UpdateFontStyle(model);
        UpdateFontStyle(otherModel);
      }

      // Primary-index and deeper nodes are not walked here; their children are handled by the
      // secondary-index generation below.
      if (model is RootCheckBoxTreeViewModel || model is TableCheckBoxTreeViewModel)
      {
        foreach (CheckBoxTreeViewModel curItem in model.Children)
        {
          CheckNodes(clickSide, curItem, otherModelRoot);
        }
      }
      else if (model is PrimaryIndicesCheckBoxTreeViewModel && !model.IsParsed)
      {
        PrimaryIndicesCheckBoxTreeViewModel primaryModel, otherPrimaryModel;
        if (clickSide == DiffClick.ON_LEFT)
        {
          primaryModel = (PrimaryIndicesCheckBoxTreeViewModel)model;
          otherPrimaryModel = (PrimaryIndicesCheckBoxTreeViewModel)otherModel;
        }
        else
        {
          primaryModel = (PrimaryIndicesCheckBoxTreeViewModel)otherModel;
          otherPrimaryModel = (PrimaryIndicesCheckBoxTreeViewModel)model;
        }
        CompareAndGenerateSecondaryIndicesTrees(ref primaryModel, ref otherPrimaryModel, false);
      }
    }

    /// <summary>
    /// Finds the TreeViewItem and TreeView that enclose the clicked box and pushes its state into
    /// the other tree through CheckNodes. It then passes that side's merge dictionary, filled by
    /// reference from the tree name, to TreeView_AfterCheck. The wait cursor is shown even when no
    /// enclosing item is found, and removed at the end.
    /// </summary>
    void CheckBox_Checked(object sender, RoutedEventArgs e)
    {
      if (m_isTriggerFromUI)
      {
        CheckBox curCheckBox = (CheckBox)sender;
        TreeViewItem parentItem = FindParent<TreeViewItem>(curCheckBox);
        TreeView parentTree = FindParent<TreeView>(curCheckBox);
        EnableWaitCursor();
        if (parentItem != null && parentTree != null && parentItem.HasHeader)
        {
          CheckBoxTreeViewModel parentItemModel = (CheckBoxTreeViewModel)parentItem.Header;
          CheckBoxTreeViewModel otherTreeRoot = GetOtherTreeRootBasedOnName(parentTree.Name);
          DiffClick clickSide = GetClickSideBasedOnName(parentTree.Name);
          m_isTriggerFromUI = false;
          CheckNodes(clickSide, parentItemModel, otherTreeRoot);
          Dictionary<UInt32, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>> indexVsMergingData = null;
          GetIndexHashToMergeBasedOnName(parentTree.Name, ref indexVsMergingData);
          SetStatusLabel("Selecting data to merge. Please wait...");
          TreeView_AfterCheck(clickSide, parentItemModel, otherTreeRoot, indexVsMergingData);
          SetStatusLabel("");
          m_isTriggerFromUI = true;
        }
        DisableWaitCursor();
      }
    }

    /// <summary>
    /// Walks up the visual tree one level per recursive call and returns the nearest ancestor of
    /// type T, or null once the root is passed; the child itself is never tested. For a CheckBox
    /// inside a TreeViewItem inside a TreeView, FindParent&lt;TreeView&gt; steps past the
    /// TreeViewItem, because it is not a TreeView, and returns the TreeView.
    /// </summary>
    public static T FindParent<T>(DependencyObject child) where T : DependencyObject
    {
      //get parent item
      DependencyObject parentObject = VisualTreeHelper.GetParent(child);

      //we've reached the end of the tree
      if (parentObject == null)
        return null;

      //check if the parent matches the type we're looking for
      T parent = parentObject as T;
      if (parent != null)
        return parent;
      else
        //use recursion to proceed with next level
        return FindParent<T>(parentObject);
    }

    /// <summary>
    /// Opens the help window modally, so the diff window waits until it is closed.
    /// </summary>
    private void HelpMenuItem_Click(object sender, RoutedEventArgs e)
    {
      DiffMergeHelp diffMergerHelp = new DiffMergeHelp();
      diffMergerHelp.ShowDialog();
    }

    /// <summary>
    /// The filter allows only the current left file's extension; for example, a loaded "a.acdb"
    /// gives Extension ".acdb" and the filter "ACDB files (*.acdb)|*.acdb".
    /// </summary>
    private void m_leftSaveBtn_Click(object sender, RoutedEventArgs e)
    {
      Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
      FileInfo fileInfo = new FileInfo(m_curLeftLoadedFile.FileName);
      dlg.Filter = "ACDB files (*" + fileInfo.Extension + ")|*" + fileInfo.Extension;
      // Show save file dialog box
      Nullable<bool> result = dlg.ShowDialog();

      // Process save file dialog box results
      if (result == true)
      {
        SetStatusLabel("Saving as " + dlg.FileName);
        try
        {
          EnableWaitCursor();
          // Called on the UI thread, Invoke runs the delegate at once, hiding the left tree and
          // showing the saving label before the merge begins.
          this.Dispatcher.Invoke(new Action(() =>
          {
            m_leftPanelStatusBorder.Visibility = Visibility.Visible;
            m_labelLeftPanel.Visibility = Visibility.Visible;
            m_labelLeftPanel.Text = "Saving file. Please wait...";
            m_leftTreeView.Visibility = Visibility.Collapsed;
          }), System.Windows.Threading.DispatcherPriority.Background);
          // MergeUpdatedData is called with ON_RIGHT before the left file is written, so whatever
          // it merges for that side is in memory when SaveFileAs runs.
          MergeUpdatedData(DiffClick.ON_RIGHT);

          // The new QSMFileTypeInfo keeps the FileID but takes the new path. The selected
          // workspace item's Tag is repointed so later comparisons load the saved file.
          m_curLeftLoadedFile = new QSMFileTypeInfo(m_curLeftLoadedFile.FileID, dlg.FileName);
          m_leftACDBFile.SaveFileAs(new List<QSMFileTypeInfo>() { m_curLeftLoadedFile });
          if (m_leftSelectedQwspItem != null)
            m_leftSelectedQwspItem.Tag = m_curLeftLoadedFile;
          // The modified flag is cleared only after SaveFileAs returns without throwing.
          m_leftFileModified = false;
          SetStatusLabel("Saving complete");
          this.Dispatcher.Invoke(new Action(() =>
          {
            m_leftTextBox.Text = dlg.FileName;
            m_leftPanelStatusBorder.Visibility = Visibility.Collapsed;
            m_labelLeftPanel.Visibility = Visibility.Collapsed;
            m_leftTreeView.Visibility = Visibility.Visible;
          }), System.Windows.Threading.DispatcherPriority.Background);
          DisableWaitCursor();
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.Message);
          SetStatusLabel("Saving failed");
        }
      }
    }

    /// <summary>
    /// Same steps as the left save with the sides swapped: MergeUpdatedData gets ON_LEFT, and the
    /// right file, workspace item and panel are updated.
    /// </summary>
    private void m_rightSaveBtn_Click(object sender, RoutedEventArgs e)
    {
      Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
      FileInfo fileInfo = new FileInfo(m_curRightLoadedFile.FileName);
      dlg.Filter = "ACDB files (*" + fileInfo.Extension + ")|*" + fileInfo.Extension;
      // Show save file dialog box
      Nullable<bool> result = dlg.ShowDialog();

      // Process save file dialog box results
      if (result == true)
      {
        SetStatusLabel("Saving as " + dlg.FileName);
        try
        {
          EnableWaitCursor();
          this.Dispatcher.Invoke(new Action(() =>
          {
            m_rightPanelStatusBorder.Visibility = Visibility.Visible;
            m_labelRightPanel.Visibility = Visibility.Visible;
            m_labelRightPanel.Text = "Saving file. Please wait...";
            m_rightTreeView.Visibility = Visibility.Collapsed;
          }), System.Windows.Threading.DispatcherPriority.Background);
          MergeUpdatedData(DiffClick.ON_LEFT);

          m_curRightLoadedFile = new QSMFileTypeInfo(m_curRightLoadedFile.FileID, dlg.FileName);
          m_rightACDBFile.SaveFileAs(new List<QSMFileTypeInfo>() { m_curRightLoadedFile });
          SetStatusLabel("Saving complete");
          if (m_rightSelectedQwspItem != null)
            m_rightSelectedQwspItem.Tag = m_curRightLoadedFile;
          m_rightFileModified = false;

          this.Dispatcher.Invoke(new Action(() =>
          {
            m_rightTextBox.Text = dlg.FileName;
            m_rightPanelStatusBorder.Visibility = Visibility.Collapsed;
            m_labelRightPanel.Visibility = Visibility.Collapsed;
            m_rightTreeView.Visibility = Visibility.Visible;
          }), System.Windows.Threading.DispatcherPriority.Background);
          DisableWaitCursor();
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.Message);
          SetStatusLabel("Saving failed");
        }
      }
    }

  }
}
