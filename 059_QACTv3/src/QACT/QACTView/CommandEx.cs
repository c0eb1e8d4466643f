/*
 * Declares application-wide routed UI commands owned by CommandEx, which views can bind through
 * CommandBindings to their own handlers. Four carry a default key gesture; ImportAcdbDeltaFile has
 * none.
 */
using System.Windows.Input;
namespace QACT.QACTView
{
    public static class CommandEx
    {
        public static readonly RoutedUICommand SaveAsAligned = new RoutedUICommand("SaveAsAligned", "SaveAsAligned", typeof(CommandEx), new InputGestureCollection { new KeyGesture(Key.S, ModifierKeys.Alt | ModifierKeys.Control) });
        public static readonly RoutedUICommand Exit = new RoutedUICommand("Exit", "Exit", typeof(CommandEx), new InputGestureCollection { new KeyGesture(Key.F4, ModifierKeys.Alt) });
        public static readonly RoutedUICommand ExportXML = new RoutedUICommand("ExportXML", "ExportXML", typeof(CommandEx), new InputGestureCollection { new KeyGesture(Key.E, ModifierKeys.Alt | ModifierKeys.Control) });
        public static readonly RoutedUICommand ImportXML = new RoutedUICommand("ImportXML", "ImportXML", typeof(CommandEx), new InputGestureCollection {new KeyGesture(Key.I,ModifierKeys.Alt | ModifierKeys.Control) }); 
        /// <summary>
        /// With no input gesture, this command fires only from elements that reference it directly,
        /// such as a menu item.
        /// </summary>
        public static readonly RoutedUICommand ImportAcdbDeltaFile = new RoutedUICommand("ImportAcdbDeltaFile", "ImportAcdbDeltaFile", typeof(CommandEx));        
    }    
}
