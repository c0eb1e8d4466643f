/*
 * Connects one module's view to its ModuleViewModel. The bindings set up in the constructor copy
 * position, stacking order and selection from the view model, and a size change writes the
 * measured size back to it. A left press selects the module, raises it above the other modules of
 * its subgraph and captures the mouse. Moves then shift the view model's X and Y by the pointer
 * offset, measured against the enclosing UISubGraphElement, and release ends the drag. A double
 * click and the click handlers only raise request events on the view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls;

namespace obviro.mm.avt.GraphEditorPlugin.View.Controls
{
    /// <summary>
    /// Item container of ModuleItemsControl: draws one module with its ports, selects it on a
    /// click, moves it on a drag and opens its calibration view on a double click.
    /// </summary>
    public partial class UIModuleElement : ListBoxItem
    {
        /// <summary>
        /// Filled by the FindAncestor binding in the constructor. It stays null when the element is
        /// not inside a UISubGraphElement, and then a press neither selects nor starts a drag.
        /// </summary>
        public static readonly DependencyProperty ParentSubGraphElementProperty = DependencyProperty.Register(
            "ParentSubGraphElement",
            typeof(UISubGraphElement),
            typeof(UIModuleElement),
            new FrameworkPropertyMetadata());

        /// <summary>
        /// True only between a press that started a drag and the matching release; OnMouseMove
        /// moves the module only while it is set.
        /// </summary>
        private bool isMouseDown = false;
        /// <summary>
        /// Pointer position at the previous drag step, in ParentSubGraphElement coordinates, so
        /// each offset does not depend on where the module itself has already moved.
        /// </summary>
        private Point lastMousePoint;

        public UIModuleElement()
        {
            InitializeComponent();

            // These bindings read the DataContext, so the ModuleViewModel's X, Y and ZIndex place
            // this container on the canvas. IsSelected is two-way so that list box selection also
            // reaches the view model.
            SetBinding(Canvas.LeftProperty, new Binding("X"));
            SetBinding(Canvas.TopProperty, new Binding("Y"));
            SetBinding(Panel.ZIndexProperty, new Binding("ZIndex"));
            SetBinding(IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay });
            // A Binding without a path yields the source itself, here the nearest
            // UISubGraphElement ancestor.
            SetBinding(ParentSubGraphElementProperty, new Binding()
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(UISubGraphElement), 1)
            });

            SizeChanged += new SizeChangedEventHandler(UIModuleElement_SizeChanged);
        }

        internal UISubGraphElement ParentSubGraphElement
        {
            get { return (UISubGraphElement)GetValue(ParentSubGraphElementProperty); }
            set { SetValue(ParentSubGraphElementProperty, value); }
        }

        private ModuleViewModel ModuleViewModel
        {
            get { return DataContext as ModuleViewModel; }
        }

        /// <summary>
        /// Selects this module; with deselectOthers every other module and connection of the use
        /// case is deselected first.
        /// </summary>
        internal void SelectModule(bool deselectOthers)
        {
            // Deselection is skipped when either parent is missing, but the module itself is still
            // selected.
            if (deselectOthers && ParentSubGraphElement != null && ParentSubGraphElement.ParentUsecaseElement != null)
            {
                ParentSubGraphElement.ParentUsecaseElement.DeselectAll();
            }
            IsSelected = true;

            ModuleViewModel module = ModuleViewModel;
            if (module != null)
            {
                // Puts the module above every module of its subgraph: with a highest ZIndex of 4
                // it gets 5. Selecting the same module again still adds one, since its own value
                // counts toward the maximum.
                module.ZIndex = module.ParentSubGraphDataViewModel.FindMaxZIndex() + 1;
            }
        }

        /// <summary>
        /// The routing works with the module's size, which only the view knows.
        /// </summary>
        private void UIModuleElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ModuleViewModel module = ModuleViewModel;
            if (module != null)
            {
                module.Size = e.NewSize;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Focus();

            // A double click opens the calibration view and returns before any capture, so it
            // never starts a drag.
            if (e.ClickCount == 2)
            {
                ModuleViewModel module = ModuleViewModel;
                if (module != null)
                {
                    module.RaiseModuleCalViewRequestedEvent();
                }
                e.Handled = true;
                return;
            }

            if (ParentSubGraphElement != null)
            {
                // Pressing an unselected module clears every other selection, while pressing one
                // that is already selected keeps the rest of the selection.
                SelectModule(!IsSelected);
                lastMousePoint = e.GetPosition(ParentSubGraphElement);
                isMouseDown = true;
                // Capture keeps move and release events coming to this element when a fast drag
                // leaves its bounds.
                CaptureMouse();
                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            ModuleViewModel module = ModuleViewModel;
            if (isMouseDown && module != null && ParentSubGraphElement != null)
            {
                Point mousePoint = e.GetPosition(ParentSubGraphElement);
                Vector offset = mousePoint - lastMousePoint;
                if (offset.X != 0 || offset.Y != 0)
                {
                    lastMousePoint = mousePoint;
                    // Clamped at 0 so a module stays right of and below the canvas origin: X 5
                    // with an offset of -8 gives 0. lastMousePoint still follows the pointer, so
                    // the clamped distance is not caught up later.
                    module.X = System.Math.Max(0, module.X + offset.X);
                    module.Y = System.Math.Max(0, module.Y + offset.Y);
                }
                e.Handled = true;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Only a release that ends a drag of this element is handled and releases the capture.
            if (isMouseDown)
            {
                isMouseDown = false;
                ReleaseMouseCapture();
                e.Handled = true;
            }
        }

        private void CalView_Click(object sender, RoutedEventArgs e)
        {
            ModuleViewModel module = ModuleViewModel;
            if (module != null)
            {
                module.RaiseModuleCalViewRequestedEvent();
            }
        }

        private void ShowInstances_Click(object sender, RoutedEventArgs e)
        {
            ModuleViewModel module = ModuleViewModel;
            if (module != null)
            {
                module.RaiseShowModuleInstancesRequestedEvent();
            }
        }

        private void ShowDeviceUsecases_Click(object sender, RoutedEventArgs e)
        {
            ModuleViewModel module = ModuleViewModel;
            if (module != null)
            {
                module.RaiseShowDeviceUsecasesRequestedEvent();
            }
        }
    }
}
