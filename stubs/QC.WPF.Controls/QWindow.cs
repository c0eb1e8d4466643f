// Stand-in for QC.WPF.Controls.QWindow of the outside library QC.WPF.Controls: the styled window
// that the project's windows derive from. Only what the project's XAML and code use: a plain
// WPF window.

using System.Windows;

namespace QC.WPF.Controls
{
    /// <summary>
    /// Window base class of the project's styled windows.
    /// </summary>
    public class QWindow : Window
    {
    }
}
