/*
 * A shared WPF routed command named Exit, with Alt+F4 as its default input gesture.
 */
using System.Windows.Input;

namespace OBPM.OBPMView
{
    public static class CommandEx
    {
        public static readonly RoutedUICommand Exit = new RoutedUICommand("Exit", "Exit", typeof(CommandEx),
        new InputGestureCollection()
        {
            new KeyGesture(Key.F4, ModifierKeys.Alt)
        });
    }
}
