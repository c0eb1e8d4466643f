/*
 * Declares the contract of a disposable graph control: a caller loads nodes and connections with
 * SetGraphData, hosts the Control returned by GetGraphControl, switches selection, layout and
 * editing with the three flags, and learns of changes and user actions through the events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace obviro.mm.avt.DragNDropGraphControl.Interfaces
{
    /// <summary>
    /// A diagram of nodes and connections that callers fill through SetGraphData and read back
    /// through GetGraphInfo.
    /// </summary>
    public interface IGraphControl : IDisposable
    {
        bool SetGraphData(IGraphInfo graphInfo);
        Control GetGraphControl();
        ISubGraphControl GetSubGraphControl(INode subGraphNode);
        bool IsSelectionEnabled { get; set; }
        bool IsLayoutEditable { get; set; }
        bool IsGraphEditable { get; set; }
        bool AutoArrange();
        bool Refresh();
        bool DeleteNode(INode toBeDeletedNode);
        /// <summary>
        /// gridInfo places each node in a column and row of a numColumns by numRows grid, the same
        /// shape of result that GraphAlgorithms.GetGridInfoForNodes produces.
        /// </summary>
        bool SetGridInfo(uint numColumns, uint numRows, Dictionary<INode, IGrid> gridInfo);
        bool GetNodesInTopologicalSort(out IList<INode> topologicallySortedList);
        void GetGraphInfo(out IList<INode> nodeslist, out IList<IConnection> connectionsList);
        Control Header { get; set; }
        Control Footer { get; set; }
        Control Legend { get; set; }

        event MouseDoubleClickDelegate OnNodeDoubleClick;
        event GraphModifiedDelegate OnGraphModified;
        event NodeSelectedDelegate OnNodeSelected;
        event RightClickNodedDelegate OnNodeRightClicked;
        event AddNodeRequestedDelegate OnAddNodeRequested;
        event DeleteKeyPressedDelegate OnDeletekeyPressed;
    }
}
