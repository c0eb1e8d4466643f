/*
 * Shows a list of three-dimensional points as three flat projections, one canvas each for the x-y,
 * y-z and x-z planes. InitializePresets gives each canvas its axis labels and the microphone
 * count. DrawGraphs then splits every point into the matching coordinate pairs and passes each
 * list to its canvas.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewModels;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.FeaturePluginHost;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls
{
    /// <summary>
    /// Interaction logic for OfflineCustomGraphControl.xaml
    /// </summary>
    public partial class OfflineCustomGraphControl : UserControl
    {
        private OfflineViewModel mGraphViewModel;

        public OfflineCustomGraphControl(IModuleDefinition moduledefinition, CALIBRATION_MODE calMode) 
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
        /// <param name="numMics">The number of mics.</param>
        public void InitializePresets(uint numMics)
        {
            mGraphCtrlCanvasXY.InitPresetCustom("x", "y", numMics);
            mGraphCtrlCanvasYZ.InitPresetCustom("y", "z",numMics);
            // The third canvas is labelled x then z, which matches the (Item1, Item3) pairs that
            // DrawGraphs sends to it.
            mGraphCtrlCanvasZX.InitPresetCustom("x", "z", numMics);
        }

        /// <summary>
        /// Draws the graphs.
        /// </summary>
        /// <param name="pointList">The point list.</param>
        public void DrawGraphs(List<Tuple<double, double, double>> pointList)
        {
            List<System.Windows.Point> xyList = new List<System.Windows.Point>();
            List<System.Windows.Point> yzList = new List<System.Windows.Point>();
            List<System.Windows.Point> zxList = new List<System.Windows.Point>();
            // For example, the tuple (1, 2, 3) adds (1,2) to the x-y list, (2,3) to the y-z list
            // and (1,3) to the x-z list. All three lists keep the order and length of pointList.
            // An empty pointList still sends three empty lists to the canvases.
            foreach (Tuple<double, double, double> tup in pointList)
            {
                xyList.Add(new System.Windows.Point(tup.Item1, tup.Item2));
                yzList.Add(new System.Windows.Point(tup.Item2, tup.Item3));
                zxList.Add(new System.Windows.Point(tup.Item1, tup.Item3));
            }
            mGraphCtrlCanvasXY.DrawCustomGraph(xyList);
            mGraphCtrlCanvasYZ.DrawCustomGraph(yzList);
            mGraphCtrlCanvasZX.DrawCustomGraph(zxList);
        }
        #endregion

    }
}
