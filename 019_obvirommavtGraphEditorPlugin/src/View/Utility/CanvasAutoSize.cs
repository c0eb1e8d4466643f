using System;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.GraphEditorPlugin.View.Utility
{
    /// <summary>
    /// A Canvas that reports the extent of its children as its desired size, so a scroll viewer
    /// or grid around it grows with the modules placed on it.
    /// </summary>
    public class CanvasAutoSize : Canvas
    {
        protected override Size MeasureOverride(Size constraint)
        {
            base.MeasureOverride(constraint);

            double width = 0;
            double height = 0;
            foreach (UIElement child in InternalChildren)
            {
                double left = GetLeft(child);
                double top = GetTop(child);
                width = Math.Max(width, (double.IsNaN(left) ? 0 : left) + child.DesiredSize.Width);
                height = Math.Max(height, (double.IsNaN(top) ? 0 : top) + child.DesiredSize.Height);
            }
            return new Size(width, height);
        }
    }
}
