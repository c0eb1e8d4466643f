/*
 * Draws a graph connection as a WPF shape: a polyline from (X1,Y1) to (X2,Y2) that ends in a
 * two-stroke arrowhead. Eleven double dependency properties, all registered to affect measure and
 * render, hold the endpoints, the arrow size and the routing options, so changing any of them
 * makes WPF read DefiningGeometry again. That getter may first overwrite the endpoints from Length
 * or Breadth. It then hands a geometry context to InternalDrawConnectionGeometry, which picks one
 * route shape by checking XStepLength, YStepLength and YWidth in that order and otherwise draws a
 * straight line.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace obviro.mm.avt.DragNDropGraphControl.Controls
{
    /// <summary>
    /// This class is used internally to represent a connection between two nodes
    /// </summary>
    public class Connection : Shape
    {
        /// <summary>
        /// Start point x. Together with Y1Property it gives the point the path begins at, unless
        /// Length or Breadth is positive, in which case DefiningGeometry overwrites all four
        /// endpoint values.
        /// </summary>
        public static readonly DependencyProperty X1Property;

        public static readonly DependencyProperty Y1Property;

        /// <summary>
        /// End point x. Every route places its arrowhead at (X2, Y2).
        /// </summary>
        public static readonly DependencyProperty X2Property;

        public static readonly DependencyProperty Y2Property;

        /// <summary>
        /// Distance the arrow barbs reach back from the end point along the last segment.
        /// </summary>
        public static readonly DependencyProperty ArrowWidthProperty;

        /// <summary>
        /// Sideways offset of each barb from the last segment; one barb is placed on each side.
        /// </summary>
        public static readonly DependencyProperty ArrowHeightProperty;

        /// <summary>
        /// When positive, forces a horizontal connection from (0,0) to (Length,0).
        /// </summary>
        public static readonly DependencyProperty LengthProperty;

        /// <summary>
        /// When positive, forces a vertical connection from (0,Breadth) to (0,0).
        /// </summary>
        public static readonly DependencyProperty BreadthProperty;

        /// <summary>
        /// A nonzero value offsets both endpoints vertically by YWidth and joins the offset points;
        /// it is used only when both step lengths are zero.
        /// </summary>
        public static readonly DependencyProperty YWidthProperty;

        /// <summary>
        /// A nonzero value routes the path horizontally by this amount from X1 first; it takes
        /// precedence over every other routing option.
        /// </summary>
        public static readonly DependencyProperty XStepLengthProperty;

        /// <summary>
        /// A nonzero value routes the path vertically by this amount from Y1 first; it is checked
        /// only when XStepLength is zero.
        /// </summary>
        public static readonly DependencyProperty YStepLengthProperty;

        static Connection()
        {
            // Every property defaults to 0 and carries AffectsMeasure and AffectsRender, so a new
            // value invalidates layout and rendering and the path is rebuilt from
            // DefiningGeometry.
            X1Property = System.Windows.DependencyProperty.Register("X1", typeof(double), typeof(Connection), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                            | FrameworkPropertyMetadataOptions.AffectsRender));
            Y1Property = System.Windows.DependencyProperty.Register("Y1", typeof(double), typeof(Connection), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                            | FrameworkPropertyMetadataOptions.AffectsRender));
            X2Property = System.Windows.DependencyProperty.Register("X2", typeof(double), typeof(Connection), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                            | FrameworkPropertyMetadataOptions.AffectsRender));
            Y2Property = System.Windows.DependencyProperty.Register("Y2", typeof(double), typeof(Connection), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                           | FrameworkPropertyMetadataOptions.AffectsRender));
            ArrowWidthProperty = System.Windows.DependencyProperty.Register("ArrowWidth", typeof(double), typeof(Connection), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                            | FrameworkPropertyMetadataOptions.AffectsRender));
            ArrowHeightProperty = System.Windows.DependencyProperty.Register("ArrowHeight", typeof(double), typeof(Connection), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                           | FrameworkPropertyMetadataOptions.AffectsRender));
            LengthProperty = System.Windows.DependencyProperty.Register("Length", typeof(double), typeof(Connection), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                           | FrameworkPropertyMetadataOptions.AffectsRender));
            BreadthProperty = System.Windows.DependencyProperty.Register("Breadth", typeof(double), typeof(Connection), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                           | FrameworkPropertyMetadataOptions.AffectsRender));
            YWidthProperty = System.Windows.DependencyProperty.Register("YWidth", typeof(double), typeof(Connection), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                           | FrameworkPropertyMetadataOptions.AffectsRender));
            XStepLengthProperty = System.Windows.DependencyProperty.Register("XStepLength", typeof(double), typeof(Connection), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                           | FrameworkPropertyMetadataOptions.AffectsRender));
            YStepLengthProperty = System.Windows.DependencyProperty.Register("YStepLength", typeof(double), typeof(Connection), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsMeasure
                           | FrameworkPropertyMetadataOptions.AffectsRender));
            // Makes styles keyed on the Connection type apply to instances, rather than a style
            // keyed on Shape.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Connection), new FrameworkPropertyMetadata(typeof(Connection)));
        }

        /// <summary>
        /// Gets or sets the X1 property.
        /// </summary>
        /// <value>The X1 property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double X1
        {
            get
            {
                // The cast holds because the property is registered with type double; the
                // LengthConverter attribute lets XAML give the value as a string with a unit,
                // which is converted to device-independent pixels.
                return (double)GetValue(X1Property);
            }
            set
            {
                SetValue(X1Property, value);
            }
        }

        /// <summary>
        /// Gets or sets the Y1 property.
        /// </summary>
        /// <value>The Y1 property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double Y1
        {
            get
            {
                return (double)GetValue(Y1Property);
            }
            set
            {
                SetValue(Y1Property, value);
            }
        }

        /// <summary>
        /// Gets or sets the X2 property.
        /// </summary>
        /// <value>The X2 property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double X2
        {
            get
            {
                return (double)GetValue(X2Property);
            }
            set
            {
                SetValue(X2Property, value);
            }
        }

        /// <summary>
        /// Gets or sets the Y2 property.
        /// </summary>
        /// <value>The Y2 property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double Y2
        {
            get
            {
                return (double)GetValue(Y2Property);
            }
            set
            {
                SetValue(Y2Property, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the XStepLength property.
        /// </summary>
        /// <value>The XStepLength property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double XStepLength
        {
            get
            {
                return (double)GetValue(XStepLengthProperty);
            }
            set
            {
                SetValue(XStepLengthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the YStepLength property.
        /// </summary>
        /// <value>The YStepLength property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double YStepLength
        {
            get
            {
                return (double)GetValue(YStepLengthProperty);
            }
            set
            {
                SetValue(YStepLengthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the ArrowWidth property.
        /// </summary>
        /// <value>The ArrowWidth property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double ArrowWidth
        {
            get
            {
                return (double)GetValue(ArrowWidthProperty);
            }
            set
            {
                SetValue(ArrowWidthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the ArrowHeight property.
        /// </summary>
        /// <value>The ArrowHeight property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double ArrowHeight
        {
            get
            {
                return (double)GetValue(ArrowHeightProperty);
            }
            set
            {
                SetValue(ArrowHeightProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Length property.
        /// </summary>
        /// <value>The Length property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double Length
        {
            get
            {
                return (double)GetValue(LengthProperty);
            }
            set
            {
                SetValue(LengthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Breadth property.
        /// </summary>
        /// <value>The Breadth property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double Breadth
        {
            get
            {
                return (double)GetValue(BreadthProperty);
            }
            set
            {
                SetValue(BreadthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the YWidth property.
        /// </summary>
        /// <value>The YWidth property.</value>
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double YWidth
        {
            get
            {
                return (double)GetValue(YWidthProperty);
            }
            set
            {
                SetValue(YWidthProperty, value);
            }
        }

        /// <summary>
        /// Sets 5-unit barbs as local values, replacing the registered default of 0, which would
        /// collapse both barbs onto the end point.
        /// </summary>
        public Connection()
        {
            ArrowHeight = 5;
            ArrowWidth = 5;
        }

        /// <summary>
        /// Shape reads this for measuring and drawing, and a new geometry is built on every read.
        /// </summary>
        protected override System.Windows.Media.Geometry DefiningGeometry
        {
            get
            {
                StreamGeometry geometry = new StreamGeometry();
                // Each figure is begun as filled although it is left open, so EvenOdd decides
                // which regions a Fill brush would paint.
                geometry.FillRule = FillRule.EvenOdd;
                using (StreamGeometryContext context = geometry.Open())
                {
                    // Writes the endpoint properties from inside the getter, so X1, Y1, X2 and Y2
                    // set elsewhere are replaced while Length is positive. For example, Length 80
                    // gives a line from (0,0) to (80,0) with its arrow at (80,0).
                    if (Length > 0)
                    {
                        X1 = 0.0;
                        Y1 = 0.0;
                        X2 = Length;
                        Y2 = 0.0;
                    }
                    // Runs after the Length block, so Breadth wins when both are positive. Breadth
                    // 60 gives a line from (0,60) to (0,0), with the arrow at the origin.
                    if (Breadth > 0)
                    {
                        X1 = 0.0;
                        Y1 = Breadth;
                        X2 = 0.0;
                        Y2 = 0.0;
                    }
                    // Must run inside the using block, because disposing the context closes it and
                    // commits the figure into the geometry.
                    InternalDrawConnectionGeometry(context);
                }

                // Freeze the geometry (make it unmodifiable)
                // for additional performance benefits.
                geometry.Freeze();

                return geometry;
            }
        }

        /// <summary>
        /// Writes one open figure. Each branch takes angle as the direction from the end point back
        /// along the final segment and rotates the offset (ArrowWidth, ±ArrowHeight) by it to get
        /// the two barb points. It then strokes end, barb1, end, barb2, so the pen returns to the
        /// tip between the barbs.
        /// </summary>
        private void InternalDrawConnectionGeometry(StreamGeometryContext context)
        {
            if (XStepLength != 0)
            {
                // When the step does not land exactly on X2, the route needs three segments:
                // across to X1+XStepLength, vertically to Y2, then across to X2.
                if(X1+XStepLength != X2)
                {
                    Point startPoint1 = new Point(X1, Y1);
                    Point edgePoint1 = new Point(X1 + XStepLength, Y1);
                    Point edgePoint2 = new Point(X1 + XStepLength, Y2);                    
                    Point endPoint = new Point(X2, Y2);
                    
                    // The last segment is horizontal, so the y difference is zero and angle is 0
                    // or π. Example: X1=0, Y1=0, XStepLength=20, X2=40, Y2=30 gives the path
                    // (0,0),(20,0),(20,30),(40,30); angle = atan2(0,-20) = π, and with the 5/5
                    // arrow size the barbs land at (35,25) and (35,35).
                    double angle = System.Math.Atan2(Y2 - Y2, X1 + XStepLength - X2);
                    double sinLineAngle = System.Math.Sin(angle);
                    double cosLineAngle = System.Math.Cos(angle);
                    
                    Point arrowPoint1 = new Point((X2 + ((ArrowWidth * cosLineAngle) - (ArrowHeight * sinLineAngle))), (Y2 + ((ArrowWidth * sinLineAngle) + (ArrowHeight * cosLineAngle))));
                    Point arrowPoint2 = new Point(X2 + ((ArrowWidth * cosLineAngle) + (ArrowHeight * sinLineAngle)), Y2 - ((ArrowHeight * cosLineAngle) - (ArrowWidth * sinLineAngle)));

                    // isFilled is true and isClosed is false, and each LineTo is stroked with a
                    // smooth join.
                    context.BeginFigure(startPoint1, true, false);
                    context.LineTo(edgePoint1, true, true);
                    context.LineTo(edgePoint2, true, true);
                    context.LineTo(endPoint, true, true);
                    context.LineTo(arrowPoint1, true, true);
                    context.LineTo(endPoint, true, true);
                    context.LineTo(arrowPoint2, true, true);                       
                }
                else
                {
                    // The step ends exactly on X2, so the middle point is dropped and the path
                    // goes across to (X2,Y1) and then straight to the end.
                    Point startPoint1 = new Point(X1, Y1);
                    Point edgePoint1 = new Point(X1 + XStepLength, Y1);
                    Point endPoint = new Point(X2, Y2);

                    // The final segment is vertical. With Y1=0 and Y2=30 the angle is atan2(-30,0)
                    // = -π/2, and the barbs sit at (X2+5,25) and (X2-5,25). If Y1 also equals Y2,
                    // Math.Atan2(0,0) returns 0 and the barbs open toward +x.
                    double angle = System.Math.Atan2(Y1 - Y2, X1 + XStepLength - X2);
                    double sinLineAngle = System.Math.Sin(angle);
                    double cosLineAngle = System.Math.Cos(angle);

                    Point arrowPoint1 = new Point((X2 + ((ArrowWidth * cosLineAngle) - (ArrowHeight * sinLineAngle))), (Y2 + ((ArrowWidth * sinLineAngle) + (ArrowHeight * cosLineAngle))));
                    Point arrowPoint2 = new Point(X2 + ((ArrowWidth * cosLineAngle) + (ArrowHeight * sinLineAngle)), Y2 - ((ArrowHeight * cosLineAngle) - (ArrowWidth * sinLineAngle)));

                    context.BeginFigure(startPoint1, true, false);
                    context.LineTo(edgePoint1, true, true);
                    context.LineTo(endPoint, true, true);
                    context.LineTo(arrowPoint1, true, true);
                    context.LineTo(endPoint, true, true);
                    context.LineTo(arrowPoint2, true, true);  
                }
            }
            else if (YStepLength != 0)
            {
                // Routes the path vertically to Y1+YStepLength, across to X2 at that height, then
                // vertically to Y2.
                Point startPoint1 = new Point(X1, Y1);
                Point edgePoint1 = new Point(X1, Y1 + YStepLength);
                Point edgePoint2 = new Point(X2, Y1+YStepLength);
                Point endPoint = new Point(X2, Y2);

                // X2 - X2 is zero because the final segment is vertical. Example: X1=0, Y1=0,
                // YStepLength=20, X2=40, Y2=50 gives the path (0,0),(0,20),(40,20),(40,50); angle
                // = atan2(-30,0) = -π/2, and the barbs are at (45,45) and (35,45).
                double angle = System.Math.Atan2((Y1 + YStepLength) - Y2, X2 - X2);
                double sinLineAngle = System.Math.Sin(angle);
                double cosLineAngle = System.Math.Cos(angle);

                Point arrowPoint1 = new Point((X2 + ((ArrowWidth * cosLineAngle) - (ArrowHeight * sinLineAngle))), (Y2 + ((ArrowWidth * sinLineAngle) + (ArrowHeight * cosLineAngle))));
                Point arrowPoint2 = new Point(X2 + ((ArrowWidth * cosLineAngle) + (ArrowHeight * sinLineAngle)), Y2 - ((ArrowHeight * cosLineAngle) - (ArrowWidth * sinLineAngle)));

                context.BeginFigure(startPoint1, true, false);
                context.LineTo(edgePoint1, true, true);
                context.LineTo(edgePoint2, true, true);
                context.LineTo(endPoint, true, true);
                context.LineTo(arrowPoint1, true, true);
                context.LineTo(endPoint, true, true);
                context.LineTo(arrowPoint2, true, true);
            }
            else if (YWidth != 0)
            {
                // Both endpoints are offset by the same YWidth, so the route runs vertically from
                // the start, straight (possibly slanted) between the offset points, and vertically
                // back into the end.
                double edge1X = X1;
                double edge1Y = Y1+YWidth;

                double edge2X = X2;
                double edge2Y = Y2 + YWidth;

                // edge2X - X2 is zero, so angle is π/2 for a positive YWidth and -π/2 for a
                // negative one. Example: YWidth=20 with the end at (100,0) puts the barbs at
                // (95,5) and (105,5), on the side the last segment comes from.
                double angle = System.Math.Atan2(edge2Y - Y2, edge2X - X2);
                double sinLineAngle = System.Math.Sin(angle);
                double cosLineAngle = System.Math.Cos(angle);

                Point startPoint = new Point(X1, Y1);
                Point endPoint = new Point(X2, Y2);

                Point edgePoint1 = new Point(edge1X, edge1Y);
                Point edgePoint2 = new Point(edge2X, edge2Y);

                Point arrowPoint1 = new Point((X2 + ((ArrowWidth * cosLineAngle) - (ArrowHeight * sinLineAngle))), (Y2 + ((ArrowWidth * sinLineAngle) + (ArrowHeight * cosLineAngle))));
                Point arrowPoint2 = new Point(X2 + ((ArrowWidth * cosLineAngle) + (ArrowHeight * sinLineAngle)), Y2 - ((ArrowHeight * cosLineAngle) - (ArrowWidth * sinLineAngle)));

                
                context.BeginFigure(startPoint, true, false);
                context.LineTo(edgePoint1, true, true);
                context.LineTo(edgePoint2, true, true);
                context.LineTo(endPoint, true, true);
                context.LineTo(arrowPoint1, true, true);
                context.LineTo(endPoint, true, true);
                context.LineTo(arrowPoint2, true, true);
            }
            else
            {
                // Straight line, with angle pointing from the end back toward the start. Example:
                // (0,0) to (10,0) gives atan2(0,-10) = π, with the barbs at (5,-5) and (5,5).
                double angle = System.Math.Atan2(Y1 - Y2, X1 - X2);
                double sinLineAngle = System.Math.Sin(angle);
                double cosLineAngle = System.Math.Cos(angle);

                Point startPoint = new Point(X1, Y1);
                Point endPoint = new Point(X2, Y2);

                Point arrowPoint1 = new Point((X2 + ((ArrowWidth * cosLineAngle) - (ArrowHeight * sinLineAngle))), (Y2 + ((ArrowWidth * sinLineAngle) + (ArrowHeight * cosLineAngle))));
                Point arrowPoint2 = new Point(X2 + ((ArrowWidth * cosLineAngle) + (ArrowHeight * sinLineAngle)), Y2 - ((ArrowHeight * cosLineAngle) - (ArrowWidth * sinLineAngle)));

                // The two barbs are drawn as stroked lines meeting at the tip, so the arrowhead is
                // an open V rather than a separate closed triangle.
                context.BeginFigure(startPoint, true, false);
                context.LineTo(endPoint, true, true);
                context.LineTo(arrowPoint1, true, true);
                context.LineTo(endPoint, true, true);
                context.LineTo(arrowPoint2, true, true);
            }
        }
    }
}
