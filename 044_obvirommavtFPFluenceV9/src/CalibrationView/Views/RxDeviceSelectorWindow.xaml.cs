using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using obviro.mm.avt.GenericControls.Adorners;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views
{
    /// <summary>
    /// Interaction logic for RxDeviceSelectorWindow.xaml
    /// </summary>
    public partial class RxDeviceSelectorWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        ///  A list that holds all the view models of the device information. It is used display the list of Audio Device information that are available to select.
        /// </summary>
        private List<DeviceInfoViewModel> _deviceInfoViewModelsList = null;

        /// <summary>
        /// The view model of the device the user has selected from the list. The ViewModel makes the properties of the model available to the view.
        /// </summary>
        private DeviceInfoViewModel _selectedDeviceInfoViewModel = null;

        #region Sorting related members

        /// <summary>
        /// Used to indicate if the data in the ListView is being sorted in ascending order or not.
        /// </summary>
        private bool _isSortedAscending;
        /// <summary>
        /// The header of the ListView column that the ListView is currently sorted on.
        /// </summary>
        private GridViewColumnHeader _currentGridViewColumnHeader;
        /// <summary>
        /// A visual indication of sorting  will be given on the GridViewColumnHeader. This is the object of the class that will used to indicate sarting visually
        /// by drawing an up or a down arrow on the GridViewColumnHeader
        /// </summary>
        private SortVisualAdorner _currentListViewAdorner;

        /// <summary>
        /// A temporary member to hold the device name or device id information that needs to be searched by the user using the Search Control provided on top of the list.
        /// </summary>
        private string _searchText;

        #endregion  // Sorting related members

        /// <summary>
        /// List of device information that is available for the user to select from. This is shown in the list view. This is a list of the ViewModels
        /// </summary>
        public List<DeviceInfoViewModel> DeviceInfoViewModelsList
        {
            // This is the window's own copy of the list. Items added to or removed from the
            // caller's list after construction do not show up here.
            get { return _deviceInfoViewModelsList; }
        }

        /// <summary>
        /// Gets or sets the view model of the device selected by the user or the default selected device.
        /// </summary>
        /// <value>
        /// Returns the ViewModel of the device selected in the ListView.
        /// </value>
        public DeviceInfoViewModel SelectedDeviceInfoViewModel
        {
            get { return _selectedDeviceInfoViewModel; }
            set
            {
                // set the member and raise property changed for the property directly since, this property will be set using code and 
                // as such updating via the UI will not take place.
                _selectedDeviceInfoViewModel = value;
                // The event is raised even when the new value equals the old one.
                RaisePropertyChanged("SelectedDeviceInfoViewModel");
            }
        }


        /// <summary>
        /// Raised when a property value changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Raises an event to inform the View that the property value has changed
        /// </summary>
        /// <param name="propertyName">Property Name</param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Raise the PropertyChanged Event
            if (PropertyChanged != null)
            {
                // Handlers run synchronously on the calling thread before the setter returns.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RxDeviceSelectorWindow"/> class.
        /// </summary>
        /// <param name="deviceInfoViewModelsList">The list of device view models that the view has to display in a ListView.</param>
        public RxDeviceSelectorWindow(IList<DeviceInfoViewModel> deviceInfoViewModelsList)
        {

            // Initialize the window
            InitializeComponent();

            // Save the method parameters; this list of device models needs to be copied into our own list. Use the list constructor that takes in an IEnumerable<>
            _deviceInfoViewModelsList = new List<DeviceInfoViewModel>(deviceInfoViewModelsList);

            // Wire up data context
            this.DataContext = this;

        }

        #endregion

        #region Events Handlers

        /// <summary>
        /// Handle the event when new search text is entered by the user.
        /// </summary>
        /// <param name="sender">The object that generated this event.</param>
        /// <param name="e">Parameters filled by the frame work for this event handler.</param>
        private void SearchTextBox_Search(object sender, RoutedEventArgs e)
        {
            // Get the TextBox that genearted this event.
            var senderAsTextBox = sender as TextBox;

            // if this is not a textbox return
            if (senderAsTextBox == null)
            {
                // If the event came from something that is not a TextBox, the current filter and
                // search text are left unchanged.
                return;
            }

            // Get the value from the TextBox generating this event. Also remove any uppercase strings so that the seacrh is case insensitive.
            _searchText = senderAsTextBox.Text.ToLower();

            // Now filter the devices based on the search text
            this.FilterTheDevices();
        }


        /// <summary>
        /// Filters the audio devices based on the search text. After this, sets the visibility of the device rows based on whether the different search criteria matched.
        /// This filters the devices on the device name and the device ID.
        /// </summary>
        private void FilterTheDevices()
        {
            // make the visibility of all the devices as visible so that they shoe up in the ListView.
            foreach (var deviceInfoViewModel in _deviceInfoViewModelsList)
            {
                // Every row is shown again first, so that a shorter or cleared search brings back
                // rows hidden by an earlier, longer one.
                deviceInfoViewModel.Visibility = Visibility.Visible;
            }

            // filter only if user has typed anything in the search box
            if (!String.IsNullOrEmpty(_searchText))
            {
                // check against each device and set the visibility based on whether the search text matches the device name or Id.
                foreach (var deviceInfoViewModel in _deviceInfoViewModelsList)
                {
                    // if the search text matches neither device name nor device ID, set the visibility as collapsed; else leave it as visible.
                    if (!(deviceInfoViewModel.DeviceName.ToLower().Contains(_searchText) || deviceInfoViewModel.DeviceIdStr.ToLower().Contains(_searchText)))
                    {
                        // Rows are hidden through their own Visibility and are not removed from
                        // the view. Hidden rows stay in Items and keep their place in the current
                        // sort order.
                        deviceInfoViewModel.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // Since some devices may have been hidden, check if the selected device is still visible after this operation. If not make the selection null.

            // Check only if some device is selected.
            if ((this.SelectedDeviceInfoViewModel != null))
            {
                // if the device is  not visible as per the filter criteria, deselect it and make it null.
                if (this.SelectedDeviceInfoViewModel.Visibility != Visibility.Visible)
                {
                    // This keeps the selection pointing only at a row the user can see, so OK
                    // never returns a hidden device. Through the TwoWay SelectedItem binding, the
                    // ListView's selection is cleared as well.
                    SelectedDeviceInfoViewModel = null;
                }
            }
        }

        /// <summary>
        /// Handles the device name column header click event
        /// </summary>
        /// <param name="sender">The Object which triggered the delegate</param>
        /// <param name="e">The Event Argument</param>
        private void DeviceNameColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Get the GridViewColumnHeader from the sender
            var senderAsGridViewColumnHeader = sender as GridViewColumnHeader;

            // If the sender is not a GridViewColumnHeader then return
            if (senderAsGridViewColumnHeader == null)
            {
                return;
            }

            // Update the ListView adorners with the respective property
            this.UpdateListViewAdorners(senderAsGridViewColumnHeader, "DeviceName");
        }

        /// <summary>
        /// Handles the device Id column header click event
        /// </summary>
        /// <param name="sender">The Object which triggered the delegate</param>
        /// <param name="e">The Event Argument</param>
        private void DeviceIdColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Get the GridViewColumnHeader from the sender
            var senderAsGridViewColumnHeader = sender as GridViewColumnHeader;

            // If the sender is not a GridViewColumnHeader then return
            if (senderAsGridViewColumnHeader == null)
            {
                return;
            }

            // Update the ListView adorners with the respective property
            this.UpdateListViewAdorners(senderAsGridViewColumnHeader, "DeviceIdStr");
        }

        /// <summary>
        /// Updates the list view and its headers with adorners to indicate if the view is sorted in ascending or descending order 
        /// </summary>
        /// <param name="currentClickedColumn">Current Clicked Column GridViewColumnHeader.</param>
        /// <param name="propertyName">Sort Property Name</param>
        private void UpdateListViewAdorners(GridViewColumnHeader currentClickedColumn, string propertyName)
        {
            // On the first header click nothing has been sorted yet, so there is no old arrow to
            // remove. After that, the old arrow is taken off and the old sort key is cleared.
            // Without the clear, the key added below would be appended behind the earlier one, and
            // the earlier column would stay the primary sort.
            if (this._currentGridViewColumnHeader != null && this._currentListViewAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(this._currentGridViewColumnHeader as Visual).Remove(this._currentListViewAdorner);
                DevicesListView.Items.SortDescriptions.Clear();
            }

            ListSortDirection sortDirection;
            // Clicking the same header again flips the direction, and clicking another header
            // always starts ascending. For example, Name gives ascending, Name again gives
            // descending, and then ID gives ascending.
            if (this._currentGridViewColumnHeader == currentClickedColumn)
            {
                if (this._isSortedAscending == true)
                {
                    // _isSortedAscending records the direction just applied, so the next click on
                    // this header can reverse it.
                    sortDirection = ListSortDirection.Descending;
                    this._isSortedAscending = false;
                }
                else
                {
                    sortDirection = ListSortDirection.Ascending;
                    this._isSortedAscending = true;
                }
            }
            else
            {
                // A different column always starts from ascending, whatever direction the previous
                // column had.
                sortDirection = ListSortDirection.Ascending;
                this._isSortedAscending = true;
            }

            // Set the sorting properties
            this._currentGridViewColumnHeader = currentClickedColumn;
            // The direction is passed in when the adorner is built, so a new adorner is made on
            // every click rather than the old one being changed.
            this._currentListViewAdorner = new SortVisualAdorner(this._currentGridViewColumnHeader as UIElement, sortDirection);

            // Set the sorting adorner
            AdornerLayer.GetAdornerLayer(this._currentGridViewColumnHeader as Visual).Add(this._currentListViewAdorner);

            // Add the sort description and redraw
            DevicesListView.Items.SortDescriptions.Add(new SortDescription(propertyName, sortDirection));
        }

        /// <summary>
        /// Handles the event when ok button is clicked 
        /// </summary>
        /// <param name="sender">The object that generated this event.</param>
        /// <param name="e">Parameters filled by the frame work for this event handler.</param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // IsDefault lets Enter come here too. Setting DialogResult on a window opened with
            // ShowDialog closes it, and the caller then reads SelectedDeviceInfoViewModel.
            this.DialogResult = true;
        }

        /// <summary>
        /// Handles the event when cancel button is clicked 
        /// </summary>
        /// <param name="sender">The object that generated this event.</param>
        /// <param name="e">Parameters filled by the frame work for this event handler.</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // IsCancel lets Escape come here too. A false result tells the caller to ignore the
            // selection.
            this.DialogResult = false;
        }


        /// <summary>
        /// Handles the double click event on the listview item
        /// </summary>
        /// <param name="sender">The object that generated this event.</param>
        /// <param name="e">Parameters filled by the frame work for this event handler.</param>
        private void OnDoubleClickListItem(object sender, MouseButtonEventArgs e)
        {
            // The clicks before the double-click have already selected the row, so this accepts
            // the row under the pointer. Setting DialogResult throws InvalidOperationException
            // unless the window was opened with ShowDialog.
            DialogResult = true;
            Close();
        }

        #endregion  // Events Handlers
    }



    /// <summary>
    /// View model of the information of the device that needs to be displayed/edited by the user in the View.
    /// This is the information that the user is going to select an audio device from.
    /// </summary>
    public class DeviceInfoViewModel : INotifyPropertyChanged
    {
        #region Private Members

        // The name of the device as per the device query for the specified driver model.
        private string _deviceName;

        // The device ID as per the device query for the device.
        private uint _deviceId;

        // The visibility of the device in the ListView based on the filter criteria set in the search box.
        private Visibility _visibility;

        // Used to check if the device has been selected by the user. Required for two-way binding between the ListView and the SelectedItem property.
        private bool _isSelected;

        #endregion // Private Members

        #region Public Properties for ebinding

        /// <summary>
        /// Gets the name of the device as per the device query for the specified driver model.
        /// </summary>
        /// <value>
        /// A string property providing the name of the device.
        /// </value>
        public string DeviceName
        {
            get { return _deviceName; }
        }

        /// <summary>
        /// Gets the device ID as per the device query for the device.
        /// </summary>
        /// <value>
        /// A UINT32 property holding the ID of the device.
        /// </value>
        public uint DeviceId
        {
            get { return _deviceId; }
        }

        /// <summary>
        /// Get the string for the device ID.
        /// </summary>
        public string DeviceIdStr
        {
            // The value is rebuilt on every read and has no change notification. That works only
            // because _deviceId is set once in the constructor. The search filter and the Device
            // ID column sort both use this string.
            get { return ConverterUtils.ConvertIDUInt32ToStr(_deviceId); }
        }

        /// <summary>
        /// Gets or sets the visibility of the device in the ListView based on the filter criteria set in the search box.
        /// </summary>
        /// <value>
        /// A property specifying the visibility of the device in the View..
        /// </value>
        public Visibility Visibility
        {
            // Every device starts Visible, as set in the constructor, until a search hides it.
            get { return _visibility; }
            set
            {
                _visibility = value;
                // The ListViewItem style binds its Visibility to this property, so the
                // notification is what actually hides or shows the row. Collapsed also removes the
                // row's space.
                RaisePropertyChanged("Visibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this device has been selected by the user.
        /// </summary>
        /// <value>
        /// Boolean property specifying if the device has been selected as the active device.
        /// </value>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // The item container style binds this TwoWay to ListViewItem.IsSelected, so the
                // ListView and the view model report the same selection.
                RaisePropertyChanged("IsSelected");
            }
        }

        #endregion //Public Properties for ebinding

        /// <summary>
        /// Raised when a property value changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises an event to inform the View that the property value has changed
        /// </summary>
        /// <param name="propertyName">Property Name</param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Raise the PropertyChanged Event
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInfoViewModel"/> class.
        /// </summary>
        /// <param name="deviceName">Display Name of the Device</param>
        /// <param name="deviceId">Device ID</param>
        public DeviceInfoViewModel(string deviceName, uint deviceId)
        {
            // The name is kept as given. A null name would fail in the search filter, which calls
            // ToLower on it.
            this._deviceName = deviceName;
            this._deviceId = deviceId;

            // Initially make the device as unselected since user has not selected it.
            this._isSelected = false;

            // Initial visibility is visible. The visibility can be changed based on the filter criteria set by the user.
            this._visibility = Visibility.Visible;
        }

        #endregion // Constructors
    }
}
