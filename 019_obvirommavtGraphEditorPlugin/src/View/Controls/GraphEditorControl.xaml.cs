/*
 * Hosts the graph editor view and binds it to a GraphEditorViewModel, which is either passed in or
 * created from the device id, calibration mode and host. The view model's OnGraphModified is
 * re-raised with this control as sender. The zoom buttons change only the slider value, and the
 * slider's ValueChanged handler rescales viewBoxZoom from its minimum size, so most zoom changes
 * flow through the slider; fit can also set the size directly. Dispose detaches the control from
 * the view model's event.
 */
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using obviro.mm.avt.FeaturePluginHost;

namespace obviro.mm.avt.GraphEditorPlugin.View.Controls
{
    /// <summary>
    /// Instances of this interface allow to create and edit graphs and 
    /// save and reload the edited configuration.
    /// </summary>
    public partial class GraphEditorControl : UserControl, IDisposable
    {
        /// <summary>
        /// Step by which the plus and minus buttons move the slider; fit also subtracts it from the
        /// available width.
        /// </summary>
        private const double zoomValue = 20.0;

        private GraphEditorViewModel _graphEditorViewModel;
        
        /// <summary>
        /// Triggers if the underlying graph has changed
        /// </summary>
        public event EventHandler<BaseGraphModifiedEventArgs> OnGraphModified;
               
        public GraphEditorControl(UInt32 deviceId, 
                                    CALIBRATION_MODE calMode,
                                    IGraphEditorHost graphEditorHost,
                                        GraphEditorViewModel gevm = null)
        {
            InitializeComponent();

            if (gevm != null)
            {
                _graphEditorViewModel = gevm;
            }
            else
            {
                _graphEditorViewModel = new GraphEditorViewModel(deviceId, calMode, graphEditorHost);
            }
            _graphEditorViewModel.OnGraphModified += new EventHandler<BaseGraphModifiedEventArgs>(_graphEditorViewModel_OnGraphModified);
            
            this.DataContext = _graphEditorViewModel;

            // The handler is attached before the slider is set to 100, so if that value is a
            // change, the initial view box size of 1100 by 600 is applied.
            sliderctrl.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sliderctrl_ValueChanged);
            viewBoxZoom.MinWidth = 110;
            viewBoxZoom.MinHeight = 60;
            sliderctrl.Value = 100;

            
        }
        void _graphEditorViewModel_OnGraphModified(object sender, BaseGraphModifiedEventArgs e)
        {
            if (OnGraphModified != null)
            {
                OnGraphModified(this, e);
            }
        }

        public void Dispose()
        {
            // A new delegate for the same instance method compares equal to the one added, so this
            // removes the earlier subscription.
            _graphEditorViewModel.OnGraphModified -= new EventHandler<BaseGraphModifiedEventArgs>(_graphEditorViewModel_OnGraphModified);
        }

        #region Slide

        private void ZoomPlusButton_Click(object sender, RoutedEventArgs e)
        {
            if (sliderctrl.Value != 200)
            {
                sliderctrl.Value = sliderctrl.Value + zoomValue;
            }
        }

        private void ZoomMinusButton_Click(object sender, RoutedEventArgs e)
        {
            if (sliderctrl.Value != 10)
            {
                sliderctrl.Value = sliderctrl.Value - zoomValue;
            }
        }

        private double zoom100btn = 100.0;

        private void ZoomResetButton_Click(object sender, RoutedEventArgs e)
        {
            if (sliderctrl.Value != 100)
            {
                sliderctrl.Value = zoom100btn;
            }
            // Called unconditionally because fit may have set the size directly while the slider
            // already stood at 100, and in that case no ValueChanged would restore the size.
            GenerateViewBoxWidthHeight(zoom100btn);
        }

        private void ZoomFitButton_Click(object sender, RoutedEventArgs e)
        {
            // Derives a slider value from the visible width: a width of 1000 gives round(10)*10-10
            // = 90. Any ValueChanged resize runs first, and the lines below then override it.
            sliderctrl.Value = Math.Round(zoomScrollView.ActualWidth / 100) * 10 - 10;
            if (sliderctrl.Value != zoom100btn)
            {
                viewBoxZoom.Width = zoomScrollView.ActualWidth - zoomValue;
                viewBoxZoom.Height = zoomScrollView.ActualHeight;
            }
            else
            {
                // The value is 100 here, so the view box returns to the standard 1100 by 600.
                GenerateViewBoxWidthHeight(sliderctrl.Value);
            }
        }

        private void ArrangeModules_Click(object sender, RoutedEventArgs e)
        {
            UIUsecaseElement useCasElement = UsecaseElement.Content as UIUsecaseElement;
            if (useCasElement != null)
            {
                useCasElement.ArrangeModules();
            }
        }

        private void DeleteSelectedItems_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Delete is forwarded to the view model of the current use-case element; nothing
            // happens when the content is not a UIUsecaseElement.
            UIUsecaseElement useCasElement = UsecaseElement.Content as UIUsecaseElement;
            if (useCasElement != null)
            {
                useCasElement.UsecaseViewModel.DeleteSelected();
            }
        }

        private void sliderctrl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            GenerateViewBoxWidthHeight(e.NewValue);
        }

        private void GenerateViewBoxWidthHeight(double sildervalue)
        {
            // Scales both minimums by value/10: 100 gives 110*10 = 1100 wide and 60*10 = 600 high,
            // and 10 gives the minimum 110 by 60.
            viewBoxZoom.Width = viewBoxZoom.MinWidth * (sildervalue / 10);
            viewBoxZoom.Height = viewBoxZoom.MinHeight * (sildervalue / 10);
        }
        #endregion Slide
    }
}
