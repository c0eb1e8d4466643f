// Stand-in for QC.WPF.Controls.QPanel of the outside library QC.WPF.Controls: the closable side
// panel of the styled views. Only what the project's XAML and code use: a content panel with a
// close button that raises the routed CloseEvent.

using System.Windows;
using System.Windows.Controls;

namespace QC.WPF.Controls
{
    /// <summary>
    /// Side panel with a close button; closing raises CloseEvent and leaves hiding the panel to the
    /// handler.
    /// </summary>
    public class QPanel : HeaderedContentControl
    {
        public static readonly RoutedEvent CloseEventEvent = EventManager.RegisterRoutedEvent(
            "CloseEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(QPanel));

        public event RoutedEventHandler CloseEvent
        {
            add { AddHandler(CloseEventEvent, value); }
            remove { RemoveHandler(CloseEventEvent, value); }
        }

        public QPanel()
        {
            Button closeButton = new Button();
            closeButton.Content = "X";
            closeButton.HorizontalAlignment = HorizontalAlignment.Right;
            closeButton.Click += (sender, e) => RaiseEvent(new RoutedEventArgs(CloseEventEvent, this));
            Header = closeButton;
        }
    }
}
