/*
 * A WPF list item that draws one connection in the graph editor and keeps its z-order, its two end
 * points relative to the sub-graph, and its owning sub-graph element as dependency properties. A
 * press with a parent sub-graph set clears every selection in the usecase element, selects this
 * item and lifts it above the others. The delete command handler removes the connection view model
 * passed as its parameter from that model's parent sub-graph view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls;

namespace obviro.mm.avt.GraphEditorPlugin.View.Controls
{
    /// <summary>
    /// Interaction logic for UIConnectionElement.xaml
    /// </summary>
    internal partial class UIConnectionElement : ListBoxItem
    {
        /// <summary>
        /// Registered as two-way by default, so a binding without an explicit mode also writes new
        /// z-order values back to its source.
        /// </summary>
        public static readonly DependencyProperty ZIndexProperty = DependencyProperty.Register(
            "ZIndex",
            typeof(int),
            typeof(UIConnectionElement),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty SourcePortRelativeLocationProperty = DependencyProperty.Register(
            "SourcePortRelativeLocation",
            typeof(Point),
            typeof(UIConnectionElement));

        public static readonly DependencyProperty RemotePortRelativeLocationProperty = DependencyProperty.Register(
            "RemotePortRelativeLocation",
            typeof(Point),
            typeof(UIConnectionElement));

        public static readonly DependencyProperty ParentSubGraphElementProperty = DependencyProperty.Register(
            "ParentSubGraphElement",
            typeof(UISubGraphElement),
            typeof(UIConnectionElement),
            new FrameworkPropertyMetadata());


        public UIConnectionElement()
        {
            InitializeComponent();
        }

        public int ZIndex
        {
            get
            {
                return (int)GetValue(ZIndexProperty);
            }
            set
            {
                SetValue(ZIndexProperty, value);
            }
        }

        public Point SourcePortRelativeLocation
        {
            get
            {
                return (Point)GetValue(SourcePortRelativeLocationProperty);
            }
            set
            {
                SetValue(SourcePortRelativeLocationProperty, value);
            }
        }

        public Point RemotePortRelativeLocation
        {
            get
            {
                return (Point)GetValue(RemotePortRelativeLocationProperty);
            }
            set
            {
                SetValue(RemotePortRelativeLocationProperty, value);
            }
        }

        public UISubGraphElement ParentSubGraphElement
        {
            get
            {
                return (UISubGraphElement)GetValue(ParentSubGraphElementProperty);
            }
            set
            {
                SetValue(ParentSubGraphElementProperty, value);
            }
        }


        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Focus is taken on any button press, even when no parent sub-graph is set.
            Focus();

            base.OnMouseDown(e);
            if (ParentSubGraphElement != null)
            {
                // Clearing all selections first leaves this connection as the only selected item.
                ParentSubGraphElement.ParentUsecaseElement.DeselectAll();

                IsSelected = true;

                // The new z-order is one above the highest found, for example 4 gives 5. If the
                // data context is not a ModuleConnectionViewModel, the maximum stays 0 and ZIndex
                // becomes 1.
                int maxZIndex = 0;
                ModuleConnectionViewModel connVM = DataContext as ModuleConnectionViewModel;
                if (connVM != null)
                {
                    maxZIndex = connVM.ParentSubGraphDataViewModel.FindMaxZIndex();
                }
                ZIndex = maxZIndex + 1;
                // The event is marked handled only when a parent exists; otherwise it keeps
                // routing.
                e.Handled = true;
            }
        }

        private void DeleteConnection_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The command parameter must be a ModuleConnectionViewModel, or the cast throws.
            ModuleConnectionViewModel vm = (ModuleConnectionViewModel)e.Parameter;
            vm.ParentSubGraphDataViewModel.DeleteConnection(vm);
        }
    }
}
