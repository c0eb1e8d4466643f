/*
 * Shows a calibration view inside a user control, together with a bindable list of labelled
 * unsigned values whose selection listeners can veto, and a click-to-get-help mode. A change to
 * SelectedIndiceViewModel goes to the OnIndiceSelectionChanged subscribers. If one of them
 * cancels, the old selection is restored on a later dispatcher pass. The help button arms a flag,
 * so the next mouse press is swallowed and its screen position is sent to the selected calibration
 * view controller to look up a help keyword, which HelpRequested then reports.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using obviro.mm.avt.HelpWindowUtilsNS;
using System.Windows.Threading;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView {
    /// <summary>
    /// An item for the list: a label and an unsigned value, both fixed by the constructor and
    /// read-only afterwards.
    /// </summary>
    public class IndiceViewModel : INotifyPropertyChanged {
        private string _displayText;
        private uint _indiceValue;

        public string DisplayText { get { return _displayText; } }
        public uint IndiceValue { get { return _indiceValue; } }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public IndiceViewModel(string displayText, uint indiceValue) {
            _displayText = displayText;
            _indiceValue = indiceValue;
        }
    }

    /// <summary>
    /// A handler sets Cancel to true to reject the change, and GainsCalViewHolder acts on the value
    /// left there once all handlers have run.
    /// </summary>
    internal class IndiceSelectionChangedEventArgs {
        private IndiceViewModel _unselectedIndice;
        private IndiceViewModel _selectedIndice;

        private bool _cancel;

        public IndiceViewModel UnselectedIndice { get { return _unselectedIndice; } }
        public IndiceViewModel SelectedIndice { get { return _selectedIndice; } }

        public bool Cancel { get { return _cancel; } set { _cancel = value; } }

        public IndiceSelectionChangedEventArgs(IndiceViewModel unselectedIndice, IndiceViewModel selectedIndice) {
            _selectedIndice = selectedIndice;
            _unselectedIndice = unselectedIndice;
            _cancel = false;
        }
    }

    /// <summary>
    /// Interaction logic for GainsCalViewHolder.xaml
    /// </summary>
    internal partial class GainsCalViewHolder : UserControl, INotifyPropertyChanged {
        private ICalViewsHolder _calViewsHolder;
        private bool _helpRequested;
        private ObservableCollection<IndiceViewModel> _indiceViewModelList;
        private IndiceViewModel _selectedIndiceViewModel;

        public ObservableCollection<IndiceViewModel> IndiceViewModelsList { get { return _indiceViewModelList; } }

        /// <summary>
        /// The new value is stored before subscribers are asked, so while handlers run, and until a
        /// cancel is undone, the getter already returns the new selection.
        /// </summary>
        public IndiceViewModel SelectedIndiceViewModel {
            get { return _selectedIndiceViewModel; }
            set {
                IndiceViewModel prevIndiceViewModel = _selectedIndiceViewModel;
                _selectedIndiceViewModel = value;

                if (RaiseIndiceSelectionChangedEvent(prevIndiceViewModel, _selectedIndiceViewModel)) {
                    // On cancel, the old selection is put back only at ContextIdle, after the
                    // update that made this change has finished; PropertyChanged then makes the
                    // bound control show the old item again.
                    Application.Current.Dispatcher.BeginInvoke(
                       () => {
                           _selectedIndiceViewModel = prevIndiceViewModel;
                           RaisePropertyChanged("SelectedIndiceViewModel");
                       }, DispatcherPriority.ContextIdle, null);
                } else {
                    RaisePropertyChanged("SelectedIndiceViewModel");
                }
            }
        }

        public event Action<string> HelpRequested;
        public event Action<IndiceSelectionChangedEventArgs> OnIndiceSelectionChanged;

        /// <summary>
        /// All subscribers share one args object, so the result is the Cancel value left by the
        /// last handler to run; with no subscribers the change always stands.
        /// </summary>
        private bool RaiseIndiceSelectionChangedEvent(IndiceViewModel unselectedIndice, IndiceViewModel selectedIndice) {
            if (OnIndiceSelectionChanged != null) {
                IndiceSelectionChangedEventArgs eventArg = new IndiceSelectionChangedEventArgs(unselectedIndice, selectedIndice);
                OnIndiceSelectionChanged(eventArg);
                return eventArg.Cancel;
            }
            return false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public GainsCalViewHolder(ICalViewsHolder calViewsHolder, IList<IndiceViewModel> indiceViewModelsList) {
            InitializeComponent();

            // XAML bindings resolve against this control's own properties.
            DataContext = this;

            _calViewsHolder = calViewsHolder;
            calViewContentControl.Content = calViewsHolder.GetCalibrationView();

            // Copied into a new collection, so later changes to the caller's list do not show
            // here.
            _indiceViewModelList = new ObservableCollection<IndiceViewModel>(indiceViewModelsList);
            // Set through the field, not the property, so the starting selection raises no event
            // and cannot be cancelled; an empty list leaves it null.
            _selectedIndiceViewModel = _indiceViewModelList.FirstOrDefault();
        }

        private void HelpButton_Click(Object sender, System.Windows.RoutedEventArgs e) {
            _helpRequested = true;
            HwndSource window = (HwndSource)PresentationSource.FromVisual(this);
            IntPtr windowHandle = window.Handle;
            HelpWindowUtils.ShowSelectionPointer(windowHandle);
        }

        private void UserControl_Loaded(Object sender, System.Windows.RoutedEventArgs e) {
            _helpRequested = false;
        }

        private void UserControl_PreviewMouseDown(Object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if (_helpRequested) {
                // Marking the press handled keeps the help click from reaching the control under
                // the pointer.
                e.Handled = true;
                var mousePosition = this.PointToScreen(e.GetPosition(this));
                int absoluteX = (int)mousePosition.X;
                int absoluteY = (int)mousePosition.Y;

                // The lookup gets screen coordinates, converted above from the press position.
                string helpKeyword = _calViewsHolder.GetSelectedCalViewController().GetHelpKeywordAtPoint(absoluteX, absoluteY);

                if (helpKeyword != null && helpKeyword != "")
                    HelpRequested(helpKeyword);
                else
                    HelpRequested(string.Empty);
            }
            // Cleared on every press, so help mode covers only the first click after the help
            // button.
            _helpRequested = false;
        }
    }
}
