/*
 * Lets a small preview pane steer the scroll position of a separate ScrollViewer held in
 * ContentScrollViewer. Dragging the active region adds the drag distance to that viewer's offsets.
 * Clicking outside the region centres the viewport on the clicked point, clamped to the content.
 * Both handlers need ContentScrollViewer set first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;


namespace QACT.QACTView.DnDTopologyViewControls.Controls
{
    /// <summary>
    /// Interaction logic for PreviewContentUserCtrl.xaml
    /// </summary>
    public partial class PreviewContentUserCtrl : UserControl
    {
        #region Custom Properties

        // Using a DependencyProperty as the backing store for ContentScrollViewer.  
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ContentScrollViewerProperty =
            DependencyProperty.Register("ContentScrollViewer", typeof(ScrollViewer), typeof(PreviewContentUserCtrl),
            new UIPropertyMetadata(null));

        public ScrollViewer ContentScrollViewer
        {
            get { return (ScrollViewer)GetValue(ContentScrollViewerProperty); }
            set { SetValue(ContentScrollViewerProperty, value); }
        }

        #endregion //Custom Properties

        public PreviewContentUserCtrl()
        {
            InitializeComponent();
            // Setting DataContext to the control itself lets the XAML bind to its own properties,
            // such as ContentScrollViewer.
            DataContext = this;
        }

        /// <summary>
        /// The thumb reports the change since the last event, so a 10-pixel downward drag scrolls
        /// the target content 10 pixels down.
        /// </summary>
        private void m_activeRegion_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double yadjust = e.VerticalChange;
            double xadjust = e.HorizontalChange;

            ContentScrollViewer.ScrollToHorizontalOffset(xadjust + ContentScrollViewer.HorizontalOffset);
            ContentScrollViewer.ScrollToVerticalOffset(yadjust + ContentScrollViewer.VerticalOffset);
        }

        private void m_activeRegion_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only clicks outside the active region move the view here; drags on the region are
            // handled by the drag handler.
            if (!m_activeRegion.IsMouseOver)
            {
                Point pos = e.GetPosition(m_activeRegion);

                FrameworkElement element = ContentScrollViewer.Content as FrameworkElement;

                double x = 0;
                double y = 0;
                // Example: a click at X 300 from the region, offset 100 and viewport width 400
                // gives x = 300 + 100 - 200 = 200. The result is then clamped to 0 and to the
                // content width minus half the viewport.
                x = pos.X + ContentScrollViewer.HorizontalOffset - ContentScrollViewer.ViewportWidth / 2;
                if (x < 0)
                {
                    x = 0;
                }
                if (x > element.ActualWidth - ContentScrollViewer.ViewportWidth / 2)
                {
                    x = element.ActualWidth - ContentScrollViewer.ViewportWidth / 2;
                }

                y = pos.Y + ContentScrollViewer.VerticalOffset - ContentScrollViewer.ViewportHeight / 2;
                if (y < 0)
                {
                    y = 0;
                }
                if (y > element.ActualHeight - ContentScrollViewer.ViewportHeight / 2)
                {
                    y = element.ActualHeight - ContentScrollViewer.ViewportHeight / 2;
                }

                ContentScrollViewer.ScrollToHorizontalOffset(x);
                ContentScrollViewer.ScrollToVerticalOffset(y);
            }
        }
    }
}
