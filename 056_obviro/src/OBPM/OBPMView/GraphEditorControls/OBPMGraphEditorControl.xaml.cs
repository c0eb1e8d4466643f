/*
 * Hosts a graph editor in a WPF control and keeps its selection in step with the calibration
 * controller. A module picked in the graph is passed on to the control's own subscribers, then to
 * the controller: in online or RTC/RTM mode it switches the operator and updates the host, and in
 * offline mode it switches the capability. When the controller changes module or operator,
 * SwitchModuleOROperatoreForViewChange selects the matching block in the graph. The zoom slider is
 * the single source for the view box size, and the zoom buttons only move the slider. The file
 * also defines event-argument classes and small MCPS and heap value holders.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using obviro.mm.avt.GraphEditor.Interfaces;
using System.Threading;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GraphEditorPlugin;
using obviro.mm.avt.GraphEditorPlugin.View.Controls;
using obviro.mm.avt.OBPM.Controller;

namespace OBPM.OBPMView.GraphEditorControls
{
    /// <summary>
    /// Interaction logic for OBPMGraphEditorControl.xaml
    /// </summary>
    internal partial class OBPMGraphEditorControl : BaseOBPMViewWpf, IDisposable
    {
        /// <summary>
        /// Slider step per zoom click, in the same units as the slider. ZoomFit also uses it as a
        /// width margin in pixels.
        /// </summary>
        private const double zoomValue = 20.0;
        private OBPMGraphEditorViewModel _graphEditorViewModel;
        public event EventHandler<BaseGraphModifiedEventArgs> OnGraphModified;
        /// <summary>
        /// Slider value for 100% zoom, at which the view box is ten times its minimum size.
        /// </summary>
        private double zoom100btn = 100;

        public OBPMGraphEditorControl(uint deviceId, CALIBRATION_MODE calMode, IGraphEditorHost graphEditorHost ,IBaseController controller)
            : base(null,null,controller)
        {            
           m_controller = controller;


            // The mode is read from the controller, not from the calMode argument, which only goes
            // to the view model.
            m_bCalMode = m_controller.CalibrationMode;

            InitializeComponent();
            _graphEditorViewModel = new OBPMGraphEditorViewModel(deviceId, calMode, graphEditorHost);
            _graphEditorViewModel.OnGraphModified+=new EventHandler<BaseGraphModifiedEventArgs>(_graphEditorViewModel_OnGraphModified);
            this.DataContext = _graphEditorViewModel;
            // The handler is attached before the slider is set to 100 below, so that assignment
            // can size the view box (110x60 minimum × 10 = 1100x600), provided the value actually
            // changes.
            sliderctrl.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sliderctrl_ValueChanged);

            //Setting the default size of the view box control
            viewBoxZoom.MinWidth = 110;
            viewBoxZoom.MinHeight = 60;
            sliderctrl.Value = zoom100btn;

            // Any other host type leaves m_obpmgraphEditorHost null, so the ModuleID/OperatorID
            // updates below are skipped.
            if (graphEditorHost is OBPMGraphEditorHost)
                m_obpmgraphEditorHost = graphEditorHost as OBPMGraphEditorHost;

        }

        #region EventHandler

        private OBPMGraphEditorHost m_obpmgraphEditorHost = null;

        /// <summary>
        /// Outside subscribers are notified first, whatever the event type. Only a module selection
        /// then drives the controller.
        /// </summary>
        private void _graphEditorViewModel_OnGraphModified(object sender, BaseGraphModifiedEventArgs e)
        {
            if (OnGraphModified != null)
                OnGraphModified(this, e);
            if (e is ModuleSelectedEventArgs)
            {
                ModuleSelectedEventArgs moduleSelect = (ModuleSelectedEventArgs)e;

                m_bModuleSelected = true;
                
                m_moduleID = moduleSelect.ModuleId;
                m_operatorID = moduleSelect.InstanceId;

                if (m_bCalMode == CALMODE.CM_ONLINE ||
                    m_bCalMode == CALMODE.CM_RTCRTM)
                {
                    // The operator is switched only when the controller already maps it. The host
                    // IDs below are updated even when it is not mapped.
                    if(m_controller.OnlineControllerHandle.OPIDModuleIDMap.ContainsKey(m_operatorID))
                    {
                      m_controller.OnlineControllerHandle.SwitchOperator(m_operatorID);
                    }
                    if (m_obpmgraphEditorHost != null)
                    {
                        m_obpmgraphEditorHost.ModuleID = m_moduleID;
                        m_obpmgraphEditorHost.OperatorID = m_operatorID;
                    }
                }
                else if (m_bCalMode == CALMODE.CM_OFFLINE)
                {
                    m_controller.OfflineControllerHandle.SwitchCapabilityID(m_moduleID);
                }
            }
        }

        #endregion

        #region Public Methods
        public override bool Close()
        {
            // Removing a new delegate instance works because delegates compare equal by target and
            // method. This detaches the handler that the constructor attached.
            _graphEditorViewModel.OnGraphModified -= new EventHandler<BaseGraphModifiedEventArgs>(_graphEditorViewModel_OnGraphModified);
            return true;
        }

        public void Dispose()
        {
            _graphEditorViewModel.OnGraphModified -= new EventHandler<BaseGraphModifiedEventArgs>(_graphEditorViewModel_OnGraphModified);
        }
        #endregion

        #region Public Virtual Methods

        public override void QuitAppforDevDisconnect()
        {
            MessageBox.Show("No Parameters information available.\nTerminating application due to device disconnected!!!.");
        }

        public override void ViewLoaded()
        {
            if (m_controller.CalibrationMode == CALMODE.CM_ONLINE ||
                m_controller.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                m_controller.OnlineControllerHandle.StartMonitorDSP();
                // Blocks the calling thread for 200 ms after monitoring starts.
                Thread.Sleep(200);
            }
        }
        #endregion
   
        #region Menu Click Events
        private void ZoomPlusButton_Click(object sender, RoutedEventArgs e)
        {
            // The comparison is exact, so stepping from 100 goes 120, 140 … 200 and then stops.
            if (sliderctrl.Value != 200)
            {
                sliderctrl.Value = sliderctrl.Value + zoomValue;
            }
        }

        private void ZoomMinusButton_Click(object sender, RoutedEventArgs e)
        {
            if (sliderctrl.Value != 10.0)
            {
                sliderctrl.Value = sliderctrl.Value - zoomValue;
            }
        }

        private void ZoomResetButton_Click(object sender, RoutedEventArgs e)
        {

            if (sliderctrl.Value != 100)
            {
                sliderctrl.Value = zoom100btn;
            }
            // Called unconditionally, because when the slider already reads 100 no ValueChanged
            // fires. This still restores a box that ZoomFit sized directly.
            GenerateViewBoxWidthHeight(zoom100btn);
        }

        private void ZoomFitButton_Click(object sender, RoutedEventArgs e)
        {
            // Example: ActualWidth 1234 → 12.34 → rounded to 12 → 120 − 10 = 110. Math.Round
            // defaults to round-half-to-even, so 1250 gives 12, not 13.
            sliderctrl.Value = Math.Round(zoomScrollView.ActualWidth / 100) * 10 - 10; // trimming the slider value only to number x0.0.
            if (sliderctrl.Value != 100)
            {
                // This overwrites the size that the slider change just produced. A fit width of
                // 1234 gives a box 1214 wide, as tall as the scroll view.
                viewBoxZoom.Width = zoomScrollView.ActualWidth - zoomValue;       // Adjusting the fitsize according to the scroll view.
                viewBoxZoom.Height = zoomScrollView.ActualHeight;
            }
            else
                GenerateViewBoxWidthHeight(sliderctrl.Value);         // Zooming to 100%.
        }

        private void ArrangeModules_Click(object sender, RoutedEventArgs e) 
        {
            // Does nothing when the hosted content is not a UIUsecaseElement.
            UIUsecaseElement myUseCase =  this.UsecaseElement.Content as UIUsecaseElement;
            if (myUseCase != null)
            {
                myUseCase.ArrangeModules();
            }
        }

        private void DeleteSelectedItems_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            UIUsecaseElement myUseCase = this.UsecaseElement.Content as UIUsecaseElement;
            if (myUseCase != null)
            {
                myUseCase.UsecaseViewModel.DeleteSelected();
            }

        }

        #endregion

        #region Private Methods
        private void sliderctrl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            GenerateViewBoxWidthHeight(e.NewValue);
        }

        private void GenerateViewBoxWidthHeight(double sildervalue)
        {
            // Size scales linearly with the slider. A value of 10 gives the minimum 110x60, and
            // 200 gives 2200x1200.
            viewBoxZoom.Width = viewBoxZoom.MinWidth * (sildervalue / 10.0);
            viewBoxZoom.Height = viewBoxZoom.MinHeight * (sildervalue / 10.0);
        }
        #endregion
        /// <summary>
        /// Pushes the controller's current selection into the graph, the reverse of the selection
        /// handler above. Offline mode compares capability IDs and selects with operator 0. Online
        /// mode compares operator IDs and acts only when the operator maps to a module.
        /// </summary>
        public override void SwitchModuleOROperatoreForViewChange()
        {
            uint newModule_ID = 0;

            if (m_controller.CalibrationMode == CALMODE.CM_OFFLINE)
            {
                newModule_ID = m_controller.OfflineControllerHandle.GetCapabilityID();
                if (newModule_ID != m_moduleID)
                {
                    _graphEditorViewModel.SelectBlock(newModule_ID, 0);
                }
            }
            else if (m_controller.CalibrationMode == CALMODE.CM_ONLINE ||
                    m_controller.CalibrationMode == CALMODE.CM_RTCRTM)
            {
                uint newOperator_ID = 0;
                newOperator_ID = m_controller.OnlineControllerHandle.GetCurOperatorID();
                if (newOperator_ID != m_operatorID && 
                    m_controller.OnlineControllerHandle.OPIDModuleIDMap.ContainsKey(newOperator_ID))
                {
                    newModule_ID = m_controller.OnlineControllerHandle.OPIDModuleIDMap[newOperator_ID];                  

                    _graphEditorViewModel.SelectBlock(newModule_ID, newOperator_ID);
                }
            }
        }
    }
    /// <summary>
    /// Carries a graph module selection. InstanceId is used as the operator ID.
    /// </summary>
    public class ModuleSelectedEventArgs : BaseGraphModifiedEventArgs
    {
        public uint ModuleId;
        public ushort InstanceId;
        public uint UCID;
    }
    /// <summary>
    /// Event data carrying the instance ID of a closed calibration window.
    /// </summary>
    public class CalWindowClosedEventArgs : BaseGraphModifiedEventArgs
    {
        public uint InstanceID;
    }

    /// <summary>
    /// Holds an MCPS load value with its free counterpart, set once through the constructor.
    /// </summary>
    public class MCPS : IMCPS
    {
        public double mcps { get; set; }
        public double free { get; set; }
        public MCPS(double m, double f) { mcps = m; free = f; }
    }

    /// <summary>
    /// Holds current, total and minimum figures for a heap and for a pool. The constructor
    /// arguments map in order onto the six properties.
    /// </summary>
    public class Heap : IHeap
    {
        public int heapCur { get; set; }
        public int heapSize { get; set; }
        public int heapMin { get; set; }
        public int poolCur { get; set; }
        public int poolSize { get; set; }
        public int poolMin { get; set; }
        public Heap(int hCur, int hSize, int hMin, int pCur, int pSize, int pMin)
        {
            heapCur = hCur; heapSize = hSize; heapMin = hMin; poolCur = pCur; poolSize = pSize; poolMin = pMin;
        }
    }
}
