/*
 * Wraps one Visual as the only visual child of a UIElement.
 */
using System.Windows;
using System.Windows.Media;

namespace obviro.mm.avt.GenericControls.GraphView
{
    public class VisualHost : UIElement
    {
        private Visual _visual;

        protected override int VisualChildrenCount
        {
            get { return _visual == null ? 0 : 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            // The index is not checked, so any index returns the same visual.
            return _visual;
        }

        public VisualHost(Visual visual)
        {
            _visual = visual;
            AddVisualChild(_visual);
        }
    }
}
