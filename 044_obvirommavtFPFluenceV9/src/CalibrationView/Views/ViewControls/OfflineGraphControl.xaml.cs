using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewModels;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.FeaturePluginHost;
namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls
{
    /// <summary>
    /// Interaction logic for OfflineGraphControl.xaml
    /// </summary>
    public partial class OfflineGraphControl : UserControl
    {
        private OfflineViewModel mGraphViewModel;

        public OfflineGraphControl(IModuleDefinition moduledefinition, CALIBRATION_MODE calMode) 
        {
            this.InitializeComponent();
        }
        #region Public Methods

        /// <summary>
        /// Updates the view model.
        /// </summary>
        /// <param name="vm">The vm.</param>
        public void UpdateViewModel(OfflineViewModel vm)
        {
            mGraphViewModel = vm;
        }

        /// <summary>
        /// Initializes the presets.
        /// </summary>
        /// <param name="preset">The preset.</param>
        public void InitializePresets(string preset)
        {
            // Preset names are compared exactly, case included. Any other string, null too, leaves
            // the canvas as it was.
            if (preset == "Triangle")
            {
                mGraphCtrlCanvas.InitPresetTriangle();
            }
            else if (preset == "Triangle Center")
            {
                mGraphCtrlCanvas.InitPresetTriangleWithCenter();
            }
            else if (preset == "Rectangle")
            {
                mGraphCtrlCanvas.InitPresetRectangle();
            }
            else if (preset == "Square")
            {
                mGraphCtrlCanvas.InitPresetSquare();
            }
            else if (preset == "L Shape")
            {
                mGraphCtrlCanvas.InitPresetLShape();
            }
            else if (preset == "Circle")
            {
                mGraphCtrlCanvas.InitPresetCircle();
            }
        }
        /// <summary>
        /// Draws a preset with a single size in the grid.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="min">The minimum.</param>
        /// <param name="max">The maximum.</param>
        internal void DrawSinglePreset(double width, uint min, uint max)
        {
            // The width and limits go to the canvas unchanged, so their meaning and valid range
            // are set by GraphControlCanvas.
            mGraphCtrlCanvas.DrawSinglePreset(width, min, max);
        }

        /// <summary>
        /// Draws a preset with two sizes in the grid.
        /// </summary>
        /// <param name="size1">The size1.</param>
        /// <param name="size2">The size2.</param>
        /// <param name="min">The minimum.</param>
        /// <param name="max">The maximum.</param>
        internal void DrawMultiPreset(double size1, double size2, uint min, uint max)
        {
            // Both sizes and the limits go to the canvas unchanged, in the same order.
            mGraphCtrlCanvas.DrawMultiPreset(size1, size2, min, max);
        }

        /// <summary>
        /// Gets the mic positions.
        /// </summary>
        /// <returns></returns>
        internal List<Tuple<double, double, double>> GetMicPositions()
        {
            // A preset layout is flat, so every mic gets z = 0.0. The list keeps the canvas point
            // order and is built anew on each call, so changing it does not touch the canvas.
            List<Tuple<double, double, double>> returnList = new List<Tuple<double, double, double>>();
            foreach (System.Windows.Point p in mGraphCtrlCanvas.PointList)
            {
                // Example: canvas point (0.05, 0.1) becomes (0.05, 0.1, 0.0).
                returnList.Add(new Tuple<double, double, double>(p.X, p.Y, 0.0));
            }
            
            return returnList;
        }

        #endregion

    }
}
