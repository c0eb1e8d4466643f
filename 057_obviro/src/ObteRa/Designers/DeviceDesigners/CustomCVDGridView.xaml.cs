/*
 * Lets the user build a list of custom network and vocoder combinations, each with transmit and
 * receive operating modes and sample rates, shown in a list view and edited through a panel of
 * cascading combo boxes. InitializeData loads the enabled flag, a version and the stored
 * combinations into the observable collection the view binds to. GetCustomCVDData later turns that
 * collection back into a new CustomCVDCombinationsList carrying the same version, and reports
 * whether anything was changed. Picking a network refills the vocoder list, picking a vocoder
 * refills the operating-mode and sample-rate lists, and for EVS picking an operating mode narrows
 * the sample rates. After these changes the combination built from the six current selections is
 * compared with the list to set IsExistingEntry, which blocks adding a duplicate; editing takes an
 * entry out of the list and holds it until Add replaces it or Cancel puts it back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib;
using System.ComponentModel;

namespace ObteRa.Designers.DeviceDesigners
{
///
/// Interaction logic for CustomCVDGridView.xaml
///

    public partial class CustomCVDGridView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for the bound collection; the handlers below use this field and the
        /// CvdCombinationViewModel property interchangeably, since both refer to the same object.
        /// </summary>
        private ObservableCollection<CVDCombinationViewModel> m_cvdCombination;
        /// <summary>
        /// Replacing the whole collection raises PropertyChanged so bindings switch to the new
        /// instance; adding and removing items is reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<CVDCombinationViewModel> CvdCombinationViewModel
        {
            get { return m_cvdCombination; }
            set
            {
                m_cvdCombination = value;
                RaisePropertyChanged("CvdCombinationViewModel");
            }
        }

        /// <summary>
        /// Enabled flag that InitializeData sets through the property and GetCustomCVDData reads
        /// from this field; CheckBox_Checked also writes this field directly, which raises no
        /// PropertyChanged.
        /// </summary>
        private bool _isCustomBweEnabled = false;
        public bool IsCustomBweEnabled
        {
            get { return _isCustomBweEnabled; }
            set
            {
                _isCustomBweEnabled = value; RaisePropertyChanged("IsCustomBweEnabled");
            }
        }

        // filed to keep track of selection to auto adjust the selection list values
        private CVDCombinationViewModel currentEditingViewModel = null;
        //field to track edited state
        private bool _isEdited = false;

        /// <summary>
        /// Version taken from the loaded data and copied unchanged into the list built by
        /// GetCustomCVDData.
        /// </summary>
        private uint _version;
        private bool isExistingEntry = false;
        /// <summary>
        /// True when the panel's current selections match an entry already in the list; recomputed
        /// after each vocoder, operating-mode and sample-rate change and again just before adding.
        /// </summary>
        public bool IsExistingEntry
        {
            get { return isExistingEntry; }
            set
            { 
                isExistingEntry = value;
                RaisePropertyChanged("IsExistingEntry");
            }
        }


        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
        #endregion

        /// Initializes a new instance of the CustomCVDGridView class
        public CustomCVDGridView()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this control's own properties.
            DataContext = this;
            // Assigned through the property, so the view is notified of the new empty collection.
            CvdCombinationViewModel = new ObservableCollection<CVDCombinationViewModel>();

            // The handler stays detached while the list is cleared; the five networks are then
            // added with nothing selected, so no selection change happens until AddButton_Click
            // picks the first network.
            networkCombobox.SelectionChanged -= networkCombobox_SelectionChanged;
            networkCombobox.Items.Clear();
            networkCombobox.SelectionChanged += networkCombobox_SelectionChanged;

            networkCombobox.Items.Add("CDMA");
            networkCombobox.Items.Add("GSM");
            networkCombobox.Items.Add("WCDMA");
            networkCombobox.Items.Add("VOIP");
            networkCombobox.Items.Add("VOLTE");

        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            AddEntry.Visibility = Visibility.Visible;
            // Selecting index 0 runs networkCombobox_SelectionChanged and the cascade below it
            // only when the selection actually changes; if the first network is already selected,
            // the vocoder, mode and rate lists keep their previous contents and selections.
            networkCombobox.SelectedIndex = 0;

            // A true value disables the inner Add button through the DataTrigger in the XAML; the
            // Add handler checks again before adding.
            IsExistingEntry = CheckForCombinationExistence();
            return;
        }



        // Initialize the GridView based on the data received from the Database//
        internal void InitializeData(CustomCVDCombinationsList customCVDData)

        {

            #region selectionchanged detachment

            // CheckBox_Checked is detached while the loaded flag is applied, so a Checked event
            // raised in response does not set _isEdited as if the user had clicked.
            enableCheckbox.Checked -= CheckBox_Checked;
            #endregion


            IsCustomBweEnabled = customCVDData.IsEnabled;

            #region selectionchanged attachment
            enableCheckbox.Checked += CheckBox_Checked;
            #endregion

            // Kept only to be handed back on save; this control never changes it.
            this._version = customCVDData.Version;
            //add the custom combinations in the database to the GridView
            foreach (CustomCVDCombination combination in customCVDData.CustomCombinationList)
            {
                // Each stored combination is appended to whatever the collection already holds,
                // wrapped in a view model built from its network, vocoder, modes, rates, feature
                // ID and enable ID.
                m_cvdCombination.Add(new CVDCombinationViewModel(
                    combination.Network, combination.Vocoder, combination.Tx_operating_mode, 
                        combination.Rx_operating_mode, combination.Tx_voc_sr, combination.Rx_voc_sr, 
                        combination.FeatureID, combination.EnableID));
            }

        }


        //Gets the Combination Values from the Custom CVD Gridview on "Save" //
        internal void GetCustomCVDData(ref bool isEdited, ref CustomCVDCombinationsList newCustomCVDData)
        {

            // Reports true once any add, delete or checkbox click has happened since construction;
            // starting and cancelling an edit does not set it.
            isEdited = this._isEdited;

            // A fresh list is built on each call, carrying the version that InitializeData
            // received.
            newCustomCVDData = new CustomCVDCombinationsList(this._version);
            newCustomCVDData.IsEnabled = _isCustomBweEnabled;
            CustomCVDCombination customCombination = null;
            // Each row is converted back through its numeric ID properties, in the collection's
            // current order, which puts restored or re-added entries at the end.
            foreach (CVDCombinationViewModel combination in m_cvdCombination)
            {
                customCombination = new CustomCVDCombination(
                            combination.NetworkID, combination.VocoderID,
                            combination.TxVocOperatingModeID, combination.RxVocOperatingModeID,
                            combination.TxVocSrID, combination.RxVocSrID,
                            combination.FeatureID, combination.EnableModeID);

                newCustomCVDData.CustomCombinationList.Add(customCombination);
            }
        }

        // Set "_isEdited" flag, if the Custom CVD checkbox is been checked or unchecked

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Events from anything other than a CheckBox are ignored and do not mark the data
            // edited.
            CheckBox checkbox = sender as CheckBox;
            if (checkbox != null)
            {
                // IsChecked is a nullable bool, so an indeterminate (null) state counts as
                // disabled.
                if (checkbox.IsChecked == true)
                    this._isCustomBweEnabled = true;
                else
                    this._isCustomBweEnabled = false;
                this._isEdited = true;
            }
        }


        //Add the Custom CVD combination to the GridView when "Add" button is clicked//

        private void AddCombinationButton_Click(object sender, RoutedEventArgs e)
        {
            // A combination that already exists in the list is not added again.
            IsExistingEntry = CheckForCombinationExistence();
            if (IsExistingEntry)
                return;
            // Rebuilt from the current selections rather than reused from the check above, since
            // both read the same six combo boxes.
            CVDCombinationViewModel CvdCombination = GetCurrentSelectedCombination();
            CvdCombinationViewModel.Add(CvdCombination);
            AddEntry.Visibility = Visibility.Hidden;
            // Clearing the held entry means a later Cancel will not put the original back: the
            // newly added entry replaces it.
            currentEditingViewModel = null;
            this._isEdited = true;
        }


        /// <summary>
        /// Membership test over the listed narrowband media IDs; every other ID, including the
        /// wideband ones, returns false.
        /// </summary>
        private bool isNarrowbandVocoder(uint vocoderID)
        {
            switch (vocoderID)
            {
                case ACDBV3VocMedia.ACDB_MEDIA_ID_13K:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_EVRC:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_4GV_NB:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_AMR_NB:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_EFR:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_FR:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_HR:
                    return true;
                default:
                    return false;

            }
        }

        /// <summary>
        /// Membership test over the listed wideband media IDs; AMR_NB and the two PCM IDs fall
        /// through to false together with any unlisted value.
        /// </summary>
        private bool isWidebandVocoder(uint vocoderID)
        {
            switch (vocoderID)
            {
                case ACDBV3VocMedia.ACDB_MEDIA_ID_4GV_WB:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_4GV_NW:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_AMR_WB:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_EAMR:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_4GV_NW2K:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_EVS:
                    return true;
                // These IDs return false like any unlisted value; AMR_NB returns true in
                // isNarrowbandVocoder.
                case ACDBV3VocMedia.ACDB_MEDIA_ID_AMR_NB:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_PCM_44_1_KHZ:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_PCM_48_KHZ:
                default:
                    return false;
            }
        }
        //for multiple modes of operation
        private bool isMultiOperatingModeVocoder(uint vocoderID)
        {
            // Same set as isWidebandVocoder except AMR_WB, which returns false here.
            switch (vocoderID)
            {
                case ACDBV3VocMedia.ACDB_MEDIA_ID_4GV_WB:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_4GV_NW:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_EAMR:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_4GV_NW2K:
                case ACDBV3VocMedia.ACDB_MEDIA_ID_EVS:
                    return true;
                default:
                    return false;
            }
        }


        // Acoustic Profile: Selection Changed for Operating Mode
        private void VocOpModeCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The vocoder is read by its display name, the same strings
            // vocoderCombobox_SelectionChanged adds.
            string selectedvoc = vocoderCombobox.SelectedItem.ToString();

            // Only EVS narrows the sample rates by operating mode; for every other vocoder the
            // rate lists are left as vocoderCombobox_SelectionChanged built them.
            if (selectedvoc.Equals("EVS"))
            {
                string txselectedopmode = txVocOpModeCombobox.SelectedItem.ToString();
                string rxselectedopmode = rxVocOpModeCombobox.SelectedItem.ToString();
                // Only rates above the chosen operating mode remain; for example "16KHz" leaves
                // 32KHz and 48KHz, "8KHz" leaves 16KHz to 48KHz, and "None" restores all four from
                // 8KHz.
                switch (txselectedopmode)
                {
                    case "None":
                        txVocSrCombobox.Items.Clear();
                        txVocSrCombobox.Items.Add("8KHz");
                        txVocSrCombobox.Items.Add("16KHz");
                        txVocSrCombobox.Items.Add("32KHz");
                        txVocSrCombobox.Items.Add("48KHz");
                        break;
                    case "8KHz":
                        txVocSrCombobox.Items.Clear();
                        txVocSrCombobox.Items.Add("16KHz");
                        txVocSrCombobox.Items.Add("32KHz");
                        txVocSrCombobox.Items.Add("48KHz");
                        break;
                    case "16KHz":
                        txVocSrCombobox.Items.Clear();
                        txVocSrCombobox.Items.Add("32KHz");
                        txVocSrCombobox.Items.Add("48KHz");
                        break;
                    case "32KHz":
                        txVocSrCombobox.Items.Clear();
                        txVocSrCombobox.Items.Add("48KHz");
                        break;
                    // Any other value leaves the transmit rate list untouched.
                    default:
                        break;
                }

                // The receive list follows the same rule from its own operating mode, and both
                // lists are rebuilt whichever of the two combo boxes raised the event.
                switch (rxselectedopmode)
                {
                    case "None":
                        rxVocSrCombobox.Items.Clear();
                        rxVocSrCombobox.Items.Add("8KHz");
                        rxVocSrCombobox.Items.Add("16KHz");
                        rxVocSrCombobox.Items.Add("32KHz");
                        rxVocSrCombobox.Items.Add("48KHz");
                        break;
                    case "8KHz":
                        rxVocSrCombobox.Items.Clear();
                        rxVocSrCombobox.Items.Add("16KHz");
                        rxVocSrCombobox.Items.Add("32KHz");
                        rxVocSrCombobox.Items.Add("48KHz");
                        break;
                    case "16KHz":
                        rxVocSrCombobox.Items.Clear();
                        rxVocSrCombobox.Items.Add("32KHz");
                        rxVocSrCombobox.Items.Add("48KHz");
                        break;
                    case "32KHz":
                        rxVocSrCombobox.Items.Clear();
                        rxVocSrCombobox.Items.Add("48KHz");
                        break;
                    default:
                        break;

                }

            }

            // Selecting the first entry picks the lowest rate still allowed; the rate handler
            // checks for a duplicate once both rates are set, and the check below runs again in
            // any case.
            txVocSrCombobox.SelectedIndex = 0;
            rxVocSrCombobox.SelectedIndex = 0;

            IsExistingEntry = CheckForCombinationExistence();
        }

        // Sample rate: the duplicate flag is recomputed once both rate lists have a selection.
        private void VocSrCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (txVocSrCombobox.SelectedItem != null && rxVocSrCombobox.SelectedItem != null)
                IsExistingEntry = CheckForCombinationExistence();
        }

        //Cancel Button Click
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The entry taken out by EditButton_Click is put back unchanged, but at the end of the
            // list rather than at its old position.
            if (currentEditingViewModel != null)
            {
                m_cvdCombination.Add(this.currentEditingViewModel);
                currentEditingViewModel = null;
            }
            AddEntry.Visibility = Visibility.Hidden;
        }


        // Acoustic Profile: Selection Changed for Vocoder Setting
        private void vocoderCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string selected = vocoderCombobox.SelectedItem.ToString();

            // The switch runs on display names; "NONE" matches no case, so after selecting it the
            // mode and rate lists keep whatever the previous vocoder put there.
            switch (selected)
            {
                // Narrowband vocoders offer a single 8KHz operating mode, with sample rates from
                // 16KHz to 48KHz.
                case "AMR_NB":
                case "EFR":
                case "FR":
                case "HR":
                case "13K":
                case "EVRC":
                case "4GV_NB":
                    // The operating-mode handler is detached during Clear because Clear removes
                    // the selection, and the handler would then call ToString on the empty
                    // selection through SelectedItem, directly and through
                    // GetCurrentSelectedCombination.
                    txVocOpModeCombobox.SelectionChanged -= VocOpModeCombobox_SelectionChanged;
                    txVocOpModeCombobox.Items.Clear();
                    txVocOpModeCombobox.SelectionChanged += VocOpModeCombobox_SelectionChanged;
                    txVocOpModeCombobox.Items.Add("8KHz");

                    rxVocOpModeCombobox.SelectionChanged -= VocOpModeCombobox_SelectionChanged;
                    rxVocOpModeCombobox.Items.Clear();
                    rxVocOpModeCombobox.SelectionChanged += VocOpModeCombobox_SelectionChanged;
                    rxVocOpModeCombobox.Items.Add("8KHz");

                    // The rate lists' handler skips the duplicate check while a rate list has no
                    // selection, so they are cleared without detaching anything.
                    txVocSrCombobox.Items.Clear();
                    txVocSrCombobox.Items.Add("16KHz");
                    txVocSrCombobox.Items.Add("32KHz");
                    txVocSrCombobox.Items.Add("48KHz");

                    rxVocSrCombobox.Items.Clear();
                    rxVocSrCombobox.Items.Add("16KHz");
                    rxVocSrCombobox.Items.Add("32KHz");
                    rxVocSrCombobox.Items.Add("48KHz");

                    break;

                // AMR_WB offers a single 16KHz operating mode; its rate list is the same 16KHz to
                // 48KHz set as the narrowband group.
                case "AMR_WB":
                    txVocOpModeCombobox.SelectionChanged -= VocOpModeCombobox_SelectionChanged;
                    txVocOpModeCombobox.Items.Clear();
                    txVocOpModeCombobox.SelectionChanged += VocOpModeCombobox_SelectionChanged;
                    txVocOpModeCombobox.Items.Add("16KHz");

                    rxVocOpModeCombobox.SelectionChanged -= VocOpModeCombobox_SelectionChanged;
                    rxVocOpModeCombobox.Items.Clear();
                    rxVocOpModeCombobox.SelectionChanged += VocOpModeCombobox_SelectionChanged;
                    rxVocOpModeCombobox.Items.Add("16KHz");

                    txVocSrCombobox.Items.Clear();
                    txVocSrCombobox.Items.Add("16KHz");
                    txVocSrCombobox.Items.Add("32KHz");
                    txVocSrCombobox.Items.Add("48KHz");

                    rxVocSrCombobox.Items.Clear();
                    rxVocSrCombobox.Items.Add("16KHz");
                    rxVocSrCombobox.Items.Add("32KHz");
                    rxVocSrCombobox.Items.Add("48KHz");

                    break;

                // These vocoders get the same lists as the narrowband group: an 8KHz operating
                // mode and rates from 16KHz to 48KHz.
                case "eAMR":
                case "4GV_WB":
                case "4GV_NW":
                case "4GV_NW2K":
                    txVocOpModeCombobox.SelectionChanged -= VocOpModeCombobox_SelectionChanged;
                    txVocOpModeCombobox.Items.Clear();
                    txVocOpModeCombobox.SelectionChanged += VocOpModeCombobox_SelectionChanged;
                    txVocOpModeCombobox.Items.Add("8KHz");

                    rxVocOpModeCombobox.SelectionChanged -= VocOpModeCombobox_SelectionChanged;
                    rxVocOpModeCombobox.Items.Clear();
                    rxVocOpModeCombobox.SelectionChanged += VocOpModeCombobox_SelectionChanged;
                    rxVocOpModeCombobox.Items.Add("8KHz");

                    txVocSrCombobox.Items.Clear();
                    txVocSrCombobox.Items.Add("16KHz");
                    txVocSrCombobox.Items.Add("32KHz");
                    txVocSrCombobox.Items.Add("48KHz");

                    rxVocSrCombobox.Items.Clear();
                    rxVocSrCombobox.Items.Add("16KHz");
                    rxVocSrCombobox.Items.Add("32KHz");
                    rxVocSrCombobox.Items.Add("48KHz");
                    break;

                // EVS is the only vocoder with "None" and several operating modes; its rate list
                // here is the full 8KHz to 48KHz set, which is what
                // VocOpModeCombobox_SelectionChanged builds for "None", the mode selected below.
                case "EVS":
                    txVocOpModeCombobox.SelectionChanged -= VocOpModeCombobox_SelectionChanged;
                    txVocOpModeCombobox.Items.Clear();
                    txVocOpModeCombobox.SelectionChanged += VocOpModeCombobox_SelectionChanged;
                    txVocOpModeCombobox.Items.Add("None");
                    txVocOpModeCombobox.Items.Add("8KHz");
                    txVocOpModeCombobox.Items.Add("16KHz");
                    txVocOpModeCombobox.Items.Add("32KHz");

                    rxVocOpModeCombobox.SelectionChanged -= VocOpModeCombobox_SelectionChanged;
                    rxVocOpModeCombobox.Items.Clear();
                    rxVocOpModeCombobox.SelectionChanged += VocOpModeCombobox_SelectionChanged;
                    rxVocOpModeCombobox.Items.Add("None");
                    rxVocOpModeCombobox.Items.Add("8KHz");
                    rxVocOpModeCombobox.Items.Add("16KHz");
                    rxVocOpModeCombobox.Items.Add("32KHz");

                    txVocSrCombobox.Items.Clear();
                    txVocSrCombobox.Items.Add("8KHz");
                    txVocSrCombobox.Items.Add("16KHz");
                    txVocSrCombobox.Items.Add("32KHz");
                    txVocSrCombobox.Items.Add("48KHz");

                    rxVocSrCombobox.Items.Clear();
                    rxVocSrCombobox.Items.Add("8KHz");
                    rxVocSrCombobox.Items.Add("16KHz");
                    rxVocSrCombobox.Items.Add("32KHz");
                    rxVocSrCombobox.Items.Add("48KHz");
                    break;

            }

            // With the handler detached, selecting the first operating mode does not rebuild the
            // rate lists or run a duplicate check per list; the lists built above already match
            // that first mode.
            txVocOpModeCombobox.SelectionChanged -= VocOpModeCombobox_SelectionChanged;
            rxVocOpModeCombobox.SelectionChanged -= VocOpModeCombobox_SelectionChanged;
            txVocOpModeCombobox.SelectedIndex = 0;
            rxVocOpModeCombobox.SelectedIndex = 0;
            txVocOpModeCombobox.SelectionChanged += VocOpModeCombobox_SelectionChanged;
            rxVocOpModeCombobox.SelectionChanged += VocOpModeCombobox_SelectionChanged;

            // These selections run the rate handler, which skips its check until the second one is
            // set; the check below then covers the finished selection.
            txVocSrCombobox.SelectedIndex = 0;
            rxVocSrCombobox.SelectedIndex = 0;

            IsExistingEntry = CheckForCombinationExistence();
            return;

        }



        // Acoustic Profile: Selection Changed for Network Setting
        private void networkCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The network is read by display name, one of the five strings added in the
            // constructor.
            string selected = networkCombobox.SelectedItem.ToString();
            switch (selected)
            {
                case "CDMA":
                    // Detached during Clear for the same reason as in
                    // vocoderCombobox_SelectionChanged: its first line calls ToString on
                    // SelectedItem, which Clear leaves empty.
                    vocoderCombobox.SelectionChanged -= vocoderCombobox_SelectionChanged;
                    vocoderCombobox.Items.Clear();
                    vocoderCombobox.SelectionChanged += vocoderCombobox_SelectionChanged;
                    vocoderCombobox.Items.Add("13K");
                    vocoderCombobox.Items.Add("EVRC");
                    vocoderCombobox.Items.Add("4GV_NB");
                    vocoderCombobox.Items.Add("4GV_WB");
                    vocoderCombobox.Items.Add("4GV_NW");
                    vocoderCombobox.Items.Add("4GV_NW2K");
                    break;
                case "GSM":
                case "WCDMA":
                    vocoderCombobox.SelectionChanged -= vocoderCombobox_SelectionChanged;
                    vocoderCombobox.Items.Clear();
                    vocoderCombobox.SelectionChanged += vocoderCombobox_SelectionChanged;
                    vocoderCombobox.Items.Add("AMR_WB");
                    vocoderCombobox.Items.Add("AMR_NB");
                    vocoderCombobox.Items.Add("eAMR");
                    vocoderCombobox.Items.Add("EFR");
                    vocoderCombobox.Items.Add("FR");
                    vocoderCombobox.Items.Add("HR");
                    break;

                // VOIP offers only "NONE", which vocoderCombobox_SelectionChanged does not match,
                // so the mode and rate lists keep their earlier contents.
                case "VOIP":
                    vocoderCombobox.SelectionChanged -= vocoderCombobox_SelectionChanged;
                    vocoderCombobox.Items.Clear();
                    vocoderCombobox.SelectionChanged += vocoderCombobox_SelectionChanged;
                    vocoderCombobox.Items.Add("NONE");
                    break;

                // VOLTE offers every vocoder above plus "NONE", and is the only network that
                // offers EVS.
                case "VOLTE":
                    vocoderCombobox.SelectionChanged -= vocoderCombobox_SelectionChanged;
                    vocoderCombobox.Items.Clear();
                    vocoderCombobox.SelectionChanged += vocoderCombobox_SelectionChanged;
                    vocoderCombobox.Items.Add("NONE");
                    vocoderCombobox.Items.Add("13K");
                    vocoderCombobox.Items.Add("EVRC");
                    vocoderCombobox.Items.Add("4GV_NB");
                    vocoderCombobox.Items.Add("4GV_WB");
                    vocoderCombobox.Items.Add("4GV_NW");
                    vocoderCombobox.Items.Add("4GV_NW2K");
                    vocoderCombobox.Items.Add("AMR_WB");
                    vocoderCombobox.Items.Add("AMR_NB");
                    vocoderCombobox.Items.Add("eAMR");
                    vocoderCombobox.Items.Add("EFR");
                    vocoderCombobox.Items.Add("FR");
                    vocoderCombobox.Items.Add("HR");
                    vocoderCombobox.Items.Add("EVS");
                    break;

                // An unknown network leaves the vocoder list as it was.
                default:
                    break;

            }
            // With the vocoder handler attached again, selecting the first vocoder rebuilds the
            // mode and rate lists and recomputes IsExistingEntry.
            vocoderCombobox.SelectedIndex = 0;

        }


        private CVDCombinationViewModel GetCurrentSelectedCombination()
        {
            // All six combo boxes must have a selection here; each display string is then turned
            // into its numeric ID.
            string network = networkCombobox.SelectedItem.ToString();
            string vocoder = vocoderCombobox.SelectedItem.ToString();
            string txopmode = txVocOpModeCombobox.SelectedItem.ToString();
            string rxopmode = rxVocOpModeCombobox.SelectedItem.ToString();
            string txSR = txVocSrCombobox.SelectedItem.ToString();
            string rxSR = rxVocSrCombobox.SelectedItem.ToString();

            uint netID = 0;
            // The same operating-mode helper converts both the transmit and receive modes, and the
            // same rate helper converts both rates.
            CustomCVDCombination.GetNetworkID(network, out netID);
            uint vocID = 0;
            CustomCVDCombination.GetVocoderID(vocoder, out vocID);
            uint vocTxOpModeID = 0;
            CustomCVDCombination.GetVocoderOperatingModeID(txopmode, out vocTxOpModeID);
            uint vocRxOpModeID = 0;
            CustomCVDCombination.GetVocoderOperatingModeID(rxopmode, out vocRxOpModeID);
            uint vocSrTxID = 0;
            CustomCVDCombination.GetVocSr(txSR, out vocSrTxID);
            uint vocSrRxID = 0;
            CustomCVDCombination.GetVocSr(rxSR, out vocSrRxID);

            // Every combination built from the panel gets the fixed feature ID 78424 and enable ID
            // 1; only the six selected values come from the user.
            CVDCombinationViewModel CvdCombination = new CVDCombinationViewModel(
                            netID, vocID, vocTxOpModeID, vocRxOpModeID,
                            vocSrTxID, vocSrRxID, 78424u, 1u);
            return (CvdCombination);

        }


        private bool CheckForCombinationExistence()
        {
            CVDCombinationViewModel CvdCombination = GetCurrentSelectedCombination();
            bool isExist = false;
            // The loop runs over a copied list and stops at the first entry IsEqual reports as
            // matching; an empty collection gives false.
            foreach (CVDCombinationViewModel tempCombination in CvdCombinationViewModel.ToList<CVDCombinationViewModel>())
            {
                if (tempCombination.IsEqual(CvdCombination))
                {
                    isExist = true;
                    break;
                }
            }
            return isExist;
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when no row is selected, and then nothing happens.
            if (CombinationsListView.SelectedIndex == -1)
                return;
            CVDCombinationViewModel compatSetting = CombinationsListView.SelectedItem as CVDCombinationViewModel;
            if (compatSetting != null)
            {
                CvdCombinationViewModel.Remove(compatSetting);
            }
            // The edited flag is set even if the selected item is not a CVDCombinationViewModel
            // and nothing was removed.
            this._isEdited = true;
        }

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            if (CombinationsListView.SelectedIndex == -1)
                return;
            CVDCombinationViewModel compatSetting = CombinationsListView.SelectedItem as CVDCombinationViewModel;
            if (compatSetting != null)
            {
                // If another edit is still open, its held entry goes back into the list first, so
                // only one entry is ever held out.
                if (currentEditingViewModel != null)
                    m_cvdCombination.Add(currentEditingViewModel);
                currentEditingViewModel = compatSetting;
                // Taking the entry out of the list means that, if its values are left unchanged,
                // CheckForCombinationExistence does not match it against itself, so it can be
                // added back.
                m_cvdCombination.Remove(currentEditingViewModel);
                AddEntry.Visibility = Visibility.Visible;

                // Selecting the stored network runs the network handler when it changes,
                // rebuilding the vocoder list before the stored vocoder is chosen from it.
                networkCombobox.SelectedItem = compatSetting.Network;

                // The handler is detached while selecting and then called once directly, so the
                // mode and rate lists are always rebuilt for this vocoder before the values below
                // are set.
                vocoderCombobox.SelectionChanged -= vocoderCombobox_SelectionChanged;
                vocoderCombobox.SelectedItem = compatSetting.Vocoder;
                vocoderCombobox.SelectionChanged += vocoderCombobox_SelectionChanged;
                vocoderCombobox_SelectionChanged(vocoderCombobox, null);

                // The operating-mode handler is detached so that, for EVS, it neither narrows the
                // rate lists nor resets them to their first entry before the stored rates are
                // selected.
                txVocOpModeCombobox.SelectionChanged -= VocOpModeCombobox_SelectionChanged;
                txVocOpModeCombobox.SelectedItem = compatSetting.TxVocoderOperatingMode;
                txVocOpModeCombobox.SelectionChanged += VocOpModeCombobox_SelectionChanged;
                rxVocOpModeCombobox.SelectionChanged -= VocOpModeCombobox_SelectionChanged;
                rxVocOpModeCombobox.SelectedItem = compatSetting.RxVocoderOperatingMode;
                rxVocOpModeCombobox.SelectionChanged += VocOpModeCombobox_SelectionChanged;
                // These selections go through VocSrCombobox_SelectionChanged, which recomputes
                // IsExistingEntry once both rates are set.
                txVocSrCombobox.SelectedItem = compatSetting.TxVocSR;
                rxVocSrCombobox.SelectedItem = compatSetting.RxVocSR;
            }
        }
    }
}
