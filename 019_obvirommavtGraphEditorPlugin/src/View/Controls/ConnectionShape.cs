/*
 * Draws a polyline through Points and, when EndLength is not zero, a filled triangular arrowhead
 * at its last point. WPF asks DefiningGeometry for the shape's geometry. It builds the open line
 * with GenerateGeometry, then GenerateEndGeometry appends the head to the same GeometryGroup, so
 * Stroke outlines both while only the closed head can take the Fill. All three properties are
 * registered with AffectsRender, so assigning any of them redraws the shape.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace obviro.mm.avt.GraphEditorPlugin.View.Controls
{
    /// <summary>
    /// ConnectionShape represents a connection path
    /// </summary>
    public class ConnectionShape 
            : Shape
    {
        public static readonly DependencyProperty EndLengthProperty =
                DependencyProperty.Register("EndLength", typeof(double), typeof(ConnectionShape),
                        new FrameworkPropertyMetadata((double)10, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty EndWidthProperty =
                DependencyProperty.Register("EndWidth", typeof(double), typeof(ConnectionShape),
                        new FrameworkPropertyMetadata((double)5, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty PointsProperty =
                DependencyProperty.Register("Points", typeof(PointCollection), typeof(ConnectionShape),
                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public double EndLength
        {
            get { return (double)GetValue(EndLengthProperty); }
            set { SetValue(EndLengthProperty, value); }
        }

        public double EndWidth
        {
            get { return (double)GetValue(EndWidthProperty); }
            set { SetValue(EndWidthProperty, value); }
        }

        public PointCollection Points
        {
            get { return (PointCollection)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // With no points or a single point there is no segment to draw and no direction
                // for a head, so an empty group is returned.
                if (Points == null ||
                    Points.Count < 2)
                    return new GeometryGroup();
                
                Geometry g = GenerateGeometry();
                GeometryGroup geometryGroup = new GeometryGroup();
                geometryGroup.Children.Add(g);
                // An EndLength of zero suppresses the arrowhead; a negative value would place the
                // head's base beyond the end point instead of behind it.
                if (EndLength != 0)
                    GenerateEndGeometry(geometryGroup);

                return geometryGroup;
            }
        }

        /// <summary>
        /// The head's tip is the last point, and its base is centred EndLength back along the final
        /// segment and is EndWidth wide. Example: last points (0,0) and (10,0) with EndLength 10
        /// and EndWidth 5 give direction (1,0), orthogonal (0,1) and the triangle (10,0), (0,-2.5),
        /// (0,2.5).
        /// </summary>
        private void GenerateEndGeometry(GeometryGroup geometryGroup)
        {
            Point endPoint = Points[Points.Count - 1];
            Vector direction = endPoint - Points[Points.Count - 2];
            direction.Normalize();
            // Rotating the unit direction by 90 degrees gives the axis along which the base is
            // spread.
            Vector orthogonal = new Vector(-direction.Y, direction.X);

            Point[] ps = new Point[3];
            ps[0] = endPoint;
            ps[1] = endPoint - direction * EndLength - orthogonal * EndWidth / 2;
            ps[2] = endPoint - direction * EndLength + orthogonal * EndWidth / 2;

            PathFigure pg = new PathFigure();
            pg.IsClosed = true;
            pg.IsFilled = true;
            pg.StartPoint = ps[0];
            pg.Segments.Add(new LineSegment(ps[1], true ));
            pg.Segments.Add(new LineSegment(ps[2], true ));
            PathGeometry pGeo = new PathGeometry();
            pGeo.Figures.Add(pg);
            geometryGroup.Children.Add(pGeo);
        }

        /// <summary>
        /// Starts one open, unfilled figure at Points[0] and adds one straight segment per
        /// following point, so n points yield n-1 segments. DefiningGeometry only calls it with at
        /// least two points.
        /// </summary>
        protected Geometry GenerateGeometry()
        {
            // create a PathGeometry to use to specify a ConnectionShape
            PathGeometry geometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            pathFigure.IsClosed = false;
            pathFigure.IsFilled = false;

            pathFigure.StartPoint = Points[0];
            for (int i = 1; i < Points.Count; i++)
            {
                pathFigure.Segments.Add(new LineSegment(Points[i], true));
            }
            geometry.Figures.Add(pathFigure);
            
            return geometry;
        }
    }
}
