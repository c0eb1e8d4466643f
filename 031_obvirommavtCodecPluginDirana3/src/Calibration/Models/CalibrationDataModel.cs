using System;
using System.Linq;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using obviro.mm.avt.CodecPlugin.Dirana3.MVVMUtility.ViewModel;
using System.Xml;
using obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.ViewModels;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;

using obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Calibration.Models
{
    /// <summary>
    /// Class defines a the calibration model which interacts between Host and Plugin.
    /// Model wraps Device, Table, Data indexes and calibration data.
    /// It pushes all the changes to the host and co-ordinates with all the data modified
    /// in the plugin
    /// </summary>
    public class CalibrationDataModel
    {
        /// <summary>
        /// Tag Used for Logging the information in Plugin
        /// </summary>
        private const string LOGTAG = "CP_Dirana3";

        /// <summary>
        /// Defines the None selected topology identifier.
        /// </summary>
        private const uint NONE_TOPOLOGY_ID = 0x00;
        /// <summary>
        /// Defines the Global property data identifier for gain range
        /// </summary>
        public const uint GAIN_RANGE_GLOBAL_PID = 0x0001314C;
        /// <summary>
        /// Defines the Global property data identifier for list of the topolgy sequences
        /// </summary>
        public const uint MODULE_SEQUENCE_GLOBAL_PID = 0x0001314D;

        /// <summary>
        /// Required to maintain the sequence for each device topology
        /// in order to process the calibration data.
        /// </summary>
        private TopologySequencesInfo m_topologySequencesInfo;

        /// <summary>
        /// Devices List in the Calibration Data Model
        /// </summary>
        private List<CalibrationDevice> m_Devices;

        /// <summary>
        /// Topologies Database of the codec.
        /// </summary>
        private ICPH_CDSPTopologyData m_topologyDataHostHandle;

        /// <summary>
        /// Code Model Definitions Data Base such as Table, Device, Topology, Indices, Registers ..etc
        /// </summary>
        private ICDSPDefinitionsDataBase m_definitionsDataBase;

        private Dictionary<uint, Range> m_Gainrange;
        public Dictionary<uint,Range> Gainrange
        {
            get { return m_Gainrange; }
            set { m_Gainrange = value; }
        }
        /// <summary>
        /// Defines the table definition XML in the form of DOM Document.
        /// </summary>
        private XmlDocument m_tableDefinitionsXml;
        /// <summary>
        /// Maintains the Gain Type To IdValue mappings.
        /// </summary>
        private Dictionary<GAIN_TYPE, uint> m_gainTypeToIdValueMap;

        /// <summary>
        /// Notification list, consists of all dependent view models
        /// </summary>
        private List<IModelDependentViewModel> m_modelObservers;

        /// <summary>
        /// Intializes the Calibration Data Model
        /// </summary>
        /// <param name="topologyDataHostHandle">Handle to topology Data on Host</param>
        /// <param name="definitionsDataBase">Code Model Definitions Data Base such as Table, Device, Topology, Indices, Registers ..etc</param>
        public CalibrationDataModel(ICPH_CDSPTopologyData topologyDataHostHandle, ICDSPDefinitionsDataBase definitionsDataBase, string tableDefinitionsInXml)
        {
            m_topologyDataHostHandle = topologyDataHostHandle;
            m_definitionsDataBase = definitionsDataBase;
            m_Devices = new List<CalibrationDevice>();
            m_tableDefinitionsXml = new XmlDocument();
            m_tableDefinitionsXml.LoadXml(tableDefinitionsInXml);
            m_modelObservers = new List<IModelDependentViewModel>();
            m_Gainrange = new Dictionary<uint, Range>();
            //The Steps need to be followed while Initializing the Calibration Data Model strictly
            InitiliazeGainTypeToIdValueMap(m_tableDefinitionsXml);
            InitializeGainRangesData();
            // Module sequences must be loaded before any device is created or deleted, since those
            // paths call IsTopologyExists on m_topologySequencesInfo.
            InitializeTopologySeqeuncesInfo();
            InitializeExistingDeviceData();
        }

    /// <summary>
        /// Iniltializes the map for gaintype To ID value mappings.
        /// </summary>
        /// <param name="tableDefintionsXml">Table Definitions XML</param>
        private void InitiliazeGainTypeToIdValueMap(XmlNode tableDefintionsXml)
        {
            //Create Instance of the Dictionary of GainType to ID vlaue Mappings
            m_gainTypeToIdValueMap = new Dictionary<GAIN_TYPE, uint>();

            //Taking GAINTYPE Index From Base Table
            XmlNode gainTypeIndex = tableDefintionsXml.SelectSingleNode("DEFINITIONS/INDEX_LIST/INDEX[@name='GainType']");

            //create instance for Enum type and Interface Id
            GAIN_TYPE gainType;
            uint interfaceId;

            //Reading Each Child From the Selected Node
            foreach (XmlNode gainTypeValue in gainTypeIndex.ChildNodes)
            {
                //Converting the string Name to Table_Index Enum
                gainType = (GAIN_TYPE)Enum.Parse(typeof(GAIN_TYPE), gainTypeValue.Attributes["name"].Value);
                //Converting the hex value string to uint value 
                interfaceId = ConverterUtils.ConvertStringToUI32(gainTypeValue.Attributes["ID"].Value);

                //Addding the information to Dictionary
                m_gainTypeToIdValueMap.Add(gainType, interfaceId);
            }
        }

          /// <summary>
        /// Initializes the module sequences.
        /// </summary>
        private bool InitializeTopologySeqeuncesInfo()
        {
            byte[] moduleSeq = null;
            if (m_topologyDataHostHandle.GetGlobalPropertyData(MODULE_SEQUENCE_GLOBAL_PID, out moduleSeq) == true)
            {
                try
                {
                    // A null or malformed payload makes the constructor throw; the fallback builds
                    // an empty sequence list so the model still starts.
                    m_topologySequencesInfo = new TopologySequencesInfo(moduleSeq);
                }
                catch (Exception)
                {
                    //If the Device is already Created, There may be a change in property if this is a new controller
                    //So here, there payload will be NULL, Which Causes an Exception.
                    m_topologySequencesInfo = new TopologySequencesInfo(null);
                    return false;
                }
                return true;
            }
            // When the host has no module sequence property, an empty sequence list is used, as
            // later sequence lookups depend on it being set.
            m_topologySequencesInfo = new TopologySequencesInfo(null);
            return false;
        }

         /// <summary>
        /// Initializes the gain ranges data.
        /// </summary>
        private bool InitializeGainRangesData()
        {
            byte[] gainRangeGlobalProp = null;
            uint[] numValue = new uint[1];
            if (m_topologyDataHostHandle.GetGlobalPropertyData(GAIN_RANGE_GLOBAL_PID, out gainRangeGlobalProp) == true)
            {
                int offset = 0;
                // Each field of the gain range property is read as four bytes in machine byte
                // order: first the entry count, then per entry the gain type, min and max. For
                // example, 2 entries take 4 + 2*12 = 28 bytes.
                Buffer.BlockCopy(gainRangeGlobalProp, offset, numValue, 0, 4);
                offset += 4;

                // Old ranges are cleared only after the count has been read, so a failed host read
                // leaves the earlier ranges in place.
                Gainrange.Clear();

                // The count comes from the payload itself; a payload shorter than 4 + count*12
                // bytes makes BlockCopy throw partway through, leaving only the entries read so
                // far.
                for (int i = 0; i < numValue[0]; i++)
                {
                    uint[] gtype = new uint[1];
                    Buffer.BlockCopy(gainRangeGlobalProp, offset, gtype, 0, 4);
                    offset += 4;
                    int[] Min = new int[1];
                    Buffer.BlockCopy(gainRangeGlobalProp, offset, Min, 0, 4);
                    offset += 4;
                    int[] Max = new int[1];
                    Buffer.BlockCopy(gainRangeGlobalProp, offset, Max, 0, 4);
                    offset += 4;
                    // A gain type that appears more than once keeps its first range; later entries
                    // for that type are skipped instead of throwing.
                    if (!Gainrange.ContainsKey(gtype[0]))
                       Gainrange.Add(gtype[0], new Range(Min[0], Max[0]));
                }
                return true;
            }
           
            return false;
        }

        /// <summary>
        /// Initializes the exisiting device data from the Data Base.
        /// </summary>
        private void InitializeExistingDeviceData()
        {
            //Gets All Devices
            IEnumerator<DeviceDefinition> DevicesEnumerator;
            if (m_topologyDataHostHandle.GetAllExistingDevicesInfo(out DevicesEnumerator) == false) return;
            while (DevicesEnumerator.MoveNext())
            {
                DeviceDefinition device = DevicesEnumerator.Current;
                // Devices without a topology hold no calibration data and are not kept in the
                // model.
                if (device.TopID == NONE_TOPOLOGY_ID)//No Topology Sequence
                {
                    continue;
                }
                //Creates Device with its properties
                CalibrationDevice calibrationDevice = new CalibrationDevice(m_topologyDataHostHandle, m_tableDefinitionsXml, device, Gainrange, m_gainTypeToIdValueMap);
                m_Devices.Add(calibrationDevice);
            }

            //Initialize Each Table with associated Data
            //Reads all the Tables such as Module, Instance, Register Tables etc from XML
            XmlNode TableListNode = m_tableDefinitionsXml.SelectSingleNode("//TABLE_LIST");
            foreach (XmlNode Table in TableListNode.ChildNodes)
            {
                //Reads All the Data from Table
                uint TableID = ConverterUtils.ConvertStringToUI32(Table.Attributes["ID"].Value);
                IEnumerator<CodecPPData> allTableDataEnumerator = null;
                // Every table listed in the definitions is queried, so each stored data row is
                // attached to the device named by its device index.
                if(m_topologyDataHostHandle.GetAllExistingDataInTable(TableID, out allTableDataEnumerator) == true)
                {
                    //Read All Data and Initialize on To Respective Device
                    while(allTableDataEnumerator.MoveNext() == true)
                    {
                        //Finding the Device Based on Device ID Index
                        //Since we are setting the device index as mandatory, It should find only one Device.
                        uint deviceId = allTableDataEnumerator.Current.Indices.IdxIDValMap[TABLE_INDEX.DEVICE];
                        CalibrationDevice device = GetDeviceDefinition(deviceId);
                        // Rows whose device was skipped or is unknown are only logged, not loaded.
                        if(device != null)
                        {
                            device.AddCalibrationData(TableID, allTableDataEnumerator.Current);
                        }
                        else
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Indice Combination Exist in Table. But Device Information is not available for Indices: " + allTableDataEnumerator.Current.Indices.ToString());
                        }
                    }
                }
            }
        }

        public bool SubscribeToChnages(IModelDependentViewModel modelDependentViewModel)
        {
            // The same observer is never added twice, so it is refreshed once per change.
            if (m_modelObservers.Contains(modelDependentViewModel) == true)
            {
                return false;
            }
            m_modelObservers.Add(modelDependentViewModel);
            return true;
        }

        public bool UnsubscribeToChanges(IModelDependentViewModel modelDependentViewModel)
        {
            if (m_modelObservers.Contains(modelDependentViewModel) == false)
            {
                return false;
            }
            return m_modelObservers.Remove(modelDependentViewModel);
        }

        /// <summary>
        /// Notifies all observers from the Notification list
        /// </summary>
        private void NotifyObservers()
        {
            // Observers must not subscribe or unsubscribe from inside OnModelChangedRefresh, as
            // that changes the list during this loop.
            foreach (var modelDependentViewModel in m_modelObservers)
            {
                modelDependentViewModel.OnModelChangedRefresh();
            }
        }

        /// <summary>
        /// Updates the Calibration Data to Device in the Model
        /// which gets override to existing codec pp data
        /// </summary>
        /// <param name="tableid">Table ID</param>
        /// <param name="CPData">Codec PP Data</param>
        public void UpdateCalibrationData(uint tableid, CodecPPData CPData)
        {
            Indices indices = CPData.Indices;

            uint deviceId = indices.IdxIDValMap[TABLE_INDEX.DEVICE];

            //Finds the Device Definition for the Device ID In the Indices.
            CalibrationDevice calibrationDevice = GetDeviceDefinition(deviceId);
            // The data is pushed to the host even when no device in the model matches its device
            // index.
            if (calibrationDevice != null)
            {
                calibrationDevice.SetCalibrationData(tableid, CPData);
            }

            //Updates all the data to QACT
            UpdateDataChangeToQACT(tableid, CPData);
        }

        /// <summary>
        /// Updates calibration data to the QACT Host
        /// </summary>
        /// <param name="tableid">Table ID</param>
        /// <param name="CPData">Codec Data</param>
        public void UpdateDataChangeToQACT(uint tableid, CodecPPData CPData)
        {
            m_topologyDataHostHandle.SetCodecPPData(tableid, CPData);
        }

        /// <summary>
        /// Gets the Device Definition for the Device ID
        /// </summary>
        /// <param name="deviceId">Device ID</param>
        /// <returns>Calibration Device corresponding to Device Id</returns>
        public CalibrationDevice GetDeviceDefinition(uint deviceId)
        {
            // Returns null when no device has the ID; callers treat null as "not in the model".
            return m_Devices.Find(delegate(CalibrationDevice device) { return (device.DeviceDef.DeviceID == deviceId); });
        }

        /// <summary>
        /// Creates new calibration device.
        /// </summary>
        /// <param name="definitionsDataBase">Code Model Definitions Data Base</param>
        /// <param name="deviceDefinition">Device properties</param>
        /// <returns>Returns the the outcome of new device creation</returns>
        public bool CreateDevice(ICDSPDefinitionsDataBase definitionsDataBase, DeviceDefinition deviceDefinition)
        {
            bool retVal = true;
            // A device with no topology is reported as created, without adding anything to the
            // model or host.
            if (deviceDefinition.TopID == NONE_TOPOLOGY_ID)
            {
                return true;
            }
            //Create New Device
            CalibrationDevice calibrationDevice = new CalibrationDevice(m_topologyDataHostHandle, m_tableDefinitionsXml, deviceDefinition, Gainrange, m_gainTypeToIdValueMap);
            if (calibrationDevice.InitializeDeviceProperties(definitionsDataBase) == false)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to Initialize Device with its properties where Device ID: " + calibrationDevice.DeviceDef.DeviceID + " Device Name: " + calibrationDevice.DeviceDef.DeviceName);
                return false; 
            }
           
            // The module sequence is registered before default data is built, so the host property
            // already lists this topology when its data arrives.
            if (AddModuleSequenceToGlobalProperty(deviceDefinition.TopID) == false)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to Update Global Property with its Module Sequence where Device ID: " + calibrationDevice.DeviceDef.DeviceID + " Device Name: " + calibrationDevice.DeviceDef.DeviceName);
                return false;
            }

            //Initialize Device With Default Data.
            if (InitializeDeviceWithDefaultData(calibrationDevice) == false)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to Initialize Device with its Default Data where Device ID : " + calibrationDevice.DeviceDef.DeviceID + " Device Name: " + calibrationDevice.DeviceDef.DeviceName);
                return false;
            }
            // Default data is added to the host one row at a time; a failed row is logged and the
            // rest are still tried, so the result can be false with partial data stored.
            foreach (var table in calibrationDevice.TableList)
            {
                foreach (var CPData in table.PPData.CodecPPDataList)
                {
                        if (m_topologyDataHostHandle.AddCodecPPData(table.TableDef.TableID, CPData) == false)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to Add Codec DSP Data for Table ID: " + table.TableDef.TableID + " Indices: " + CPData.Indices.ToString());
                            retVal = false;
                        }
                }
            }
            NotifyObservers();
            return retVal;
        }

        /// <summary>
        /// Initializes the device with the default data.
        /// </summary>
        /// <param name="calibrationDevice">Calibration Device</param>
        /// <returns>Returns Boolean outcome to specify that the operation is successfull or not.</returns>
        private bool InitializeDeviceWithDefaultData(CalibrationDevice calibrationDevice)
        {
            ReadOnlyCollection<CalibrationTable> tableList = calibrationDevice.TableList;
            //If Device is already exists, Returns already device, unable to create as duplicate
            if (GetDeviceDefinition(calibrationDevice.DeviceDef.DeviceID) != null)
            {
                return false;
            }
            //If Device is not existing, 
            //1. Creates Device 
            //2. Gets Default Data for Device.
            //3. Initializes to Device in Model
            //4. Pushes the Data into Host

            List<CodecPPData> initialData;
            byte[] defaultData;
            foreach (var table in tableList) //Each Table
            {
                // All rows of a table get their default payload before any user parameter is sent,
                // because the second loop sends those payloads to the codec.
                initialData = calibrationDevice.GetIndicesForaNewTable(table.TableDef.TableID); //Get primitive required indices and create list of codecpp datas
                foreach (var CPData in initialData) //Each codec pp data of the table
                {
                    defaultData = GetDefaultData(table.TableDef.TableID, CPData.Indices, calibrationDevice.DeviceDef);
                    if (defaultData != null)
                    {
                        CPData.PayLoad = defaultData;
                        calibrationDevice.AddCalibrationData(table.TableDef.TableID, CPData);
                    }
                    else
                    {
                        // A missing default aborts creation midway; the device is not added to
                        // m_Devices, but rows already filled stay on the device object.
                        return false;
                    }
                }
                foreach (var CPData in initialData) //Each codec pp data of the table
                {
                    TableDefinition tableDefinition = calibrationDevice.GetTableDefinition(table.TableDef.TableID).TableDef;
                    string strcookie = null;
                    // Only user parameter rows trigger the IOCTL round trip, and the CDC rows read
                    // back overwrite the matching entries in the device.
                    if (IsUserParam(CPData.Indices.IdxIDValMap[TABLE_INDEX.PARAM]))
                    {
                        List<CodecPPData> allCodecPPData = GetCDCCodecPPDataBasedOnUserParamData(tableDefinition, ref strcookie, CPData);
                        foreach (CodecPPData codecPPData in allCodecPPData)
                        {
                            calibrationDevice.SetCalibrationData(table.TableDef.TableID, codecPPData);
                        }
                    }
                }
            }
            m_Devices.Add(calibrationDevice);
            NotifyObservers();
            return true;
        }

        /// <summary>
        /// Topology module sequences list holds the all module sequence intialized.
        /// </summary>
        /// <param name="topologyId">Topology ID</param>
        /// <returns>Returns the the outcome of operation</returns>
        private bool AddModuleSequenceToGlobalProperty(uint topologyId)
        {
            // A topology already in the list is not added again, so several devices can share one
            // sequence entry.
            if (m_topologySequencesInfo.IsTopologyExists(topologyId) == false)
            {
                TopologyDefinition topologyDefinition = m_definitionsDataBase.GetTopologyDataBase(CodecBlocks.CB_CDSP).GetTopologyByID(topologyId);
                if (topologyDefinition == null)
                {
                    return false;
                }
                TopologySequence newTopologySequence = new TopologySequence(topologyId, topologyDefinition.ModuleList);
                if (m_topologySequencesInfo.AddTopologySequence(newTopologySequence) == true)
                {
                    // The whole sequence list is rewritten to the host each time, not just the new
                    // entry.
                    return m_topologyDataHostHandle.SetGlobalPropertyData(MODULE_SEQUENCE_GLOBAL_PID, m_topologySequencesInfo.GeneratePayload());
                }
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Gets the default calibration data for the Indices from the DefaultDataManager.
        /// </summary>
        /// <param name="tableid">Table ID</param>
        /// <param name="indices">Indices</param>
        /// <returns>Byte Array equivalent to Calibration data</returns>
        private byte[] GetDefaultData(uint tableid, Indices indices, DeviceDefinition deviceDefinition)
        {
            uint interfaceId = indices.IdxIDValMap[TABLE_INDEX.PARAM];
            PIDDefinition PIDDef = m_definitionsDataBase.GetPIDDataBase().GetPIDByID(interfaceId);
            // Custom PIDs take their default from the hex string in the definition, without
            // consulting DefaultDataManager.
            if (PIDDef.IsCustomPIDDefinition == true)
            {
                return ConverterUtils.ConvertHexStringToBytes(PIDDef.DefaultValueString);
            }
            
            // A null result is logged and returned, so the caller treats it as a failure.
            byte[] defValues = DefaultDataManager.GetDefaultCalData(tableid, indices.IdxIDValMap, NONE_TOPOLOGY_ID, deviceDefinition);
            if (defValues == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to fetch Default Data for the Indice: " + indices.ToString());
            }

            return defValues;
        }

        /// <summary>
        /// Sends the payload of a user parameter to the codec and reads back
        /// the data of each of its CDC parameters.
        /// </summary>
        /// <param name="userParamCodecPPData">Codec PP Data of the User Parameter</param>
        /// <returns>List of Codec PP Data read for the CDC parameters</returns>
        private List<CodecPPData> GetCDCCodecPPDataBasedOnUserParamData(TableDefinition tableDefinition, ref string strcookie, CodecPPData userParamCodecPPData)
        {
            List<CodecPPData> resultantCDCCodecPPData = new List<CodecPPData>();

            //Data Structures required to send the data
            byte[] iResponse = null;
            uint nMaxResponseSize = 0;
            uint nIoctl = 0;

            // The clone keeps the user parameter's indices, while the raw array below is reused
            // and changed for each CDC request.
            Indices indices = userParamCodecPPData.Indices.Clone();
            uint[] rawIndices = userParamCodecPPData.Indices.GetRawIndiceValues(tableDefinition.TableIndicesList).ToArray();
            Dictionary<string, uint> userCmdNameToIDMap = GetUserCommands();

            // "SetData" and "GetData" must be defined in the user command list, or the dictionary
            // lookup throws.
            nIoctl = userCmdNameToIDMap["SetData"];
            
            int retVal = DataCalibrationViewModel.QCPluginIOCTL
                                (
                                    nIoctl,
                                    ref strcookie,
                                    rawIndices,
                                    userParamCodecPPData.PayLoad,
                                    (uint)userParamCodecPPData.PayLoad.Length,
                                    ref iResponse,
                                    ref nMaxResponseSize
                                );
            // CDC parameters are read back only when the codec accepts the user parameter payload;
            // otherwise the result is empty.
            if (retVal == 0)
            {
                //Get CDC Infor
                uint nUserPID = rawIndices[rawIndices.Length - 1];
                Dictionary<uint, uint> cdcParamIdsToPayloadLengthMap;
                GetCDCInfo(nUserPID, out cdcParamIdsToPayloadLengthMap);
                foreach (var trackId in cdcParamIdsToPayloadLengthMap.Keys)
                {
                    nIoctl = userCmdNameToIDMap["GetData"];
                    rawIndices[rawIndices.Length - 1] = trackId;
                    // The response buffer is sized from the CDC payload length recorded in the
                    // definitions for that parameter.
                    iResponse = new byte[cdcParamIdsToPayloadLengthMap[trackId]];
                    uint respSize = 0;
                    // A failed read for one CDC parameter skips only that parameter.
                    if (DataCalibrationViewModel.QCPluginIOCTL(nIoctl, ref strcookie, rawIndices, null, (uint)iResponse.Length, ref iResponse, ref respSize) == 0)
                    {
                        CodecPPData cdcCodecPPData = new CodecPPData(indices);
                        cdcCodecPPData.Indices.SetIndexValue(TABLE_INDEX.PARAM, trackId);
                        cdcCodecPPData.PayLoad = iResponse;
                        resultantCDCCodecPPData.Add(cdcCodecPPData);
                    }
                }
            }
            return resultantCDCCodecPPData;
        }

        /// <summary>
        /// Updates the Entire Calibration Device Properties
        /// </summary>
        /// <param name="deviceDefinition">Device Definition</param>
        /// <param name="updateDeviceProperties">Device Properties behind the Update</param>
        /// <returns></returns>
        public bool UpdateDeviceProperties(DeviceDefinition deviceDefinition, IList<DEVICE_PROPERTY> updateDeviceProperties)
        {
            //Find the Calibration Device
            CalibrationDevice calibrationDevice = GetDeviceDefinition(deviceDefinition.DeviceID);
            if (calibrationDevice != null)
            {
                bool retVal = false;
                // Setting the topology to none is handled as a delete that also clears the
                // combinations on the host.
                if ((updateDeviceProperties.Contains(DEVICE_PROPERTY.TOPOLOGY) == true) &&
                    (deviceDefinition.TopID == NONE_TOPOLOGY_ID)
                   )
                {
                    //Delete Device
                    return DeleteDevice(deviceDefinition.DeviceID, true);
                }
                //Update Device Properties.
                uint oldTopID = calibrationDevice.DeviceDef.TopID;
                retVal = calibrationDevice.UpdateDeviceProperties(m_definitionsDataBase, deviceDefinition, updateDeviceProperties);
                if (retVal == true)
                {
                    if (updateDeviceProperties.Contains(DEVICE_PROPERTY.TOPOLOGY) == true)
                    {
                        //Remove the Old Topology from the Module Sequence List
                        DeleteModuleSequenceFromGlobalProperty(oldTopID);

                        //Add the New Topology to the Module Sequence List
                        AddModuleSequenceToGlobalProperty(deviceDefinition.TopID);
                    }
                    NotifyObservers();
                }
                return retVal;
            }
            else
            {
                // An unknown device that now has a topology is created as new; one without a
                // topology needs no action.
                if (deviceDefinition.TopID != NONE_TOPOLOGY_ID)
                {
                    //Create New Device
                    return CreateDevice(m_definitionsDataBase, deviceDefinition);
                }
                return true;
            }
        }

        /// <summary>
        /// Edits the Editable parameters such as DeviceId.
        /// </summary>
        /// <param name="oldDeviceId">Current Device ID</param>
        /// <param name="newDeviceId">New Device ID</param>
        /// <returns></returns>
        public bool EditDeviceId(uint oldDeviceId, uint newDeviceId)
        {
            //Find the Calibration Device
            CalibrationDevice calibrationDevice = m_Devices.Find(delegate(CalibrationDevice device) { return (device.DeviceDef.DeviceID == oldDeviceId); });
            if (calibrationDevice == null)
            {
                // An unknown old ID is not treated as an error.
                return true;
            }

            return calibrationDevice.UpdateDeviceId(newDeviceId);
        }

        /// <summary>
        /// Deletes the Device based on its ID
        /// </summary>
        /// <param name="deviceId">Device Id against which Delete is Expected</param>
        public bool DeleteDevice(uint deviceId)
        {
            // Public deletes leave the host combinations to the device's own rules; only a
            // topology change forces their removal.
            return DeleteDevice(deviceId, false);
        }

        /// <summary>
        /// Deletes the Device based on its ID
        /// </summary>
        /// <param name="deviceId">Device Id against which Delete is Expected</param>
        /// <param name="deleteCombinationsOnHostSide">Delete the list of combinations on host side even if there are no device ids on the plugin side</param>
        private bool DeleteDevice(uint deviceId, bool deleteCombinationsOnHostSide)
        {
            CalibrationDevice calibrationDevice = GetDeviceDefinition(deviceId);
            if (calibrationDevice != null)
            {
                //Remove All Calibration Data
                if (calibrationDevice.DeleteCalibration(deleteCombinationsOnHostSide) == false)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to delete Calibration Data Properly for Device with Device ID: " + deviceId);
                    return false;
                }

                //Remove Device from List
                if (m_Devices.Remove(calibrationDevice) == false)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to remove a device with Device ID: " + deviceId + " from the list of Devices");
                    return false;
                }

                // The device is removed from the list first, so the shared-topology check in
                // DeleteModuleSequenceFromGlobalProperty no longer counts it.
                DeleteModuleSequenceFromGlobalProperty(calibrationDevice.DeviceDef.TopID);
                NotifyObservers();
                return true;
            }

            Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to find a device with Device ID: " + deviceId + ". The Device Topology may be equal to " + NONE_TOPOLOGY_ID + ".");
            // A missing device counts as success, since devices with no topology are never kept.
            return true;
        }

        /// <summary>
        /// Deletes module sequence from global property.
        /// </summary>
        /// <param name="topologyId">The topology identifier.</param>
        /// <returns></returns>
        private bool DeleteModuleSequenceFromGlobalProperty(uint topologyId)
        {
            if (m_topologySequencesInfo.IsTopologyExists(topologyId) == true)
            {
                //Check if any other device is having this Topology
                CalibrationDevice calibrationDevice = m_Devices.Find(device => device.DeviceDef.TopID == topologyId);
                if (calibrationDevice != null)
                {
                    //Some Device is still referring to this Topology
                    return true;
                }

                if (m_topologySequencesInfo.DeleteTopologySequence(topologyId) == true)
                {
                    return m_topologyDataHostHandle.SetGlobalPropertyData(MODULE_SEQUENCE_GLOBAL_PID, m_topologySequencesInfo.GeneratePayload());
                }
            }
            // False is also returned when the topology was not in the list.
            return false;

        }

        /// <summary>
        /// Updates the calibration devices and the host when a global property changes.
        /// </summary>
        /// <param name="propertyID">Global property identifier</param>
        /// <returns>returns the outcome whether the operation is successful or not</returns>
        public bool UpdateDeviceOnGlobalPropertychange(uint propertyID)
        {
            List<byte> globalPropertyData = new List<byte>();
            if (propertyID == GAIN_RANGE_GLOBAL_PID)
            {
                foreach (var device in m_Devices)
                {
                    device.UpdateTablesWithPropertyUpdate(m_definitionsDataBase, Gainrange);
                }

                if (m_topologyDataHostHandle != null)
                {
                    // The written layout matches the one read at startup: count, then gain type,
                    // min and max as four bytes each.
                    globalPropertyData.AddRange(BitConverter.GetBytes(Gainrange.Count));
                    foreach (uint key in Gainrange.Keys)
                    {
                        globalPropertyData.AddRange(BitConverter.GetBytes(key));
                        globalPropertyData.AddRange(BitConverter.GetBytes(Gainrange[key].min));
                        globalPropertyData.AddRange(BitConverter.GetBytes(Gainrange[key].max));
                        
                    }
                }

                
            }
            // For any property other than gain range, an empty payload is written to the host.
            if (m_topologyDataHostHandle.SetGlobalPropertyData(propertyID, globalPropertyData.ToArray()))
            {
                NotifyObservers();
                return true;
            }
            return false;

        }
        #region
        /// <summary>
        /// Gets all the calibration devices.
        /// </summary>
        /// <returns>Returns the list of all calibrated devices.</returns>
        public List<CalibrationDevice> GetAllCalibrationDevices()
        {
            // The live list is returned, so changes made by callers affect the model directly.
            return m_Devices;
        }

        public void SortCalibrationDevices()
        {
            foreach (var calibrationDevice in m_Devices)
            {
                calibrationDevice.SortCalibrationTable();
            }
        }

        /// <summary>
        /// Gets CDC info.
        /// </summary>
        /// <param name="nUserPid">The user pid.</param>
        /// <param name="cdcParamIdsToPayloadLengthMap">The CDC parameter ids to payload length map.</param>
        internal void GetCDCInfo(uint nUserPid, out Dictionary<uint, uint> cdcParamIdsToPayloadLengthMap)
        {
            m_definitionsDataBase.GetPIDDataBase().GetCDCInfo(nUserPid, out cdcParamIdsToPayloadLengthMap);
        }

        /// <summary>
        /// Determines whether the interface id is user param or not.
        /// </summary>
        /// <param name="interfaceId">The interface id.</param>
        /// <returns>
        ///   <c>true</c> if [is user param] [the specified interface id]; otherwise, <c>false</c>.
        /// </returns>
        internal bool IsUserParam(uint interfaceId)
        {
            return m_definitionsDataBase.GetPIDDataBase().IsUserParam(interfaceId);
        }

        /// <summary>
        /// Gets all user commands as a dictionary.
        /// </summary>
        /// <returns>returns the depcitionary of each user command name to its equivalent ioctl value.</returns>
        internal Dictionary<string, uint> GetUserCommands()
        {
            Dictionary<string, uint> retVal = new Dictionary<string, uint>();

            //Reading All the Commands Defined in XML File.
            XmlNode userCommandListNode = m_tableDefinitionsXml.SelectSingleNode("DEFINITIONS/USER_COMMAND_LIST");
            foreach (XmlNode userCommandNode in userCommandListNode.ChildNodes)
            {
                // A repeated command name keeps its first ID.
                if (!retVal.ContainsKey(userCommandNode.Attributes["name"].Value))
                {
                    retVal.Add(userCommandNode.Attributes["name"].Value, ConverterUtils.ConvertStringToUI32(userCommandNode.Attributes["ID"].Value));
                }
            }

            return retVal;
        }

        /// <summary>
        /// The below method is responsible for updating the update item to the codec
        /// </summary>
        /// <param name="tableDefinition">TABLE DEFINITON</param>
        /// <param name="strcookie">Cookie passed to the IOCTL calls</param>
        /// <param name="codecPPData">Codec PP Data of the User Parameter</param>
        public void UpdateUserCalibrationData(TableDefinition tableDefinition, ref string strcookie, CodecPPData codecPPData)
        {
            byte[] iResponse = null;
            uint nMaxResponseSize = 0;
            uint nIoctl = 0;
            Indices indices = codecPPData.Indices.Clone();
            uint[] rawIndices = codecPPData.Indices.GetRawIndiceValues(tableDefinition.TableIndicesList).ToArray();
            Dictionary<string, uint> userCmdNameToIDMap = GetUserCommands();
            nIoctl = userCmdNameToIDMap["SetData"];
            // After the codec accepts the payload, each CDC parameter is read back and stored
            // through UpdateCalibrationData, which updates both the device and the host.
            int retVal = DataCalibrationViewModel.QCPluginIOCTL(
                                    nIoctl,
                                    ref strcookie,
                                    rawIndices,
                                    codecPPData.PayLoad,
                                    (uint)codecPPData.PayLoad.Length,
                                    ref iResponse,
                                    ref nMaxResponseSize);
            if (retVal == 0)
            {
                                        // The last raw index is the user PID and is replaced by
                                        // each CDC ID in turn.
                                        uint nUserPID = rawIndices[rawIndices.Length-1];
                                        Dictionary<uint, uint> cdcParamIdsToPayloadLengthMap;
                                        GetCDCInfo(nUserPID, out cdcParamIdsToPayloadLengthMap);
                                        foreach (var trackId in cdcParamIdsToPayloadLengthMap.Keys)
                                        {
                                            nIoctl = userCmdNameToIDMap["GetData"];
                                            rawIndices[rawIndices.Length-1] = trackId;
                                            iResponse = new byte[cdcParamIdsToPayloadLengthMap[trackId]];
                                            uint respSize = 0;
                                            retVal = DataCalibrationViewModel.QCPluginIOCTL(nIoctl, ref strcookie, rawIndices, null, (uint)iResponse.Length, ref iResponse, ref respSize);
                                            if (retVal == 0)
                                            {
                                                CodecPPData cdcCodecPPData = new CodecPPData(indices);                                                
                                                cdcCodecPPData.Indices.SetIndexValue(TABLE_INDEX.PARAM, trackId);
                                                cdcCodecPPData.PayLoad = iResponse;
                                                UpdateCalibrationData(tableDefinition.TableID, cdcCodecPPData);
                                            }
                                        }
            }

        }

        #endregion

    }

}
