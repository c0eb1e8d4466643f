/*
 * Describes a graph node: a WPF control placed at X and Y, with input and output port lists.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace obviro.mm.avt.DragNDropGraphControl.Interfaces
{
    public interface INode
    {
        Control GetControl();
        IList<IPort> InputPorts { get; }
        IList<IPort> OutputPorts { get; }
        string AutomationId { get; set;}
        Brush BorderBrush { get; set; }
        /// <summary>
        /// Read-only, unlike the settable AutomationId, so callers cannot reassign a node's
        /// identity.
        /// </summary>
        Guid Key { get;}
        double X { get; set; }
        double Y { get; set; }
        object Content { get; set; }
        object Tag { get; set; }
    }
}
