/*
 * A WPF control for one module port that keeps its connection anchor point up to date and starts
 * connection drags from it. After every layout pass, and whenever its parent sub-graph changes, it
 * places the anchor on its left or right edge. That choice depends on the port type and stream
 * direction. It stores the anchor in the sub-graph's canvas coordinates and in the usecase
 * element's coordinates. Mouse handling runs in order: a left press records the point and captures
 * the mouse, movement past a threshold calls ConnectionDragStart, and later moves call
 * ConnectionDragUpdate. Release calls ConnectionDragEnd only if a drag began. The isMouseDown and
 * isDragging flags carry that state between the handlers.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using obviro.mm.avt.GraphEditorPlugin.ViewModels;
using obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls;
using obviro.mm.avt.GraphEditorPlugin.ViewModels.Utility;
using obviro.mm.avt.GraphEditor.Interfaces;

namespace obviro.mm.avt.GraphEditorPlugin.View.Controls
{
    /// <summary>
    /// Interaction logic for UIPortElement.xaml
    /// </summary>
    public partial class UIPortElement : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        public static readonly DependencyProperty RelativeLocationProperty = DependencyProperty.Register(
            "RelativeLocation",
            typeof(Point),
            typeof(UIPortElement));

        public static readonly DependencyProperty AbsoluteLocationProperty = DependencyProperty.Register(
            "AbsoluteLocation",
            typeof(Point),
            typeof(UIPortElement));

        /// <summary>
        /// Changing the parent recomputes the anchor at once through the callback, without waiting
        /// for a layout pass.
        /// </summary>
        public static readonly DependencyProperty ParentSubGraphElementProperty = DependencyProperty.Register(
            "ParentSubGraphElement",
            typeof(UISubGraphElement),
            typeof(UIPortElement),
            new FrameworkPropertyMetadata(
                new PropertyChangedCallback(ParentSubGraphElement_PropertyChanged)));

        public static readonly DependencyProperty ParentModuleElementProperty = DependencyProperty.Register(
            "ParentModuleElement",
            typeof(UIModuleElement),
            typeof(UIPortElement),
            new FrameworkPropertyMetadata());


        /// <summary>
        /// Distance from the press point that the pointer must exceed before a drag starts.
        /// </summary>
        private static readonly double DragThreshold = 5;

        private bool isMouseDown = false;
        private bool isDragging = false;
        private Point lastMousePoint;

        public UIPortElement()
        {
            InitializeComponent();
            // LayoutUpdated fires after any layout pass, so the anchor follows the port when its
            // module moves or resizes.
            LayoutUpdated += new EventHandler(PortElement_LayoutUpdated);
        }

        public Point RelativeLocation
        {
            get
            {
                return (Point)GetValue(RelativeLocationProperty);
            }
            set
            {
                SetValue(RelativeLocationProperty, value);
            }
        }

        public Point AbsoluteLocation
        {
            get
            {
                return (Point)GetValue(AbsoluteLocationProperty);
            }
            set
            {
                SetValue(AbsoluteLocationProperty, value);
            }
        }

        internal UISubGraphElement ParentSubGraphElement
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

        internal UIModuleElement ParentModuleElement
        {
            get
            {
                return (UIModuleElement)GetValue(ParentModuleElementProperty);
            }
            set
            {
                SetValue(ParentModuleElementProperty, value);
            }
        }

        private static void ParentSubGraphElement_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIPortElement portElement = (UIPortElement)d;
            portElement.UpdateRelativeLocation();
        }

        private void PortElement_LayoutUpdated(object sender, EventArgs e)
        {
            UpdateRelativeLocation();
        }

        private void UpdateRelativeLocation()
        {
            if (ParentSubGraphElement == null)
            {
                return;
            }

            // If the port is no longer inside the sub-graph, the reference is cleared. That set
            // fires the callback again, which then stops at the null check.
            if (!ParentSubGraphElement.IsAncestorOf(this))
            {
                ParentSubGraphElement = null;
                return;
            }

            // The default anchor is the vertical middle of the left edge. A 20×10 port gives (0,
            // 5).
            Point borderPoint = new Point(0, ActualHeight / 2);
            PortViewModel port = DataContext as PortViewModel;
            // An input port flowing right to left, or an output port flowing left to right,
            // anchors on the right edge instead, giving (20, 5) in the example. The data context
            // is used without a null check, so it must be a PortViewModel here.
            if ((port.Type == PortType.Input && port.StreamDirection == STREAM_DIRECTION.RIGHT_TO_LEFT) ||
                (port.Type == PortType.Output && port.StreamDirection == STREAM_DIRECTION.LEFT_TO_RIGHT))
            {
                borderPoint.X += ActualWidth;
            }

            RelativeLocation = TransformToAncestor(ParentSubGraphElement.DisplayCanvas).Transform(borderPoint);
            AbsoluteLocation = TransformToAncestor(ParentSubGraphElement.ParentUsecaseElement).Transform(borderPoint);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.ChangedButton == MouseButton.Left && ParentSubGraphElement != null)
            {
                // The press point is kept in usecase-element coordinates, the same space used for
                // later moves.
                lastMousePoint = e.GetPosition(ParentSubGraphElement.ParentUsecaseElement);
                isMouseDown = true;

                // When neither this element is in SelectedModules nor its data context in
                // SelectedConnections, the owning module is selected.
                if (!ParentSubGraphElement.SelectedModules.Contains(this) && 
                    !ParentSubGraphElement.SelectedConnections.Contains(DataContext))
                {
                    ParentModuleElement.SelectModule(true);
                }
                // Capturing the mouse keeps move and release events coming here even after the
                // pointer leaves the port.
                CaptureMouse();

                e.Handled = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (isMouseDown)
            {
                if (!isDragging)
                {
                    // Before a drag starts, lastMousePoint stays at the press point, so distance
                    // is measured from the press. Pressing at (10,10) and moving to (13,14) gives
                    // length 5, which does not start a drag. Moving to (14,14) gives about 5.66,
                    // which does.
                    Point mousePoint = e.GetPosition(ParentSubGraphElement.ParentUsecaseElement);
                    Vector vector = mousePoint - lastMousePoint;
                    double length = Math.Abs(vector.Length);
                    if (length > DragThreshold)
                    {
                        ParentSubGraphElement.ConnectionDragStart(this);
                        Mouse.OverrideCursor = Cursors.Hand;
                        isDragging = true;

                        e.Handled = true;
                    }
                }
                else
                {
                    // During a drag, lastMousePoint advances on each move, so ConnectionDragUpdate
                    // runs only when the pointer has moved since the last update.
                    Point mousePoint = e.GetPosition(ParentSubGraphElement.ParentUsecaseElement);
                    Vector vector = mousePoint - lastMousePoint;
                    if (vector.X != 0 || vector.Y != 0)
                    {
                        lastMousePoint = mousePoint;
                        ParentSubGraphElement.ConnectionDragUpdate(this);
                        e.Handled = true;
                    }
                }
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            // isMouseDown is set only by a left press with a parent, so other releases are
            // ignored.
            if (isMouseDown)
            {
                isMouseDown = false;
                if (isDragging)
                {
                    isDragging = false;
                    ParentSubGraphElement.ConnectionDragEnd(this);
                }
                // The cursor is reset and capture released even after a plain click that never
                // became a drag.
                Mouse.OverrideCursor = null;
                ReleaseMouseCapture();
                e.Handled = true;
            }
        }

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged
    }
}
