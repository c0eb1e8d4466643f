/*
 * Holds the editable properties of one device for a designer view and converts them back into a
 * DeviceProperties object. It is built either from an existing DeviceProperties, resolving channel
 * configuration and direction to name/ID pairs by XPath lookups in two XML list nodes, or from a
 * bare name and id with no direction or channel. Alongside, it keeps a map from paired device ids
 * to their associated module ids and a separate list of module ids associated with the device
 * itself. GetDevicePropertiesObject writes name, direction, channel config and, for a Tx
 * direction, the paired ids back out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib.ConverterUtility;


namespace obviro.mm.avt.ObteRa.Designers.DeviceDesigners.WHSDeviceDesignerNS.ViewModel
{
    class DevicePropertiesViewModel : INotifyPropertyChanged
    {
        #region Data

        //Key = DeviceId, Value = List of Module Ids
        Dictionary<uint, List<uint>> _pairedDeviceIdToAssocicatedModulesMap;
        /// <summary>
        /// Created once in the private constructor and then only mutated in place, so references
        /// handed out by GetAssociatedModuleIdsList stay current.
        /// </summary>
        List<uint> _associatedModuleIdsList;

        XmlNode _deviceDirectionsListNode;
        XmlNode _deviceChannelsListNode;

        #endregion

        #region ViewModel Properties

        public string DeviceName
        {
            get
            {
                return _deviceName;
            }
            set
            {
                _deviceName = value;
                RaisePropertyChanged("DeviceName");
            }
        }

        public uint DeviceId
        {
            get { return _deviceId; }
        }

        /// <summary>
        /// GetDevicePropertiesObject parses this string rather than _deviceId, so an edit here
        /// changes the id written back, while the DeviceId property keeps the constructor value.
        /// </summary>
        public string DeviceIdStr
        {
            get { return _deviceIdStr; }
            set
            {
                _deviceIdStr = value;
                RaisePropertyChanged("DeviceId");
            }
        }

        public Visibility Visibility
        {
            get
            {
                return _visibility;
            }
            set
            {
                _visibility = value;
                RaisePropertyChanged("Visibility");
            }
        }

        public NameIdViewModel DeviceDirection
        {
            get
            {
                return _deviceDirection;
            }
            set
            {
                _deviceDirection = value;
                RaisePropertyChanged("DeviceDirection");
            }
        }

        public NameIdViewModel DeviceChannelConfig   
        {
            get
            {
                return _deviceChannelConfig;
            }
            set
            {
                _deviceChannelConfig = value;
                RaisePropertyChanged("DeviceChannelConfig");
            }
        }

        #endregion

        #region Private fields

        private string _deviceName;
        private uint _deviceId;
        private string _deviceIdStr;
        private Visibility _visibility;
        private NameIdViewModel _deviceDirection;
        private NameIdViewModel _deviceChannelConfig;

        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Chains to the private constructor first so the XML nodes are stored before
        /// InitializeViewModel searches them.
        /// </summary>
        public DevicePropertiesViewModel(DeviceProperties deviceProperties, XmlNode deviceDirectionsListNode, XmlNode deviceChannelsListNode)
            : this(deviceDirectionsListNode, deviceChannelsListNode)
        {
            InitializeViewModel(deviceProperties);
        }

        private void InitializeViewModel(DeviceProperties deviceProperties)
        {
            _deviceName = deviceProperties.GetDeviceName();
            _deviceId = deviceProperties.DeviceId;
            _deviceIdStr = ConverterUtils.ConvertIDUInt32ToStr(deviceProperties.DeviceId);

            //Init Channel config data
            string channelIdStr = ConverterUtils.ConvertIDUInt32ToStr(deviceProperties.GetChannelConfig());
            // Matches the CHANNEL element by its ID attribute; if none matches, SelectSingleNode
            // returns null, the Attributes access throws and the exception leaves the constructor.
            XmlNode channelNodePath = _deviceChannelsListNode.SelectSingleNode(ConverterUtils.GetXmlPath("CHANNEL", "ID", channelIdStr));
            _deviceChannelConfig = new NameIdViewModel(channelNodePath.Attributes["name"].Value, ConverterUtils.ConvertIDStrToUInt32(channelNodePath.Attributes["ID"].Value));            

            //Init direction
            string directionIdStr = deviceProperties.GetDirection().ToString();
            // Unlike the channel lookup, direction is matched on the name attribute against
            // GetDirection().ToString(); the ID is then read from the found element.
            XmlNode directionNode = _deviceDirectionsListNode.SelectSingleNode(ConverterUtils.GetXmlPath("DEVICE_TYPE", "name", directionIdStr));
            _deviceDirection = new NameIdViewModel(directionNode.Attributes["name"].Value, ConverterUtils.ConvertIDStrToUInt32(directionNode.Attributes["ID"].Value));

            _pairedDeviceIdToAssocicatedModulesMap = new Dictionary<uint, List<uint>>();
        }

        /// <summary>
        /// Direction and channel stay null until set through their properties, and
        /// GetDevicePropertiesObject needs both because it reads their Id.
        /// </summary>
        public DevicePropertiesViewModel(string deviceName, uint deviceId, XmlNode deviceDirectionsListNode, XmlNode deviceChannelsListNode)
            : this(deviceDirectionsListNode, deviceChannelsListNode)
        {
            _deviceName = deviceName;
            _deviceId = deviceId;
            _deviceIdStr = ConverterUtils.ConvertIDUInt32ToStr(deviceId);
            _deviceDirection = null;
            _deviceChannelConfig = null;
            _pairedDeviceIdToAssocicatedModulesMap = new Dictionary<uint, List<uint>>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        private DevicePropertiesViewModel(XmlNode deviceDirectionsListNode, XmlNode deviceChannelsListNode)
        {
            _deviceChannelsListNode = deviceChannelsListNode;
            _deviceDirectionsListNode = deviceDirectionsListNode;
            _associatedModuleIdsList = new List<uint>();
        }

        /// <summary>
        /// Returns a copy of the keys, so changes to the returned list leave the map untouched.
        /// </summary>
        public List<uint> GetPairedDeviceIdsList()
        {
            return new List<uint>(_pairedDeviceIdToAssocicatedModulesMap.Keys);
        }

        /// <summary>
        /// Each id gets an empty module list; a duplicate id makes Dictionary.Add throw after the
        /// earlier ids were added, leaving the map partly filled.
        /// </summary>
        public void SetPairedDeviceIdsList(List<uint> pairedIdsList)
        {
            _pairedDeviceIdToAssocicatedModulesMap.Clear();
            pairedIdsList.ForEach((item) => { _pairedDeviceIdToAssocicatedModulesMap.Add(item, new List<uint>()); });
        }

        /// <summary>
        /// Stores a copy of the module ids, so later changes to the caller's list do not show here;
        /// throws if deviceId is already paired.
        /// </summary>
        public void AddPairedDeviceId(uint deviceId, IList<uint> associatedModuleIdsList)
        {
            _pairedDeviceIdToAssocicatedModulesMap.Add(deviceId, new List<uint>(associatedModuleIdsList));
        }

        /// <summary>
        /// Removing an id that is not paired does nothing.
        /// </summary>
        public void RemoveDevicePairAssociation(uint deviceId)
        {
            _pairedDeviceIdToAssocicatedModulesMap.Remove(deviceId);
        }

        /// <summary>
        /// Returns the stored list itself, so callers can edit it in place; null means the id is
        /// not paired, while an empty list means paired with no modules.
        /// </summary>
        public IList<uint> GetDevicePairAssociatedModuleIdsList(uint pairedDeviceId)
        {
            if (_pairedDeviceIdToAssocicatedModulesMap.ContainsKey(pairedDeviceId))
            {
                return _pairedDeviceIdToAssocicatedModulesMap[pairedDeviceId];
            }

            return null;
        }

        /// <summary>
        /// An unpaired id is ignored, so this never adds a pair.
        /// </summary>
        public void SetDevicePairAssociatedModuleIdsList(uint pairedDeviceId, IList<uint> associatedModuleIdsList)
        {
            if (_pairedDeviceIdToAssocicatedModulesMap.ContainsKey(pairedDeviceId))
            {
                _pairedDeviceIdToAssocicatedModulesMap[pairedDeviceId].Clear();
                _pairedDeviceIdToAssocicatedModulesMap[pairedDeviceId].AddRange(associatedModuleIdsList);
            }
        }

        public List<uint> GetAssociatedModuleIdsList()
        {
            return _associatedModuleIdsList;
        }

        public void SetAssociatedModulesIdsList(IList<uint> associatedModuleIdsList)
        {
            _associatedModuleIdsList.Clear();
            _associatedModuleIdsList.AddRange(associatedModuleIdsList);
        }

        public DeviceProperties GetDevicePropertiesObject()
        {
            try
            {
                // Built from the string form so DeviceIdStr edits take effect.
                uint devId = ConverterUtils.ConvertIDStrToUInt32(_deviceIdStr);
                DeviceProperties deviceProperties = new DeviceProperties(devId, 0);

                deviceProperties.AddPropertyData((uint)DefaultDevicePropertiesEnum.DEFAULT_DEVICE_NAME, new DeviceName(_deviceName));                
              
                deviceProperties.AddPropertyData((uint)DefaultDevicePropertiesEnum.DEFAULT_DEVICE_DIRECTION, new DeviceDirectionInfo(_deviceDirection.Id));
              
                // Case-insensitive, so "TX" also matches; only the map keys are written, not the
                // per-pair module lists.
                if (_deviceDirection.Name.ToLower().Equals("tx"))
                {                    
                    deviceProperties.AddPropertyData((uint)DefaultDevicePropertiesEnum.DEFAULT_PAIRED_RX_DEVICES_LIST, new PairedRxDevicesList(new List<uint>(_pairedDeviceIdToAssocicatedModulesMap.Keys)));
                }

                deviceProperties.AddPropertyData((uint)DefaultDevicePropertiesEnum.DEFAULT_DEVICE_CHANNEL_CONFIG_INFO, new DeviceChannelsInfo(_deviceChannelConfig.Id));

                return deviceProperties;
            }
            catch (Exception ex)
            {
                // Any failure, such as a null direction or channel or an id string that does not
                // convert, ends here: the user sees a message box and the method returns null
                // instead of throwing.
                MessageBox.Show("Unable to Create a DeviceProperties Object due to the following Exception = " + ex.Message, "WHS Device Designer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

            return null;
        }
    }
}
