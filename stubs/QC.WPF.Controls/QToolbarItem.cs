// Stand-in for QC.WPF.Controls.QToolbarItem of the outside library QC.WPF.Controls: the toolbar
// button of the styled windows. Only what the project's XAML and code use: a plain WPF button
// (Content, Click).

using System.Windows.Controls;

namespace QC.WPF.Controls
{
    /// <summary>
    /// Toolbar button of the project's styled views.
    /// </summary>
    public class QToolbarItem : Button
    {
    }
}
