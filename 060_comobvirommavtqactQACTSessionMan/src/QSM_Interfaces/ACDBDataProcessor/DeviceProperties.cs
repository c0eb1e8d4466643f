using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using System.Diagnostics;
using ResourcesLibrary;
using System.Xml;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using ConverterUtility = obviro.mm.avt.UtilityLib.ConverterUtility;
using TopologyDefinitionNS = obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    /// <summary>
    /// Information of a particular Device in ACDB file.
    /// This includes Device Id, device category and all 
    /// its (Property Id-Property Data) pairs.
    /// </summary>
    public class DeviceProperties : BaseProperties
    {
        private uint m_devId;
        private uint m_categoryId;
        private DeviceCategoryInfo m_devCategory;
        public uint DeviceId
        {
            get { return m_devId; }
        }
        public uint CategoryId
        {
            get { return m_categoryId; }
        }
        public DeviceCategoryInfo DeviceCategory
        {
            get { return m_devCategory; }
        }
        public event GetPropertyDefinitionsDelegate GetPropertyDefinitions;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="devId"> Device Id of the device. </param>
        public DeviceProperties(uint devId, uint categoryId)
        {
            m_devId = devId;
            m_categoryId = categoryId;
            m_devCategory = (DeviceCategoryInfo)categoryId;
        }

        /// <summary>
        /// Returns true as soon as one recognised topology property names a topology the loaded
        /// definitions lack. Each property overwrites the result, so only the last recognised hit
        /// decides it. A null defManager or a device with no such property gives false.
        /// </summary>
        internal bool ValidateProperties(DefinitionsManager defManager)
        {
            bool result = false;
            if (defManager != null)
            {
                foreach (uint key in m_PropertiesMap.Keys)
                {
                    uint pId = key;
                    // Only the topology-bearing property IDs are checked. Every other ID resets
                    // the result to false, so an earlier false never leaks past the switch.
                    switch (pId)
                    {
                        case 0x113AD:
                            {
                                result = IsQwspRequired_AudProcCmnTopId(defManager);
                                break;
                            }
                        case 0x113AF:
                            {
                                result = IsQwspRequired_VocProcCmnTopId(defManager);
                                break;
                            }
                        case 0x113B0:
                        // Both the original and the V2 AFE topology property go through one check,
                        // which picks the property to read from the key it is given.
                        case 0x13150:
                            {
                                result = IsQwspRequired_AfeTopId(defManager, key);
                                break;
                            }
                        case 0x130E0:
                            {
                                result = IsQwspRequired_LSMTopId(defManager);
                                break;
                            }
                        default:
                            {
                                result = false;
                                break;
                            }
                    }//Switch pId

                    // The first device property that needs a workspace file ends the scan.
                    // Remaining properties are not checked.
                    if (result == true)
                    {
                        QSMResult.LogInfo("Need QSWP file for device : " + this.GetDeviceName() + " (" + ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(m_devId) + ")");
                        break;
                    }
                }//loop over m_PropertiesMap keyset

            }
            return result;
        }

        private bool IsQwspRequired_AudProcCmnTopId(DefinitionsManager defManager)
        {
            bool result = false;
            // The property is cast straight to AudioTopologyList, so a device without it yields
            // null here and the foreach below would fail.
            AudioTopologyList list = this.GetAudioTopology();
            DIRECTION dev_dir = this.GetDirection();
            foreach (AudioTopology audTop in list)
            {
                TopologyDefinitionNS.TopologyDefinition topDef = null;
                // Any direction other than RECORD, including NONE and LOW_POWER, is looked up in
                // the audio playback area.
                AREA areaVal = 0;
                if (dev_dir == DIRECTION.TX)
                {
                    areaVal = AREA.AUDIO_COPP_TX;
                }
                else
                {
                    areaVal = AREA.AUDIO_COPP_RX;
                }
                if (defManager != null)
                {
                    defManager.GetTopologyDefinition(areaVal, audTop.TopologyId, out topDef);
                    if (topDef == null)
                    {
                        QSMResult.LogInfo("audTop.TopologyId not found!: " + ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(audTop.TopologyId));
                        result = true;
                        // One missing topology is enough, so the rest of the list is skipped.
                        break;
                    }
                }
            }
            return result;
        }

        private bool IsQwspRequired_VocProcCmnTopId(DefinitionsManager defManager)
        {
            bool result = false;
            // Reached only when the voice topology property exists, but a failed cast still gives
            // null and TopologyId would then throw.
            VoiceTopology voiceTop = this.GetVoiceTopology();
            DIRECTION dev_dir = this.GetDirection();
            TopologyDefinitionNS.TopologyDefinition topDef = null;
            AREA areaVal = 0;
            // As with audio, every direction but RECORD maps to the voice playback area.
            if (dev_dir == DIRECTION.TX)
            {
                areaVal = AREA.VOICE_COPP_TX;
            }
            else
            {
                areaVal = AREA.VOICE_COPP_RX;
            }
            if (defManager != null)
            {
                defManager.GetTopologyDefinition(areaVal, voiceTop.TopologyId, out  topDef);
                if (topDef == null)
                {
                    QSMResult.LogInfo("voiceTop.TopologyId not found!: " + ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(voiceTop.TopologyId));
                    result = true;
                }
            }
            return result;
        }

        private bool IsQwspRequired_AfeTopId(DefinitionsManager defManager, uint pid)
        {
            bool result = false;
            // Stays 0 if pid is neither AFE property. The search then looks for topology ID 0.
            uint topId = 0;
            if (pid == 0x113B0)
            {
                VoiceTopology afeTop = this.GetAfeTopology();
                topId = afeTop.TopologyId;
            }
            else if (pid == 0x13150)
            {
                VoiceTopology afeTopV2 = this.GetAfeTopologyV2();
                topId = afeTopV2.TopologyId;
            }
            DIRECTION dev_dir = this.GetDirection();
            // Stays null for NONE or LOW_POWER, since only RECORD and PLAYBACK pick a list. The
            // check then gives false, as no area can be searched.
            List<IAreaDefinition> list = null;
            AreaDefinitions areaDefs;
            // Unlike the other checks, this one uses defManager without a null test. The caller
            // only guards it at the top of ValidateProperties.
            defManager.GetAreaDefinitions(out areaDefs);
            if (dev_dir == DIRECTION.TX)
            {
                // This is a substring match, so every area whose name contains AFE_TX counts, not
                // just one exact area.
                list = areaDefs.AreaDefs.FindAll(x => x.AreaName.Contains("AFE_TX"));
            }
            else if (dev_dir == DIRECTION.RX)
            {
                list = areaDefs.AreaDefs.FindAll(x => x.AreaName.Contains("AFE_RX"));
            }

            if (list == null)
            {
                return result;
            }
            bool tmpFlag = false;
            foreach (IAreaDefinition temp in list)
            {
                List<TopologyDefinitionNS.ITopologyDefinition> topDefList = temp.TopologyDefList;
                // The topology may be defined in any of the matching areas,
                // so it is deemed present as soon as one of them holds it.

                TopologyDefinitionNS.ITopologyDefinition nAfeTopDef 
                    = topDefList.Find(x => x.TopologyID == topId);
                if (nAfeTopDef != null)
                {
                    tmpFlag = true;
                    break;
                }
            }
            // The topology was found in none of the matching AFE areas, so a workspace file is
            // needed.
            if (tmpFlag == false)
            {
                QSMResult.LogInfo("afeTop.TopologyId not found!: " + ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(topId));
                result = true;
            }
            return result;
        }


        private bool IsQwspRequired_LSMTopId(DefinitionsManager defManager)
        {
            bool result = false;
            AudioTopologyList lsmTopList = this.GetLSMTopology_V2();
            DIRECTION dev_dir = this.GetDirection();
            foreach (AudioTopology lsmTop in lsmTopList)
            {
                TopologyDefinitionNS.TopologyDefinition topDef = null;
                // LSM topologies live in a single area whatever the device direction, so direction
                // is read but not used for the lookup.
                AREA areaVal = AREA.LSM;
                if (defManager != null)
                {
                    defManager.GetTopologyDefinition(areaVal, lsmTop.TopologyId, out topDef);
                    if (topDef == null)
                    {
                        QSMResult.LogInfo("lsmTop.TopologyId not found!: " + ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(lsmTop.TopologyId));
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The mask is compared as a whole value, not bit by bit. 1 is playback, 2 is record and 4
        /// is low power. A combined mask such as 3 falls through to NONE.
        /// </summary>
        private DIRECTION GetDirectionFromMask(uint dirMask)
        {
            DIRECTION dev_dir = DIRECTION.UNKNOWN;
            switch (dirMask)
            {
                case 2:
                    {
                        dev_dir = DIRECTION.TX;
                        break;
                    }
                case 1:
                    {
                        dev_dir = DIRECTION.RX;
                        break;
                    }
                case 4:
                    {
                        dev_dir = DIRECTION.LOW_POWER;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            return dev_dir;
        }

        /// <summary>
        /// Get the Audio Topology Id and the corresponding Bits/Sample 
        /// of the device. 
        /// </summary>
        /// <returns> AudioTopologyInfo object containing the two.
        /// Returns null, if this info is not available.
        /// </returns>
        public AudioTopologyList GetAudioTopology()
        {
            PropertyData pData = this.GetPropertyData(0x113AD);
            AudioTopologyList audioList = (AudioTopologyList)pData;
            return audioList;
        }

        /// <summary>
        /// Get LSM Topology and Bits/Sample of this device.
        /// </summary>
        /// <returns>LSM Topology And Bits per sample 
        /// or null if information is not available.
        /// </returns>
        public AudioTopologyList GetLSMTopology_V2()
        {
            PropertyData pData = this.GetPropertyData(0x130E0);
            AudioTopologyList audioList = (AudioTopologyList)pData;
            return audioList;
        }

        public VfsidDeviceConfigList GetDeviceVfsidList()
        {
            PropertyData pData = this.GetPropertyData(0x12ECD);
            VfsidDeviceConfigList vfsidConfigList = (VfsidDeviceConfigList)pData;
            return vfsidConfigList;
        }

        /// <summary>
        /// Get the Voice Topology Id of the device. 
        /// </summary>
        /// <returns>Voice Topology. Returns null, if this info.
        /// is not available.
        /// </returns>
        public VoiceTopology GetVoiceTopology()
        {
            PropertyData pData = this.GetPropertyData(0x113AF);
            VoiceTopology voiceTop = (VoiceTopology)pData;
            return voiceTop;
        }


        /// <summary>
        /// Get the Gateway Topology Id of the device.
        /// </summary>
        /// <returns>Gateway Topology. Returns null, if this info.
        /// is not available.
        /// </returns>
        public VoiceTopology GetGatewayTopology()
        {
            PropertyData pData = this.GetPropertyData(0x130FD);
            VoiceTopology gatewayTop = (VoiceTopology)pData;
            return gatewayTop;
        }

        /// <summary>
        /// Get the AV Sync Delay of the device.
        /// </summary>
        /// <returns>AVSyncDelay. Returns null, if this info.
        /// is not available.
        /// </returns>
        public AVSyncDelay GetAVSyncDelay()
        {
            PropertyData pData = this.GetPropertyData(0x12EED);
            AVSyncDelay avSync = (AVSyncDelay)pData;
            return avSync;
        }

        /// <summary>
        /// Get AFE Topology Id of the device.
        /// </summary>
        /// <returns>Voice Topology. Returns null, if this info.
        /// is not available.
        /// </returns>
        public VoiceTopology GetAfeTopology()
        {
            PropertyData pData = this.GetPropertyData(0x113B0);
            VoiceTopology voiceTop = (VoiceTopology)pData;
            return voiceTop;
        }

        /// <summary>
        /// Get V2 AFE Topology Id of the device.
        /// </summary>
        /// <returns>Voice Topology. Returns null, if this info.
        /// is not available.
        /// </returns>
        public VoiceTopology GetAfeTopologyV2()
        {
            PropertyData pData = this.GetPropertyData(0x13150);
            VoiceTopology voiceTop = (VoiceTopology)pData;
            return voiceTop;
        }

        /// <summary>
        /// Get LSM Topology Id of the device.
        /// </summary>
        /// <returns>Voice Topology. Returns null, if this info.
        /// is not available.
        /// </returns>
        public VoiceTopology GetLSMTopology()
        {
            PropertyData pData = this.GetPropertyData(0x12E12);
            VoiceTopology voiceTop = (VoiceTopology)pData;
            return voiceTop;
        }

        /// <summary>
        /// Get Direction of this device. ie., whether its a playback,
        /// record or both types of device.
        /// This function checks in property DeviceSpecificInfo (0x000113B7) 
        /// or the device direction property (0x00013260) when DeviceSpecificInfo
        /// is not available.
        /// </summary> 
        /// <returns> DIRECTION </returns> 
        public DIRECTION GetDirection()
        {
            // DeviceSpecificInfo takes priority. The dedicated direction property is read only
            // when it is absent.
            DIRECTION dev_dir = DIRECTION.UNKNOWN;
            DeviceSpecificInfo devSpecInfo = 
                (DeviceSpecificInfo)this.GetPropertyData(0x113B7);

            if(devSpecInfo != null)
            {
            // The payload is parsed lazily, the first time it is needed, using the definitions XML
            // from the owner. If no handler is attached, the unparsed object is read as is.
            if (devSpecInfo.IsParsed == false && GetPropertyDefinitions != null)
            {
                XmlNode defInfo = GetPropertyDefinitions();
                if (devSpecInfo.IsParsed == false)
                {
                    QSM_RESULT result = devSpecInfo.parsePayload(defInfo);
                    // A parse failure reports NONE rather than a partly parsed mask.
                    if (result != QSM_RESULT.SUCCESS)
                        return DIRECTION.UNKNOWN;
                }
            }

            uint DevDirMask = devSpecInfo.GetDirectionMask();
            dev_dir = GetDirectionFromMask(DevDirMask);
            }
            else
            {
                DeviceDirectionInfo devDirInfo =
                    (DeviceDirectionInfo)this.GetPropertyData(0x13260);
                if (devDirInfo != null)
                {
                    return GetDirectionFromMask(devDirInfo.DeviceDirection);
                }
            }

            return dev_dir;
        }


        /// <summary>
        /// Get the Config of Number Of Channels for 
        /// this device.
        /// This function checks in property DeviceSpecificInfo (0x000113B7) 
        /// or the channel count property (0x00013261) when DeviceSpecificInfo
        /// is not available.
        /// </summary> 
        /// <returns> 
        /// channel config  of the device is successful.
        /// 0, in case of failure.
        /// </returns>
        public uint GetChannelConfig()
        {
            // Stays 0 when neither property is present or parsing fails, which is the documented
            // failure value.
            uint numChannels = 0;
            DeviceSpecificInfo devSpecInfo = 
                (DeviceSpecificInfo)this.GetPropertyData(0x113B7);

            if(devSpecInfo != null)
            {
            if (devSpecInfo.IsParsed == false && GetPropertyDefinitions != null)
            {
                XmlNode defInfo = GetPropertyDefinitions();
                if (devSpecInfo.IsParsed == false)
                {
                    QSM_RESULT result = devSpecInfo.parsePayload(defInfo);
                    if (result != QSM_RESULT.SUCCESS)
                        return 0;
                }
            }

            numChannels = devSpecInfo.GetChannelConfig();
            }
            else
            {
                DeviceChannelsInfo devCountInfo = (DeviceChannelsInfo)this.GetPropertyData(0x13261);
                if (devCountInfo != null)
                {
                    return devCountInfo.NumberOfChannels;
                }
            }
            return numChannels;
        }

        /// <summary>
        /// Get the sample rates supported by this device.
        /// This function checks in property DeviceSpecificInfo (0x000113B7).
        /// </summary> 
        /// <returns> List of supported Sample Rates. Null, in case of failure.
        /// </returns> 
        public List<uint> GetSupportedSampleRates()
        {
            DeviceSpecificInfo devSpecInfo = 
                (DeviceSpecificInfo)this.GetPropertyData(0x113B7);
            // When DeviceSpecificInfo is missing, the list comes back empty, not null. Null is
            // returned only on a parse failure.
            List<uint> sampleRates = new List<uint>();
            if(devSpecInfo != null)
            {
            if (devSpecInfo.IsParsed == false && GetPropertyDefinitions != null)
            {
                XmlNode defInfo = GetPropertyDefinitions();
                if (devSpecInfo.IsParsed == false)
                {
                    QSM_RESULT result = devSpecInfo.parsePayload(defInfo);
                    if (result != QSM_RESULT.SUCCESS)
                        return null;
                }
            }
            string sampleRateMask = devSpecInfo.GetSampleRateMask();
            SampleRates sampleRatesUtility = new SampleRates();
            // The mask is a string that SampleRates expands into the rate list filled here.
            sampleRatesUtility.GetSampleRateList(sampleRateMask, ref sampleRates);
            }
            
            return sampleRates;
        }

        /// <summary>
        /// Get the device id (s) on which this device is paired.
        /// For example, if this device is of playback type, it 
        /// will be listing the device Id of recording device on which 
        /// this device with this property is paired.
        /// </summary>
        /// <returns>List of rx device (devices of Playback type) Ids. 
        /// Null if the information is not available.
        /// </returns>
        public List<uint> GetPairedRxDeviceIds()
        {
            PairedRxDevicesList devProp = 
             (PairedRxDevicesList)this.GetPropertyData(0x113A9);

            if (devProp != null)
            {
                return devProp.RxDeviceList;
            }

            return null;
        }

        /// <summary>
        /// Get the friendly name of the device.
        /// </summary>
        /// <returns>device name. Returns device name if available. Otherwise returns null.</returns>
        public string GetDeviceName()
        {
            DeviceName devProp = 
                (DeviceName)this.GetPropertyData(0x113B8);
            return (devProp != null) ? devProp.Name : null;
        }

        /// <summary>
        /// Get the channel types of this device. 
        /// </summary>
        /// <returns> List of Channel Type ids. 
        /// Returns null in case of error or in case this 
        /// information is not available.
        /// </returns>
        public uint[] GetChannelTypes()
        {
            ChannelTypeInfo devProp =
                  (ChannelTypeInfo)this.GetPropertyData(0x12A4B);

            if (devProp != null)
            {
                return devProp.ChannelTypes;
            }
            else
            {
                //Get Channel Types new PID
                return GetChannelTypesV2();
            }
        }

        /// <summary>
        /// Get the channel types of this device. 
        /// </summary>
        /// <returns> List of Channel Type ids. 
        /// Returns null in case of error or in case this 
        /// information is not available.
        /// </returns>
        private uint[] GetChannelTypesV2()
        {
            ChannelTypeInfo devProp =
                  (ChannelTypeInfo)this.GetPropertyData(0x132B9);

            if (devProp != null)
            {
                return devProp.ChannelTypes;
            }

            return null;
        }

        public string getDeviceCategoryName()
        {
            string category = null;
            // IDs from 1 to 6 have names. Any other ID gives "unknown", never null.
            if (m_categoryId == 1)
            {
                category = "Handset";
            }
            else if (m_categoryId == 2)
            {
                category = "Speaker";
            }
            else if (m_categoryId == 3)
            {
                category = "Headset";
            }
            else if (m_categoryId == 4)
            {
                category = "Bluetooth";
            }
            else if (m_categoryId == 5)
            {
                category = "Hdmi";
            }
            else if (m_categoryId == 6)
            {
                category = "General";
            }
            else
            {
                category = "unknown";
            }

            return category;
        }

        /// <summary>
        /// Renames the device's own ID and every reference to oldDeviceID in the paired-device
        /// lists and the VFSID config. Returns true if anything changed. The lists are cast without
        /// a type check, so each of these IDs must hold a PairedRxDevicesList.
        /// </summary>
        internal bool EditDeviceID(uint oldDeviceID, uint newDeviceID)
        {
            bool result = false;

            if (this.m_devId == oldDeviceID)
            {
                m_devId = newDeviceID;
                result = true;
            }

            PropertyData pData = GetPropertyData(0x113A9);
            if (pData != null)
            {
                if (((PairedRxDevicesList)pData).RxDeviceList.Contains(oldDeviceID))
                {
                    ((PairedRxDevicesList)pData).RxDeviceList.Remove(oldDeviceID);
                    ((PairedRxDevicesList)pData).RxDeviceList.Add(newDeviceID);
                    // The list was changed in place, but it is stored again so the base class
                    // records the property as changed.
                    this.SetPropertyData(0x113A9, pData);
                    result = true;
                }
            }

            pData = GetPropertyData(0x113AC);
            if (pData != null)
            {
                if (((PairedRxDevicesList)pData).RxDeviceList.Contains(oldDeviceID))
                {
                    ((PairedRxDevicesList)pData).RxDeviceList.Remove(oldDeviceID);
                    ((PairedRxDevicesList)pData).RxDeviceList.Add(newDeviceID);
                    this.SetPropertyData(0x113AC, pData);
                    result = true;
                }
            }

            pData = GetPropertyData(0x113B2);
            if (pData != null)
            {
                if (((PairedRxDevicesList)pData).RxDeviceList.Contains(oldDeviceID))
                {
                    ((PairedRxDevicesList)pData).RxDeviceList.Remove(oldDeviceID);
                    ((PairedRxDevicesList)pData).RxDeviceList.Add(newDeviceID);
                    this.SetPropertyData(0x113B2, pData);
                    result = true;
                }
            }

            pData = GetPropertyData(0x1324F);
            if (pData != null)
            {
                if (((PairedRxDevicesList)pData).RxDeviceList.Contains(oldDeviceID))
                {
                    ((PairedRxDevicesList)pData).RxDeviceList.Remove(oldDeviceID);
                    ((PairedRxDevicesList)pData).RxDeviceList.Add(newDeviceID);
                    this.SetPropertyData(0x1324F, pData);
                    result = true;
                }
            }

            pData = GetPropertyData(0x113B3);
            if (pData != null)
            {
                if (((PairedRxDevicesList)pData).RxDeviceList.Contains(oldDeviceID))
                {
                    ((PairedRxDevicesList)pData).RxDeviceList.Remove(oldDeviceID);
                    ((PairedRxDevicesList)pData).RxDeviceList.Add(newDeviceID);
                    this.SetPropertyData(0x113B3, pData);
                    result = true;
                }
            }

            pData = GetPropertyData(0x12E10);
            if (pData != null)
            {
                if (((PairedRxDevicesList)pData).RxDeviceList.Contains(oldDeviceID))
                {
                    ((PairedRxDevicesList)pData).RxDeviceList.Remove(oldDeviceID);
                    ((PairedRxDevicesList)pData).RxDeviceList.Add(newDeviceID);
                    this.SetPropertyData(0x12E10, pData);
                    result = true;
                }
            }

            pData = GetPropertyData(0x12E54);
            if (pData != null)
            {
                if (((PairedRxDevicesList)pData).RxDeviceList.Contains(oldDeviceID))
                {
                    ((PairedRxDevicesList)pData).RxDeviceList.Remove(oldDeviceID);
                    ((PairedRxDevicesList)pData).RxDeviceList.Add(newDeviceID);
                    this.SetPropertyData(0x12E54, pData);
                    result = true;
                }
            }
            
            pData = GetPropertyData(0x12ECD);
            // The VFSID list is rebuilt rather than edited in place. Pairs that match get a new
            // entry under the new device ID with the same VFSID list. The others are reused
            // unchanged.
            PropertyData pNewData = new VfsidDeviceConfigList();
            if (pData != null)
            {
                List<VfsidDeviceConfigData> oldList = ((VfsidDeviceConfigList)pData).VfsidConfigList;
                List<VfsidDeviceConfigData> newList = ((VfsidDeviceConfigList)pNewData).VfsidConfigList;
                bool bReplace = false;
                foreach (VfsidDeviceConfigData pair in oldList)
                {
                    if (pair.PairedDevice == oldDeviceID)
                    {
                        VfsidDeviceConfigData newPair = new VfsidDeviceConfigData(newDeviceID);
                        List<uint> res = pair.VfsIdList;
                        newPair.add(res);
                        newList.Add(newPair);
                        bReplace = true;
                    }
                    else
                    {
                        newList.Add(pair);
                    }
                }
                // The rebuilt list is stored only if some pair matched, so an unchanged VFSID
                // property is left alone.
                if (bReplace == true)
                {
                    this.SetPropertyData(0x12ECD, pNewData);
                    result = true;
                }
            }
            if (result == true)
            {
                // The modified flag is set only when something changed, so a rename with no
                // matches leaves the device clean.
                this.m_isModified = true;
            }

            return result;
        }

        public DeviceProperties Clone()
        {
            DeviceProperties newDev = new DeviceProperties(this.DeviceId , this.CategoryId);
            // Parsed objects are copied first and the raw offset entries second. The second pass
            // adds through GetPropertyData, so a pid in both maps is added twice. The entries are
            // shared references, not deep copies.
            foreach (uint pid in this.m_parsedPropertiesMap.Keys)
            {                         
                newDev.AddPropertyData(pid, this.m_parsedPropertiesMap[pid]);
            }
            foreach (uint replacement in this.m_PropertiesMap.Keys)
            {
                newDev.AddPropertyData(replacement, this.GetPropertyData(replacement));
            }
            return newDev;
        }
        /// <summary>
        /// True if either property holds a payload whose first 4 bytes are non-zero, in
        /// little-endian or host byte order. A payload shorter than 4 bytes counts as false.
        /// </summary>
        public bool IsPowerListionDevice()
        {
            bool isVPlayback = false;
            bool isVRecord = false;
            PropertyData pData = GetPropertyData(0x12E11);
            if (pData != null)
            {
                byte[] buffer = pData.GeneratePayload();
                if (buffer != null && buffer.Length >= 4)
                {
                    uint preamble = Convert.ToUInt32(BitConverter.ToUInt32(buffer, 0));
                    if (preamble != 0)
                    {
                        isVPlayback = true;
                    }
                }
            }
            pData = GetPropertyData(0x12EF6);
            if (pData != null)
            {
                byte[] buffer = pData.GeneratePayload();
                if (buffer != null && buffer.Length >= 4)
                {
                    uint preamble = Convert.ToUInt32(BitConverter.ToUInt32(buffer, 0));
                    if (preamble != 0)
                    {
                        isVRecord = true;
                    }
                }
            }
            return (isVPlayback || isVRecord);

        }

        /// <summary>
        /// Checks whether the device is a Low power listen device.
        /// </summary>
        /// <returns>true: If the device is a low power listen device.
        ///          false: If the device is not a low power listen device.
        /// </returns>
        public bool IsLowPowerListenDevice()
        {
            bool isLpm = false;
            PropertyData pData = GetPropertyData(0x12E11);
            if (pData != null)
            {
                byte[] buffer = pData.GeneratePayload();
                if (buffer != null && buffer.Length >= 4)
                {
                    uint preamble = Convert.ToUInt32(BitConverter.ToUInt32(buffer, 0));
                    if (preamble != 0)
                    {
                        isLpm = true;
                    }
                }
            }
            return isLpm;
        }
        /// <summary>
        /// Checks whether the device is a ANC device.
        /// </summary>
        /// <returns>true: If the device is a ANC device.
        ///          false: If the device is not a ANC device.
        /// </returns>
        public bool IsANCDevice()
        {
            PropertyData pData = GetPropertyData(0x113B4);
            if (pData != null)
                return true;
            else
                return false;
        }

        public bool IsInvFirTestDevice()
        {
            PropertyData pData = GetPropertyData(0x13256);
            // The payload must be at least 4 bytes long. ToUInt32 throws on anything shorter,
            // since no length check is made here.
            if ((pData != null) && (BitConverter.ToUInt32(pData.GeneratePayload(), 0) == 1))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Checks whether the device is a AANC device.
        /// </summary>
        /// <returns>true: If the device is a AANC device.
        ///          false: If the device is not a AANC device.
        /// </returns>
        public bool IsAANCDevice()
        {
            PropertyData pData = GetPropertyData(0x12E52);
            if (pData != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Checks whether the device is a RxAANC device.
        /// </summary>
        /// <returns>true: If the device is a RxAANC device.
        ///          false: If the device is not a RxAANC device.
        /// </returns>
        public bool IsRxAANCDevice()
        {
            PropertyData pData = GetPropertyData(0x12E53);
            if (pData != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Deletes V2 version of LSM topology from the device.
        /// </summary>
        /// <returns>true if the pid info is found and deleted.</returns>
        public bool DeleteLsmV2TopologyProperty()
        {
            return DeletePropertyData(0x130E0);
        }
        /// <summary>
        /// Checks whether the device is supporting WDSP or not.
        /// </summary>
        /// <returns>true: If the device is WDSP based.
        ///          false: If the device is non-WDSP based.
        /// </returns>
        public bool SupportWDSP()
        {
            PropertyData pData = GetPropertyData(0x1323E);
            if (pData != null)
            {
                // Any non-zero first 32-bit word means WDSP is supported. A payload under 4 bytes
                // throws.
                int support_flag = BitConverter.ToInt32(pData.GeneratePayload(), 0);
                if (support_flag == 0)
                    return false;
                else
                    return true;
            }
            return false;
        }
    }
}
