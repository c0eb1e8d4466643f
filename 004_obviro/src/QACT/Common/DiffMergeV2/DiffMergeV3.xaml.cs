/*
 * Compares two loaded ACDB files table by table and builds two mirrored checkbox trees, one per
 * file. GetMasterTblDefinitions merges the table definitions of both sides into one map from table
 * ID to a DiffCodes classification. CompareAndGeneratePrimaryIndicesTrees walks that map, reads
 * each table's primary-index list from both files and hangs one pair of nodes per index under
 * matching left and right table nodes. Secondary-index data is fetched per primary-index node
 * through ComparePrimaryIndicesData, either to build child nodes or only to recolor the node and
 * its ancestors. FindAnotherTreeNode maps a node to the same position in the other tree, so both
 * trees must keep the same shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.QACT.Controller;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Xml.Serialization;
using Application = System.Windows.Application;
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
        /// Classifies every table ID in two passes. The left pass marks internal tables IGNORE and
        /// remembers them, marks visible ones LEFT_UNIQUE and skips hidden ones. The right pass
        /// then adds new IDs or reclassifies shared ones. Example: left {5 normal, 7 internal with
        /// ExternalTableID 9}, right {5 normal, 7 normal, 8 hidden} gives 5 = SAME, 7 =
        /// LEFT_INTERNAL, 9 = IGNORE, and no entry for 8. A duplicate TableID inside the left list
        /// makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private void GetMasterTblDefinitions(List<TableDefinition> leftTblDef, List<TableDefinition> rightTblDef, out Dictionary<uint, DiffCodes> masterTblDef)
        {
            masterTblDef = new Dictionary<uint, DiffCodes>();
            var leftTableExclusive = DiffCodes.LEFT_UNIQUE;
            var rightCommonOrSingle = DiffCodes.RIGHT_UNIQUE;
            List<TableDefinition> internalExternalTables = new List<TableDefinition>();
            foreach (var lTbl in leftTblDef)
            {
                if (lTbl == null)
                    continue;
                if (lTbl.IsInternalTbl)
                {
                    masterTblDef.Add(lTbl.TableID, DiffCodes.IGNORE);
                    internalExternalTables.Add(lTbl);
                }
                else if (!lTbl.IsHidden)
                    masterTblDef.Add(lTbl.TableID, leftTableExclusive);
            }

            foreach (var rTbl in rightTblDef)
            {
                if (rTbl == null)
                    continue;

                // An ID the left pass did not record is new here. Internal tables get IGNORE,
                // visible ones RIGHT_UNIQUE, and hidden ones are left out of the map.
                if (!masterTblDef.ContainsKey(rTbl.TableID))
                {
                    if (rTbl.IsInternalTbl)
                        masterTblDef.Add(rTbl.TableID, DiffCodes.IGNORE);
                    else if (!rTbl.IsHidden)
                        masterTblDef.Add(rTbl.TableID, rightCommonOrSingle);
                }
                else
                {
                    // This ID was internal on the left. If the right table is internal too, the ID
                    // stays IGNORE. Otherwise the right table is the external one sharing that ID.
                    if (internalExternalTables.Count > 0 && internalExternalTables.Find(t => t.TableID == rTbl.TableID) != null)
                    {
                        // Both External and internal table
                        if (rTbl.IsInternalTbl)
                        {
                            masterTblDef[rTbl.TableID] = DiffCodes.IGNORE;
                            continue;
                        }
                        else
                        {
                            // The ID becomes LEFT_INTERNAL, and the left table's ExternalTableID
                            // is forced to IGNORE, being added if it is not there yet. That
                            // nullable ID must have a value here, or .Value throws.
                            masterTblDef[rTbl.TableID] = DiffCodes.LEFT_INTERNAL;
                            // External table is shared between External and Internal tables
                            var lExtTbl = leftTblDef.Find(t => t.TableID == rTbl.TableID);
                            var internalId = lExtTbl.ExternalTableID.Value;
                            if (!masterTblDef.ContainsKey(internalId))
                                masterTblDef.Add(internalId, DiffCodes.IGNORE);
                            else
                                masterTblDef[internalId] = DiffCodes.IGNORE;

                            continue;
                        }
                    }
                    // Here the ID already exists and was not internal on the left. An internal
                    // right table turns it into RIGHT_INTERNAL and forces its ExternalTableID
                    // partner to IGNORE.
                    if (rTbl.IsInternalTbl)
                    {
                        masterTblDef[rTbl.TableID] = DiffCodes.RIGHT_INTERNAL;

                        // External table is shared between External and Internal tables
                        var externalId = rTbl.ExternalTableID.Value;
                        if (!masterTblDef.ContainsKey(externalId))
                            masterTblDef.Add(externalId, DiffCodes.IGNORE);
                        else
                            masterTblDef[externalId] = DiffCodes.IGNORE;
                    }
                    else
                    {
                        // Both sides hold a non-internal table with this ID, so it becomes SAME
                        // unless an earlier step set it to IGNORE. IsHidden is not checked on this
                        // path.
                        if (masterTblDef[rTbl.TableID] != DiffCodes.IGNORE) // Do not overwrite internal table
                            masterTblDef[rTbl.TableID] = DiffCodes.SAME; // Common table
                    }
                }
            }
        }
        /// <summary>
        /// Builds the top two levels of both trees: table nodes and their primary-index nodes. It
        /// reads both definition lists, builds the master map, initializes both trees, and then
        /// handles each table according to compareType. ALL compares the whole index lists.
        /// IGNORE_DEVICE and IGNORE_DEVICE_PAIR look up only leftPrimaryIds and rightPrimaryIds. No
        /// branch calls CreateTreeListForPrimaryIndices for IDs coded IGNORE, LEFT_INTERNAL or
        /// RIGHT_INTERNAL.
        /// </summary>
        private void CompareAndGeneratePrimaryIndicesTrees(DiffCompareType compareType,
                TreeView leftTreeView, ref RootCheckBoxTreeViewModel leftRoot,
                TreeView rightTreeView, ref RootCheckBoxTreeViewModel rightRoot, PrimaryIndices leftPrimaryIds = null, PrimaryIndices rightPrimaryIds = null)
        {
            List<TableDefinition> leftTblDef;
            List<TableDefinition> rightTblDef;
            Dictionary<uint, DiffCodes> masterTblDef;

            leftTblDef = null;
            rightTblDef = null;

            m_leftACDBFile.GetTableDefinitions(out leftTblDef);

            m_rightACDBFile.GetTableDefinitions(out rightTblDef);

            GetMasterTblDefinitions(leftTblDef, rightTblDef, out masterTblDef);

            InitializeTreeViews(compareType, DiffClick.ON_LEFT, m_curLeftLoadedFile, m_leftACDBFile, leftTreeView, ref leftRoot);
            InitializeTreeViews(compareType, DiffClick.ON_RIGHT, m_curRightLoadedFile, m_rightACDBFile, rightTreeView, ref rightRoot);
            // tblIndex counts every key, skipped tables included, so the status text "(n/total)"
            // measures progress against the full map size.
            int tblIndex = 0;

            foreach (var tblId in masterTblDef.Keys)
            {
                tblIndex++;
                string leftTblName = "";
                string rightTblName = "";
                
                var lTmpTis = leftTblDef.Find(x => x.TableID == tblId);

                if (lTmpTis != null)
                    leftTblName = lTmpTis.TableName;

                var rTmpTis = rightTblDef.Find(x => x.TableID == tblId);

                if (rTmpTis != null)
                    rightTblName = rTmpTis.TableName;                

                // These two checks apply only when both sides define the table; a table hidden on
                // one side only is still processed.
                if (lTmpTis != null && rTmpTis != null && lTmpTis.IsHidden && rTmpTis.IsHidden)
                    continue;//if both tables are external and external is hidden then no need to show this table

                if (lTmpTis != null && rTmpTis != null && lTmpTis.HideExternal && rTmpTis.HideExternal)
                    continue;

                // A table found on one side only takes its name from that side, so both panels
                // show the same label for it.
                if (leftTblName == "" && rightTblName != "")
                    leftTblName = rightTblName;
                if (rightTblName == "" && leftTblName != "")
                    rightTblName = leftTblName;

                CheckBoxTreeViewModel leftTblNode = new TableCheckBoxTreeViewModel(leftRoot, leftTblName, tblId);
                CheckBoxTreeViewModel rightTblNode = new TableCheckBoxTreeViewModel(rightRoot, rightTblName, tblId);
                List<PrimaryIndices> leftPrimaryIndices = null;
                List<PrimaryIndices> rightPrimaryIndices = null;

                // Both index lists are fetched for every table, even when the branch below uses
                // only one of them.
                m_leftACDBFile.GetPrimaryIndicesList(m_curLeftLoadedFile, tblId, out leftPrimaryIndices);
                m_rightACDBFile.GetPrimaryIndicesList(m_curRightLoadedFile, tblId, out rightPrimaryIndices);

                if (compareType == DiffCompareType.ALL)
                {
                    if (masterTblDef[tblId] == DiffCodes.SAME) // Common in both inside the tables
                    {
                        // common gathers the right-side matches found in the left pass, so the
                        // right pass can skip them.
                        List<PrimaryIndices> common = new List<PrimaryIndices>();


                        int leftRowIndex = 0;
                        // The progress maximum is left count plus right count. A match advances
                        // the counter by 2, one for each side's entry, and a unique entry by 1, so
                        // the counter ends at the maximum. Example: 3 left and 2 right entries
                        // with 2 matches give 2+2+1 = 5 = 0+5.
                        SetMinMaxForProgressBar(0, leftPrimaryIndices.Count + rightPrimaryIndices.Count);
                        foreach (var leftDataSetInstance in leftPrimaryIndices)
                        {
                            DiffCodes diffCodeData = DiffCodes.LEFT_UNIQUE;
                            // Matching uses the == comparison of PrimaryIndices. Find returns the
                            // first match, or null if there is none.
                            var rightDataSetInstance = rightPrimaryIndices.Find(x => x == leftDataSetInstance);
                            if (rightDataSetInstance != null) // There is match between left and right sets
                            {
                                diffCodeData = DiffCodes.SAME;
                                common.Add(rightDataSetInstance);

                                leftRowIndex += 2;
                            }
                            else
                            {
                                diffCodeData = DiffCodes.LEFT_UNIQUE;
                                leftRowIndex++;
                                
                            }
                            SetStatusLabel("Comparing table: " + leftTblName + " (" + tblIndex + "/" + masterTblDef.Keys.Count + ")");
                            CreateTreeListForPrimaryIndices(compareType, masterTblDef[tblId], lTmpTis, rTmpTis, leftDataSetInstance, rightDataSetInstance, diffCodeData, ref leftTblNode, ref rightTblNode);
                            UpdateProgressBar(leftRowIndex);
                        }
                        // Only right entries absent from common are added, as RIGHT_UNIQUE with a
                        // null left instance; matched ones were already added as SAME pairs.
                        foreach (var rightDataSetInstance in rightPrimaryIndices)
                        {
                            DiffCodes diffCodeData = DiffCodes.RIGHT_UNIQUE;
                            PrimaryIndices leftDataSetInstance = null;

                            bool isFound = false;
                            foreach (var commonInstance in common)
                            {
                                if (rightDataSetInstance == commonInstance)
                                {
                                    isFound = true;
                                    break;
                                }
                            }

                            if (isFound == false)
                            {
                                diffCodeData = DiffCodes.RIGHT_UNIQUE;
                                leftRowIndex++;
                                SetStatusLabel("Comparing table: " + leftTblName + " (" + tblIndex + "/" + masterTblDef.Keys.Count + ")");
                                CreateTreeListForPrimaryIndices(compareType, masterTblDef[tblId], lTmpTis, rTmpTis,
                                            leftDataSetInstance, rightDataSetInstance, diffCodeData, ref leftTblNode, ref rightTblNode);
                                UpdateProgressBar(leftRowIndex);

                            }
                        }

                    }
                    else if (masterTblDef[tblId] == DiffCodes.LEFT_UNIQUE) // Present in Left table only
                    {
                        // The table exists on the left only, so every index is LEFT_UNIQUE and
                        // pairs with a null right instance. The RIGHT_UNIQUE branch below mirrors
                        // this.
                        int rowIndex = 0;
                        SetMinMaxForProgressBar(0, leftPrimaryIndices.Count);
                        foreach (var leftDataSetInstance in leftPrimaryIndices)
                        {
                            DiffCodes diffCodeData = DiffCodes.LEFT_UNIQUE;
                            PrimaryIndices rightDataSetInstance = null;
                            rowIndex++;
                            CreateTreeListForPrimaryIndices(compareType, masterTblDef[tblId], lTmpTis, rTmpTis,
                                    leftDataSetInstance, rightDataSetInstance, diffCodeData, ref leftTblNode, ref rightTblNode);
                            UpdateProgressBar(rowIndex);
                        }
                    }
                    else if (masterTblDef[tblId] == DiffCodes.RIGHT_UNIQUE) // Present in Right table only
                    {
                        int rowIndex = 0;
                        SetMinMaxForProgressBar(0, rightPrimaryIndices.Count);
                        foreach (var rightDataSetInstance in rightPrimaryIndices)
                        {
                            DiffCodes diffCodeData = DiffCodes.RIGHT_UNIQUE;
                            PrimaryIndices leftDataSetInstance = null;
                            rowIndex++;
                            CreateTreeListForPrimaryIndices(compareType, masterTblDef[tblId], lTmpTis, rTmpTis,
                                    leftDataSetInstance, rightDataSetInstance, diffCodeData, ref leftTblNode, ref rightTblNode);
                            UpdateProgressBar(rowIndex);
                        }
                    }
                }
                else if (compareType == DiffCompareType.IGNORE_DEVICE || compareType == DiffCompareType.IGNORE_DEVICE_PAIR)
                {

                    // In the device-filter modes only tables coded SAME, LEFT_UNIQUE or
                    // RIGHT_UNIQUE are considered. The type check uses the left definition when
                    // there is one and the right one otherwise.
                    if (masterTblDef[tblId] == DiffCodes.SAME || masterTblDef[tblId] == DiffCodes.LEFT_UNIQUE || masterTblDef[tblId] == DiffCodes.RIGHT_UNIQUE)
                    {
                        TableDefinition singleTable = null;
                        singleTable = lTmpTis == null ? rTmpTis : lTmpTis;
                        if (singleTable != null)
                        {
                            // IGNORE_DEVICE keeps only DEVICE_BASED tables, and IGNORE_DEVICE_PAIR
                            // keeps only DEVICE_PAIR_BASED tables. Every other table is skipped.
                            if (compareType == DiffCompareType.IGNORE_DEVICE)
                            {
                                if (singleTable.Type != TABLE_TYPE.DEVICE_BASED)
                                    continue;
                            }
                            else if (compareType == DiffCompareType.IGNORE_DEVICE_PAIR)
                            {
                                if (singleTable.Type != TABLE_TYPE.DEVICE_PAIR_BASED)
                                    continue;
                            }
                        }

                        // Only the one requested index is looked up on each side. It is skipped
                        // when neither side has it and otherwise classified by presence. Example:
                        // found on the left only gives LEFT_UNIQUE.
                        PrimaryIndices leftDataSetInstance = leftPrimaryIndices.Find(x => x == leftPrimaryIds);
                        PrimaryIndices rightDataSetInstance = rightPrimaryIndices.Find(x => x == rightPrimaryIds);
                        DiffCodes diffCodeData = DiffCodes.LEFT_UNIQUE;
                        if (leftDataSetInstance == null && rightDataSetInstance == null)
                            continue;
                        else if (leftDataSetInstance != null && rightDataSetInstance == null)
                            diffCodeData = DiffCodes.LEFT_UNIQUE;
                        else if (leftDataSetInstance == null && rightDataSetInstance != null)
                            diffCodeData = DiffCodes.RIGHT_UNIQUE;
                        else
                            diffCodeData = DiffCodes.SAME;

                        SetStatusLabel("Comparing table: " + leftTblName + " (" + tblIndex + "/" + masterTblDef.Keys.Count + ")");
                        CreateTreeListForPrimaryIndices(compareType, masterTblDef[tblId], lTmpTis, rTmpTis,
                                        leftDataSetInstance, rightDataSetInstance, diffCodeData, ref leftTblNode, ref rightTblNode);
                    }
                }

                // A table node is attached to its root only if it received index nodes. Each side
                // is checked on its own, so tables with nothing to show do not appear.
                if (leftTblNode.Children.Count > 0)
                {
                    leftRoot.Children.AddLast(leftTblNode);
                }

                if (rightTblNode.Children.Count > 0)
                {
                    rightRoot.Children.AddLast(rightTblNode);
                }

                leftTblNode.ClearIndices();
                rightTblNode.ClearIndices();
            }

            // Dispatcher.Invoke runs this on the UI thread at Background priority and waits for
            // it. It clears the loading text, shows both trees and hides the status borders.
            Dispatcher.Invoke(new Action(() =>
            {
                // Remove loading page
                m_labelLeftPanel.Text = "";
                leftTreeView.Visibility = Visibility.Visible;
                m_leftPanelStatusBorder.Visibility = Visibility.Hidden;
                m_labelRightPanel.Text = "";
                rightTreeView.Visibility = Visibility.Visible;
                m_rightPanelStatusBorder.Visibility = Visibility.Hidden;
            }), DispatcherPriority.Background);

            // The flag is false only around the two IsExpanded assignments, so any code reading it
            // during them sees false; it is set back to true afterwards.
            m_isTriggerFromUI = false;
            leftRoot.IsExpanded = true;
            rightRoot.IsExpanded = true;
            m_isTriggerFromUI = true;
        }

        /// <summary>
        /// Fetches one primary index's secondary data lazily and builds its child nodes on both
        /// sides. Both nodes' parents must be TableCheckBoxTreeViewModel, or the casts throw
        /// InvalidCastException. The diff type passed on is always ALL, and isTreeExpanded is
        /// forwarded to each created child.
        /// </summary>
        private void CompareAndGenerateSecondaryIndicesTrees(ref PrimaryIndicesCheckBoxTreeViewModel leftPrimaryIdxNode,
                ref PrimaryIndicesCheckBoxTreeViewModel rightPrimaryIdxNode, bool isTreeExpanded = false)
        {
            // A left node that already has children counts as populated; the right node's children
            // are not checked.
            if (leftPrimaryIdxNode.Children.Count > 0)
                return;

            uint leftTblID = ((TableCheckBoxTreeViewModel)(leftPrimaryIdxNode.Parent)).TableID;
            uint rightTblID = ((TableCheckBoxTreeViewModel)(rightPrimaryIdxNode.Parent)).TableID;
            ComparisionInfo compareData = null;
            var diffCompareInfo = DiffCompareType.ALL;

            // A single call compares the two rows, and each entry of compareData.Data carries the
            // left data, the right data and a DiffCode.
            m_leftACDBFile.ComparePrimaryIndicesData(m_curLeftLoadedFile, leftTblID, leftPrimaryIdxNode.PrimaryIndices,
                    m_curRightLoadedFile, m_rightACDBFile.SessionManager, rightTblID, rightPrimaryIdxNode.PrimaryIndices, out compareData);

            if (compareData != null)
            {
                List<TableDefinition> leftTblsDef = null;
                List<TableDefinition> rightTblsDef = null;

                m_leftACDBFile.GetTableDefinitions(out leftTblsDef);

                m_rightACDBFile.GetTableDefinitions(out rightTblsDef);

                var leftTableDef = leftTblsDef.Find(x => x.TableID == leftTblID);
                var rightTableDef = rightTblsDef.Find(x => x.TableID == rightTblID);

                // Each entry of compareData.Data adds one child to each side through
                // CreateTreeListForSecondaryIndices.
                foreach (var key in compareData.Data.Keys)
                {
                    var uniqueData = compareData.Data[key];
                    CreateTreeListForSecondaryIndices(diffCompareInfo, leftTableDef, rightTableDef, uniqueData.LeftACDBData, uniqueData.RightACDBData, uniqueData.DiffCode, ref leftPrimaryIdxNode, ref rightPrimaryIdxNode, isTreeExpanded);
                }
            }
            // IsParsed is set even when compareData is null, so a node with no differences is
            // still marked as fetched.
            leftPrimaryIdxNode.IsParsed = true; //-- indicates data is fetched, these two lines are added for lazy fetching
            rightPrimaryIdxNode.IsParsed = true;
        }

        /// <summary>
        /// Runs the same comparison as CompareAndGenerateSecondaryIndicesTrees but builds no child
        /// nodes. It only folds each entry's diff color into the foreground of the primary-index
        /// node, its table node and that table's parent, on each side. IsParsed is not set, so the
        /// full build can still run later for this node.
        /// </summary>
        private void CompareSecondaryIndicesTrees(ref PrimaryIndicesCheckBoxTreeViewModel leftPrimaryIdxNode,
                ref PrimaryIndicesCheckBoxTreeViewModel rightPrimaryIdxNode)
        {
            if (leftPrimaryIdxNode.Children.Count > 0)
                return;

            uint leftTblID = ((TableCheckBoxTreeViewModel)(leftPrimaryIdxNode.Parent)).TableID;
            uint rightTblID = ((TableCheckBoxTreeViewModel)(rightPrimaryIdxNode.Parent)).TableID;
            ComparisionInfo compareData = null;

            m_leftACDBFile.ComparePrimaryIndicesData(m_curLeftLoadedFile, leftTblID, leftPrimaryIdxNode.PrimaryIndices,
                    m_curRightLoadedFile, m_rightACDBFile.SessionManager, rightTblID, rightPrimaryIdxNode.PrimaryIndices, out compareData);

            if (compareData != null)
            {
                List<TableDefinition> leftTblsDef = null;
                List<TableDefinition> rightTblsDef = null;

                m_leftACDBFile.GetTableDefinitions(out leftTblsDef);

                m_rightACDBFile.GetTableDefinitions(out rightTblsDef);

                var leftTableDef = leftTblsDef.Find(x => x.TableID == leftTblID);
                var rightTableDef = rightTblsDef.Find(x => x.TableID == rightTblID);

                foreach (var key in compareData.Data.Keys)
                {
                    var uniqueData = compareData.Data[key];
                    ColorVal leftBackColor = new ColorVal(), rightBackColor = new ColorVal();

                    // Each DiffCode maps to a separate left color and right color, so the two
                    // trees can be colored differently for the same entry.
                    GetColorBasedOnDiffCode(uniqueData.DiffCode, out leftBackColor, out rightBackColor);

                    // UpdateColor combines the node's current color with the entry's color. Every
                    // entry in the loop passes through it in turn.
                    leftPrimaryIdxNode.ForeColor = UpdateColor(leftPrimaryIdxNode.ForeColor, leftBackColor);
                    rightPrimaryIdxNode.ForeColor = UpdateColor(rightPrimaryIdxNode.ForeColor, rightBackColor);

                    // Only two ancestor levels are updated: the table node and its parent.
                    var tmpParent = leftPrimaryIdxNode.Parent;
                    var tmpRightParent = rightPrimaryIdxNode.Parent;
                    if (tmpParent != null)
                    {
                        tmpParent.ForeColor = UpdateColor(tmpParent.ForeColor, leftBackColor);

                        var rootNode = tmpParent.Parent;
                        if (rootNode != null)
                        {
                            rootNode.ForeColor = UpdateColor(rootNode.ForeColor, leftBackColor);
                        }
                    }
                    if (tmpRightParent != null)
                    {
                        tmpRightParent.ForeColor = UpdateColor(tmpRightParent.ForeColor, rightBackColor);
                        
                        var rootNode  = tmpRightParent.Parent;
                        if (rootNode != null)
                        {
                            rootNode.ForeColor = UpdateColor(rootNode.ForeColor, rightBackColor);
                        }
                    }
                }                
            }
            // After the comparison, both primary-index nodes are set to the normal font style,
            // whether or not data was returned.
            leftPrimaryIdxNode.FontStyle = FontStyleEnum.Normal;
            rightPrimaryIdxNode.FontStyle = FontStyleEnum.Normal;
        }

        /// <summary>
        /// Finds the node at the same position in the other tree. It records the child index at
        /// each level from clickedNode up to its root; inserting at 0 keeps the list in
        /// root-to-leaf order. It then replays that path from root. Example: the third child of the
        /// root's second table gives [1, 2], so the result is root.Children[1].Children[2].
        /// </summary>
        private CheckBoxTreeViewModel FindAnotherTreeNode(CheckBoxTreeViewModel clickedNode, CheckBoxTreeViewModel root)
        {
            try
            {
                CheckBoxTreeViewModel currentItem = clickedNode;
                List<int> indices = new List<int>();
                while (currentItem.Parent != null)
                {
                    indices.Insert(0, currentItem.Parent.GetIndex(currentItem));
                    currentItem = currentItem.Parent;
                }

                CheckBoxTreeViewModel targetItem = null;
                targetItem = root;
                for (int i = 0; i < indices.Count; i++)
                {
                    // ElementAt throws when the other tree has fewer children at some level; the
                    // catch below turns that into a null result.
                    targetItem = targetItem.Children.ElementAt(indices[i]);
                }
                // A clickedNode without a parent yields an empty path, so root itself is returned.
                return targetItem;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
