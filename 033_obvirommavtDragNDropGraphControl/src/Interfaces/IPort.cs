/*
 * Describes a port: a WPF control with a read-only Guid key and a settable offset point, plus an
 * event whose handlers receive an IPort.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.DragNDropGraphControl.Interfaces
{
    public interface IPort
    {
        event PortLocationUpdatedDelegate OnPortLocationUpdated;
        Control GetControl();
        string AutomationId { get; set; }
        Guid Key { get; }
        Point OffsetPoint { get; set; }
        object Tag { get;}
    }

    public delegate void PortLocationUpdatedDelegate(IPort portReference);


}
