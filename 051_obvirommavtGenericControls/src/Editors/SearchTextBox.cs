using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.GenericControls.Editors
{
    /// <summary>
    /// Text box in which the user types the text that filters a view. Every change of the text
    /// raises Search, whose handlers read the text from the sender.
    /// </summary>
    public class SearchTextBox : TextBox
    {
        public static readonly RoutedEvent SearchEvent =
            EventManager.RegisterRoutedEvent("Search", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));

        public event RoutedEventHandler Search
        {
            add { AddHandler(SearchEvent, value); }
            remove { RemoveHandler(SearchEvent, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            RaiseEvent(new RoutedEventArgs(SearchEvent));
        }
    }
}
