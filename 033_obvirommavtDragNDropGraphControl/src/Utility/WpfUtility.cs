using System.Windows;
using System.Windows.Media;

namespace obviro.mm.avt.DragNDropGraphControl.Utility
{
    public static class WpfUtility
    {
        /// <summary>
        /// Walks up the visual tree (the logical tree where an element has no visual parent) and
        /// returns the first ancestor of type T, or the element itself if it is a T; null when
        /// there is none.
        /// </summary>
        public static T FindVisualParentWithType<T>(DependencyObject element) where T : DependencyObject
        {
            DependencyObject current = element;
            while (current != null)
            {
                T found = current as T;
                if (found != null)
                {
                    return found;
                }
                DependencyObject parent = (current is Visual) ? VisualTreeHelper.GetParent(current) : null;
                if (parent == null)
                {
                    parent = LogicalTreeHelper.GetParent(current);
                }
                current = parent;
            }
            return null;
        }
    }
}
