using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace obviro.mm.avt.GenericControls.Adorners
{
    /// <summary>
    /// Draws the sort arrow on a list view column header: pointing up for an ascending sort, down
    /// for a descending one. The caller adds it to the header's adorner layer and removes it when
    /// the sort moves to another column.
    /// </summary>
    public class SortVisualAdorner : Adorner
    {
        private static readonly Geometry AscendingGeometry = Geometry.Parse("M 0,5 L 10,5 L 5,0 Z");
        private static readonly Geometry DescendingGeometry = Geometry.Parse("M 0,0 L 10,0 L 5,5 Z");

        public ListSortDirection Direction { get; private set; }

        public SortVisualAdorner(UIElement element, ListSortDirection direction)
            : base(element)
        {
            Direction = direction;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Too narrow a header has no room for the arrow beside its text.
            if (AdornedElement.RenderSize.Width < 20)
            {
                return;
            }

            drawingContext.PushTransform(new TranslateTransform(
                AdornedElement.RenderSize.Width - 15,
                (AdornedElement.RenderSize.Height - 5) / 2));
            drawingContext.DrawGeometry(Brushes.Black, null,
                Direction == ListSortDirection.Ascending ? AscendingGeometry : DescendingGeometry);
            drawingContext.Pop();
        }
    }
}
