/*
 * Declares a single delegate type with no parameters and no return value, so any handler assigned
 * to it takes no input and returns nothing.
 */
using System.Windows.Controls;

using obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls.GraphControls;
using k = obviro.mm.avt.FP_FluenceV9.CalibrationView.Konstants;
using PlotControl = obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls.GraphControls.PlotControl;
using FLUENCE_SOLUTIONS = obviro.mm.avt.FP_FluenceV9.TuningTool.FLUENCE_SOLUTIONS;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewModels
{
    public delegate void OnModelUpdateDelegate();
}
