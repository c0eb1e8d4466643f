/*
 * Hosts one or more signal graph canvases stacked in a grid, one per channel, and keeps their
 * axes, zoom selection, legend and scale settings in step. The first canvas in
 * m_graphCtrlCanvasList supplies the axis tick positions, the label precision, the cursor readout
 * and the pixel scale queries. Zoom, pan, resize, scale and data operations are applied to every
 * canvas in the list and are then usually followed by UpdateAxisText, which redraws the tick
 * labels. SetPcmData parses a file into per-channel data, adds or removes grid rows on the
 * dispatcher until there is one row per channel, and then hands each channel to its canvas. A
 * mouse drag records start and end x pixels, which zoomIn_X, SyncXZoom and GetSelectedXRegion read
 * later.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.GenericControls.GraphView;
using System.Windows.Threading;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.GenericControls.GraphViewV2
{
    /// <summary>
    /// Interaction logic for SignalGraphCtlV2.xaml
    /// </summary>
    public partial class SignalGraphCtlV2 : UserControl
    {
        #region Variables and Data Members
        /// <summary>
        /// Graph canvases in display order. Index 0 is the canvas declared in XAML, and its axis
        /// grid, precision and size feed the shared labels. The channel numbers passed to the
        /// public methods index straight into this list, so an out-of-range channel throws from the
        /// indexer.
        /// </summary>
        List<GraphCtrlCanvasV2> m_graphCtrlCanvasList;
        /// <summary>
        /// Legend overlay currently on m_graphCanvas, or null when none is shown. AddLegend
        /// replaces this reference and RemoveLegend clears it.
        /// </summary>
        private LegendUserControl _legendUserControl;
        /// <summary>
        /// One y-axis grid per graph row, parallel to the canvas list. PlotAxis reads child 0 of
        /// each grid as the label canvas and child 1 as the tick canvas.
        /// </summary>
        List<Grid> m_yAxisCanvasList;
        /// <summary>
        /// Elements created at run time for extra channels, appended per channel in the order
        /// spacer, graph border, y-axis grid. The removal code pops them from the end in reverse
        /// order, so that order of Add calls must be kept.
        /// </summary>
        List<FrameworkElement> m_dynamicControls;
        /// <summary>
        /// Drag selection end points in canvas pixels. Because they are static, every instance of
        /// this control shares them. An X of 0 on both points means there is no selection, which
        /// zoomIn_X and GetSelectedXRegion test for.
        /// </summary>
        static Point m_xZoomStartPoint;
        static Point m_xZoomEndPoint;
        /// <summary>
        /// Set on left button down and cleared on left button up. While it is true, mouse moves
        /// draw the selection band.
        /// </summary>
        bool m_IsMouseDrag;
        // Graph line type
        PLOT_SCALE_TYPE m_XLineGraphPlotType;
        /// <summary>
        /// Current scale types. They are copied to a canvas before a line graph is added and to
        /// every canvas when a scale combo changes; the x type also decides how PlotAxis formats
        /// the x labels.
        /// </summary>
        PLOT_SCALE_TYPE m_YLineGraphPlotType;
        /// <summary>
        /// Maps legend name to line color and is passed to each new LegendUserControl. A name that
        /// is added again replaces the earlier color.
        /// </summary>
        Dictionary<string, Color> m_lineGraphLegendList;

        //y-axis min value
        double m_curYMin;

        //y-axis max value
        double m_curYMax;

        //User added samples count
        int m_samplesPerChannel;

        //Zoom variables
        double m_newStartPoint;
        /// <summary>
        /// Filled by the canvases' zoomIn_X through ref arguments and then copied into the
        /// selection points by SyncXZoom.
        /// </summary>
        double m_newEndPoint;

        //Events to external components
        public event ClearAllZoomLines_Delegate ClearAllZoomLinesEvent;
        /// <summary>
        /// ZoomCompleted is raised after an accepted x zoom in, after every x zoom out, and after a
        /// y zoom that went through on all canvases. RangeModified is raised after a y range has
        /// been applied to the canvases.
        /// </summary>
        public event EventHandler ZoomCompleted;
        public event EventHandler RangeModified;

        /// <summary>
        /// Set when the left button goes down on the legend and cleared when the pointer leaves it.
        /// The legend moves only while this flag and the live button state are both true.
        /// </summary>
        private bool _leftButtonPressed;

        //Control properties
        public static readonly DependencyProperty DescProperty =
            DependencyProperty.Register("Description", typeof(string),
            typeof(SignalGraphCtlV2),
            new FrameworkPropertyMetadata(
                "",
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Label and unit properties use AffectsMeasure and AffectsRender, so setting a new value
        /// triggers a layout and redraw of the control.
        /// </summary>
        public static readonly DependencyProperty XAxisLabelProperty =
            DependencyProperty.Register("XAxisLabel", typeof(string),
            typeof(SignalGraphCtlV2),
            new FrameworkPropertyMetadata(
                "",
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Code sets this whenever the y scale changes: "dB" for the two logarithmic y types and
        /// "Amplitude" otherwise.
        /// </summary>
        public static readonly DependencyProperty YAxisLabelProperty =
            DependencyProperty.Register("YAxisLabel", typeof(string),
            typeof(SignalGraphCtlV2),
            new FrameworkPropertyMetadata(
                "",
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The unit strings are passed to the first canvas's GetCursorInfo on every mouse move to
        /// format the cursor readout.
        /// </summary>
        public static readonly DependencyProperty XUnitsProperty =
            DependencyProperty.Register("XUnits", typeof(string),
            typeof(SignalGraphCtlV2),
            new FrameworkPropertyMetadata(
                "",
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty YUnitsProperty =
            DependencyProperty.Register("YUnits", typeof(string),
            typeof(SignalGraphCtlV2),
            new FrameworkPropertyMetadata(
                "",
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender));

        //Control Parameters
        #region Control Parameters

        public string Description
        {
            // Description forms the first part of the title that GetTitle builds.
            get { return (string)GetValue(DescProperty); }
            set { SetValue(DescProperty, value); }
        }

        /// <summary>
        /// Height value with a default of 250.0; like the other properties here, a change triggers
        /// measure and render.
        /// </summary>
        public static readonly DependencyProperty GraphHeightProperty =
            DependencyProperty.Register("GraphHeight", typeof(double),
            typeof(SignalGraphCtlV2),
            new FrameworkPropertyMetadata(
                250.0,
                FrameworkPropertyMetadataOptions.AffectsMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender));


        public string XAxisLabel
        {
            get { return (string)GetValue(XAxisLabelProperty); }
            set { SetValue(XAxisLabelProperty, value); }
        }

        public string YAxisLabel
        {
            get { return (string)GetValue(YAxisLabelProperty); }
            set { SetValue(YAxisLabelProperty, value); }
        }

        public string XUnits
        {
            get { return (string)GetValue(XUnitsProperty); }
            set { SetValue(XUnitsProperty, value); }
        }

        public string YUnits
        {
            get { return (string)GetValue(YUnitsProperty); }
            set { SetValue(YUnitsProperty, value); }
        }   
        
        //y-axis min value
        public double CurYMin
        {
            // Last y range shown, either rounded by PlotAxis from the tick values or typed into
            // the min/max boxes; ResizeCanvas_Y can widen it.
            get { return m_curYMin; }
        }

        //y-axis max value
        public double CurYMax
        {
            get { return m_curYMax; }
        }

        //User added samples count
        public int SamplesPerChannel
        {
            // Sample count reported by the parser for the last file for which a parser returned a
            // channel list.
            get { return m_samplesPerChannel; }
        }

        /// <summary>
        /// When false, wheel panning and PanY return without doing anything.
        /// </summary>
        private bool _shouldPan = true;
        /// <summary>
        /// Point inside the legend where the left button went down; a legend drag moves the legend
        /// by the pointer's distance from this point.
        /// </summary>
        private Point _mouseClickPoint = new Point(0, 0);
        #endregion
        #endregion

        #region Control helper methods
        public bool ShouldPan
        {
            get
            {
                return _shouldPan;
            }

            set
            {
                _shouldPan = value;
            }
        }

        /// <summary>
        /// Registers the XAML canvas and y-axis grid as channel 0 and hides both scale selectors,
        /// with Y at index 2 (linear) and X at index 0 (linear), before any data arrives.
        /// </summary>
        public SignalGraphCtlV2()
        {
            InitializeComponent();

            //Add canvas to list - for MChannel purposes
            m_graphCtrlCanvasList = new List<GraphCtrlCanvasV2>();
            m_graphCtrlCanvasList.Add(m_graphCrtlCanvas);
            // Only the first canvas's size change is hooked, because the axis labels are taken
            // from that canvas.
            m_graphCtrlCanvasList[0].OnSizeChanged += SignalGraphCtl_OnSizeChanged;

            //Dynamic control list
            m_dynamicControls = new List<FrameworkElement>();

            //Add y-axis canvas to list
            m_yAxisCanvasList = new List<Grid>();
            m_yAxisCanvasList.Add(m_yAxisGrid);

            // Default is to plot on 2D plane, so disable
            // graph scale drop downs
            m_YScaleTypeComboBox.SelectedIndex = 2;
            m_YScaleTypeComboBox.Visibility = Visibility.Collapsed;
            m_YScaleTypeTxtBox.Visibility = Visibility.Collapsed;
            m_XScaleTypeComboBox.SelectedIndex = 0;
            m_XScaleTypeComboBox.Visibility = Visibility.Collapsed;
            m_XScaleTypeTxtBox.Visibility = Visibility.Collapsed;

            m_lineGraphLegendList = new Dictionary<string, Color>();
            m_yZoomInBtn.Cursor = Cursors.Hand;
            m_yZoomOutBtn.Cursor = Cursors.Hand;
            m_xZoomInBtn.Cursor = Cursors.Hand;
            m_xZoomOutBtn.Cursor = Cursors.Hand;
            // Visibility changes from the line visibility control reach the canvases only through
            // HideLineGraph, for channel 0.
            m_GraphUtility.OnLineGraphVisibilityModified += m_graphCtrlCanvas_OnLineGraphVisibilityModified;

            //set data context
            this.DataContext = this;
        }
        /// <summary>
        /// Called when the first canvas resizes. Tick positions are in canvas pixels, so the labels
        /// are rebuilt, and the legend is put back at the top right corner, which drops any
        /// position it was dragged to.
        /// </summary>
        void SignalGraphCtl_OnSizeChanged()
        {
            UpdateAxisText();

            //update legend position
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
        /// Starts a new x selection. External listeners are first told to clear their zoom lines,
        /// then every canvas drops its old lines and draws a marker at the pressed x. The position
        /// is measured against the first canvas, whichever canvas was clicked.
        /// </summary>
        private void m_graphCrtlCanvas_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (ClearAllZoomLinesEvent != null)
            {
                ClearAllZoomLinesEvent();
            }

            m_xZoomStartPoint = e.GetPosition(m_graphCtrlCanvasList[0]);
            foreach (GraphCtrlCanvasV2 currCanvas in m_graphCtrlCanvasList)
            {
                currCanvas.RemoveAllZoomLines();
                currCanvas.DrawVerticalLine(m_xZoomStartPoint.X);
            }
            m_IsMouseDrag = true;
        }

        /// <summary>
        /// Ends the selection. A click without movement, where the start point equals the end
        /// point, clears the lines and sets both X values to 0 to mark that there is no selection;
        /// otherwise each canvas draws the end marker.
        /// </summary>
        private void m_graphCrtlCanvas_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_IsMouseDrag)
            {
                m_xZoomEndPoint = e.GetPosition(m_graphCtrlCanvasList[0]);
                foreach (GraphCtrlCanvasV2 currCanvas in m_graphCtrlCanvasList)
                {
                    // Setting both X values to 0 leaves the points still equal, so every later
                    // canvas in this loop takes the same branch and loses its lines too.
                    if (m_xZoomStartPoint == m_xZoomEndPoint)
                    {
                        currCanvas.RemoveAllZoomLines();
                        m_xZoomStartPoint.X = 0;
                        m_xZoomEndPoint.X = 0;
                    }
                    else
                    {
                        currCanvas.DrawVerticalLine(m_xZoomEndPoint.X);
                    }
                }
                m_IsMouseDrag = false;
            }
        }

        /// <summary>
        /// During a drag, redraws the band from the start x to the current x on every canvas. On
        /// every move, dragging or not, it refreshes the cursor readout from the first canvas using
        /// the unit strings.
        /// </summary>
        private void m_graphCrtlCanvas_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Point curMousePoint = e.GetPosition(m_graphCtrlCanvasList[0]);
            if (m_IsMouseDrag)
            {
                foreach (GraphCtrlCanvasV2 currCanvas in m_graphCtrlCanvasList)
                {
                    currCanvas.DrawVerticalRectangle(m_xZoomStartPoint.X, curMousePoint.X);
                }
            }

            m_CursorInfoTxtBlk.Text = m_graphCtrlCanvasList[0].GetCursorInfo(curMousePoint, XUnits, YUnits);
        }

        //Function is resposible to redraw the legend
        private void RefreshLegendGrid()
        {
            double right;
            double top;
            // Only a legend that is shown and exists is rebuilt. A new LegendUserControl is made
            // from the current dictionary, and its dragged position is kept by saving Right and
            // Top before removal and restoring them after AddLegend, which would otherwise place
            // it at 0,0.
            if (m_legend.IsChecked == true && _legendUserControl != null)
            {
                right = Canvas.GetRight(_legendUserControl);
                top = Canvas.GetTop(_legendUserControl);
                RemoveLegend();
                AddLegend();
                Canvas.SetTop(_legendUserControl, top);
                Canvas.SetRight(_legendUserControl, right);
            }
        }

        /// <summary>
        /// Same work as the first canvas's size handler: the labels are rebuilt for the new size
        /// and the legend returns to the top right corner.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateAxisText();

            //update legend position
            if (_legendUserControl != null)
            {
                Canvas.SetTop(_legendUserControl, 0);
                Canvas.SetRight(_legendUserControl, 0);
            }
        }

        /// <summary>
        /// Runs synchronously on the UI thread, with the button disabled and a wait cursor for the
        /// length of the zoom. Lines are synced and ZoomCompleted is raised only when zoomIn_X
        /// accepted a selection.
        /// </summary>
        private void m_xZoomInBtn_Click(object sender, RoutedEventArgs e)
        {
            //disable the button
            m_xZoomInBtn.IsEnabled = false;

            //set cursor to wait
            this.Cursor = Cursors.Wait;

            //zoom in
            bool zoomed = zoomIn_X();

            //Remove zoom lines and redraw zoom lines
            if (zoomed)
                SyncXZoom();

            //enable the button
            m_xZoomInBtn.IsEnabled = true;

            //set cursor back to Arrow
            this.Cursor = Cursors.Arrow;

            // notify external components
            if (zoomed && ZoomCompleted != null)
            {
                ZoomCompleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// X zoom out restores the full range through Reset_X, which also clears the selection, and
        /// it always raises ZoomCompleted.
        /// </summary>
        private void m_xZoomOutBtn_Click(object sender, RoutedEventArgs e)
        {
            //disable the button
            m_xZoomOutBtn.IsEnabled = false;

            //set cursor to wait
            this.Cursor = Cursors.Wait;

            //reset all the values
            Reset_X();

            //enable the button
            m_xZoomOutBtn.IsEnabled = true;

            //set cursor back to Arrow
            this.Cursor = Cursors.Arrow;

            // notify external components
            if (ZoomCompleted != null)
            {
                ZoomCompleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The zoom is queued at Background priority, so the disabled button and wait cursor can
        /// render first. Canvases are zoomed in list order. The first canvas whose zoomIn_Y returns
        /// false ends the pass: zoom in stays disabled with an arrow cursor, no later canvas is
        /// zoomed, and neither the label update nor ZoomCompleted runs.
        /// </summary>
        private void yZoomIn_Click(object sender, RoutedEventArgs e)
        {
            m_yZoomInBtn.IsEnabled = false;
            this.Cursor = Cursors.Wait;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Any y zoom in attempt makes zoom out usable again, so zoom out is re-enabled
                // before the loop runs.
                m_yZoomOutBtn.IsEnabled = true;
                m_yZoomOutBtn.Cursor = Cursors.Hand;
                foreach (GraphCtrlCanvasV2 gCanvas in this.m_graphCtrlCanvasList)
                {
                    if (gCanvas.zoomIn_Y() == false)
                    {
                        m_yZoomInBtn.IsEnabled = false;
                        this.Cursor = Cursors.Arrow;
                        m_yZoomInBtn.Cursor = Cursors.Arrow;
                        return;
                    }
                }
                UpdateAxisText();

                // notify external components
                if (ZoomCompleted != null)
                {
                    ZoomCompleted(this, EventArgs.Empty);
                }

                m_yZoomInBtn.IsEnabled = true;
                this.Cursor = Cursors.Arrow;

            }), DispatcherPriority.Background, null);
        }

        /// <summary>
        /// Mirror of y zoom in. Zoom in is re-enabled first, and the first canvas whose zoomOut_Y
        /// returns false leaves zoom out disabled and ends the pass without a label update or
        /// ZoomCompleted.
        /// </summary>
        private void yZoomOut_Click(object sender, RoutedEventArgs e)
        {
            m_yZoomOutBtn.IsEnabled = false;
            this.Cursor = Cursors.Wait;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                m_yZoomInBtn.IsEnabled = true;
                m_yZoomInBtn.Cursor = Cursors.Hand;
                foreach (GraphCtrlCanvasV2 gCanvas in this.m_graphCtrlCanvasList)
                {
                    if (gCanvas.zoomOut_Y() == false)
                    {
                        m_yZoomOutBtn.IsEnabled = false;
                        this.Cursor = Cursors.Arrow;
                        m_yZoomOutBtn.Cursor = Cursors.Arrow;
                        return;
                    }
                }
                UpdateAxisText();

                // notify external components
                if (ZoomCompleted != null)
                {
                    ZoomCompleted(this, EventArgs.Empty);
                }

                m_yZoomOutBtn.IsEnabled = true;
                this.Cursor = Cursors.Arrow;

            }), DispatcherPriority.Background, null);
        }

        /// <summary>
        /// Rebuilds both axes from the first canvas's grid maps. A null map from either getter
        /// leaves that axis as it was. This is the usual last step after anything that changes
        /// range, scale, size or data.
        /// </summary>
        private void UpdateAxisText()
        {
            Dictionary<double, double> list = m_graphCtrlCanvasList[0].GetGridAxis_X();
            if (list != null)
                PlotAxis(list, "X");

            list = m_graphCtrlCanvasList[0].GetGridAxis_Y();
            if (list != null)
                PlotAxis(list, "Y");
        }

        /// <summary>
        /// Empty maps clear the x and y label and tick canvases. For y, the min/max boxes and
        /// CurYMin/CurYMax also become 0, because no entry ever updates the running min and max.
        /// </summary>
        private void ClearAxisText()
        {
            PlotAxis(new Dictionary<double, double>(), "X");
            PlotAxis(new Dictionary<double, double>(), "Y");
        }

        /// <summary>
        /// Selects which measurement GetTBlockDimension returns.
        /// </summary>
        public enum TBLOCK_DIMENSION
        {
            HEIGHT,
            WIDTH
        }

        /// <summary>
        /// Measures the text width from the block's own font family, style, weight, stretch and
        /// size, without a layout pass. This lets a label be centered on its tick before it is
        /// added to a canvas.
        /// </summary>
        private double GetTBlockWidth(TextBlock tBlock)
        {
            FormattedText ft = new FormattedText(
                tBlock.Text,
                System.Globalization.CultureInfo.CurrentUICulture, //qfactor sign disturbing width
                FlowDirection.LeftToRight,
                new Typeface(tBlock.FontFamily,
                    tBlock.FontStyle,
                    tBlock.FontWeight,
                    tBlock.FontStretch),
                tBlock.FontSize,
                Brushes.Black);

            return ft.Width;
        }

        /// <summary>
        /// Same measurement as GetTBlockWidth, but it returns the height or the width depending on
        /// the argument; y labels use the height to center on their tick.
        /// </summary>
        private double GetTBlockDimension(TextBlock tBlock, TBLOCK_DIMENSION dimension)
        {
            FormattedText ft = new FormattedText(
                tBlock.Text,
                System.Globalization.CultureInfo.CurrentUICulture, //qfactor sign disturbing width
                FlowDirection.LeftToRight,
                new Typeface(tBlock.FontFamily,
                    tBlock.FontStyle,
                    tBlock.FontWeight,
                    tBlock.FontStretch),
                tBlock.FontSize,
                Brushes.Black);

            double height = 0;
            switch (dimension)
            {
                case TBLOCK_DIMENSION.HEIGHT:
                    height = ft.Height;
                    break;
                case TBLOCK_DIMENSION.WIDTH:
                    height = ft.Width;
                    break;
            }

            return height;
        }


        /// <summary>
        /// Rebuilds one axis from a map of pixel position to axis value taken from the first
        /// canvas. For each entry it places a label centered on the key and a 5 pixel tick at the
        /// key. type must be "X" or "Y"; any other string leaves both axes untouched. Label values
        /// are rounded, with midpoints away from zero, to the first canvas's fractional digit
        /// count.
        /// </summary>
        private void PlotAxis(Dictionary<double, double> axisData, string type)
        {
            uint precisionPoint = 0;
            string zeroString;
            string formatString;
            double col;
            TextBlock textBlock;

            if(type == "X")
            {
                precisionPoint = m_graphCtrlCanvasList[0].X_NumberOfFractionalDigits;

                // Builds one '#' per fractional digit, so trailing zeros are dropped. With 2
                // digits the format is 0.##, and 2.50 prints as 2.5.
                zeroString = new string('#', (int) Math.Max(precisionPoint, 0));
                formatString = "0."+zeroString;

                //remove any existing axis
                m_xAxisCanvas.Children.Clear();
                m_xAxisTickCanvas.Children.Clear();

                //plot the data
                foreach (double key in axisData.Keys)
                {
                    col = key;
                    textBlock = new TextBlock();

                    // On a log scale the value is an exponent of 10, so 10^v is shown. Results of
                    // 1000 and up are divided by 1000 with a K suffix, and results from 100 up to
                    // 1000 are divided by 100 with an H suffix. Example: v = 3.5 gives about 3162,
                    // which becomes 3.162, and format #K prints 3K.
                    if(m_XLineGraphPlotType == PLOT_SCALE_TYPE.X_LOG10)
                    {
                        double pow = Math.Pow(10, axisData[col]);
                        if (pow >= 1000)
                        {
                            pow = pow / 1000;
                            formatString = "#K";
                        }
                        else if ( pow >= 100 )
                        {
                            pow = pow / 100;
                            formatString = "#H";
                        }

                        textBlock.Text = Math.Round(pow, (int)precisionPoint, MidpointRounding.AwayFromZero).ToString(
                                            formatString);
                    }
                    else // PLOT_SCALE_TYPE.X_LINEAR
                    {
                        // On a linear scale, values of 1000 and up are divided by 1000 and given a
                        // K suffix. Example: 2500 with 1 fractional digit becomes 2.5 under format
                        // 0.#K and prints as 2.5K.
                        double col_value = Convert.ToDouble(axisData[col]);

                        if (col_value >= 1000)
                        {
                            col_value = col_value / 1000;
                            formatString = precisionPoint != 0 ? "0." + zeroString + "K" : "#K";
                        }

                        if (precisionPoint != 0)
                        {
                            // Apply precision
                            textBlock.Text = Math.Round(col_value, (int)precisionPoint, MidpointRounding.AwayFromZero)
                            .ToString(formatString);
                        }
                        else
                        {
                            // With zero fractional digits on a non-time axis, the decimals come
                            // from the value's own current-culture string when it contains a '.'.
                            // Example: 12.375 gives 0.### and prints 12.375, and a source value of
                            // 1000 or more keeps the K suffix. Time axes keep the format built
                            // above.
                            if (m_graphCtrlCanvasList[0].LineGraphType != LINE_GRAPH_TYPE.X_LINE_TIME)
                            {
                                var parts = null as string[];
                                if (col_value.ToString().Contains("."))
                                {
                                    parts = col_value.ToString().Split('.');
                                    zeroString = new string('#', parts[1].Length);
                                    formatString = "0." + zeroString + (Convert.ToDouble(axisData[col]) >= 1000 ? "K" : "");
                                }
                            }

                            textBlock.Text = col_value.ToString(formatString);
                        }
                    }
                    

                    //x-offset
                    double widthOffset = GetTBlockWidth(textBlock);
                    // Centers the label on its tick: a 30 pixel wide label at key 200 gets its
                    // left edge at 185.
                    double textX = col - (widthOffset / 2);
                    Canvas.SetLeft(textBlock, textX);
                    m_xAxisCanvas.Children.Add(textBlock);

                    //draw tick mark
                    Rectangle tick = new Rectangle();
                    // Each tick is 1 pixel wide and 5 high, placed at the key's x on the tick
                    // canvas under the labels.
                    tick.Height = 5;
                    tick.Width = 1;
                    tick.Fill = Brushes.Gray;
                    double tickPos = col;
                    Canvas.SetLeft(tick, tickPos);
                    m_xAxisTickCanvas.Children.Add(tick);
                }
            }

            if(type == "Y")
            {
                // Every row's y-axis grid is filled from the same first-canvas map, so all rows
                // show the same scale.
                precisionPoint = m_graphCtrlCanvasList[0].Y_NumberOfFractionalDigits;
            
                foreach (Grid yGrid in m_yAxisCanvasList)
                {
                    
                    // Children[0] and [1] are the label and tick canvases; rows built in
                    // SetPcmData add them in that order.
                    Canvas yAxis = (Canvas)yGrid.Children[0];
                    Canvas yAxisTick = (Canvas)yGrid.Children[1];

                    //remove any existing axis
                    yAxis.Children.Clear();
                    yAxisTick.Children.Clear();

                    //calculate the min and max to measure the zoom
                    double minVal = 0.0;
                    double maxVal = 0.0;
                    // The first entry seeds both min and max, so a range made only of negative
                    // values or only of positive values is tracked correctly, with no 0 start
                    // value pulling it.
                    bool loopFirst = true;

                    //plot data
                    foreach (double key in axisData.Keys)
                    {
                        double row = Convert.ToDouble(key);

                        //calculate the min and max to measure the zoom
                        if (loopFirst == true)
                        {
                            minVal = axisData[row];
                            maxVal = axisData[row];
                            loopFirst = false;
                        }
                        else
                        {
                            if (axisData[row] > maxVal)
                            {
                                maxVal = axisData[row];
                            }

                            if (axisData[row] < minVal)
                            {
                                minVal = axisData[row];
                            }
                        }



                        //Fill nose needs precision in y-axis
                        //It looks ugly but valid
                        textBlock = new TextBlock();
                        // Y labels use a plain ToString after rounding, so unlike x labels they
                        // get no K suffix and no fixed format string.
                        textBlock.Text = Math.Round(axisData[(row)], (int)precisionPoint, MidpointRounding.AwayFromZero).ToString();

                        //y-offset
                        double heightOffset = GetTBlockDimension(textBlock, TBLOCK_DIMENSION.HEIGHT);
                        // Centers the label vertically on its tick: a 16 pixel tall label at key
                        // 100 gets its top at 92. Right 0 keeps it flush against the tick column.
                        double textY = row - (heightOffset / 2);

                        textBlock.HorizontalAlignment = HorizontalAlignment.Right;
                        textBlock.TextAlignment = TextAlignment.Right;

                        Canvas.SetTop(textBlock, textY);
                        Canvas.SetRight(textBlock, 0);
                        yAxis.Children.Add(textBlock);

                        //draw tick mark
                        Rectangle tick = new Rectangle();
                        tick.Height = 1;
                        tick.Width = 5;
                        tick.Fill = Brushes.Gray;
                        double tickPos = row;
                        Canvas.SetTop(tick, tickPos);
                        yAxisTick.Children.Add(tick);
                    }

                    //update the min and max
                    m_yMinTxtBox.Text = Math.Round(minVal, (int)precisionPoint, MidpointRounding.AwayFromZero).ToString();
                    // The smallest and largest label values become the min/max box text and the
                    // stored CurYMin/CurYMax. This runs once per grid, but every grid reads the
                    // same map, so the results agree.
                    m_yMaxTxtBox.Text = Math.Round(maxVal, (int)precisionPoint, MidpointRounding.AwayFromZero).ToString();
                    m_curYMin = Math.Round(minVal, (int)precisionPoint, MidpointRounding.AwayFromZero);
                    m_curYMax = Math.Round(maxVal, (int)precisionPoint, MidpointRounding.AwayFromZero);
                }
            }
        }

        private string GetTitle(uint samplingRate, uint numChannels)
        {
            // Builds "Description, rate Hz, channels". A count of 1 gives mono, 2 gives stereo,
            // and any other count, including 0, gives "N channels". Example: 48000 and 2 give
            // "Description, 48000 Hz, stereo".
            string title = this.Description;
            string channelTitle = "";
            switch (numChannels)
            {
                case 1:
                    channelTitle = "mono";
                    break;
                case 2:
                    channelTitle = "stereo";
                    break;
                default:
                    channelTitle = numChannels.ToString() + " channels";
                    break;
            }
            title = (string.Format("{0}, {1} Hz, {2}", this.Description, samplingRate.ToString(), channelTitle));
            return title;
        }

        public void ResizeCanvas_Y(double min, double max)
        {
            // Only widens the stored range, adding a 1 unit margin on the side that grew. Example:
            // a range of -5..5 with min -8 and max 3 becomes -9..5. The range is reapplied even
            // when nothing changed.
            if (min < m_curYMin)
                m_curYMin = min - 1;

            if (max > m_curYMax)
                m_curYMax = max + 1;

            ResizeCanvas_Y();
        }

        private void ResizeCanvas_Y()
        {
            // Applies the stored range to every canvas and then rebuilds the labels. Rebuilding
            // re-derives CurYMin and CurYMax from the new tick values, so the stored range may
            // differ from the one requested. RangeModified is raised last.
            foreach (GraphCtrlCanvasV2 yPlots in m_graphCtrlCanvasList)
            {
                yPlots.Resize_Y(m_curYMin, m_curYMax);
            }

            UpdateAxisText();

            // notify external components
            if (RangeModified != null)
            {
                RangeModified(this, EventArgs.Empty);
            }
        }

        private void m_YScaleTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Maps the Y combo index to a scale type and label: 0 is 10log10 in dB, 1 is 20log10
            // in dB, and 2 or any other index is linear Amplitude. Every canvas then gets the new
            // type and redraws its lines, and the labels are rebuilt.
            ComboBox cmb = (ComboBox)sender;

            // Only the first canvas's ShouldConvertXAxis changes: it is set false here and true
            // when the x scale changes.
            m_graphCtrlCanvasList[0].ShouldConvertXAxis = false;

            switch (cmb.SelectedIndex)
            {
                case 0:
                    {
                        m_YLineGraphPlotType = PLOT_SCALE_TYPE.Y_MUL_10LOG10;
                        YAxisLabel = "dB";
                        break;
                    }
                case 1:
                    {
                        m_YLineGraphPlotType = PLOT_SCALE_TYPE.Y_MUL_20LOG10;
                        YAxisLabel = "dB";
                        break;
                    }
                case 2:
                    {
                        m_YLineGraphPlotType = PLOT_SCALE_TYPE.Y_LINEAR;
                        YAxisLabel = "Amplitude";
                        break;
                    }
                default:
                    {
                        m_YLineGraphPlotType = PLOT_SCALE_TYPE.Y_LINEAR;
                        YAxisLabel = "Amplitude";
                        break;
                    }
            }

            //Set the plot type
            for (int i = 0; i < m_graphCtrlCanvasList.Count; i++)
            {
                m_graphCtrlCanvasList[i].YLineGraphPlotScaleType = m_YLineGraphPlotType;
                m_graphCtrlCanvasList[i].RefreshLineGraphs();
            }

            UpdateAxisText();
        }

        private void m_XScaleTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is linear and index 1 is log10. Any other index sets the linear plot type
            // but leaves the first canvas's LineGraphType unchanged. Each branch also sets
            // YAxisLabel to Amplitude.
            ComboBox cmb = (ComboBox)sender;
            m_graphCtrlCanvasList[0].ShouldConvertXAxis = true;

            switch (cmb.SelectedIndex)
            {
                case 0:
                    {
                        m_XLineGraphPlotType = PLOT_SCALE_TYPE.X_LINEAR;
                        m_graphCtrlCanvasList[0].LineGraphType = LINE_GRAPH_TYPE.X_LINEAR_SCALED;
                        YAxisLabel = "Amplitude";
                        break;
                    }
                case 1:
                    {
                        m_XLineGraphPlotType = PLOT_SCALE_TYPE.X_LOG10;
                        m_graphCtrlCanvasList[0].LineGraphType = LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED;
                        YAxisLabel = "Amplitude";
                        break;
                    }
                default:
                    {
                        m_XLineGraphPlotType = PLOT_SCALE_TYPE.X_LINEAR;
                        YAxisLabel = "Amplitude";
                        break;
                    }
            }

            //Set the plot type
            for (int i = 0; i < m_graphCtrlCanvasList.Count; i++)
            {
                m_graphCtrlCanvasList[i].XLineGraphPlotScaleType = m_XLineGraphPlotType;
                m_graphCtrlCanvasList[i].RefreshLineGraphs();
            }

            UpdateAxisText();
        }

        private void SetAxisScaling(PLOT_SCALE_TYPE xScale = PLOT_SCALE_TYPE.X_LINEAR, PLOT_SCALE_TYPE yScale = PLOT_SCALE_TYPE.Y_LINEAR)
        {
            // Sets the stored scale types and the first canvas's LineGraphType, and moves the
            // combos to match. X_TIME changes only the LineGraphType and leaves the stored x type
            // and the x combo as they were.
            switch (xScale)
            {
                case PLOT_SCALE_TYPE.X_TIME:
                    m_graphCtrlCanvasList[0].LineGraphType = LINE_GRAPH_TYPE.X_LINE_TIME;
                    break;
                case PLOT_SCALE_TYPE.X_LINEAR:
                    m_XLineGraphPlotType = PLOT_SCALE_TYPE.X_LINEAR;
                    m_graphCtrlCanvasList[0].LineGraphType = LINE_GRAPH_TYPE.X_LINEAR_SCALED;
                    m_XScaleTypeComboBox.SelectedIndex = 0;
                    break;
                case PLOT_SCALE_TYPE.X_LOG10:
                    m_XLineGraphPlotType = PLOT_SCALE_TYPE.X_LOG10;
                    m_graphCtrlCanvasList[0].LineGraphType = LINE_GRAPH_TYPE.X_LOGARITHMIC_SCALED;
                    m_XScaleTypeComboBox.SelectedIndex = 1;
                    break;
            }

            switch (yScale)
            {
                case PLOT_SCALE_TYPE.Y_LINEAR:
                    m_YLineGraphPlotType = PLOT_SCALE_TYPE.Y_LINEAR;
                    m_YScaleTypeComboBox.SelectedIndex = 2;
                    YAxisLabel = "Amplitude";
                    break;
                case PLOT_SCALE_TYPE.Y_MUL_10LOG10:
                    m_YLineGraphPlotType = PLOT_SCALE_TYPE.Y_MUL_10LOG10;
                    m_YScaleTypeComboBox.SelectedIndex = 0;
                    YAxisLabel = "dB";
                    break;
                case PLOT_SCALE_TYPE.Y_MUL_20LOG10:
                    m_YLineGraphPlotType = PLOT_SCALE_TYPE.Y_MUL_20LOG10;
                    m_YScaleTypeComboBox.SelectedIndex = 1;
                    YAxisLabel = "dB";
                    break;
            }
        }

        private void m_yMinMaxTxtBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Focus loss commits the typed range, but only when ValidateYAxisData accepted new
            // values.
            if (ValidateYAxisData() == false)
            {
                return;
            }

            //resize
            ResizeCanvas_Y();
        }

        private bool ValidateYAxisData()
        {
            // Parses both boxes with the current culture and stores them as CurYMin/CurYMax only
            // when they are valid and differ from the current range. It returns false with no
            // message when both boxes are empty or the values equal the current range. A parse
            // failure, including a single empty box, or a min that is not below the max shows a
            // message box and returns false.
            double min;
            double max;
            try
            {
                if (m_yMinTxtBox.Text == "" && m_yMaxTxtBox.Text == "")
                {
                    return false;
                }

                min = Double.Parse(m_yMinTxtBox.Text);
                max = Double.Parse(m_yMaxTxtBox.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error parsing value: " + ex.Message, "Error!");
                return false;
            }

            // Unchanged values are rejected without a message, so leaving a box without editing it
            // neither resizes the canvases nor raises RangeModified.
            if (m_curYMin == min && max == m_curYMax)
            {
                return false;
            }

            if (min > max)
            {
                MessageBox.Show("Min value should be less than max value!", "Error!");
                return false;
            }

            if(max < min)
            {
                MessageBox.Show("Max value should be greater than min value!", "Error!");
                return false;
            }

            if(min == max)
            {
                MessageBox.Show("Min value cannot be equal to max value!", "Error!");
                return false;
            }

            m_curYMin = min;
            m_curYMax = max;
            return true;
        }

        private void m_yMinMaxTxtBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter commits the range the same way focus loss does. The key is marked handled, so
            // routed handlers further along skip it.
            if (e.Key != Key.Return)
            {
                return;
            }

            e.Handled = true;

            if (ValidateYAxisData() == false)
            {
                return;
            }

            //resize
            ResizeCanvas_Y();
        }

 #region Legend Name logic
        private void m_legend_Checked(object sender, RoutedEventArgs e)
        {
            // Branches on IsChecked. Showing makes an existing legend visible again or creates a
            // new one. Hiding removes the legend and drops the reference, so the next show builds
            // a fresh legend from the current dictionary.
            if (m_legend.IsChecked == true)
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

        private void AddLegend()
        {
            // Creates the legend from the current name/color dictionary at the top right of
            // m_graphCanvas and hooks the drag handlers. Dispatcher.Invoke blocks until the UI
            // thread has run the delegate, so _legendUserControl is set when this method returns.
            // An existing legend is not removed here; RefreshLegendGrid calls RemoveLegend before
            // this.
            Action del = delegate
            {
                _legendUserControl = new LegendUserControl(m_lineGraphLegendList);
                Canvas.SetTop(_legendUserControl, 0);
                Canvas.SetRight(_legendUserControl, 0);

                //add mouse events
                _legendUserControl.MouseDown += LegendText_MouseDown;
                _legendUserControl.MouseMove += LegendText_MouseMove;
                _legendUserControl.MouseLeave += LegendText_MouseLeave;

                m_graphCanvas.Children.Add(_legendUserControl);
            };
            this.Dispatcher.Invoke(del);
        }

        private void RemoveLegend()
        {
            // Detaches the legend from the canvas if it is a child there and clears the reference,
            // also synchronously on the UI thread; with no legend it only clears the reference.
            Action del = delegate
            {
                if (_legendUserControl != null)
                {
                    if (m_graphCanvas.Children.Contains(_legendUserControl))
                    {
                        m_graphCanvas.Children.Remove(_legendUserControl);
                    }
                }
                _legendUserControl = null;
            };
            this.Dispatcher.Invoke(del);
        }

        private void LegendText_MouseMove(object sender, MouseEventArgs e)
        {
            UIElement theControl = sender as UIElement;
            // Moves the legend while the left button is held after a press on it. The pointer's
            // offset from the press point, in the legend's own coordinates, is added to Top and
            // subtracted from Right. Example: moving 10 pixels right lowers Right by 10, which
            // moves the legend right.
            if (theControl != null && e.LeftButton == MouseButtonState.Pressed && _leftButtonPressed)
            {
                this.BeginInit();

                // Mouse.OverrideCursor applies to the whole application. It is set back to Arrow
                // on any move that is not a drag and when the pointer leaves the legend.
                Mouse.OverrideCursor = Cursors.Hand;
                Point curMousePoint = e.GetPosition(theControl);
                double curTop = Canvas.GetTop(theControl);
                double diff = curMousePoint.Y - _mouseClickPoint.Y;
                Canvas.SetTop(theControl, curTop + diff);
                double curRight = Canvas.GetRight(theControl);
                double diffx = curMousePoint.X - _mouseClickPoint.X;
                Canvas.SetRight(theControl, curRight - diffx);

                this.EndInit();

                this.UpdateLayout();
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        private void LegendText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Records the grab point inside the legend; only the left button starts a drag.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                _leftButtonPressed = true;
                _mouseClickPoint = e.GetPosition(sender as IInputElement);
            }
        }

        private void LegendText_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the legend ends the drag, so a pointer that moves off the legend quickly
            // stops moving it.
            Mouse.OverrideCursor = Cursors.Arrow;
            _leftButtonPressed = false;
        }

        //END of Legend Name Logic
#endregion
        #endregion

        #region External interface for SignalAnalysis components

        public void SetPcmData(string fileName, uint samplingRate, uint numChannels)
        {
            //Disable any line graph visibility controls
            EnableLineGraphVisibilityControl(false);

            // The file is first parsed as WAV. Only when that returns null is it parsed as raw
            // PCM, using the rate and channel count given. A sample count of zero clears the
            // canvas text and stops. A parse exception is logged and shown and also stops, leaving
            // the graphs as they were.
            List<PcmFileInfo> channelDataListFileNames = null;
            int samplesPerChannel;
            try
            {
                //Try to parse wav format
                samplesPerChannel = 0;
                channelDataListFileNames = PcmFileParser.ParseWavPcmData(fileName, ref samplesPerChannel);

                //If above returned null then use samplingRate
                if (channelDataListFileNames == null)
                {
                    channelDataListFileNames = PcmFileParser.ParsePcmData(fileName, samplingRate, numChannels, ref samplesPerChannel);
                }

                // SamplesPerChannel changes only when a parser returned a list.
                if (channelDataListFileNames != null)
                {
                    m_samplesPerChannel = samplesPerChannel;
                }

                //We dont have valid data
                if (samplesPerChannel == 0)
                {
                    ClearCanvasText();
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, this.GetType().Name,
                    "Error parsing raw data for file: " + fileName, new string[] { ex.Message, ex.StackTrace });
                MessageBox.Show("Error parsing raw data for file: " + fileName, "Error!");
                return;
            }


            //dynamically add controls
            Action del1 = delegate()
            {
                // Runs on the UI thread so that the number of rows matches the channel count. Each
                // added channel appends a spacer row and a graph row to m_graphCanvasGrid, holding
                // a spacer border, a bordered GraphCtrlCanvasV2 and a y-axis grid. Each of these
                // is recorded in m_dynamicControls and in the canvas lists.
                if (channelDataListFileNames.Count != m_graphCtrlCanvasList.Count)
                {
                    //add UI elements
                    if (m_graphCtrlCanvasList.Count < channelDataListFileNames.Count)
                    {
                        // Rows are numbered from the current canvas count, and each channel uses
                        // two rows. Example: with one canvas and three channels, the spacers go to
                        // rows 1 and 3 and the graphs to rows 2 and 4.
                        int rowNum = m_graphCtrlCanvasList.Count;
                        for (int index = m_graphCtrlCanvasList.Count; index < channelDataListFileNames.Count; index++)
                        {
                            //add a spacer grid between canvas
                            Border line = new Border();
                            line.Width = m_graphBorder.Width;
                            line.Height = 15;
                            RowDefinition row = new RowDefinition();
                            row.Height = new System.Windows.GridLength(1, GridUnitType.Star);
                            m_graphCanvasGrid.RowDefinitions.Add(row);
                            Grid.SetRow(line, rowNum);
                            Grid.SetColumn(line, 1);
                            m_graphCanvasGrid.Children.Add(line);
                            m_dynamicControls.Add(line);
                            rowNum++;

                            //add a border and the graph canvas
                            Border graphBorder = new Border();
                            graphBorder.BorderBrush = m_graphBorder.BorderBrush;
                            graphBorder.BorderThickness = m_graphBorder.BorderThickness;
                            graphBorder.Width = m_graphBorder.Width;
                            graphBorder.Height = m_graphBorder.Height;

                            GraphCtrlCanvasV2 graphCanvas = new GraphCtrlCanvasV2();

                            //add a grid to display for y-axis measurement
                            Grid yGrid = new Grid();
                            ColumnDefinition gridCol1 = new ColumnDefinition();
                            gridCol1.Width = new System.Windows.GridLength(1, GridUnitType.Star);
                            ColumnDefinition gridCol2 = new ColumnDefinition();
                            // The first column takes the remaining width and the second holds
                            // the 5 pixel tick canvas.
                            gridCol2.Width = new System.Windows.GridLength(5);
                            yGrid.ColumnDefinitions.Add(gridCol1);
                            yGrid.ColumnDefinitions.Add(gridCol2);

                            //add a canvas
                            Canvas yAxisCanvas = new Canvas();
                            Canvas yAxisTickCanvas = new Canvas();
                            // Names carry the graph row number, so the first added channel gets
                            // yAxisCanvas_2.
                            yAxisCanvas.Name = "yAxisCanvas_" + rowNum;
                            yAxisTickCanvas.Name = "yAxisTickCanvas_" + rowNum;
                            // The label canvas is 45 pixels wide and the tick canvas 5, which
                            // matches the tick length PlotAxis draws.
                            yAxisCanvas.Width = 45;
                            yAxisTickCanvas.Width = 5;
                            yAxisCanvas.HorizontalAlignment = HorizontalAlignment.Stretch;
                            yAxisTickCanvas.HorizontalAlignment = HorizontalAlignment.Right;
                            Grid.SetColumn(yAxisCanvas, 0);
                            Grid.SetColumn(yAxisTickCanvas, 1);
                            yGrid.Children.Add(yAxisCanvas);
                            yGrid.Children.Add(yAxisTickCanvas);

                            

                            //bind the attributes
                            graphBorder.Child = graphCanvas;
                            // Height is copied once from the first canvas's current ActualHeight,
                            // while Width is bound to the border's Width.
                            graphCanvas.Height = m_graphCrtlCanvas.ActualHeight;
                            graphCanvas.Background = m_graphCrtlCanvas.Background;
                            Binding gridWidthBinding = new Binding();
                            gridWidthBinding.Source = graphBorder;
                            gridWidthBinding.Path = new PropertyPath("Width");
                            graphCanvas.SetBinding(Grid.WidthProperty, gridWidthBinding);

                            //register graphCanvas with all the events
                            graphCanvas.MouseLeftButtonDown += m_graphCrtlCanvas_MouseLeftButtonDown;
                            graphCanvas.MouseLeftButtonUp += m_graphCrtlCanvas_MouseLeftButtonUp;
                            graphCanvas.MouseMove += m_graphCrtlCanvas_MouseMove;

                            //add row definition
                            RowDefinition row1 = new RowDefinition();
                            row1.Height = new System.Windows.GridLength(1, GridUnitType.Star);
                            m_graphCanvasGrid.RowDefinitions.Add(row1);
                            Grid.SetRow(graphBorder, rowNum);
                            Grid.SetColumn(graphBorder, 1);
                            m_graphCanvasGrid.Children.Add(graphBorder);
                            m_dynamicControls.Add(graphBorder);

                            // The y-axis grid sits in column 0, beside the graph in column 1, on
                            // the same row.
                            Grid.SetRow(yGrid, rowNum);
                            Grid.SetColumn(yGrid, 0);
                            m_graphCanvasGrid.Children.Add(yGrid);
                            m_dynamicControls.Add(yGrid);

                            m_graphCtrlCanvasList.Add(graphCanvas);
                            m_yAxisCanvasList.Add(yGrid);
                            rowNum++;
                        }
                    }
                    //remove UI elements
                    else
                    {
                        // Removes surplus channels from the end. Each pass pops the y grid, the
                        // graph border and the spacer, in the reverse of the order they were
                        // added, along with two row definitions and the last canvas.
                        int rowsToRemove = Math.Abs(channelDataListFileNames.Count - m_graphCtrlCanvasList.Count);
                        while (rowsToRemove > 0)
                        {
                            //We remove 3 elements for each set of UI elements
                            try
                            {
                                //Remove Y info canvas grid
                                FrameworkElement el = m_dynamicControls[m_dynamicControls.Count - 1];
                                m_graphCanvasGrid.Children.Remove(el);
                                m_dynamicControls.Remove(el);

                                //Remove graphCanvas
                                el = m_dynamicControls[m_dynamicControls.Count - 1];
                                m_graphCanvasGrid.Children.Remove(el);
                                m_dynamicControls.Remove(el);
                                m_graphCanvasGrid.RowDefinitions.RemoveAt(m_graphCanvasGrid.RowDefinitions.Count - 1);
                                m_graphCtrlCanvasList.RemoveAt(m_graphCtrlCanvasList.Count - 1);

                                //Remove the spacer between graph canvases
                                el = m_dynamicControls[m_dynamicControls.Count - 1];
                                m_graphCanvasGrid.Children.Remove(el);
                                m_dynamicControls.Remove(el);
                                m_graphCanvasGrid.RowDefinitions.RemoveAt(m_graphCanvasGrid.RowDefinitions.Count - 1);
                                rowsToRemove--;
                            }
                            catch (Exception e)
                            {
                                // If the dynamic list runs out, the exception is logged and the
                                // rest of the resize is abandoned, including the layout update.
                                Logger.Instance.Log(LogLevels.Debug, LogMsgTypes.Error,
                                    "SignalGraphCtlV2", e.Message + "\n" + e.StackTrace);
                                return;
                            }
                        }
                    }
                    // UpdateLayout runs measure and arrange now, before the data below is plotted
                    // on the new canvases.
                    m_graphCanvasGrid.UpdateLayout();
                }
            };

            this.Dispatcher.Invoke(del1);

            //Plot the data
            for (int i = 0; i < m_graphCtrlCanvasList.Count; i++)
            {
                // Each canvas gets the channel at the same index. With more than one channel, each
                // canvas is titled by its 1-based mic number, for example "Mic 2 input" at index
                // 1. This loop runs on the calling thread, not through the dispatcher.
                string title = "";
                if (m_graphCtrlCanvasList.Count > 1)
                {
                    title = "Mic " + (i + 1).ToString() + " input";
                }

                m_graphCtrlCanvasList[i].SetPcmData(channelDataListFileNames[i], samplingRate);
                if (title != "")
                {
                    m_graphCtrlCanvasList[i].SetGraphText(title);
                }
            }

            Action del2 = delegate()
            {
                // The title, axes and legend are reset on the UI thread. The legend is unchecked
                // and its dictionary emptied, so RefreshLegendGrid then leaves the legend
                // unchanged.
                m_title.Text = GetTitle(samplingRate, numChannels);
                UpdateAxisText();
                m_legend.IsChecked = false; //New file - rease line legend status
                m_lineGraphLegendList.Clear();
                RefreshLegendGrid();
            };
            this.Dispatcher.Invoke(del2);

            
        }

        public bool SetGraphText(string titleText, int channel)
        {
            // Returns false for a channel at or beyond the canvas count; a negative channel still
            // throws from the list indexer.
            if (channel < m_graphCtrlCanvasList.Count)
            {
                m_graphCtrlCanvasList[channel].SetGraphText(titleText);
                return true;
            }

            return false;
        }

        public void SetGraphBackground(Color clr)
        {
            for (int i = 0; i < m_graphCtrlCanvasList.Count; i++)
            {
                // Each canvas gets its own new brush of the same color.
                m_graphCtrlCanvasList[i].Background = new SolidColorBrush(clr);
            }
        }

        public void SetXRange(int minSample, int maxSample,
            PLOT_SCALE_TYPE type = PLOT_SCALE_TYPE.X_LINEAR)
        {
            //plot interface allows only to choose one set of scale type
            SetAxisScaling(type, PLOT_SCALE_TYPE.Y_LINEAR);

            for (int i = 0; i < m_graphCtrlCanvasList.Count; i++)
            {
                m_graphCtrlCanvasList[i].SetXRange(minSample, maxSample);
            }
            UpdateAxisText();

            m_legend.IsChecked = false; //New file - rease line legend status
            m_lineGraphLegendList.Clear();
            RefreshLegendGrid();
        }

        //Set the sampling rate for the canvas
        //To allow user to add waveforms
        public void SetSamplingRate(uint samplingRate, int samplesPerChannel)
        {
            // Prepares every canvas for user-added waveforms at the given rate and length, then
            // rebuilds the axes and resets the legend the same way a new file does.
            for (int i = 0; i < m_graphCtrlCanvasList.Count; i++)
            {
                m_graphCtrlCanvasList[i].SetSamplingRate(samplingRate, samplesPerChannel);
            }

            UpdateAxisText();

            m_legend.IsChecked = false; //New file - rease line legend status
            m_lineGraphLegendList.Clear();
            RefreshLegendGrid();
        }

        public void ClearAllLines(int channelNum)
        {
            // Clears only the given channel. Legend entries and axis labels stay as they are.
            m_graphCtrlCanvasList[channelNum].ClearAllLines();
        }

        public void AddLineGraphData(string key, string legendName, List<double> data,
            int channelNum, Color clr, uint? qfactor = null)
        {
            // Null data does nothing. The canvas first receives the optional q factor and the
            // current x and y scale types, so the line is drawn in the scales the combos show.
            // After plotting, the labels are rebuilt and the legend entry is replaced; an existing
            // name is removed first because Dictionary.Add throws on a duplicate key.
            if (data != null)
            {
                m_graphCtrlCanvasList[channelNum].QFactor = qfactor;
                m_graphCtrlCanvasList[channelNum].XLineGraphPlotScaleType = m_XLineGraphPlotType;
                m_graphCtrlCanvasList[channelNum].YLineGraphPlotScaleType = m_YLineGraphPlotType;

                m_graphCtrlCanvasList[channelNum].AddLineGraphData(key, data, clr);
                UpdateAxisText();

                if (m_lineGraphLegendList.ContainsKey(legendName))
                {
                    m_lineGraphLegendList.Remove(legendName);
                }

                // The same name, key and color also go to m_GraphUtility, whose visibility changes
                // come back through m_graphCtrlCanvas_OnLineGraphVisibilityModified.
                m_GraphUtility.Add(legendName, key, clr);
                m_lineGraphLegendList.Add(legendName, clr);

                RefreshLegendGrid();
            }
        }

        public void AddLineGraphData(string key, string legendName, List<double> xdata, List<double> ydata,
            int channelNum, Color clr, uint? qfactor = null)
        {
            // Same as the other overload, but with separate x and y series; nothing happens unless
            // both are non-null.
            if (xdata != null && ydata != null)
            {
                m_graphCtrlCanvasList[channelNum].QFactor = qfactor;
                m_graphCtrlCanvasList[channelNum].XLineGraphPlotScaleType = m_XLineGraphPlotType;
                m_graphCtrlCanvasList[channelNum].YLineGraphPlotScaleType = m_YLineGraphPlotType;

                m_graphCtrlCanvasList[channelNum].AddLineGraphData(key, xdata, ydata, clr);
                UpdateAxisText();

                if (m_lineGraphLegendList.ContainsKey(legendName))
                {
                    m_lineGraphLegendList.Remove(legendName);
                }

                m_GraphUtility.Add(legendName, key, clr);
                m_lineGraphLegendList.Add(legendName, clr);

                RefreshLegendGrid();
            }
        }

        private void HideLineGraph(string key, int channelNum, LineGraphProperties.LINE_VISIBILITY visibility)
        {
            // Passes the visibility state for the line with this key to that channel's canvas.
            m_graphCtrlCanvasList[channelNum].ModifyLineGraphVisibility(key, visibility: visibility);
        }

        public void EnableLineGraphVisibilityControl(bool shouldEnable)
        {
            // false collapses the visibility control so it takes no layout space; SetPcmData does
            // this on every load.
            if (shouldEnable == false)
            {
                m_GraphLineVisibilityCtrl.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_GraphLineVisibilityCtrl.Visibility = Visibility.Visible;
            }
        }

        private void m_graphCtrlCanvas_OnLineGraphVisibilityModified(string plotKey, LineGraphProperties.LINE_VISIBILITY lineVisibility)
        {
            // Visibility changes always target channel 0, whatever channel the line was added to.
            HideLineGraph(plotKey, 0, lineVisibility);
        }
        public void RemoveLineGraphData(string key, int channelNum, string legendName)
        {
            // Removes the line from its channel, rebuilds the labels and drops the legend entry;
            // Dictionary.Remove on a name that is not present does nothing.
            m_graphCtrlCanvasList[channelNum].RemoveLineGraphData(key);
            UpdateAxisText();

            m_lineGraphLegendList.Remove(legendName);
            RefreshLegendGrid();
        }

        public bool zoomIn_X()
        {
            //validate condition
            //has the user selected any region at all
            if ((m_xZoomStartPoint.X == 0) && (m_xZoomEndPoint.X == 0))
            {
                MessageBox.Show("Please select a valid region to zoom", "Error!");
                return false;
            }

            foreach (GraphCtrlCanvasV2 xPlots in m_graphCtrlCanvasList)
            {
                if (m_xZoomStartPoint.X <= m_xZoomEndPoint.X)
                {
                    xPlots.zoomIn_X(m_xZoomStartPoint.X,
                                        m_xZoomEndPoint.X,
                                        ref m_newStartPoint,
                                        ref m_newEndPoint);
                }
                else
                {
                    xPlots.zoomIn_X(m_xZoomEndPoint.X,
                                        m_xZoomStartPoint.X,
                                        ref m_newStartPoint,
                                        ref m_newEndPoint);
                }
            }

            UpdateAxisText();
            return true;
        }

        public void SyncXZoom()
        {
            // Copies the new points from the last zoom into the selection and clears every
            // canvas's lines. A single marker is redrawn only when the new start and end are equal
            // and positive.
            m_xZoomStartPoint.X = m_newStartPoint;
            m_xZoomEndPoint.X = m_newEndPoint;

            foreach (GraphCtrlCanvasV2 xPlots in m_graphCtrlCanvasList)
            {
                xPlots.RemoveAllZoomLines();
                if ((m_newStartPoint == m_newEndPoint) && (m_newStartPoint > 0))
                {
                    xPlots.DrawVerticalLine(m_xZoomStartPoint.X);
                }
            }
        }

        public void Reset_X()
        {
            // Restores each canvas's full x range and clears its lines. The selection is cleared
            // too, so the next zoom in needs a new drag.
            foreach (GraphCtrlCanvasV2 xPlots in m_graphCtrlCanvasList)
            {
                xPlots.Reset_X();
                xPlots.RemoveAllZoomLines();
            }

            //reset the zoom region values
            m_xZoomStartPoint.X = 0;
            m_xZoomEndPoint.X = 0;
            UpdateAxisText();
        }

        public void ClearAllZoomLines()
        {
            // Clears lines on these canvases only; ClearAllZoomLinesEvent is not raised.
            foreach (GraphCtrlCanvasV2 xPlots in m_graphCtrlCanvasList)
            {
                xPlots.RemoveAllZoomLines();
            }
        }

        public void EnableScaleOption(Visibility xScaleOptions = Visibility.Visible,
            Visibility yScaleOptions = Visibility.Visible)
        {
            // Shows or hides both selectors. The y selector is reset to index 2, the linear entry.
            // The x selector is set to index 2, which the x handler treats as linear through its
            // default branch.
            m_YScaleTypeComboBox.Visibility = yScaleOptions;
            m_YScaleTypeTxtBox.Visibility = yScaleOptions;
            m_YScaleTypeComboBox.SelectedIndex = 2;

            m_XScaleTypeComboBox.Visibility = xScaleOptions;
            m_XScaleTypeTxtBox.Visibility = xScaleOptions;
            m_XScaleTypeComboBox.SelectedIndex = 2;
        }

        public void DisbleXZoomOption()
        {
            //disable the button
            m_xZoomLabel.Visibility = Visibility.Collapsed;
            // Hides the x zoom label and buttons; the drag handlers stay attached, so selection
            // still works.
            m_xZoomInBtn.Visibility = Visibility.Collapsed;
            m_xZoomOutBtn.Visibility = Visibility.Collapsed;
        }

        public void DisableYZoomOption()
        {
            //disable the button
            m_yZoomLabel.Visibility = Visibility.Collapsed;
            m_yZoomInBtn.Visibility = Visibility.Collapsed;
            m_yZoomOutBtn.Visibility = Visibility.Collapsed;
        }

        //Used to set the text on canvas to indicate operation being performed
        public void SetCanvasText(string strVal)
        {
            //remove the legend
            RemoveLegend();

            //set the text in canvas
            foreach (GraphCtrlCanvasV2 xPlots in m_graphCtrlCanvasList)
            {
                // Every canvas shows the same message until ClearCanvasText runs. The legend
                // removed above comes back only when the legend toggle turns it on again.
                xPlots.SetCanvasText(strVal);
            }
        }

        //Used to remove canvas indicator text
        public void ClearCanvasText()
        {
            foreach (GraphCtrlCanvasV2 xPlots in m_graphCtrlCanvasList)
            {
                xPlots.ClearCanvasText();
            }
        }


        //Get current YRange, scale in pixel
        public double GetYScale()
        {
            double yScale = 0.0;
            // Pixels per y unit on the first canvas. With a max of 0 or more the span is max minus
            // min: a 200 pixel canvas over -50..50 gives 2. With a negative max the span is |min|
            // minus |max|, and for -60..-20 that is 40, the same as max minus min. A zero span
            // divides by zero and gives a double infinity or NaN.
            if (m_curYMax < 0)
            {
                yScale = m_graphCtrlCanvasList[0].ActualHeight /
                                    (Math.Abs(m_curYMin) - Math.Abs(m_curYMax));
            }

            else
            {
                yScale = m_graphCtrlCanvasList[0].ActualHeight / (m_curYMax - m_curYMin);
            }
            return yScale;
        }

        //Get current XRange, scale in pixel
        public double GetXScale()
        {
            double xScale = 0.0;
            // Pixels per sample: the first canvas width divided by the absolute span of its
            // current line-graph sample range. Example: 800 pixels over samples 100..500 gives 2.
            xScale = m_graphCtrlCanvasList[0].ActualWidth /
                    Math.Abs(m_graphCtrlCanvasList[0].CurLineGraphXMaxSample - m_graphCtrlCanvasList[0].CurLineGraphXMinSample);
            return xScale;
        }

        //Get the nearest x sample (y-axis) give an xVal (in pixels, on x-axis)
        public void GetNearestXSample(double xVal, out int idx)
        {
            // The lookup uses the first canvas only.
            m_graphCtrlCanvasList[0].GetNearestXSample(xVal, out idx);
        }

        //This is a goodie - basically return back to the zoomed sample start index
        //and zoomed sample end index
        public void GetSelectedXRegion(out int minXSample, out int maxXSample)
        {
            // Converts the drag selection into sample indices within the first canvas's current
            // PCM range; with no selection the whole current range is returned.
            if ((m_xZoomStartPoint.X == 0) && (m_xZoomEndPoint.X == 0))
            {                
                minXSample = m_graphCrtlCanvas.CurPcmXMinSample;
                maxXSample = m_graphCrtlCanvas.CurPcmXMaxSample;
                return;
            }

            int globalXMin = m_graphCrtlCanvas.CurPcmXMinSample;
            int globalXMax = m_graphCrtlCanvas.CurPcmXMaxSample;

            double xZoomMin;
            double xZoomMax;

            if (m_xZoomStartPoint.X <= m_xZoomEndPoint.X)
            {
                xZoomMin = m_xZoomStartPoint.X;
                xZoomMax = m_xZoomEndPoint.X;
            }
            else
            {
                xZoomMin = m_xZoomEndPoint.X;
                xZoomMax = m_xZoomStartPoint.X;
            }

            // Linear map from pixels to samples, lowest pixel first. Example: range 1000..3000 on
            // an 800 pixel canvas with a drag from 200 to 600 gives 1000 + 2000 × 0.25 = 1500 and
            // 1000 + 2000 × 0.75 = 2500.
            minXSample = globalXMin + (int)Math.Round((globalXMax - globalXMin) * (xZoomMin / m_graphCrtlCanvas.ActualWidth));
            maxXSample = globalXMin + (int)Math.Round((globalXMax - globalXMin) * (xZoomMax / m_graphCrtlCanvas.ActualWidth));
        }

        public int GetRange()
        {
            // Delegates to the first canvas.
            return m_graphCtrlCanvasList[0].GetRange();
        }

        public void ClearVerticalRectangle()
        {
            foreach (GraphCtrlCanvasV2 xPlots in m_graphCtrlCanvasList)
            {
                xPlots.RemoveVerticalRectangles();
            }
        }

        public void DrawColoredVerticalRectangle(double start, double end, double range, Color clr)
        {
            // linmap is given 0..range as the source interval and 0..the first canvas's
            // ActualWidth as the target for both ends, and the result is drawn on every canvas.
            start = GraphCtrlCanvasV2.linmap(start, 0, range, 0, m_graphCrtlCanvas.ActualWidth);
            end = GraphCtrlCanvasV2.linmap(end, 0, range, 0, m_graphCrtlCanvas.ActualWidth);
            DrawVerticalRectangle(start, end, clr);
        }

        public void DrawVerticalRectangle(double start, double end, Color clr)
        {
            for (int i = 0; i < m_graphCtrlCanvasList.Count; i++)
            {
                // Pixel positions go unchanged to each canvas's DrawVerticalRectangle2 with the
                // given color.
                m_graphCtrlCanvasList[i].DrawVerticalRectangle2(start, end, clr);
            }
        }

        public void DisableLegend()
        {
            // Hides only the legend toggle; a legend that is already shown stays on the canvas.
            m_legend.Visibility = Visibility.Collapsed;
        }

        public void DisableToolBar()
        {
            m_GraphToolBar.Visibility = Visibility.Collapsed;
        }

        void PanX(int delta)
        {
            // Passes the raw wheel delta to every canvas and rebuilds the labels.
            foreach (GraphCtrlCanvasV2 gCanvas in this.m_graphCtrlCanvasList)
            {
                gCanvas.PanX(delta);
            }

            UpdateAxisText();
        }

        void PanY(int delta)
        {
            if (_shouldPan == false)
            {
                return;
            }

            // The wheel direction becomes a fixed step of plus or minus 0.05, whatever the size of
            // the delta; a delta of 0 keeps +0.05. Unlike PanX, this method does not rebuild the
            // axis labels.
            double _offsetFactor = 0.05;

            if (delta > 0)
            {
                _offsetFactor = _offsetFactor * 1;
            }
            else if (delta < 0)
            {
                _offsetFactor = _offsetFactor * -1;
            }

            foreach (GraphCtrlCanvasV2 gCanvas in this.m_graphCtrlCanvasList)
            {
                gCanvas.PanY(_offsetFactor);
            }
        }

        void PanXY(Point delta)
        {

        }

        void SyncPan()
        {

        }

        void OnPanSingleAxis(object sender, MouseWheelEventArgs e)
        {
            if (_shouldPan == false)
            {
                return;
            }

            // Panning is ignored when it is turned off or when the pointer is over none of the
            // graph canvases.
            bool isValidPan = !(m_graphCtrlCanvasList.Find((m) => { return m.IsMouseOver; }) == null);
            if (isValidPan == false)
            {
                return;
            }

            Canvas theCanvas = sender as Canvas;
            // Only a sender named m_graphCrtlCanvas pans. With left shift up the x axis pans by
            // the wheel delta; with left shift down the y axis pans.
            switch (theCanvas.Name)
            {
                // Pan x-axis, or y-axis while left shift is held
                case "m_graphCrtlCanvas":
                    if (Keyboard.IsKeyUp(Key.LeftShift))
                    {
                        PanX(e.Delta);
                    }
                    if (Keyboard.IsKeyDown(Key.LeftShift))
                    {
                        PanY(e.Delta);
                    }
                    break;
            }
        }

        private void m_graphCrtlCanvas_MouseLeave(object sender, MouseEventArgs e)
        {
            // The cursor readout is visible only while the pointer is over the canvas, and it is
            // shown again on enter.
            m_CursorInfoTxtBlk.Visibility = Visibility.Hidden;
        }

        private void m_graphCrtlCanvas_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CursorInfoTxtBlk.Visibility = Visibility.Visible;
        }

        #endregion
    }
}
