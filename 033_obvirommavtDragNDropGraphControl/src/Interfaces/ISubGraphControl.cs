/*
 * Extends INode so a subgraph control is itself a node: it loads an ISubGraphInfo, takes a Point
 * for each INode through SetGridInfo, holds header, footer and legend controls, and raises a
 * double-click event that carries an INode.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.DragNDropGraphControl.Interfaces
{
    public interface ISubGraphControl : INode
    {
        bool SetGraphData(ISubGraphInfo graphInfo);
        Control GetGraphControl();
        bool IsSelectionEnabled { get; set; }
        bool IsLayoutEditable { get; set; }
        bool IsGraphEditable { get; set; }
        bool AutoArrange();
        bool SetGridInfo(Dictionary<INode,Point> gridInfo);
        Control Header { get;set; }
        Control Footer{ get;set; }
        Control Legend{ get;set; }
        event MouseDoubleClickDelegate OnNodeDoubleClick;
    }
}
