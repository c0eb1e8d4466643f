/*
 * Draws an open path that ends in a two-stroke arrowhead, as a WPF Shape whose geometry is rebuilt
 * from double dependency properties. DefiningGeometry may first rewrite the endpoints from Length
 * or Breadth, then passes a StreamGeometryContext to InternalDrawLineArrowGeometry. That method
 * picks one path shape by testing XStepLength, YStepLength and YWidth in that order, falling back
 * to a straight segment. Each path ends with tip, first barb, tip, second barb, the barbs placed
 * by rotating (ArrowWidth, ±ArrowHeight) into the direction of the final segment.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using System.ComponentModel;
using System.Windows.Media;

namespace obviro.mm.avt.GenericControls.Shapes
{
   /*=====================================================
   * LineArrow: Class that draws a line or a polyline or a U with arrow at the end point. 
   *      There are two ways to use this class
   *      1. Set Length and Breadth: If both are non-zero Length is ignored.
   *         rectangular arrow will be drawn. If Length is non-zero, a horizontal polyline  
   *         arrow will be drawn, else if Breadth is non-zero a vertical polyline arrow will be drawn.
   *      2. Set Length, XStepLength, and YStepLength. Length in this case is the Horizontal length 
   *         of the entire arrow you want. XStepLength, is the point from axis where you want to Step.
   *         This may look like
   *         
   *                ------                              Else          Length
   *                |    \                                               _|  
   *                |     \                                              --
   *                -------\                                              |
   *                        \                                             v   
   *
   *         If both XStepLength and YStepLength are non-zero, then XStepLength is taken.
   *         -------------------------------------------------------------*/
   public sealed class LineArrow : Shape
   {
      #region dependancy properties

      /// <summary>
      /// Every geometry input here is a double defaulting to 0 and flagged AffectsMeasure and
      /// AffectsRender, so setting any of them invalidates layout and rendering and
      /// DefiningGeometry is read again.
      /// </summary>
      public static readonly DependencyProperty X1Property =
            DependencyProperty.Register("X1", typeof(double),
            typeof(LineArrow), new FrameworkPropertyMetadata((double)0,
            FrameworkPropertyMetadataOptions.AffectsMeasure |
            FrameworkPropertyMetadataOptions.AffectsRender));

      public static readonly DependencyProperty Y1Property =
         DependencyProperty.Register("Y1", typeof(double),
         typeof(LineArrow), new FrameworkPropertyMetadata((double)0,
         FrameworkPropertyMetadataOptions.AffectsMeasure |
         FrameworkPropertyMetadataOptions.AffectsRender));

      public static readonly DependencyProperty X2Property =
        DependencyProperty.Register("X2", typeof(double),
        typeof(LineArrow), new FrameworkPropertyMetadata((double)0,
        FrameworkPropertyMetadataOptions.AffectsMeasure |
        FrameworkPropertyMetadataOptions.AffectsRender));

      public static readonly DependencyProperty Y2Property =
         DependencyProperty.Register("Y2", typeof(double),
         typeof(LineArrow), new FrameworkPropertyMetadata((double)0,
         FrameworkPropertyMetadataOptions.AffectsMeasure |
         FrameworkPropertyMetadataOptions.AffectsRender));

      /// <summary>
      /// Distance from the tip back along the final segment to the base of both barbs; 0 puts the
      /// barbs level with the tip.
      /// </summary>
      public static readonly DependencyProperty ArrowWidthProperty =
        DependencyProperty.Register("ArrowWidth", typeof(double),
        typeof(LineArrow), new FrameworkPropertyMetadata((double)0,
        FrameworkPropertyMetadataOptions.AffectsMeasure |
        FrameworkPropertyMetadataOptions.AffectsRender));

      /// <summary>
      /// Sideways offset of each barb from the final segment, one barb per side; 0 lays both barbs
      /// along the shaft.
      /// </summary>
      public static readonly DependencyProperty ArrowHeightProperty =
         DependencyProperty.Register("ArrowHeight", typeof(double),
         typeof(LineArrow), new FrameworkPropertyMetadata((double)0,
         FrameworkPropertyMetadataOptions.AffectsMeasure |
         FrameworkPropertyMetadataOptions.AffectsRender));

      /// <summary>
      /// When greater than 0, DefiningGeometry replaces the endpoints with a horizontal segment
      /// from (0,0) to (Length,0).
      /// </summary>
      public static readonly DependencyProperty LengthProperty =
         DependencyProperty.Register("Length", typeof(double),
         typeof(LineArrow), new FrameworkPropertyMetadata((double)0,
         FrameworkPropertyMetadataOptions.AffectsMeasure |
         FrameworkPropertyMetadataOptions.AffectsRender));

      /// <summary>
      /// When greater than 0, DefiningGeometry replaces the endpoints with a vertical segment from
      /// (0,Breadth) to (0,0), so the tip sits at the origin.
      /// </summary>
      public static readonly DependencyProperty BreadthProperty =
        DependencyProperty.Register("Breadth", typeof(double),
        typeof(LineArrow), new FrameworkPropertyMetadata((double)0,
        FrameworkPropertyMetadataOptions.AffectsMeasure |
        FrameworkPropertyMetadataOptions.AffectsRender));

      /// <summary>
      /// Offset added to both Y1 and Y2 to form the corners of a three-sided bracket; read only
      /// when XStepLength and YStepLength are both 0.
      /// </summary>
      public static readonly DependencyProperty YWidthProperty =
         DependencyProperty.Register("YWidth", typeof(double),
         typeof(LineArrow), new FrameworkPropertyMetadata((double)0,
         FrameworkPropertyMetadataOptions.AffectsMeasure |
         FrameworkPropertyMetadataOptions.AffectsRender));

      /// <summary>
      /// Horizontal distance from X1 to the vertical leg of the stepped path; any non-zero value,
      /// negative included, selects that branch ahead of YStepLength.
      /// </summary>
      public static readonly DependencyProperty XStepLengthProperty =
        DependencyProperty.Register("XStepLength", typeof(double),
        typeof(LineArrow), new FrameworkPropertyMetadata((double)0,
        FrameworkPropertyMetadataOptions.AffectsMeasure |
        FrameworkPropertyMetadataOptions.AffectsRender));

      public static readonly DependencyProperty YStepLengthProperty =
         DependencyProperty.Register("YStepLength", typeof(double),
         typeof(LineArrow), new FrameworkPropertyMetadata((double)0,
         FrameworkPropertyMetadataOptions.AffectsMeasure |
         FrameworkPropertyMetadataOptions.AffectsRender));
      #endregion

      /// <summary>
      /// LengthConverter lets XAML give these values as length strings with a unit suffix as well
      /// as plain numbers; every geometry property below carries the same attribute.
      /// </summary>
      [TypeConverter(typeof(LengthConverter))]
      public double X1
      {
         get { return (double)GetValue(X1Property); }
         set { SetValue(X1Property, value); }
      }

      [TypeConverter(typeof(LengthConverter))]
      public double Y1
      {
         get { return (double)GetValue(Y1Property); }
         set { SetValue(Y1Property, value); }
      }

      [TypeConverter(typeof(LengthConverter))]
      public double X2
      {
         get { return (double)GetValue(X2Property); }
         set { SetValue(X2Property, value); }
      }

      [TypeConverter(typeof(LengthConverter))]
      public double Y2
      {
         get { return (double)GetValue(Y2Property); }
         set { SetValue(Y2Property, value); }
      }

      [TypeConverter(typeof(LengthConverter))]
      public double XStepLength
      {
         get { return (double)GetValue(XStepLengthProperty); }
         set { SetValue(XStepLengthProperty, value); }
      }


      [TypeConverter(typeof(LengthConverter))]
      public double YStepLength
      {
         get { return (double)GetValue(YStepLengthProperty); }
         set { SetValue(YStepLengthProperty, value); }
      }

      [TypeConverter(typeof(LengthConverter))]
      public double ArrowWidth
      {
         get { return (double)GetValue(ArrowWidthProperty); }
         set { SetValue(ArrowWidthProperty, value); }
      }

      [TypeConverter(typeof(LengthConverter))]
      public double ArrowHeight
      {
         get { return (double)GetValue(ArrowHeightProperty); }
         set { SetValue(ArrowHeightProperty, value); }
      }

      [TypeConverter(typeof(LengthConverter))]
      public double Length
      {
         get { return (double)GetValue(LengthProperty); }
         set { SetValue(LengthProperty, value); }
      }

      [TypeConverter(typeof(LengthConverter))]
      public double Breadth
      {
         get { return (double)GetValue(BreadthProperty); }
         set { SetValue(BreadthProperty, value); }
      }

      [TypeConverter(typeof(LengthConverter))]
      public double YWidth
      {
         get { return (double)GetValue(YWidthProperty); }
         set { SetValue(YWidthProperty, value); }
      }

      /// <summary>
      /// Builds a new geometry on each read; when Length or Breadth is positive it also writes X1,
      /// Y1, X2 and Y2, so those properties then hold the computed endpoints.
      /// </summary>
      protected override Geometry DefiningGeometry
      {
         get
         {
            StreamGeometry geometry = new StreamGeometry();
            geometry.FillRule = FillRule.EvenOdd;
            // Closing the context at the end of the using block completes the figure, so it has to
            // come before Freeze.
            using (StreamGeometryContext context = geometry.Open())
            {
               if (Length > 0.0)
               {
                  X1 = 0.0;
                  Y1 = 0.0;
                  X2 = Length;
                  Y2 = 0.0;
               }

               // Checked after Length, so when both are positive these vertical values overwrite
               // the horizontal ones.
               if (Breadth > 0.0)
               {
                  X1 = 0.0;
                  Y1 = Breadth;
                  X2 = 0.0;
                  Y2 = 0.0;
               }

               InternalDrawLineArrowGeometry(context);
            }
            // Freezing makes the geometry read-only, so WPF can share it without tracking changes.
            geometry.Freeze();
            return geometry;
         }
      }

      /// <summary>
      /// Only the first non-zero of XStepLength, YStepLength and YWidth decides the shape. In every
      /// branch theta is the angle from the tip back toward the previous corner, so the rotated
      /// barb vectors land behind the tip on opposite sides.
      /// </summary>
      private void InternalDrawLineArrowGeometry(StreamGeometryContext context)
      {
         if (XStepLength != 0.0)
         {
            // When the step column X1 + XStepLength differs from X2, the path runs across, then
            // vertically to Y2, then across to the tip, so the last segment is horizontal.
            if (X1 + XStepLength != X2)
            {
               Point p1;
               Point p2;
               Point p3;
               Point p4;
               p1 = new Point(X1, Y1);
               // Example: X1=0, Y1=0, X2=50, Y2=30, XStepLength=20 gives p1 (0,0), p2 (20,0), p3
               // (20,30), p4 (50,30).
               p2 = new Point(X1 + XStepLength, Y1);
               p3 = new Point(X1 + XStepLength, Y2);
               p4 = new Point(X2, Y2);

               // The y term is always 0 here, so theta is π when the step column lies left of X2
               // and 0 when it lies right; for the example, Atan2(0, 20 - 50) = π.
               double theta = Math.Atan2((Y2 - Y2), ((X1 + XStepLength) - X2));
               double sint = Math.Sin(theta);
               double cost = Math.Cos(theta);

               // Rotation of (ArrowWidth, ArrowHeight) by theta. With tip (50,30), theta π,
               // ArrowWidth 10 and ArrowHeight 5 this gives pt1 (40,25) and pt2 (40,35).
               Point pt1 = new Point(X2 + (ArrowWidth * cost - ArrowHeight * sint),
                  Y2 + (ArrowWidth * sint + ArrowHeight * cost));
               Point pt2 = new Point(X2 + (ArrowWidth * cost + ArrowHeight * sint),
                  Y2 - (ArrowHeight * cost - ArrowWidth * sint));

               // The figure starts at p1 and stays open; the tip is visited twice so both barbs
               // branch from it as separate strokes.
               context.BeginFigure(p1, true, false);
               context.LineTo(p2, true, true);
               context.LineTo(p3, true, true);
               context.LineTo(p4, true, true);
               context.LineTo(pt1, true, true);
               context.LineTo(p4, true, true);
               context.LineTo(pt2, true, true);
            }
            else
            {
               // When the step column equals X2 the path turns once: across to (X2, Y1), then
               // vertically to the tip.
               Point p1;
               Point p2;
               Point p3;
               p1 = new Point(X1, Y1);
               p2 = new Point(X1 + XStepLength, Y1);
               p3 = new Point(X2, Y2);
               // Only the y term can be non-zero, so theta is π/2 when Y1 > Y2 and -π/2 when Y1 <
               // Y2; if Y1 equals Y2, Math.Atan2(0, 0) returns 0.
               double theta = Math.Atan2((Y1 - Y2), ((X1 + XStepLength) - X2));
               double sint = Math.Sin(theta);
               double cost = Math.Cos(theta);
               Point pt1 = new Point(X2 + (ArrowWidth * cost - ArrowHeight * sint),
                  Y2 + (ArrowWidth * sint + ArrowHeight * cost));
               Point pt2 = new Point(X2 + (ArrowWidth * cost + ArrowHeight * sint),
                  Y2 - (ArrowHeight * cost - ArrowWidth * sint));

               context.BeginFigure(p1, true, false);
               context.LineTo(p2, true, true);
               context.LineTo(p3, true, true);
               context.LineTo(pt1, true, true);
               context.LineTo(p3, true, true);
               context.LineTo(pt2, true, true);
            }
         }
         else if (YStepLength != 0.0)
         {
            // Example: X1=0, Y1=0, X2=40, Y2=0, YStepLength=20 gives p2 (0,20), p3 (40,20), p4
            // (40,0), a U whose final leg is vertical.
            Point p1;
            Point p2;
            Point p3;
            Point p4;

            p1 = new Point(X1, Y1);
            p2 = new Point(X1, Y1 + YStepLength);
            p3 = new Point(X2, Y1 + YStepLength);
            p4 = new Point(X2, Y2);

            // For the U example Atan2(20, 0) = π/2, and with ArrowWidth 10 and ArrowHeight 5 the
            // barbs land at (35,10) and (45,10).
            double theta = Math.Atan2((Y1 + YStepLength - Y2), (X2 - X2)); // Negative due to double negative(inverted y)
            double sint = Math.Sin(theta);
            double cost = Math.Cos(theta);

            Point pt1 = new Point(X2 + (ArrowWidth * cost - ArrowHeight * sint),
               Y2 + (ArrowWidth * sint + ArrowHeight * cost));
            Point pt2 = new Point(X2 + (ArrowWidth * cost + ArrowHeight * sint),
               Y2 - (ArrowHeight * cost - ArrowWidth * sint));

            context.BeginFigure(p1, true, false);
            context.LineTo(p2, true, true);
            context.LineTo(p3, true, true);
            context.LineTo(p4, true, true);
            context.LineTo(pt1, true, true);
            context.LineTo(p4, true, true);
            context.LineTo(pt2, true, true);
         }
         else if (YWidth != 0.0)
         {
            // Bracket: from p1 to a corner YWidth away, across to the matching corner at X2, then
            // back to the tip (X2, Y2); these locals only hold the corner coordinates.
            double X1_mX2 = X1;
            double Y1_mY1  = Y1 + YWidth;
            double X2_mX2 = X2;
            double Y2_mY1  = Y2 + YWidth;

            // The x term is 0, so theta is π/2 for a positive YWidth and -π/2 for a negative one,
            // pointing the barbs back toward p3.
            double theta = Math.Atan2((Y2_mY1 - Y2), (X2_mX2 - X2));
            double sint  = Math.Sin(theta);
            double cost  = Math.Cos(theta);

            Point p1 = new Point(X1, Y1);
            Point p4 = new Point(X2, Y2);
            Point p2 = new Point(X1_mX2, Y1_mY1);
            Point p3 = new Point(X2_mX2, Y2_mY1);

            Point pt1 = new Point(X2 + (ArrowWidth * cost - ArrowHeight * sint),
               Y2 + (ArrowWidth * sint + ArrowHeight * cost));
            Point pt2 = new Point(X2 + (ArrowWidth * cost + ArrowHeight * sint),
               Y2 - (ArrowHeight * cost - ArrowWidth * sint));

            context.BeginFigure(p1, true, false);
            context.LineTo(p2, true, true);
            context.LineTo(p3, true, true);
            context.LineTo(p4, true, true);
            context.LineTo(pt1, true, true);
            context.LineTo(p4, true, true);
            context.LineTo(pt2, true, true);
         }
         else
         {
            // Straight segment with theta pointing from the tip back to the start. Example: (0,0)
            // to (100,0), ArrowWidth 10, ArrowHeight 5 gives theta π and barbs at about (90,-5)
            // and (90,5).
            double theta = Math.Atan2((Y1 - Y2), (X1 - X2));
            double sint = Math.Sin(theta);
            double cost = Math.Cos(theta);
            Point p1 = new Point(X1, Y1);
            Point p2 = new Point(X2, Y2);

            Point pt1 = new Point(X2 + (ArrowWidth * cost - ArrowHeight * sint),
               Y2 + (ArrowWidth * sint + ArrowHeight * cost));
            Point pt2 = new Point(X2 + (ArrowWidth * cost + ArrowHeight * sint),
               Y2 - (ArrowHeight * cost - ArrowWidth * sint));

            context.BeginFigure(p1, true, false);
            context.LineTo(p2, true, true);
            context.LineTo(pt1, true, true);
            context.LineTo(p2, true, true);
            context.LineTo(pt2, true, true);
         }
      }
   }

}
