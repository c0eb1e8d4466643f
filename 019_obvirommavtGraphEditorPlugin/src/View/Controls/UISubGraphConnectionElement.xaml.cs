/*
 * A selectable list item for a connection between sub-graphs that exposes the two port positions,
 * its stacking order and the owning use-case element as dependency properties. A mouse press
 * focuses the item. When ParentUsecaseElement is set, the press also makes it the only selected
 * item and sets its z-index one above the maximum that the parent view model reports. The delete
 * command hands the connection view model, passed as the parameter, to its parent use-case view
 * model.
 */
using obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace obviro.mm.avt.GraphEditorPlugin.View.Controls
{
    internal partial class UISubGraphConnectionElement : ListBoxItem
    {
        #region DependencyProperties
        /// <summary>
        /// Binds two-way by default, so a raised ZIndex is written back to a bound source.
        /// </summary>
        public static readonly DependencyProperty ZIndexProperty =
                DependencyProperty.Register("ZIndex", typeof(int), typeof(UISubGraphConnectionElement),
                        new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty SourcePortAbsoluteLocationProperty =
                DependencyProperty.Register("SourcePortAbsoluteLocation", typeof(Point), typeof(UISubGraphConnectionElement));
        public static readonly DependencyProperty RemotePortAbsoluteLocationProperty =
                DependencyProperty.Register("RemotePortAbsoluteLocation", typeof(Point), typeof(UISubGraphConnectionElement));
        public static readonly DependencyProperty ParentUsecaseElementProperty =
                DependencyProperty.Register("ParentUsecaseElement", typeof(UIUsecaseElement), typeof(UISubGraphConnectionElement),
                        new FrameworkPropertyMetadata());
        #endregion

        #region Properties
        public int ZIndex
        {
            get { return (int)GetValue(ZIndexProperty); }
            set { SetValue(ZIndexProperty, value); }
        }

        public Point SourcePortAbsoluteLocation
        {
            get { return (Point)GetValue(SourcePortAbsoluteLocationProperty); }
            set { SetValue(SourcePortAbsoluteLocationProperty, value); }
        }

        public Point RemotePortAbsoluteLocation
        {
            get { return (Point)GetValue(RemotePortAbsoluteLocationProperty); }
            set { SetValue(RemotePortAbsoluteLocationProperty, value); }
        }

        public UIUsecaseElement ParentUsecaseElement
        {
            get { return (UIUsecaseElement)GetValue(ParentUsecaseElementProperty); }
            set { SetValue(ParentUsecaseElementProperty, value); }
        }
        #endregion

        public UISubGraphConnectionElement()
        {
            InitializeComponent();
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
            // Without a parent element, the press is left unhandled, and neither selection nor
            // z-order changes.
            if (ParentUsecaseElement != null)
            {
                ParentUsecaseElement.DeselectAll();
                IsSelected = true;

                //Need to calculate maxZIndex here
                int maxZIndex = 0;
                SubGraphConnectionViewModel vm = DataContext as SubGraphConnectionViewModel;
                if (vm != null)
                {
                    maxZIndex = vm.ParentUsecaseViewModel.FindMaxZIndex();
                }
                // If the DataContext is not a SubGraphConnectionViewModel, the maximum stays 0 and
                // ZIndex becomes 1; otherwise a reported maximum of 4 gives 5.
                ZIndex = maxZIndex + 1;

                // Marking the event handled stops the press from reaching ancestor handlers that
                // ignore handled events.
                e.Handled = true;
            }
        }

        #region Command Handlers
        private void DeleteConnection_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The command parameter must be the connection's view model; a parameter of another
            // type makes the cast throw.
            SubGraphConnectionViewModel vm = (SubGraphConnectionViewModel)e.Parameter;
            vm.ParentUsecaseViewModel.DeleteConnection(vm);
        }
        #endregion
    }
}
