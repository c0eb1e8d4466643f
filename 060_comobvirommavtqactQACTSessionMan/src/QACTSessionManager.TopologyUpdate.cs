/*
 * Merges one topology from another session manager into this one, area by area. UpdateTopology
 * walks this session's areas and finds those that hold the topology ID, with the customized subset
 * also covering customized sets. It then finds the same ID in the other session under the same
 * area type and passes both definitions to UpdateTopologyData. That method builds primary indices
 * for each table the area uses, then adds or deletes module combinations according to the module
 * diff. Back in UpdateTopology, four global property blobs are updated so that the other session's
 * entry for the topology ID replaces this session's entry, and the first failing QSMResult stops
 * the walk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    partial class QACTSessionManager :
            IACDBDataValidator,
            IModuleDiscoveryDataProcessor,
            IQACTSessionManager,
            IACDBDataProcessor,
            IAMDBDataProcessor,
            IBatchcopyDataProcessor,
            ICodecDataProcessor,
            IConversionWizardDataProcessor,
            IDefinitionsProvider,
            IDeviceDesignerDataProcessor,
            IDisposable,
            IWHSDeviceDesignerDataProcessor,
            IDiffMergeDataProcessor,
            IMetaInfoDataProcessor,
            IOpenDSPDataProcessor,
            ISystemDefaultDataProcessor,
            IWHSDataProcessor
    {
        /// <summary>
        /// Returns success with newTopologyDef still null when no area here holds curTopologyDef's
        /// ID. When several areas hold it, newTopologyDef comes from the last one processed,
        /// because each UpdateTopologyData call overwrites it. Areas processed before a failure
        /// keep their changes; nothing is undone.
        /// </summary>
        private QSMResult UpdateTopology(IQACTSessionManager otherSessionManager, global::obviro.mm.avt.UtilityLib.TopologyDefinitionNS.ITopologyDefinition curTopologyDef, Dictionary<global::obviro.mm.avt.UtilityLib.ModuleDefinitionNS.IModuleDescription, global::obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE> moduleDiffList, out global::obviro.mm.avt.UtilityLib.TopologyDefinitionNS.ITopologyDefinition newTopologyDef)
        {
            newTopologyDef = null;
            QSMResult result = new QSMResult();

            // Both area lists are read once up front: areaDefs describes this session and drives
            // the loop, while otherAreaDefs is only searched for matches.
            AreaDefinitions areaDefs;
            m_definitionsManager.GetAreaDefinitions(out areaDefs);

            AreaDefinitions otherAreaDefs;
            otherSessionManager.GetAllAreaDefinitions(out otherAreaDefs);

            foreach (var areaDef in areaDefs.AreaDefs)
            {
                // These two area types never receive table updates or global property copies from
                // this method, whatever topologies they list.
                if (areaDef.AreaType == global::obviro.mm.avt.UtilityLib.Enums.AREA.SOUND_FOCUS || areaDef.AreaType == global::obviro.mm.avt.UtilityLib.Enums.AREA.SOURCE_TRACKER)
                {
                    continue;//skip this
                }
                bool found = false;
                foreach (var currentSetTopologyDef in areaDef.TopologyDefList)
                {
                    if (currentSetTopologyDef.TopologyID == curTopologyDef.TopologyID)
                    {
                        found = true;
                        break;
                    }
                }
                // A customized set that does not list the ID itself still counts as found when the
                // first CUSTOMIZED_SUBSET area lists it; only that first subset area is checked.
                if (!found && areaDef.AreaType == global::obviro.mm.avt.UtilityLib.Enums.AREA.CUSTOMIZED_SET)
                {
                    //in case of soundfocus and source tracker sets, they are marked as customized sets, so need to verify again
                    global::obviro.mm.avt.UtilityLib.AreaDefinitionNS.IAreaDefinition customSubsetDef = areaDefs.AreaDefs.FirstOrDefault(x => x.AreaType == global::obviro.mm.avt.UtilityLib.Enums.AREA.CUSTOMIZED_SUBSET);
                    if (customSubsetDef != null)
                    {
                        foreach (var currentSetTopologyDef in customSubsetDef.TopologyDefList)
                        {
                            if (currentSetTopologyDef.TopologyID == curTopologyDef.TopologyID)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                }
                if (found)
                {
                    bool matchedInOtherSessionManager = false;
                    global::obviro.mm.avt.UtilityLib.TopologyDefinitionNS.ITopologyDefinition matchingTopologyDef = null;

                    // The inner break leaves only the topology list, so the scan goes on through
                    // later areas of the same type, and a later hit overwrites
                    // matchingTopologyDef; the last matching area wins.
                    foreach(var otherAreaDef in otherAreaDefs.AreaDefs)
                    {
                        if (otherAreaDef.AreaType == areaDef.AreaType)
                        {
                            foreach (var otherTopologyDef in otherAreaDef.TopologyDefList)
                            {
                                if (otherTopologyDef.TopologyID == curTopologyDef.TopologyID)
                                {
                                    matchedInOtherSessionManager = true;
                                    matchingTopologyDef = otherTopologyDef;
                                    break;
                                }
                            }
                        }
                    }
                    // Same fallback as on this session's side: for a customized set, the other
                    // session's first CUSTOMIZED_SUBSET area is searched, and a hit there supplies
                    // the matching definition.
                    if (!matchedInOtherSessionManager && areaDef.AreaType == global::obviro.mm.avt.UtilityLib.Enums.AREA.CUSTOMIZED_SET)
                    {
                        //in case of soundfocus and source tracker sets, they are marked as customized sets, so need to verify again
                        global::obviro.mm.avt.UtilityLib.AreaDefinitionNS.IAreaDefinition customSubsetDef = otherAreaDefs.AreaDefs.FirstOrDefault(x => x.AreaType == global::obviro.mm.avt.UtilityLib.Enums.AREA.CUSTOMIZED_SUBSET);
                        if (customSubsetDef != null)
                        {
                            foreach (var currentSetTopologyDef in customSubsetDef.TopologyDefList)
                            {
                                if (currentSetTopologyDef.TopologyID == curTopologyDef.TopologyID)
                                {
                                    matchedInOtherSessionManager = true;
                                    matchingTopologyDef = currentSetTopologyDef;
                                    break;
                                }
                            }
                        }
                    }
                    // A topology present here but absent from the other session for this area type
                    // aborts the whole update with ERROR_UNKNOWN_AREA, while areas handled earlier
                    // stay updated.
                    if (!matchedInOtherSessionManager)
                    {
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN_AREA, "Error!");
                        return result;
                    }
                    // Table data is reconciled before any global property is touched, so a failure
                    // here returns with this area's four property blobs left unchanged.
                    result = UpdateTopologyData(otherSessionManager, areaDef.AreaType, moduleDiffList, curTopologyDef, matchingTopologyDef, out newTopologyDef);
                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        return result;
                    }

                    //Topology Missing from TXRX ACDB File for the particular Area
                    //copy from SND ACDB File into TXRX ACDB File
                    byte[] OTtopSequence = null;
                    // T-prefixed buffers hold this session's bytes (the destination); OT-prefixed
                    // buffers hold the other session's bytes (the source).
                    byte[] TtopSequence = null;
                    //Get Destination and Source Topology bytes for AVCSGlobalPropTopologyCalConfigTable
                    GetGlobalPropertyData(_AVCS_TOPO_SEQ_PROPERTY, out TtopSequence);
                    otherSessionManager.GetGlobalPropertyData(_AVCS_TOPO_SEQ_PROPERTY, out OTtopSequence);

                    // Nothing is copied for this property when the other session returns no data
                    // for it.
                    if (OTtopSequence != null)
                    {
                        AVCSTopologySeqInfo destTopoSeqInfo = new AVCSTopologySeqInfo(TtopSequence);
                        AVCSTopologySeqInfo srcTopoSeqInfo = new AVCSTopologySeqInfo(OTtopSequence);

                        var topoList = srcTopoSeqInfo.TopList;
                        // Only the first source entry whose TopID equals the topology ID is taken;
                        // if there is none, the destination blob is neither changed nor written
                        // back.
                        var topID = topoList.FirstOrDefault(x => x.TopID == curTopologyDef.TopologyID);
                        if (topID != null)
                        {
                            // Removing by ID before adding keeps a single entry per topology. For
                            // example, destination entries for IDs 5 and 7 plus a source entry for
                            // 7 leave the destination holding 5 and the source's 7, and that
                            // payload overwrites this session's property.
                            destTopoSeqInfo.RemoveTopologyById(topID.TopID);
                            destTopoSeqInfo.ADD(topID);
                            SetGlobalPropertyData(_AVCS_TOPO_SEQ_PROPERTY, destTopoSeqInfo.GeneratePayload());
                        }
                    }

                    //Get Destination and Source Topology bytes for AVCSGlobalPropCustomizedTopologyMetaDataTable
                    byte[] OTCustTopDef = null;
                    byte[] TCustTopDef = null;
                    GetGlobalPropertyData(ResourcesLibrary.ACDBV3GlobalPropertyPIDS.CUSTOMIZED_TOPOLOGY_META_DATA_GLOBAL_PROPERTY, out TCustTopDef);
                    otherSessionManager.GetGlobalPropertyData(ResourcesLibrary.ACDBV3GlobalPropertyPIDS.CUSTOMIZED_TOPOLOGY_META_DATA_GLOBAL_PROPERTY, out OTCustTopDef);

                    // Unlike the other three properties, this one needs both sessions to supply
                    // bytes; if either read yields null, the customized metadata is not copied.
                    if (TCustTopDef != null && OTCustTopDef != null)
                    {
                        CustomizedTopologyMetaDataStruct destCustomizedTopologyMetaDataStruct = new CustomizedTopologyMetaDataStruct(TCustTopDef);
                        CustomizedTopologyMetaDataStruct srcCustomizedTopologyMetaDataStruct = new CustomizedTopologyMetaDataStruct(OTCustTopDef);

                        var CustList = srcCustomizedTopologyMetaDataStruct.TopList;
                        var custID = CustList.FirstOrDefault(x => x.TopID == curTopologyDef.TopologyID);
                        if (custID != null)
                        {
                            destCustomizedTopologyMetaDataStruct.RemoveTopologyById(custID.TopID);
                            destCustomizedTopologyMetaDataStruct.ADD(custID);
                            SetGlobalPropertyData(ResourcesLibrary.ACDBV3GlobalPropertyPIDS.CUSTOMIZED_TOPOLOGY_META_DATA_GLOBAL_PROPERTY, destCustomizedTopologyMetaDataStruct.GeneratePayload());
                        }
                    }

                    //Get Destination and Source Topology bytes for AVCSGlobalPropTopologyCalConfigTable
                    byte[] OTtopSequenceWithIns = null;
                    byte[] TtopSequenceWithIns = null;
                    // Same replace-by-ID pattern as the sequence property above, applied to the
                    // sequence-with-instance property.
                    GetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_INSTANCE_PROPERTY, out TtopSequenceWithIns);
                    otherSessionManager.GetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_INSTANCE_PROPERTY, out OTtopSequenceWithIns);

                    if (OTtopSequenceWithIns != null)
                    {
                        AVCSTopoSeqWithInstanceInfo destTopoSeqWithInstanceInfo = new AVCSTopoSeqWithInstanceInfo(TtopSequenceWithIns);
                        AVCSTopoSeqWithInstanceInfo srcTopoSeqWithInstanceInfo = new AVCSTopoSeqWithInstanceInfo(OTtopSequenceWithIns);

                        var topoList = srcTopoSeqWithInstanceInfo.TopList;
                        var topID = topoList.FirstOrDefault(x => x.TopID == curTopologyDef.TopologyID);
                        if (topID != null)
                        {
                            destTopoSeqWithInstanceInfo.RemoveTopologyById(topID.TopID);
                            destTopoSeqWithInstanceInfo.ADD(topID);
                            SetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_INSTANCE_PROPERTY, destTopoSeqWithInstanceInfo.GeneratePayload());
                        }
                    }

                    //Get Destination and Source Topology bytes for AVCSGlobalPropTopologyCalConfigTable
                    byte[] OTtopSequenceWithProcID = null;
                    byte[] TtopSequenceWithProcID = null;
                    // Same pattern again for the proc-ID sequence property; the local names reuse
                    // the instance wording, but the parser here is AVCSTopoSeqWithProcIDInfo.
                    GetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, out TtopSequenceWithProcID);
                    otherSessionManager.GetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, out OTtopSequenceWithProcID);

                    if (OTtopSequenceWithProcID != null)
                    {
                        AVCSTopoSeqWithProcIDInfo destTopoSeqWithInstanceInfo = new AVCSTopoSeqWithProcIDInfo(TtopSequenceWithProcID);
                        AVCSTopoSeqWithProcIDInfo srcTopoSeqWithInstanceInfo = new AVCSTopoSeqWithProcIDInfo(OTtopSequenceWithProcID);

                        var topoList = srcTopoSeqWithInstanceInfo.TopList;
                        var topID = topoList.FirstOrDefault(x => x.TopID == curTopologyDef.TopologyID);
                        if (topID != null)
                        {
                            destTopoSeqWithInstanceInfo.RemoveTopologyById(topID.TopID);
                            destTopoSeqWithInstanceInfo.ADD(topID);
                            SetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, destTopoSeqWithInstanceInfo.GeneratePayload());
                        }
                    }
                }
            }

            // Reached after every area has been visited, including when none of them held the
            // topology.
            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// Reconciles table data for one topology ID within one area. newTopologyDef is set only on
        /// success, and it is the otherTopologyDef passed in, not the definition looked up inside
        /// this method.
        /// </summary>
        private QSMResult UpdateTopologyData(IQACTSessionManager otherSessionManager, global::obviro.mm.avt.UtilityLib.Enums.AREA area, Dictionary<global::obviro.mm.avt.UtilityLib.ModuleDefinitionNS.IModuleDescription, global::obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE> moduleDiffList, global::obviro.mm.avt.UtilityLib.TopologyDefinitionNS.ITopologyDefinition curTopologyDef, global::obviro.mm.avt.UtilityLib.TopologyDefinitionNS.ITopologyDefinition otherTopologyDef, out global::obviro.mm.avt.UtilityLib.TopologyDefinitionNS.ITopologyDefinition newTopologyDef)
        {
            newTopologyDef = null;
            QSMResult result = new QSMResult();

            AreaDefinitions otherAreaDefs;
            otherSessionManager.GetAllAreaDefinitions(out otherAreaDefs);

            // Takes the first area of the requested type from the other session;
            // otherTopologyToUse is that area's definition with the same topology ID and is the
            // source topology handed to AddNewCombinationForAModule.
            global::obviro.mm.avt.UtilityLib.AreaDefinitionNS.IAreaDefinition otherAreaDefinitionToUse = otherAreaDefs.FirstOrDefault(x => x.AreaType == area);

            global::obviro.mm.avt.UtilityLib.TopologyDefinitionNS.ITopologyDefinition otherTopologyToUse = otherAreaDefinitionToUse.TopologyDefList.FirstOrDefault(x => x.TopologyID == curTopologyDef.TopologyID);

            // GetTablesToQuery decides which tables the area touches, and each table is finished
            // (index build, then every module) before the next begins.
            List<uint> tablesToQuery = GetTablesToQuery(area);

            foreach (var table in tablesToQuery)
            {
                // This empty dictionary is replaced through the out argument of
                // ConstructPrimaryIndices.
                Dictionary<IACDBFileManager, List<PrimaryIndices>> otherPrimaryIndices = new Dictionary<IACDBFileManager, List<PrimaryIndices>>();
                List<UInt32> topologies = new List<uint>();
                topologies.Add(curTopologyDef.TopologyID);
                // Indices come from this instance for a one-element list holding only the current
                // topology ID, with 0 as the fourth argument; a failure stops before any module in
                // this table is changed.
                result = ConstructPrimaryIndices(table, area, topologies, 0, out otherPrimaryIndices);
                if (result.Code != QSM_RESULT.SUCCESS)
                {
                    return result;
                }
                // Only NEW and NOT_FOUND entries act; any other diff type falls through the switch
                // with no change.
                foreach (var module in moduleDiffList.Keys)
                {
                    switch (moduleDiffList[module])
                    {
                        case global::obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE.NEW:
                            {
                                // No result from this call is checked, so only deletion failures
                                // can end the loop early.
                                AddNewCombinationForAModule(table, area, curTopologyDef, otherTopologyToUse, otherPrimaryIndices, module);
                                break;
                            }
                        case global::obviro.mm.avt.UtilityLib.ModuleDefinitionNS.DIFF_TYPE.NOT_FOUND:
                            {
                                // A failed delete returns at once, and the tables and modules
                                // processed before it stay changed.
                                result = DeleteCombinationsForAModule(table, otherPrimaryIndices, module);
                                if (result.Code != QSM_RESULT.SUCCESS)
                                {
                                    return result;
                                }
                                break;
                            }
                    }
                }
            }
            // Hands back the caller's matching definition from the other session.
            newTopologyDef = otherTopologyDef;
            result.LogSuccess();
            return result;
        }

    }
}
