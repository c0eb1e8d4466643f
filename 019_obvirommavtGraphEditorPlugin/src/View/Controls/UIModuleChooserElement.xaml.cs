/*
 * Starts a drag-and-drop copy of a module entry from the module list. The press position is
 * remembered on left-button down. Once the mouse moves more than DragThreshold with the button
 * held, the ListBoxItem under the pointer is found by walking up the visual tree, and its
 * IModuleInfo item is sent under the "moduleInfo" data format.
 */
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace obviro.mm.avt.GraphEditorPlugin.View.Controls
{
    /// <summary>
    /// Interaction logic for UIModuleChooserElement.xaml
    /// </summary>
    public partial class UIModuleChooserElement : UserControl
    {
        private static readonly double DragThreshold = 1.0f;
        private Point lastMousePoint;

        public UIModuleChooserElement()
        {
            InitializeComponent();
        }

        private void moduleList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            lastMousePoint = e.GetPosition(this);
        }

        private void moduleList_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(this);

            Vector diff = p - lastMousePoint;
            double d = Math.Abs(diff.Length);

            // A drag needs both the held button and a move of more than one unit from the last
            // press; for example, a move of (0.6,0.8) has length 1.0 and does not start one.
            if (e.LeftButton == MouseButtonState.Pressed &&
                d > DragThreshold)
            {
                ListBox moduleListbox = sender as ListBox; ;
                ListBoxItem item = FindParent<ListBoxItem>((DependencyObject)e.OriginalSource);
                
                if(item != null)
                {
                    IModuleInfo moduleInfo = (IModuleInfo)moduleListbox.ItemContainerGenerator.ItemFromContainer(item);
                    DataObject o = new DataObject("moduleInfo", moduleInfo);
                    // DoDragDrop does not return until the drop operation ends.
                    DragDrop.DoDragDrop(item, o, DragDropEffects.Copy);
                }
                
            }
        }
        
        /// <summary>
        /// The search begins with the parent, so the child itself is never returned; the result is
        /// null when the root is reached without a match.
        /// </summary>
        public static T FindParent<T>(DependencyObject child)
            where T : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null)
            {
                return null;
            }

            T parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }

            return FindParent<T>(parentObject);
        }
    }
}
