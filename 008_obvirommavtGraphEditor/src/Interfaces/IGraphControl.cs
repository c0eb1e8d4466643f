/*
 * IGraphControl supplies a disposable WPF graph control through an out parameter and raises one
 * event for all graph changes.
 */
using System;
using System.Windows.Controls;

namespace obviro.mm.avt.GraphEditor.Interfaces
{   
    public interface IGraphControl : IDisposable
    {
        GEResult GetWPFControl(out Control graphControl);

        /// <summary>
        /// Handlers must cast the arguments to the derived EventArgs class to read change details.
        /// </summary>
        event EventHandler<BaseGraphModifiedEventArgs> OnGraphModified;
    }
}
