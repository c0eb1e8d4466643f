/*
 * Lets the user pick a gain in dB for one module interface from a fixed list, optionally next to a
 * checkbox that behaves like the plain checkbox topology control. At construction the Q factor
 * chooses one of two mapping lists. The interface's binary payload is expanded into a private copy
 * of its XML definition, and the list entry nearest the stored value becomes the selection.
 * Choosing another entry writes its value into that XML, serializes it back to a payload, swaps it
 * into rebuilt module data and raises DataModified. DbComboBoxInfo carries the interface metadata,
 * and IndicesInfoStruct is one name and value entry of the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Linq;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
    /// <summary>
    /// Interaction logic for DbComboboxTopologyControl.xaml
    /// </summary>
    internal partial class DbComboboxTopologyControl : TopologyBlockControl, INotifyPropertyChanged
    {
        private GenericControls.Utility.XmlParser.Utils _utilsInstance;
        /// <summary>
        /// Expanded copy of the interface definition holding the current field values; later
        /// selections edit and reserialize it instead of expanding the payload again.
        /// </summary>
        private System.Xml.XmlNode _interfaceOrgXml;
        private uint _checkBoxInterfaceId;
        private DbComboBoxInfo _dbComboBoxInfo;
        private Visibility _isCheckBoxVisible;
        private bool _isCheckBoxEnabled;
        private string _moduleName;
        private bool _isChecked;
        private List<IndicesInfoStruct> _dbInfoList;
        private IndicesInfoStruct _selectedDbIndice;

        public Visibility IsCheckBoxVisible
        {
            get { return _isCheckBoxVisible; }
        }

        public bool IsCheckBoxEnabled
        {
            get { return _isCheckBoxEnabled; }
        }
        public string ModuleName
        {
            get { return _moduleName; }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            // Same order as in the plain checkbox control: field, outward notification and module
            // data rebuild, DataModified, then binding update; it runs on every assignment.
            set
            {
                _isChecked = value;

                OnCheckBoxChanged();

                RaiseDataChangedEvent();

                RaisePropertyChanged("IsChecked");
            }
        }

        public Visibility DeprecationNotification
        {
            get
            {
                return m_DeprecationNotification.Visibility;
            }
            set
            {
                m_DeprecationNotification.Visibility = value;
            }
        }
       
        public List<IndicesInfoStruct> DbInfoList
        {
            get { return _dbInfoList; }
            set 
            { 
                _dbInfoList = value;
                RaisePropertyChanged("DbInfoList");
            }
        }


        public IndicesInfoStruct SelectedDbIndice
        {
            get { return _selectedDbIndice; }
            // The field is set before OnSelectedDBValueChanged reads it, and the payload is
            // rewritten before DataModified so listeners receive the updated module data.
            set
            {
                _selectedDbIndice = value;

                OnSelectedDBValueChanged();

                RaiseDataChangedEvent();

                RaisePropertyChanged("SelectedDbIndice");
            }
        }
        
        public event OnCheckBoxChangedDelegate OnCheckBoxValueChanged;


        public DbComboboxTopologyControl(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, string moduleName, DbComboBoxInfo dbComboBoxInfo, GenericControls.Utility.XmlParser.Utils utilsInstance)
            : this(calMode, indices, moduleData, moduleName, dbComboBoxInfo, utilsInstance, false, 0, true)
        {
            _isCheckBoxVisible = Visibility.Collapsed;
            RaisePropertyChanged("IsCheckBoxVisible");
        }

        public DbComboboxTopologyControl(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, string moduleName, DbComboBoxInfo dbComboBoxInfo, GenericControls.Utility.XmlParser.Utils utilsInstance,
            bool isChecked, uint checkBoxInterfaceId,bool isCheckBoxenabled)
            : base(calMode, indices, moduleData)
        {
            _checkBoxInterfaceId = checkBoxInterfaceId;
            _moduleName = moduleName;
            _isChecked = isChecked;
            _isCheckBoxVisible = Visibility.Visible;
            _isCheckBoxEnabled = isCheckBoxenabled;
            _dbComboBoxInfo = dbComboBoxInfo;
            _checkBoxInterfaceId = checkBoxInterfaceId;
            _utilsInstance = utilsInstance;
            // Runs before InitializeComponent so the list and the selection are in place when the
            // XAML first binds to them.
            InitializeDbList();
            InitializeComponent();
            DataContext = this;
        }
        
        private void InitializeDbList()
        {
            // Only Q factors 13 and 12 have a mapping; for any other value a warning is logged and
            // the list, the expanded XML and the selection stay unset.
            if (_dbComboBoxInfo.QFactor == 13)
            {
                DbInfoList = DBComboBoxUtils.GainDb2Q13ValueMapping;
            }
            else if (_dbComboBoxInfo.QFactor == 12)
            {
                DbInfoList = DBComboBoxUtils.GainDb2Q12ValueMapping;
            }
            else
            {
                Logger.Instance.Log(LogMsgTypes.Warning, GetType().Name, "Unknown QFactor Value is given which is equal to " + _dbComboBoxInfo.QFactor);
                return; 
            }

            Dictionary<uint, byte[]> payloadDictionary=null;
            _moduleData.GetAllPIDData(out payloadDictionary);

            // The module data must hold a payload for the interface id; the dictionary indexer
            // throws KeyNotFoundException when it does not.
            byte[] payload = payloadDictionary[_dbComboBoxInfo.InterfaceId];

            //Update the interface XML from binary payload
            _interfaceOrgXml = _dbComboBoxInfo.InterfaceDefinition.Clone();
            // Works on a deep copy so that filling in values from the payload leaves the shared
            // definition in DbComboBoxInfo untouched; the definition must be an XmlElement for the
            // cast to succeed.
            XmlParser.GetXmlInOrgFormat(_utilsInstance, (System.Xml.XmlElement)_interfaceOrgXml, payload);

            var currentDBVal = ConverterUtils.ConvertStringToUI32(_interfaceOrgXml.ChildNodes[_dbComboBoxInfo.DbConfigElementIndex].Attributes["value"].Value);

            // Nearest-value search: it starts from the first entry and switches only on a strictly
            // smaller distance, so ties keep the earlier entry. With entries 100, 200 and 300 and
            // a stored 240, the distances 140, 40 and 60 select 200; a stored 150 keeps 100, since
            // 200 is not strictly closer.
            IndicesInfoStruct selectedDbIndicesInfo= (from ele in DbInfoList select ele).FirstOrDefault();
            foreach (IndicesInfoStruct DbVar in DbInfoList)
            {
                if (Math.Abs((int)DbVar.Value - (int)currentDBVal) < Math.Abs((int)selectedDbIndicesInfo.Value - (int)currentDBVal))
                {
                    selectedDbIndicesInfo = DbVar;
                }
            }
            // Written to the field, not the property, so construction neither rewrites the payload
            // nor raises DataModified.
            _selectedDbIndice = selectedDbIndicesInfo;
        }

        private void OnCheckBoxChanged()
        {
            Dictionary<uint, byte[]> payloadDictionary;
            _moduleData.GetAllPIDData(out payloadDictionary);

            // Subscribers get the state, id and payload only when both the payload and a
            // subscriber exist; the module data is rebuilt regardless.
            if (payloadDictionary.ContainsKey(_checkBoxInterfaceId) && OnCheckBoxValueChanged != null)
            {
                OnCheckBoxValueChanged(_isChecked, _checkBoxInterfaceId, payloadDictionary[_checkBoxInterfaceId]);
            }

            _moduleData = new ModuleData(payloadDictionary);
        }

        private void OnSelectedDBValueChanged()
        {
            Dictionary<uint, byte[]> payloadDictionary;
            _moduleData.GetAllPIDData(out payloadDictionary);

            // Without a payload for the interface nothing changes here, though the setter still
            // raises DataModified with the current module data.
            if (payloadDictionary.ContainsKey(_dbComboBoxInfo.InterfaceId))
            {
                //Update the DB config element
                _interfaceOrgXml.ChildNodes[_dbComboBoxInfo.DbConfigElementIndex].Attributes["value"].Value = "0x" + _selectedDbIndice.Value.ToString("X");

                //Update the payload with new db values
                var updatedPayload = XmlParser.CollectBinPayloadForOnePID(_utilsInstance, _interfaceOrgXml, true);

                // The selection was written into the XML in hex, so a value of 4096 becomes
                // "0x1000". If serialization returns null, the module data is left as it was while
                // the XML keeps the new value.
                if (updatedPayload != null)
                {
                    Logger.Instance.LogEx(LogMsgTypes.Information, GetType().Name, "Payload before Change = " , ConverterUtils.ConvertBytesToHexString(payloadDictionary[_dbComboBoxInfo.InterfaceId]));
                    payloadDictionary[_dbComboBoxInfo.InterfaceId] = updatedPayload;
                    Logger.Instance.LogEx(LogMsgTypes.Information, GetType().Name, "Payload After Change = " , ConverterUtils.ConvertBytesToHexString(payloadDictionary[_dbComboBoxInfo.InterfaceId]));
                    _moduleData = new ModuleData(payloadDictionary);
                }
            }
        }

        private void RaiseDataChangedEvent()
        {
            RaiseDataModifiedEvent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public void ShowDeprecationNotification(bool isModuleDeprecated)
        {
            if (isModuleDeprecated)
            {
                DeprecationNotification = Visibility.Visible;
            } 
            else
            {
                DeprecationNotification = Visibility.Hidden;
            } 
        }
    }

    /// <summary>
    /// Class for holding db combo box meta data info
    /// </summary>
    public class DbComboBoxInfo
    {
        /// <summary>
        /// Immutable once constructed: the interface id, the index of the gain element among the
        /// expanded XML's children, the interface definition and the Q factor are only read
        /// afterwards.
        /// </summary>
        private uint _interfaceId;
        private int _dbConfigElementIndex;
        private System.Xml.XmlNode _interfaceDefinition;
        private int _qFactor;

        public uint InterfaceId
        {
            get { return _interfaceId; }
        }

        public int DbConfigElementIndex
        {
            get { return _dbConfigElementIndex; }
        }

        public System.Xml.XmlNode InterfaceDefinition
        {
            get { return _interfaceDefinition; }
        }

        public int QFactor
        {
            get { return _qFactor; }
        }

        public DbComboBoxInfo(uint interfaceId, int dbConfigElementIndex, System.Xml.XmlNode interfaceDefinition,int qFactor)
        {
            _interfaceId = interfaceId;
            _dbConfigElementIndex = dbConfigElementIndex;
            _interfaceDefinition = interfaceDefinition;
            _qFactor = qFactor;
        }
    }

    /// <summary>
    /// Class for holding combo box info
    /// </summary>
    public class IndicesInfoStruct
    {
        /// <summary>
        /// Name and raw value of one gain entry; Value is what the nearest-value search compares
        /// and what gets written back in hex.
        /// </summary>
        private string _name;
        private uint _value;

        public string Name
        {
            get { return _name; }
        }

        public uint Value
        {
            get { return _value; }
        }

        public IndicesInfoStruct(string name, uint value)
        {
            _name = name;
            _value = value;
        }
    }
}
