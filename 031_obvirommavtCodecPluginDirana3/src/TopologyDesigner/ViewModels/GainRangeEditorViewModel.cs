/*
 * Lets the user edit the minimum and maximum gain for each gain type and send them to the device.
 * The constructor walks the child nodes of an XML list and keeps only the gain types whose hex ID
 * exists in the calibration model's Gainrange table. Each kept type becomes a GainTypeViewModel
 * seeded with its stored range. The update command checks every row, asks for confirmation, copies
 * the edited values back into Gainrange, and then asks the model to push the gain-range global
 * property to the device. The set of rows is fixed after construction and exposed read-only.
 */
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System;
using System.Windows;
using System.ComponentModel;
using System.Xml;
using System.Collections.ObjectModel;
using System.Windows.Input;
using obviro.mm.avt.CodecPlugin.Dirana3.Calibration.Models;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    public class GainRangeEditorViewModel
    {
         public const uint GAIN_RANGE_GLOBAL_PID = 0x1314C;
         public const uint MODULE_SEQUENCE_GLOBAL_PID = 0x1314D;
        /////////////////////////////////////////////////////
        ///           Access the Models                  ///
        ////////////////////////////////////////////////////
        CalibrationDataModel m_calibrationDataModel;
        /////////////////////////////////////////////////////
        ///           Supporting Collections                  ///
        ////////////////////////////////////////////////////
        ObservableCollection<GainTypeViewModel> m_gainTypeViewModelsList;
        /// <summary>
        /// Read-only wrapper over m_gainTypeViewModelsList. It reflects the inner list, so rows
        /// added in the constructor appear through GainTypeViewModelsList, but the view cannot add
        /// or remove rows.
        /// </summary>
        ReadOnlyObservableCollection<GainTypeViewModel> m_readOnlyGainTypeViewModelsList;

        ////////////////////////////////////
        /////    INTERFACE PROPERTY       /////
        ///////////////////////////////////
        public ReadOnlyObservableCollection<GainTypeViewModel> GainTypeViewModelsList
        {
            get { return m_readOnlyGainTypeViewModelsList; }
        }
        /////////////////////////////////////////////////
        /////                COMMANDS                 /////
        /////////////////////////////////////////////////
        ICommand m_UpdateGainRaingeCommand;
        public ICommand UpdateGainRaingeCommand
        {
            get { return m_UpdateGainRaingeCommand; }
        }
        public GainRangeEditorViewModel(CalibrationDataModel calibrationDataModel, XmlNode gainTypeListNode)

        {
            m_calibrationDataModel = calibrationDataModel;
            m_gainTypeViewModelsList = new ObservableCollection<GainTypeViewModel>();
            m_readOnlyGainTypeViewModelsList = new ReadOnlyObservableCollection<GainTypeViewModel>(m_gainTypeViewModelsList);
            foreach (XmlNode gainTypeNode in gainTypeListNode.ChildNodes)
            {
                // The ID attribute is parsed as hexadecimal, so "1A" becomes 26. That value is the
                // key used for the Gainrange lookup below.
                uint gainTypeId = Convert.ToUInt32(gainTypeNode.Attributes["ID"].Value, 16);
                // A gain type listed in the XML but absent from the calibration model gets no row
                // and is never written back.
                if (m_calibrationDataModel.Gainrange.ContainsKey(gainTypeId))
                {
                    Range gainrange = m_calibrationDataModel.Gainrange[gainTypeId];
                    m_gainTypeViewModelsList.Add(new GainTypeViewModel(gainTypeNode.Attributes["name"].Value, gainTypeId, gainrange.min, gainrange.max));
                }
            }
            // The command parameter is ignored; UpdateGainRanges works only on the rows built
            // above.
            m_UpdateGainRaingeCommand = new RelayCommand(UpdateGainRanges);
        }
        /// <summary>
        /// Rows are checked in list order, and the first failing rule shows a message and returns
        /// before anything is written. For one row the checks run in this order: min &gt; max, then
        /// min &lt; -20, then max &gt; 50. For example, min 10 with max 5 fails the first check,
        /// while min -25 with max 10 passes it and fails the second. Accepted values satisfy -20
        /// &lt;= min &lt;= max &lt;= 50.
        /// </summary>
        private void UpdateGainRanges(object obj)
        {
            foreach (GainTypeViewModel gainTypeViewModel in m_gainTypeViewModelsList)
            {
                if (gainTypeViewModel.MinimumValue > gainTypeViewModel.MaximumValue)
                {
                    MessageBox.Show("Invalid Minimum/Maximum Values. Please Modify", "Gain Range Editor", MessageBoxButton.OK);
                    return;
                }
                if (gainTypeViewModel.MinimumValue < -20)
                {
                    MessageBox.Show("Lower Limit for Minimum Value is -20. Please provide a value greater than equal to -20", "Gain Range Editor", MessageBoxButton.OK);
                    return;
                }

                if (gainTypeViewModel.MaximumValue > 50)
                {
                    MessageBox.Show("Upper Limit for Maximum Value is 50. Please provide a value lesser than equal to 50", "Gain Range Editor", MessageBoxButton.OK);
                    return;
                }
            }
            MessageBoxResult result = MessageBox.Show("Are you sure you want to Update the Gain Ranges", "Gain Range Editor", MessageBoxButton.YesNo);
            // Choosing No leaves the model untouched, and the edited values stay in the rows.
            if (result == MessageBoxResult.Yes)
            {
                foreach (GainTypeViewModel gainTypeViewModel in m_gainTypeViewModelsList)
                {
                    // Rows were built only from keys present in Gainrange at construction, so this
                    // check matters only if the model's table has changed since then.
                    if (m_calibrationDataModel.Gainrange.ContainsKey(gainTypeViewModel.GainTypeId))
                    {
                        m_calibrationDataModel.Gainrange[gainTypeViewModel.GainTypeId].max = gainTypeViewModel.MaximumValue;
                        m_calibrationDataModel.Gainrange[gainTypeViewModel.GainTypeId].min = gainTypeViewModel.MinimumValue;
                    }
                }
                // Runs only after every row has been copied into the model, so the device update
                // under GAIN_RANGE_GLOBAL_PID sees the full new set of ranges.
                if (!m_calibrationDataModel.UpdateDeviceOnGlobalPropertychange(GAIN_RANGE_GLOBAL_PID))
                {
                    MessageBox.Show("Unable to update the Gain Ranges", "Gain Range Editor", MessageBoxButton.OK);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// One editable row: a display name, the gain type ID it writes back to, and an integer min/max
    /// pair. Only the two limits are settable; the name and ID are fixed at construction.
    /// </summary>
    public class GainTypeViewModel:INotifyPropertyChanged
    {
        string m_gainTypeName;
        int m_minimumValue;
        int m_maximumValue;
        uint m_gainTypeId;
        public string GainTypeName
        {
            get { return m_gainTypeName; }
        }
        public int MinimumValue
        {
            get { return m_minimumValue; }
            set
            {
                m_minimumValue = value;
                // Raised on every assignment, even when the value is unchanged.
                RaisePropertyChanged("MinimumValue");
                
            }
        }
        /// <summary>
        /// Derived from the name so each row's text boxes get distinct automation IDs; for example,
        /// the name "Bass" gives "Bass_MinTextBox" and "Bass_MaxTextBox". Two rows with the same
        /// name would share IDs.
        /// </summary>
        public string MinTextBoxAutomationId
        {
            get { return m_gainTypeName + "_MinTextBox"; }
        }
        public int MaximumValue
        {
            get { return m_maximumValue; }
            set
            {
                m_maximumValue = value;
                RaisePropertyChanged("MaximumValue");
                
            }
        }
        public string MaxTextBoxAutomationId
        {
            get { return m_gainTypeName +"_MaxTextBox"; }
        }
        public uint GainTypeId
        {
            get { return m_gainTypeId; }
        }

               public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Assigns the fields directly, so no PropertyChanged is raised during construction.
        /// </summary>
        public GainTypeViewModel(string name, uint gainTypeId, int min,int max)
        {
            m_gainTypeName = name;
            m_gainTypeId = gainTypeId;
            m_minimumValue = min;
            m_maximumValue = max;
        }
    }
}
