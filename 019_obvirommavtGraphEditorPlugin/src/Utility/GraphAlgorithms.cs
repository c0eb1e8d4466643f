using obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace obviro.mm.avt.GraphEditorPlugin.Utility
{
    /// <summary>
    /// Column layout helpers. Subgraphs and modules use the same scheme in two copies: a
    /// depth-first topological order, then longest-path column assignment, then rows by list order
    /// within each column. Keep both copies in step when changing one.
    /// </summary>
    internal static class GraphAlgorithms
    {
        /// <summary>
        /// Assigns column and row positions to the subgraphs based on a topological ordering
        /// </summary>
        /// <param name="subGraphViewModelsList"></param>
        /// <param name="connectionInfoList"></param>
        public static void UpdateSubGraphViewModelsWithPositions(IList<SubGraphDataViewModel> subGraphViewModelsList,
                            IList<SubGraphConnectionViewModel> connectionInfoList,
                            out int numberOfColumns,
                            out int numberOfRows)
        {
            // This needs every IsVisited to be false and every ColumnNumber to start at 0. Neither
            // is reset here, so running again on the same view models yields an empty order and
            // numberOfColumns comes back as 1.
            Stack<SubGraphDataViewModel> orderedSubGraphViewModelsList =
                            TopologicalSort(subGraphViewModelsList, connectionInfoList);

            int maxColumn = 0;
            // The stack pops sources first, so a node's column is final before it is passed to its
            // successors. The column is the longest path from a source: with A→B, B→C and A→C, A
            // gets 0, B gets 1 and C gets max(1, 2) = 2. With a cycle the order is no longer
            // topological, and columns along the cycle follow pop order.
            while (orderedSubGraphViewModelsList.Count > 0)
            {
                SubGraphDataViewModel currentSubGraphViewModel = orderedSubGraphViewModelsList.Pop();
                var neighbourSubGraphViewModelsList = GetNeighbourSubGraphViewModelsList(currentSubGraphViewModel,
                                                        subGraphViewModelsList, connectionInfoList);
                foreach (var subGraphViewModel in neighbourSubGraphViewModelsList)
                {
                    // Max keeps the deepest column over all incoming edges. A subgraph connected
                    // to itself raises its own column by one.
                    subGraphViewModel.ColumnNumber = Math.Max(subGraphViewModel.ColumnNumber,
                                                              currentSubGraphViewModel.ColumnNumber + 1);
                    maxColumn = Math.Max(maxColumn, subGraphViewModel.ColumnNumber);
                }
            }

            // Rows are numbered by position in the input list within each column, and numberOfRows
            // is the tallest column. Columns holding 2, 3 and 1 entries give numberOfRows 3. An
            // empty list gives 1 column and 0 rows.
            numberOfRows = 0;
            for (int i = 0; i <= maxColumn; i++)
            {
                // Each column rescans the whole list, costing columns × nodes comparisons.
                var subGraphsInCurrentColumn = subGraphViewModelsList.Where(item => item.ColumnNumber == i);
                int rowNumber = 0;
                foreach (var subGraphViewModel in subGraphsInCurrentColumn)
                {
                    subGraphViewModel.RowNumber = rowNumber;
                    rowNumber++;
                }
                numberOfRows = Math.Max(numberOfRows, rowNumber);
            }
            numberOfColumns = maxColumn + 1;
        }

        /// <summary>
        /// TopologicalSort
        /// </summary>
        /// <param name="subGraphViewModelsList"></param>
        /// <param name="connectionInfoList"></param>
        /// <returns></returns>
        private static Stack<SubGraphDataViewModel> TopologicalSort(IList<SubGraphDataViewModel> subGraphViewModelsList,
                                IList<SubGraphConnectionViewModel> connectionInfoList)
        {
            Stack<SubGraphDataViewModel> orderedSubGraphViewModelsList = new Stack<SubGraphDataViewModel>();

            foreach (SubGraphDataViewModel item in subGraphViewModelsList)
            {
                if (!item.IsVisited)
                {
                    TopologicalSortUtil(item, subGraphViewModelsList, connectionInfoList, orderedSubGraphViewModelsList);
                }
            }
            return orderedSubGraphViewModelsList;
        }

        /// <summary>
        /// TopologicalSortUtil
        /// </summary>
        /// <param name="currentSubGraphViewModel"></param>
        /// <param name="subGraphViewModelsList"></param>
        /// <param name="connectionInfoList"></param>
        /// <param name="subGraphViewModelsStack"></param>
        private static void TopologicalSortUtil(SubGraphDataViewModel currentSubGraphViewModel,
                                IList<SubGraphDataViewModel> subGraphViewModelsList,
                                IList<SubGraphConnectionViewModel> connectionInfoList,
                                Stack<SubGraphDataViewModel> subGraphViewModelsStack)
        {
            // Marked before recursing, so a cycle cannot recurse forever.
            currentSubGraphViewModel.IsVisited = true;

            var neighbourSubGraphViewModelsList = GetNeighbourSubGraphViewModelsList(currentSubGraphViewModel,
                                                        subGraphViewModelsList, connectionInfoList);
            foreach (var item in neighbourSubGraphViewModelsList)
            {
                if (!item.IsVisited)
                {
                    // Recursion depth grows with the longest chain of connected nodes.
                    TopologicalSortUtil(item, subGraphViewModelsList, connectionInfoList, subGraphViewModelsStack);
                }
            }
            // At this point all outgoing edges processed so add this subgraph to stack
            subGraphViewModelsStack.Push(currentSubGraphViewModel);
        }

        /// <summary>
        /// GetNeighbourSubGraphViewModelsList: Only outgoing connections are considered
        /// </summary>
        /// <param name="currentSubGraphViewModel"></param>
        /// <param name="subGraphViewModelsList"></param>
        /// <param name="connectionInfoList"></param>
        /// <returns></returns>
        private static IEnumerable<SubGraphDataViewModel> GetNeighbourSubGraphViewModelsList
                                                    (SubGraphDataViewModel currentSubGraphViewModel,
                                                    IList<SubGraphDataViewModel> subGraphViewModelsList,
                                                    IList<SubGraphConnectionViewModel> connectionInfoList)
        {
            // This is lazy: the filter runs again each time the result is enumerated, and each
            // test scans the connection list, so one pass costs nodes × connections. Repeated
            // connections between the same pair still yield the neighbour only once.
            return subGraphViewModelsList.Where(remoteSubGraph =>
            {
                SubGraphConnectionViewModel connectionInfo = connectionInfoList.FirstOrDefault(
                                                                conn => conn.SubGraphId == currentSubGraphViewModel.SubGraphId &&
                                                                        conn.RemoteSubGraphId == remoteSubGraph.SubGraphId);
                return (connectionInfo != null);
            });
        }

        /// <summary>
        /// Assigns column and row positions to the modules based on a topological ordering
        /// </summary>
        /// <param name="moduleViewModelsList"></param>
        /// <param name="connectionInfoList"></param>
        /// <param name="numberOfColumns"></param>
        /// <param name="numberOfRows"></param>
        public static void UpdateModuleViewModelsWithPositions(IList<ModuleViewModel> moduleViewModelsList,
                    IList<ModuleConnectionViewModel> connectionInfoList, out int numberOfColumns, out int numberOfRows)
        {
            // Same rules as the subgraph version: IsVisited false and ColumnNumber 0 on entry,
            // longest-path columns, and rows by list order.
            Stack<ModuleViewModel> orderedModuleViewModelsList =
                            TopologicalSort(moduleViewModelsList, connectionInfoList);

            int maxColumn = 0;
            while (orderedModuleViewModelsList.Count > 0)
            {
                ModuleViewModel currentModuleViewModel = orderedModuleViewModelsList.Pop();
                var neighbourModuleViewModelsList = GetNeighbourModuleViewModelsList(currentModuleViewModel,
                                                        moduleViewModelsList, connectionInfoList);
                foreach (var moduleViewModel in neighbourModuleViewModelsList)
                {
                    moduleViewModel.ColumnNumber = Math.Max(moduleViewModel.ColumnNumber,
                                                              currentModuleViewModel.ColumnNumber + 1);
                    maxColumn = Math.Max(maxColumn, moduleViewModel.ColumnNumber);
                }
            }

            numberOfRows = 0;
            for (int i = 0; i <= maxColumn; i++)
            {
                var modulesInCurrentColumn = moduleViewModelsList.Where(item => item.ColumnNumber == i);
                int rowNumber = 0;
                foreach (var moduleViewModel in modulesInCurrentColumn)
                {
                    moduleViewModel.RowNumber = rowNumber;
                    rowNumber++;
                }
                numberOfRows = Math.Max(numberOfRows, rowNumber);
            }
            numberOfColumns = maxColumn + 1;
        }

        /// <summary>
        /// TopologicalSort
        /// </summary>
        /// <param name="moduleViewModelsList"></param>
        /// <param name="connectionInfoList"></param>
        /// <returns></returns>
        private static Stack<ModuleViewModel> TopologicalSort(IList<ModuleViewModel> moduleViewModelsList,
                                IList<ModuleConnectionViewModel> connectionInfoList)
        {
            Stack<ModuleViewModel> orderedModuleViewModelsList = new Stack<ModuleViewModel>();

            foreach (ModuleViewModel item in moduleViewModelsList)
            {
                if (!item.IsVisited)
                {
                    TopologicalSortUtil(item, moduleViewModelsList, connectionInfoList, orderedModuleViewModelsList);
                }
            }
            return orderedModuleViewModelsList;
        }

        /// <summary>
        /// TopologicalSortUtil
        /// </summary>
        /// <param name="currentModuleViewModel"></param>
        /// <param name="moduleViewModelsList"></param>
        /// <param name="connectionInfoList"></param>
        /// <param name="moduleViewModelsStack"></param>
        private static void TopologicalSortUtil(ModuleViewModel currentModuleViewModel,
                                IList<ModuleViewModel> moduleViewModelsList,
                                IList<ModuleConnectionViewModel> connectionInfoList,
                                Stack<ModuleViewModel> moduleViewModelsStack)
        {
            currentModuleViewModel.IsVisited = true;

            var neighbourModuleViewModelsList = GetNeighbourModuleViewModelsList(currentModuleViewModel,
                                                        moduleViewModelsList, connectionInfoList);
            foreach (var item in neighbourModuleViewModelsList)
            {
                if (!item.IsVisited)
                {
                    TopologicalSortUtil(item, moduleViewModelsList, connectionInfoList, moduleViewModelsStack);
                }
            }
            // At this point all outgoing edges processed so add this Module to stack
            moduleViewModelsStack.Push(currentModuleViewModel);
        }

        /// <summary>
        /// GetNeighbourModuleViewModelsList: Only outgoing connections are considered
        /// </summary>
        /// <param name="currentModuleViewModel"></param>
        /// <param name="moduleViewModelsList"></param>
        /// <param name="connectionInfoList"></param>
        /// <returns></returns>
        private static IEnumerable<ModuleViewModel> GetNeighbourModuleViewModelsList
                                                    (ModuleViewModel currentModuleViewModel,
                                                    IList<ModuleViewModel> moduleViewModelsList,
                                                    IList<ModuleConnectionViewModel> connectionInfoList)
        {
            // A module node is identified by its ModuleId and InstanceId pair. Two instances of
            // one module are separate nodes, and a connection must match both values on each end.
            return moduleViewModelsList.Where(remoteModule =>
            {
                ModuleConnectionViewModel connectionInfo = connectionInfoList.FirstOrDefault(
                                    conn =>
                                        conn.RemoteModuleId == remoteModule.ModuleId &&
                                        conn.RemoteInstanceId == remoteModule.InstanceId &&
                                        conn.ModuleId == currentModuleViewModel.ModuleId &&
                                        conn.InstanceId == currentModuleViewModel.InstanceId);
                return (connectionInfo != null);
            });
        }

        /// <summary>
        /// Perform post-processing on the points after the path finding algorithms have completed
        /// We need to remove any points that repeat the current location, or are on a line with a point on either side
        /// </summary>
        /// <param name="points"></param>
        public static void RemoveRedundantPoints(PointCollection points)
        {
            bool removalMade;
            // The loop condition post-decrements, so at most four passes run: the first always
            // runs, then up to three more while a pass still removed something.
            int numIter = 3;
            do
            {
                // Coordinates are compared exactly, so points differing only by rounding are kept.
                // Fewer than two points pass through untouched, and the collinear checks need at
                // least three.
                removalMade = false;
                //Iterate backwards through the points
                //Backwards is used to allow more efficient removal of points from the list, since it avoids having to re-shuffle all the items
                //The '2' is used because the index refers to the start of the pair being compared, as the size of the list grows or shrinks this always needs to remain accurate
                for (int i = (points.Count - 2); i >= 0; i--)
                {
                    //Check if both points are on the same level
                    if (points[i].Y == points[(i + 1)].Y)
                    {
                        //If they are the same, remove the second point
                        if (points[i].X == points[(i + 1)].X)
                        {
                            // Removing i+1 while walking down leaves the indices still to be
                            // visited unchanged.
                            points.RemoveAt((i + 1));
                            removalMade = true;
                        }
                    }
                }

                //Iterate backwards through the points again
                //Backwards is used to allow more efficient removal of points from the list, since it avoids having to re-shuffle all the items
                //The '2' is used because the index refers to the start of the pair being compared, as the size of the list grows or shrinks this always needs to remain accurate
                for (int i = (points.Count - 2); i > 0; i--)
                {
                    //Check the current point against adjacent points on the same line, both horizontally and vertically
                    //this whole line checks to make sure the items are on the same line
                    if ((points[(i - 1)].Y == points[i].Y) && (points[i].Y == points[(i + 1)].Y))
                    {
                        // Here the middle point lies beyond both neighbours on one horizontal
                        // line. An overshoot such as X 0, 10, 5 collapses to 0, 5.
                        if ((((points[i].X < points[(i - 1)].X) && (points[i].X < points[(i + 1)].X)) ||
                            ((points[i].X > points[(i - 1)].X) && (points[i].X > points[(i + 1)].X))))
                        {
                            points.RemoveAt(i);
                            removalMade = true;
                        }
                        //This cleans up extra Bend point around child node
                        else if (((points[i - 1].X < points[i].X) && (points[i].X < points[i + 1].X)) ||
                             ((points[i - 1].X > points[i].X) && (points[i].X > points[i + 1].X)))
                        {
                            // Here the middle point lies strictly between its neighbours, so X 0,
                            // 5, 10 becomes 0, 10. With the branch above, any middle point whose X
                            // differs from both neighbours is removed. A repeated X is left for
                            // the duplicate pass.
                            points.RemoveAt(i);
                            removalMade = true;
                        }
                    }
                }

                //This iterates backwards through all the points to remove redundant points, as with the X loop
                for (int i = (points.Count - 2); i > 0; i--)
                {
                    //Check the current point against adjacent points on the same line, both horizontally and vertically
                    //Test to make sure each item is on the correct line
                    if ((points[(i - 1)].X == points[i].X) && (points[i].X == points[(i + 1)].X))
                    {
                        // Same two cases along a vertical line, comparing Y.
                        if ((((points[i].Y < points[(i - 1)].Y) && (points[i].Y < points[(i + 1)].Y)) ||
                            ((points[i].Y > points[(i - 1)].Y) && (points[i].Y > points[(i + 1)].Y))))
                        {
                            points.RemoveAt(i);
                            removalMade = true;
                        }
                        else if (((points[(i - 1)].Y < points[i].Y) && (points[i].Y < points[(i + 1)].Y)) ||
                            ((points[(i - 1)].Y > points[i].Y) && (points[i].Y > points[(i + 1)].Y)))
                        {
                            points.RemoveAt(i);
                            removalMade = true;
                        }
                    }
                }
            }
            while (removalMade && (numIter-- > 0)); //do
        }

    }
}
