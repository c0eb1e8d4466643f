/*
 * Shows one or more GraphCtrlCanvas plots stacked in a grid, one per PCM channel, and keeps them
 * in step. Mouse drags, zoom buttons and range changes are applied to every canvas, while axis
 * labels, the Y range and the scale factors are read back from the first canvas only. SetPcmData
 * parses a file into per-channel data, grows or shrinks the grid to match the channel count, then
 * gives each canvas its own channel. Line data added to a channel also updates a legend
 * dictionary, and the draggable legend control is rebuilt from it. The X zoom selection lives in
 * two static points that a drag sets, zoomIn_X reads, and SyncXZoom or Reset_X rewrite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.GenericControls.GraphView
{
    /// <summary>
    /// Signature of ClearAllZoomLinesEvent, which is raised at the start of every drag so that
    /// subscribers can clear their own zoom markers before a new selection is drawn.
    /// </summary>
    public delegate void ClearAllZoomLines_Delegate();

    /// <summary>
    /// Interaction logic for SignalGraphCtl.xaml
    /// </summary>
    public partial class SignalGraphCtl : UserControl
    {
        #region Members

        /// <summary>
        /// Canvas 0 is the XAML-declared m_graphCrtlCanvas; the rest are added by SetPcmData. Index
        /// 0 supplies the mouse coordinates, axis labels and scale factors for the whole control.
        /// </summary>
        private List<GraphCtrlCanvas> m_graphCtrlCanvasList;
        /// <summary>
        /// Null whenever no legend is shown; RemoveLegend sets it back to null, and AddLegend
        /// replaces it with a new instance each time.
        /// </summary>
        private LegendUserControl _legendUserControl;
        /// <summary>
        /// Parallel to m_graphCtrlCanvasList: entry 0 is the XAML y-axis canvas, and each added
        /// channel appends one. PlotAxis writes the same Y labels into every entry.
        /// </summary>
        private List<Canvas> m_yAxisCanvasList;
        /// <summary>
        /// Holds the elements created for extra channels in the order they were added, three per
        /// channel (separator border, graph border, y-axis canvas), so SetPcmData can shrink the
        /// grid by removing from the end.
        /// </summary>
        private List<FrameworkElement> m_dynamicControls;
        /// <summary>
        /// Mouse position inside the legend at the moment the left button went down; legend drags
        /// measure movement against it.
        /// </summary>
        private Point _mouseClickPoint = new Point(0, 0);

        // Monitors the x zoom start and end points
        static Point m_xZoomStartPoint;
        /// <summary>
        /// Static, so every SignalGraphCtl instance shares this pair. Both X values at 0 is the "no
        /// selection" state that zoomIn_X and GetSelectedXRegion check for.
        /// </summary>
        static Point m_xZoomEndPoint;

        /// <summary>
        /// True from left-button-down on a graph canvas until the matching button-up; MouseMove
        /// draws the selection rectangle only while it is set.
        /// </summary>
        private bool m_IsMouseDrag;

        /// <summary>
        /// Current Y or X scale mode; it is copied into each canvas before line data is added and
        /// when the combo box selection changes, and PlotAxis uses it to choose log-style X labels.
        /// </summary>
        private PLOT_SCALE_TYPE m_lineGraphPlotType;
        /// <summary>
        /// Legend name to line colour; each legend rebuild reads it, and AddLineGraphData replaces
        /// an entry that has the same name.
        /// </summary>
        private Dictionary<string, System.Windows.Media.Color> m_lineGraphLegendList;

        /// <summary>
        /// Set from the Y axis labels (rounded to two decimals) by PlotAxis, from the text boxes by
        /// ValidateYAxisData, or widened by ResizeCanvas_Y(min, max); ResizeCanvas_Y and GetYScale
        /// read it.
        /// </summary>
        private double m_curYMin;
        private double m_curYMax;
        /// <summary>
        /// Samples per channel reported by the last successful PcmFileParser.ParsePcmData call; it
        /// stays unchanged when parsing returns null or throws.
        /// </summary>
        private int m_samplesPerChannel;

        /// <summary>
        /// Receive, through ref, the positions written by each canvas's zoomIn_X; after the loop
        /// they hold the values from the last canvas, and SyncXZoom copies them into the static
        /// zoom points.
        /// </summary>
        private double m_newStartPoint;
        private double m_newEndPoint;

        #endregion

        #region Public properties

        public PLOT_SCALE_TYPE LineGraphPlotType
        {
            get { return m_lineGraphPlotType; }
            set { m_lineGraphPlotType = value; }
        }

        public double CurYMin
        {
            get { return m_curYMin; }
        }

        public double CurYMax
        {
            get { return m_curYMax; }
        }

        public int SamplesPerChannel
        {
            get { return m_samplesPerChannel; }
        }

        #endregion

        #region Events

        public event ClearAllZoomLines_Delegate ClearAllZoomLinesEvent;
        public event EventHandler ZoomCompleted;
        public event EventHandler RangeModified;
        private bool _leftButtonPressed;

        #endregion

        #region Constructor

        public SignalGraphCtl()
        {
            // Every XAML element used below (m_graphCrtlCanvas, m_yAxisCanvas, the combo box, the
            // buttons) exists only after InitializeComponent.
            InitializeComponent();

            m_graphCtrlCanvasList = new List<GraphCtrlCanvas>();
            m_graphCtrlCanvasList.Add(m_graphCrtlCanvas);
            // Only the first canvas's size change is subscribed here; it drives the axis-label
            // relayout for the whole control.
            m_graphCtrlCanvasList[0].OnSizeChanged += new OnSizeChangedDelegate(SignalGraphCtl_OnSizeChanged);
            m_dynamicControls = new List<FrameworkElement>();

            m_yAxisCanvasList = new List<Canvas>();
            m_yAxisCanvasList.Add(m_yAxisCanvas);

            // Index 2 maps to PLOT_SCALE_TYPE.Y_LINEAR in m_scaleTypeComboBox_SelectionChanged.
            // The scale controls stay hidden until EnableScaleOption shows them.
            m_scaleTypeComboBox.SelectedIndex = 2; // Default linear
            m_scaleTypeComboBox.Visibility = System.Windows.Visibility.Hidden;
            m_scaleTypeTxtBox.Visibility = System.Windows.Visibility.Hidden;

            m_lineGraphLegendList = new Dictionary<string, System.Windows.Media.Color>();

            m_yZoomInBtn.Cursor = System.Windows.Input.Cursors.Hand;
            m_yZoomOutBtn.Cursor = System.Windows.Input.Cursors.Hand;
            m_xZoomInBtn.Cursor = System.Windows.Input.Cursors.Hand;
            m_xZoomOutBtn.Cursor = System.Windows.Input.Cursors.Hand;

            // Lets XAML bindings resolve against this control's own properties such as
            // Description, XAxisLabel and YAxisLabel.
            this.DataContext = this;
        }

        #endregion

        #region Dependency properties
        // We used properties instead of regualr variables so that we could do a refresh/redraw
        // when they are changed.  While we are at it, we added a little default magic associated
        // with the properties.

        // Define the 'Description' DependencyProperty
        public static readonly DependencyProperty DescProperty =
              DependencyProperty.Register("Description",  // Name of the variable
                                           typeof(string),  // Type of the variable
                                           typeof(SignalGraphCtl),  // Where the variable is stored
                                           new FrameworkPropertyMetadata(String.Empty,
                                                                         FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                         FrameworkPropertyMetadataOptions.AffectsRender));


        // Define the 'Description' property.
        public string Description
        {
            // Because the metadata sets AffectsMeasure and AffectsRender, assigning a new value
            // invalidates layout and rendering.
            get { return (string)GetValue(DescProperty); }
            set { SetValue(DescProperty, value); }
        }

        // Define the 'XAxisLabel' DependencyProperty
        public static readonly DependencyProperty XAxisLabelProperty =
              DependencyProperty.Register("XAxisLabel",  // Name of the variable
                                           typeof(string),  // Type of the variable
                                           typeof(SignalGraphCtl),  // Where the variable is stored
                                           new FrameworkPropertyMetadata(String.Empty,
                                                                         FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                         FrameworkPropertyMetadataOptions.AffectsRender));

        // Define the 'X axis' property.
        public string XAxisLabel
        {

            get { return (string)GetValue(XAxisLabelProperty); }
            set { SetValue(XAxisLabelProperty, value); }
        }

        // Define the 'YAxisLabel' DependencyProperty
        public static readonly DependencyProperty YAxisLabelProperty =
              DependencyProperty.Register("YAxisLabel",  // Name of the variable
                                           typeof(string),  // Type of the variable
                                           typeof(SignalGraphCtl),  // Where the variable is stored
                                           new FrameworkPropertyMetadata(String.Empty,
                                                                         FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                         FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// m_scaleTypeComboBox_SelectionChanged assigns "dB" or "Amplitude" here, so it changes
        /// whenever the scale type does.
        /// </summary>
        public string YAxisLabel
        {
            get { return (string)GetValue(YAxisLabelProperty); }
            set { SetValue(YAxisLabelProperty, value); }
        }

        // Define the 'GraphHeight' DependencyProperty
        public static readonly DependencyProperty GraphHeightProperty =
              DependencyProperty.Register("GraphHeight",  // Name of the variable
                                           typeof(double),  // Type of the variable
                                           typeof(SignalGraphCtl),  // Where the variable is stored
                                           new FrameworkPropertyMetadata(250.0,
                                                                         FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                                         FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        /// <summary>
        /// Axis label positions are pixel offsets, so they must be recomputed after the first
        /// canvas resizes. The legend is also snapped back to the top-right corner, which discards
        /// any position it was dragged to.
        /// </summary>
        private void SignalGraphCtl_OnSizeChanged()
        {            
            UpdateAxisText();

            if (_legendUserControl != null)
            {
                Canvas.SetTop(_legendUserControl, 0);
                Canvas.SetRight(_legendUserControl, 0);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Starts a drag selection. The start point is always taken relative to canvas 0, whichever
        /// canvas was clicked, so every stacked canvas shows the marker at the same x.
        /// </summary>
        private void m_graphCrtlCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ClearAllZoomLinesEvent != null)
                ClearAllZoomLinesEvent();

            m_xZoomStartPoint = e.GetPosition(m_graphCtrlCanvasList[0]);
            foreach (GraphCtrlCanvas tGraphCtrlCanvas in m_graphCtrlCanvasList)
            {
                // Earlier zoom lines are removed from every canvas before the new start line is
                // drawn, so at most one selection is ever visible.
                tGraphCtrlCanvas.RemoveAllZoomLines();
                tGraphCtrlCanvas.DrawVerticalLine(m_xZoomStartPoint.X);
            }
            m_IsMouseDrag = true;
        }

        /// <summary>
        /// Ends a drag. A release at exactly the press position counts as a plain click: the lines
        /// are removed and both X values reset to 0, which zoomIn_X then reports as no selection.
        /// </summary>
        private void m_graphCrtlCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_IsMouseDrag == true)
            {
                m_xZoomEndPoint = e.GetPosition(m_graphCtrlCanvasList[0]);
                foreach (GraphCtrlCanvas tGraphCtrlCanvas in m_graphCtrlCanvasList)
                {
                    // Comparing full Points means any change in Y alone also counts as a drag, and
                    // in that case the end line is drawn at the same x as the start line.
                    if (m_xZoomStartPoint == m_xZoomEndPoint)
                    {
                        tGraphCtrlCanvas.RemoveAllZoomLines();
                        m_xZoomStartPoint.X = 0;
                        m_xZoomEndPoint.X = 0;
                    }
                    else
                    {
                        tGraphCtrlCanvas.DrawVerticalLine(m_xZoomEndPoint.X);
                    }
                }
                m_IsMouseDrag = false;
            }
        }

        /// <summary>
        /// While dragging, each canvas redraws the band between the fixed start x and the current
        /// pointer x; the drawing order of the two values is left to the canvas.
        /// </summary>
        private void m_graphCrtlCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_IsMouseDrag == true)
            {
                Point point = e.GetPosition(m_graphCtrlCanvasList[0]);

                foreach (GraphCtrlCanvas tGraphCtrlCanvas in m_graphCtrlCanvasList)
                {
                    tGraphCtrlCanvas.DrawVerticalRectangle(m_xZoomStartPoint.X, point.X);
                }
            }
        }

        /// <summary>
        /// Rebuilds the legend so it picks up dictionary changes. Its dragged position is saved
        /// before the rebuild and restored afterwards; nothing happens unless the toggle is checked
        /// and a legend exists.
        /// </summary>
        private void RefreshLegendGrid()
        {
            if ((m_legend.IsChecked == true) && (_legendUserControl != null))
            {
                double right = Canvas.GetRight(_legendUserControl);
                double top = Canvas.GetTop(_legendUserControl);

                // RemoveLegend nulls _legendUserControl and AddLegend creates a new one, so the
                // saved top and right are applied to the new instance.
                RemoveLegend();
                AddLegend();

                Canvas.SetTop(_legendUserControl, top);
                Canvas.SetRight(_legendUserControl, right);
            }
        }

        /// <summary>
        /// Does the same relayout as SignalGraphCtl_OnSizeChanged, but for resizes of the whole
        /// user control.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateAxisText();

            if (_legendUserControl != null)
            {
                Canvas.SetTop(_legendUserControl, 0);
                Canvas.SetRight(_legendUserControl, 0);
            }
        }

        #region Zooming with buttons
        
        /// <summary>
        /// The button is disabled and the wait cursor set for the duration of the synchronous zoom.
        /// SyncXZoom and ZoomCompleted run only when zoomIn_X found a selection.
        /// </summary>
        private void m_xZoomInBtn_Click(object sender, RoutedEventArgs e)
        {
            m_xZoomInBtn.IsEnabled = false;
            this.Cursor = System.Windows.Input.Cursors.Wait;

            bool zoomed = zoomIn_X();
            if (zoomed)
                SyncXZoom();

            m_xZoomInBtn.IsEnabled = true;
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            if (zoomed && ZoomCompleted != null)
                ZoomCompleted(this, EventArgs.Empty);
        }

        private void m_xZoomOutBtn_Click(object sender, RoutedEventArgs e)
        {
            m_xZoomOutBtn.IsEnabled = false;
            this.Cursor = System.Windows.Input.Cursors.Wait;

            // Zoom out fully restores the X range rather than stepping back one level, and
            // ZoomCompleted is raised every time.
            Reset_X();

            m_xZoomOutBtn.IsEnabled = true;
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            if (ZoomCompleted != null)
                ZoomCompleted(this, EventArgs.Empty);
        }

        /// <summary>
        /// The work is queued with BeginInvoke at Background priority, which ranks below rendering,
        /// so the disabled button and wait cursor can be drawn before the zoom runs.
        /// </summary>
        private void yZoomIn_Click(object sender, RoutedEventArgs e)
        {
            m_yZoomInBtn.IsEnabled = false;
            this.Cursor = System.Windows.Input.Cursors.Wait;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Any successful or attempted zoom in makes zoom out available again.
                m_yZoomOutBtn.IsEnabled = true;
                m_yZoomOutBtn.Cursor = System.Windows.Input.Cursors.Hand;

                foreach (GraphCtrlCanvas tGraphCtrlCanvas in m_graphCtrlCanvasList)
                {
                    // When a canvas refuses to zoom further, the button stays disabled and the
                    // method returns without relabelling or raising ZoomCompleted; canvases
                    // earlier in the list have already zoomed by then.
                    if (!tGraphCtrlCanvas.zoomIn_Y())
                    {
                        m_yZoomInBtn.IsEnabled = false;
                        this.Cursor = System.Windows.Input.Cursors.Arrow;
                        m_yZoomInBtn.Cursor = System.Windows.Input.Cursors.Arrow;
                        return;
                    }
                }
                UpdateAxisText();

                if (ZoomCompleted != null)
                    ZoomCompleted(this, EventArgs.Empty);

                m_yZoomInBtn.IsEnabled = true;
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Mirror of yZoomIn_Click: queued at Background priority, re-enables zoom in, and leaves
        /// zoom out disabled once any canvas returns false from zoomOut_Y.
        /// </summary>
        private void yZoomOut_Click(object sender, RoutedEventArgs e)
        {
            m_yZoomOutBtn.IsEnabled = false;
            this.Cursor = System.Windows.Input.Cursors.Wait;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                m_yZoomInBtn.IsEnabled = true;
                m_yZoomInBtn.Cursor = System.Windows.Input.Cursors.Hand;

                foreach (GraphCtrlCanvas tGraphCtrlCanvas in m_graphCtrlCanvasList)
                {
                    if (!tGraphCtrlCanvas.zoomOut_Y())
                    {
                        m_yZoomOutBtn.IsEnabled = false;
                        this.Cursor = System.Windows.Input.Cursors.Arrow;
                        m_yZoomOutBtn.Cursor = System.Windows.Input.Cursors.Arrow;
                        return;
                    }
                }

                UpdateAxisText();

                if (ZoomCompleted != null)
                    ZoomCompleted(this, EventArgs.Empty);

                m_yZoomOutBtn.IsEnabled = true;
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }), System.Windows.Threading.DispatcherPriority.Background);

        }

        #endregion

        #region Update text
        
        /// <summary>
        /// Labels come only from canvas 0, on the assumption that all canvases share the same grid.
        /// A null dictionary for an axis leaves that axis's previous labels in place.
        /// </summary>
        private void UpdateAxisText()
        {
            Dictionary<double, double> tXAxisTextDict = m_graphCtrlCanvasList[0].GetGridAxis_X();
            if (tXAxisTextDict != null)
                PlotAxis(tXAxisTextDict, "X");
            Dictionary<double, double> tYAxisTextDict = m_graphCtrlCanvasList[0].GetGridAxis_Y();
            if (tYAxisTextDict != null)
                PlotAxis(tYAxisTextDict, "Y");
        }

        /// <summary>
        /// An empty dictionary clears the label canvases. For Y it also writes 0 into both range
        /// text boxes and into m_curYMin and m_curYMax, because the min and max start at 0 and no
        /// label updates them.
        /// </summary>
        private void ClearAxisText()
        {
            PlotAxis(new Dictionary<double, double>(), "X");
            PlotAxis(new Dictionary<double, double>(), "Y");
        }

        /// <summary>
        /// Measures the rendered width of the block's text in its own font family, style, weight,
        /// stretch and size, so the label can be centred on its grid line.
        /// </summary>
        private double GetTBlockWidth(TextBlock tBlock)
        {
            FormattedText formattedText = new FormattedText(tBlock.Text, System.Globalization.CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, new Typeface(tBlock.FontFamily, tBlock.FontStyle, tBlock.FontWeight, tBlock.FontStretch), tBlock.FontSize, Brushes.Black);
            return formattedText.Width;
        }

        /// <summary>
        /// Each key in axisData is a pixel position along the axis and each value is the number
        /// shown there. The "X" labels go on one canvas; the "Y" labels are repeated on every
        /// y-axis canvas and also update the Y range.
        /// </summary>
        private void PlotAxis(Dictionary<double, double> axisData, string type)
        {
            double position;
            TextBlock txtBlock;

            if (type == "X")
            {

                // Clear original text
                m_xAxisCanvas.Children.Clear();

                // Labels are rounded to two decimals away from zero, so 2.345 becomes 2.35 and
                // shows as "2.35".
                foreach (double key in axisData.Keys)
                {
                    position = (double)key;
                    txtBlock = new TextBlock();
                    // In log mode each label is written as "10" with the value as a small
                    // superscript exponent, formatted "0.#": an exponent of 2.35 shows as 2.4 and
                    // one of 3 shows as 3.
                    if (m_lineGraphPlotType == PLOT_SCALE_TYPE.X_LOG10)
                    {
                        string val;
                        txtBlock.Inlines.Add("10"); // Standard text
                        double value = Math.Round(axisData[position], 2, MidpointRounding.AwayFromZero);
                        val = value.ToString("0.#");
                        txtBlock.Inlines.Add(new Run(val) { BaselineAlignment = BaselineAlignment.Superscript, FontSize = 8 });
                    }
                    else
                    {
                        txtBlock.Text = (Math.Round(axisData[position], 2, MidpointRounding.AwayFromZero)).ToString("0.##");
                    }

                    double width = GetTBlockWidth(txtBlock);

                    // Centres the label on its tick: a label 30 pixels wide at position 100 gets a
                    // left edge of 85.
                    double left = position - width/2;
                    Canvas.SetLeft(txtBlock, left);

                    m_xAxisCanvas.Children.Add(txtBlock);

                }
            }
            if (type == "Y")
            {
                // Clear original text
                foreach (Canvas tCanvas in m_yAxisCanvasList)
                {
                    // Each y-axis canvas is cleared and refilled with the same labels, and the
                    // min/max scan below is repeated for each canvas with the same result.
                    tCanvas.Children.Clear();

                    double yMax = 0;
                    double yMin = 0;

                    bool firstData = true;
                    foreach (double key in axisData.Keys)
                    {
                        position = (double)key;

                        // The first value seeds both extremes so that all-negative or all-positive
                        // label sets give the correct range; with no labels both stay 0.
                        if (firstData)
                        {
                            yMin = axisData[position];
                            yMax = axisData[position];
                            firstData = false;
                        }
                        else
                        {
                            if (axisData[position] > yMax)
                            {
                                yMax = axisData[position];
                            }
                            if (axisData[position] < yMin)
                            {
                                yMin = axisData[position];
                            }
                        }

                        txtBlock = new TextBlock();
                        txtBlock.Text = (Math.Round(axisData[position], 2, MidpointRounding.AwayFromZero).ToString());
                        // The Y key is a top offset in pixels, so the label's top edge, not its
                        // centre, sits on the grid line.
                        Canvas.SetTop(txtBlock, position);
                        tCanvas.Children.Add(txtBlock);
                    }

                    // The displayed and stored range is the span of the label values, not of the
                    // data. For labels -1.004 and 2.345, the boxes show -1 and 2.35, and m_curYMin
                    // and m_curYMax take the same values.
                    m_yMinTxtBox.Text = (Math.Round(yMin, 2, MidpointRounding.AwayFromZero)).ToString();
                    m_yMaxTxtBox.Text = (Math.Round(yMax, 2, MidpointRounding.AwayFromZero)).ToString();

                    m_curYMin = Math.Round(yMin, 2, MidpointRounding.AwayFromZero);
                    m_curYMax = Math.Round(yMax, 2, MidpointRounding.AwayFromZero);
                }
            }
        }
        #endregion

        #region Set text
        /// <summary>
        /// Builds the title from Description, the rate and a channel word. For example, Description
        /// "Input", rate 44100 and 2 channels give "Input, 44100 Hz, stereo"; 6 channels give "6
        /// channels".
        /// </summary>
        private string GetTitle(uint samplingRate, uint numChannels)
        {
            string str = Description;

            string channels = "";
            switch (numChannels)
            {
                case 1:
                    channels = "mono";
                    break;
                case 2:
                    channels = "stereo";
                    break;
                default:
                    channels = numChannels.ToString() + " channels";
                    break;
            }

            str = string.Format("{0}, {1} Hz, {2}", Description, samplingRate.ToString(), channels);

            return str;
        }

        #endregion

        #region Changing Y axis range

        /// <summary>
        /// Only ever widens the range, adding a margin of 1 on any side that grows. With the
        /// current range -1..1, min -3 and max 0.5 give -4..1.
        /// </summary>
        public void ResizeCanvas_Y(double min, double max)
        {
            if (min < m_curYMin)
            {
                m_curYMin = min - 1;
            }

            if (max > m_curYMax)
            {
                m_curYMax = max + 1;
            }

            ResizeCanvas_Y();
        }

        /// <summary>
        /// Applies m_curYMin and m_curYMax to every canvas, then relabels from canvas 0. Since
        /// PlotAxis overwrites both fields from the new labels, they may end up slightly different
        /// from the values just applied.
        /// </summary>
        private void ResizeCanvas_Y()
        {
            foreach (GraphCtrlCanvas tGraphCtrlCanvas in m_graphCtrlCanvasList)
            {
                tGraphCtrlCanvas.Resize_Y(m_curYMin, m_curYMax);
            }
            UpdateAxisText();

            if (RangeModified != null)
                RangeModified(this, EventArgs.Empty);
        }

        /// <summary>
        /// Indices 0 and 1 select the 10·log10 and 20·log10 dB plots, and anything else falls back
        /// to linear amplitude. Every canvas receives the new type and redraws its existing lines
        /// before the axis is relabelled.
        /// </summary>
        private void m_scaleTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            switch (comboBox.SelectedIndex)
            {
                case 0:
                    m_lineGraphPlotType = PLOT_SCALE_TYPE.Y_MUL_10LOG10;
                    this.YAxisLabel = "dB";
                    break;

                case 1:
                    m_lineGraphPlotType = PLOT_SCALE_TYPE.Y_MUL_20LOG10;
                    this.YAxisLabel = "dB";
                    break;

                case 2:
                    m_lineGraphPlotType = PLOT_SCALE_TYPE.Y_LINEAR;
                    this.YAxisLabel = "Amplitude";
                    break;

                default:
                    m_lineGraphPlotType = PLOT_SCALE_TYPE.Y_LINEAR;
                    this.YAxisLabel = "Amplitude";
                    break;
            }

            for (int i = 0; i < m_graphCtrlCanvasList.Count; i++)
            {
                m_graphCtrlCanvasList[i].LineGraphPlotScaleType = m_lineGraphPlotType;
                m_graphCtrlCanvasList[i].RefreshLineGraphs();
            }

            UpdateAxisText();
        }

        /// <summary>
        /// Losing focus on a range text box applies it just as Return does, but only when
        /// validation accepts a changed range.
        /// </summary>
        private void m_yMinMaxTxtBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!ValidateYAxisData())
                return;

            ResizeCanvas_Y();
        }

        /// <summary>
        /// Returns true only after storing a new, strictly increasing range. Both boxes empty, an
        /// unchanged pair and min &gt;= max all return false without changing anything.
        /// </summary>
        private bool ValidateYAxisData()
        {
            double minval = 0;
            double maxval = 0;

            try
            {
                // Only the case where both boxes are empty returns silently; a single empty box
                // reaches double.Parse, throws, and is reported by the catch.
                if ((m_yMinTxtBox.Text == "") && (m_yMaxTxtBox.Text == ""))
                {
                    return false;
                }
                // double.Parse uses the current culture, so the decimal separator accepted depends
                // on the user's locale.
                minval = double.Parse(m_yMinTxtBox.Text);
                maxval = double.Parse(m_yMaxTxtBox.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error parsing value: " + ex.Message, "Error!");
                return false;
            }

            // An unchanged pair returns false with no message; this keeps LostFocus after an
            // unedited box from resizing again.
            if ((m_curYMin == minval) && (maxval == m_curYMax))
                return false;


            // Reversed or equal values are rejected with a message, and the stored range keeps its
            // previous values.
            if (minval > maxval)
            {
                MessageBox.Show("Min value should be less than max value!", "Error!");
                return false;
            }
            else if (maxval < minval)
            {
                MessageBox.Show("Max value should be greater than min value!", "Error!");
                return false;
            }
            else if (minval == maxval)
            {
                MessageBox.Show("Min value cannot be equal to max value!", "Error!");
                return false;
            }

            // Assign new min/max range
            m_curYMin = minval;
            // The new range is stored only here, after every check has passed; ResizeCanvas_Y then
            // applies it.
            m_curYMax = maxval;

            return true;
        }

        /// <summary>
        /// Only Return applies the range; marking it handled keeps the key from reaching other
        /// handlers.
        /// </summary>
        private void m_yMinMaxTxtBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            e.Handled = true;
            if (!ValidateYAxisData())
                return;

            // Update the canvas for updated values
            ResizeCanvas_Y();
        }

        #endregion

        /// <summary>
        /// Handles both checking and unchecking by reading IsChecked. An existing legend is shown
        /// again, otherwise one is built; unchecking removes the control entirely.
        /// </summary>
        private void m_legend_Checked(object sender, RoutedEventArgs e)
        {
            if ((m_legend.IsChecked == true))
            {
                if (_legendUserControl == null)
                {
                    AddLegend();
                }
                else
                {
                    _legendUserControl.Visibility = Visibility.Visible;
                }
                m_legend.Content = "Hide Legend";
            }
            else
            {
                if (_legendUserControl != null)
                {
                    RemoveLegend();
                }
                m_legend.Content = "Show Legend";
            }
        }

        /// <summary>
        /// Builds a new legend from the current dictionary, pinned at top-right, with the drag
        /// handlers attached. Dispatcher.Invoke runs it synchronously on the UI thread, so
        /// _legendUserControl is set by the time the call returns.
        /// </summary>
        private void AddLegend()
        {
            System.Action ts = new Action(() => 
            {
                _legendUserControl = new LegendUserControl(m_lineGraphLegendList);
                Canvas.SetTop(_legendUserControl, 0);
                Canvas.SetRight(_legendUserControl, 0);
                _legendUserControl.MouseDown += LegendText_MouseDown;
                _legendUserControl.MouseMove += LegendText_MouseMove;
                _legendUserControl.MouseLeave += LegendText_MouseLeave;
                m_graphCanvas.Children.Add(_legendUserControl);

            });
            this.Dispatcher.Invoke(ts);
        }

        /// <summary>
        /// Removes the legend from the canvas if it is there and always clears the field, so a
        /// later AddLegend or m_legend_Checked builds a fresh one.
        /// </summary>
        private void RemoveLegend()
        {
            System.Action ts = new Action(() =>
            {
                if (_legendUserControl != null)
                {
                    if (m_graphCanvas.Children.Contains(_legendUserControl))
                    {
                        m_graphCanvas.Children.Remove(_legendUserControl);
                    }
                }

                _legendUserControl = null;
            });
            this.Dispatcher.Invoke(ts);
        }
       

        #region Droppable legend

        /// <summary>
        /// Moves the legend by how far the pointer has travelled from the original click point
        /// inside it. Canvas.Right shrinks as the pointer moves right: with Right 20, a click at x
        /// 10 and the pointer now at x 25, Right becomes 5.
        /// </summary>
        private void LegendText_MouseMove(object sender, MouseEventArgs e)
        {
            UIElement element = sender as UIElement;
            if (element != null)
            {
                // A drag needs both the live button state and the flag from LegendText_MouseDown,
                // so entering the legend with the button already held does not move it.
                if (e.LeftButton == MouseButtonState.Pressed && _leftButtonPressed)
                {
                    this.BeginInit();
                    Mouse.OverrideCursor = Cursors.Hand;                    

                    Point currentPoint = e.GetPosition(element);

                    double currentY = Canvas.GetTop(element);
                    double differenceY = currentPoint.Y - _mouseClickPoint.Y;                    

                    Canvas.SetTop(element, currentY + differenceY);       

                    double currentX = Canvas.GetRight(element);
                    double differenceX = currentPoint.X - _mouseClickPoint.X;
                    
                    Canvas.SetRight(element, currentX - differenceX);        
                    
                    this.EndInit();
                    // Forces layout right away so the legend follows the pointer during the drag;
                    // the return keeps the Hand cursor instead of resetting it below.
                    this.UpdateLayout();
                    return;
                }
            }

            Mouse.OverrideCursor = Cursors.Arrow;
        }

        private void LegendText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                _leftButtonPressed = true;
                _mouseClickPoint = e.GetPosition(sender as IInputElement);
            }
        }

        /// <summary>
        /// Leaving the legend ends any drag and restores the normal cursor.
        /// </summary>
        private void LegendText_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
            _leftButtonPressed = false;
        }

        #endregion

        /// <summary>
        /// Parses the PCM file into one entry per channel, makes the number of graph rows match,
        /// loads each channel into its canvas, then refreshes the title, the axes and the legend
        /// state. Parse failures are logged and reported, and return before any UI change.
        /// </summary>
        public void SetPcmData(string fileName, uint samplingRate, uint numChannels)
        {
            List<PcmFileInfo> channelDataListFileNames = null;

            try
            {
                // Get a list of the raw files
                int samplesPerChannel = 0;
                // samplesPerChannel is filled through ref and kept only when the parser returned a
                // list.
                channelDataListFileNames = PcmFileParser.ParsePcmData(fileName, samplingRate, numChannels, ref samplesPerChannel);
                if (channelDataListFileNames != null)
                    m_samplesPerChannel = samplesPerChannel;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, GetType().Name, "Error parsing raw data for file: " + fileName, ex.Message, ex.StackTrace);
                MessageBox.Show("Error parsing raw data for file: " + fileName, "Error!");
                return;
            }

            if (channelDataListFileNames == null)
            {
                MessageBox.Show("Error parsing raw data for file: " + fileName, "Error!");
                return;
            }

            this.Dispatcher.Invoke(new Action( () =>
            {
                #region Update grid for dynamic number of channels

                // When there are more channels than canvases, rows are added; when there are
                // fewer, rows are removed. Each extra channel uses two star-sized grid rows: a
                // 15-pixel separator row and a graph row.
                if (channelDataListFileNames.Count != m_graphCtrlCanvasList.Count)
                {
                    if (m_graphCtrlCanvasList.Count < channelDataListFileNames.Count)
                    {
                    
                        // Add another graph
                        int row = m_graphCtrlCanvasList.Count;

                        // New rows continue from the current canvas count. With one canvas and
                        // three channels: channel 1 takes separator row 1 and graph row 2, and
                        // channel 2 takes rows 3 and 4.
                        for (int i = m_graphCtrlCanvasList.Count; i < channelDataListFileNames.Count; i++)
                        {

                            Border lineBorder = new Border();
                            lineBorder.Width = m_graphBorder.Width;
                            lineBorder.Height = 15;

                            RowDefinition lineRowDefN = new RowDefinition();
                            lineRowDefN.Height = (GridLength)(new GridLengthConverter().ConvertFrom("1*"));
                            m_graphCanvasGrid.RowDefinitions.Add(lineRowDefN);

                            Grid.SetRow(lineBorder, row);
                            Grid.SetColumn(lineBorder, 1);
                            m_graphCanvasGrid.Children.Add(lineBorder);
                            m_dynamicControls.Add(lineBorder);
                            row++;

                            #region setup canvas
                            Border rectBorder = new Border();
                            rectBorder.BorderBrush = m_graphBorder.BorderBrush;
                            rectBorder.BorderThickness = m_graphBorder.BorderThickness;
                            rectBorder.Width = m_graphBorder.Width;
                            rectBorder.Height = m_graphBorder.Height;

                            GraphCtrlCanvas graphCtrlCanvas = new GraphCtrlCanvas();
                            Canvas yAxisCanvas = new Canvas();

                            rectBorder.Child = graphCtrlCanvas;

                            // A new canvas copies the first canvas's current height and
                            // background. Its width is bound to its border's Width, which itself
                            // copies m_graphBorder.Width.
                            graphCtrlCanvas.Height = m_graphCrtlCanvas.ActualHeight;
                            graphCtrlCanvas.Background = m_graphCrtlCanvas.Background;

                            Binding binding = new Binding();
                            binding.Source = rectBorder;
                            binding.Path = new PropertyPath("Width");
                            graphCtrlCanvas.SetBinding(Canvas.WidthProperty, binding);
                            // The same drag handlers as the first canvas are attached, so a
                            // selection on any canvas draws across all of them.
                            graphCtrlCanvas.MouseLeftButtonDown += new MouseButtonEventHandler(m_graphCrtlCanvas_MouseLeftButtonDown);
                            graphCtrlCanvas.MouseLeftButtonUp += new MouseButtonEventHandler(m_graphCrtlCanvas_MouseLeftButtonUp);
                            graphCtrlCanvas.MouseMove += new MouseEventHandler(m_graphCrtlCanvas_MouseMove);

                            RowDefinition rowDefN = new RowDefinition();
                            rowDefN.Height = (GridLength)(new GridLengthConverter().ConvertFrom("1*"));
                            m_graphCanvasGrid.RowDefinitions.Add(rowDefN);
                            Grid.SetRow(rectBorder, row);
                            Grid.SetColumn(rectBorder, 1);
                            m_graphCanvasGrid.Children.Add(rectBorder);
                            m_dynamicControls.Add(rectBorder);

                            #endregion
                            // The y-axis canvas goes in column 0 of the graph row, beside the plot
                            // in column 1.
                            Grid.SetRow(yAxisCanvas, row);
                            Grid.SetColumn(yAxisCanvas, 0);
                            m_graphCanvasGrid.Children.Add(yAxisCanvas);
                            m_dynamicControls.Add(yAxisCanvas);

                            m_graphCtrlCanvasList.Add(graphCtrlCanvas);
                            m_yAxisCanvasList.Add(yAxisCanvas);
                            row++;
                        }
                    }
                    else
                    {
                        // Remove control
                        for (int i = m_graphCtrlCanvasList.Count; i != channelDataListFileNames.Count; i--)
                        {
                            // The three most recently added elements for a channel come off the
                            // end of m_dynamicControls (y-axis canvas, graph border, then
                            // separator), together with that channel's two rows and its canvas
                            // entry.
                            FrameworkElement tFE = m_dynamicControls[m_dynamicControls.Count - 1];
                            m_graphCanvasGrid.Children.Remove(tFE);
                            m_dynamicControls.Remove(tFE);

                            tFE = m_dynamicControls[m_dynamicControls.Count - 1];
                            m_graphCanvasGrid.Children.Remove(tFE);
                            m_dynamicControls.Remove(tFE);

                            m_graphCanvasGrid.RowDefinitions.RemoveAt(m_graphCanvasGrid.RowDefinitions.Count - 1);

                            m_graphCtrlCanvasList.RemoveAt(m_graphCtrlCanvasList.Count - 1);
                            tFE = m_dynamicControls[m_dynamicControls.Count - 1];
                            m_graphCanvasGrid.Children.Remove(tFE);
                            m_dynamicControls.Remove(tFE);

                            m_graphCanvasGrid.RowDefinitions.RemoveAt(m_graphCanvasGrid.RowDefinitions.Count - 1);
                        }
                    }
                    // Forces layout now so that the added or removed canvases have their sizes
                    // before data is assigned below.
                    m_graphCanvasGrid.UpdateLayout();
                }
                #endregion
            } ));

            for (int i = 0; i < m_graphCtrlCanvasList.Count; i++)
            {
                string graphText = "";
                if (m_graphCtrlCanvasList.Count > 1)
                {
                    // Only add text if there is more than one graph
                    graphText = "Input " + (i + 1);
                }
                // Each canvas i gets channel entry i; this relies on the counts having been made
                // equal above. The "Input n" label, numbered from 1, is set only when more than
                // one graph is shown.
                m_graphCtrlCanvasList[i].SetPcmData(channelDataListFileNames[i], samplingRate);
                if (graphText != "") m_graphCtrlCanvasList[i].SetGraphText(graphText);
            }

            this.Dispatcher.Invoke(new Action(() =>
            {
                m_title.Text = GetTitle(samplingRate, numChannels);
                UpdateAxisText();

                #region update legend

                // New data starts with an empty legend dictionary and the toggle unchecked;
                // RefreshLegendGrid then does nothing because the toggle is no longer checked.
                m_legend.IsChecked = false;
                m_lineGraphLegendList.Clear();
                RefreshLegendGrid();

                #endregion
            }));
        }
        /// <summary>
        /// Returns false when channel is not below the canvas count, and true after setting the
        /// text on that canvas.
        /// </summary>
        public bool SetGraphText(string titleText, int channel)
        {
            if (channel < m_graphCtrlCanvasList.Count)
            {
                m_graphCtrlCanvasList[channel].SetGraphText(titleText);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Applies the same sample range and line graph type to every canvas, relabels, and resets
        /// the legend the same way SetPcmData does.
        /// </summary>
        public void SetXRange(int minSample, int maxSample, LINE_GRAPH_TYPE type = LINE_GRAPH_TYPE.X_LINEAR_SCALED)
        {
            for (int i = 0; i < m_graphCtrlCanvasList.Count; i++)
            {
                m_graphCtrlCanvasList[i].SetXRange(minSample, maxSample, type);
            }

            UpdateAxisText();

            m_legend.IsChecked = false;
            m_lineGraphLegendList.Clear();
            RefreshLegendGrid();
        }

        /// <summary>
        /// Same fan-out and legend reset as SetXRange, but for the sampling rate and samples per
        /// channel.
        /// </summary>
        public void SetSamplingRate(uint samplingRate, int samplesPerChannel)
        {
            for (int i = 0; i < m_graphCtrlCanvasList.Count; i++)
            {
                m_graphCtrlCanvasList[i].SetSamplingRate(samplingRate, samplesPerChannel);
            }
            UpdateAxisText();

            m_legend.IsChecked = false;
            m_lineGraphLegendList.Clear();
            RefreshLegendGrid();
        }

        /// <summary>
        /// Clears one channel's lines but blanks the shared axis text. As ClearAxisText shows, this
        /// also resets the Y range text boxes and the stored range to 0.
        /// </summary>
        public void ClearAllLines(int channelNum)
        {
            m_graphCtrlCanvasList[channelNum].ClearAllLines();

            ClearAxisText();
        }

        /// <summary>
        /// Null data returns before any change. The canvas receives the current Q factor and scale
        /// type before the data, so the new line is drawn in the current scale.
        /// </summary>
        public void AddLineGraphData(string key, string legendName, List<double> data, int channelNum, System.Windows.Media.Color clr, QFACTOR qfactor = QFACTOR.NONE)
        {
            if (data == null)
                return;

            m_graphCtrlCanvasList[channelNum].QFactor = qfactor;
            m_graphCtrlCanvasList[channelNum].LineGraphPlotScaleType = m_lineGraphPlotType;
            m_graphCtrlCanvasList[channelNum].AddLineGraphData(key, data, clr);
            UpdateAxisText();

            // Dictionary.Add throws on a duplicate key, so an existing entry with the same legend
            // name is removed first; re-adding a name replaces its colour.
            if (m_lineGraphLegendList.ContainsKey(legendName))
            {
                m_lineGraphLegendList.Remove(legendName);
            }
            m_lineGraphLegendList.Add(legendName, clr);
            RefreshLegendGrid();
        }

        /// <summary>
        /// Same as the overload above, but with separate X and Y series; either list being null
        /// aborts the call.
        /// </summary>
        public void AddLineGraphData(string key, string legendName, List<double> xdata, List<double> ydata, int channelNum, System.Windows.Media.Color clr, QFACTOR qfactor = QFACTOR.NONE)
        {
            if (xdata == null || ydata == null)
                return;

            m_graphCtrlCanvasList[channelNum].QFactor = qfactor;
            m_graphCtrlCanvasList[channelNum].LineGraphPlotScaleType = m_lineGraphPlotType;
            m_graphCtrlCanvasList[channelNum].AddLineGraphData(key, xdata, ydata, clr);
            UpdateAxisText();

            if (m_lineGraphLegendList.ContainsKey(legendName))
            {
                m_lineGraphLegendList.Remove(legendName);
            }
            m_lineGraphLegendList.Add(legendName, clr);
            RefreshLegendGrid();
        }

        /// <summary>
        /// Dictionary.Remove returns false for an unknown legend name instead of throwing, so
        /// removing a line with no legend entry is harmless.
        /// </summary>
        public void RemoveLineGraphData(string key, int channelNum, string legendName)
        {
            m_graphCtrlCanvasList[channelNum].RemoveLineGraphData(key);
            UpdateAxisText();
            m_lineGraphLegendList.Remove(legendName);
            RefreshLegendGrid();
        }

        #region X-axis zooming

        /// <summary>
        /// Returns false after a message when there is no selection (both X values 0). Otherwise
        /// each canvas zooms to the selected pixel span with the smaller x passed first, so
        /// right-to-left drags work too.
        /// </summary>
        public bool zoomIn_X()
        {

            if ((m_xZoomStartPoint.X == 0) && (m_xZoomEndPoint.X == 0))
            {
                MessageBox.Show("Please select a valid region to zoom", "Error!");
                return false;
            }
            // New max/min = pixels x, in terms of original pixels
            foreach (GraphCtrlCanvas tGraphCtrlCanvas in m_graphCtrlCanvasList)
            {
                // The ordering is checked inside the loop, but the zoom points do not change
                // during it, so every canvas gets the same pair.
                if (m_xZoomStartPoint.X <= m_xZoomEndPoint.X)
                {
                    tGraphCtrlCanvas.zoomIn_X(m_xZoomStartPoint.X, m_xZoomEndPoint.X, ref m_newStartPoint, ref m_newEndPoint);
                }
                else
                {
                    tGraphCtrlCanvas.zoomIn_X(m_xZoomEndPoint.X, m_xZoomStartPoint.X, ref m_newStartPoint, ref m_newEndPoint);
                }
            }
            UpdateAxisText();
            return true;
        }

        /// <summary>
        /// Replaces the pixel selection with the positions returned by the last canvas and redraws
        /// a single marker only when both are equal and greater than 0; otherwise every canvas is
        /// left with no zoom lines.
        /// </summary>
        public void SyncXZoom()
        {
            m_xZoomStartPoint.X = m_newStartPoint;
            m_xZoomEndPoint.X = m_newEndPoint;

            foreach (GraphCtrlCanvas tGraphCtrlCanvas in m_graphCtrlCanvasList)
            {
                tGraphCtrlCanvas.RemoveAllZoomLines();
                if ((m_newStartPoint == m_newEndPoint) && (m_newStartPoint > 0))
                {
                    tGraphCtrlCanvas.DrawVerticalLine(m_xZoomStartPoint.X);
                }
            }
        }



        /// <summary>
        /// Restores each canvas's full X range and clears the selection to 0, which also makes
        /// GetSelectedXRegion return the whole range.
        /// </summary>
        public void Reset_X()
        {
            foreach (GraphCtrlCanvas tGraphCtrlCanvas in m_graphCtrlCanvasList)
            {
                tGraphCtrlCanvas.Reset_X();
                tGraphCtrlCanvas.RemoveAllZoomLines();
            }
            m_xZoomStartPoint.X = 0;
            m_xZoomEndPoint.X = 0;
            UpdateAxisText();
        }

        /// <summary>
        /// Public counterpart of the line clearing done at drag start; it touches neither the
        /// static zoom points nor ClearAllZoomLinesEvent.
        /// </summary>
        public void ClearAllZoomLines()
        {
            foreach (GraphCtrlCanvas tGraphCtrlCanvas in m_graphCtrlCanvasList)
            {
                tGraphCtrlCanvas.RemoveAllZoomLines();
            }
        }

        #endregion

        /// <summary>
        /// Shows the scale type controls
        /// </summary>
        public void EnableScaleOption()
        {
            // Setting index 0 selects the 10·log10 dB option.
            m_scaleTypeComboBox.Visibility = Visibility.Visible;
            m_scaleTypeTxtBox.Visibility = Visibility.Visible;
            m_scaleTypeComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Hides the X zoom button controls
        /// </summary>
        public void DisbleXZoomOption()
        {
            // Hidden rather than Collapsed, so the buttons keep their layout space.
            m_xZoomLabel.Visibility = Visibility.Hidden;
            m_xZoomInBtn.Visibility = Visibility.Hidden;
            m_xZoomOutBtn.Visibility = Visibility.Hidden;
        }

        public void SetCanvasText(string strVal)
        {
            // The legend is removed before text is placed on the canvases, so the legend does not
            // overlap that text.
            RemoveLegend();
            foreach (GraphCtrlCanvas tGraphCtrlCanvas in m_graphCtrlCanvasList)
            {
                tGraphCtrlCanvas.SetCanvasText(strVal);
            }
        }

        public void ClearCanvasText()
        {
            foreach (GraphCtrlCanvas tGraphCtrlCanvas in m_graphCtrlCanvasList)
            {
                
                tGraphCtrlCanvas.ClearCanvasText();
            }   
        }

        /// <summary>
        /// Pixels per Y unit for canvas 0. When max is negative, min &lt; max &lt; 0, so |min| -
        /// |max| equals max - min: with -10..-2 and a height of 400, the scale is 400 / 8 = 50.
        /// </summary>
        public double GetYScale()
        {
            double yscale = 0;
            if (m_curYMax < 0)
            {
                yscale = m_graphCtrlCanvasList[0].ActualHeight / (Math.Abs(m_curYMin) - Math.Abs(m_curYMax));
            }
            else
            {
                yscale = m_graphCtrlCanvasList[0].ActualHeight / (m_curYMax - m_curYMin);
            }
            return yscale;
        }

        /// <summary>
        /// Pixels per sample for canvas 0: a width of 800 showing samples 100..500 gives 800 / 400
        /// = 2.
        /// </summary>
        public double GetXScale()
        {
            double xscale = 0;
            xscale = m_graphCtrlCanvasList[0].ActualWidth / Math.Abs(m_graphCtrlCanvasList[0].CurLineGraphXMaxSample - m_graphCtrlCanvasList[0].CurLineGraphXMinSample);
            return xscale;
        }

        /// <summary>
        /// The lookup uses canvas 0; the shared X range means the result applies to every channel.
        /// </summary>
        public void GetNearestXSample(double xVal, out int idx)
        {
            m_graphCtrlCanvasList[0].GetNearestXSample(xVal, out idx);
        }
        public void GetSelectedXRegion(out int minXSample, out int maxXSample)
        {
            // If either of the points are zero, use the entire range
            if ((m_xZoomStartPoint.X == 0) && (m_xZoomEndPoint.X == 0))
            {
                // With no selection, the whole current PCM sample range of the first canvas is
                // returned.
                minXSample = m_graphCrtlCanvas.CurPcmXMinSample;
                maxXSample = m_graphCrtlCanvas.CurPcmXMaxSample;
            }
            else
            {
                int xmin = m_graphCrtlCanvas.CurPcmXMinSample;
                int xmax = m_graphCrtlCanvas.CurPcmXMaxSample;

                double zoomStartPointX = 0;
                double zoomEndPointX = 0;
                // The two points are ordered so that min never exceeds max, whichever direction
                // the drag went.
                if (m_xZoomStartPoint.X <= m_xZoomEndPoint.X)
                {
                    zoomStartPointX = m_xZoomStartPoint.X;
                    zoomEndPointX = m_xZoomEndPoint.X;
                }
                else
                {
                    zoomStartPointX = m_xZoomEndPoint.X;
                    zoomEndPointX = m_xZoomStartPoint.X;
                }

                // Maps pixels to samples linearly across the current range. With range 0..48000,
                // width 960 and a selection of 240..480, the result is 12000..24000.
                minXSample = xmin + (int)Math.Round(((xmax - xmin) * (zoomStartPointX / m_graphCrtlCanvas.ActualWidth)));
                maxXSample = xmin + (int)Math.Round(((xmax - xmin) * (zoomEndPointX / m_graphCrtlCanvas.ActualWidth)));
            }

        }

        public int GetRange()
        {
            // Delegates to canvas 0, like the other single-value queries.
            return m_graphCtrlCanvasList[0].GetRange();
        }

        public void ClearVerticalRectangle()
        {
            foreach (GraphCtrlCanvas tGraphCtrlCanvas in m_graphCtrlCanvasList)
            {
                tGraphCtrlCanvas.RemoveVerticalRectangles();
            }
        }
        /// <summary>
        /// Draws the same coloured band on every canvas with DrawVerticalRectangle2, whose
        /// coordinates are the caller's.
        /// </summary>
        public void DrawVerticalRectangle(double start, double end, System.Windows.Media.Color clr)
        {
            foreach (GraphCtrlCanvas tGraphCtrlCanvas in m_graphCtrlCanvasList)
            {
                tGraphCtrlCanvas.DrawVerticalRectangle2(start, end, clr);
            }
        }

    }
}
