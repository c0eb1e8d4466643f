/*
 * Builds and updates two parallel check-box trees, one per compared file, in which each compared
 * row sits under its table as a primary-index node followed by a chain of secondary-index level
 * nodes ending in a parameter leaf. A diff code picks a left and a right color, and UpdateColor
 * blends that color into the ancestors so a parent reflects the mix of its descendants. A row that
 * exists on one side only is mirrored with borrowed labels, so the other tree still has a matching
 * node. Checking a node copies its state to the counterpart in the other tree and spreads it down.
 * Leaf pairs are recorded per table, and those records enable the merge buttons. Changes to
 * controls go through the window's Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Resources;
using obviro.mm.avt.QACT.Controller;
using QACTLib;
using System.IO.Ports;
using System.IO;
using System.Windows.Threading;
using System.Diagnostics.Eventing.Reader;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using Microsoft.Win32;
using com.obviro.mm.avt.qact.Common;
using IDiffMergeDataProcessor = obviro.mm.avt.QACT.Controller.IDiffMergeDataProcessor;

namespace QACT.Common.DiffMergeV2
{
    /// <summary>
    /// Interaction logic for DiffMergeV3.xaml
    /// </summary>
    public partial class DiffMergeV3 : Window
    {
        /// <summary>
        /// Adds one primary-index node under each table root for a compared row, labelled from each
        /// file's index names. Diff codes other than SAME, DIFF, LEFT_UNIQUE and RIGHT_UNIQUE fall
        /// through the switch and add nothing. The ref roots are read but never replaced.
        /// </summary>
        private void CreateTreeListForPrimaryIndices(DiffCompareType compareType,
                                                     DiffCodes tblDiffDef,
                                                     TableDefinition leftTblDef,
                                                     TableDefinition rightTblDef,
                                                     PrimaryIndices leftPrimaryIds,
                                                     PrimaryIndices rightPrimaryIds,
                                                     DiffCodes nodeDiff,
                                                     ref CheckBoxTreeViewModel leftTblRoot,
                                                     ref CheckBoxTreeViewModel rightTblRoot)
        {
            string leftStrIndex = "";
            string rightStrIndex = "";

            // Primary-index nodes are not built for a primary comparison in the secondary-only
            // mode. The check returns before any node is added.
            if ((m_showWhatData == DiffShowType.DiffShowTypeSecondaryOnly) && (compareType == DiffCompareType.ALL))
            {
                return;
            }

            switch (nodeDiff)
            {
                case DiffCodes.SAME:
                case DiffCodes.DIFF:
                    leftStrIndex = ConvertPrimaryIndexToPrintableForm(compareType, m_leftACDBFile, leftTblDef, leftPrimaryIds);
                    rightStrIndex = ConvertPrimaryIndexToPrintableForm(compareType, m_rightACDBFile, rightTblDef, rightPrimaryIds);
                    GenerateAndColorNodesForPrimaryIndices(nodeDiff, leftTblRoot, rightTblRoot, leftStrIndex, rightStrIndex, 
                                                            leftPrimaryIds, rightPrimaryIds);
                    break;
                // The right file has no such row, but the right tree still gets a node so both
                // trees stay aligned. Its label is the device or device pair selected on the right
                // when the comparison ignores those, and otherwise a copy of the left label.
                case DiffCodes.LEFT_UNIQUE:
                    leftStrIndex = ConvertPrimaryIndexToPrintableForm(compareType, m_leftACDBFile, leftTblDef, leftPrimaryIds);

                    if (compareType == DiffCompareType.IGNORE_DEVICE)
                    {
                        DevComboBoxItem selectedComboBoxItem = (DevComboBoxItem)m_devComboBoxRight.SelectedItem;
                        string devName = selectedComboBoxItem.Name;
                        rightStrIndex = devName;
                    }
                    else if (compareType == DiffCompareType.IGNORE_DEVICE_PAIR)
                    {
                        DevPairComboBoxItem selectedComboBoxItem = (DevPairComboBoxItem)m_devPairComboBoxRight.SelectedItem;
                        // The label joins TX_Name and RX_Name with " & ", so "A" and "B" give "A &
                        // B".
                        string devPairName = selectedComboBoxItem.TX_Name + " & " + selectedComboBoxItem.RX_Name;
                        rightStrIndex = devPairName;
                    }
                    else
                    {
                        rightStrIndex = leftStrIndex;
                    }
                    GenerateAndColorNodesForPrimaryIndices(nodeDiff, leftTblRoot, rightTblRoot, leftStrIndex, rightStrIndex, 
                                                            leftPrimaryIds, rightPrimaryIds);
                        
                    break;
                // Mirror of the LEFT_UNIQUE case. The left label comes from the left-hand device
                // or device-pair selector, or is copied from the right label.
                case DiffCodes.RIGHT_UNIQUE:
                    rightStrIndex = ConvertPrimaryIndexToPrintableForm(compareType, m_rightACDBFile, rightTblDef, rightPrimaryIds);

                    if (compareType == DiffCompareType.IGNORE_DEVICE)
                    {
                        DevComboBoxItem selectedComboBoxItem = (DevComboBoxItem)m_devComboBoxLeft.SelectedItem;
                        string devName = selectedComboBoxItem.Name;
                        leftStrIndex = devName;
                    }
                    else if (compareType == DiffCompareType.IGNORE_DEVICE_PAIR)
                    {
                        DevPairComboBoxItem selectedComboBoxItem = (DevPairComboBoxItem)m_devPairComboBoxLeft.SelectedItem;
                        string devPairName = selectedComboBoxItem.TX_Name + " & " + selectedComboBoxItem.RX_Name;
                        leftStrIndex = devPairName;
                    }
                    else
                    {
                        leftStrIndex = rightStrIndex;
                    }
                    GenerateAndColorNodesForPrimaryIndices(nodeDiff, leftTblRoot, rightTblRoot, leftStrIndex, rightStrIndex, 
                                                            leftPrimaryIds, rightPrimaryIds);
                        
                    break;
            }
        }

        /// <summary>
        /// Adds one compared row's secondary-index path below the given primary nodes. Besides the
        /// secondary-only/ALL exit, SAME rows are skipped while isTreeExpanded is false, so a
        /// collapsed view holds only rows that differ. Diff codes outside the four listed leave
        /// both trees untouched.
        /// </summary>
        private void CreateTreeListForSecondaryIndices(DiffCompareType compareType,
                                             TableDefinition leftTblDef,
                                             TableDefinition rightTblDef,
                                             SecondaryIndices leftSecIds,
                                             SecondaryIndices rightSecIds,
                                             DiffCodes nodeDiff,
                                             ref PrimaryIndicesCheckBoxTreeViewModel leftPrimaryNode,
                                             ref PrimaryIndicesCheckBoxTreeViewModel rightPrimaryNode,
                                             bool isTreeExpanded)
        {
            List<string> leftSecIdStr = null;
            List<List<uint>> leftPrioritizedSecIdList = null;
            List<string> rightSecIdStr = null;
            List<List<uint>> rightPrioritizedSecIdList = null;

            if ((((m_showWhatData == DiffShowType.DiffShowTypeSecondaryOnly) && (compareType == DiffCompareType.ALL))) ||
                ((!isTreeExpanded) && (nodeDiff == DiffCodes.SAME)))
            {
                return;
            }

            switch (nodeDiff)
            {
                case DiffCodes.SAME:
                case DiffCodes.DIFF:
                case DiffCodes.eDiffCalVerifyModify:
                    leftSecIdStr = ConvertSecondaryIndexToPrintableForm(compareType, m_leftACDBFile, leftTblDef, leftSecIds, ref leftPrioritizedSecIdList);
                    rightSecIdStr = ConvertSecondaryIndexToPrintableForm(compareType, m_rightACDBFile, rightTblDef, rightSecIds, ref rightPrioritizedSecIdList);
                    GenerateAndColorNodesForSecondaryIndices(nodeDiff, leftPrimaryNode, rightPrimaryNode,
                                                             leftSecIdStr, leftPrioritizedSecIdList,
                                                             rightSecIdStr, rightPrioritizedSecIdList,
                                                             leftSecIds, rightSecIds);
                    break;
                // Only the left file has the row. The right tree reuses the left labels and index
                // lists, so both trees get a path with identical labels and values.
                case DiffCodes.LEFT_UNIQUE:
                    leftSecIdStr = ConvertSecondaryIndexToPrintableForm(compareType, m_leftACDBFile, leftTblDef, leftSecIds, ref leftPrioritizedSecIdList);
                    rightSecIdStr = leftSecIdStr;
                    rightPrioritizedSecIdList = leftPrioritizedSecIdList;
                    
                    GenerateAndColorNodesForSecondaryIndices(nodeDiff, leftPrimaryNode, rightPrimaryNode, 
                                                             leftSecIdStr, leftPrioritizedSecIdList, 
                                                             rightSecIdStr, rightPrioritizedSecIdList, 
                                                             leftSecIds, rightSecIds);
                    break;
                // Mirror of LEFT_UNIQUE: the left tree borrows the right side's labels and index
                // lists.
                case DiffCodes.RIGHT_UNIQUE:
                    rightSecIdStr = ConvertSecondaryIndexToPrintableForm(compareType, m_rightACDBFile, rightTblDef, rightSecIds, ref rightPrioritizedSecIdList);
                    leftSecIdStr = rightSecIdStr;
                    leftPrioritizedSecIdList = rightPrioritizedSecIdList;

                    GenerateAndColorNodesForSecondaryIndices(nodeDiff, leftPrimaryNode, rightPrimaryNode, 
                                                             leftSecIdStr, leftPrioritizedSecIdList,
                                                             rightSecIdStr, rightPrioritizedSecIdList, 
                                                             leftSecIds, rightSecIds);
                    break;
            }
        }

        /// <summary>
        /// Maps a diff code to node colors. SAME is black on both sides and DIFF is red on both. A
        /// one-sided row is blue on the side that has it and gray on the other.
        /// eDiffCalVerifyModify is gray on both, and any other code is black.
        /// </summary>
        private void GetColorBasedOnDiffCode(DiffCodes nodeDiff, out ColorVal leftColor, out ColorVal rightColor)
        {
            switch(nodeDiff)
            {
                case DiffCodes.SAME:
                    leftColor = m_blackBrush;
                    rightColor = m_blackBrush;
                    break;
                case DiffCodes.DIFF:
                    leftColor = m_redBrush;
                    rightColor = m_redBrush;
                    break;
                case DiffCodes.LEFT_UNIQUE:
                    leftColor = m_blueBrush;
                    rightColor = m_GrayBrush;
                    break;
                case DiffCodes.RIGHT_UNIQUE:
                    leftColor = m_GrayBrush;
                    rightColor = m_blueBrush;
                    break;
                case DiffCodes.eDiffCalVerifyModify:
                    leftColor = m_GrayBrush;
                    rightColor = m_GrayBrush;
                    break;
                default:
                    leftColor = m_blackBrush;
                    rightColor = m_blackBrush;
                    break;
            }
        }

        /// <summary>
        /// Adds the primary node to each tree in that side's color, then blends the color into the
        /// table root with UpdateColor. For example, a Black table root that receives Red becomes
        /// Red.
        /// </summary>
        private void GenerateAndColorNodesForPrimaryIndices(DiffCodes nodeDiff, 
                                                            CheckBoxTreeViewModel leftTblRoot, 
                                                            CheckBoxTreeViewModel rightTblRoot, 
                                                            string leftStrIndex, string rightStrIndex,
                                                            PrimaryIndices leftPrimeIds,
                                                            PrimaryIndices rightPrimeIds)
        {
            ColorVal leftColor, rightColor;
            GetColorBasedOnDiffCode(nodeDiff, out leftColor, out rightColor);

            GenerateIndicesNodesForPrimaryIndices(nodeDiff, leftTblRoot, leftStrIndex, leftPrimeIds, leftColor);
            GenerateIndicesNodesForPrimaryIndices(nodeDiff, rightTblRoot, rightStrIndex, rightPrimeIds, rightColor);

            leftTblRoot.ForeColor = UpdateColor(leftTblRoot.ForeColor, leftColor);
            rightTblRoot.ForeColor = UpdateColor(rightTblRoot.ForeColor, rightColor);
        }

        /// <summary>
        /// Builds the secondary path from level 0 under each primary node. It then blends each
        /// side's color upward through the primary node, its parent table node and that node's
        /// parent root, and stops wherever a parent is null.
        /// </summary>
        private void GenerateAndColorNodesForSecondaryIndices(DiffCodes nodeDiff,
                                                            PrimaryIndicesCheckBoxTreeViewModel leftPrimaryNode,
                                                            PrimaryIndicesCheckBoxTreeViewModel rightPrimaryNode,
                                                            List<string> leftStrIndex, List<List<uint>> leftConvertedIdxList,
                                                            List<string> rightStrIndex, List<List<uint>> rightConvertedIdxList,
                                                            SecondaryIndices leftSecIds,
                                                            SecondaryIndices rightSecIds)
        {
            ColorVal leftColor, rightColor;
            GetColorBasedOnDiffCode(nodeDiff, out leftColor, out rightColor);

            GenerateIndicesNodesForSecondaryIndices(nodeDiff, leftPrimaryNode, 
                                                    leftStrIndex, leftConvertedIdxList, 
                                                    leftSecIds, 0, leftColor);
            GenerateIndicesNodesForSecondaryIndices(nodeDiff, rightPrimaryNode, 
                                                    rightStrIndex, rightConvertedIdxList, 
                                                    rightSecIds, 0, rightColor);

            leftPrimaryNode.ForeColor = UpdateColor(leftPrimaryNode.ForeColor, leftColor);
            rightPrimaryNode.ForeColor = UpdateColor(rightPrimaryNode.ForeColor, rightColor);

            CheckBoxTreeViewModel leftTblNode = leftPrimaryNode.Parent;
            CheckBoxTreeViewModel rightTblNode = rightPrimaryNode.Parent;

            if (leftTblNode != null)
            {
                leftTblNode.ForeColor = UpdateColor(leftTblNode.ForeColor, leftColor);

                CheckBoxTreeViewModel rootNode = leftTblNode.Parent;
                if (rootNode != null)
                {
                    rootNode.ForeColor = UpdateColor(rootNode.ForeColor, leftColor);
                }
            }

            if (rightTblNode != null)
            {
                rightTblNode.ForeColor = UpdateColor(rightTblNode.ForeColor, rightColor);

                CheckBoxTreeViewModel rootNode = rightTblNode.Parent;
                if (rootNode != null)
                {
                    rootNode.ForeColor = UpdateColor(rootNode.ForeColor, rightColor);
                }
            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs the assignment on the UI thread and blocks the caller until it
        /// has run. Render priority places it ahead of the Background-priority work queued
        /// elsewhere in this class.
        /// </summary>
        private void UpdateProgressBar(int progressCount)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_toolStripProgressBar.Value = progressCount;
            }), DispatcherPriority.Render);
        }

        /// <summary>
        /// Queued at Background priority, which is lower than UpdateProgressBar's Render priority.
        /// Because Invoke waits, the range is set before this call returns, and so before any later
        /// value update from the same thread.
        /// </summary>
        private void SetMinMaxForProgressBar(int min, int max)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_toolStripProgressBar.Minimum = min;
                m_toolStripProgressBar.Maximum = max;
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// Joins the looked-up display names of all primary index values with " &amp; ", in the
        /// table definition's order. The i-th entry of IdxValueList is paired with the i-th primary
        /// index type, so that list must be at least as long. For names "A" and "B" the loop builds
        /// "A &amp; B &amp; ", and the trim yields "A &amp; B".
        /// </summary>
        private string ConvertPrimaryIndexToPrintableForm(DiffCompareType compareType, 
                                                          IDiffMergeDataProcessor acdbFile, 
                                                          TableDefinition tblDef, 
                                                          PrimaryIndices primaryIdx)
        {
            string returnPrintableStr = "";

            for (int i = 0; i < tblDef.PrimaryIndicesType.Count; i++)
            {
                string indexName = "";
                acdbFile.GetIndexName(tblDef.PrimaryIndicesType[i].TableIndex, primaryIdx.IdxValueList[i], out indexName, true);
                returnPrintableStr += indexName + " & ";
            }
            
            // Dropping the last three characters removes the trailing " & ". This assumes the
            // table has at least one primary index type.
            returnPrintableStr = returnPrintableStr.Substring(0, returnPrintableStr.Length - 3);  // Ignore the last &

            return returnPrintableStr; 
        }

        /// <summary>
        /// Turns secondary index values into tree level labels and returns them. Through
        /// convertedIdxList it also returns the raw values behind each label, and the two lists
        /// stay parallel with one entry per tree level. Each layer of LayerSequence forms one level
        /// by concatenating, with no separator, the names of the index types whose Sequence appears
        /// in that layer's list, in list order. Index types no layer covers then each become a
        /// level of their own.
        /// </summary>
        private List<string> ConvertSecondaryIndexToPrintableForm(DiffCompareType compareType, 
                                        IDiffMergeDataProcessor acdbFile, 
                                        TableDefinition tblDef, 
                                        SecondaryIndices secIdx,
                                        ref List<List<uint>> convertedIdxList)
        {
            // A new list is always assigned, so the caller's list is replaced rather than appended
            // to.
            convertedIdxList = new List<List<uint>>();
            LinkedList<string> returnConvertedStrList = new LinkedList<string>();
            LinkedList<uint> coveredIdxId = new LinkedList<uint>();

            // Example: take a layer holding sequences [1, 2], and types with sequences 1, 2 and 3
            // carrying values 5, 7 and 9. The layer gives the label name(5)+name(7) with values
            // [5, 7]. Sequence 3 is left to the second loop, which adds name(9) with [9], so the
            // row has two levels.
            foreach (uint layer in tblDef.LayerSequence.Keys)
            {
                List<uint> countSeq = tblDef.LayerSequence[layer];
                LinkedList<uint> convertedSecIdxList = new LinkedList<uint>();
                StringBuilder returnSingleConvertedStr = new StringBuilder("");

                foreach (uint seq in countSeq)
                {
                    for (int i = 0; i < tblDef.SecondaryIndicesType.Count; i++)
                    {
                        // Because of the break below, only the first type whose Sequence matches
                        // is used for each sequence number.
                        if (tblDef.SecondaryIndicesType[i].Sequence == seq)
                        {
                            string indexName = "";

                            // eSFTWR_MT values are shown as an underscore followed by the raw
                            // number instead of a looked-up name.
                            if (tblDef.SecondaryIndicesType[i].TableIndex == TABLE_INDEX.eSFTWR_MT)
                            {
                                indexName = "_" + secIdx.IdxValueList[i];
                            }
                            else
                            {
                                acdbFile.GetIndexName(tblDef.SecondaryIndicesType[i].TableIndex, secIdx.IdxValueList[i], out indexName, true);
                            }
                            returnSingleConvertedStr.Append(indexName);
                            // Recording the sequence keeps the second loop from adding this type
                            // again as its own level.
                            coveredIdxId.AddLast(seq);
                            convertedSecIdxList.AddLast(secIdx.IdxValueList[i]);
                            break;
                        }
                    }
                }
                // A layer that produced no text, such as one with no matching types, adds no
                // level, so no empty node is created.
                if (returnSingleConvertedStr.ToString() != "")
                {
                    returnConvertedStrList.AddLast(returnSingleConvertedStr.ToString());
                    convertedIdxList.Add((convertedSecIdxList.ToList())); 
                }
            }

            // Types whose sequence no layer covered become single-value levels after the layered
            // ones, in SecondaryIndicesType order. The name is looked up for every type but kept
            // only for uncovered ones.
            for (int i = 0; i < tblDef.SecondaryIndicesType.Count; i++)
            {
                string indexName = "";
                acdbFile.GetIndexName(tblDef.SecondaryIndicesType[i].TableIndex, secIdx.IdxValueList[i], out indexName, true);
                
                if (!coveredIdxId.Contains(tblDef.SecondaryIndicesType[i].Sequence))
                {
                    returnConvertedStrList.AddLast(indexName);
                    convertedIdxList.Add(new List<uint>() { secIdx.IdxValueList[i] });
                }

            }
            
            return returnConvertedStrList.ToList();
        }

        /// <summary>
        /// Creates one primary-index node that carries the row's PrimaryIndices, colors it, and
        /// appends it under the table node, so rows appear in the order they are processed.
        /// </summary>
        private void GenerateIndicesNodesForPrimaryIndices(DiffCodes nodeDiff, 
                                                           CheckBoxTreeViewModel tblNode, 
                                                           string strIndexList,
                                                           PrimaryIndices primeIds,
                                                           ColorVal color)
        {            
            CheckBoxTreeViewModel newNode = null;

            newNode = new PrimaryIndicesCheckBoxTreeViewModel(tblNode, strIndexList, primeIds);

            newNode.ForeColor = color;

            tblNode.Children.AddLast(newNode);
            return;
        }

        /// <summary>
        /// Recursively builds or reuses the path for one row, with count as the current level in
        /// strIndexList and prioritizedIndexList. Levels before the last reuse an existing child
        /// whose indices compare equal, so rows that share leading levels share branch nodes. The
        /// last level always adds a new ParamData leaf. Example: rows with levels [X, P] and [X, Q]
        /// first create X with leaf P, then find X again and add leaf Q beside P.
        /// </summary>
        private void GenerateIndicesNodesForSecondaryIndices(DiffCodes nodeDiff,
                                                           CheckBoxTreeViewModel tblNode,
                                                           List<string> strIndexList, 
                                                           List<List<uint>> prioritizedIndexList,
                                                           SecondaryIndices secIdx,
                                                           int count,
                                                           ColorVal color)
        {
            CheckBoxTreeViewModel newNode = null;

            // The last level gets the leaf. SAME, DIFF and eDiffCalVerifyModify rows hand the
            // SecondaryIndices to the leaf, while one-sided rows pass null.
            if (count == strIndexList.Count - 1)
            {
                if ((nodeDiff == DiffCodes.DIFF) || (nodeDiff == DiffCodes.SAME) || 
                    (nodeDiff == DiffCodes.eDiffCalVerifyModify))
                {
                    newNode = new ParamDataCheckBoxTreeViewModel(tblNode, strIndexList[count], secIdx);
                }
                else
                {
                    newNode = new ParamDataCheckBoxTreeViewModel(tblNode, strIndexList[count], null);
                }

                newNode.ForeColor = color;

                // A new leaf under a checked parent starts checked and highlighted when its color
                // allows checking, so it matches the parent's state.
                bool? isParentChecked = tblNode.IsChecked;

                if ((isParentChecked == true) && (isNodeCheckable(newNode.ForeColor)))
                {
                    newNode.IsChecked = true;
                    UpdateFontStyle(newNode);
                }

                tblNode.Children.AddLast(newNode);
                return;
            }
            else
            {
                // Existing children are matched with CompareIndices against this level's raw value
                // list rather than by label text.
                if (tblNode.Children.Count > 0)
                {
                    foreach (CheckBoxTreeViewModel node in tblNode.Children)
                    {
                        if (node.CompareIndices(prioritizedIndexList[count]) == 0)
                        {
                            // The reused node's color is blended with the row's color before
                            // descending. The return ends the loop, so only the first matching
                            // child is followed.
                            node.ForeColor = UpdateColor(node.ForeColor, color);
                            GenerateIndicesNodesForSecondaryIndices(nodeDiff, node, strIndexList, prioritizedIndexList, secIdx, ++count, color);
                            return;
                        }
                    }
                }

                // No child matched, so a new branch node is created and stores this level's values
                // as its Indices.
                newNode = new CheckBoxTreeViewModel(tblNode, strIndexList[count], true);
                newNode.Indices = prioritizedIndexList[count];

                newNode.ForeColor = UpdateColor(newNode.ForeColor, color);

                // As with leaves, a checkable branch under a checked parent starts checked and
                // highlighted.
                bool? isParentChecked = tblNode.IsChecked;

                if ((isParentChecked == true) && (isNodeCheckable(newNode.ForeColor)))
                {
                    newNode.IsChecked = true;
                    UpdateFontStyle(newNode);
                }

                tblNode.Children.AddLast(newNode);

                // Descends into the new node, and ++count moves the recursive call to the next
                // level.
                GenerateIndicesNodesForSecondaryIndices(nodeDiff, newNode, strIndexList, prioritizedIndexList, secIdx, ++count, color);

            }
        }

        /// <summary>
        /// Blends an incoming color into a node's existing color. Purple stays Purple. Black taking
        /// Gray, or Gray taking Black, becomes Blue; otherwise Black and Gray take the incoming
        /// color. Blue taking Red, or Red taking Blue, Gray or Purple, becomes Purple; any other
        /// incoming color leaves Blue or Red as they are. Any other existing color is replaced by
        /// the incoming one. Example: a Black table node gets Red from a differing row and then
        /// Blue from a one-sided row, ending Purple.
        /// </summary>
        private ColorVal UpdateColor(ColorVal nodeColor, ColorVal color)
        {
            if (nodeColor == color)
            {
                return color;
            }

            if (nodeColor == ColorVal.Purple)
            {
                return nodeColor;
            }

            if (nodeColor == ColorVal.Black)
            {
                if (color == ColorVal.Gray)
                {
                    return ColorVal.Blue;
                }
                else
                {
                    return color;
                }
            }

            if (nodeColor == ColorVal.Blue)
            {
                if (color == ColorVal.Red)
                {
                    return ColorVal.Purple;
                }
            }
            else if (nodeColor == ColorVal.Gray)
            {
                if (color == ColorVal.Black)
                {
                    return ColorVal.Blue;
                }
                else
                {
                    return color;
                }
            }
            else if (nodeColor == ColorVal.Red)
            {
                if ((color == ColorVal.Blue) || (color == ColorVal.Gray) || (color == ColorVal.Purple))
                {
                    return ColorVal.Purple;
                }
            }
            else
            {
                return color;
            }

            return nodeColor;
        }

        /// <summary>
        /// Clears the tree and its model and names the TreeView after the compare type and side. It
        /// then replaces root with a new parentless root labelled with the file name without its
        /// folder. A compare type or side outside the listed cases leaves the name empty.
        /// </summary>
        private void InitializeTreeViews(DiffCompareType compareType, 
                                        DiffClick clickSide, 
                                        QSMFileTypeInfo fileInfo, 
                                        IDiffMergeDataProcessor acdbFile, 
                                        TreeView treeView, 
                                        ref RootCheckBoxTreeViewModel root)
        {
            CleanTreeView(treeView, root);
            string treeViewName = "";

            if (compareType == DiffCompareType.ALL)
            {
                if (clickSide == DiffClick.ON_LEFT)
                {
                    treeViewName = ACDB_LEFT_TREEVIEW_NAME;
                }
                else if (clickSide == DiffClick.ON_RIGHT)
                {
                    treeViewName = ACDB_RIGHT_TREEVIEW_NAME;
                }
            }
            else if (compareType == DiffCompareType.IGNORE_DEVICE)
            {
                if (clickSide == DiffClick.ON_LEFT)
                {
                    treeViewName = DEV_LEFT_TREEVIEW_NAME;
                }
                else if (clickSide == DiffClick.ON_RIGHT)
                {
                    treeViewName = DEV_RIGHT_TREEVIEW_NAME;
                }
            }
            else if (compareType == DiffCompareType.IGNORE_DEVICE_PAIR)
            {
                if (clickSide == DiffClick.ON_LEFT)
                {
                    treeViewName = DEVPAIR_LEFT_TREEVIEW_NAME;
                }
                else if (clickSide == DiffClick.ON_RIGHT)
                {
                    treeViewName = DEVPAIR_RIGHT_TREEVIEW_NAME;
                }
            }

            // The control's Name is set on the UI thread. Invoke waits, so the name is in place
            // before the root model is built.
            this.Dispatcher.Invoke(new Action(() =>
            {
                treeView.Name = treeViewName;
            }), DispatcherPriority.Background);

            FileInfo myFile = new FileInfo(fileInfo.FileName);
            string fileName = myFile.Name;

            // The new root goes back through ref. The previous root was only emptied by
            // CleanTreeView and is not reused.
            root = new RootCheckBoxTreeViewModel(null, fileName, treeViewName);
            root.ForeColor = ColorVal.Black;
        }

        /// <summary>
        /// Empties the model root's children directly and the control's items on the UI thread.
        /// Either argument may be null, in which case that part is skipped.
        /// </summary>
        private void CleanTreeView(TreeView treeView, CheckBoxTreeViewModel root)
        {
            if (root != null)
            {
                root.Children.Clear();
            }

            if (treeView != null)
            {
                this.Dispatcher.Invoke(new Action(() => 
                    {
                        treeView.Items.Clear(); 
                    }), DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Same clearing as CleanTreeView, for CheckBoxQwspTreeViewModel roots.
        /// </summary>
        private void CleanQwspTreeView(TreeView treeView, CheckBoxQwspTreeViewModel root)
        {
            if (root != null)
            {
                root.Children.Clear();
            }

            if (treeView != null)
            {
                this.Dispatcher.Invoke(new Action(() =>
                    {
                        treeView.Items.Clear();
                    }), DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Handles a check change on node. It rejects the change on nodes whose color cannot be
        /// checked. Otherwise it mirrors the change to the matching node under otherNodeRoot,
        /// spreads it to descendants on both sides and refreshes the ancestors of both nodes.
        /// Finally it enables both merge buttons only when some table has a pending pair in
        /// indexHashToMerge.
        /// </summary>
        private void TreeView_AfterCheck(DiffClick clickSide, 
                                         CheckBoxTreeViewModel node, 
                                         CheckBoxTreeViewModel otherNodeRoot,
                                         Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>> indexHashToMerge)
        {
            // Negating IsChecked undoes the change just made. For an indeterminate (null) state
            // the negation stays null.
            if (!isNodeCheckable(node.ForeColor))
            {
                node.IsChecked = !(node.IsChecked);
                return;
            }
            else
            {
                UpdateFontStyle(node);
            }

            CheckBoxTreeViewModel otherNode = null;
            otherNode = FindAnotherTreeNode(node, otherNodeRoot);

            // Without a counterpart nothing is mirrored or recorded, and the merge buttons keep
            // their current state.
            if (otherNode == null)
            {
                return;
            }
            else
            {
                otherNode.IsChecked = node.IsChecked;
                UpdateFontStyle(otherNode);
            }

            UpdateChildNodeCheckState(clickSide, node, otherNode, otherNodeRoot, node.IsChecked, indexHashToMerge);
            UpdateParentNodeCheckState(node, node.IsChecked);
            UpdateParentNodeCheckState(otherNode, node.IsChecked);
            
            // A table key can remain with an empty list after its pairs are unchecked, so the test
            // looks at list counts, not just at keys.
            bool isMergeActionNeeded = false;
            foreach (uint tblNode in indexHashToMerge.Keys)
            {
                if (indexHashToMerge[tblNode].Count > 0)
                {
                    isMergeActionNeeded = true;
                    break;
                }
            }

            m_leftToRightMergeBtn.IsEnabled = isMergeActionNeeded;
            m_rightToLeftMergeBtn.IsEnabled = isMergeActionNeeded;
        }
        /// <summary>
        /// Walks the subtree of treeNode and copies checkState to each checkable child and to its
        /// counterpart under otherTreeRoot. At a leaf where both nodes are ParamData leaves, it
        /// records or drops the pair. The pair is ordered left then right according to clickSide,
        /// so the dictionary key always comes from the left tree's node. Children that cannot be
        /// checked are skipped together with their whole subtree.
        /// </summary>
        private void UpdateChildNodeCheckState(DiffClick clickSide,
                                               CheckBoxTreeViewModel treeNode, 
                                               CheckBoxTreeViewModel otherNode,
                                               CheckBoxTreeViewModel otherTreeRoot, 
                                               bool? checkState,
                                               Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>> indexHashToMerge)
        {
            if (treeNode.Children.Count == 0)
            {
                if ((treeNode != null) && (otherNode != null) &&
                    (treeNode is ParamDataCheckBoxTreeViewModel) && (otherNode is ParamDataCheckBoxTreeViewModel))
                {
                    if (clickSide == DiffClick.ON_LEFT)
                    {
                        TryUpdateIndexHash(indexHashToMerge, (ParamDataCheckBoxTreeViewModel)treeNode, (ParamDataCheckBoxTreeViewModel)otherNode, treeNode.IsChecked);
                    }
                    else if (clickSide == DiffClick.ON_RIGHT)
                    {
                        TryUpdateIndexHash(indexHashToMerge, (ParamDataCheckBoxTreeViewModel)otherNode, (ParamDataCheckBoxTreeViewModel)treeNode, treeNode.IsChecked);
                    }
                }

                return;
            }

            foreach (CheckBoxTreeViewModel node in treeNode.Children)
            {
                if (isNodeCheckable(node.ForeColor))
                {
                    node.IsChecked = checkState;
                    UpdateFontStyle(node);
                    otherNode = FindAnotherTreeNode(node, otherTreeRoot);
                    otherNode.IsChecked = checkState;
                    UpdateFontStyle(otherNode);
                    UpdateChildNodeCheckState(clickSide, node, otherNode, otherTreeRoot, checkState, indexHashToMerge);
                }
            }
        }

        /// <summary>
        /// A checked node gets a yellow background. Unchecked and indeterminate nodes are reset to
        /// transparent.
        /// </summary>
        private void UpdateFontStyle(CheckBoxTreeViewModel node)
        {
            bool? isChecked = node.IsChecked;

            if ((isChecked != null) && ((bool)isChecked))
            {
                node.BackColor = ColorVal.Yellow;
            }
            else
            {
                node.BackColor = ColorVal.Transparent;
            }
        }

        /// <summary>
        /// Keeps the left/right leaf pairs chosen for merging, grouped per table under the left
        /// leaf's GetTblNodeVal. Checking appends the pair and creates the table's list on first
        /// use. Unchecking removes one equal pair if the table is present, and leaves the key even
        /// when its list empties. Checking the same pair twice stores it twice.
        /// </summary>
        private void TryUpdateIndexHash(Dictionary<uint, List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>> indexHashToMerge,
                                                  ParamDataCheckBoxTreeViewModel leftNode,
                                                  ParamDataCheckBoxTreeViewModel rightNode,
                                                  bool? checkState)
        {
            uint tblNodeVal = leftNode.GetTblNodeVal();

            // A null (indeterminate) state is treated like unchecked.
            if ((checkState != null) && ((bool)checkState))
            {
                if (!indexHashToMerge.ContainsKey(tblNodeVal))
                {
                    indexHashToMerge.Add(tblNodeVal, new List<KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>>());
                    indexHashToMerge[tblNodeVal].Add(new KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>(leftNode, rightNode));
                }
                else
                {
                    indexHashToMerge[tblNodeVal].Add(new KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>(leftNode, rightNode));
                }
            }
            else
            {
                if (indexHashToMerge.ContainsKey(tblNodeVal))
                {
                    indexHashToMerge[tblNodeVal].Remove(new KeyValuePair<ParamDataCheckBoxTreeViewModel, ParamDataCheckBoxTreeViewModel>(leftNode, rightNode));
                }
            }
        }
    }
}
