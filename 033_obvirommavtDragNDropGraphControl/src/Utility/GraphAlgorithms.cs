using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;

namespace obviro.mm.avt.DragNDropGraphControl.Utility
{
    /// <summary>
    /// Layout helpers over the directed graph that the connections make between the nodes.
    /// Connections whose ends are not in the node list are ignored.
    /// </summary>
    public static class GraphAlgorithms
    {
        /// <summary>
        /// Orders the nodes so that every connection runs from an earlier node to a later one.
        /// Among nodes that are ready at the same time the node list order is kept. Nodes on a
        /// cycle cannot be ordered that way; they follow at the end in node list order.
        /// </summary>
        public static void TopologicalSort(IList<INode> nodes, IEnumerable<IConnection> connections, out IList<INode> topologicallySortedList)
        {
            Dictionary<INode, List<INode>> successors;
            Dictionary<INode, int> inDegree;
            BuildAdjacency(nodes, connections, out successors, out inDegree);
            topologicallySortedList = Sort(nodes, successors, inDegree);
        }

        /// <summary>
        /// The ordering of TopologicalSort over the given adjacency. Counts inDegree down.
        /// </summary>
        private static List<INode> Sort(IList<INode> nodes, Dictionary<INode, List<INode>> successors, Dictionary<INode, int> inDegree)
        {
            List<INode> sorted = new List<INode>(nodes.Count);
            HashSet<INode> done = new HashSet<INode>();
            bool progress = true;
            while (progress)
            {
                progress = false;
                foreach (INode node in nodes)
                {
                    if (done.Contains(node) || inDegree[node] != 0)
                    {
                        continue;
                    }
                    sorted.Add(node);
                    done.Add(node);
                    foreach (INode next in successors[node])
                    {
                        inDegree[next]--;
                    }
                    progress = true;
                }
            }
            foreach (INode node in nodes)
            {
                if (!done.Contains(node))
                {
                    sorted.Add(node);
                    done.Add(node);
                }
            }
            return sorted;
        }

        /// <summary>
        /// Gives each node a column, the length of the longest chain of connections leading to
        /// it (sources are in column 0), and a row, its place among the nodes of that column in
        /// node list order. numColumns and numRows are the sizes of the grid that holds them.
        /// </summary>
        public static void GetGridInfoForNodes(IList<INode> nodes, IEnumerable<IConnection> connections, out Dictionary<INode, GridInfo> gridInfo, out int numColumns, out int numRows)
        {
            Dictionary<INode, List<INode>> successors;
            Dictionary<INode, int> inDegree;
            BuildAdjacency(nodes, connections, out successors, out inDegree);

            List<INode> sorted = Sort(nodes, successors, inDegree);
            Dictionary<INode, int> position = new Dictionary<INode, int>();
            for (int i = 0; i < sorted.Count; i++)
            {
                position[sorted[i]] = i;
            }

            Dictionary<INode, int> column = nodes.Distinct().ToDictionary(node => node, node => 0);
            foreach (INode node in sorted)
            {
                foreach (INode next in successors[node])
                {
                    // Only forward edges lengthen a chain, so a cycle cannot push columns forever.
                    if (position[next] > position[node] && column[next] < column[node] + 1)
                    {
                        column[next] = column[node] + 1;
                    }
                }
            }

            gridInfo = new Dictionary<INode, GridInfo>();
            Dictionary<int, int> rowsInColumn = new Dictionary<int, int>();
            numColumns = 0;
            numRows = 0;
            foreach (INode node in nodes)
            {
                if (gridInfo.ContainsKey(node))
                {
                    continue;
                }
                int col = column[node];
                int row;
                rowsInColumn.TryGetValue(col, out row);
                rowsInColumn[col] = row + 1;
                gridInfo.Add(node, new GridInfo(col, row));
                if (col + 1 > numColumns)
                {
                    numColumns = col + 1;
                }
                if (row + 1 > numRows)
                {
                    numRows = row + 1;
                }
            }
        }

        private static void BuildAdjacency(IList<INode> nodes, IEnumerable<IConnection> connections, out Dictionary<INode, List<INode>> successors, out Dictionary<INode, int> inDegree)
        {
            successors = new Dictionary<INode, List<INode>>();
            inDegree = new Dictionary<INode, int>();
            foreach (INode node in nodes)
            {
                if (!successors.ContainsKey(node))
                {
                    successors.Add(node, new List<INode>());
                    inDegree.Add(node, 0);
                }
            }
            if (connections == null)
            {
                return;
            }
            foreach (IConnection connection in connections)
            {
                if (connection == null || connection.SourceNode == null || connection.DestinationNode == null)
                {
                    continue;
                }
                if (!successors.ContainsKey(connection.SourceNode) || !successors.ContainsKey(connection.DestinationNode))
                {
                    continue;
                }
                successors[connection.SourceNode].Add(connection.DestinationNode);
                inDegree[connection.DestinationNode]++;
            }
        }
    }
}
