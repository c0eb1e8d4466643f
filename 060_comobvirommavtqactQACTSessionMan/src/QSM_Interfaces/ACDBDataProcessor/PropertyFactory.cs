using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.ComponentModel.Composition;
using System.Xml.Linq;
using System.ComponentModel.Composition.Hosting;
using Microsoft.Win32;
using System.Reflection;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    /// <summary>
    /// A Factory Class which gets property data for each known properties from QACT, QsmFramework and ACDB TRE. 
    /// </summary>
    
    public static class PropertyFactory
    {
        #region QACT
        #region Get Misc. Property Data from QACT

        /// <summary>
        /// This function returns the TopologyID in an general format (TopID and type)
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="topId"></param>
        /// <returns></returns>
        private static QSM_RESULT GetTopologyId(byte[] payload, ref uint topId)
        {
            // Only an exact 4-byte payload counts as a topology id. Any other length gives
            // ERROR_UNKNOWN, and the callers then return null.
            if (payload.Length == 4)
            {
                int index = 0; //This denotes start of audio_topologyId in payload
                topId = BitConverter.ToUInt32(payload, index);
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                return QSM_RESULT.ERROR_UNKNOWN;
            }
        }

        /// <summary>
        /// This function returns the PropertyData to be parsed and decoded for Generic Property, which contains a payload
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static GenericPropertyData GetGenericPropertyData(byte[] payload)
        {
            return new GenericPropertyData(payload);
        }

        /// <summary>
        /// Verifies that a block of the given size starting at the given offset lies within the payload
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        private static void CheckPayloadRange(byte[] payload, int offset, long size)
        {
            // This checks a declared length against the remaining bytes before the allocation, so
            // a corrupt size fails with ArgumentException instead of a huge allocation or a
            // BlockCopy overrun. size is a long so that the name-size * 2 check cannot overflow.
            // The subtraction form avoids offset + size overflowing int.
            if (offset < 0 || size < 0 || offset > payload.Length || size > payload.Length - offset)
            {
                throw new ArgumentException("The payload is shorter than the size it declares.");
            }
        }

        /// <summary>
        /// This function returns the CodecName Property Data
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static CodecName GetCodecName(byte[] payload)
        {
            var oUnicodeEncoding = new UnicodeEncoding();
            // The whole payload is decoded as UTF-16 little-endian, so any terminating null
            // characters stay in the string.
            String sCodecName = oUnicodeEncoding.GetString(payload);
            return new CodecName(sCodecName);
        }

        /// <summary>
        /// This function returns the DeviceName Property Data
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static DeviceName GetDeviceName(byte[] payload)
        {
            var oUnicodeEncoding = new UnicodeEncoding();
            String sDeviceName = oUnicodeEncoding.GetString(payload);
            return new DeviceName(sDeviceName);
        }

        /// <summary>
        /// This function returns the DeviceCommonInfo Property Data
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static DeviceCommonInfo GetDeviceCommonInfo(byte[] payload)
        {
            if (payload.Length < 8)
            {
                return null;
            }
            else
            {
                var oDeviceCommonInfo = new DeviceCommonInfo(payload);
                return oDeviceCommonInfo;
            }
        }

        /// <summary>
        /// This function returns the DeviceSpecificInfo Property Data
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static DeviceSpecificInfo GetDeviceSpecificInfo(uint deviceType, byte[] payload)
        {
            var oDeviceSpecificInfo = new DeviceSpecificInfo(deviceType, payload);
            return oDeviceSpecificInfo;
        }

        /// <summary>
        /// To get Audio Topology
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        public static AudioTopologyList GetAudioTopology(byte[] payload)
        {
            var nAudioTopologyList = new AudioTopologyList();

            //Pointer to payload buffer
            int nPayloadAddr = 0;

            // Records are 8 bytes each: a topology id followed by a type. A payload whose length
            // is not a multiple of 8 throws on the last partial record.
            while (nPayloadAddr < payload.Length)
            {
                uint uTopId = BitConverter.ToUInt32(payload, nPayloadAddr);
                nPayloadAddr += 4;

                uint uTopType = BitConverter.ToUInt32(payload, nPayloadAddr);
                nPayloadAddr += 4;

                var oAudioTopology = new AudioTopology(uTopId, uTopType);

                nAudioTopologyList.Add(oAudioTopology);

            }
            return nAudioTopologyList;
        }

        /// <summary>
        /// To Get Voice AFE Topology from QACT
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static VoiceTopology GetVoiceAfeTopology(byte[] payload)
        {
            uint uTopId = 0; //This will get populated 
            VoiceTopology oVoiceTopology = null;

            if (GetTopologyId(payload, ref uTopId) == QSM_RESULT.SUCCESS)
            {
                oVoiceTopology = new VoiceTopology(uTopId);
            }

            return oVoiceTopology;
        }

        /// <summary>
        /// To get Sound monitor topology
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static VoiceTopology GetLSMTopology(byte[] payload)
        {
            uint uTopId = 0; //This will get populated
            VoiceTopology oVoiceTopology = null;

            if (GetTopologyId(payload, ref uTopId) == QSM_RESULT.SUCCESS)
            {
                oVoiceTopology = new VoiceTopology(uTopId);
            }

            return oVoiceTopology;
        }

        /// <summary>
        /// To Get AV Sync Delay
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static AVSyncDelayList GetAVSyncDelay(byte[] payload)
        {
            var oAvSyncDelayList = new AVSyncDelayList();

            //Pointer to payload buffer
            int nPayloadAddr = 0;

            // The first 4 bytes hold a port id, which is read to move past it but is not stored in
            // the list. The rest is (frequency, delay) pairs of 4 bytes each.
            uint nPortId = BitConverter.ToUInt32(payload, nPayloadAddr);
            nPayloadAddr += 4;

            while (nPayloadAddr < payload.Length)
            {
                uint nFrequency = BitConverter.ToUInt32(payload, nPayloadAddr);
                nPayloadAddr += 4;

                uint nDelay = BitConverter.ToUInt32(payload, nPayloadAddr);
                nPayloadAddr += 4;

                var oAvSyncDelay = new AVSyncDelay(nFrequency, nDelay);

                oAvSyncDelayList.Add(oAvSyncDelay);
            }
            return oAvSyncDelayList;
        }

        /// <summary>
        /// To Get Paired Rx Devices List
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static PairedRxDevicesList GetRxDevPairsList(byte[] payload)
        {
            // Pair - Device PID - 4 bytes
            var oDevPid = new List<UInt32>();
            if (null != payload)
            {
                int nPayloadAddr = 0;

                // Parse payload
                for (int i = 0; i < payload.Length / 4; i++)
                {
                    UInt32 uiDevPid = BitConverter.ToUInt32(payload, nPayloadAddr);
                    oDevPid.Add(uiDevPid);
                    nPayloadAddr += 4;
                }
            }

            return (new PairedRxDevicesList(oDevPid));
        }

        /// <summary>
        /// To Get ChannelTypeInfo
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static ChannelTypeInfo GetChannelTypeInfo(byte[] payload)
        {
            // 8 Channel Slots
            uint[] uiChannelInfo = new uint[8];

            if (null != payload)
            {
                int nPayloadAddr = 0;

                // Parse payload
                for (int i = 0; i < payload.Length / 4 && i < uiChannelInfo.Length; i++)
                {
                    uint uiCh = BitConverter.ToUInt32(payload, nPayloadAddr);

                    // Save it in order
                    uiChannelInfo[i] = uiCh;

                    nPayloadAddr += 4;
                }
            }

            return (new ChannelTypeInfo(uiChannelInfo));
        }

        /// <summary>
        /// To Get ChannelTypeInfo AP 2.0
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static ChannelTypeInfo GetChannelTypeInfoV2(byte[] payload)
        {
            // This is the same as GetChannelTypeInfo, but with 32 slots.
            uint[] uiChannelInfo = new uint[32];

            if (null != payload)
            {
                int nPayloadAddr = 0;

                // Parse payload
                for (int i = 0; i < payload.Length / 4 && i < uiChannelInfo.Length; i++)
                {
                    uint uiCh = BitConverter.ToUInt32(payload, nPayloadAddr);

                    // Save it in order
                    uiChannelInfo[i] = uiCh;

                    nPayloadAddr += 4;
                }
            }

            return (new ChannelTypeInfo(uiChannelInfo));
        }
        
        /// <summary>
        /// To Get App Type Information
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static AppTypeInfoList GetAppTypeInfo(byte[] payload) 
        {
            if (null != payload)
            {
                var oAppTypeInfoList = new AppTypeInfoList();

                // Pointer to payload buffer
                int nPayloadAddr = 0;

                // Get the number of buffers
                uint[] oNumofRecords = new uint[1];
                Buffer.BlockCopy(payload, nPayloadAddr, oNumofRecords, 0, 4);
                nPayloadAddr += 4;

                // Parse the payload
                for (int i = 0; i < oNumofRecords[0]; i++)
                {
                    // Port ID
                    uint[] uiPortId = new uint[1];
                    Buffer.BlockCopy(payload, nPayloadAddr, uiPortId, 0, 4);
                    nPayloadAddr += 4;

                    // App Type
                    uint[] uiAppType = new uint[1];
                    Buffer.BlockCopy(payload, nPayloadAddr, uiAppType, 0, 4);
                    nPayloadAddr += 4;

                    // Name Size
                    int[] uiNameSize = new int[1];
                    Buffer.BlockCopy(payload, nPayloadAddr, uiNameSize, 0, 4);
                    nPayloadAddr += 4;

                    // The name size counts UTF-16 characters, so the byte length is twice it. For
                    // example, 5 characters take 10 bytes.
                    CheckPayloadRange(payload, nPayloadAddr, (long)uiNameSize[0] * 2);
                    byte[] oTmpArray = new byte[ uiNameSize[0] * 2];
                    Buffer.BlockCopy(payload, nPayloadAddr, oTmpArray, 0, (uiNameSize[0] * 2));
                    nPayloadAddr += uiNameSize[0] * 2;

                    oAppTypeInfoList.Add(new AppTypeInfo(uiPortId[0], uiAppType[0], oTmpArray));

                }

                return oAppTypeInfoList;
            }
            return null;
        }

        /// <summary>
        /// To Get VolumeLevelInfo
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static VolumeLevels GetVolumeLevels(byte[] payload)
        {
            if (null != payload)
            {
                uint[] uiNumofSteps = new uint[1];
                Buffer.BlockCopy(payload, 0, uiNumofSteps, 0, 4);
                // Only the step count in the first 4 bytes is used. A payload shorter than 4 bytes
                // makes BlockCopy throw.
                VolumeLevels oVolumeLvlInfo = new VolumeLevels(uiNumofSteps[0]);
                return oVolumeLvlInfo;
            }

            return null;
        }

        /// <summary>
        /// To Get VFSID Global Config
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static VfsidGlobalConfigDataList GetVfsidGlobalConfigData(byte[] payload)
        {
            if (null != payload)
            {
                // Pointer to payload buffer
                int nPayloadAddr = 0;

                // Number of config Objects
                uint[] uiNumConfig = new uint[1];
                Buffer.BlockCopy(payload, nPayloadAddr, uiNumConfig, 0, 4);
                nPayloadAddr += 4;

                var oVfsidDevConfigInfo = new VfsidGlobalConfigDataList();

                for (int i = 0; i < uiNumConfig[0]; i++)
                {
                    // Item type.
                    uint[] uiItemType = new uint[1];
                    Buffer.BlockCopy(payload, nPayloadAddr, uiItemType, 0, 4);
                    nPayloadAddr += 4;

                    // Config Data Size
                    int[] nDataSize = new int[1];
                    Buffer.BlockCopy(payload, nPayloadAddr, nDataSize, 0, 4);
                    nPayloadAddr += 4;

                    // Copy Config Data
                    CheckPayloadRange(payload, nPayloadAddr, nDataSize[0]);
                    byte[] oDataArray = new byte[nDataSize[0]];
                    Buffer.BlockCopy(payload, nPayloadAddr, oDataArray, 0, nDataSize[0]);
                    nPayloadAddr += nDataSize[0];

                    oVfsidDevConfigInfo.Add(new VfsidGlobalConfigData(uiItemType[0], oDataArray));
                }

                return oVfsidDevConfigInfo;
            }

            return null;
        }

        /// <summary>
        /// To Get Lsm App Type Information 
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static LsmAppTypeInfoList GetLsmAppTypeInfo(byte[] payload)
        {
            if (null != payload)
            {
                var oLsmAppTypeInfoList = new LsmAppTypeInfoList();

                // Pointer to payload buffer
                int nPayloadAddr = 0;

                //Get the number of records in the sample app info
                uint[] oNumofRecords = new uint[1];
                Buffer.BlockCopy(payload, nPayloadAddr, oNumofRecords, 0, 4);
                nPayloadAddr += 4;

                //Parse the payload to get the port Id 
                for (int i = 0; i < oNumofRecords[0]; i++)
                {
                    uint[] uiPortId = new uint[1];
                    Buffer.BlockCopy(payload, nPayloadAddr, uiPortId, 0, 4);
                    nPayloadAddr += 4;

                    int[] uiNameSize = new int[1];
                    Buffer.BlockCopy(payload, nPayloadAddr, uiNameSize, 0, 4);
                    nPayloadAddr += 4;

                    // Unlike GetAppTypeInfo, this name size is already in bytes and is not
                    // doubled.
                    CheckPayloadRange(payload, nPayloadAddr, uiNameSize[0]);
                    byte[] oTmpArray = new byte[uiNameSize[0]];
                    Buffer.BlockCopy(payload, nPayloadAddr, oTmpArray, 0, uiNameSize[0]);
                    nPayloadAddr += uiNameSize[0];

                    oLsmAppTypeInfoList.Add(new LsmAppTypeInfo(uiPortId[0], oTmpArray));

                }
                return oLsmAppTypeInfoList;
            }
            return null;
        }

        /// <summary>
        /// To Get Customized Topology Meta Data Info
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>       
        public static CustomizedTopologyMetaDataStruct GetCustomizedTopMetaDataInfo(byte[] payload)
        {
            return (new CustomizedTopologyMetaDataStruct(payload));

        }

        /// <summary>
        /// To Get AVCS Topology Sequence Info
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        public static AVCSTopologySeqInfo GetAVCSTopologySeqInfo(byte[] payload)
        {
            // Any parse failure is logged with a hex dump and turned into null, so one bad
            // property does not abort the whole read.
            try
            {
                return (new AVCSTopologySeqInfo(payload));
            }
            catch
            {
                // Log error
                QSMResult.LogError("The AVCS Topology Sequence data contains wrong data.\r\n" + BitConverter.ToString(payload),
                    QSM_RESULT.ERROR_UNKNOWN);
            }

            return null;
        }

        /// <summary>
        /// To Get AVCS Topology Sequence Info Combo Ver V2
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        public static AVCSTopoSeqWithInstanceInfo GetAVCSTopoSeqWithInstanceInfo(byte[] payload)
        {
            try
            {
                return (new AVCSTopoSeqWithInstanceInfo(payload));
            }
            catch
            {
                // Log error
                QSMResult.LogError("The AVCS Topology Sequence data contains wrong data.\r\n" + BitConverter.ToString(payload),
                    QSM_RESULT.ERROR_UNKNOWN);
            }

            return null;
        }
        
        /// <summary>
        /// To Get AVCS Topology Sequence Info Combo Ver V3
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        public static AVCSTopoSeqWithProcIDInfo GetAVCSTopoSeqWithProcIDInfo(byte[] payload)
        {
            try
            {
                return (new AVCSTopoSeqWithProcIDInfo(payload));
            }
            catch
            {
                // Log error
                QSMResult.LogError("The AVCS Topology Sequence data contains wrong data.\r\n" + BitConverter.ToString(payload),
                    QSM_RESULT.ERROR_UNKNOWN);
            }

            return null;
        }

        /// <summary>
        /// To Get Group Devices Data
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        public static GroupDevicesData GetGroupDeviceData(byte[] payload)
        {
            uint uTopId = 0; //This will get populated 
            GroupDevicesData oGrpDevData = null;

            if (GetTopologyId(payload, ref uTopId) == QSM_RESULT.SUCCESS)
            {
                oGrpDevData = new GroupDevicesData(uTopId);
            }

            return oGrpDevData;
        }

        /// <summary>
        /// To Get WDSP Firmware Ids
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static WDSPFrameworkIDs GetWdspFwkIDsPropertyData(byte[] payload)
        {
            return (new WDSPFrameworkIDs(payload));
        }

        #endregion Get Misc. Property Data from QACT
        #endregion QACT

        internal static PropertyData GetPropertyData(System.Collections.Generic.Dictionary<uint, uint?> devPropertiesMap, DataPoolChunk dataPoolChunk, uint pId)
        {
            // The indexer throws KeyNotFoundException when pId is not in the map. A key that maps
            // to null means the property exists with no data, and the result is null.
            if (devPropertiesMap[pId] != null)
            {
                // The map value is an index into the data pool, not the data itself.
                byte[] payload = dataPoolChunk.GetData((uint)devPropertiesMap[pId]);

                if (pId == ResourcesLibrary.ACDBV3DevicePropertyPIDS.DEVICE_SPEC_INFO)
                {
                    PropertyData propData = null;
                    // Device-specific info cannot be decoded alone, because its layout depends on
                    // DeviceType from the common-info property, which is looked up through the
                    // same map. If the common-info payload is shorter than 8 bytes,
                    // GetDeviceCommonInfo returns null and the DeviceType access throws.
                    DeviceCommonInfo devCommoninfo = (DeviceCommonInfo)GetPropertyData(devPropertiesMap, dataPoolChunk, ResourcesLibrary.ACDBV3DevicePropertyPIDS.DEVICE_CMN_INFO);

                    propData = GetDeviceSpecificInfo(devCommoninfo.DeviceType, payload);
                    
                    return propData;
                }
                else
                {
                    return GetPropertyData(pId, payload);
                }
            }
            return null;
        }

        /// <summary>
        /// This maps a property id to its decoder. Ids that share a case share a payload layout. An
        /// unknown id returns null instead of throwing, so callers cannot tell "unsupported" apart
        /// from "failed to decode" for decoders that also return null.
        /// </summary>
        internal static PropertyData GetPropertyData(uint pId, byte[] payload)
        {
            PropertyData pData = null;

            switch (pId)
            {
                case 76297:
                    {
                        pData = GetCodecName(payload);
                        break;
                    }
                case 70584:
                case 78399:
                    {
                        pData = GetDeviceName(payload);
                        break;
                    }
                case 70582:
                    {
                        pData = GetDeviceCommonInfo(payload);
                        break;
                    }
                case 70573:
                case 70574:
                    {
                        pData = GetAudioTopology(payload);
                        break;
                    }
                case 70575:
                case 70576:
                case 78077:
                case 78160:
                    {
                        pData = GetVoiceAfeTopology(payload);
                        break;
                    }
                case 70569:
                case 70572:
                case 70578:
                case 70579:
                case 77328:
                case 77396:
                case 78415:
                    {
                        pData = GetRxDevPairsList(payload);
                        break;
                    }
                case 76363:
                    {
                        pData = GetChannelTypeInfo(payload);
                        break;
                    }
                case 78521:
                    {
                        pData = GetChannelTypeInfoV2(payload);
                        break;
                    }
                case 77524:
                    {
                        pData = GetAppTypeInfo(payload);
                        break;
                    }
                case 70570:
                case 70571:
                    {
                        pData = GetVolumeLevels(payload);
                        break;
                    }
                case 77516:
                    {
                        pData = GetVfsidGlobalConfigData(payload);
                        break;
                    }
                case 78161:
                    {
                        pData = GetLsmAppTypeInfo(payload);
                        break;
                    }
                case 77967:
                    {
                        pData = GetCustomizedTopMetaDataInfo(payload);
                        break;
                    }
                case 77549:
                    {
                        pData = GetAVSyncDelay(payload);
                        break;
                    }
                case 77517:
                    {
                        pData = GetVFSIDInfo(payload);
                        break;
                    }
                case 70580:
                case 70581:
                case 77326:
                case 77327:
                case 77329:
                case 77394:
                case 77395:
                case 77558:
                case 78398:
                case 78422:
                    {
                        pData = getFeatureSupported(payload);
                        break;
                    }
                case 77330:
                    {
                        pData = GetLSMTopology(payload);
                        break;
                    }
                case 78048:
                    {
                        pData = GetLSMTopologyV2(payload);
                        break;
                    }
                case 78247:
                    {
                        pData = GetAVCSTopologySeqInfo(payload);
                        break;
                    }
                case 78158:
                    {
                        pData = GetGroupDeviceData(payload);
                        break;
                    }
                case 78433:
                    {
                        pData = GetDeviceChannelsInfo(payload);
                        break;
                    }
                case 78432:
                    {
                        pData = GetDeviceDirectionInfo(payload);
                        break;
                    }
                case 78070:
                case 78156:
                case 78157:
                case 78239:
                case 78240:
                case 78314:
                case 78647:
                    {
                        pData = GetGenericPropertyData(payload);
                        break;
                    }
                case 78400:
                    {
                        pData = GetUseCaseInfoData(payload);
                        break;
                    }
                case 78403:
                    {
                        pData = GetModuleInstanceCombinations(payload);
                        break;
                    }
                case 78404:
                    {
                        pData = GetDeviceSgtCombinationsInfo(payload);
                        break;
                    }
                case 78401:
                    {
                        pData = GetWdspFwkIDsPropertyData(payload);
                        break;
                    }
                case 78431:
                {
                    pData = GetCustomCVDCombinations(payload);
                    break;
                }
                case 78463:
                    {
                        pData = GetGenericPropertyData(payload);
                        break;
                    }
                case 78462:
                    {
                        pData = GetAVCSTopoSeqWithInstanceInfo(payload);
                        break;
                    }
                case 78508:
                    {
                        pData = GetAVCSTopoSeqWithProcIDInfo(payload);
                        break;
                    }
                default:
                    {
                        pData = null;
                        break;
                    }
            }
            return pData;
        }

        private static PropertyData GetDeviceDirectionInfo(byte[] payload)
        {
            // Only an exact 4-byte payload is accepted. Anything else gives null.
            if (null != payload && payload.Length == 4)
            {
                uint dir = BitConverter.ToUInt32(payload, 0);
                return new DeviceDirectionInfo(dir);
            }
            return null;
        }
        private static PropertyData GetDeviceChannelsInfo(byte[] payload)
        {
            if (null != payload && payload.Length == 4)
            {
                uint channels = BitConverter.ToUInt32(payload, 0);
                return new DeviceChannelsInfo(channels);
            }

            return null;
        }

        private static PropertyData GetCustomCVDCombinations(byte[] payload)
        {
            int payLoadAddr = 0;
            uint piUsecase = BitConverter.ToUInt32(payload, payLoadAddr);
            payLoadAddr += 4;
            var combinationList = new CustomCVDCombinationsList(piUsecase);
            // The enabled flag takes a single byte, so the record count begins at offset 5,
            // unaligned.
            var mStatus = BitConverter.ToBoolean(payload, payLoadAddr);
            payLoadAddr += 1;
            combinationList.IsEnabled = mStatus;
            uint recSize = BitConverter.ToUInt32(payload, payLoadAddr);
            payLoadAddr += 4;
            // Each combination is eight 4-byte fields, or 32 bytes. For example, recSize 2 needs 4
            // + 1 + 4 + 64 = 73 bytes.
            for (int idx = 0; idx < recSize; idx++)
            {
                uint groupId = BitConverter.ToUInt32(payload, payLoadAddr);
                payLoadAddr += 4;
                uint custTopoId = BitConverter.ToUInt32(payload, payLoadAddr);
                payLoadAddr += 4;
                uint topoSel = BitConverter.ToUInt32(payload, payLoadAddr);
                payLoadAddr += 4;
                uint custTopoInstId = BitConverter.ToUInt32(payload, payLoadAddr);
                payLoadAddr += 4;
                uint custTopodeviceRxId = BitConverter.ToUInt32(payload, payLoadAddr);
                payLoadAddr += 4;
                uint custTopodeviceRxGrpId = BitConverter.ToUInt32(payload, payLoadAddr);
                payLoadAddr += 4;
                uint custTopodeviceTxId = BitConverter.ToUInt32(payload, payLoadAddr);
                payLoadAddr += 4;
                uint custTopodeviceTxGrpId = BitConverter.ToUInt32(payload, payLoadAddr);
                payLoadAddr += 4;
                var combination = new CustomCVDCombination(groupId, custTopoId, topoSel, custTopoInstId,
                    custTopodeviceRxId, custTopodeviceRxGrpId,
                    custTopodeviceTxId, custTopodeviceTxGrpId);
                combinationList.CustomCombinationList.Add(combination);
            }

            return combinationList;
        }

        private static PropertyData GetUseCaseInfoData(byte[] payload)
        {
            var useCaseList = new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<uint, System.Collections.Generic.List<KeyValuePair<uint, uint>>>>();
            try
            {
                //Pointer in the payload
                int payLoadAddr = 0;

                // The payload can hold several blocks, each headed by its own use-case count,
                // which are read until the end. Dictionary.Add throws on a repeated use case or Rx
                // device. That throw, like a short payload, is caught and returns null for the
                // whole property.
                while (payLoadAddr < payload.Length)
                {
                    //Read the number of usecases available in the payload
                    uint numOfUsecases = BitConverter.ToUInt32(payload, payLoadAddr);
                    payLoadAddr += 4;

                    for (uint idx1 = 0; idx1 < numOfUsecases; idx1++)
                    {
                        //Read the usecase id
                        uint usecase = BitConverter.ToUInt32(payload, payLoadAddr);
                        payLoadAddr += 4;

                        //Read the number of rx deviceid for the usecase
                        uint numOfDeviceRx = BitConverter.ToUInt32(payload, payLoadAddr);
                        payLoadAddr += 4;

                        //This dictionary is for processing the rx devices
                        useCaseList.Add(usecase, new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.List<KeyValuePair<uint, uint>>>());
                        //Get all the rx devices data
                        for (uint idx2 = 0; idx2 < numOfDeviceRx; idx2++)
                        {
                            //Read the rx deviceid
                            uint deviceRx = BitConverter.ToUInt32(payload, payLoadAddr);
                            payLoadAddr += 4;

                            //Create a dictionary of rx and tx device pair
                            //This list is for processing the tx devices
                            //Each deviceRx can have multiple TXs; hence in this dictionary we create a List, so that multiple TXs can be added
                            useCaseList[usecase].Add(deviceRx, new System.Collections.Generic.List<KeyValuePair<uint, uint>>());

                            //Read the number of tx deviceid for the rx device
                            uint numOfDeviceTx = BitConverter.ToUInt32(payload, payLoadAddr);
                            payLoadAddr += 4;

                            for (uint idx3 = 0; idx3 < numOfDeviceTx; idx3++)
                            {
                                //Read the deviceid for TX
                                uint deviceTx = BitConverter.ToUInt32(payload, payLoadAddr);
                                payLoadAddr += 4;

                                // Each Tx entry is a device id followed by its channel type, 8
                                // bytes in all.
                                uint devChannelType = BitConverter.ToUInt32(payload, payLoadAddr);
                                payLoadAddr += 4;

                                //Keep adding the TX list to list created above
                                //dictionary(useCaseList[usecase]) which hods the deviceRx and List(which holds the TX list for the deviceRx).
                                //For a paricular deviceRx, all the TXs are added to the list
                                //KeyValuePair<uint, uint> holds the Tx and device channel type respectively
                                useCaseList[usecase][deviceRx].Add(new KeyValuePair<uint, uint>(deviceTx, devChannelType));
                            }
                        }
                    }
                }
            }
            catch
            {
                // Error Reading payload
                return null;
            }
            //Returning Dictionary
            return (new UseCaseSgtInfo(useCaseList));
        }

        private static PropertyData GetDeviceSgtCombinationsInfo(byte[] payload)
        {
            var useCaseList = new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.List<KeyValuePair<uint, uint>>>();

            //Pointer in the payload
            int payLoadAddr = 0;

            // This has the same block layout as the use-case parser, but with no try/catch. A
            // repeated group id or a truncated payload throws to the caller.
            while (payLoadAddr < payload.Length)
            {
                //Read the number of grouped devices available in the payload
                uint numOfGroupdDevices = BitConverter.ToUInt32(payload, payLoadAddr);
                payLoadAddr += 4;

                for (uint idx1 = 0; idx1 < numOfGroupdDevices; idx1++)
                {
                    //Read the grouped device id
                    uint groupedDeviceId = BitConverter.ToUInt32(payload, payLoadAddr);
                    payLoadAddr += 4;

                    //Read the number of associated devices for the group id
                    uint numOfDevices = BitConverter.ToUInt32(payload, payLoadAddr);
                    payLoadAddr += 4;

                    //This dictionary is for processing the Grouped Device Id
                    useCaseList.Add(groupedDeviceId, new System.Collections.Generic.List<KeyValuePair<uint, uint>>());
                    //Get all the associated devices data
                    for (uint idx2 = 0; idx2 < numOfDevices; idx2++)
                    {
                        //Read the deviceid and its channel type
                        uint deviceId = BitConverter.ToUInt32(payload, payLoadAddr);
                        payLoadAddr += 4;

                        uint devChannelType = BitConverter.ToUInt32(payload, payLoadAddr);
                        payLoadAddr += 4;
                        useCaseList[groupedDeviceId].Add(new KeyValuePair<uint, uint>(deviceId, devChannelType));
                    }
                }
            }
            return (new DeviceSgtCombinationsInfo(useCaseList));
        }

        private static PropertyData GetModuleInstanceCombinations(byte[] payload)
        {
            var moduleInstList = new System.Collections.Generic.Dictionary<uint, System.Collections.Generic.List<uint>>();
            try
            {
                //Pointer in the payload
                int payLoadAddr = 0;

                // A repeated use case or a short payload is caught and gives null rather than a
                // partial result.
                while (payLoadAddr < payload.Length)
                {
                    //Read the number of usecases available in the payload
                    uint numOfUsecases = BitConverter.ToUInt32(payload, payLoadAddr);
                    payLoadAddr += 4;

                    for (uint idx1 = 0; idx1 < numOfUsecases; idx1++)
                    {
                        //Read the usecase id
                        uint usecase = BitConverter.ToUInt32(payload, payLoadAddr);
                        payLoadAddr += 4;

                        //Read the number of associated modules for the usecase
                        uint numOfDevices = BitConverter.ToUInt32(payload, payLoadAddr);
                        payLoadAddr += 4;

                        //This dictionary is for processing the usecase
                        moduleInstList.Add(usecase, new System.Collections.Generic.List<uint>());
                        //Get all the module data
                        for (uint idx2 = 0; idx2 < numOfDevices; idx2++)
                        {
                            //Read the module id
                            uint moduleId = BitConverter.ToUInt32(payload, payLoadAddr);
                            payLoadAddr += 4;
                            moduleInstList[usecase].Add(moduleId);
                        }
                    }
                }
            }
            catch
            {
                // Error Reading payload
                return null;
            }
            //Returning Dictionary
            return (new ModuleInstanceCombinationsInfo(moduleInstList));
        }

        /// <summary>
        /// To Get LSM Topology V2
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static PropertyData GetLSMTopologyV2(byte[] payload)
        {
            var oAudioTopologyList = new AudioTopologyList();
            //Pointer to payload buffer
            int nPayloadAddr = 0;

            // The layout is the same as GetAudioTopology: 8-byte (id, type) records.
            while (nPayloadAddr < payload.Length)
            {
                uint uTopId = BitConverter.ToUInt32(payload, nPayloadAddr);
                nPayloadAddr += 4;
                uint uTopType = BitConverter.ToUInt32(payload, nPayloadAddr);
                nPayloadAddr += 4;

                var oAudioTopology = new AudioTopology(uTopId, uTopType);

                oAudioTopologyList.Add(oAudioTopology);
            }
            return oAudioTopologyList;
        }

        /// <summary>
        /// To feature Supported
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static PropertyData getFeatureSupported(byte[] payload)
        {
            // Only the first 4 bytes are read. A shorter or null payload throws.
            return new FeatureSupport(BitConverter.ToUInt32(payload, 0));
        }     
           
        /// <summary>
        /// To Get VFSID INFO
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        private static PropertyData GetVFSIDInfo(byte[] payload)
        {
            var oDeviceConfigList = new VfsidDeviceConfigList();

            // Pointer to payload buffer
            int nPayloadAddr = 0;

            // Number Device Port IDs
            uint uNumDevices = BitConverter.ToUInt32(payload, nPayloadAddr);
            nPayloadAddr += 4;

            // Get each record
            for (int i = 0; i < uNumDevices; i++)
            {
                // Device Port ID
                uint uDevPortID = BitConverter.ToUInt32(payload, nPayloadAddr);
                nPayloadAddr += 4;

                var oDevInfo = new VfsidDeviceConfigData(uDevPortID);

                // Number of impacted Devices
                uint uNumConfigured = BitConverter.ToUInt32(payload, nPayloadAddr);
                nPayloadAddr += 4;

                for (int j = 0; j < uNumConfigured; j++)
                {
                    uint uConfiguredPort = BitConverter.ToUInt32(payload, nPayloadAddr);
                    nPayloadAddr += 4;

                    // Add it to a mapping
                    oDevInfo.add(uConfiguredPort);
                }

                // Add the record to list
                oDeviceConfigList.Add(oDevInfo);
            }

            return oDeviceConfigList;
        }

    }
    /// <summary>
    /// Class that stores AVCS Module Instance Info (module ID and instance ID)
    /// </summary>
    public class AVCSModuleInstanceInfo
    {
        private uint m_modId;
        private ushort m_instanceId;
        private ushort m_reserved;

        /// <summary>
        /// ModID
        /// </summary>
        public uint ModID
        {
            get { return m_modId; }
        }

        /// <summary>
        /// Instance ID
        /// </summary>
        public ushort InstanceID
        {
            get { return m_instanceId; }
        }

        /// <summary>
        /// Reserved
        /// </summary>
        public ushort Reserved
        {
            get { return m_reserved; }
        }

        /// <summary>
        /// Construct AVCS Module Instance Info using buffer data
        /// </summary>
        /// <param name="data">buffer having the module ID and Instance ID</param>
        public AVCSModuleInstanceInfo(byte[] data)
        {
            try
            {
                int currOffset = 0;
                m_modId = BitConverter.ToUInt32(data, currOffset);
                currOffset += 4;

                m_instanceId = BitConverter.ToUInt16(data, currOffset);
                currOffset += 2;

                // The reserved field is kept, so that GetAllModuleBytes writes back the exact
                // value it read.
                m_reserved = BitConverter.ToUInt16(data, currOffset);
            }
            catch (Exception)
            {
                // Any read past the end of the buffer is turned into a plain Exception that
                // carries the raw bytes. The PropertyFactory wrappers catch it and log it.
                throw new Exception("The AVCSModuleInstanceInfo contains wrong data.\r\n" + BitConverter.ToString(data));
            }
        }

        /// <summary>
        /// Construct using module id
        /// </summary>
        /// <param name="modID">module id</param>
        public AVCSModuleInstanceInfo(uint modID)
        {
            m_modId = modID;
            m_instanceId = 0;
            m_reserved = 0;
        }

        /// <summary>
        /// Construct using module id and instance id
        /// </summary>
        /// <param name="modID">module id</param>
        /// <param name="instID">instance id</param>
        public AVCSModuleInstanceInfo(uint modID, ushort instID)
        {
            m_modId = modID;
            m_instanceId = instID;
            m_reserved = 0;
        }
    }

    /// <summary>
    /// Class that stores AVCS Module Processor Info (module ID, instance ID and processor ID)
    /// </summary>
    public class AVCSModuleProcIDInfo
    {
        private uint m_modId;
        private ushort m_instanceId;
        private ushort m_procID;

        /// <summary>
        /// ModID
        /// </summary>
        public uint ModID
        {
            get { return m_modId; }
        }

        /// <summary>
        /// Instance ID
        /// </summary>
        public ushort InstanceID
        {
            get { return m_instanceId; }
        }

        /// <summary>
        /// Processor ID
        /// </summary>
        public ushort ProcID
        {
            get { return m_procID; }
        }

        /// <summary>
        /// Construct AVCS Module Processor Info using buffer data
        /// </summary>
        /// <param name="data">buffer having the module ID, Instance ID and Processor ID</param>
        public AVCSModuleProcIDInfo(byte[] data)
        {
            try
            {
                int currOffset = 0;
                m_modId = BitConverter.ToUInt32(data, currOffset);
                currOffset += 4;

                m_instanceId = BitConverter.ToUInt16(data, currOffset);
                currOffset += 2;

                m_procID = BitConverter.ToUInt16(data, currOffset);
            }
            catch (Exception)
            {
                // A buffer shorter than 8 bytes ends up here, with the raw bytes added to the
                // message.
                throw new Exception("The AVCSModuleProcIDInfo contains wrong data.\r\n" + BitConverter.ToString(data));
            }
        }

        /// <summary>
        /// Construct using module id
        /// </summary>
        /// <param name="modID">module id</param>
        public AVCSModuleProcIDInfo(uint modID)
        {
            m_modId = modID;
            m_instanceId = 0;
            // A module built from its id alone defaults to processor id 1, while its instance id
            // defaults to 0.
            m_procID = 1;
        }

        /// <summary>
        /// Construct using module id, instance id and processor id
        /// </summary>
        /// <param name="modID">module id</param>
        /// <param name="instID">instance id</param>
        /// <param name="procID">processor id</param>
        public AVCSModuleProcIDInfo(uint modID, ushort instID, ushort procID)
        {
            m_modId = modID;
            m_instanceId = instID;
            m_procID = procID;
        }

        /// <summary>
        /// Replaces the module and instance id
        /// </summary>
        /// <param name="mid"></param>
        /// <param name="instID"></param>
        public void Replace(uint mid, ushort instID)
        {
            m_modId = mid;
            m_instanceId = instID;           
        }
    }

    /// <summary>
    /// Class that stores AVCS Topology Definition Structure With Instance
    /// </summary>
    public class AVCSTopoDefStructureWithInstance
    {

        const int oneModInfoSize = 8;
        /// <summary>
        /// Version
        /// </summary>
        public uint m_version;
        /// <summary>
        /// TopID
        /// </summary>
        public uint m_topId;
        /// <summary>
        /// Topology config Flags
        /// </summary>
        public uint m_topo_config;

        /// <summary>
        /// No of Modules
        /// </summary>
        public uint m_noOfModules;


        /// <summary>
        /// Module container
        /// </summary>
        public List<AVCSModuleInstanceInfo> m_pModDefs;

        /// <summary>
        /// Version
        /// </summary>
        public uint Version
        {
            get { return m_version; }
        }

        /// <summary>
        /// Topology_config
        /// </summary>
        public uint Topo_config
        {
            get { return m_topo_config; }
            set { m_topo_config = value; }
        }

        /// <summary>
        /// TopID
        /// </summary>
        public uint TopID
        {
            get { return m_topId; }
        }

        /// <summary>
        /// Read Only Module container
        /// </summary>
        public ReadOnlyCollection<AVCSModuleInstanceInfo> ModInfoList
        {
            get { return m_pModDefs.AsReadOnly(); }
        }

        /// <summary>
        /// Buffer size required for the topology
        /// </summary>
        public int TotalSize
        {
            get
            {
                // The size comes from the live list, not from m_noOfModules, so it follows ADD and
                // DeleteModules. For example, 3 modules give 24 bytes.
                return oneModInfoSize * m_pModDefs.Count;
            }
        }

        /// <summary>
        /// Construct AVCS Topolog Definition structure using buffer data
        /// </summary>
        /// <param name="topID"></param>
        /// <param name="numOfMods"></param>
        /// <param name="ver"></param>
        /// <param name="topoconfig"></param>
        /// <param name="data">buffer that have the module Ids and instance Ids and topology ID</param>
        public AVCSTopoDefStructureWithInstance(uint topID, uint numOfMods, uint ver, uint topoconfig, byte[] data)
        {
            try
            {
                m_topId = topID;
                m_version = ver;
                m_topo_config = topoconfig;
                m_pModDefs = new List<AVCSModuleInstanceInfo>();

                int currOffset = 0;
                for (int ctr = 0; ctr < numOfMods; ctr++)
                {
                    // This test always passes inside the loop, since the for condition already
                    // guarantees ctr < numOfMods.
                    if (ctr < numOfMods)
                    {
                        byte[] oneModInfoArr = new byte[oneModInfoSize];

                        // Offset mod info + id
                        Buffer.BlockCopy(data, currOffset, oneModInfoArr, 0, oneModInfoSize);
                        currOffset += oneModInfoSize;

                        var oOneModuleInfo = new AVCSModuleInstanceInfo(oneModInfoArr);
                        m_pModDefs.Add(oOneModuleInfo);
                    }
                }

                // The count is recorded only after every record has been copied, so a short buffer
                // leaves no half-built object behind. Later ADD or DeleteModules calls do not
                // update this field, so it can differ from m_pModDefs.Count.
                m_noOfModules = numOfMods;
            }
            catch (Exception)
            {
                throw new Exception("The AVCSTopoDefStructureWithInstance contains wrong data.\r\n" + BitConverter.ToString(data));
            }
        }

        /// <summary>
        /// Construct AVCS Topology Definition structure using topology id, Configuration flags
        /// </summary>
        /// <param name="topID">toplogy ID</param>
        /// <param name="topo_config">configuration flags</param>
        public AVCSTopoDefStructureWithInstance(uint topID, uint topo_config)
        {
            m_topId = topID;
            m_topo_config = topo_config;
            // A definition built from an id alone starts at version 1 with an empty module list,
            // so TotalSize is 0 until modules are added.
            m_version = 1;
            m_pModDefs = new List<AVCSModuleInstanceInfo>();
        }

        /// <summary>
        /// Returns the module info in byte format
        /// </summary>
        /// <returns></returns>
        public byte[] GetAllModuleBytes()
        {
            var allModInfoList = new List<byte>();

            foreach (var mod in m_pModDefs)
            {
                // The bytes are written in the same 4 + 2 + 2 order that the byte[] constructor of
                // AVCSModuleInstanceInfo reads, so the output can be parsed back. The byte order
                // follows the machine, as BitConverter does.
                allModInfoList.AddRange(BitConverter.GetBytes(mod.ModID)); //Mod ID
                allModInfoList.AddRange(BitConverter.GetBytes(mod.InstanceID)); //Inst ID
                allModInfoList.AddRange(BitConverter.GetBytes(mod.Reserved)); //Reserved
            }

            return allModInfoList.ToArray();
        }

        /// <summary>
        /// To Add Module
        /// </summary>
        /// <param name="mod"></param>
        public void ADD(AVCSModuleInstanceInfo mod)
        {
            bool isPresent = false;

            foreach (var eachMod in m_pModDefs)
            {
                // Duplicates are judged by module id and instance id only. A module with the same
                // pair is dropped silently, even if its Reserved value differs.
                if (eachMod.ModID == mod.ModID && eachMod.InstanceID == mod.InstanceID)
                {
                    isPresent = true;
                    break;
                }
            }
            if (!isPresent)
            {
                // Add to module list
                m_pModDefs.Add(mod);
            }
        }

        /// <summary>
        /// To Delete Modules
        /// </summary>
        /// <param name="modToDelete"></param>
        public void DeleteModules(List<AVCSModuleInstanceInfo> modToDelete)
        {
            foreach (var modInfo in modToDelete)
            {
                // List.Remove compares by reference, because AVCSModuleInstanceInfo does not
                // override Equals. Only the same instances that are already in the list get
                // removed, and an equal-valued copy is ignored.
                m_pModDefs.Remove(modInfo);
            }
        }
    }
}
