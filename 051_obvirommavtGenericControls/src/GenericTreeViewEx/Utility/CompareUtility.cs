/*
 * Compares two trees of BaseTreeViewModel nodes by turning each tree into a list of dotted
 * display-text paths in depth-first order and building an edit-distance table over the two path
 * lists. CompareTreeViewModels walks that table back from its bottom-right corner and fills one
 * map per tree, from each node to its counterpart and a DIFF_MODIFICATION code. Equal paths are
 * recorded as MATCHING and a diagonal step as REPLACED. A node present only on its own side is
 * recorded as INSERTION with a null counterpart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility
{
    /// <summary>
    /// This enum is to define the possible code information for the difference between two tree views
    /// </summary>
    internal enum DIFF_MODIFICATION
    {
        /// <summary>
        /// CompareTreeViewModels assigns only MATCHING, REPLACED and INSERTION; on both sides,
        /// INSERTION marks a node that has no counterpart in the other tree.
        /// </summary>
        INSERTION,      //insert new tree view node
        DELETION,       //delete tree view node
        MOVE,           //move tree view node around
        MATCHING,       //keep the current tree view node
        RENAMING,       //rename the current node
        REPLACED        //replace the current node
    };

    /// <summary>
    /// This class is to save the mapping information between trees
    /// </summary>
    internal class MatchingTreeViewModel
    {
        /// <summary>
        /// Code tells the difference relation
        /// </summary>
        public DIFF_MODIFICATION Modification{get; set;}

        /// <summary>
        /// This node has matching in the other tree
        /// </summary>
        public BaseTreeViewModel MatchedTreeViewModel { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="modification">code tells the difference relation</param>
        /// <param name="matchingTreeViewModel">this node has matching in the other tree</param>
        public MatchingTreeViewModel(DIFF_MODIFICATION modification, BaseTreeViewModel matchingTreeViewModel)
        {
            this.MatchedTreeViewModel = matchingTreeViewModel;
            this.Modification = modification;
        }
    }    

    /// <summary>
    /// Pairs a DIFF_MODIFICATION with an unsigned match value and has no behavior of its own.
    /// </summary>
    internal class MatchingNodePath
    {
        public DIFF_MODIFICATION Modification { get; set; }
        public uint MatchValue { get; set; }

        public MatchingNodePath(DIFF_MODIFICATION modification, uint matchValue)
        {
            MatchValue = matchValue;
            Modification = modification;
        }
    }

    /// <summary>
    /// This class is used to compare two node trees
    /// </summary>
    internal static class CompareUtility
    {
        /// <summary>
        /// Compare two node tree
        /// </summary>
        public static void CompareTreeViewModels(BaseTreeViewModel leftTreeViewModel, out Dictionary<BaseTreeViewModel, MatchingTreeViewModel> leftTreeViewMatchingMap, BaseTreeViewModel rightTreeViewModel, out Dictionary<BaseTreeViewModel, MatchingTreeViewModel> rightTreeViewMatchingMap)
        {
            //Get the node paths 
            List<KeyValuePair<string, BaseTreeViewModel>> leftTreeViewModelPathToNodeMap = GetNodePaths(leftTreeViewModel);
            List<KeyValuePair<string, BaseTreeViewModel>> rightTreeViewModelPathToNodeMap = GetNodePaths(rightTreeViewModel);
            List<string> leftNodePaths = new List<string>(leftTreeViewModelPathToNodeMap.Select(item => item.Key));
            List<string> rightNodePaths = new List<string>(rightTreeViewModelPathToNodeMap.Select(item => item.Key));

            //Get the matching matrix
            uint[][] matchingMatrix = GetMatchingMatrix(leftNodePaths, rightNodePaths);

            //Init matching dictionary
            leftTreeViewMatchingMap = new Dictionary<BaseTreeViewModel, MatchingTreeViewModel>();
            rightTreeViewMatchingMap = new Dictionary<BaseTreeViewModel, MatchingTreeViewModel>();

            int i, j;
            // i and j count the left and right paths that are still unassigned; the loop stops
            // once either side is used up, and the leftovers are handled after it. Each index is
            // consumed once, so each node gets one map entry, unless the same node object appears
            // twice in a tree, in which case Add throws ArgumentException.
            for (i = leftNodePaths.Count, j = rightNodePaths.Count; i != 0 && j != 0;  )
            {
                // Equal paths are taken diagonally without consulting the table; in that case the
                // cell equals its diagonal neighbour, so the walk stays on a cheapest route.
                if (leftNodePaths[i-1] == rightNodePaths[j-1])
                {
                    leftTreeViewMatchingMap.Add(leftTreeViewModelPathToNodeMap[i - 1].Value, new MatchingTreeViewModel(
                        DIFF_MODIFICATION.MATCHING, rightTreeViewModelPathToNodeMap[j - 1].Value));
                    rightTreeViewMatchingMap.Add(rightTreeViewModelPathToNodeMap[j - 1].Value, new MatchingTreeViewModel(
                        DIFF_MODIFICATION.MATCHING, leftTreeViewModelPathToNodeMap[i - 1].Value));
                    --i;
                    --j;
                }
                else
                {
                    //Start adding
                    uint x = matchingMatrix[i - 1][j];
                    uint y = matchingMatrix[i - 1][j - 1];
                    uint z = matchingMatrix[i][j - 1];
                    // x is the cell above (one fewer left path), y the diagonal and z the cell to
                    // the left; on ties x wins over y and y over z. Example: left paths [A, A.B]
                    // and right paths [A, A.C] give x = 1, y = 0, z = 1 at (2, 2), so A.B and A.C
                    // are paired as REPLACED, then A matches A.
                    uint minimal = Math.Min(x, Math.Min(y, z));
                    if (minimal == x)
                    {
                        // Stepping up leaves j unchanged, so this left node gets no counterpart.
                        leftTreeViewMatchingMap.Add(leftTreeViewModelPathToNodeMap[i - 1].Value, new MatchingTreeViewModel(
                        DIFF_MODIFICATION.INSERTION, null));
                        --i;
                    }
                    else if (minimal == y)
                    {
                        leftTreeViewMatchingMap.Add(leftTreeViewModelPathToNodeMap[i - 1].Value, new MatchingTreeViewModel(
                        DIFF_MODIFICATION.REPLACED, rightTreeViewModelPathToNodeMap[j - 1].Value));
                        rightTreeViewMatchingMap.Add(rightTreeViewModelPathToNodeMap[j - 1].Value, new MatchingTreeViewModel(
                        DIFF_MODIFICATION.REPLACED, leftTreeViewModelPathToNodeMap[i - 1].Value));
                        --i;
                        --j;
                    }
                    else
                    {
                        rightTreeViewMatchingMap.Add(rightTreeViewModelPathToNodeMap[j - 1].Value, new MatchingTreeViewModel(
                        DIFF_MODIFICATION.INSERTION, null));                        
                        --j;
                    }
                }
            }

            // After the main loop at most one of i and j is non-zero, and the remaining nodes on
            // that side are marked INSERTION.
            if (j != 0)
            {
                for( ; j != 0; --j )
                {
                    rightTreeViewMatchingMap.Add(rightTreeViewModelPathToNodeMap[j - 1].Value, new MatchingTreeViewModel(
                        DIFF_MODIFICATION.INSERTION, null));
                }
            }

            if (i != 0)
            {
                for (; i != 0; --i)
                {
                    leftTreeViewMatchingMap.Add(leftTreeViewModelPathToNodeMap[i - 1].Value, new MatchingTreeViewModel(
                        DIFF_MODIFICATION.INSERTION, null));
                }
            }
        }

        /// <summary>
        /// Recursively get all path from current tree view model
        /// </summary>
        /// <param name="baseTreeViewModel"></param>
        /// <returns></returns>
        public static List<KeyValuePair<string, BaseTreeViewModel>> GetNodePaths(BaseTreeViewModel baseTreeViewModel)
        {
            List<KeyValuePair<string, BaseTreeViewModel>> nodePathToTreeViewModelMap = new List<KeyValuePair<string, BaseTreeViewModel>>();
            // The root's path is its own DisplayText, and each descendant adds "." and its
            // DisplayText in pre-order, so a parent is listed before its children. Example: root A
            // with children B (which has child D) and C gives A, A.B, A.B.D, A.C.
            nodePathToTreeViewModelMap.Add(new KeyValuePair<string, BaseTreeViewModel>(baseTreeViewModel.DisplayText, baseTreeViewModel));
            GetNodePathRecur(baseTreeViewModel, baseTreeViewModel.DisplayText, nodePathToTreeViewModelMap);
            return nodePathToTreeViewModelMap;
        }

        private static void GetNodePathRecur(BaseTreeViewModel currentTreeViewModel, 
            string currentPath, 
            List<KeyValuePair<string, BaseTreeViewModel>> nodePathToTreeViewModelMap)
        {
            foreach (BaseTreeViewModel childTreeNode in currentTreeViewModel.ChildNodes)
            {
                // Two siblings with the same DisplayText get the same path, so the comparison
                // cannot tell them apart.
                string newPath = currentPath + "." + childTreeNode.DisplayText;
                nodePathToTreeViewModelMap.Add(new KeyValuePair<string, BaseTreeViewModel>(newPath, childTreeNode));
                GetNodePathRecur(childTreeNode, newPath, nodePathToTreeViewModelMap);
            }
        }

        

        //Calculate the difference between two node path lists
        private static uint[][] GetMatchingMatrix(List<string> leftNodePaths, List<string> rightNodePaths)
        {
            // matchingMatrix[i][j] holds the edit distance between the first i left paths and the
            // first j right paths; row 0 and column 0 hold the cost of building one prefix from
            // nothing.
            uint[][] matchingMatrix = new uint[leftNodePaths.Count + 1][];

            for (int k = 0; k < leftNodePaths.Count + 1; ++k )
            {
                matchingMatrix[k] = new uint[rightNodePaths.Count + 1];
            }

            for( uint i = 0; i < leftNodePaths.Count + 1; ++i)
            {
                matchingMatrix[i][0] = i;
            }

            for (uint i = 0; i < rightNodePaths.Count + 1; ++i)
            {
                matchingMatrix[0][i] = i;
            }

            for (int i = 1; i < leftNodePaths.Count + 1; ++i)
            {
                for (int j = 1; j < rightNodePaths.Count + 1; ++j)
                {
                    if (leftNodePaths[i - 1] == rightNodePaths[j - 1])
                    {
                        matchingMatrix[i][j] = matchingMatrix[i - 1][j - 1];
                    }
                    else
                    {
                        // A mismatch costs 1 plus the smallest of the diagonal, left and upper
                        // cells, while equal paths carry the diagonal value over unchanged.
                        uint removed = matchingMatrix[i - 1][j - 1] + 1;
                        uint inserted = matchingMatrix[i][j - 1] + 1;
                        uint replaced = matchingMatrix[i - 1][j] + 1;

                        matchingMatrix[i][j] = Math.Min(removed, Math.Min(inserted, replaced));
                    }
                }
            }

            // The table is (left count + 1) by (right count + 1), so time and memory grow with the
            // product of the two node counts.
            return matchingMatrix;
        }        
    }
}
