/*
 * Declares a parameterless void callback type and an enum of plot shapes in which CUSTOM is fixed
 * at zero.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Font = System.Windows.Media.FontFamily;
using PowButton = System.Windows.Controls.Button;
using Color = System.Windows.Media.Color;
using ColorMedia = System.Windows.Media.Color;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls.GraphControls
{
    public delegate void OnSizeChangedDelegate();

    /// <summary>
    /// Later members number upward in declaration order, so LSHAPE is 6, and inserting a member
    /// shifts every value after it.
    /// </summary>
    internal enum PLOT_TYPE { CUSTOM = 0, TRIANGLE, TRIANGLE_WITH_CENTER, RECTANGLE, SQUARE, CIRCLE, LSHAPE };
}
