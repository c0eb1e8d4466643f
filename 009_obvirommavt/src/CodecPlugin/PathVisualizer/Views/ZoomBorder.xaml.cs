/*
 * A Border that pans and zooms its single child through a scale-then-translate render transform
 * and reports each change through a callback. Setting Child installs the transform group and the
 * mouse handlers. ZoomIn and ZoomOut change the scale in fixed steps and adjust the translation to
 * compensate; a left-button drag moves the translation, and Reset returns to scale 1 at the
 * origin. Each of these changes calls the refresh method without a null check, so SetRefreshMethod
 * must be called before any zoom, reset or drag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Linq;

namespace obviro.mm.avt.CodecPlugin.PathVisualizer.Views
{
    public class ZoomBorder : Border
    {
        /// <summary>
        /// Zoom step added to or subtracted from the scale; it is additive, so from 1.0 two
        /// zoom-outs reach 0.2, and a zoom-out that would bring the scale to zero or below is ignored.
        /// </summary>
        private const double ZOOM_FACTOR = 0.4;

        /// <summary>
        /// Receives the translation truncated to int, the current scales, and uiChange, which this
        /// class always passes as true.
        /// </summary>
        public delegate void RefreshMethod(int origin_offset_width, int origin_offset_height, double scaleX, double scaleY, bool uiChange);

        private RefreshMethod refreshMethod;

        private UIElement child = null;
        private Point origin;
        private Point start;

        /// <summary>
        /// Both lookups assume RenderTransform is the TransformGroup built by Initialize; with any
        /// other transform, the cast or First throws.
        /// </summary>
        private TranslateTransform GetTranslateTransform(UIElement element)
        {
            return (TranslateTransform)((TransformGroup)element.RenderTransform)
              .Children.First(tr => tr is TranslateTransform);
        }

        private ScaleTransform GetScaleTransform(UIElement element)
        {
            return (ScaleTransform)((TransformGroup)element.RenderTransform)
              .Children.First(tr => tr is ScaleTransform);
        }

        public override UIElement Child
        {
            get
            {
                return base.Child;
            }
            set
            {
                // Only a new, non-null child is initialized, so setting the same child keeps its
                // transforms. Setting null clears base.Child but leaves the child field pointing
                // at the old element.
                if (value != null && value != this.Child)
                    this.Initialize(value);
                base.Child = value;
            }
        }
        public void Initialize(UIElement element)
        {
            this.child = element;
            if (child != null)
            {
                // The scale is applied before the translation, so translation values are in
                // unscaled screen units. RenderTransformOrigin (0,0) makes the scale act about the
                // child's top-left corner.
                TransformGroup group = new TransformGroup();
                ScaleTransform st = new ScaleTransform();
                group.Children.Add(st);
                TranslateTransform tt = new TranslateTransform();
                group.Children.Add(tt);
                child.RenderTransform = group;
                child.RenderTransformOrigin = new Point(0.0, 0.0);
                // The handlers are attached to the border, not the child, so a drag can start
                // anywhere inside the border.
                this.MouseLeftButtonDown += new MouseButtonEventHandler(child_MouseLeftButtonDown);
                this.MouseLeftButtonUp += new MouseButtonEventHandler(child_MouseLeftButtonUp);
                this.MouseMove += new MouseEventHandler(child_MouseMove);
            }
        }

        public void SetRefreshMethod(RefreshMethod method)
        {
            refreshMethod = method;
        }

        public void Reset()
        {
            if (child != null)
            {
                // Reset the child scale and position to 1., ie initial scale
                var st = GetScaleTransform(child);
                st.ScaleX = 1.0;
                st.ScaleY = 1.0;
                var tt = GetTranslateTransform(child);
                tt.X = 0.0;
                tt.Y = 0.0;

                refreshMethod((int) tt.X, (int) tt.Y, st.ScaleX, st.ScaleY, true);
            }
        }

        /// <summary>
        /// Without a child, this returns false and leaves the ref values unchanged. Translations
        /// are truncated toward zero, for example -40.6 becomes -40.
        /// </summary>
        public bool GetTransformParameters(ref int transformX, ref int transformY, ref double scaleX, ref double scaleY)
        {
            if (child != null)
            {
                var st = GetScaleTransform(child);

                var tt = GetTranslateTransform(child);

                transformX = (int) tt.X;
                transformY = (int) tt.Y;
                scaleX = st.ScaleX;
                scaleY = st.ScaleY;
                return true;
            }

            return false;
        }

        public void ZoomIn()
        {
            Zoom(true);
        }
        public void ZoomOut()
        {
            Zoom(false);
        }

        private void Zoom(bool zoomIn)
        {
            if (child != null)
            {
                var st = GetScaleTransform(child);
                var tt = GetTranslateTransform(child);

                var zoom = zoomIn ? ZOOM_FACTOR : -ZOOM_FACTOR;
                if (st.ScaleX + zoom <= 0 || st.ScaleY + zoom <= 0)
                    return;

                // Uses ActualWidth and ActualHeight, so a border sized by layout zooms about its
                // rendered centre.
                Point absolute = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
                // The content region has been scaled by st.ScaleX and transformed by tt.X,tt.Y
                double abs_x = absolute.X * st.ScaleX + tt.X;
                double abs_y = absolute.Y * st.ScaleY + tt.Y;

                st.ScaleX += zoom;
                st.ScaleY += zoom;

                // This keeps the content point at half the border's size drawn at the same place.
                // Example: width 200, scale 1, X 0 gives absolute.X 100 and abs_x 100; zooming in
                // to 1.4 sets X = 100 - 140 = -40, and 100 * 1.4 - 40 is still 100.
                tt.X = abs_x - absolute.X * st.ScaleX;
                tt.Y = abs_y - absolute.Y * st.ScaleY;

                refreshMethod((int)tt.X, (int)tt.Y, st.ScaleX, st.ScaleY, true);
            }
        }

        public void child_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (child != null)
            {
                var tt = GetTranslateTransform(child);
                // Saves the press position and the current translation; each later move is
                // measured from these two points.
                start = e.GetPosition(this);
                origin = new Point(tt.X, tt.Y);
                this.Cursor = Cursors.Hand;
                // Capturing the mouse keeps MouseMove events arriving outside the child, and
                // IsMouseCaptured is the flag MouseMove uses to tell that a drag is active.
                child.CaptureMouse();
            }
        }

        public void child_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (child != null)
            {
                child.ReleaseMouseCapture();
                this.Cursor = Cursors.Arrow;
            }
        }

        public void child_MouseMove(object sender, MouseEventArgs e)
        {
            if (child != null)
            {
                if ((child.IsMouseCaptured) == true)
                {
                    var tt = GetTranslateTransform(child);
                    Vector v = start - e.GetPosition(this);
                    // Example: a press at (50,50) with translation (10,0), then a move to (70,40),
                    // gives v = (-20,10) and a translation of (30,-10).
                    tt.X = origin.X - v.X;
                    tt.Y = origin.Y - v.Y;

                    var st = GetScaleTransform(child);
                    refreshMethod((int)tt.X, (int)tt.Y, st.ScaleX, st.ScaleY, true);
                }
            }
        }
    }
}
