/*
 * Lets the user navigate and zoom a graph shown in a ScrollViewer that is handed in through the
 * ContentScrollViewer dependency property. Assigning that property hooks the control's Loaded
 * event, and on load the graph element is looked up by name inside the ScrollViewer. Dragging the
 * active region moves the scroll offsets by the drag distance. Clicking outside that region
 * recenters the viewport on the click point. The zoom buttons double or halve the graph element's
 * width, and the first mouse-down only sets a starting width.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace obviro.mm.avt.GenericControls.GraphViewV3
{
    /// <summary>
    /// Interaction logic for PreviewContentUserCtrl.xaml
    /// </summary>
    public partial class PreviewContentUserCtrl : UserControl
    {

        #region Init
        /// <summary>
        /// Any change to this value, including the first assignment, hooks Loaded, so GraphControl
        /// is resolved only after the control has loaded.
        /// </summary>
        public static readonly DependencyProperty ContentScrollViewerProperty =
                        DependencyProperty.Register("ContentScrollViewer", typeof(ScrollViewer), typeof(PreviewContentUserCtrl),
                            new FrameworkPropertyMetadata(propertyChangedCallback));

        static void propertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement p = d as FrameworkElement;
            p.Loaded += OnLoaded;
        }

        public ScrollViewer ContentScrollViewer
        {
            get { return (ScrollViewer)GetValue(ContentScrollViewerProperty); }
            set { SetValue(ContentScrollViewerProperty, value); }
        }
        ///<Summary>
        ///Content to show in preview
        ///</Summary>
        public FrameworkElement GraphControl;

        #region Scrolling on initial canvas creation
        private bool _isCalledFirstTime = true; 
        #endregion 

        public PreviewContentUserCtrl()
        {
            InitializeComponent();
            // Setting the data context to the control itself lets XAML bindings read its own
            // properties, such as ContentScrollViewer.
            this.DataContext = this;
        }

        /// <summary>
        /// FindName returns null when no "GraphGrid" exists in the viewer's name scope, and the
        /// zoom handlers then repeat the lookup.
        /// </summary>
        static void OnLoaded(object sender, RoutedEventArgs e)
        {
            PreviewContentUserCtrl _previewCtrl = sender as PreviewContentUserCtrl;
            _previewCtrl.GraphControl = (FrameworkElement)_previewCtrl.ContentScrollViewer.FindName("GraphGrid");
        } 
        #endregion

        #region Methods

        /// <summary>
        /// Adding the drag deltas to the current offsets moves the viewport by the same distance as
        /// the dragged region.
        /// </summary>
        private void m_activeRegion_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double yOffset = e.VerticalChange;
            double xOffset = e.HorizontalChange;
            ContentScrollViewer.ScrollToHorizontalOffset(xOffset + ContentScrollViewer.HorizontalOffset);
            ContentScrollViewer.ScrollToVerticalOffset(yOffset + ContentScrollViewer.VerticalOffset);
        }

        /// <summary>
        /// The first call only sets the graph width and returns without scrolling; later clicks
        /// that fall outside the active region recenter the viewport.
        /// </summary>
        private void m_activeRegion_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            if (_isCalledFirstTime)
            {
                if (GraphControl == null)
                {
                    // This looks up a different element name from the one used by OnLoaded and the
                    // zoom handlers.
                    GraphControl = (FrameworkElement)ContentScrollViewer.FindName("m_graphCrtlCanvas");
                }
                GraphControl.Width = 5000;
                _isCalledFirstTime = false;
                return;
            }

            if (!(m_activeRegion.IsMouseOver))
            {
                Point m_position = e.GetPosition(m_activeRegion);

                // The clamping bounds come from the viewer's Content element, not from
                // GraphControl.
                FrameworkElement graphControl = ContentScrollViewer.Content as FrameworkElement;
                double x_newOffset = 0;
                double y_newOffset = 0;
                // For example, a click at X=300 with HorizontalOffset 100 and ViewportWidth 400
                // gives 300+100-200=200.
                x_newOffset = (m_position.X + ContentScrollViewer.HorizontalOffset) - ContentScrollViewer.ViewportWidth / 2;
                if (x_newOffset < 0)
                {
                    x_newOffset = 0;
                }
                // The upper bound is the content width minus half the viewport, so a width of 1000
                // with a viewport of 400 caps the offset at 800.
                if (x_newOffset > graphControl.ActualWidth - (ContentScrollViewer.ViewportWidth / 2))
                {
                    x_newOffset = graphControl.ActualWidth - (ContentScrollViewer.ViewportWidth / 2);
                }

                y_newOffset = (m_position.Y + ContentScrollViewer.VerticalOffset) - ContentScrollViewer.ViewportHeight / 2;
                if (y_newOffset < 0)
                {
                    y_newOffset = 0;
                }
                if (y_newOffset > graphControl.ActualHeight - (ContentScrollViewer.ViewportHeight / 2))
                {
                    y_newOffset = graphControl.ActualHeight - (ContentScrollViewer.ViewportHeight / 2);
                }

                ContentScrollViewer.ScrollToHorizontalOffset(x_newOffset);
                ContentScrollViewer.ScrollToVerticalOffset(y_newOffset);
            }
        }

        #region Zoom events
        private void ZoomInButton_Click(object sender, RoutedEventArgs e)
        {
            if (GraphControl == null)
            {
                GraphControl = (FrameworkElement)ContentScrollViewer.FindName("GraphGrid");
            }
            if (GraphControl != null)
            {
                // The width is based on ActualWidth, so 800 becomes 1600, and ActualWidth picks up
                // the new value only after the next layout pass.
                GraphControl.Width = GraphControl.ActualWidth * 2;
            }

        }

        private void ZoomOutButton_Click(object sender, RoutedEventArgs e)
        {
            if (GraphControl == null)
            {
                GraphControl = (FrameworkElement)ContentScrollViewer.FindName("GraphGrid");
            }
            if (GraphControl != null)
            {
                // A width of 800 becomes 400.
                GraphControl.Width = GraphControl.ActualWidth / 2;
            }
        }

        #endregion

        #endregion
    }
}
