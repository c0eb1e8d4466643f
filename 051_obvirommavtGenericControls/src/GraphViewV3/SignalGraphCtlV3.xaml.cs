/*
 * Wraps the canvas m_graphCrtlCanvas. Public methods pass data, zoom and scale changes to the
 * canvas, then rewrite the axis texts and the coloured legend from the canvas state and the two
 * maps kept here. PCM files are split into per-channel files, and each channel is drawn and listed
 * in the legend under its channel name. Line graphs take a canvas key and a separate legend name.
 * X zoom is shared with other graphs through ZoomRangeModifiedEvent going out and
 * OnZoomRangeModified coming in, while Y zoom and scale changes raise ZoomCompleted and
 * RangeModified.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.GenericControls.GraphView;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.GenericControls.GraphViewV3
{
    /// <summary>
    /// Hosts one GraphCtrlCanvasV3 that draws all added PCM channels and line graphs on one canvas.
    /// </summary>
    public partial class SignalGraphCtlV3 : UserControl
    {
        #region Variables and Data Members
        // Colour group that the PCM channels take their colours from.
        private const string PCM_COLOR_GROUP = "PCM";

        // Legend name to colour of the line graphs shown
        Dictionary<string, Color> m_lineGraphLegendList = new Dictionary<string, Color>();

        // PCM channel name ("<key> Ch<n>", or just "<key>" for a one-channel file) to its
        // per-channel file
        Dictionary<string, PcmFileInfo> m_pcmChannelsAdded = new Dictionary<string, PcmFileInfo>();

        //User added samples count
        int m_samplesPerChannel;

        private bool _shouldPan = true;

        //Events to external components
        public event ClearAllZoomLines_Delegate ClearAllZoomLinesEvent;
        public event EventHandler ZoomCompleted;
        public event EventHandler RangeModified;
        public event EventHandler PcmDataRenderingCompletedEvent;
        public event EventHandler<ZoomRangeModifiedArgs> ZoomRangeModifiedEvent;
        #endregion

        #region Control helper methods
        public int SamplesPerChannel
        {
            get { return m_samplesPerChannel; }
        }

        public Dictionary<string, PcmFileInfo> PcmChannelsAdded
        {
            get { return m_pcmChannelsAdded; }
        }

        public bool ShouldPan
        {
            get { return _shouldPan; }
            set { _shouldPan = value; }
        }

        /// <summary>
        /// The flag lives on the canvas; nothing is kept here.
        /// </summary>
        public bool IsGraphUsedByRtmSpecView
        {
            get { return m_graphCrtlCanvas.IsGraphUsedByRtmSpecView; }
            set { m_graphCrtlCanvas.IsGraphUsedByRtmSpecView = value; }
        }
        #endregion

        public SignalGraphCtlV3()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Splits the file into its channels and draws each channel as one PCM graph named
        /// "<key> Ch<n>", or just "<key>" when the file has one channel. A WAV header takes
        /// precedence over the given rate and channel count.
        /// </summary>
        public void AddPcmData(string key, string fileName, uint samplingRate, uint numChannels)
        {
            List<PcmFileInfo> channelFiles = null;
            int samplesPerChannel = 0;
            try
            {
                // A null result from the WAV parser means the file is read as raw PCM with the
                // caller's rate and channel count. Whichever parser succeeds fills
                // samplesPerChannel by ref.
                channelFiles = PcmFileParser.ParseWavPcmData(fileName, ref samplesPerChannel);
                if (channelFiles == null)
                {
                    channelFiles = PcmFileParser.ParsePcmData(fileName, samplingRate, numChannels, ref samplesPerChannel);
                }
            }
            catch (Exception ex)
            {
                // An exception from either parser is logged and shown, and the method returns
                // before PcmDataRenderingCompletedEvent is raised.
                Logger.Instance.Log(LogMsgTypes.Error, this.GetType().Name,
                    "Error parsing raw data for file: " + fileName, new string[] { ex.Message, ex.StackTrace });
                MessageBox.Show("Error parsing raw data for file: " + fileName, "Error!");
                return;
            }

            // If both parsers return null, nothing is drawn, but the completion event is still
            // raised.
            if (channelFiles != null)
            {
                // Each new file overwrites the count, even though channels from earlier files stay
                // drawn.
                m_samplesPerChannel = samplesPerChannel;
                for (int index = 0; index < channelFiles.Count; index++)
                {
                    PcmFileInfo channelFile = channelFiles[index];
                    // A channel whose parsed rate is 0 takes the rate the caller gave.
                    if (channelFile.SamplingRate == 0)
                    {
                        channelFile.SamplingRate = samplingRate;
                    }
                    // Example: key "Mic" with 2 channels gives "Mic Ch1" and "Mic Ch2"; with 1
                    // channel it gives "Mic". Adding the same key again replaces the map entry and
                    // the legend colour.
                    string channelName = channelFiles.Count > 1 ? key + " Ch" + (index + 1) : key;
                    // Falls back to blue when the provider returns null for the PCM group.
                    Color clr = ColorsProvider.Instance.GetColorForGraph(PCM_COLOR_GROUP) ?? Colors.Blue;
                    m_pcmChannelsAdded[channelName] = channelFile;
                    m_graphCrtlCanvas.AddPcmData(channelName, channelFile, channelFile.SamplingRate, clr);
                    AddLegend(channelName, clr);
                }
            }

            if (PcmDataRenderingCompletedEvent != null)
            {
                PcmDataRenderingCompletedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Also stores the count here, so SamplesPerChannel matches what the canvas was given.
        /// </summary>
        public void SetSamplingRate(uint samplingRate, int samplesPerChannel, bool clearingGraphRequired = false)
        {
            m_samplesPerChannel = samplesPerChannel;
            m_graphCrtlCanvas.SetSamplingRate(samplingRate, samplesPerChannel, clearingGraphRequired);
            UpdateAxisText();
        }

        /// <summary>
        /// Null data is ignored completely: no graph, no axis update and no legend entry.
        /// </summary>
        public void AddLineGraphData(string key, string legendName, List<double> data, Color clr, uint? qfactor = null)
        {
            if (data != null)
            {
                m_graphCrtlCanvas.AddLineGraphData(key, data, clr, qfactor);
                UpdateAxisText();
                AddLegend(legendName, clr);
            }
        }

        /// <summary>
        /// The canvas entry and the legend entry are removed separately, so callers must pass the
        /// same key and legend name they used in AddLineGraphData.
        /// </summary>
        public void RemoveLineGraphData(string key, string legendName)
        {
            m_graphCrtlCanvas.RemoveLineGraphData(key);
            UpdateAxisText();
            m_lineGraphLegendList.Remove(legendName);
            RefreshLegend();
        }

        /// <summary>
        /// Clearing both maps empties the legend; m_samplesPerChannel keeps its last value.
        /// </summary>
        public void ClearAllLines()
        {
            m_graphCrtlCanvas.ClearAllLines();
            m_pcmChannelsAdded.Clear();
            m_lineGraphLegendList.Clear();
            RefreshLegend();
        }

        public void ClearAllZoomLines()
        {
            m_graphCrtlCanvas.RemoveAllZoomLines();
        }

        /// <summary>
        /// Returns both axes to the full range and tells the linked graphs to do the same.
        /// </summary>
        public void ResetGraphs()
        {
            // Only the X axis is reset. The true argument marks the event as a reset, so listeners
            // call Reset_X rather than ZoomIn_X.
            m_graphCrtlCanvas.Reset_X();
            UpdateAxisText();
            RaiseZoomRangeModified(new ZoomRangeModifiedArgs(true));
        }

        /// <summary>
        /// Follows the x zoom of a linked graph.
        /// </summary>
        public void OnZoomRangeModified(object sender, ZoomRangeModifiedArgs e)
        {
            // This method does not raise ZoomRangeModifiedEvent again, so two graphs that handle
            // each other's event do not keep triggering one another.
            if (e.ResetZoom)
            {
                m_graphCrtlCanvas.Reset_X();
            }
            else
            {
                m_graphCrtlCanvas.ZoomIn_X(e.ZoomStartPoint, e.ZoomEndPoint);
            }
            UpdateAxisText();
        }

        public void EnableScaleOption(Visibility xScaleOptions = Visibility.Visible,
            Visibility yScaleOptions = Visibility.Visible)
        {
            m_YScaleTypeComboBox.Visibility = yScaleOptions;
            m_YScaleTypeTxtBox.Visibility = yScaleOptions;
            // Index 2 selects Y_LINEAR and X index 0 selects X_LINEAR in
            // m_ScaleTypeComboBox_SelectionChanged, so both axes start linear.
            m_YScaleTypeComboBox.SelectedIndex = 2;

            m_XScaleTypeComboBox.Visibility = xScaleOptions;
            m_XScaleTypeTxtBox.Visibility = xScaleOptions;
            m_XScaleTypeComboBox.SelectedIndex = 0;
        }

        public void DisbleXZoomOption()
        {
            m_xZoomLabel.Visibility = Visibility.Collapsed;
            m_xZoomInBtn.Visibility = Visibility.Collapsed;
            m_xZoomOutBtn.Visibility = Visibility.Collapsed;
        }

        //Used to set the text on canvas to indicate operation being performed
        public void SetCanvasText(string strVal)
        {
            m_graphCrtlCanvas.SetCanvasText(strVal);
        }

        //Used to remove canvas indicator text
        public void ClearCanvasText()
        {
            m_graphCrtlCanvas.ClearCanvasText();
        }

        public void UpdateAxisText()
        {
            // PCM graphs label the X axis with the visible sample range; all other graph types
            // show the frame range.
            if (m_graphCrtlCanvas.LineGraphType == LINE_GRAPH_TYPE.PCM)
            {
                m_xAxisText.Text = "Samples (" + m_graphCrtlCanvas.CurPcmXMinSample + " - " + m_graphCrtlCanvas.CurPcmXMaxSample + ")";
            }
            else
            {
                m_xAxisText.Text = "Frames (" + m_graphCrtlCanvas.CurLineGraphXMinSample + " - " + m_graphCrtlCanvas.CurLineGraphXMaxSample + ")";
            }
            m_yAxisText.Text = "Amplitude";
        }

        #region Event handlers
        private void m_xZoomInBtn_Click(object sender, RoutedEventArgs e)
        {
            GraphCtrlCanvasV3.RectStruct region = m_graphCrtlCanvas.SelectedRegionRecStruct;
            // A selection with no positive width (right <= left) does nothing, so no events are
            // raised for it.
            if (region.right > region.left)
            {
                m_graphCrtlCanvas.ZoomIn_X(region.left, region.right);
                if (ClearAllZoomLinesEvent != null)
                {
                    ClearAllZoomLinesEvent();
                }
                UpdateAxisText();
                // Linked graphs receive the same left and right values and apply them through
                // ZoomIn_X in OnZoomRangeModified.
                RaiseZoomRangeModified(new ZoomRangeModifiedArgs(region.left, region.right));
            }
        }

        private void m_xZoomOutBtn_Click(object sender, RoutedEventArgs e)
        {
            ResetGraphs();
        }

        private void yZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // ZoomCompleted is raised only when the canvas reports that the Y zoom took effect.
            if (m_graphCrtlCanvas.zoomIn_Y() && ZoomCompleted != null)
            {
                ZoomCompleted(this, EventArgs.Empty);
            }
        }

        private void yZoomOut_Click(object sender, RoutedEventArgs e)
        {
            if (m_graphCrtlCanvas.zoomOut_Y() && ZoomCompleted != null)
            {
                ZoomCompleted(this, EventArgs.Empty);
            }
        }

        private void m_ScaleTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both axes are set from both combo boxes whenever either one changes, and then
            // redrawn. Example: Y index 1 gives Y_MUL_20LOG10, and any index other than 0 or 1,
            // including -1 for no selection, gives linear. For X, index 1 gives X_LOG10 and any
            // other index gives linear.
            switch (m_YScaleTypeComboBox.SelectedIndex)
            {
                case 0: m_graphCrtlCanvas.YLineGraphPlotScaleType = PLOT_SCALE_TYPE.Y_MUL_10LOG10; break;
                case 1: m_graphCrtlCanvas.YLineGraphPlotScaleType = PLOT_SCALE_TYPE.Y_MUL_20LOG10; break;
                default: m_graphCrtlCanvas.YLineGraphPlotScaleType = PLOT_SCALE_TYPE.Y_LINEAR; break;
            }
            m_graphCrtlCanvas.XLineGraphPlotScaleType = m_XScaleTypeComboBox.SelectedIndex == 1 ? PLOT_SCALE_TYPE.X_LOG10 : PLOT_SCALE_TYPE.X_LINEAR;
            m_graphCrtlCanvas.RefreshLineGraphs();
            if (RangeModified != null)
            {
                RangeModified(this, EventArgs.Empty);
            }
        }
        #endregion

        private void RaiseZoomRangeModified(ZoomRangeModifiedArgs args)
        {
            if (ZoomRangeModifiedEvent != null)
            {
                ZoomRangeModifiedEvent(this, args);
            }
        }

        // Re-adding an existing legend name replaces its colour.
        private void AddLegend(string legendName, Color clr)
        {
            m_lineGraphLegendList[legendName] = clr;
            RefreshLegend();
        }

        private void RefreshLegend()
        {
            // Rebuilds the whole legend each time: one Run per entry, drawn in its colour and
            // followed by two spaces.
            m_legendText.Inlines.Clear();
            foreach (KeyValuePair<string, Color> legend in m_lineGraphLegendList)
            {
                m_legendText.Inlines.Add(new System.Windows.Documents.Run(legend.Key + "  ")
                {
                    Foreground = new SolidColorBrush(legend.Value)
                });
            }
        }
    }
}
