/*
 * Places one subgraph inside a usecase and keeps its view model's X, Y and Size matched to where
 * its canvas sits within the parent usecase element. It also exposes the module and connection
 * selections and drives port-to-port connection dragging. A drag must run ConnectionDragStart,
 * then any number of ConnectionDragUpdate calls, then ConnectionDragEnd. The four drag fields set
 * at the start are read by the later calls and cleared at the end. At the end, a hit test over the
 * parent usecase finds the port under the mouse. A drop carrying "moduleInfo" creates a module at
 * the drop point.
 */
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace obviro.mm.avt.GraphEditorPlugin.View.Controls
{
    /// <summary>
    /// Interaction logic for UISubGraphElement.xaml
    /// </summary>
    public partial class UISubGraphElement
    {
        /// <summary>
        /// May be null when built through the preview path; UpdatePosition then computes the
        /// position but writes nothing.
        /// </summary>
        protected SubGraphDataViewModel _subGraphDataViewModel;
        protected STREAM_DIRECTION _streamDirection;

        /// <summary>
        /// Registered with empty metadata, so the value stays null until something sets it;
        /// UpdatePosition returns early while it is null, and the drag, hit-test and mouse-down
        /// code all read it.
        /// </summary>
        public static readonly DependencyProperty ParentUsecaseElementProperty = DependencyProperty.Register("ParentUsecaseElement", typeof(UIUsecaseElement), typeof(UISubGraphElement),
            new FrameworkPropertyMetadata());


        //One of the usage of this constructor is for - preview. Here subGraphDataViewModel can be null.
        public UISubGraphElement(SubGraphDataViewModel subGraphDataViewModel, STREAM_DIRECTION streamDirection)
        {
            // Must come first so DisplayCanvas exists before the handlers below are attached to
            // it.
            InitializeComponent();

            _streamDirection = streamDirection;
            _subGraphDataViewModel = subGraphDataViewModel;

            //the below line is needed because - this subgraph resides in the usecase Grid.
            DisplayCanvas.SizeChanged += new SizeChangedEventHandler(DisplayCanvas_SizeChanged);
            // In WPF, LayoutUpdated is raised after any layout pass on the dispatcher, not only
            // this canvas's, so UpdatePosition runs often and relies on its early return to stay
            // cheap.
            DisplayCanvas.LayoutUpdated += new EventHandler(DisplayCanvas_LayoutUpdated);
        }

        void DisplayCanvas_LayoutUpdated(object sender, EventArgs e)
        {
            //this is needed only at the XAML Design time. At Design time, SizeChanged event do NOT come.
            UpdatePosition();
        }

        void DisplayCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePosition();
        }

        /// <summary>
        /// Converts the canvas origin into the parent usecase element's coordinates and stores it
        /// with the border's inner size, giving the view model this subgraph's area in usecase
        /// space.
        /// </summary>
        private void UpdatePosition()
        {
            //This was introduced for Design Time Support, because of this LayoutUpdate. Remember we are creating an instance of the MainView in the XAML file.
            if (!IsLoaded || ParentUsecaseElement == null)
            {
                return;
            }

            //this function can be called when this element is NOT a visible Tree.
            //That can be if the user is in PREVIEW Mode.
            Point originRelativeToAncestor = new Point(0, 0);
            // TransformToAncestor needs ParentUsecaseElement to be a visual ancestor of
            // DisplayCanvas; the IsLoaded and null checks above are the only guard before this
            // call.
            Point transformedOrigin = DisplayCanvas.TransformToAncestor(ParentUsecaseElement).Transform(originRelativeToAncestor);

            if (_subGraphDataViewModel != null)
            {
                _subGraphDataViewModel.X = transformedOrigin.X;
                _subGraphDataViewModel.Y = transformedOrigin.Y;

                Thickness borderThickness = DisplayCanvasBorder.BorderThickness;
                // Border thickness is removed from both sides, e.g. a 200x100 border with
                // thickness 1 on every edge gives a Size of 198x98.
                _subGraphDataViewModel.Size = new Size(DisplayCanvasBorder.ActualWidth - borderThickness.Left - borderThickness.Right,
                                                       DisplayCanvasBorder.ActualHeight - borderThickness.Top - borderThickness.Bottom);
            }
        }

        public UIUsecaseElement ParentUsecaseElement
        {
            get { return (UIUsecaseElement)GetValue(ParentUsecaseElementProperty); }
            set { SetValue(ParentUsecaseElementProperty, value); }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Single Selection Property

        /// <summary>
        /// Passes straight through to the module items control, so setting it changes that
        /// control's selection directly; SelectedModules returns that control's SelectedItems list.
        /// </summary>
        public object SelectedModule
        {
            get
            {
                return PART_ModuleItemsControl.SelectedItem;
            }
            set
            {
                PART_ModuleItemsControl.SelectedItem = value;
            }
        }

        public IList SelectedModules
        {
            get { return PART_ModuleItemsControl.SelectedItems; }
        }

        public object SelectedConnection
        {
            get
            {
                return PART_ConnectionItemsControl.SelectedItem;
            }
            set
            {
                PART_ConnectionItemsControl.SelectedItem = value;
            }
        }

        public IList SelectedConnections
        {
            get { return PART_ConnectionItemsControl.SelectedItems; }
        }
        #endregion

        /// <summary>
        /// Focus is taken before base handling. A left press then clears selection across the whole
        /// usecase through the parent's DeselectAll, not only inside this subgraph.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
            if (e.ChangedButton == MouseButton.Left)
            {
                ParentUsecaseElement.DeselectAll();
            }
        }

        #region Variables For Handling Connections
        /// <summary>
        /// Drag state shared by the three ConnectionDrag methods: set in ConnectionDragStart and
        /// reset to null at the end of ConnectionDragEnd.
        /// </summary>
        private UIPortElement dragStartPortElement;
        private PortViewModel dragStartPortDataContext;
        private ModuleViewModel dragStartModuleDataContext;
        private ModuleConnectionViewModel dragConnectionDataContext;
        #endregion

        /// <summary>
        /// Records the start port and its view model, with its module's view model from the port's
        /// ParentModuleElement. It then asks the subgraph view model to begin a connection at the
        /// mouse point and keeps the returned connection for the later calls.
        /// </summary>
        public void ConnectionDragStart(UIPortElement startPort)
        {
            dragStartPortElement = startPort;

            UIModuleElement parent = dragStartPortElement.ParentModuleElement;
            dragStartModuleDataContext = (ModuleViewModel)parent.DataContext;
            dragStartPortDataContext = (PortViewModel)dragStartPortElement.DataContext;

            Point posOnUsecaseCanvas = Mouse.GetPosition(ParentUsecaseElement);
            SubGraphDataViewModel subGraph = (SubGraphDataViewModel)DataContext;
            // The mouse is read relative to the usecase element and translated into this element's
            // coordinates, because that is the point handed to the view model.
            Point posOnSubGraph = ParentUsecaseElement.TranslatePoint(posOnUsecaseCanvas, this);
            dragConnectionDataContext = subGraph.ConnectionDragStart(dragStartPortDataContext, posOnSubGraph);
        }

        /// <summary>
        /// Repeats the coordinate conversion of the start and moves the in-progress connection kept
        /// in dragConnectionDataContext.
        /// </summary>
        public void ConnectionDragUpdate(UIPortElement startPort)
        {
            Point posOnUsecaseCanvas = Mouse.GetPosition(ParentUsecaseElement);
            SubGraphDataViewModel subGraph = (SubGraphDataViewModel)DataContext;
            Point posOnSubGraph = ParentUsecaseElement.TranslatePoint(posOnUsecaseCanvas, this);
            subGraph.ConnectionDragUpdate(dragConnectionDataContext, posOnSubGraph);
        }

        /// <summary>
        /// Finds the port under the mouse and clears the usecase selection. The connection is then
        /// completed in one of two ways.
        /// </summary>
        public void ConnectionDragEnd(UIPortElement startPort)
        {
            Point mousePositionOnUsecaseCanvas = Mouse.GetPosition(ParentUsecaseElement);
            UIPortElement hitPortElement = null;
            PortViewModel hitPortDataContext = null;

            // The hit test runs over ParentUsecaseElement, so it takes the point in usecase
            // coordinates, not subgraph coordinates.
            FindPortElement(mousePositionOnUsecaseCanvas, out hitPortElement, out hitPortDataContext);

            ParentUsecaseElement.DeselectAll();

            //its a fresh connection
            if (hitPortElement != null && hitPortElement.ParentSubGraphElement == this)
            {
                // A target port in this same subgraph completes the connection inside the subgraph
                // view model.
                SubGraphDataViewModel subGraph = (SubGraphDataViewModel)DataContext;
                subGraph.ConnectionDragEnd(dragConnectionDataContext, dragStartPortDataContext, hitPortDataContext);
            }
            else
            {
                // Otherwise the drag connection is ended with no target. The usecase view model is
                // then asked to connect the start port to the hit port, which may be null if
                // nothing was hit.
                SubGraphDataViewModel subGraph = (SubGraphDataViewModel)DataContext;
                subGraph.ConnectionDragEnd(dragConnectionDataContext, dragStartPortDataContext, null);

                UsecaseDataViewModel usecase = ParentUsecaseElement.UsecaseViewModel;
                {
                    usecase.CreateConnection(dragStartPortDataContext, hitPortDataContext);
                }
            }

            // Reset so a later drag cannot reuse a port or connection from this one.
            dragStartPortElement = null;
            dragStartPortDataContext = null;
            dragStartModuleDataContext = null;
            dragConnectionDataContext = null;
        }

        /// <summary>
        /// Hit-tests the parent usecase at the point and stops at the first hit visual that has a
        /// UIPortElement among its visual ancestors. Misses clear htResult, so a test that never
        /// stops leaves both outputs null.
        /// </summary>
        private void FindPortElement(Point hitPoint, out UIPortElement thePort, out PortViewModel thePortDataContext)
        {
            thePort = null;
            thePortDataContext = null;

            HitTestResult htResult = null;
            UIPortElement portElement = null;
            VisualTreeHelper.HitTest(ParentUsecaseElement, null, (hitTestResult) =>
            {
                htResult = hitTestResult;

                if (htResult.VisualHit == null)
                {
                    htResult = null;
                    return HitTestResultBehavior.Continue;
                }

                FrameworkElement visualHit = htResult.VisualHit as FrameworkElement;

                if (visualHit == null)
                {
                    htResult = null;
                    return HitTestResultBehavior.Continue;
                }

                portElement = FindParent<UIPortElement>(visualHit);

                if (portElement == null)
                {
                    htResult = null;
                    return HitTestResultBehavior.Continue;
                }

                return HitTestResultBehavior.Stop;
            }, new PointHitTestParameters(hitPoint));

            // htResult is non-null here only when the callback returned Stop, which also means
            // portElement was found.
            if (htResult == null || htResult.VisualHit == null)
            {
                return;
            }

            thePort = portElement;
            thePortDataContext = (PortViewModel)portElement.DataContext;
        }

        /// <summary>
        /// Walks up the visual tree recursively and returns the nearest ancestor of type T, or null
        /// at the root. The child itself is never tested, only its parents.
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null)
                return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }

            return FindParent<T>(parentObject);
        }

        /// <summary>
        /// Drags without "moduleInfo" data are refused; others keep whatever effect the drag source
        /// offered.
        /// </summary>
        private void subGraph_DragEnter(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent("moduleInfo"))
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// The drop point is measured relative to this element, so the module is created in
        /// subgraph coordinates.
        /// </summary>
        private void subGraph_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("moduleInfo"))
            {
                IModuleInfo moduleInfo = e.Data.GetData("moduleInfo") as IModuleInfo;

                SubGraphDataViewModel subGraphDataModel = this.DataContext as SubGraphDataViewModel;
                if (subGraphDataModel != null)
                {
                    Point dropPoint = e.GetPosition(this);

                    subGraphDataModel.CreateModule(moduleInfo, dropPoint);
                }
            }
        }
    }
}
