/*
 * Builds the expanded list of secondary index tuples for vocoder-dependent tables by combining the
 * existing indices with index combinations read from vocoder definition XML and with module IDs
 * taken from the TX and RX voice topologies. GetVocoderCombinations finds the table's entry under
 * PVC_INDICES. Through generateDependentIndicesCombinations and the recursive SerializeIndices, it
 * flattens each Common, VocoderDependant and Volume subtree into root-to-leaf ID paths for each
 * direction. GetVocoderTableModuleList groups a topology's module IDs by vocoder module type.
 * GetSupportedVocoderIndicesList joins these: each path is extended with a volume level or
 * uint.MaxValue (tables 23 and 46) and then a module ID, and each result is appended to every old
 * index, optionally alongside entries built from custom use-case combinations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using ResourcesLibrary;


namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    internal partial class DefinitionsManager
    {

        #region IADSPDefinitionManager Members
        /// <summary>
        /// Results come back through newSecondaryIndices, which is assigned before any return, so
        /// every early exit leaves callers an empty list. oldIndices is only read. txModuleList and
        /// rxModuleList may be passed in ready-made; if so, they must hold every
        /// VOCODER_MODULE_TYPE key, because the code below indexes them directly.
        /// </summary>
        private QSM_RESULT GetSupportedVocoderIndicesList(IACDBFileManager acdbFileManger, DeviceProperties txDevInfo, DeviceProperties rxDevInfo, GlobalPropertyInfo glblProperties, TableDefinition tableDefinition, ref List<SecondaryIndices> oldIndices, out List<SecondaryIndices> newSecondaryIndices, ResourcesLibrary.DIRECTION direction, Dictionary<VOCODER_MODULE_TYPE, List<uint>> txModuleList, Dictionary<VOCODER_MODULE_TYPE, List<uint>> rxModuleList)
        {
            // The custom combination path is on only when global properties exist and their custom
            // CVD config reports IsEnabled. customCombListEnabled then gates the fetch below and
            // every filter and custom expansion in the fill loop.
            CustomCVDCombinationsList customCombList = glblProperties != null ? glblProperties.GetCustomCVDConfigData() : null;
            bool customCombListEnabled = false;
            if (customCombList != null)
            {
                customCombListEnabled = customCombList.IsEnabled;
            }

            List<UsecaseCombination> listTXCustomComb = null;
            List<UsecaseCombination> listRXCustomComb = null;
            // Both custom lists come from the DynamicVocoderLib singleton and stay null when the
            // feature is off; later loops read them only under customCombListEnabled.
            if (customCombListEnabled)
            {
                DynamicVocoderLib vocoderLib = DynamicVocoderLib.GetInstance();
                vocoderLib.GetAllUiCombinations(out listTXCustomComb, out listRXCustomComb);
            }
            newSecondaryIndices = new List<SecondaryIndices>();
            VolumeLevels volumeInfo = null;
            // Null global properties end the call with an informational result rather than an
            // error, while present properties lacking volume levels are reported as an error.
            if (glblProperties != null)
            {
                volumeInfo = glblProperties.GetVoiceVolumeLevels();
            }
            else
            {
                return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
            }
            if (volumeInfo == null) return QSM_RESULT.ERROR_GLOBAL_PROPERTY_NOT_FOUND;


            // Both topologies are required whatever the direction, so a TX-only request still
            // fails if the RX device has no voice topology.
            VoiceTopology txTopoInfo = txDevInfo.GetVoiceTopology();
            if (txTopoInfo == null) return QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
            VoiceTopology rxTopoInfo = rxDevInfo.GetVoiceTopology();
            if (rxTopoInfo == null) return QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;



            // txCount sums DYNAMIC and VOLUME module counts and rxCount sums DYNAMIC and STATIC
            // counts, each over whichever module lists the direction includes. They serve only as
            // gates: tables 23/46 need a nonzero txCount and tables 24/47 a nonzero rxCount.
            // Example: direction TX with 2 dynamic, 1 volume and 0 static TX modules gives txCount
            // 3 and rxCount 2.
            Int32 txCount = 0;
            Int32 rxCount = 0;
            QSM_RESULT returnStatus = QSM_RESULT.ERROR_UNKNOWN;

            // Missing module lists are built from each topology's definition. The RX list is built
            // only when the direction includes RX.
            if (txModuleList == null)
                returnStatus = GetVocoderTableModuleList(global::obviro.mm.avt.UtilityLib.Enums.AREA.VOICE_COPP_TX, txTopoInfo.TopologyId, out txModuleList);
            if (rxModuleList == null && direction != ResourcesLibrary.DIRECTION.TX)
                returnStatus = GetVocoderTableModuleList(global::obviro.mm.avt.UtilityLib.Enums.AREA.VOICE_COPP_RX, rxTopoInfo.TopologyId, out rxModuleList);
            if (direction != ResourcesLibrary.DIRECTION.TX)
            {
                txCount += rxModuleList[VOCODER_MODULE_TYPE.DYNAMIC].Count + rxModuleList[VOCODER_MODULE_TYPE.VOLUME].Count;
                rxCount += rxModuleList[VOCODER_MODULE_TYPE.DYNAMIC].Count + rxModuleList[VOCODER_MODULE_TYPE.STATIC].Count;
            }
            if (direction != ResourcesLibrary.DIRECTION.RX)
            {
                txCount += txModuleList[VOCODER_MODULE_TYPE.DYNAMIC].Count + txModuleList[VOCODER_MODULE_TYPE.VOLUME].Count;
                rxCount += txModuleList[VOCODER_MODULE_TYPE.DYNAMIC].Count + txModuleList[VOCODER_MODULE_TYPE.STATIC].Count;
            }

            XmlNode vocoderDefNode = null;
            VocoderLib vLib = null;
            // The vocoder library is chosen from the ACDB file's version info, and any failure
            // status from that lookup is returned unchanged.
            returnStatus = GetVocoderLib(acdbFileManger.FileInfo.VersionInfo, out vLib);
            if (returnStatus != QSM_RESULT.SUCCESS)
            {
                return returnStatus;
            }
            vocoderDefNode = vLib.getVocoderDefsXml();

            // Without a vocoder definitions node nothing is generated, and the method still
            // reports SUCCESS with an empty list.
            if (vocoderDefNode != null)
            {
                Dictionary<VOCODER_MODULE_TYPE, List<List<uint>>> txDependantIndicesList = null;
                Dictionary<VOCODER_MODULE_TYPE, List<List<uint>>> rxDependantIndicesList = null;
                // Each dictionary maps a module type to its flattened index paths for this table.
                // A type appears only if the table's XML entry has the matching child node for
                // that direction.
                returnStatus = GetVocoderCombinations(vocoderDefNode, tableDefinition.TableID, out txDependantIndicesList, out rxDependantIndicesList);
                if (returnStatus != QSM_RESULT.SUCCESS)
                {
                    return returnStatus;
                }
                // These collect rebuilt path lists for tables 23 and 46. The rebuilt lists then
                // replace the matching entries in the dependent-index dictionaries, so the loops
                // below see the extended paths.
                Dictionary<VOCODER_MODULE_TYPE, List<List<uint>>> txVolumeIndicesList = new Dictionary<VOCODER_MODULE_TYPE, List<List<uint>>>();
                Dictionary<VOCODER_MODULE_TYPE, List<List<uint>>> rxVolumeIndicesList = new Dictionary<VOCODER_MODULE_TYPE, List<List<uint>>>();


                if (tableDefinition.TableID == 23 || tableDefinition.TableID == 46)
                {
                    //
                    // Volume Dependant indices
                    //

                    VOCODER_MODULE_TYPE vocoderModuleType = VOCODER_MODULE_TYPE.VOLUME;
                    // Each RX Volume path is repeated once per volume level, with that level
                    // appended. Example: path [1,2] with VolumeLevel 3 yields [1,2,0], [1,2,1] and
                    // [1,2,2]. The block indexes RX Volume, RX VocoderDependant and TX
                    // VocoderDependant directly, so the table's XML entry must define all three.
                    foreach (List<uint> list in rxDependantIndicesList[vocoderModuleType])
                    {
                        for (uint k = 0; k < volumeInfo.VolumeLevel; k++)
                        {
                            List<uint> volumeDependantList = new List<uint>(list);
                            volumeDependantList.Add(k);
                            if (!rxVolumeIndicesList.ContainsKey(vocoderModuleType))
                                rxVolumeIndicesList.Add(vocoderModuleType, new List<List<uint>>());
                            rxVolumeIndicesList[vocoderModuleType].Add(volumeDependantList);
                        }
                    }
                    // This lookup also needs at least one RX Volume path and a VolumeLevel above
                    // zero; otherwise no VOLUME key was added to rxVolumeIndicesList.
                    rxDependantIndicesList[vocoderModuleType] = rxVolumeIndicesList[vocoderModuleType];

                    // RX and TX dynamic paths get uint.MaxValue in the slot where volume paths
                    // carry their level, so both kinds have the same length before module IDs are
                    // appended.
                    vocoderModuleType = VOCODER_MODULE_TYPE.DYNAMIC;

                    //
                    //Fill in 0xffffffff for sampling frequency to vocoder dependent tble indices
                    //

                    foreach (List<uint> list in rxDependantIndicesList[vocoderModuleType])
                    {
                        List<uint> volumeDependantList = new List<uint>(list);
                        volumeDependantList.Add(uint.MaxValue);
                        if (!rxVolumeIndicesList.ContainsKey(vocoderModuleType))
                            rxVolumeIndicesList.Add(vocoderModuleType, new List<List<uint>>());
                        rxVolumeIndicesList[vocoderModuleType].Add(volumeDependantList);
                    }
                    rxDependantIndicesList[vocoderModuleType] = rxVolumeIndicesList[vocoderModuleType];

                    foreach (List<uint> list in txDependantIndicesList[vocoderModuleType])
                    {
                        List<uint> volumeDependantList = new List<uint>(list);
                        volumeDependantList.Add(uint.MaxValue);
                        if (!txVolumeIndicesList.ContainsKey(vocoderModuleType))
                            txVolumeIndicesList.Add(vocoderModuleType, new List<List<uint>>());
                        txVolumeIndicesList[vocoderModuleType].Add(volumeDependantList);
                    }
                    txDependantIndicesList[vocoderModuleType] = txVolumeIndicesList[vocoderModuleType];

                }

                //
                //Fill TX VolumeList
                //
                Dictionary<VOCODER_MODULE_TYPE, List<List<uint>>> tX = new Dictionary<VOCODER_MODULE_TYPE, List<List<uint>>>();
                Dictionary<VOCODER_MODULE_TYPE, List<List<uint>>> rX = new Dictionary<VOCODER_MODULE_TYPE, List<List<uint>>>();

                // Every TX path is paired with every TX module of the same type, with the module
                // ID appended last. Example: two DYNAMIC paths and three DYNAMIC modules give six
                // entries. A type with paths but no modules adds nothing and gets no key in tX.
                if (direction != ResourcesLibrary.DIRECTION.RX)
                {
                    foreach (VOCODER_MODULE_TYPE vocoderModuleType in txDependantIndicesList.Keys)
                    {
                        foreach (List<uint> tableIndicesList in txDependantIndicesList[vocoderModuleType])
                        {
                            foreach (uint txModuleId in txModuleList[vocoderModuleType])
                            {
                                List<uint> txIndicesList = new List<uint>(tableIndicesList);
                                txIndicesList.Add(txModuleId);
                                if (!tX.ContainsKey(vocoderModuleType))
                                    tX.Add(vocoderModuleType, new List<List<uint>>());
                                tX[vocoderModuleType].Add(txIndicesList);
                            }
                        }
                    }
                }

                // These gates run after the TX fill but before the RX fill, and returning here
                // leaves newSecondaryIndices empty.
                if (tableDefinition.TableID == 23 || tableDefinition.TableID == 46)
                {
                    if (txCount == 0)
                    {
                        return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                    }
                }
                if (tableDefinition.TableID == 24 || tableDefinition.TableID == 47)
                {
                    if (rxCount == 0)
                    {
                        return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                    }
                }

                //
                //Fill RX VolumeList
                //


                if (direction != ResourcesLibrary.DIRECTION.TX)
                {
                    // RX paths are crossed with RX modules the same way, but only when the
                    // direction includes RX.
                    foreach (VOCODER_MODULE_TYPE vocoderModuleType in rxDependantIndicesList.Keys)
                    {
                        foreach (List<uint> tableIndicesList in rxDependantIndicesList[vocoderModuleType])
                        {
                            foreach (uint rxModuleId in rxModuleList[vocoderModuleType])
                            {
                                List<uint> rxIndicesList = new List<uint>(tableIndicesList);
                                rxIndicesList.Add(rxModuleId);
                                if (!rX.ContainsKey(vocoderModuleType))
                                    rX.Add(vocoderModuleType, new List<List<uint>>());
                                rX[vocoderModuleType].Add(rxIndicesList);
                            }
                        }
                    }
                }

                //
                //Filling New Secondary indices
                //

                foreach (SecondaryIndices list in oldIndices)
                {
                    // Each old index is extended on its own, so the output holds one group of
                    // entries per old index, in old-index order, and an empty oldIndices gives an
                    // empty result. Tables 24 and 47 take STATIC entries from both directions,
                    // tables 23 and 46 take RX VOLUME entries, and the DYNAMIC blocks below apply
                    // to any table.
                    if ((tableDefinition.TableID == 24) ||
                        (tableDefinition.TableID == 47))
                    {
                        if (tX.ContainsKey(VOCODER_MODULE_TYPE.STATIC))
                        {
                            foreach (List<uint> commonIds in tX[VOCODER_MODULE_TYPE.STATIC])
                            {
                                List<uint> newSecodaryIndicesList = new List<uint>(list.IdxValueList);
                                newSecodaryIndicesList.AddRange(commonIds);
                                newSecondaryIndices.Add(new SecondaryIndices(newSecodaryIndicesList.ToArray()));
                            }
                        }
                        if (rX.ContainsKey(VOCODER_MODULE_TYPE.STATIC))
                        {
                            foreach (List<uint> commonIds in rX[VOCODER_MODULE_TYPE.STATIC])
                            {
                                List<uint> newSecodaryIndicesList = new List<uint>(list.IdxValueList);
                                newSecodaryIndicesList.AddRange(commonIds);
                                newSecondaryIndices.Add(new SecondaryIndices(newSecodaryIndicesList.ToArray()));
                            }
                        }
                    }
                    else if (tableDefinition.TableID == 23 ||
                        tableDefinition.TableID == 46)
                    {
                        if (rX.ContainsKey(VOCODER_MODULE_TYPE.VOLUME))
                        {
                            foreach (List<uint> volumeIds in rX[VOCODER_MODULE_TYPE.VOLUME])
                            {
                                // With custom combinations on, generated entries whose fifth
                                // element is 2, 3 or 4 are skipped. That is the position where the
                                // custom entries built below store BWE_ID.
                                if ((!customCombListEnabled) || ((volumeIds[4] != 2) && (volumeIds[4] != 3) && (volumeIds[4] != 4)))
                                {
                                    List<uint> newSecodaryIndicesList = new List<uint>(list.IdxValueList);
                                    newSecodaryIndicesList.AddRange(volumeIds);
                                    newSecondaryIndices.Add(new SecondaryIndices(newSecodaryIndicesList.ToArray()));
                                }
                            }
                        }
                        // Custom RX combinations are expanded over every volume level and every RX
                        // volume module, appending seven values: the five combination IDs, the
                        // level and the module ID. Example: 2 combinations, VolumeLevel 3 and 2
                        // modules add 12 entries per old index.
                        if (customCombListEnabled)
                        {
                            foreach (UsecaseCombination combination in listRXCustomComb)
                            {
                                for (uint volumeIdx = 0; volumeIdx < volumeInfo.VolumeLevel; volumeIdx++)
                                {
                                    foreach (uint moduleId in rxModuleList[VOCODER_MODULE_TYPE.VOLUME])
                                    {
                                        List<uint> newSecodaryIndicesList = new List<uint>(list.IdxValueList);
                                        newSecodaryIndicesList.Add(combination.NWID);
                                        newSecodaryIndicesList.Add(combination.VOC_CLASS_ID);
                                        newSecodaryIndicesList.Add(combination.VoiceBandwidth_ID);
                                        newSecodaryIndicesList.Add(combination.Vocoder_ID);
                                        newSecodaryIndicesList.Add(combination.BWE_ID);
                                        newSecodaryIndicesList.Add(volumeIdx);
                                        newSecodaryIndicesList.Add(moduleId);
                                        newSecondaryIndices.Add(new SecondaryIndices(newSecodaryIndicesList.ToArray()));
                                    }
                                }
                            }
                        }
                    }
                    // TX dynamic entries are added for any table that produced them, but the
                    // custom TX expansion is limited to tables 23 and 46.
                    if (tX.ContainsKey(VOCODER_MODULE_TYPE.DYNAMIC))
                    {
                        foreach (List<uint> vocoderIds in tX[VOCODER_MODULE_TYPE.DYNAMIC])
                        {
                            if ((!customCombListEnabled) || ((vocoderIds[4] != 2) && (vocoderIds[4] != 3) && (vocoderIds[4] != 4)))
                            {
                                List<uint> newSecodaryIndicesList = new List<uint>(list.IdxValueList);
                                newSecodaryIndicesList.AddRange(vocoderIds);
                                newSecondaryIndices.Add(new SecondaryIndices(newSecodaryIndicesList.ToArray()));
                            }
                        }
                        if (customCombListEnabled)
                        {
                            if ((tableDefinition.TableID == 23) || (tableDefinition.TableID == 46))
                            {
                                foreach (UsecaseCombination combination in listTXCustomComb)
                                {
                                    foreach (uint voModuleId in txModuleList[VOCODER_MODULE_TYPE.DYNAMIC])
                                    {
                                        List<uint> moduleSpecficNewSecondaryIndicesList = new List<uint>(list.IdxValueList);
                                        moduleSpecficNewSecondaryIndicesList.Add(combination.NWID);
                                        moduleSpecficNewSecondaryIndicesList.Add(combination.VOC_CLASS_ID);
                                        moduleSpecficNewSecondaryIndicesList.Add(combination.VoiceBandwidth_ID);
                                        moduleSpecficNewSecondaryIndicesList.Add(combination.Vocoder_ID);
                                        moduleSpecficNewSecondaryIndicesList.Add(combination.BWE_ID);
                                        // uint.MaxValue fills the volume slot, matching the
                                        // generated dynamic entries for these tables.
                                        moduleSpecficNewSecondaryIndicesList.Add(uint.MaxValue);
                                        moduleSpecficNewSecondaryIndicesList.Add(voModuleId);
                                        newSecondaryIndices.Add(new SecondaryIndices(moduleSpecficNewSecondaryIndicesList.ToArray()));
                                    }
                                }
                            }
                        }
                    }
                    // Mirrors the TX dynamic block, using RX entries, the RX custom list and RX
                    // dynamic modules.
                    if (rX.ContainsKey(VOCODER_MODULE_TYPE.DYNAMIC))
                    {
                        foreach (List<uint> vocoderIds in rX[VOCODER_MODULE_TYPE.DYNAMIC])
                        {
                            if ((!customCombListEnabled) || ((vocoderIds[4] != 2) && (vocoderIds[4] != 3) && (vocoderIds[4] != 4)))
                            {
                                List<uint> newSecodaryIndicesList = new List<uint>(list.IdxValueList);
                                newSecodaryIndicesList.AddRange(vocoderIds);
                                newSecondaryIndices.Add(new SecondaryIndices(newSecodaryIndicesList.ToArray()));
                            }
                        }
                        if (customCombListEnabled)
                        {
                            if ((tableDefinition.TableID == 23) || (tableDefinition.TableID == 46))
                            {
                                foreach (UsecaseCombination combination in listRXCustomComb)
                                {
                                    foreach (uint moduleId in rxModuleList[VOCODER_MODULE_TYPE.DYNAMIC])
                                    {
                                        List<uint> moduleSpecficNewSecondaryIndicesList = new List<uint>(list.IdxValueList);
                                        moduleSpecficNewSecondaryIndicesList.Add(combination.NWID);
                                        moduleSpecficNewSecondaryIndicesList.Add(combination.VOC_CLASS_ID);
                                        moduleSpecficNewSecondaryIndicesList.Add(combination.VoiceBandwidth_ID);
                                        moduleSpecficNewSecondaryIndicesList.Add(combination.Vocoder_ID);
                                        moduleSpecficNewSecondaryIndicesList.Add(combination.BWE_ID);
                                        moduleSpecficNewSecondaryIndicesList.Add(uint.MaxValue);
                                        moduleSpecficNewSecondaryIndicesList.Add(moduleId);
                                        newSecondaryIndices.Add(new SecondaryIndices(moduleSpecficNewSecondaryIndicesList.ToArray()));
                                    }
                                }
                            }

                        }
                    }

                }
            }
            return QSM_RESULT.SUCCESS;
        }


        #endregion

        #region Internal Methods
        /// <summary>
        /// Gets the modules corresponding to the given topology.
        /// It gets the modules of area specified,
        /// fills the dictionary based on the type of dependency on Voc/Volume and creates a List of ModuleId's
        /// which are added to the Dictionary.
        /// </summary>
        /// <param name="area">for which the modules need to be retrieved</param>
        /// <param name="topoID">Topology ID corresponding to the area</param>
        /// <param name="moduleList">List onto which the ModuleID's will be added</param>
        internal QSM_RESULT GetVocoderTableModuleList(global::obviro.mm.avt.UtilityLib.Enums.AREA area, UInt32 topoID, out Dictionary<VOCODER_MODULE_TYPE, List<UInt32>> moduleList)
        {
            // All three keys are created up front, so callers can index any type without checking,
            // even when no topology is found.
            moduleList = new Dictionary<VOCODER_MODULE_TYPE, List<uint>>();
            moduleList.Add(VOCODER_MODULE_TYPE.DYNAMIC, new List<uint>());
            moduleList.Add(VOCODER_MODULE_TYPE.STATIC, new List<uint>());
            moduleList.Add(VOCODER_MODULE_TYPE.VOLUME, new List<uint>());

            TopologyDefinition topoDef = null;
            // Only a null topoDef is tested; when no definition is found, the three lists stay
            // empty and SUCCESS is still returned.
            GetTopologyDefinition(area, topoID, out topoDef);
            if (null != topoDef)
            {
                // Each module lands in the list for its own VocoderModuleType, in the order the
                // topology lists it.
                foreach (VOCODER_MODULE_TYPE vocoderModuleType in moduleList.Keys)
                {
                    moduleList[vocoderModuleType].AddRange(from item in topoDef.ModuleList where
                                                               item.VocoderModuleType == vocoderModuleType select item.ModuleId);
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Gets the possible indices combinations for the given TableID,
        /// loops through the TX and RX nodes and gets the combinations for each VocoderModuleType.
        /// </summary>
        /// <param name="vocoderDefNode">XML node for VocoderDefinitions</param>
        /// <param name="tableID">for which the indices to be fetched</param>
        /// <param name="txModulesList">List containing combinations for TX</param>
        /// <param name="rxModulesList">List containing combinations for RX</param>
        private QSM_RESULT GetVocoderCombinations(XmlNode vocoderDefNode, UInt32 tableID, out Dictionary<VOCODER_MODULE_TYPE, List<List<uint>>> txModulesList, out Dictionary<VOCODER_MODULE_TYPE, List<List<uint>>> rxModulesList)
        {
            // The final status is that of the last flattening call, or SUCCESS if none ran. Both
            // out dictionaries are assigned first, so they are non-null on every return.
            QSM_RESULT returnStatus = QSM_RESULT.SUCCESS;

            txModulesList = new Dictionary<VOCODER_MODULE_TYPE, List<List<uint>>>();
            rxModulesList = new Dictionary<VOCODER_MODULE_TYPE, List<List<uint>>>();

            // Table entries are the children of a PVC_INDICES node. If that node is absent, or no
            // child's ID matches tableID, the result is ERROR_VOCODER_DEFINITIONS_NOT_FOUND.
            XmlNode moduleCombinations = vocoderDefNode.SelectSingleNode("PVC_INDICES");
            if (moduleCombinations == null)
                return QSM_RESULT.ERROR_VOCODER_DEFINITIONS_NOT_FOUND;

            XmlNode moduleTypeCombinationNode = null;

            foreach (XmlNode comNode in moduleCombinations)
            {
                // IDs are compared after conversion to uint, and the first matching child wins;
                // every child checked must carry an ID attribute.
                if (global::obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(comNode.Attributes["ID"].Value) == tableID)
                {
                    moduleTypeCombinationNode = comNode;
                    break;
                }
            }

            if (moduleTypeCombinationNode == null)
                return QSM_RESULT.ERROR_VOCODER_DEFINITIONS_NOT_FOUND;
            List<List<uint>> allCombinations;
            {

                // modulesList points at whichever direction's dictionary the current RX or TX node
                // selects; a child with any other name keeps the previous selection.
                Dictionary<VOCODER_MODULE_TYPE, List<List<uint>>> modulesList = null;
                {
                    foreach (XmlNode combi in moduleTypeCombinationNode)
                    {
                        if (combi.Name.Equals("RX"))
                            modulesList = rxModulesList;
                        else if (combi.Name.Equals("TX"))
                            modulesList = txModulesList;

                        // Every child of a direction node is flattened, but only Common,
                        // VocoderDependant and Volume are stored, as STATIC, DYNAMIC and VOLUME.
                        // Dictionary.Add throws if one direction has two children with the same of
                        // these names.
                        foreach (XmlNode node in combi)
                        {
                            allCombinations = null;
                            returnStatus = generateDependentIndicesCombinations(node, out allCombinations);
                            if (node.Name.Equals("Common"))
                            {
                                modulesList.Add(VOCODER_MODULE_TYPE.STATIC, allCombinations);
                            }
                            else if (node.Name.Equals("VocoderDependant"))
                            {
                                modulesList.Add(VOCODER_MODULE_TYPE.DYNAMIC, allCombinations);
                            }
                            else if (node.Name.Equals("Volume"))
                            {
                                modulesList.Add(VOCODER_MODULE_TYPE.VOLUME, allCombinations);
                            }
                        }
                    }
                }

            }
            return returnStatus;
        }

        /// <summary>
        /// Flattens one Common, VocoderDependant or Volume node into its root-to-leaf ID paths.
        /// Only the node's first child is used, and that child's children form the first index
        /// level. A node without children gives an empty list, and the status is always SUCCESS.
        /// </summary>
        private QSM_RESULT generateDependentIndicesCombinations(XmlNode moduleTypeNode, out List<List<uint>> allCombinations)
        {
            QSM_RESULT returnStatus = QSM_RESULT.SUCCESS;

            allCombinations = new List<List<uint>>();

            if (moduleTypeNode.HasChildNodes)
            {
                List<uint> idList = new List<uint>();
                XmlNode firstchildNode = moduleTypeNode.FirstChild;
                // The walk starts with an empty path, so its starting level is 0.
                SerializeIndices(ref allCombinations, firstchildNode, idList, idList.Count);
            }

            return returnStatus;
        }


        /// <summary>
        /// Depth-first walk that appends one copy of the current ID path to indexLists for every
        /// leaf. level equals idList.Count on entry, and each iteration restores both, so siblings
        /// never see each other's IDs. Under each ID node, only its first child is descended into,
        /// and that child's children are the next level.
        /// </summary>
        private void SerializeIndices(ref List<List<uint>> indexLists, XmlNode node, List<uint> idList, Int32 level)
        {

            foreach (XmlNode subNode in node)
            {
                // Every child visited must be an element with an ID attribute; its converted value
                // is pushed onto the shared path.
                string tempVal = subNode.Attributes["ID"].Value;
                idList.Add(global::obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(tempVal));
                level = level + 1;
                if (subNode.HasChildNodes)
                {
                    SerializeIndices(ref indexLists, subNode.FirstChild, idList, level);
                }
                else
                {
                    // The path is copied because idList keeps changing as the walk continues.
                    List<uint> tempList = new List<uint>(idList);
                    indexLists.Add(tempList);
                }
                // Pops the ID pushed in this iteration. Example: ID 1, whose first child holds
                // leaves 2 and 3, followed by a leaf sibling 4, gives [1,2], [1,3] and [4]. After
                // [1,2] is stored, 2 is popped; then 3 is pushed, stored and popped; then 1 is
                // popped on return, before 4 is pushed.
                if (idList.Count == level)
                {
                    idList.RemoveAt(idList.Count - 1);
                    level--;
                }

            }
        }
        
        #endregion

    }
}
