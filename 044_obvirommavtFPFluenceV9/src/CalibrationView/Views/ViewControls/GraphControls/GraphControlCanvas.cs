/*
 * Draws a microphone-placement plot for a calibration view on a WPF Canvas, holding each layer as
 * a DrawingVisual in a VisualCollection that the GetVisualChild and VisualChildrenCount overrides
 * hand to rendering. A caller first picks a layout with one of the Init methods, which sets
 * m_plotType. It then supplies sizes through DrawSinglePreset, DrawMultiPreset or DrawCustomGraph,
 * which store them and call UpdateWholeLayout to run the Draw method that m_plotType selects. Each
 * preset draw clears all visuals and rebuilds axes, mic circles, outline, beam wedge and
 * coordinate text, and refills m_PointList with mic positions in graph units for PointList
 * readers. GetXPoint and GetYPoint turn graph units into pixels from the current ActualWidth and
 * ActualHeight, so a resize redraws everything before OnSizeChanged subscribers are told.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Shapes;

using System.Globalization;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls.GraphControls
{
    /// <summary>
    /// Keeps its drawing in m_visualCollection rather than in Children; index order in that
    /// collection is drawing order, so a visual added later is painted over earlier ones.
    /// </summary>
    public class GraphControlCanvas : Canvas
    {
        //Drawing
        private VisualCollection m_visualCollection;
        /// <summary>
        /// Each of these fields remembers the visual its draw method added most recently, so the
        /// next call can find and remove that visual before adding a replacement.
        /// </summary>
        private DrawingVisual m_gridLinesVisual;
        private DrawingVisual m_gridAxesVisual;

        /// <summary>
        /// Last outline visual per preset. A field can still point at a visual that a later Clear
        /// already removed; the Contains check before each Remove handles that case.
        /// </summary>
        private DrawingVisual m_presetVisualTriangle;
        private DrawingVisual m_presetVisualRectangle;
        private DrawingVisual m_presetVisualSquare;
        private DrawingVisual m_presetVisualCircle;
        private DrawingVisual m_presetVisualLShape;
        private DrawingVisual m_micLegendsVisual;
        /// <summary>
        /// Multicast list behind OnSizeChanged. It is null while nobody is subscribed, which
        /// GraphCtrlElement_SizeChanged checks before invoking it.
        /// </summary>
        private OnSizeChangedDelegate m_sizeChangedHandlers;
        /// <summary>
        /// Raised after every size-driven redraw, so handlers run once the plot already matches the
        /// new size.
        /// </summary>
        public event OnSizeChangedDelegate OnSizeChanged
        {
            // Lock-free add: take a snapshot of m_sizeChangedHandlers, build the combined delegate,
            // and publish it with CompareExchange only if no other thread replaced
            // m_sizeChangedHandlers in the meantime. Otherwise retry with the value that won, so
            // concurrent subscribers are never lost.
            add {
                OnSizeChangedDelegate d = m_sizeChangedHandlers;
                OnSizeChangedDelegate e;
                do
                {
                    e = d;
                    OnSizeChangedDelegate n = (OnSizeChangedDelegate)(
                        Delegate.Combine(e, value));
                    // CompareExchange returns the value it found in m_sizeChangedHandlers. The loop
                    // ends only when that equals the snapshot, which means the swap took effect.
                    d = System.Threading.Interlocked.CompareExchange(ref m_sizeChangedHandlers, n, e);
                }while (d != e);
            }

            remove
            {
                // Same retry loop as add. Removing a handler that was never added leaves the list
                // as it was, and removing the last one leaves m_sizeChangedHandlers null.
                OnSizeChangedDelegate d = m_sizeChangedHandlers;
                OnSizeChangedDelegate e;
                do
                {
                    e = d;
                    OnSizeChangedDelegate n = (OnSizeChangedDelegate)(
                        Delegate.Remove(e, value));
                    d = System.Threading.Interlocked.CompareExchange(ref m_sizeChangedHandlers, n, e);
                }while(d != e);
            }
        }

        //plot type
        private PLOT_TYPE m_plotType;

        //Custom preset
        private String m_xLabel;
        /// <summary>
        /// Together with m_xLabel, set only by InitPresetCustom and read by DrawPresetCustom, which
        /// passes both to DrawGraphAxes; only "x", "y" or "z" produces an axis caption.
        /// </summary>
        private String m_yLabel;
        private UInt32 m_numMics;

        //Labels
        private double m_xMin;
        /// <summary>
        /// With m_xMin and the y pair, the graph-unit window that GetXPoint and GetYPoint map onto
        /// the canvas. Every preset sets it to -1..1 on both axes, which puts the origin at the
        /// canvas center.
        /// </summary>
        private double m_xMax;
        private double m_yMin;
        private double m_yMax;

        //Beam
        private UInt32 beamValueMin;
        /// <summary>
        /// With beamValueMin, the inclusive span of whole degrees that GetRangeVisual sweeps. Zero
        /// degrees points along +x, and angles grow counterclockwise on screen because GetYPoint
        /// flips y.
        /// </summary>
        private UInt32 beamValueMax;

        //Point Collection
        private List<Point> m_PointList;
        /// <summary>
        /// AsReadOnly wraps m_PointList instead of copying it, so a reference a caller keeps shows
        /// the points of later draws. Values are graph units as stored by the draw methods, not
        /// pixels.
        /// </summary>
        public ReadOnlyCollection<Point> PointList
        {
            get { return m_PointList.AsReadOnly(); }
        }

        //Mic Legends
        private PointCollection _labelPtCollection = new PointCollection();
        /// <summary>
        /// _labelPtCollection holds the pixel centers of the mic circles that DrawMicLabels paints.
        /// _labelCordsCollection holds the custom preset's pixel positions as (x, y, 0) tuples
        /// built by GetMicPositions.
        /// </summary>
        private List<Tuple<double, double, double>> _labelCordsCollection = new List<Tuple<double, double, double>>();

        //Common offset for drawing Mic Points
        private double mCustomOffset = 20; //offset in pixels

        /// <summary>
        /// Pen colors for the mic circles, picked by mic number modulo the eight entries. Numbering
        /// starts at 1, so M1 is Brown, M7 is ForestGreen and M8 wraps round to Blue.
        /// </summary>
        private List<Brush> m_basicColors = new List<Brush>() { Brushes.Blue, Brushes.Brown, 
                                                                        Brushes.Green, Brushes.DarkOrange, 
                                                                        Brushes.Magenta, Brushes.DarkRed, 
                                                                        Brushes.Purple, Brushes.ForestGreen };

        //Distance
        double m_distance;
        /// <summary>
        /// m_distance feeds the triangle, triangle-with-center, square and circle presets; the two
        /// multi distances feed the rectangle and the L-shape. They change only the stored and
        /// labelled coordinates, not the size of the drawn outline.
        /// </summary>
        double m_multiDistance1;
        double m_multiDistance2;

        /// <summary>
        /// Parenting the VisualCollection to this canvas makes every visual added to it a visual
        /// child. The SizeChanged hook turns each resize into a full redraw through
        /// UpdateWholeLayout.
        /// </summary>
        public GraphControlCanvas()
        {
            this.m_PointList = new List<Point>();
            
            //Initialize for Drawing
            m_visualCollection = new VisualCollection(this);

            this.SizeChanged += GraphCtrlElement_SizeChanged;
        }

        /// <summary>
        /// Builds a fresh visual of dashed gray grid lines at twentieths of the current size and
        /// swaps it in for the previous one. The loop runs from 1 to 19, so the canvas edges get no
        /// line; with ActualWidth 400 the vertical lines fall at x = 20, 40, ..., 380.
        /// </summary>
        public void DrawGridLines()
        {
            // Create a DrawingVisual for content
            DrawingVisual drawingVisual = new DrawingVisual();

            // Retrieve the DrawingContext in order to create new drawing content
            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                const int numIntervals = 20;
                for(int interval=1; interval<numIntervals; interval++)
                {
                    //DASHSTYLE: A pattern of lines and gaps that is repeated along a dashed line.
                    List<double> dashes = new List<double>() { 8, 8 };
                    // WPF scales dash lengths by pen thickness, so with the 0.5 pens below each
                    // dash and each gap is 4 pixels long.
                    DashStyle dashStyle = new DashStyle(dashes, /*offset*/ 0);

                    Pen penLeft = new Pen(Brushes.Gray,0.5);
                    penLeft.DashStyle=dashStyle;
                    Pen penRight = new Pen(Brushes.Gray, 0.5);
                    penRight.DashStyle = dashStyle;

                    //Draw horizontal Grid lines
                    dc.DrawLine(penLeft, new System.Windows.Point(0, interval*ActualHeight/numIntervals),
                                         new System.Windows.Point(ActualWidth, interval*ActualHeight/numIntervals));
                    //Draw vertical Grid lines
                    dc.DrawLine(penRight, new System.Windows.Point(interval*ActualWidth/numIntervals, 0),
                                          new System.Windows.Point(interval * ActualWidth / numIntervals, ActualHeight));
                }
            }

            //GC OLD VISUAL
            if (m_visualCollection.Contains(m_gridLinesVisual))
            {
                // Contains is false both on the first call, when the field is null, and after a
                // Clear has already emptied the collection, so in those cases the removal is
                // skipped.
                m_visualCollection.Remove(m_gridLinesVisual);
            }

            //GC NEW VISUAL
            m_visualCollection.Add(drawingVisual);

            //Set current visual to the newly create visual
            m_gridLinesVisual = drawingVisual;
        }

        /*
        *   Draws the Axes for the plot
        */
        public void DrawGraphAxes()
        {
            // Create a DrawingVisual for content
            DrawingVisual drawingVisual = new DrawingVisual();

            // This overload uses fixed 200-pixel arms from the canvas center whatever the canvas
            // size, adds arrowheads on +x and +y, and is the one every shape preset calls after
            // its Clear.
            System.Windows.Point plotCenter = new System.Windows.Point(ActualWidth / 2, ActualHeight / 2);

            // Retrieve the DrawingContext in order to create new drawing content
            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                Pen pen = new Pen(Brushes.Gray, 0.5);

                //Draw center point
                dc.DrawEllipse(Brushes.Black, pen, plotCenter, /*RadiusX*/ 2, /*RadiusY*/ 2);

                System.Windows.Point pointUp = new System.Windows.Point(plotCenter.X, plotCenter.Y - /*offset pixels*/200);
                System.Windows.Point pointDown = new System.Windows.Point(plotCenter.X, plotCenter.Y + /*offset pixels*/200);
                System.Windows.Point pointLeft = new System.Windows.Point(plotCenter.X - /*offset pixels*/200, plotCenter.Y);
                System.Windows.Point pointRight = new System.Windows.Point(plotCenter.X + /*offset pixels*/200, plotCenter.Y);
                // Arrowhead legs step 4 pixels back from each tip and 4 pixels to either side. For
                // the +y tip they sit below it because screen y grows downward.
                System.Windows.Point lineRightLeg1 = new System.Windows.Point(pointRight.X - 4, pointRight.Y - 4);
                System.Windows.Point lineRightLeg2 = new System.Windows.Point(pointRight.X - 4, pointRight.Y + 4);
                System.Windows.Point lineUpLeg1 = new System.Windows.Point(pointUp.X - 4, pointUp.Y + 4);
                System.Windows.Point lineUpLeg2 = new System.Windows.Point(pointUp.X + 4, pointUp.Y + 4);

                dc.DrawLine(pen, pointLeft, pointRight);
                dc.DrawLine(pen, pointUp, pointDown);
                dc.DrawLine(pen, pointRight, lineRightLeg1);
                dc.DrawLine(pen, pointRight, lineRightLeg2);
                dc.DrawLine(pen, pointUp, lineUpLeg1);
                dc.DrawLine(pen, pointUp, lineUpLeg2);

                string xString = "x (m)";
                string yString = "y (m)";
                string originCord = "(0,0)";
                // Captions use a fixed en-US culture and 12-unit Verdana Light in gray, so their
                // look does not change with the machine's locale.
                FormattedText xStringText = new FormattedText(xString, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Light, FontStretches.Normal), 12, Brushes.Gray);
                FormattedText yStringText = new FormattedText(yString, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Light, FontStretches.Normal), 12, Brushes.Gray);
                FormattedText originCordStringText = new FormattedText(originCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Light, FontStretches.Normal), 12, Brushes.Gray);
                
                // Offsets place the x caption just left of and below the +x tip, the y caption
                // left of the +y tip, and "(0,0)" just under the center point.
                dc.DrawText(xStringText, new System.Windows.Point(lineRightLeg2.X-20, lineRightLeg2.Y));
                dc.DrawText(yStringText, new System.Windows.Point(lineUpLeg2.X-40, lineUpLeg2.Y));
                dc.DrawText(originCordStringText, new System.Windows.Point(plotCenter.X-30, plotCenter.Y+2));
            }

            //GC OLD VISUAL
            if (m_visualCollection.Contains(m_gridAxesVisual))
            {
                m_visualCollection.Remove(m_gridAxesVisual);
            }

            //GC NEW VISUAL
            m_visualCollection.Add(drawingVisual);

            //Set current visual to the newly create visual
            m_gridAxesVisual = drawingVisual;
        }

        /*
        *   Draws the Axes for the plot
        */
        public void DrawGraphAxes(Boolean isCustomPreset, String xAxis, String yAxis)
        {
            // Create a DrawingVisual for content
            DrawingVisual drawingVisual = new DrawingVisual();

            // This overload, called by the custom preset, draws black arms a quarter of the canvas
            // size from the center. With isCustomPreset true it stretches them edge to edge,
            // because GRAPH_POINT_MARGIN is zero. With ActualWidth 600 and the flag false, the
            // horizontal arm runs from x = 150 to x = 450.
            System.Windows.Point plotCenter = new System.Windows.Point(ActualWidth / 2, ActualHeight / 2);

            double GRAPH_POINT_MARGIN = 0;

            // Retrieve the DrawingContext in order to create new drawing content
            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                Pen pen = new Pen(Brushes.Black, 1);

                //Draw center point
                dc.DrawEllipse(Brushes.Black, pen, plotCenter, /*RadiusX*/ 1, /*RadiusY*/ 1);

                System.Windows.Point pointUp = new System.Windows.Point(plotCenter.X, plotCenter.Y - (ActualHeight / 4));
                System.Windows.Point pointDown = new System.Windows.Point(plotCenter.X, plotCenter.Y + (ActualHeight / 4));
                System.Windows.Point pointLeft = new System.Windows.Point(plotCenter.X - (ActualWidth / 4), plotCenter.Y);
                System.Windows.Point pointRight = new System.Windows.Point(plotCenter.X + (ActualWidth / 4), plotCenter.Y);

                //Rectangle, Larger Dimension Custom
                if (isCustomPreset)
                {
                    pointUp = new System.Windows.Point(plotCenter.X, GRAPH_POINT_MARGIN);
                    pointDown = new System.Windows.Point(plotCenter.X, ActualHeight - GRAPH_POINT_MARGIN);
                    pointLeft = new System.Windows.Point(0, plotCenter.Y);
                    pointRight = new System.Windows.Point(ActualWidth - GRAPH_POINT_MARGIN, plotCenter.Y);
                }

                // These leg points are not stroked in this overload; they only anchor the axis
                // captions near the arm tips.
                System.Windows.Point lineRightLeg1 = new System.Windows.Point(pointRight.X - 4, pointRight.Y - 4);
                System.Windows.Point lineRightLeg2 = new System.Windows.Point(pointRight.X - 4, pointRight.Y + 4);
                System.Windows.Point lineUpLeg1 = new System.Windows.Point(pointUp.X - 4, pointUp.Y + 4);
                System.Windows.Point lineUpLeg2 = new System.Windows.Point(pointUp.X + 4, pointUp.Y + 4);

                dc.DrawLine(pen, pointLeft, pointRight);
                dc.DrawLine(pen, pointUp, pointDown);

                String xString = "";
                String yString = "";
                // Only the exact strings "x", "y" and "z" yield a caption. Any other value, null
                // included, leaves the caption empty while the axis line is still drawn.
                if (xAxis == "x")
                {
                    xString = "x (m)";
                }
                else if (xAxis == "y") 
                {
                    xString = "y (m)";
                }
                else if (xAxis == "z") 
                {
                    xString = "z (m)";
                }

                if (yAxis == "x") 
                {
                    yString = "x (m)";
                }
                else if (yAxis == "y") 
                {
                    yString = "y (m)";
                }
                else if (yAxis == "z") 
                {
                    yString = "z (m)";
                }

                String originCord = "(0,0)";

                FormattedText xStringText = new FormattedText(xString, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                FormattedText yStringText = new FormattedText(yString, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                FormattedText originCordStringText = new FormattedText(originCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);

                dc.DrawText(xStringText, new System.Windows.Point(lineRightLeg2.X - 40, lineRightLeg2.Y));
                dc.DrawText(yStringText, new System.Windows.Point(lineUpLeg1.X - 40, lineUpLeg1.Y));
                // The origin label sits 10 pixels right of and below the center, so it clears the
                // bold axis lines.
                dc.DrawText(originCordStringText, new System.Windows.Point(plotCenter.X + 10, plotCenter.Y + 10));
            }

            //GC OLD VISUAL
            if (m_visualCollection.Contains(m_gridAxesVisual))
            {
                m_visualCollection.Remove(m_gridAxesVisual);
            }

            //GC NEW VISUAL
            m_visualCollection.Add(drawingVisual);

            //Set current visual to the newly create visual
            m_gridAxesVisual = drawingVisual;
        }

        /**********************************************
         *  PRESET TRIANGLE
         *********************************************/
        public void InitPresetTriangle()
        {
            // Only selects the layout; nothing is drawn until DrawSinglePreset or a resize calls
            // UpdateWholeLayout.
            m_plotType = PLOT_TYPE.TRIANGLE;
        }

        //set distance required by Triangular preset and draw graph
        public void DrawSinglePreset(double d, uint min, uint max)
        {
            // Stores the distance and beam span and resets the window to -1..1 on both axes. It
            // then redraws whichever preset m_plotType selects, which must already have been set
            // by an Init call.
            m_distance = d;
            m_xMin = -1;
            m_xMax = 1;
            m_yMin = -1;
            m_yMax = 1;
            beamValueMin = min;
            beamValueMax = max;

            UpdateWholeLayout();
        }

        public void DrawMultiPreset(double d1, double d2, uint min, uint max)
        {
            // Same as DrawSinglePreset but with two distances. d1 ends up as the y extent and d2
            // as the x extent in the rectangle and L-shape presets.
            m_multiDistance1 = d1;
            m_multiDistance2 = d2;
            m_xMin = -1;
            m_xMax = 1;
            m_yMin = -1;
            m_yMax = 1;
            beamValueMin = min;
            beamValueMax = max;

            UpdateWholeLayout();
        }

        public void DrawPresetTriangle()
        {
            // Builds the equilateral triangle twice around the origin. At side m_distance it gives
            // the stored and labelled mic positions; at a fixed side of 0.99 it gives the drawn
            // outline. As a result the figure's size on screen never follows m_distance.
            StreamGeometry geometry = new StreamGeometry();

            //clear data
            _labelPtCollection.Clear();
            m_PointList.Clear();

            double micAx = 0;
            // Vertex A lies on +y at the circumradius side·√3/3, while B and C sit at ±side/2 and
            // side·√3/6 below the center. With m_distance 1: A = (0, 0.577), B = (-0.5, -0.289), C
            // = (0.5, -0.289), labelled (0, 0.6), (-0.5, -0.3), (0.5, -0.3).
            double micAy = ((double)(m_distance * Math.Sqrt(3)) / 3);

            double micBx = -1 * (m_distance / 2);
            double micBy = -1 * (((double)(m_distance * Math.Sqrt(3)) / 6));

            double micCx = (1 * m_distance / 2);
            double micCy = -1 * (((double)(m_distance * Math.Sqrt(3)) / 6));

            //------ Draw Preset Triangle ------
            double biggerR = 0.99;
            // Same formulas at side 0.99. On a 400 by 400 canvas, A's y of 0.5716 maps through
            // GetYPoint to (1 - 0.5716)·400/2 ≈ 85.7 pixels, so A lands near (200, 85.7).
            double ax = 0, ay = ((double)(biggerR * Math.Sqrt(3)) / 3);
            double bx = -1 * ((double)biggerR / 2), by = -1 * (((double)(biggerR * Math.Sqrt(3)) / 6));
            double cx = (1 * biggerR / 2), cy = -1 * (((double)(biggerR * Math.Sqrt(3)) / 6));

            //For Range visual, keep points unaltered
            System.Windows.Point pointA = new System.Windows.Point(GetXPoint(ax), GetYPoint(ay));
            System.Windows.Point pointB = new System.Windows.Point(GetXPoint(bx), GetYPoint(by));
            System.Windows.Point pointC = new System.Windows.Point(GetXPoint(cx), GetYPoint(cy));

            // Points go in the order A, B, C, the same order as the pixel points added to
            // _labelPtCollection. This keeps circle "Mn" matched to entry n-1 of PointList.
            m_PointList.Add(new Point(micAx, micAy));
            m_PointList.Add(new Point(micBx, micBy));
            m_PointList.Add(new Point(micCx, micCy));

            // Create the StreamGeometry with the specified shape.
            using (StreamGeometryContext geometryContext = geometry.Open())
            {
                PointCollection myPointCollection = new PointCollection();
                SolidColorBrush bgBrush = new SolidColorBrush();
                bgBrush.Color = Colors.Transparent;

                // The figure is closed, so the polyline from A through B and C returns to A and
                // all three sides are stroked.
                geometryContext.BeginFigure(pointA, true /* is filled */, true /* is closed */);
                geometryContext.PolyLineTo(
                        new List<Point>
                        {
                            pointB, pointC
                        },
                        true /* is stroked */, true /* is smooth join */);

                // These pixel centers become the mic circles once DrawMicLabels runs after the
                // Clear below.
                _labelPtCollection.Add(pointA);
                _labelPtCollection.Add(pointB);
                _labelPtCollection.Add(pointC);
            }

            // Create a DrawingVisual with the shape
            DrawingVisual shapeVisual = new DrawingVisual();
            using (DrawingContext drawContext = shapeVisual.RenderOpen())
            {
                Pen pen = new Pen(Brushes.Black, 0.5);
                // The transparent fill keeps the shape from covering the visuals beneath it, while
                // the 0.5 pen draws its outline.
                drawContext.DrawGeometry(Brushes.Transparent, pen, geometry);
            }

            DrawingVisual graphCoordVisual = new DrawingVisual();
            using (DrawingContext dc = graphCoordVisual.RenderOpen())
            {
                // Labels show the user coordinates rounded to one decimal but are placed next to
                // the fixed-size outline's vertices.
                String originCord = String.Format("({0}, {1})", Math.Round(micAx, 1), Math.Round(micAy, 1)); ;
                FormattedText originCordStringText = new FormattedText(originCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(originCordStringText, new System.Windows.Point(pointA.X + 10, pointA.Y - 20));

                String minusxCord = String.Format("({0}, {1})", Math.Round(micBx, 1), Math.Round(micBy, 1)); ;
                FormattedText minusxCordStringText = new FormattedText(minusxCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(minusxCordStringText, new System.Windows.Point(pointB.X - 50, pointB.Y + 10));

                String xCord = String.Format("({0}, {1})", Math.Round(micCx, 1), Math.Round(micCy, 1));;
                FormattedText xCordStringText = new FormattedText(xCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(xCordStringText, new System.Windows.Point(pointC.X, pointC.Y + 10));
            }

            //------ Draw Range ------
            double rangeRadius = ((double)biggerR * Math.Sqrt(3) / 6);
            // The radius 0.99·√3/6 ≈ 0.286 equals the inradius of the drawn triangle, so the beam
            // sector stays inside the outline.
            DrawingVisual rangeVisual = GetRangeVisual(rangeRadius);

            //GC OLD VISUAL
            if (m_visualCollection.Contains(m_presetVisualTriangle))
            {
               m_visualCollection.Remove(m_presetVisualTriangle);
            }
            // Clear empties the whole collection, including grid, axes, labels and any earlier
            // preset's visuals. The layers are then rebuilt in a fixed order: the axes are
            // appended, the mic circles are inserted beneath them at index 0, and the wedge,
            // outline and coordinate text go on top.
            m_visualCollection.Clear();
            DrawGraphAxes();
            DrawMicLabels();

            //GC NEW VISUAL
            m_visualCollection.Add(rangeVisual);
            m_visualCollection.Add(shapeVisual);
            m_visualCollection.Add(graphCoordVisual);

            //Set current visual to the newly create visual
            m_presetVisualTriangle = shapeVisual;
        }

        /// <summary>
        /// Builds a translucent blue sector of the given radius, in graph units, centered at the
        /// origin, with one vertex per whole degree from beamValueMin to beamValueMax inclusive.
        /// For 0 and 90 that is 91 vertices from +x round to +y, drawn in the upper right. If
        /// beamValueMin exceeds beamValueMax the loop adds nothing and the figure holds only the
        /// center point.
        /// </summary>
        private DrawingVisual GetRangeVisual(double radius)
        {
            // Create a DrawingVisual for content
            DrawingVisual drawingVisual = new DrawingVisual();
            PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();

            // The sector starts at the origin, so closing the figure later adds its two straight
            // sides from center to arc.
            System.Windows.Point center = new System.Windows.Point(GetXPoint(0), GetYPoint(0));

            //User Drawing
            //To draw beam range, sweep from the minimum to the maximum beam angle
            for (double userAngle = beamValueMin; userAngle <= beamValueMax; userAngle++)//user inputted degrees
            {
                double mathAngle = (userAngle) * (Math.PI / 180.0);       //user degree

                // The x offset scales with ActualWidth and the y offset with ActualHeight, so on a
                // canvas that is not square the arc comes out elliptical.
                System.Windows.Point p = new System.Windows.Point(GetXPoint(radius * Math.Cos(mathAngle)),GetYPoint(radius * Math.Sin(mathAngle)));
                // Segments are unstroked, so the sector's arc shows only through its fill.
                LineSegment myLineSegment = new LineSegment(p, false);
                myPathSegmentCollection.Add(myLineSegment);
            }

            PathFigure myPathFigure = new PathFigure(center, myPathSegmentCollection, closed: true);
            PathFigureCollection myPathFigureCollection = new PathFigureCollection();
            myPathFigureCollection.Add(myPathFigure);

            PathGeometry myPathGeometry = new PathGeometry();
            myPathGeometry.Figures = myPathFigureCollection;

            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                SolidColorBrush fountainBrush = new SolidColorBrush(Colors.Blue);
                // At 25 percent opacity the wedge, which is added above the mic circles and axes,
                // leaves what lies under it visible.
                fountainBrush.Opacity = 0.25;
                Pen pen = new Pen(fountainBrush, 0.5);
                dc.DrawGeometry(fountainBrush, pen, myPathGeometry);
            }

            return drawingVisual;
        }

        /**********************************************
           *  PRESET TRIANGLE WITH CENTER
         *********************************************/
        public void InitPresetTriangleWithCenter()
        {
            // Selects the triangle with a fourth mic at the center; as with the other Init
            // methods, drawing waits for DrawSinglePreset or a resize.
            m_plotType = PLOT_TYPE.TRIANGLE_WITH_CENTER;
        }

        /// <summary>
        /// Same triangle and labels as DrawPresetTriangle, plus a fourth mic D at the origin. D
        /// gets a circle, numbered M4, and a PointList entry, but no coordinate text and no place
        /// in the outline.
        /// </summary>
        public void DrawPresetTriangleWithCenter()
        {
            StreamGeometry geometry = new StreamGeometry();

            //clear data
            _labelPtCollection.Clear();
            m_PointList.Clear();

            //User Positions
            double Tri_micAx = 0;
            double Tri_micAy = ((double)(m_distance * Math.Sqrt(3)) / 3);

            double Tri_micBx = -1 * (m_distance / 2);
            double Tri_micBy = -1 * (((double)(m_distance * Math.Sqrt(3)) / 6));

            double Tri_micCx = (1 * m_distance / 2);
            double Tri_micCy = -1 * (((double)(m_distance * Math.Sqrt(3)) / 6));

            double Tri_micDx = 0;
            double Tri_micDy = 0;

            //Preset Positions
            double biggerRadius = 0.99;

            double Preset_micAx = 0;
            double Preset_micAy = ((double)(biggerRadius * Math.Sqrt(3)) / 3);

            double Preset_micBx = -1 * ((double)biggerRadius / 2);
            double Preset_micBy = -1 * (((double)(biggerRadius * Math.Sqrt(3)) / 6));

            double Preset_micCx = (1 * biggerRadius / 2);
            double Preset_micCy = -1 * (((double)(biggerRadius * Math.Sqrt(3)) / 6));

            double Preset_micDx = 0;
            double Preset_micDy = 0;

            //For Range visual, keep points unaltered
            System.Windows.Point pointA = new System.Windows.Point(GetXPoint(Preset_micAx), GetYPoint(Preset_micAy));
            System.Windows.Point pointB = new System.Windows.Point(GetXPoint(Preset_micBx), GetYPoint(Preset_micBy));
            System.Windows.Point pointC = new System.Windows.Point(GetXPoint(Preset_micCx), GetYPoint(Preset_micCy));
            // D maps to the canvas center, where the axes' "(0,0)" label already marks it.
            System.Windows.Point pointD = new System.Windows.Point(GetXPoint(Preset_micDx), GetYPoint(Preset_micDy));

            //Save Points
            m_PointList.Add(new Point(Tri_micAx, Tri_micAy));
            m_PointList.Add(new Point(Tri_micBx, Tri_micBy));
            m_PointList.Add(new Point(Tri_micCx, Tri_micCy));
            m_PointList.Add(new Point(Tri_micDx, Tri_micDy));

            // Create the StreamGeometry with the specified shape
            using (StreamGeometryContext geometryContext = geometry.Open())
            {
                PointCollection myPointCollection = new PointCollection();
                SolidColorBrush bgBrush = new SolidColorBrush();
                bgBrush.Color = Colors.Transparent;

                geometryContext.BeginFigure(pointA, true /* is filled */, true /* is closed */);
                geometryContext.PolyLineTo(
                        new List<Point>
                        {
                            pointB, pointC
                        },
                        true /* is stroked */, true /* is smooth join */);

                _labelPtCollection.Add(pointA);
                _labelPtCollection.Add(pointB);
                _labelPtCollection.Add(pointC);
                _labelPtCollection.Add(pointD);
            }

            // Create a DrawingVisual with the shape
            DrawingVisual shapeVisual = new DrawingVisual();
            using (DrawingContext drawContext = shapeVisual.RenderOpen())
            {
                Pen pen = new Pen(Brushes.Black, 0.5);
                drawContext.DrawGeometry(Brushes.Transparent, pen, geometry);
            }

            DrawingVisual graphCoordVisual = new DrawingVisual();
            using (DrawingContext dc = graphCoordVisual.RenderOpen())
            {
                String originCord = String.Format("({0}, {1})", Math.Round(Tri_micAx, 1), Math.Round(Tri_micAy, 1)); ;
                FormattedText originCordStringText = new FormattedText(originCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(originCordStringText, new System.Windows.Point(pointA.X + 10, pointA.Y - 20));

                String minusxCord = String.Format("({0}, {1})", Math.Round(Tri_micBx, 1), Math.Round(Tri_micBy, 1)); ;
                FormattedText minusxCordStringText = new FormattedText(minusxCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(minusxCordStringText, new System.Windows.Point(pointB.X - 50, pointB.Y + 10));

                String xCord = String.Format("({0}, {1})", Math.Round(Tri_micCx, 1), Math.Round(Tri_micCy, 1));;
                FormattedText xCordStringText = new FormattedText(xCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(xCordStringText, new System.Windows.Point(pointC.X, pointC.Y + 10));
            }

            //------ Draw Range ------
            double rangeRadius = ((double)biggerRadius * Math.Sqrt(3) / 6);
            DrawingVisual rangeVisual = GetRangeVisual(rangeRadius);

            //GC OLD VISUAL
            if (m_visualCollection.Contains(m_presetVisualTriangle))
            {
                m_visualCollection.Remove(m_presetVisualTriangle);
            }
            // This preset tracks its outline in m_presetVisualTriangle, the same field the plain
            // triangle uses. Both are rebuilt from an emptied collection anyway.
            m_visualCollection.Clear();
            DrawGraphAxes();
            DrawMicLabels();

            //GC NEW VISUAL
            m_visualCollection.Add(rangeVisual);
            m_visualCollection.Add(shapeVisual);
            m_visualCollection.Add(graphCoordVisual);

            //Set current visual to the newly create visual
            m_presetVisualTriangle = shapeVisual;
        }

        /// <summary>
        /// Paints one dashed circle of 15-pixel radius with a white fill and an "M" number for each
        /// point of _labelPtCollection, in that order, then swaps out the previous label visual.
        /// The visual is inserted at index 0, so it sits at the bottom of the drawing order and the
        /// grid, axes, wedge and outline are drawn over it.
        /// </summary>
        private void DrawMicLabels()
        {
            // Create a DrawingVisual for mic Labels
            DrawingVisual drawingVisual = new DrawingVisual();

            // Retrieve the DrawingContext in order to create new drawing content
            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                // Dashes 2 and 2 times the 1-pixel pen give 2-pixel dashes and gaps around each
                // circle.
                DashStyle circleDashStyle = new DashStyle(new List<double> { 2, 2 }, 0);
                // colorIndex is both the mic number shown and the color selector, and it starts at
                // 1 so the labels read M1, M2 and so on.
                int colorIndex = 1;

                foreach (System.Windows.Point point in _labelPtCollection)
                {
                    //Draw Ellipse mic
                    Pen pen = new Pen(m_basicColors[colorIndex % m_basicColors.Count], 1);
                    pen.DashStyle = circleDashStyle;
                    dc.DrawEllipse(Brushes.White, pen, point, 15, 15);

                    string numberStr = "M" + colorIndex.ToString();
                    FormattedText textNumber = new FormattedText(numberStr, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Verdana"), 12, Brushes.Black);
                    // Shifting the text 10 pixels left and up roughly centers the two-character
                    // label inside the 15-pixel circle.
                    dc.DrawText(textNumber, new System.Windows.Point(point.X - 10, point.Y - 10));
                    ++colorIndex;
                }
            }

            //GC OLD VISUAL
            if (m_visualCollection.Contains(m_micLegendsVisual))
            {
                m_visualCollection.Remove(m_micLegendsVisual);
            }

            //GC NEW VISUAL
            m_visualCollection.Insert(0, drawingVisual);

            //Set current visual to the newly create visual
            m_micLegendsVisual = drawingVisual;
        }

        /**********************************************
           *  PRESET RECTANGLE
         *********************************************/
        public void InitPresetRectangle()
        {
            // Selects the rectangle; its sizes come from DrawMultiPreset.
            m_plotType = PLOT_TYPE.RECTANGLE;
        }

        /// <summary>
        /// Four mics at the corners of a rectangle centered on the origin, m_multiDistance2 wide
        /// along x and m_multiDistance1 tall along y, drawn on screen as a fixed outline.
        /// </summary>
        public void DrawPresetRectangle()
        {
            // Create a DrawingVisual with the shape
            DrawingVisual drawingVisual = new DrawingVisual();

            //clear data
            _labelPtCollection.Clear();
            m_PointList.Clear();

            // USER BASED COORDS 
            double userAx = (m_multiDistance2 / 2);
            // With d1 = 0.4 and d2 = 0.6 the corners are A (0.3, 0.2), B (-0.3, 0.2), C (-0.3,
            // -0.2), D (0.3, -0.2), going counterclockwise from upper right.
            double userAy = m_multiDistance1 / 2;

            double userBx = (-1 * (m_multiDistance2 / 2));
            double userBy = m_multiDistance1 / 2;

            double userCx = (-1 * (m_multiDistance2 / 2));
            double userCy = (-1 * (m_multiDistance1 / 2));

            double userDx = (m_multiDistance2 / 2);
            double userDy = (-1 * (m_multiDistance1 / 2));


            // The outline is fixed at 0.99 along x and 0.7 along y, despite the names biggerHeight
            // and biggerWidth. In the -1..1 window it spans about half the canvas width and 35
            // percent of its height.
            double biggerWidth = 0.7;
            double biggerHeight = 0.99;

            double biggerFinalA_x = biggerHeight / 2;
            double biggerFinalA_y = biggerWidth / 2;

            double biggerFinalB_x = -1 * (biggerHeight / 2);
            double biggerFinalB_y = biggerWidth / 2;

            double biggerFinalC_x = -1 * (biggerHeight / 2);
            double biggerFinalC_y = -1 * (biggerWidth / 2);

            double biggerFinalD_x = biggerHeight / 2;
            double biggerFinalD_y = -1 * (biggerWidth / 2);

            // For Range Visual, keep unaltered
            System.Windows.Point pointA = new System.Windows.Point(GetXPoint(biggerFinalA_x), GetYPoint(biggerFinalA_y));
            System.Windows.Point pointB = new System.Windows.Point(GetXPoint(biggerFinalB_x), GetYPoint(biggerFinalB_y));
            System.Windows.Point pointC = new System.Windows.Point(GetXPoint(biggerFinalC_x), GetYPoint(biggerFinalC_y));
            System.Windows.Point pointD = new System.Windows.Point(GetXPoint(biggerFinalD_x), GetYPoint(biggerFinalD_y));

            //Save Points
            m_PointList.Add(new Point(userAx, userAy));
            // Corner order here matches the _labelPtCollection order below, so M1 to M4 follow A
            // to D.
            m_PointList.Add(new Point(userBx, userBy));
            m_PointList.Add(new Point(userCx, userCy));
            m_PointList.Add(new Point(userDx, userDy));

            // Retrieve the DrawingContext in order to create new drawing content
            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                Pen pen = new Pen(Brushes.Black, 1);

                // Four separate lines give the outline; no geometry or fill is used for this
                // preset.
                dc.DrawLine(pen, pointA, pointB);
                dc.DrawLine(pen, pointB, pointC);
                dc.DrawLine(pen, pointC, pointD);
                dc.DrawLine(pen, pointD, pointA);

                _labelPtCollection.Add(pointA);
                _labelPtCollection.Add(pointB);
                _labelPtCollection.Add(pointC);
                _labelPtCollection.Add(pointD);
            }

            DrawingVisual graphCoordVisual = new DrawingVisual();
            using (DrawingContext dc = graphCoordVisual.RenderOpen())
            {
                String originCord = String.Format("({0}, {1})", Math.Round(userAx, 1), Math.Round(userAy, 1)); ;
                FormattedText originCordStringText = new FormattedText(originCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(originCordStringText, new System.Windows.Point(pointA.X, pointA.Y-20));

                String minusxCord = String.Format("({0}, {1})", Math.Round(userBx, 1), Math.Round(userBy, 1)); ;
                FormattedText minusxCordStringText = new FormattedText(minusxCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(minusxCordStringText, new System.Windows.Point(pointB.X - 50, pointB.Y - 20));

                String xCord = String.Format("({0}, {1})", Math.Round(userCx, 1), Math.Round(userCy, 1)); ;
                FormattedText xCordStringText = new FormattedText(xCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(xCordStringText, new System.Windows.Point(pointC.X - 50, pointC.Y + 10));

                String xyCord = String.Format("({0}, {1})", Math.Round(userDx, 1), Math.Round(userDy, 1)); ;
                FormattedText xyCordStringText = new FormattedText(xyCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(xyCordStringText, new System.Windows.Point(pointD.X, pointD.Y + 10));

                //Dimension Showing
                String dDim = String.Format("d1");
                // "d1" is placed at graph x 0.5, just right of the outline's right side at 0.495,
                // marking the vertical extent taken from m_multiDistance1.
                FormattedText dmText = new FormattedText(dDim, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), 12, Brushes.DarkGray);
                dc.DrawText(dmText, new System.Windows.Point(GetXPoint(0.5), GetYPoint(0.05)));

                String ddDim = String.Format("d2");
                // "d2" is placed at graph y -0.5, below the bottom side at -0.35, marking the
                // horizontal extent taken from m_multiDistance2.
                FormattedText ddmText = new FormattedText(ddDim, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), 12, Brushes.DarkGray);
                dc.DrawText(ddmText, new System.Windows.Point(GetXPoint(-0.05), GetYPoint(-0.5)));
            }

            /*
             * RANGE Visual
             */
            const double tempRange = 0.3;
            // This preset's wedge uses a fixed radius of 0.3 graph units, independent of both
            // distances.
            DrawingVisual rangeVisual = GetRangeVisual(tempRange);

            //GC OLD VISUAL
            if (m_visualCollection.Contains(m_presetVisualRectangle))
            {
                m_visualCollection.Remove(m_presetVisualRectangle);
            }
            // The same full Clear and rebuild order as the triangle presets.
            m_visualCollection.Clear();
            DrawGraphAxes();
            DrawMicLabels();

            //GC NEW VISUAL
            m_visualCollection.Add(rangeVisual);
            m_visualCollection.Add(drawingVisual);
            m_visualCollection.Add(graphCoordVisual);

            //Set current visual to the newly create visual
            m_presetVisualRectangle = drawingVisual;
        }

        /**********************************************
           *  PRESET SQUARE
         *********************************************/
        public void InitPresetSquare()
        {
            // Selects the square; its size comes from DrawSinglePreset.
            m_plotType = PLOT_TYPE.SQUARE;
        }

        /// <summary>
        /// Puts the four mics on the axes at m_distance from the origin, so the square is turned 45
        /// degrees with corners on +x, +y, -x and -y. With m_distance 0.5 the corners are (0.5, 0),
        /// (0, 0.5), (-0.5, 0), (0, -0.5), and each side is 0.5·√2 ≈ 0.71.
        /// </summary>
        public void DrawPresetSquare()
        {
            // Create a DrawingVisual with the shape
            DrawingVisual drawingVisual = new DrawingVisual();

            //clear data
            _labelPtCollection.Clear();
            m_PointList.Clear();

            // USER BASED COORDS 
            double userAx = m_distance;
            double userAy = 0;

            double userBx = 0;
            double userBy = m_distance;

            double userCx = -1 * m_distance;
            double userCy = 0;

            double userDx = 0;
            double userDy = -1 * m_distance;


            // The drawn outline puts its corners at a fixed 0.7 graph units along each axis.
            double biggerSide = 0.7;

            double biggerSquareFinalPosAx = biggerSide;
            double biggerSquareFinalPosAy = 0;

            double biggerSquareFinalPosBx = 0;
            double biggerSquareFinalPosBy = biggerSide;

            double biggerSquareFinalPosCx = -1 * biggerSide;
            double biggerSquareFinalPosCy = 0;

            double biggerSquareFinalPosDx = 0;
            double biggerSquareFinalPosDy = -1 * biggerSide;

            // For Range Visual, keep unaltered
            System.Windows.Point pointA = new System.Windows.Point(GetXPoint(biggerSquareFinalPosAx), GetYPoint(biggerSquareFinalPosAy));
            System.Windows.Point pointB = new System.Windows.Point(GetXPoint(biggerSquareFinalPosBx), GetYPoint(biggerSquareFinalPosBy));
            System.Windows.Point pointC = new System.Windows.Point(GetXPoint(biggerSquareFinalPosCx), GetYPoint(biggerSquareFinalPosCy));
            System.Windows.Point pointD = new System.Windows.Point(GetXPoint(biggerSquareFinalPosDx), GetYPoint(biggerSquareFinalPosDy));

            //Save Points
            m_PointList.Add(new Point(userAx, userAy));
            m_PointList.Add(new Point(userBx, userBy));
            m_PointList.Add(new Point(userCx, userCy));
            m_PointList.Add(new Point(userDx, userDy));

            // Retrieve the DrawingContext in order to create new drawing content
            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                Pen pen = new Pen(Brushes.Black, 1);

                dc.DrawLine(pen, pointA, pointB);
                dc.DrawLine(pen, pointB, pointC);
                dc.DrawLine(pen, pointC, pointD);
                dc.DrawLine(pen, pointD, pointA);

                _labelPtCollection.Add(pointA);
                _labelPtCollection.Add(pointB);
                _labelPtCollection.Add(pointC);
                _labelPtCollection.Add(pointD);
            }

            DrawingVisual graphCoordVisual = new DrawingVisual();
            using (DrawingContext dc = graphCoordVisual.RenderOpen())
            {
                String originCord = String.Format("({0}, {1})", Math.Round(userAx, 1), Math.Round(userAy, 1)); ;
                FormattedText originCordStringText = new FormattedText(originCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                // Label offsets pull each corner's text inward or sideways so it does not sit on
                // the axis lines through those corners.
                dc.DrawText(originCordStringText, new System.Windows.Point(pointA.X - 40, pointA.Y));

                String minusxCord = String.Format("({0}, {1})", Math.Round(userBx, 1), Math.Round(userBy, 1)); ;
                FormattedText minusxCordStringText = new FormattedText(minusxCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(minusxCordStringText, new System.Windows.Point(pointB.X - 50, pointB.Y));

                String xCord = String.Format("({0}, {1})", Math.Round(userCx, 1), Math.Round(userCy, 1)); ;
                FormattedText xCordStringText = new FormattedText(xCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(xCordStringText, new System.Windows.Point(pointC.X, pointC.Y));

                String xyCord = String.Format("({0}, {1})", Math.Round(userDx, 1), Math.Round(userDy, 1)); ;
                FormattedText xyCordStringText = new FormattedText(xyCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(xyCordStringText, new System.Windows.Point(pointD.X + 10, pointD.Y - 10));
            }

            /*
             * RANGE Visual
             */
            const double tempRange = 0.3;
            // Fixed 0.3-unit wedge, as in the rectangle preset.
            DrawingVisual rangeVisual = GetRangeVisual(tempRange);

            //GC OLD VISUAL
            if (m_visualCollection.Contains(m_presetVisualSquare))
            {
                m_visualCollection.Remove(m_presetVisualSquare);
            }
            m_visualCollection.Clear();
            DrawGraphAxes();
            DrawMicLabels();

            //GC NEW VISUAL
            m_visualCollection.Add(rangeVisual);
            m_visualCollection.Add(drawingVisual);
            m_visualCollection.Add(graphCoordVisual);


            //Set current visual to the newly create visual
            m_presetVisualSquare = drawingVisual;
        }

        /**********************************************
           *  PRESET CIRCLE
         *********************************************/
        public void InitPresetCircle()
        {
            // Selects the six-mic circle; its radius comes from DrawSinglePreset.
            m_plotType = PLOT_TYPE.CIRCLE;
        }

        /// <summary>
        /// Six mics on a circle of radius m_distance at 60-degree steps, starting on +x and going
        /// counterclockwise. With m_distance 1, B = (0.5, 0.866), which is labelled (0.5, 0.9).
        /// </summary>
        public void DrawPresetCircle()
        {
            StreamGeometry geometry = new StreamGeometry();

            //clear data
            _labelPtCollection.Clear();
            m_PointList.Clear();

            //User coordinates
            double userAx = m_distance;
            double userAy = 0;

            double userBx = (m_distance / 2);
            double userBy = m_distance * Math.Sqrt(3) / 2;

            double userCx = -1 * (m_distance / 2);
            double userCy = m_distance * Math.Sqrt(3) / 2;

            double userDx = -1 * m_distance;
            double userDy = 0;

            double userEx = -1 * (m_distance / 2);
            double userEy = -1 * m_distance * Math.Sqrt(3) / 2;

            double userFx = (m_distance / 2);
            double userFy = -1 * m_distance * Math.Sqrt(3) / 2;

            //Range coords
            double biggerCircleR = 0.7;

            // The drawn hexagon has a fixed radius of 0.7 graph units, with vertices at the same
            // angles as the user points.
            double biggerCircleFinalA_circle1_x = biggerCircleR;
            double biggerCircleFinalA_circle1_y = 0;

            double biggerCircleFinalB_circle1_x = (biggerCircleR / 2);
            double biggerCircleFinalB_circle1_y = (double)biggerCircleR * Math.Sqrt(3) / 2;

            double biggerCircleFinalC_circle1_x = -1 * (biggerCircleR / 2);
            double biggerCircleFinalC_circle1_y = (double)biggerCircleR * Math.Sqrt(3) / 2;

            double biggerCircleFinalD_circle1_x = -1 * (biggerCircleR);
            double biggerCircleFinalD_circle1_y = 0;

            double biggerCircleFinalE_circle1_x = -1 * (biggerCircleR / 2);
            double biggerCircleFinalE_circle1_y = -1 * (double)biggerCircleR * Math.Sqrt(3) / 2;

            double biggerCircleFinalF_circle1_x = (biggerCircleR / 2);
            double biggerCircleFinalF_circle1_y = -1 * (double)biggerCircleR * Math.Sqrt(3) / 2;

            // For range visual, keep unaltered
            System.Windows.Point pointA = new System.Windows.Point(GetXPoint(biggerCircleFinalA_circle1_x), GetYPoint(biggerCircleFinalA_circle1_y));
            System.Windows.Point pointB = new System.Windows.Point(GetXPoint(biggerCircleFinalB_circle1_x), GetYPoint(biggerCircleFinalB_circle1_y));
            System.Windows.Point pointC = new System.Windows.Point(GetXPoint(biggerCircleFinalC_circle1_x), GetYPoint(biggerCircleFinalC_circle1_y));
            System.Windows.Point pointD = new System.Windows.Point(GetXPoint(biggerCircleFinalD_circle1_x), GetYPoint(biggerCircleFinalD_circle1_y));
            System.Windows.Point pointE = new System.Windows.Point(GetXPoint(biggerCircleFinalE_circle1_x), GetYPoint(biggerCircleFinalE_circle1_y));
            System.Windows.Point pointF = new System.Windows.Point(GetXPoint(biggerCircleFinalF_circle1_x), GetYPoint(biggerCircleFinalF_circle1_y));

            //Save Points
            m_PointList.Add(new Point(userAx, userAy));
            m_PointList.Add(new Point(userBx, userBy));
            m_PointList.Add(new Point(userCx, userCy));
            m_PointList.Add(new Point(userDx, userDy));
            m_PointList.Add(new Point(userEx, userEy));
            m_PointList.Add(new Point(userFx, userFy));

            // Create the StreamGeometry with the specified shape
            using (StreamGeometryContext geometryContext = geometry.Open())
            {
                PointCollection myPointCollection = new PointCollection();
                SolidColorBrush bgBrush = new SolidColorBrush();
                bgBrush.Color = Colors.Transparent;

                // The closed figure joins A through F and back to A into a hexagon.
                geometryContext.BeginFigure(pointA, true /* is filled */, true /* is closed */);
                geometryContext.PolyLineTo(
                        new List<Point>
                        {
                            pointB, pointC, pointD, pointE, pointF
                        },
                        true /* is stroked */, true /* is smooth join */);

                _labelPtCollection.Add(pointA);
                _labelPtCollection.Add(pointB);
                _labelPtCollection.Add(pointC);
                _labelPtCollection.Add(pointD);
                _labelPtCollection.Add(pointE);
                _labelPtCollection.Add(pointF);
            }

            // Create a DrawingVisual with the shape
            DrawingVisual shapeVisual = new DrawingVisual();
            using (DrawingContext drawContext = shapeVisual.RenderOpen())
            {
                Pen pen = new Pen(Brushes.Black, 0.5);
                drawContext.DrawGeometry(Brushes.Transparent, pen, geometry);

                //Draw tranparent circle envelope
                Pen pen_circle = new Pen(Brushes.DarkGray, 1);
                DashStyle circleDashStyle = new DashStyle(new List<double> { 2, 2 }, 0);
                pen_circle.DashStyle = circleDashStyle;

                System.Windows.Point mic_center = new System.Windows.Point(GetXPoint(0), GetYPoint(0));
                // Both radii are half the horizontal pixel distance from A to D. On a
                // 400-pixel-wide canvas, A is at 340 and D at 60, giving 140 pixels, so the
                // envelope stays round on screen whatever the aspect ratio.
                drawContext.DrawEllipse(Brushes.Transparent, pen_circle, mic_center, (pointA.X - pointD.X) / 2, (pointA.X - pointD.X) / 2);
            }

            DrawingVisual graphCoordVisual = new DrawingVisual();
            using (DrawingContext dc = graphCoordVisual.RenderOpen())
            {
                String originCord = String.Format("({0}, {1})", Math.Round(userAx, 1), Math.Round(userAy, 1)); ;
                FormattedText originCordStringText = new FormattedText(originCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(originCordStringText, new System.Windows.Point(pointA.X - 40, pointA.Y));

                String minusxCord = String.Format("({0}, {1})", Math.Round(userBx, 1), Math.Round(userBy, 1)); ;
                FormattedText minusxCordStringText = new FormattedText(minusxCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(minusxCordStringText, new System.Windows.Point(pointB.X + 10, pointB.Y));

                String xCord = String.Format("({0}, {1})", Math.Round(userCx, 1), Math.Round(userCy, 1)); ;
                FormattedText xCordStringText = new FormattedText(xCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(xCordStringText, new System.Windows.Point(pointC.X - 50, pointC.Y));

                String minusxyCord = String.Format("({0}, {1})", Math.Round(userDx, 1), Math.Round(userDy, 1)); ;
                FormattedText minusxyCordStringText = new FormattedText(minusxyCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(minusxyCordStringText, new System.Windows.Point(pointD.X, pointD.Y));

                String xyCord = String.Format("({0}, {1})", Math.Round(userEx, 1), Math.Round(userEy, 1)); ;
                FormattedText xyCordStringText = new FormattedText(xyCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(xyCordStringText, new System.Windows.Point(pointE.X - 50, pointE.Y + 10));

                String xxyCord = String.Format("({0}, {1})", Math.Round(userFx, 1), Math.Round(userFy, 1)); ;
                FormattedText xxyCordStringText = new FormattedText(xxyCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(xxyCordStringText, new System.Windows.Point(pointF.X + 10, pointF.Y + 10));
            }

            /*
             * RANGE Visual
             */
            const double tempRange = 0.3;
            // Fixed 0.3-unit wedge, as for the rectangle and square.
            DrawingVisual rangeVisual = GetRangeVisual(tempRange);

            //GC OLD VISUAL
            if (m_visualCollection.Contains(m_presetVisualCircle))
            {
                m_visualCollection.Remove(m_presetVisualCircle);
            }
            m_visualCollection.Clear();
            DrawGraphAxes();
            DrawMicLabels();

            //GC NEW VISUAL
            m_visualCollection.Add(rangeVisual);
            m_visualCollection.Add(shapeVisual);
            m_visualCollection.Add(graphCoordVisual);

            //Set current visual to the newly create visual
            m_presetVisualCircle = shapeVisual;
        }

        /**********************************************
           *  PRESET CUSTOM
         *********************************************/
        public void InitPresetCustom(String xLabel, String yLabel, UInt32 numMics)
        {
            // Stores the axis selectors and mic count and resets the window to -1..1. Unlike the
            // other presets, the points come from the caller through DrawCustomGraph.
            m_plotType = PLOT_TYPE.CUSTOM;

            m_xLabel = xLabel;
            m_yLabel = yLabel;
            m_numMics = numMics;

            m_xMin = -1;
            m_xMax = 1;
            m_yMin = -1;
            m_yMax = 1;
        }

        /// <summary>
        /// Replaces m_PointList with the caller's graph-unit points and redraws; AddRange throws on
        /// a null list. The points persist only while m_plotType is CUSTOM, since every other
        /// preset draw clears m_PointList and refills it.
        /// </summary>
        public void DrawCustomGraph(List<Point> pointList)
        {
            m_PointList.Clear();
            m_PointList.AddRange(pointList);
            UpdateWholeLayout();
        }

        /// <summary>
        /// Rebuilds from an empty collection as grid, then edge-to-edge axes, then mic circles
        /// inserted below both. There is no wedge, outline or coordinate text for this preset.
        /// </summary>
        public void DrawPresetCustom()
        {
            m_visualCollection.Clear();

            DrawGridLines();
            DrawGraphAxes(true, m_xLabel, m_yLabel);

            // for mic placement labels
            _labelPtCollection.Clear();
            // This must run after _labelPtCollection is cleared and before DrawMicLabels, because
            // it is the only step that turns m_PointList into pixel positions here.
            GetMicPositions();
            foreach (Tuple<double, double, double> point in _labelCordsCollection)
            {
                _labelPtCollection.Add(new Point(point.Item1, point.Item2));
            }
            DrawMicLabels();
        }

        //draw relative to center
        private double GetXPoint(double x)
        {
            // A linear map where m_xMin goes to pixel 0 and m_xMax to ActualWidth. With -1..1 and
            // width 400, x = 0.5 gives (1.5·400)/2 = 300. When m_xMin equals m_xMax, double
            // division yields infinity or NaN rather than throwing.
            return ((x - m_xMin) * ActualWidth) / (m_xMax - m_xMin);
        }

        private double GetYPoint(double y)
        {
            // Inverted because screen y grows downward: m_yMax maps to 0 and m_yMin to
            // ActualHeight. With -1..1 and height 400, y = 0.5 gives (0.5·400)/2 = 100.
            return ((m_yMax - y) * ActualHeight) / (m_yMax - m_yMin);
        }

        //Map GraphControl Points to screen positions
        private void GetMicPositions()
        {
            // Cleared first so positions from an earlier draw or canvas size never mix with the
            // current ones.
            _labelCordsCollection.Clear();

            double screenBoundX;
            double screenBoundY;
            foreach (Point point in m_PointList)
            {
                screenBoundX = GetXPoint(point.X);
                screenBoundY = GetYPoint(point.Y);
                // The third tuple item is always 0 here, and DrawPresetCustom reads only the first
                // two.
                _labelCordsCollection.Add(new Tuple<double, double, double>(screenBoundX, screenBoundY, 0));
            }
        }

        /**********************************************
           *  PRESET LSHAPE
         *********************************************/
        public void InitPresetLShape()
        {
            // Selects the L-shape; its sizes come from DrawMultiPreset.
            m_plotType = PLOT_TYPE.LSHAPE;
        }

        /// <summary>
        /// Three mics forming an L with its corner at the origin: A up the y axis at
        /// m_multiDistance1, B at the origin and C along x at m_multiDistance2. Both drawn arms are
        /// fixed at 0.5 graph units.
        /// </summary>
        public void DrawPresetLShape()
        {
            // Create a DrawingVisual with the shape
            DrawingVisual drawingVisual = new DrawingVisual();

            //clear data
            _labelPtCollection.Clear();
            m_PointList.Clear();

            // USER BASED COORDS 
            double userAx = 0;
            double userAy = m_multiDistance1;

            double userBx = 0; 
            double userBy = 0;

            double userCx = m_multiDistance2;
            double userCy = 0;

            // Positions after altering for preset
            System.Windows.Point pointA = new System.Windows.Point(GetXPoint(0), GetYPoint(0.5));
            System.Windows.Point pointB = new System.Windows.Point(GetXPoint(0), GetYPoint(0));
            System.Windows.Point pointC = new System.Windows.Point(GetXPoint(0.5), GetYPoint(0));

            //Save Points
            m_PointList.Add(new Point(userAx, userAy));
            m_PointList.Add(new Point(userBx, userBy));
            m_PointList.Add(new Point(userCx, userCy));

            // Retrieve the DrawingContext in order to create new drawing content
            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                Pen pen = new Pen(Brushes.Black, 1);

                // Only two lines are drawn, B to C and A to B, so the shape stays open.
                dc.DrawLine(pen, pointB, pointC);
                dc.DrawLine(pen, pointA, pointB);

                _labelPtCollection.Add(pointA);
                _labelPtCollection.Add(pointB);
                _labelPtCollection.Add(pointC);
            }

            DrawingVisual graphCoordVisual = new DrawingVisual();
            using (DrawingContext dc = graphCoordVisual.RenderOpen())
            {
                // Only C and A get coordinate text; B at the origin is covered by the axes'
                // "(0,0)" label.
                String xThreeCord = String.Format("({0}, {1})", Math.Round(userCx, 1), Math.Round(0.0, 1)); ;
                FormattedText xThreeCoordStringText = new FormattedText(xThreeCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(xThreeCoordStringText, new System.Windows.Point(pointC.X - 30, pointC.Y + 10));

                String yThreeCord = String.Format("({0}, {1})", Math.Round(0.0, 1), Math.Round(m_multiDistance1, 1)); ;
                FormattedText yThreeStringText = new FormattedText(yThreeCord, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 12, Brushes.Black);
                dc.DrawText(yThreeStringText, new System.Windows.Point(pointA.X, pointA.Y));

                //Dimension Showing
                String dDim = String.Format("d1");
                FormattedText dmText = new FormattedText(dDim, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), 12, Brushes.DarkGray);
                // "d1" sits left of the vertical arm and "d2" below the horizontal arm, matching
                // m_multiDistance1 on y and m_multiDistance2 on x.
                dc.DrawText(dmText, new System.Windows.Point(GetXPoint(-0.2), GetYPoint(0.3)));

                String ddDim = String.Format("d2");
                FormattedText ddmText = new FormattedText(ddDim, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily("Verdana"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), 12, Brushes.DarkGray);
                dc.DrawText(ddmText, new System.Windows.Point(GetXPoint(0.3), GetYPoint(-0.1)));
            }

            /*
             * RANGE Visual
             */
            const double tempRange = 0.3;
            // Fixed 0.3-unit wedge, as in the other four-point presets.
            DrawingVisual rangeVisual = GetRangeVisual(tempRange);

            //GC OLD VISUAL
            if (m_visualCollection.Contains(m_presetVisualLShape))
            {
                m_visualCollection.Remove(m_presetVisualLShape);
            }
            m_visualCollection.Clear();
            DrawGraphAxes();
            DrawMicLabels();

            //GC NEW VISUAL
            m_visualCollection.Add(rangeVisual);
            m_visualCollection.Add(drawingVisual);
            m_visualCollection.Add(graphCoordVisual);

            //Set current visual to the newly create visual
            m_presetVisualLShape = drawingVisual;
        }

        //
        // Visual Callback: https://msdn.microsoft.com/en-us/library/bb613540.aspx
        //
        // Gets the visual child at the specified index
        // /!\ The class overides this item because VisualChildrenCount and GetVisualChild are necessary
        protected override Visual GetVisualChild(System.Int32 index)
        {
            // WPF asks for children by index from 0 to VisualChildrenCount - 1 and draws them in
            // that order. Because these overrides replace the Canvas versions, only the
            // DrawingVisuals in m_visualCollection are reported as visual children.
            return this.m_visualCollection[index];
        }

        // Returns the order of visuals to display
        protected override System.Int32 VisualChildrenCount
        {
            get
            {
                // The count tracks the collection live, so every Add, Insert, Remove or Clear in
                // the draw methods changes what gets rendered.
                return m_visualCollection.Count;
            }
        }

        /// <summary>
        /// Redraws first and then notifies, so subscribers see the layout for the new size.
        /// </summary>
        private void GraphCtrlElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateWholeLayout();

            if (m_sizeChangedHandlers != null)
            {
                // Handlers take no arguments; they only learn that a resize happened.
                m_sizeChangedHandlers();
            }
        }

        //This call is made when the canvas is resized to update points
        public void UpdateWholeLayout()
        {
            //Draw points only if necessary
            if (ActualWidth > 0 && ActualHeight > 0)
            {
                // The guard skips drawing while the canvas has no size, for instance before its
                // first layout. The first SizeChanged then calls back in and draws with whatever
                // settings were stored.
                this.BeginInit();

                //If is triangle preset
                if (m_plotType== PLOT_TYPE.TRIANGLE)
                {
                    // TRIANGLE is tested by its own if, and the else-if chain begins at
                    // TRIANGLE_WITH_CENTER. Each plot type matches only one branch, so one draw
                    // method runs for each known type.
                    DrawPresetTriangle();
                }

                if (m_plotType == PLOT_TYPE.TRIANGLE_WITH_CENTER)
                {
                    DrawPresetTriangleWithCenter();
                }

                //if it is rectangular preset
                else if (m_plotType == PLOT_TYPE.RECTANGLE)
                {
                    DrawPresetRectangle();
                }
                //if it is square preset
                else if (m_plotType == PLOT_TYPE.SQUARE)
                {
                    DrawPresetSquare();
                }
                //if it is lshape preset
                else if (m_plotType == PLOT_TYPE.LSHAPE)
                {
                    DrawPresetLShape();
                }
                //if it is circle preset
                else if (m_plotType == PLOT_TYPE.CIRCLE)
                {
                    DrawPresetCircle();
                }
                // if it is custom preset, just draw grid lines, labels and points
                else if (m_plotType == PLOT_TYPE.CUSTOM)
                {
                    DrawPresetCustom();
                }

                // BeginInit and EndInit bracket the rebuild, and UpdateLayout then forces a layout
                // pass right away.
                this.EndInit();
                this.UpdateLayout();
            }
        }
    }
}
