/*
 * Reads and writes global properties held in the BaseProperties maps, keyed by PIDs from
 * ACDBV3GlobalPropertyPIDS. Each typed getter casts the PropertyData stored under its PID.
 * ValidateProperties walks the stored PIDs and checks topology IDs from the stream topology list
 * and the AVCS topology sequence against the DefinitionsManager; an ID it cannot find is logged
 * and yields WARNING_REQUIRE_QWSP_FILE. The three AVCS topology forms are stored under separate
 * PIDs, and validation picks the process-ID form first, then the instance form, then the plain
 * form. Clone copies both property maps into a new object.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    [Serializable]
    public class GlobalPropertyInfo : BaseProperties
    {
        #region Constructor

        public GlobalPropertyInfo()
        {
        }

        #endregion Constructor

        #region public methods


        /// <summary>
        /// This method returns the carrier id, which is always 0.
        /// </summary>
        /// <returns>carrier id</returns>
        public uint GetCarrierID()
        {
            return 0;
        }

        /// <summary>
        /// Returns true as soon as one audio stream topology ID is found in neither the POPP RX nor
        /// the POPP TX area. With a null definitions manager no lookup runs and the result stays
        /// false. For example, with IDs A and B where B exists only in TX, both pass; an ID defined
        /// in neither area stops the loop.
        /// </summary>
        bool IsQwspRequired_AudStrmTopId(DefinitionsManager defManager)
        {
            bool isQwspRequired = false;
            // ValidateProperties calls this only when AUDPROC_STRM_TOPID is one of the stored
            // keys.
            AudioTopologyList aList = GetAudioPoppTopologyList();
            foreach (AudioTopology audTop in aList)
            {
                if (defManager != null)
                {
                    TopologyDefinition topDef = null;
                    // RX is tried first; TX is consulted only when RX has no definition for the
                    // ID.
                    defManager.GetTopologyDefinition(AREA.AUDIO_POPP_RX, audTop.TopologyId, out topDef);
                    if (topDef == null)
                    {
                        defManager.GetTopologyDefinition(AREA.AUDIO_POPP_TX, audTop.TopologyId, out topDef);
                        if (topDef == null)
                        {
                            QSMResult.LogInfo("audTop.TopologyId not found!: " + ConverterUtils.ConvertIDUInt32ToStr(audTop.TopologyId));
                            isQwspRequired = true;
                            break;
                        }
                    }
                }
            }
            return isQwspRequired;
        }

        /// <summary>
        /// Chooses one of three stored AVCS topology forms: process-ID first, then instance (only
        /// when instance IDs are supported and that data exists), else the plain form. Each
        /// topology ID in the chosen list is searched for in every area definition's topology list.
        /// The first ID found in none of them is logged and makes the method return true. A null
        /// manager returns false without checking anything.
        /// </summary>
        bool IsQwspRequired_AVCSOpenDSPSeqInfo(DefinitionsManager defManager)
        {
            bool isQwspRequired = false;
            if (defManager == null)
                return isQwspRequired;

            AVCSTopoSeqWithProcIDInfo iAVCSTopInfo = GetAVCSTopInfoWithProcID();
            if (iAVCSTopInfo != null)
            {
                foreach (AVCSTopoDefStructureWithProcID topDefStruct in iAVCSTopInfo.TopList)
                {

                    bool topFound = false;
                    AreaDefinitions AreaDef;
                    // Area definitions are fetched again for each topology ID in the sequence.
                    defManager.GetAreaDefinitions(out AreaDef);
                    foreach (AreaDefinition areaDefinition in AreaDef)
                    {
                        List<ITopologyDefinition> TopologyDefCol = areaDefinition.TopologyDefList;
                        // A match in any one area is enough; the area loop stops at the first hit.
                        if (TopologyDefCol.Find(delegate(ITopologyDefinition topology) { return topology.TopologyID == topDefStruct.TopID; }) != null)
                        {
                            topFound = true;
                            break;
                        }
                    }
                    if (!topFound)
                    {
                        QSMResult.LogInfo("Open DSP TopologyId not found!: " + ConverterUtils.ConvertIDUInt32ToStr(topDefStruct.TopID));
                        isQwspRequired = true;
                        break;
                    }
                }
            }
            else if (IsInstanceIDsupported() && GetAVCSTopInfoWithInstance() != null)
            {
                AVCSTopoSeqWithInstanceInfo iAVCSTopoSeqInstance = GetAVCSTopInfoWithInstance();

                foreach (AVCSTopoDefStructureWithInstance topDefStruct in iAVCSTopoSeqInstance.TopList)
                {
                    bool topFound = false;
                    AreaDefinitions AreaDef;
                    defManager.GetAreaDefinitions(out AreaDef);
                    foreach (AreaDefinition areaDefinition in AreaDef)
                    {
                        List<ITopologyDefinition> TopologyDefCol = areaDefinition.TopologyDefList;
                        if (TopologyDefCol.Find(delegate(ITopologyDefinition topology) { return topology.TopologyID == topDefStruct.TopID; }) != null)
                        {

                            topFound = true;
                            break;
                        }
                    }
                    if (!topFound)
                    {
                        QSMResult.LogInfo("Open DSP TopologyId not found!: " + ConverterUtils.ConvertIDUInt32ToStr(topDefStruct.TopID));
                        isQwspRequired = true;
                        break;
                    }
                }
            }
            else
            {
                // The plain form, stored under AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY, is used when
                // neither of the other two forms applies.
                AVCSTopologySeqInfo iAVCSTopoSeqInfo = GetAVCSTopInfo();
                foreach (AVCSTopoDefStruct topDefStruct in iAVCSTopoSeqInfo.TopList)
                {

                    bool topFound = false;
                    AreaDefinitions AreaDef;
                    defManager.GetAreaDefinitions(out AreaDef);
                    foreach (AreaDefinition areaDefinition in AreaDef)
                    {
                        List<ITopologyDefinition> TopologyDefCol = areaDefinition.TopologyDefList;
                        if (TopologyDefCol.Find(delegate(ITopologyDefinition topology) { return topology.TopologyID == topDefStruct.TopID; }) != null)
                        {
                            topFound = true;
                            break;
                        }
                    }
                    if (!topFound)
                    {
                        QSMResult.LogInfo("Open DSP TopologyId not found!: " + ConverterUtils.ConvertIDUInt32ToStr(topDefStruct.TopID));
                        isQwspRequired = true;
                        break;
                    }
                }

            }
            return isQwspRequired;
        }

        /// <summary>
        /// Only the stream topology PID and the plain AVCS topology PID are checked; every other
        /// PID counts as not needing a QWSP file. The AVCS check is triggered only by the plain
        /// AVCS key, even though it may then read the V2 or V3 form. The flag is recomputed for
        /// each PID, but the loop stops on the first true, so one failing PID decides the result.
        /// For example, keys APPTYPE_INFO and AUDPROC_STRM_TOPID with an unknown stream topology
        /// give WARNING_REQUIRE_QWSP_FILE; otherwise the result is SUCCESS.
        /// </summary>
        internal QSM_RESULT ValidateProperties(DefinitionsManager defManager)
        {
            bool isQwspRequired = false;
            foreach (uint pId in m_PropertiesMap.Keys)
            {
                switch (pId)
                {
                    case ACDBV3GlobalPropertyPIDS.AUDPROC_STRM_TOPID:
                        isQwspRequired = IsQwspRequired_AudStrmTopId(defManager);
                        break;
                    case ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY:
                        isQwspRequired = IsQwspRequired_AVCSOpenDSPSeqInfo(defManager);
                        break;
                    default:
                        isQwspRequired = false;
                        break;

                }
                if (isQwspRequired)
                {
                    QSMResult.LogInfo("Need QSWP file for AudStrm topology.");
                    break;
                }
            }
            if (isQwspRequired)
                return QSM_RESULT.WARNING_REQUIRE_QWSP_FILE;
            else
                return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// This method returns all the information about app type.
        /// </summary>
        public AppTypeInfoList GetAppTypeList()
        {
            // Returns null when no APPTYPE_INFO data is stored; otherwise the stored object is
            // cast directly. The other typed getters below follow the same pattern for their own
            // PIDs.
            PropertyData PropDataInfo = GetPropertyData(ACDBV3GlobalPropertyPIDS.APPTYPE_INFO);
            if (PropDataInfo != null)
            {
                return (AppTypeInfoList)PropDataInfo;
            }
            return null;
        }
        /// <summary>
        /// Gets the Direction of app type.
        /// </summary>
        public ResourcesLibrary.APPTYPEDIRECTION GetDirectionOfApptype(uint atype)
        {

            List<AppTypeInfo> AppTypeList = new List<AppTypeInfo>();

            PropertyData PropDataInfo = GetPropertyData(ACDBV3GlobalPropertyPIDS.APPTYPE_INFO);
            if (PropDataInfo != null)
            {
                AppTypeInfoList gblAppTypeList;
                gblAppTypeList = (AppTypeInfoList)PropDataInfo;
                AppTypeList = gblAppTypeList.AppTypeList;
                // Returns the direction of the first entry whose ID matches; no match, or no app
                // type data, gives APPTYPEDIRECTION.INVALID.
                foreach (AppTypeInfo appType in AppTypeList)
                {
                    if (appType.ID == atype)
                        return appType.Direction;
                }
            }
            return APPTYPEDIRECTION.INVALID;
        }

        /// <summary>
        /// This method returns audio topology list information
        /// </summary>
        public AudioTopologyList GetAudioPoppTopologyList()
        {
            PropertyData PropDataInfo = GetPropertyData(ACDBV3GlobalPropertyPIDS.AUDPROC_STRM_TOPID);
            if (PropDataInfo != null)
            {
                return (AudioTopologyList)PropDataInfo;
            }
            return null;
        }

        /// <summary>
        /// This method returns audio volume path's volume level information
        /// </summary>
        public VolumeLevels GetAudioVolumeLevels()
        {
            // Audio and voice volume steps share the VolumeLevels type but are stored under
            // separate PIDs.
            PropertyData PropDataInfo = GetPropertyData(ACDBV3GlobalPropertyPIDS.AUD_VOL_STEPS);
            if (PropDataInfo != null)
            {
                return (VolumeLevels)PropDataInfo;
            }
            return null;
        }

        /// <summary>
        /// This method returns Voice volume path's volume level information
        /// </summary>
        public VolumeLevels GetVoiceVolumeLevels()
        {
            PropertyData PropDataInfo = GetPropertyData(ACDBV3GlobalPropertyPIDS.VOC_VOL_STEPS);
            if (PropDataInfo != null)
            {
                return (VolumeLevels)PropDataInfo;
            }
            return null;
        }


        /// <summary>
        /// This method returns vfr path's global data
        /// </summary>
        public VfsidGlobalConfigDataList GetVfsidGlobalConfigData()
        {
            PropertyData PropDataInfo = GetPropertyData(ACDBV3GlobalPropertyPIDS.VFSID_GLB_CONFIG);
            if (PropDataInfo != null)
            {
                return (VfsidGlobalConfigDataList)PropDataInfo;
            }
            return null;
        }

        /// <summary>
        /// This method returns all the information about lsm app type.
        /// </summary>
        public LsmAppTypeInfoList GetLsmAppTypeList()
        {
            PropertyData PropDataInfo = GetPropertyData(ACDBV3GlobalPropertyPIDS.LSMAPPTYPE_GLOBAL_PROPERTY);
            if (PropDataInfo != null)
            {
                return (LsmAppTypeInfoList)PropDataInfo;
            }
            return null;
        }

        /// <summary>
        /// This method sets Customized Topology Meta Data Info
        /// </summary>
        internal bool SetCustomizedTopMetaDataInfo(CustomizedTopologyMetaDataStruct customizedTopologyMetaDataStruct)
        {
            // The result is whatever SetPropertyData reports for this PID.
            return SetPropertyData(ACDBV3GlobalPropertyPIDS.CUSTOMIZED_TOPOLOGY_META_DATA_GLOBAL_PROPERTY, customizedTopologyMetaDataStruct);
        }

        /// <summary>
        /// This method returns Customized Topology MetaData Info.
        /// </summary>
        /// <returns>CustomizedTopologyMetaDataStruct</returns>
        public CustomizedTopologyMetaDataStruct GetCustomizedTopMetaDataInfo()
        {
            PropertyData PropDataInfo = GetPropertyData(ACDBV3GlobalPropertyPIDS.CUSTOMIZED_TOPOLOGY_META_DATA_GLOBAL_PROPERTY);
            if (PropDataInfo != null)
            {
                return (CustomizedTopologyMetaDataStruct)PropDataInfo;
            }
            return null;
        }


        /// <summary>
        /// This method sets AVCS open topology Info
        /// </summary>
        internal bool SetAVCSTopInfo(AVCSTopologySeqInfo topologySeqInfo)
        {
            // The three AVCS setters write to three distinct PIDs, so plain, V2 and V3 sequences
            // can be stored side by side; validation reads them in V3, V2, plain order.
            return SetPropertyData(ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY, topologySeqInfo);
        }

        /// <summary>
        /// This method sets AVCS open topology Info
        /// </summary>
        internal bool SetAVCSTopInfoWithInstance(AVCSTopoSeqWithInstanceInfo topologySeqInfo)
        {
            return SetPropertyData(ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY_V2, topologySeqInfo);
        }
        /// <summary>
        /// This method sets AVCS open topology Info
        /// </summary>
        internal bool SetAVCSTopInfoWithProcID(AVCSTopoSeqWithProcIDInfo topologySeqInfo)
        {
            return SetPropertyData(ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY_V3, topologySeqInfo);
        }
        /// <summary>
        /// This method return AVCS Open Topology Information
        /// </summary>
        public AVCSTopologySeqInfo GetAVCSTopInfo()
        {
            PropertyData PropDataInfo = GetPropertyData(ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY);
            if (PropDataInfo != null)
            {
                return (AVCSTopologySeqInfo)PropDataInfo;
            }
            return null;
        }


        /// <summary>
        /// This method return AVCS Open Topology Information
        /// </summary>
        public AVCSTopoSeqWithInstanceInfo GetAVCSTopInfoWithInstance()
        {
            // Returns null when no V2 data is stored, whether or not the instance-ID property is
            // present.
            PropertyData PropDataInfo = GetPropertyData(ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY_V2);
            if (PropDataInfo != null)
            {
                return (AVCSTopoSeqWithInstanceInfo)PropDataInfo;
            }
            return null;
        }



        /// <summary>
        /// This method return AVCS Open Topology Information
        /// </summary>
        public AVCSTopoSeqWithProcIDInfo GetAVCSTopInfoWithProcID()
        {
            PropertyData PropDataInfo = GetPropertyData(ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY_V3);
            if (PropDataInfo != null)
            {
                return (AVCSTopoSeqWithProcIDInfo)PropDataInfo;
            }
            return null;
        }
        /// <summary>
        /// This method returns a deep copy of current global property info object
        /// </summary>
        public GlobalPropertyInfo Clone()
        {
            // Parsed properties are copied first. Then each raw entry in m_PropertiesMap is
            // resolved through GetPropertyData and added. A PID present in both maps is passed to
            // AddPropertyData twice.
            GlobalPropertyInfo retObj = new GlobalPropertyInfo();

            foreach (uint pid in m_parsedPropertiesMap.Keys)
            {
                retObj.AddPropertyData(pid, m_parsedPropertiesMap[pid]);
            }

            foreach (uint pid in m_PropertiesMap.Keys)
            {
                retObj.AddPropertyData(pid, GetPropertyData(pid));
            }

            return retObj;
        }

        /// <summary>
        /// This method returns byte array for a pProperty ID.
        /// </summary>
        public byte[] GetPropertyForPID(uint pid)
        {
            // Serializes the stored property with GeneratePayload; an absent PID yields null
            // rather than an empty array.
            PropertyData propData = GetPropertyData(pid);
            if (propData != null)
            {
                byte[] payload = propData.GeneratePayload();
                return payload;
            }
            return null;
        }

        /// <summary>
        /// Lets other classes in the assembly add a parsed global property through
        /// BaseProperties.AddPropertyData.
        /// </summary>
        internal bool AddGlobalProperty(uint pID, PropertyData payload)
        {
            return AddPropertyData(pID, payload);
        }

        /// <summary>
        /// This method returns Custom CVD combinations
        /// </summary>
        public CustomCVDCombinationsList GetCustomCVDConfigData()
        {
            PropertyData PropDataInfo = GetPropertyData(ACDBV3GlobalPropertyPIDS.CUSTOM_CVD_COMBINATIONS_GLOBAL_PROPERTY);
            if (PropDataInfo != null)
            {
                return (CustomCVDCombinationsList)PropDataInfo;
            }
            return null;
        }

        /// <summary>
        /// Support is inferred from presence alone: any data stored under
        /// INSTANCE_ID_GLOBAL_PROPERTY_INFO gives true, whatever its contents.
        /// </summary>
        public bool IsInstanceIDsupported() 
        {
            PropertyData PropDataInfo = GetPropertyData(ACDBV3GlobalPropertyPIDS.INSTANCE_ID_GLOBAL_PROPERTY_INFO);

            if (PropDataInfo != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True whenever the V3 AVCS topology sequence is stored, the same condition that makes
        /// validation use the process-ID form.
        /// </summary>
        public bool ProcIDSupported()
        {
            PropertyData PropDataInfo = GetPropertyData(ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY_V3);

            if (PropDataInfo != null)
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
