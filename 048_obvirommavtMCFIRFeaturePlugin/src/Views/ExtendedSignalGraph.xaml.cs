/*
 * Draws editable marker lines over a log-frequency magnitude graph: three horizontal lines for the
 * maximum gain, offset and minimum gain levels, and two vertical lines for the start and stop
 * frequencies, each with a label and a text box on graphCanvas. AddGainLines builds the labels and
 * text boxes from the view model's current values and then calls RefreshGainLines, which turns
 * those values into canvas coordinates using the graph's current y and x scales. The graph's
 * size-change and zoom events call RefreshGainLines again. Committing a text box, by leaving it or
 * pressing Enter, parses the value, writes it back to the view model and moves the matching line,
 * and the gain labels are restacked when their text boxes would overlap. initializeViewModel has
 * to run before AddGainLines, because the drawing reads the view model it stores.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.GenericControls.GraphView;

namespace obviro.mm.avt.MC_FIR_FeaturePlugin.Views
{
    public partial class ExtendedSignalGraph : UserControl
    {
        /// <summary>
        /// View model holding Max_Gain, Min_Gain, Offset, Start and Stop; read when markers are
        /// drawn and written when a text box value is committed. It is set only by
        /// initializeViewModel.
        /// </summary>
        InverseFIRDesignerViewModel m_viewModel;
        /// <summary>
        /// Width given to every marker label; each gain text box is placed this far right of its
        /// line's end, so it sits just after the label.
        /// </summary>
        private const uint labelWidth = 60;
        /// <summary>
        /// Created once in the constructor and reused by every AddGainLines call, so their
        /// coordinates carry over between redraws; only the labels and text boxes are recreated.
        /// </summary>
        Line maxGainLine, minGainLine, offsetLine, startLine, stopLine;
        /// <summary>
        /// Value editors for the five markers; their Name strings are what the commit handlers
        /// dispatch on. Null until AddGainLines runs.
        /// </summary>
        TextBox maxgainTextBlock, offsetTextBlock, minTextBlock, startTextBox, stopTextBox;
        /// <summary>
        /// Labels drawn beside each marker; null until AddGainLines creates them, and replaced by
        /// new instances on every later call.
        /// </summary>
        Label maxGainLabel, offsetGainLabel, minGainLabel, startLabel, stopLabel;
        
        public ExtendedSignalGraph()
        {
            InitializeComponent();
            // The x axis is log10 scaled, which is why start and stop frequencies go through
            // Math.Log10 before being looked up on the graph.
            m_magnitudeRespCtrl.LineGraphPlotType = PLOT_SCALE_TYPE.X_LOG10;
            maxGainLine = new Line();
            minGainLine = new Line();
            offsetLine = new Line();
            startLine = new Line();
            stopLine = new Line();
        }

        /// <summary>
        /// Recomputes every marker after a zoom, because the markers are placed from the graph's
        /// current scales and y range.
        /// </summary>
        private void m_magnitudeRespCtrl_ZoomCompleted(object sender, EventArgs e)
        {
            RefreshGainLines();
        }

        /// <summary>
        /// Same recomputation on resize; the gain lines' right ends also depend on
        /// graphCanvas.ActualWidth.
        /// </summary>
        private void m_magnitudeRespCtrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RefreshGainLines();
        }

        /// <summary>
        /// Places one horizontal gain line, its label and its text box for the value curVal. In
        /// this code canvas y 90 corresponds to the graph's CurYMax, and each unit of value below
        /// that adds yScale pixels. Values above the visible range are pinned to the top edge and
        /// values below CurYMin to the bottom edge, so the marker stays inside the plot area
        /// vertically. X1 isn't set here; AddGainLines fixes it at 110.
        /// </summary>
        private void DrawYLine(Line line, Label label, TextBox textBox, double yScale, double curVal)
        {
            // Horizontal lines end 110 pixels short of the canvas's right edge, leaving room for
            // the label and text box placed after them.
            line.X2 = graphCanvas.ActualWidth - 110;
            if (curVal > m_magnitudeRespCtrl.CurYMax)
            {
                line.Y1 = 90;
                line.Y2 = 90;
            }
            else if (curVal < m_magnitudeRespCtrl.CurYMin)
            {
                // Bottom of the visible range: with CurYMax 10, CurYMin -30 and yScale 5 this is
                // 90 + 5 * 40 = 290.
                line.Y1 = 90 + yScale * ((m_magnitudeRespCtrl.CurYMax - m_magnitudeRespCtrl.CurYMin));
                line.Y2 = 90 + yScale * ((m_magnitudeRespCtrl.CurYMax - m_magnitudeRespCtrl.CurYMin));
            }
            else
            {
                // Example: CurYMax 10, yScale 5 and curVal 0 give y = 90 + 5 * 10 = 140.
                line.Y1 = 90 + yScale * (m_magnitudeRespCtrl.CurYMax - curVal);
                line.Y2 = 90 + yScale * (m_magnitudeRespCtrl.CurYMax - curVal);
            }
            // The label starts at the line's right end and the text box follows it after
            // label.Width; both tops sit 15 pixels above the line.
            Canvas.SetLeft(label, line.X2);
            Canvas.SetTop(label, line.Y2 - 15);
            Canvas.SetLeft(textBox, label.Width + line.X2);
            Canvas.SetTop(textBox, line.Y2 - 15);
        }
        /// <summary>
        /// Tests whether two text boxes overlap, using rectangles built from their Canvas.Left and
        /// Canvas.Top attached values and their Width and Height. Both boxes need Canvas.Left and
        /// Canvas.Top already set, which DrawYLine does.
        /// </summary>
        private bool AreOverlappingControls(TextBox textbox1, TextBox textbox2)
        {
            double textbox1_left, textbox1_top, textbox1_Bottom, textbox1_Right;
            double textbox2_left, textbox2_top, textbox2_Bottom, textbox2_Right;

            textbox1_top = (double)textbox1.GetValue(Canvas.TopProperty);
            textbox1_left = (double)textbox1.GetValue(Canvas.LeftProperty);
            textbox1_Bottom = (double)textbox1.GetValue(Canvas.BottomProperty);
            textbox1_Right = (double)textbox1.GetValue(Canvas.RightProperty);

            textbox2_top = (double)textbox2.GetValue(Canvas.TopProperty);
            textbox2_left = (double)textbox2.GetValue(Canvas.LeftProperty);
            textbox2_Bottom = (double)textbox2.GetValue(Canvas.BottomProperty);
            textbox2_Right = (double)textbox2.GetValue(Canvas.RightProperty);

            Rect r1 = new Rect(textbox1_left, textbox1_top, textbox1.Width, textbox1.Height);
            Rect r2 = new Rect(textbox2_left, textbox2_top, textbox2.Width, textbox2.Height); 


            // Rect.IntersectsWith also returns true when edges only touch, so 20-pixel-high boxes
            // at the same left whose tops are exactly 20 apart still count as overlapping.
            return r1.IntersectsWith(r2); 

        }

        /// <summary>
        /// Rearranges the three gain labels and text boxes so the text boxes don't cover each
        /// other. It first resets all six to 15 pixels above their own line, records the text box
        /// tops from that reset, then tests the three pairs. When max overlaps offset and offset
        /// overlaps min, max is stacked one box height above offset and min one below, and the
        /// method stops. Otherwise each overlapping pair is separated so the larger value sits on
        /// top, except max and min, where min always goes below max.
        /// </summary>
        private void UpdateOverlappingControls()
        {
                bool maxgain_offset = false;
                bool offset_mingain = false;
                bool maxgain_mingain = false;

                // Resetting first keeps nudges from an earlier call from accumulating; the overlap
                // tests see only the line-based positions.
                Canvas.SetTop(maxGainLabel, maxGainLine.Y2 - 15);
                Canvas.SetTop(maxgainTextBlock, maxGainLine.Y2 - 15);

                Canvas.SetTop(offsetGainLabel, offsetLine.Y2 - 15);
                Canvas.SetTop(offsetTextBlock, offsetLine.Y2 - 15);

                Canvas.SetTop(minGainLabel, minGainLine.Y2 - 15);
                Canvas.SetTop(minTextBlock, minGainLine.Y2 - 15);

                // These tops are read once, before any nudging, so each move below is relative to
                // the line-based positions and not to another move made in this call.
                double off_textBox_top = (double)offsetTextBlock.GetValue(Canvas.TopProperty);
                double max_textBox_top = (double)maxgainTextBlock.GetValue(Canvas.TopProperty);
                double min_textBox_top = (double)minTextBlock.GetValue(Canvas.TopProperty);

                if (AreOverlappingControls(offsetTextBlock,maxgainTextBlock))
                {
                     maxgain_offset=true;
                    
                }
                 if (AreOverlappingControls(offsetTextBlock,minTextBlock))
                {
                    offset_mingain = true;
                }
                 if (AreOverlappingControls(maxgainTextBlock, minTextBlock))
                {
                    maxgain_mingain = true;

                }
                 // All three overlap: stack around the offset box. Example with an offset top of
                 // 100 and 20-pixel boxes: max goes to 80 and min to 120.
                 if (maxgain_offset)
                 {
                     if (offset_mingain)
                     {
                         Canvas.SetTop(maxGainLabel, off_textBox_top - offsetGainLabel.Height);
                         Canvas.SetTop(maxgainTextBlock, off_textBox_top - offsetTextBlock.Height);
                         Canvas.SetTop(minGainLabel, off_textBox_top + offsetGainLabel.Height);
                         Canvas.SetTop(minTextBlock, off_textBox_top + offsetTextBlock.Height);
                         return;
                         
                     }

                 }

                // Example: offset box top 100, max box top 110 and Max_Gain >= Offset move the max
                // label and box to 100 - 20 = 80.
                if (m_viewModel.Max_Gain >= m_viewModel.Offset)
                {
                    if (maxgain_offset)
                    {
                        Canvas.SetTop(maxGainLabel, off_textBox_top - offsetGainLabel.Height);
                        Canvas.SetTop(maxgainTextBlock, off_textBox_top - offsetTextBlock.Height);
                    }
                }
                else
                {
                    if (maxgain_offset)
                    {
                        // Offset is the larger value here, so the offset controls move one box
                        // height above the max box instead.
                        Canvas.SetTop(offsetGainLabel, max_textBox_top-maxGainLabel.Height);
                        Canvas.SetTop(offsetTextBlock, max_textBox_top-maxgainTextBlock.Height);
                    }
                }


                // Same rule for the offset/min pair: the larger value ends up on top.
                if (m_viewModel.Offset >= m_viewModel.Min_Gain)
                {
                    if (offset_mingain)
                    {
                        Canvas.SetTop(minGainLabel, off_textBox_top + offsetGainLabel.Height);
                        Canvas.SetTop(minTextBlock, off_textBox_top + offsetTextBlock.Height);
                    }
                }
                else
                {
                    if (offset_mingain)
                    {
                        Canvas.SetTop(offsetGainLabel, min_textBox_top+minGainLabel.Height);
                        Canvas.SetTop(offsetTextBlock, min_textBox_top+minTextBlock.Height);
                    }
                }


                // This runs after the offset checks, so a max/min overlap puts min one box height
                // below the max box's reset position and overrides any min move made above.
                if (maxgain_mingain)
                {
                    Canvas.SetTop(minGainLabel, max_textBox_top+maxGainLabel.Height);
                    Canvas.SetTop(minTextBlock, max_textBox_top+maxgainTextBlock.Height);
                }
        }

        /// <summary>
        /// Repositions all five markers from the view model's current values and the graph's
        /// current scales. It relies on AddGainLines having created the labels and text boxes. Each
        /// axis is skipped while its scale is infinite, and those markers keep their previous
        /// positions.
        /// </summary>
        private void RefreshGainLines()
        {
            double yScale = m_magnitudeRespCtrl.GetYScale();

            if (!double.IsInfinity(yScale))
            {
                DrawYLine(maxGainLine, maxGainLabel, maxgainTextBlock, yScale, m_viewModel.Max_Gain);
                DrawYLine(minGainLine, minGainLabel, minTextBlock, yScale, m_viewModel.Min_Gain);
                DrawYLine(offsetLine, offsetGainLabel, offsetTextBlock, yScale, m_viewModel.Offset);

                UpdateOverlappingControls();
                    
                   
            }

            double xScale = m_magnitudeRespCtrl.GetXScale();

            if (!double.IsInfinity(xScale))
            {
                int indexVal;
                // GetNearestXSample maps log10 of the start frequency to a sample index, and the
                // line is drawn at that sample's x rather than at the exact frequency.
                m_magnitudeRespCtrl.GetNearestXSample(Math.Log10(m_viewModel.Start), out indexVal);
                // In this code canvas x 110 is sample index 0 and each index adds xScale pixels;
                // e.g. xScale 2.5 and index 40 give x = 110 + 100 = 210.
                startLine.X1 = 110 + xScale * indexVal;
                startLine.X2 = 110 + xScale * indexVal;
                // Vertical lines run from y 90 down to 70 pixels above the canvas bottom; the
                // label goes just under the line's end and the text box under the label, both
                // shifted left so they straddle the line.
                startLine.Y2 = graphCanvas.ActualHeight -70;
                Canvas.SetLeft(startLabel, startLine.X2 - 20);
                Canvas.SetTop(startLabel, startLine.Y2);
                Canvas.SetLeft(startTextBox, startLine.X2 - 10);
                Canvas.SetTop(startTextBox, startLine.Y2 + startLabel.Height);

                m_magnitudeRespCtrl.GetNearestXSample(Math.Log10(m_viewModel.Stop), out indexVal);
                stopLine.X1 = 110 + xScale * indexVal;
                stopLine.X2 = 110 + xScale * indexVal;
                stopLine.Y1 = 90;
                stopLine.Y2 = graphCanvas.ActualHeight - 70;
                Canvas.SetLeft(stopLabel, stopLine.X2 - 20);
                Canvas.SetTop(stopLabel, stopLine.Y2 );
                Canvas.SetLeft(stopTextBox, stopLine.X2 - 10);
                Canvas.SetTop(stopTextBox, stopLine.Y2 + stopLabel.Height);
                
            }
        }

        /// <summary>
        /// Forwards the visible sample range to the graph control; this method itself doesn't move
        /// the markers.
        /// </summary>
        internal void SetXRange(int minMagSample, int maxMagSample, LINE_GRAPH_TYPE lINE_GRAPH_TYPE)
        {
            m_magnitudeRespCtrl.SetXRange(minMagSample, maxMagSample, lINE_GRAPH_TYPE);
        }

        /// <summary>
        /// Adds a plotted curve to the graph control, always with QFACTOR.NONE.
        /// </summary>
        internal void AddLineGraphData(string key, string legendName, List<double> dataList, List<double> datalist2, int channelNum, Color color)
        {
            m_magnitudeRespCtrl.AddLineGraphData(key, legendName, dataList, datalist2, channelNum, color, QFACTOR.NONE);
        }
        /// <summary>
        /// Passes 0 to the graph control's ClearAllLines, then removes every marker overlay from
        /// graphCanvas.
        /// </summary>
        public void ClearAllLines(int channelNum)
        {
            m_magnitudeRespCtrl.ClearAllLines(0);
            ClearAllGainLines();
        }
        /// <summary>
        /// Removes every child of graphCanvas, labels and text boxes included. This has to happen
        /// before AddGainLines runs again, because it re-adds the same five Line objects and a WPF
        /// element can have only one parent.
        /// </summary>
        public void ClearAllGainLines()
        {
            int count = graphCanvas.Children.Count;
            graphCanvas.Children.RemoveRange(0, count);
        }

        /// <summary>
        /// Builds the marker overlay from the view model's Start, Stop, Max_Gain, Offset and
        /// Min_Gain, then positions it through RefreshGainLines. Labels and text boxes are created
        /// fresh on each call while the five lines are reused, so graphCanvas must be emptied first
        /// with ClearAllGainLines, and initializeViewModel must already have run.
        /// </summary>
        internal void AddGainLines()
        {


            double start, stop, maxgain, offset, mingain;

            start = m_viewModel.Start;
            stop = m_viewModel.Stop;
            maxgain = m_viewModel.Max_Gain;
            offset = m_viewModel.Offset;
            mingain = m_viewModel.Min_Gain;

            //To add Gain lines and labels in the plot.
            maxGainLine.Stroke = Brushes.Black;
            // Gain lines all begin at canvas x 110, the same x that RefreshGainLines uses for
            // sample index 0; their right end comes from DrawYLine.
            maxGainLine.X1 = 110;
            maxGainLine.StrokeThickness = 1.5;
            // The tooltip holds the value as of this call; later edits through the text box don't
            // change it.
            maxGainLine.ToolTip = "Max Gain:" + maxgain;
            graphCanvas.Children.Add(maxGainLine);

            //max gain label
            maxGainLabel = new Label();
            maxGainLabel.Content = "MaxGain";
            maxGainLabel.Height = 20;
            maxGainLabel.Width = labelWidth;
            graphCanvas.Children.Add(maxGainLabel);
            maxGainLabel.FontSize = 9;
            maxGainLabel.HorizontalAlignment = HorizontalAlignment.Right;
            maxGainLabel.VerticalAlignment = VerticalAlignment.Center;
        

            //maxgain textbox
            maxgainTextBlock = new TextBox();
            maxgainTextBlock.Height = 20;
            maxgainTextBlock.Width = 25;
            maxgainTextBlock.FontSize = 10;
            maxgainTextBlock.Text = maxgain.ToString();
            // This Name is the key that textBlock_LostFocus and minTextBlock_TextChanged dispatch
            // on, so it has to match the strings there.
            maxgainTextBlock.Name = "maxGainTB";
            // Both handlers commit the value: Enter calls the LostFocus handler directly, and
            // leaving the box calls it again.
            maxgainTextBlock.LostFocus += new RoutedEventHandler(textBlock_LostFocus);
            maxgainTextBlock.PreviewKeyDown += new KeyEventHandler(textBox_PreviewKeyDown);
            graphCanvas.Children.Add(maxgainTextBlock); 

            //offset line

            offsetLine.Stroke = Brushes.Black;
            offsetLine.X1 = 110;
            offsetLine.StrokeThickness = 1.5;
            offsetLine.ToolTip = "Offset: " + offset;
            graphCanvas.Children.Add(offsetLine);

            // Min gain line
            minGainLine.Stroke = Brushes.Black;
            minGainLine.X1 = 110;
            minGainLine.StrokeThickness = 1.5;
            minGainLine.ToolTip = "Mingain: " + mingain;
            graphCanvas.Children.Add(minGainLine);

            //offset gain label
            offsetGainLabel = new Label();
            offsetGainLabel.Content = "offsetGain";
            offsetGainLabel.Height = 20;
            offsetGainLabel.Width = labelWidth;
            offsetGainLabel.FontSize = 9;
            offsetGainLabel.HorizontalAlignment = HorizontalAlignment.Right;
            offsetGainLabel.VerticalAlignment = VerticalAlignment.Center;
            graphCanvas.Children.Add(offsetGainLabel);

            
            //offset gain textbox
            offsetTextBlock = new TextBox();
            offsetTextBlock.Height = 20;
            offsetTextBlock.Width = 25;
            offsetTextBlock.FontSize = 10;
            offsetTextBlock.Text = offset.ToString();
            offsetTextBlock.Name = "offsetTB";
            offsetTextBlock.LostFocus += new RoutedEventHandler(textBlock_LostFocus);
            offsetTextBlock.PreviewKeyDown += new KeyEventHandler(textBox_PreviewKeyDown);
            graphCanvas.Children.Add(offsetTextBlock); 


            //min gain label
            minGainLabel = new Label();
            minGainLabel.Content = "MinGain";
            minGainLabel.Height = 20;
            minGainLabel.Width = labelWidth;
            minGainLabel.FontSize = 9;
            minGainLabel.HorizontalAlignment = HorizontalAlignment.Right;
            minGainLabel.VerticalAlignment = VerticalAlignment.Center;
            graphCanvas.Children.Add(minGainLabel);

            //min gain textbox
            minTextBlock = new TextBox();
            minTextBlock.Height = 20;
            minTextBlock.Width = 25;
            minTextBlock.FontSize = 10;
            minTextBlock.Text = mingain.ToString();
            minTextBlock.Name = "minGainTB";
            minTextBlock.LostFocus += new RoutedEventHandler(textBlock_LostFocus);
            minTextBlock.PreviewKeyDown += new KeyEventHandler(textBox_PreviewKeyDown); 
            graphCanvas.Children.Add(minTextBlock);

            //start line

            startLine.Stroke = Brushes.Black;
            startLine.Y1 = 90;            
            startLine.StrokeThickness = 1;
            // The coordinates in this tooltip are read before the RefreshGainLines call at the end
            // of this method moves the line.
            startLine.ToolTip = "Start:" + start + System.Environment.NewLine + "X1:" + startLine.X1 + "\r\nY1:" + startLine.Y1 + "\r\nX2:" + startLine.X2 + "\r\nY2:" + startLine.Y2;
            graphCanvas.Children.Add(startLine);

            //start label
            startLabel = new Label();
            startLabel.Content = "start";
            startLabel.Height = 25;
            startLabel.Width = labelWidth;
            graphCanvas.Children.Add(startLabel);
            startLabel.FontSize = 10;
            startLabel.HorizontalAlignment = HorizontalAlignment.Right;
            startLabel.VerticalAlignment = VerticalAlignment.Center;


            //stop line
            stopLine.Stroke = Brushes.Black;
            stopLine.StrokeThickness = 1;
            stopLine.ToolTip = "Stop:" + stop + System.Environment.NewLine + "X1:" + stopLine.X1 + "\r\nY1:" + stopLine.Y1 + "\r\nX2:" + stopLine.X2 + "\r\nY2:"+stopLine.Y2;
            graphCanvas.Children.Add(stopLine);

            //stop label

            stopLabel = new Label();
            stopLabel.Content = "stop";
            stopLabel.Height = 25;
            stopLabel.Width = labelWidth;
            graphCanvas.Children.Add(stopLabel);
            stopLabel.FontSize = 10;
            stopLabel.HorizontalAlignment = HorizontalAlignment.Right;
            stopLabel.VerticalAlignment = VerticalAlignment.Center;

            // startTextBox
            startTextBox = new TextBox();
            startTextBox.Height = 20;
            startTextBox.Width = 35;
            startTextBox.FontSize = 10;
            startTextBox.Text = start.ToString();
            startTextBox.Name = "startTB";
            startTextBox.LostFocus += new RoutedEventHandler(textBlock_LostFocus);
            startTextBox.PreviewKeyDown += new KeyEventHandler(textBox_PreviewKeyDown); 
            graphCanvas.Children.Add(startTextBox);
            startTextBox.HorizontalAlignment = HorizontalAlignment.Center;

            // stop textbox
            stopTextBox = new TextBox();
            stopTextBox.Height = 20;
            stopTextBox.Width = 35;
            stopTextBox.FontSize = 10;
            stopTextBox.Text = stop.ToString();
            stopTextBox.Name = "stopTB";
            stopTextBox.LostFocus += new RoutedEventHandler(textBlock_LostFocus);
            stopTextBox.PreviewKeyDown += new KeyEventHandler(textBox_PreviewKeyDown);
            graphCanvas.Children.Add(stopTextBox);
            stopTextBox.HorizontalAlignment = HorizontalAlignment.Center;

            // Computes the real positions now that every overlay control exists.
            RefreshGainLines();
        }

        /// <summary>
        /// Lets Enter commit the box without moving focus, by running the same handler that focus
        /// loss runs.
        /// </summary>
        private void textBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox txt = (TextBox)sender;
                if (txt != null)
                {
                    textBlock_LostFocus(sender, e);
                }
            }

        
        }

        /// <summary>
        /// Commits an edited marker value. The box's Name picks the marker. Gain boxes store the
        /// value in the view model, move their horizontal line with the same clamping as DrawYLine
        /// and then restack overlapping labels. Start and stop boxes store the frequency and move
        /// their vertical line, label and text box sideways to the nearest sample.
        /// </summary>
        private void textBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt != null)
            {
                double yScale = m_magnitudeRespCtrl.GetYScale();
                double xScale = m_magnitudeRespCtrl.GetXScale();

                double val;
                // Text that doesn't parse, or a start or stop frequency that isn't above zero (the
                // x axis is log10 of frequency), leaves the design settings and marker unchanged.
                // The invalid text stays in the box.
                if (double.TryParse(txt.Text, out val) == false || (val <= 0 && (txt.Name.Equals("startTB") || txt.Name.Equals("stopTB"))))
                {
                    MessageBox.Show("Please Enter a Valid Value", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // verticalLine is set only for the three gain boxes; for start and stop it stays
                // null, which skips the y repositioning below.
                Line verticalLine = null;
                Label label = null;
                TextBox textBox = null;

                if (txt.Name.Equals("minGainTB"))
                {
                    verticalLine = minGainLine;
                    label = minGainLabel;
                    textBox = minTextBlock;
                    m_viewModel.Min_Gain = val;
                }
                else if (txt.Name.Equals("maxGainTB"))
                {
                    verticalLine = maxGainLine;
                    label = maxGainLabel;
                    textBox = maxgainTextBlock;
                    m_viewModel.Max_Gain = val;
                }
                else if (txt.Name.Equals("offsetTB"))
                {
                    verticalLine = offsetLine;
                    label = offsetGainLabel;
                    textBox = offsetTextBlock;
                    m_viewModel.Offset = val;

                }
                else if (txt.Name.Equals("startTB"))
                {
                    // Same nearest-sample placement as RefreshGainLines, using log10 of the new
                    // frequency; only x changes, because the line's vertical extent doesn't depend
                    // on the value.
                    int index;
                    m_magnitudeRespCtrl.GetNearestXSample(Math.Log10(val), out index);
                    startLine.X1 = 110 + xScale * index;
                    startLine.X2 = 110 + xScale * index;
                    Canvas.SetLeft(startLabel, startLine.X2 - 20);
                    Canvas.SetLeft(startTextBox, startLine.X2 - 10);
                    m_viewModel.Start = val;
                }
                else if (txt.Name.Equals("stopTB"))
                {
                    int index;
                    m_magnitudeRespCtrl.GetNearestXSample(Math.Log10(val), out index);
                    stopLine.X1 = 110 + xScale * index;
                    stopLine.X2 = 110 + xScale * index;
                    Canvas.SetLeft(stopLabel, stopLine.X2 - 20);
                    Canvas.SetLeft(stopTextBox, stopLine.X2 - 10);
                    m_viewModel.Stop = val;

                }

                // Pins the line to the top or bottom edge when the value is outside
                // CurYMin..CurYMax, as DrawYLine does, then moves only the tops of the label and
                // text box.
                if (verticalLine != null)
                {
                    if (val > m_magnitudeRespCtrl.CurYMax)
                    {
                        verticalLine.Y1 = 90;
                        verticalLine.Y2 = 90;
                    }
                    else if (val < m_magnitudeRespCtrl.CurYMin)
                    {
                        verticalLine.Y1 = 90 + yScale * ((m_magnitudeRespCtrl.CurYMax - m_magnitudeRespCtrl.CurYMin));
                        verticalLine.Y2 = 90 + yScale * ((m_magnitudeRespCtrl.CurYMax - m_magnitudeRespCtrl.CurYMin));                        
                    }
                    else
                    {
                        verticalLine.Y1 = 90 + yScale * (m_magnitudeRespCtrl.CurYMax - val);
                        verticalLine.Y2 = 90 + yScale * (m_magnitudeRespCtrl.CurYMax - val);
                    }
                    Canvas.SetTop(label, verticalLine.Y2 - 15);
                    Canvas.SetTop(textBox, verticalLine.Y2 - 15);


                    // Restacks the three gain label and text box pairs, since the one just moved
                    // may now overlap another.
                    UpdateOverlappingControls();
                    
                     
                    
                }
                
            }
        }

        /// <summary>
        /// Moves a gain line straight from the box's text, dispatching on the same Name strings as
        /// textBlock_LostFocus. Unlike DrawYLine it applies no clamping, and it doesn't move the
        /// label or text box or change the view model.
        /// </summary>
        private void minTextBlock_TextChanged(object sender, TextChangedEventArgs e)
        {


            TextBox txt = sender as TextBox;
            if (txt != null)
            {

                double yScale = m_magnitudeRespCtrl.GetYScale();
                 double val = double.Parse(txt.Text);
                if (txt.Name.Equals("minGainTB"))
                {
                    // Same mapping as DrawYLine: with CurYMax 10, yScale 5 and a value of -20 the
                    // line goes to 90 + 5 * 30 = 240.
                    minGainLine.Y1 = 90 + yScale * ((m_magnitudeRespCtrl.CurYMax) - val);
                    minGainLine.Y2 = 90 + yScale * ((m_magnitudeRespCtrl.CurYMax) - val);
                    

                }
                else if (txt.Name.Equals("maxGainTB"))
                {
                    maxGainLine.Y1 = 90 + yScale * ((m_magnitudeRespCtrl.CurYMax) - val);
                    maxGainLine.Y2 = 90 + yScale * ((m_magnitudeRespCtrl.CurYMax) - val);
                    
                }
                else if (txt.Name.Equals("offsetTB"))
                {
                    offsetLine.Y1 = 90 + yScale * ((m_magnitudeRespCtrl.CurYMax) - val);
                    offsetLine.Y2 = 90 + yScale * ((m_magnitudeRespCtrl.CurYMax) - val);
                    
                   
                }

            }
        }

        /// <summary>
        /// Writes a message on top of the graph region.
        /// </summary>
        internal void SetCanvasText(string strVal)
        {
            m_magnitudeRespCtrl.SetCanvasText(strVal);
        }

        /// <summary>
        /// Stores the view model and subscribes to the graph's size and zoom events, which redraw
        /// the markers. Each call adds another pair of subscriptions, so with repeated calls a
        /// refresh runs once per call.
        /// </summary>
        internal void initializeViewModel(InverseFIRDesignerViewModel m_viewModel)
        {
            this.m_viewModel = m_viewModel;

            m_magnitudeRespCtrl.SizeChanged += new SizeChangedEventHandler(m_magnitudeRespCtrl_SizeChanged);
            m_magnitudeRespCtrl.ZoomCompleted += new EventHandler(m_magnitudeRespCtrl_ZoomCompleted);
            

        }
        
        internal void ClearCanvasText()
        {
            m_magnitudeRespCtrl.ClearCanvasText();
        }

    }
}
