using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace obviro.mm.avt.GenericControls.GraphView
{
    /// <summary>
    /// Implements a polar plot control.
    /// </summary>
    public class PolarPlot : Control
    {
        #region Private Data
        /// <summary>
        /// The canvas used to the the data points
        /// </summary>
        private Canvas _plotCanvas;
        /// <summary>
        /// The canvas used to draw the grid.
        /// </summary>
        private Canvas _gridCanvas;
        /// <summary>
        /// Child grid.
        /// </summary>
        private Grid _plotGrid;
        /// <summary>
        /// Textblock for outputting the cursor position.
        /// </summary>
        private TextBlock _cursorPositionTxtBlock;
        /// <summary>
        /// radius of the graph.
        /// </summary>
        private double _graphRadius;
        /// <summary>
        /// minimum x value on the graph.
        /// </summary>
        private const double XMin = 200;
        /// <summary>
        /// minimum y value on the graph.
        /// </summary>
        private const double YMin = 200;
        /// <summary>
        /// x value where the graphing region commences.
        /// </summary>
        private const double XOffset = 100;
        /// <summary>
        /// y value where the graphing region commences.
        /// </summary>
        private const double YOffset = 100;
        #endregion

        #region Public Properties

        /// <summary>
        /// The collection of polar points provided to the control for graphing.
        /// <remarks>Maintained here for reference after SetChart and Plot.</remarks>
        /// </summary>
        public ObservableCollection<PolarPoint> PolarPointCollection;
        /// <summary>
        /// Dependency property to identify PolarLineSeries property
        /// </summary>
        public static readonly DependencyProperty PolarLineSeriesProperty =
            DependencyProperty.Register("PolarLineSeries",
            typeof(IEnumerable<PolarPoint>),
            typeof(PolarPlot),
            new PropertyMetadata(null, OnSeriesChanged)
        );
        /// <summary>
        /// The series to be plotted.
        /// </summary>
        public IEnumerable<PolarPoint> PolarLineSeries
        {
            get { return (IEnumerable<PolarPoint>)GetValue(PolarLineSeriesProperty); }
            set { SetValue(PolarLineSeriesProperty, value); }
        }
        /// <summary>
        /// <see cref="OnSeriesChanged"/>
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PolarPlot plt = d as PolarPlot;
            plt.ClearGraph();
            // An empty or absent series leaves the canvas cleared and no point collection is
            // built.
            if (plt.PolarLineSeries == null || plt.PolarLineSeries.Count() == 0) { return; }
            // A copy of the series is taken; the plot is redrawn from PolarLineSeries, not from
            // this copy.
            plt.PolarPointCollection = new ObservableCollection<PolarPoint>(plt.PolarLineSeries);
            plt.PolarPointCollection.CollectionChanged += (s, args) => OnPolarPointCollectionChanged(plt, args);
            plt.Plot();
        }
        /// <summary>
        /// Event handler for <see cref="ObservableCollection<PolarPoint>.CollectionChanged"/>
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e"><see cref="NotifyCollectionChangedEventArgs"/></param>
        private static void OnPolarPointCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The sender is the control, passed on by the handler attached in OnSeriesChanged.
            PolarPlot plt = sender as PolarPlot;
            plt.ClearGraph();
            if (plt.PolarLineSeries == null || plt.PolarLineSeries.Count() == 0) { return; }
            plt.Plot();
        }
        /// <summary>
        /// Dependency property to identify ShowGrid
        /// </summary>
        public static readonly DependencyProperty ShowGridProperty =
            DependencyProperty.Register("ShowGrid",
            typeof(bool),
            typeof(PolarPlot),
            new PropertyMetadata(true)
        );
        /// <summary>
        /// Flag to denote if the grid is to be shown or not.
        /// </summary>
        public bool ShowGrid
        {
            get { return (bool)GetValue(ShowGridProperty); }
            set { SetValue(ShowGridProperty, value); }
        }
        /// <summary>
        /// Dependency property to identify the Title
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title",
            typeof(string),
            typeof(PolarPlot),
            new PropertyMetadata("")
        );
        /// <summary>
        /// Title of the polar plot control.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        #endregion

        /// <summary>
        /// Expresses default values for PolarPlot dependency properties.
        /// </summary>
        static PolarPlot()
        {
            // Points the control at its default template, which must supply PlotCanvas,
            // GridCanvas, PlotGrid and CursorPostionTxtBlock by those names.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PolarPlot), new FrameworkPropertyMetadata(typeof(PolarPlot)));
            BackgroundProperty.OverrideMetadata(typeof(PolarPlot), new FrameworkPropertyMetadata(Brushes.LightGray));
        }

        /// <summary>
        /// <see cref="Control.OnApplyTemplate"/>
        /// </summary>
        public override void OnApplyTemplate()
        {
            _plotCanvas = (Canvas)Template.FindName("PlotCanvas", this);
            _gridCanvas = (Canvas)Template.FindName("GridCanvas", this);
            _plotGrid = (Grid)Template.FindName("PlotGrid", this);
            // The looked-up name is spelled "CursorPostionTxtBlock" and must match the template
            // exactly.
            _cursorPositionTxtBlock = (TextBlock)Template.FindName("CursorPostionTxtBlock", this);

            if (_plotGrid != null)
            {
                // Event hook up for detecting a load and size_changed triggered change of the visual tree.
                _plotGrid.Loaded -= OnPlotGridLoaded;
                // Removing before adding keeps handlers from piling up when the template is
                // applied more than once.
                _plotGrid.Loaded += OnPlotGridLoaded;
                _plotGrid.SizeChanged -= OnPlotGridSizeChanged;
                _plotGrid.SizeChanged += OnPlotGridSizeChanged;
            }
            
            if (_plotCanvas != null)
            {
                // Event hook up for mouse events.
                _plotCanvas.MouseMove -= OnMouseMovedOnCanvas;
                _plotCanvas.MouseMove += OnMouseMovedOnCanvas;
                _plotCanvas.MouseLeave -= OnMouseLeftCanvas;
                _plotCanvas.MouseLeave += OnMouseLeftCanvas;
            }

            base.OnApplyTemplate();
        }

        private void OnMouseLeftCanvas(object sender, MouseEventArgs e)
        {
            Canvas plotCanvas = sender as Canvas;
            if (plotCanvas == null || _cursorPositionTxtBlock == null) return;
            _cursorPositionTxtBlock.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// <see cref="UIElement.MouseMoveEvent"/>
        /// </summary>
        /// <param name="sender">Canvas which is the event source.</param>
        /// <param name="e">Mouse event args.</param>
        private void OnMouseMovedOnCanvas(object sender, MouseEventArgs e)
        {
            Canvas plotCanvas = sender as Canvas;
            // When the text block is null, this branch dereferences it and throws.
            if (plotCanvas == null || _cursorPositionTxtBlock == null || !plotCanvas.IsMouseOver)
            {
                _cursorPositionTxtBlock.Text = "Angle: 0 Magnitude: 0";
                return;
            }
            Point mousePointOnCanvas = Mouse.GetPosition(plotCanvas);
            //Transform Data Value Mapping
            //[-_graphRadius, _graphRadius]x[-_graphRadius, _graphRadius] <--> [-255,255]x[-255,255]
            //(x,y) = (x*255/_graphRadius,-y*255/_graphRadius)
            mousePointOnCanvas.X = (mousePointOnCanvas.X - _graphRadius) * 255 / _graphRadius;
            // Y is negated because canvas Y grows downwards while data Y grows upwards. With
            // radius 100, canvas (150, 50) maps to (127.5, 127.5).
            mousePointOnCanvas.Y = -(mousePointOnCanvas.Y - _graphRadius) * 255 / _graphRadius;
            
            double magnitude = Math.Round(Math.Sqrt(Math.Pow(mousePointOnCanvas.X, 2) + Math.Pow(mousePointOnCanvas.Y, 2)),2);
            double radians = Math.Atan2(mousePointOnCanvas.Y, mousePointOnCanvas.X);
            double result = Math.Round(radians * 180 / Math.PI, 2);
            // Atan2 returns -180..180; adding 360 gives 0..360, so -90 becomes 270.
            if (result < 0) result += 360;
           
            // The readout shows only inside the data circle of radius 255, and is hidden at the
            // rim and beyond.
            if (magnitude < 255)
            {
                _cursorPositionTxtBlock.Visibility = Visibility.Visible;
                _cursorPositionTxtBlock.Text = "Angle: " + result.ToString() + " Magnitude :" + magnitude.ToString(); 
            }
            else
            {
                _cursorPositionTxtBlock.Visibility = Visibility.Hidden;
            }
        }

        private void OnPlotGridSizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetChart(e.NewSize);
        }
        /// <summary>
        /// Event handler for <see cref="Control.Loaded"/>
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Routed event args.</param>
        private void OnPlotGridLoaded(object sender, RoutedEventArgs e)
        {
            // Size.Empty tells SetChart to take the grid canvas's ActualWidth and ActualHeight.
            SetChart(Size.Empty);
        }
        /// <summary>
        /// Initializes the visual tree based on either an explicit size for plkot grid, or the actual size.
        /// </summary>
        /// <param name="newGridCanvasSize">Size of host window.</param>
        private void SetChart(Size newGridCanvasSize)
        {
            // Set the base canvas to ensure there are no existing objects from resizes.
            if (_gridCanvas == null) { return; }
            // All grid children are removed on each resize, so the plot canvas must be added back
            // before drawing.
            _gridCanvas.Children.Clear();
            _gridCanvas.Children.Add(_plotCanvas);
            _plotCanvas.Children.Clear();

            // Deduce the appropriate size.
            if (newGridCanvasSize == Size.Empty) 
            {
                // A 50-unit margin on each side leaves room for axis labels; a canvas under 100
                // units gives a zero size.
                _plotCanvas.Height = Math.Max(0, _gridCanvas.ActualHeight - 100);
                _plotCanvas.Width = Math.Max(0, _gridCanvas.ActualWidth - 100); 
            }
            else
            {
                _plotCanvas.Height = Math.Max(0, newGridCanvasSize.Height - 100);
                _plotCanvas.Width = Math.Max(0, newGridCanvasSize.Width - 100);
            }
            // Ensure the plot canvas is positioned juuuust right.
            Canvas.SetLeft(_plotCanvas, 50);
            // Every grid element is offset by this same 50, so the circle, rings and spokes share
            // the plot's centre.
            Canvas.SetTop(_plotCanvas, 50);
            // Compute _graphRadius.
            _graphRadius = _plotCanvas.Height > _plotCanvas.Width ? _plotCanvas.Width / 2 : _plotCanvas.Height / 2;
            // Encircle the plot canvas to indicate region of plot (prolly temporary).
            Ellipse ellip = Encircle(_graphRadius, Colors.Black, false);
            // The outer circle is sized from the Width/Height just assigned above.
            _gridCanvas.Children.Add(ellip);
            Canvas.SetLeft(ellip, 50);
            Canvas.SetTop(ellip, 50);
            // Draw the grid lines if asked
            if (ShowGrid)
            {
                DrawCircles();
                DrawRadialLines();
            }
            // Points are redrawn after every resize so they follow the new radius.
            if (PolarLineSeries == null || PolarLineSeries.Count() == 0) { return; }
            Plot();
        }
        /// <summary>
        /// Attempts to clear the plot canvas.
        /// </summary>
        public void ClearGraph()
        {
            if (_plotCanvas == null) { return; }
            _plotCanvas.Children.Clear();
        }
        /// <summary>
        /// Adds polar plot graphics to the plot canvas.
        /// </summary>
        private void Plot()
        {   
            if (_plotCanvas == null) { return; }
            
            // Compute and Plot Series.
            PointCollection pointCollection = new PointCollection();
            // Each point is drawn in list order, and the polyline joins them in that order without
            // closing the shape.
            foreach (PolarPoint point in PolarLineSeries)
            {
                // Transform Function from Polar to Cartesian.
                double tUValue = (point.Value) * Math.Cos(Math.PI * point.Argument / 180);
                // Argument is in degrees; 0 points right and angles grow counter-clockwise. Value
                // 255 at 90 gives (0, 255).
                double tVValue = (point.Value) * Math.Sin(Math.PI * point.Argument / 180);
                // Transform Quarter Circle with (u,v) \in [-255,255]^2 
                // to Canvas with (tX,tY) \in [-_graphRadius, _graphRadius]^2
                Point tPoint = TransformPoint(new Point(tUValue, tVValue));
                pointCollection.Add(tPoint);
                // Create Graphics for Datum
                // and handle mouse events for visual diagnostics.
                Ellipse ellip = new Ellipse()
                {
                    Width = 4,
                    Height = 4,
                    ToolTip = point.Argument + "," + point.Value
                };
                // Markers are 4 by 4; the -2 offsets below centre them on the data point.
                _plotCanvas.Children.Add(ellip);

                Style s = new Style();
                s.Setters.Add(new Setter()
                        {
                            Property = Ellipse.FillProperty,
                            Value = Brushes.Blue
                        });
                s.Setters.Add(new Setter()
                        {
                            Property = Canvas.ZIndexProperty,
                            Value = 1
                        });
                // On hover a marker turns red and moves to Z 50, above the polyline (Z 0) and the
                // other markers (Z 1).
                Trigger trg = new Trigger()
                {
                    Property = Canvas.IsMouseOverProperty,
                    Value = true
                };
                trg.Setters.Add(new Setter()
                        {
                            Property = Shape.FillProperty,
                            Value = Brushes.Red
                        });
                trg.Setters.Add(new Setter()
                        {
                            Property = Canvas.ZIndexProperty,
                            Value = 50
                        });
                s.Triggers.Add(trg);
                ellip.Style = s;
                Canvas.SetLeft(ellip, tPoint.X - 2);
                Canvas.SetTop(ellip, tPoint.Y - 2);
            }
            // Plot Polygon.
            Polyline plot = new Polyline();
            plot.Points = pointCollection;
            plot.Stroke = Brushes.Blue;
            plot.StrokeThickness = 0.5;
            Canvas.SetZIndex(plot, 0);
            _plotCanvas.Children.Add(plot);
        }

        /// <summary>
        /// Performs the transformation of a point in 8-bit data coordinates to corresponding point on the plot canvas.
        /// </summary>
        /// <param name="originalPoint">Point representing polar tuple in 8-bit data coordinates.</param>
        /// <returns>Point on the plot canvas cooresponding to the polar tuple.</returns>
        private Point TransformPoint(Point originalPoint)
        {
            //Transform Data Value Mapping
            //[-255,255]x[-255,255] <--> [-_graphRadius, _graphRadius]x[-_graphRadius, _graphRadius]
            //(x,y) = (x*_graphRadius/255 + _graphRadius, -y*_graphRadius/255 + _graphRadius)
            return new Point()
            {
                X = ((originalPoint.X * _graphRadius / 255) + _graphRadius),
                Y = ((-originalPoint.Y * _graphRadius / 255) + _graphRadius)
            };
        }
        /// <summary>
        /// Draws concentric circles at 100 unit intervals.
        /// </summary>
        private void DrawCircles()
        {
            // Ring diameters step by 100, up to the plot diameter; with radius 150 that gives
            // rings of 100, 200 and 300.
            double numCircles = 2 * _graphRadius / 100;
            for (int iLoop = 1; iLoop <= numCircles; ++iLoop)
            {
                Ellipse ellip = new Ellipse() { Width = iLoop * 100, Height = iLoop * 100 };
                ellip.StrokeDashArray = new DoubleCollection() { 4, 3 };
                ellip.Fill = new SolidColorBrush(Colors.Transparent);
                ellip.Stroke = new SolidColorBrush(Colors.Black);
                _gridCanvas.Children.Add(ellip);
                Canvas.SetLeft(ellip, 50 + _graphRadius - ellip.Width / 2);
                Canvas.SetTop(ellip, 50 + _graphRadius - ellip.Height / 2);
                TextBlock txb1 = new TextBlock() { FontFamily = new FontFamily("Calibri"), FontSize = 15, FontWeight = FontWeights.Bold };
                // Labels are in data units: ring diameter 100 at radius 150 reads 100*255/300,
                // which truncates to 85.
                txb1.Text = Math.Truncate(iLoop * 100 * 255 / (2 * _graphRadius)).ToString();
                _gridCanvas.Children.Add(txb1);
                Canvas.SetLeft(txb1, 50 + _graphRadius + ellip.Width / 2);
                Canvas.SetTop(txb1, 50 + _graphRadius);
                
                TextBlock txb = new TextBlock() { FontFamily = new FontFamily("Calibri"), FontSize = 15, FontWeight = FontWeights.Bold };
                txb.Text = Math.Truncate(iLoop * 100 * 255 / (2 * _graphRadius)).ToString();
                _gridCanvas.Children.Add(txb);
                Canvas.SetLeft(txb, 50 + _graphRadius);
                // The second label sits above the centre and is placed by the diameter, so it
                // lines up with the ring top.
                Canvas.SetTop(txb, 50 + _graphRadius - ellip.Width / 2);
            }
        }
        /// <summary>
        /// Draws radial lines from the center of the graph at 30 degree intervals angularly.
        /// </summary>
        private void DrawRadialLines()
        {
            double thetaSize = Math.PI / 6;
            // Twelve spokes at 30 degree steps; adding floating point steps could round up to a
            // thirteenth spoke close to 360.
            for (double rad = 0; rad < 2 * Math.PI; rad += thetaSize)
            {
                double rad_x = _graphRadius * Math.Cos(rad) + _graphRadius + 50;
                double rad_y = -_graphRadius * Math.Sin(rad) + _graphRadius + 50;
                Line gridLine = new Line() 
                { 
                    X1 = _graphRadius + 50, 
                    Y1 = _graphRadius + 50, 
                    X2 = rad_x, 
                    Y2 = rad_y, 
                    StrokeThickness = 1, 
                    Stroke = Brushes.Black };
                gridLine.StrokeDashArray = new DoubleCollection() { 4, 3 };
                _gridCanvas.Children.Add(gridLine);
                TextBlock textblock = new TextBlock() { FontFamily = new FontFamily("Calibri"), Width=30, FontSize = 15, FontWeight = FontWeights.Bold };
                // The angle text comes straight from the double, so float error can make it show
                // long decimals.
                textblock.Text = (rad * 180 / Math.PI).ToString() + '\u00B0';
                _gridCanvas.Children.Add(textblock);
                //if the angle is between 90 and -90, the angle marker is shifted left by the text width * cos(theta)
                if (rad > Math.PI / 2 && rad < 3 * Math.PI / 2)
                {
                    Canvas.SetLeft(textblock, rad_x + 25 * Math.Cos(rad) + (textblock.Width / 2) * Math.Cos(rad));
                    Canvas.SetTop(textblock, rad_y - 25 * Math.Sin(rad));
                }
                else
                {
                    Canvas.SetLeft(textblock, rad_x + 25 * Math.Cos(rad));
                    Canvas.SetTop(textblock, rad_y - 25 * Math.Sin(rad));
                }
            }
        }
        /// <summary>
        /// Creates an ellipse.
        /// </summary>
        /// <param name="radius">Radius of resulting ellipse.</param>
        /// <param name="c">Color of the border.</param>
        /// <param name="isDashed">Denotes whether the ellipse should be dashed or not (future use).</param>
        /// <returns></returns>
        private Ellipse Encircle(double radius, Color c, bool isDashed = false)
        {
            Ellipse ellip = new Ellipse();
            ellip.Width = radius * 2;
            ellip.Height = radius * 2;
            ellip.Fill = new SolidColorBrush(Colors.Transparent);
            ellip.Stroke = new SolidColorBrush(c);
            ellip.StrokeThickness = 2;
            // The dash pattern ends in a zero gap, so the last dash runs into the next one.
            if(isDashed)
                ellip.StrokeDashArray = new DoubleCollection(new List<double>() { 2, 1, 2, 0 });
            return ellip;
        }
    }
}
