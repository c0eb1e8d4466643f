/*
 * Keeps the DSP definition data current by passing block, interface and table definitions to
 * m_XMLPredefContextMap, and builds the index combinations a calibration table needs for one
 * device or a device pair. GenerateCombinationsToAdd picks a primary key of one or two device ids
 * from the table id. GenerateSecondaryIndicesToAdd then fills the secondary tuples one index level
 * per recursive call, in the order of the table's SecondaryIndicesType list. Each level appends
 * one value to every tuple from the previous level, from a plain list of supported values or
 * through a helper with its own pairing rule. A level with nothing to add empties the whole result
 * instead of keeping shorter tuples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    /// <summary>
    /// internal class managing all the definitions handled by the QSM
    /// </summary>
    internal partial class DefinitionsManager:IADSPDefinitionManager,ISWPDefinitions,IVocoderLibDef,INameDB,IDisposable, IWDSPDefinitionManager, IWHSDefinitionsManager
    {
        /// <summary>
        /// Updates the definitions and interface Objects given their corresponding nodes
        /// </summary>
        /// <param name="blockDefinitionsNodesList">List of Block definition nodes</param>
        /// <returns>The definition management result</returns>
        internal QSM_RESULT UpdateOpenDSPBlockDefinitions(List<XmlNode> blockDefinitionsNodesList)
        {
            QSM_RESULT finalRes = QSM_RESULT.SUCCESS;
            QSM_RESULT tempRes = QSM_RESULT.ERROR_UNKNOWN;
            // Workspace files older than version 6 use the node-based update and version 6 or
            // later use the object-based update, so WorkspaceFileVers decides which representation
            // the block nodes are written into.
            if (WorkspaceFileVers < 6)
            {
                tempRes = m_XMLPredefContextMap.UpdateOpenDSPBlockDefinitions(blockDefinitionsNodesList);
            }
            else
            {
                tempRes = m_XMLPredefContextMap.UpdateOpenDSPBlockDefinitionsInObject(blockDefinitionsNodesList);
            }
            
            // The returned code is just the delegated call's code: SUCCESS stays SUCCESS and any
            // other code replaces it.
            if(tempRes!=QSM_RESULT.SUCCESS) 
                finalRes = tempRes;
            return finalRes;
        }

        internal QSM_RESULT GetAllInterfaceDefinitions(out XmlNode interfaceListNode)
        {
            // Passes this manager's PluginManager so the context map can build the interface list,
            // which comes back through the out node with the context map's code.
            return m_XMLPredefContextMap.GetAllInterfaceDefinitions(this.PluginManager, out interfaceListNode);
        }
        internal QSM_RESULT GetAllADSPModuleParameterDefinitions(out XmlNode blockListNode, out XmlNode interfaceListNode)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            XmlNode interacePluginNode = null;

            // Both out nodes come straight from the context map's GetAllADSPDefinitions, and its
            // code is returned unchanged.
            result = m_XMLPredefContextMap.GetAllADSPDefinitions(out blockListNode, out interfaceListNode, out interacePluginNode);
            return result;
        }
        internal QSM_RESULT ImportADSPDefinitions()
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            //Get all Interface Definitions - this step will replace all existing information with default information. We then proceed to import defs into this information
            XmlNode intDefList = null;
            m_XMLPredefContextMap.GetAllInterfaceDefinitions(this.PluginManager, out intDefList);

            //Get all Block Definitions - this step will replace all existing information with default information. We then proceed to import defs into this information
            XmlNode blkDefList = null;
            m_XMLPredefContextMap.GetAllBlockDefinitions(out blkDefList);


            // Order matters here: the import writes into blkDefList and intDefList, which only the
            // two calls above fill.
            result = m_XMLPredefContextMap.ImportBlockAndInterfaceDefinitions(blkDefList, intDefList);
            return QSM_RESULT.SUCCESS;
        }
        /// <summary>
        /// Updates the definitions and interface Objects given their corresponding nodes
        /// </summary>
        /// <param name="interfaceDefinitionsList">List of interface definition nodes</param>
        /// <returns>The definition management result</returns>
        internal QSM_RESULT UpdateOpenDSPInterfaceDefinitions(List<XmlNode> interfaceDefinitionsList)
        {
            QSM_RESULT finalRes = QSM_RESULT.SUCCESS;
            // Returns the context map's code for the interface update; the two-variable pattern
            // adds nothing to it.
            QSM_RESULT tempRes = m_XMLPredefContextMap.UpdateOpenDSPInterfaceDefinitions(interfaceDefinitionsList);
            if (tempRes != QSM_RESULT.SUCCESS) 
                finalRes = tempRes;
            return finalRes;
        }
        internal QSM_RESULT AppendCDSPTableDefinitions(TableDefinitions tableDefinitions)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            // Imports the given CDSP table definitions into the TableDefinitions owned by the
            // context map and returns that import's code.
            result=m_XMLPredefContextMap.TableDefinitions.ImportCDSPTableDefinitions(tableDefinitions);

            return result;
        }
        
        /// <summary>
        /// Builds at most one entry, a primary key of device ids mapped to every full
        /// secondary-index tuple for the table. DevInfo1 acts as the TX device and DevInfo2 as the
        /// RX device when the secondary indices are generated. When no primary key applies, or
        /// generation reports INFO_NO_DATA_NEED_TO_BE_ADDED, the dictionary stays empty and SUCCESS
        /// is returned.
        /// </summary>
        internal QSM_RESULT GenerateCombinationsToAdd(IACDBFileManager acdbFileManger, DeviceProperties DevInfo1, DeviceProperties DevInfo2, GlobalPropertyInfo glblProperties, TableDefinition tableDefinition, out Dictionary<PrimaryIndices, List<SecondaryIndices>> newIndices)
        {
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;
            newIndices = new Dictionary<PrimaryIndices, List<SecondaryIndices>>();
            List<SecondaryIndices> oldIndices = null;    
            PrimaryIndices primaryIndices = null;
            // Set for cases with no primary key; primaryIndices stays null then and the secondary
            // generation is skipped.
            bool primaryIndicesIsEmpty = false;
            // The table id alone chooses the primary key: one device id, one device id only for a
            // given direction, a pair of device ids, or none for any id not listed.
            switch (tableDefinition.TableID)
            {
                case 1:
                case 3:
                case 9:
                case 14:
                case 15:
                case 20:
                case 40:
                case 42:
                case 44:
                    primaryIndices = new PrimaryIndices(new uint[]{DevInfo1.DeviceId});
                    break;
                case 2:
                case 10:
                case 41:
                    // These tables get a key only when DevInfo1 is not an RX device; an RX device
                    // yields no combinations.
                    if (DevInfo1.GetDirection() == DIRECTION.RX)
                    {
                        primaryIndicesIsEmpty = true;
                    }
                    else
                    {
                        primaryIndices = new PrimaryIndices(new uint[]{DevInfo1.DeviceId});
                    }
                    break;
                case 17:
                    // Table 17 is the reverse: a TX DevInfo1 gets no key and no combinations.
                    if (DevInfo1.GetDirection() == DIRECTION.TX)
                    {
                        primaryIndicesIsEmpty = true;
                    }
                    else
                    {
                        primaryIndices = new PrimaryIndices(new uint[]{DevInfo1.DeviceId});
                    }
                    break;
                case 5:
                case 6:
                case 8:
                case 13:
                case 16:
                case 18:
                case 19:
                case 23:
                case 24:
                case 46:
                case 47:
                    // Pair key in DevInfo1, DevInfo2 order; for example device ids 11 and 22 give
                    // the key {11, 22}.
                    primaryIndices = new PrimaryIndices(new uint[]{DevInfo1.DeviceId, DevInfo2.DeviceId});
                    break;
                default:   
                    primaryIndicesIsEmpty = true;
                    break;
            }
            

            if (!primaryIndicesIsEmpty)
            {
                // oldIndices starts null and comes back through ref holding the full tuples; the
                // module list and both vocoder module lists are passed as null, and direction
                // takes its default of BOTH.
                retVal = GenerateSecondaryIndicesToAdd(acdbFileManger, DevInfo1, DevInfo2, glblProperties, tableDefinition, ref oldIndices, null, null, null);
                // INFO_NO_DATA_NEED_TO_BE_ADDED ends generation without an error, for example when
                // global properties are missing for a volume-step level, and leaves the dictionary
                // empty.
                if (retVal == QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED)
                {
                    return QSM_RESULT.SUCCESS;
                }
                else if (retVal != QSM_RESULT.SUCCESS)
                { 
                    return retVal;
                }
                // A SUCCESS that came from an emptied level still adds the key here, mapped to an
                // empty list.
                newIndices.Add(primaryIndices, oldIndices);
            }
            return retVal;
        }


        /// <summary>
        /// Recursive: each call adds the index level whose position equals the current tuple
        /// length, then calls itself with the extended tuples until that length reaches
        /// SecondaryIndicesType.Count. On success the final tuples travel back up through the ref
        /// parameters, so the first caller's oldIndices ends up holding the complete set.
        /// </summary>
        internal QSM_RESULT GenerateSecondaryIndicesToAdd(IACDBFileManager acdbFileManger, DeviceProperties txDevInfo, DeviceProperties rxDevInfo, GlobalPropertyInfo glblProperties, TableDefinition tableDefinition, ref List<SecondaryIndices> oldIndices, List<uint> moduleList, Dictionary<VOCODER_MODULE_TYPE, List<uint>> txModuleList, Dictionary<VOCODER_MODULE_TYPE, List<uint>> rxModuleList, DIRECTION direction = DIRECTION.BOTH)
        {
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;
            // A null list is treated as the empty starting point, so the first level builds
            // single-value tuples.
            if (oldIndices == null)
                oldIndices = new List<SecondaryIndices>();

            //If this is an existing table - don't generate the secondary indices. saves time. check the first seocndary index set for number of tuns
            if (oldIndices.Count > 0 && oldIndices[0].IdxValueList.Count == tableDefinition.SecondaryIndicesType.Count)
                return retVal;

            // Only the first tuple's length is read, so every tuple in oldIndices must share one
            // length, which is the position of the next index type; tuples of length 2 select
            // SecondaryIndicesType[2].
            TABLE_INDEX_INFO secondayIndexType;

            if(oldIndices.Count==0) 
                secondayIndexType = tableDefinition.SecondaryIndicesType[0];
            else 
                secondayIndexType = tableDefinition.SecondaryIndicesType[oldIndices[0].IdxValueList.Count];

            // Collects this level's tuples; helper cases replace it through their out parameter.
            List<SecondaryIndices> newIndices = new List<SecondaryIndices>();
            List<uint> supportedValuesList = null;
            
            bool resultAdded = false;

            // Each case either sets supportedValuesList for the generic expansion after the
            // switch, or fills newIndices through a helper and sets resultAdded.
            switch (secondayIndexType.TableIndex)
            {
                // The plain and TX sample rate indices both read the TX device; the RX variant
                // reads the RX device.
                case TABLE_INDEX.SAMPLERATE:
                case TABLE_INDEX.SAMPLERATE_TX:
                    supportedValuesList = txDevInfo.GetSupportedSampleRates();
                    break;
                case TABLE_INDEX.SAMPLERATE_RX:
                    supportedValuesList = rxDevInfo.GetSupportedSampleRates();
                    break;
                case TABLE_INDEX.APPTYPE:
                    // Helper outcome pattern used by each helper case: SUCCESS keeps the helper's
                    // tuples, INFO_NO_DATA_NEED_TO_BE_ADDED empties the result and returns
                    // SUCCESS, and any other code leaves supportedValuesList null, so the method
                    // returns ERROR_DATA_NOT_FOUND instead of the helper's code.
                    retVal = AddAppTypeToCombinations(acdbFileManger, txDevInfo, rxDevInfo, tableDefinition, ref oldIndices, out newIndices);
                    if (retVal == QSM_RESULT.SUCCESS)
                        resultAdded = true;
                    else if (retVal == QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED)
                    {
                        oldIndices = new List<SecondaryIndices>();
                        return QSM_RESULT.SUCCESS;
                    }
                    break;
                case TABLE_INDEX.AUD_VOL_STEP:
                    VolumeLevels levels = null;
                    // Missing global properties return INFO_NO_DATA_NEED_TO_BE_ADDED, which each
                    // enclosing recursive call passes up unchanged and GenerateCombinationsToAdd
                    // turns into SUCCESS without an entry.
                    if (null != glblProperties)
                        levels = glblProperties.GetAudioVolumeLevels();
                    else
                    {
                        return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                    }
                    if (null != levels)
                    {
                        // This loop only extends existing tuples, so when the volume step is the
                        // first level, with oldIndices empty, it yields no tuples.
                        foreach (SecondaryIndices secondaryIndices in oldIndices)
                        {
                            // Volume steps are numbered 0 to VolumeLevel-1. With VolumeLevel 5,
                            // each tuple gets five children ending in 0..4. If levels is null,
                            // newIndices stays empty and resultAdded is still set, so the empty
                            // check after the switch returns SUCCESS with no tuples.
                            for (uint i = 0; i < levels.VolumeLevel; i++)
                            {
                                // The parent tuple is copied into a fresh array one slot longer,
                                // so the parent stays unchanged and the step number goes in the
                                // last slot.
                                uint[] tempArray = new uint[secondaryIndices.IdxValueList.Count + 1];
                                uint[] dummyArray = new uint[secondaryIndices.IdxValueList.Count];
                                secondaryIndices.IdxValueList.CopyTo(dummyArray, 0);
                                Array.Copy(dummyArray, 0, tempArray, 0, secondaryIndices.IdxValueList.Count);
                                tempArray[tempArray.Length - 1] = i;

                                SecondaryIndices newSecondaryIndex = new SecondaryIndices(tempArray);
                                newIndices.Add(newSecondaryIndex);
                            }
                        }
                    }
                    resultAdded = true;
                    break;
                case TABLE_INDEX.LSM_APPTYPE:
                    // LSM app type follows the same helper outcome pattern as APPTYPE.
                    retVal = AddLSMAppTypeToCombinations(acdbFileManger, txDevInfo, rxDevInfo, tableDefinition, ref oldIndices, out newIndices);
                    if (retVal == QSM_RESULT.SUCCESS)
                        resultAdded = true;
                    else if (retVal == QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED)
                    {
                        oldIndices = new List<SecondaryIndices>();
                        return QSM_RESULT.SUCCESS;
                    }
                    break;
                case TABLE_INDEX.MODULE:
                    // Module generation also gets the direction and the caller's moduleList, which
                    // are passed on unchanged through every recursion.
                    retVal = AddModuleToCombinations(acdbFileManger, txDevInfo, rxDevInfo, tableDefinition, glblProperties, ref oldIndices, out newIndices, direction, moduleList);
                    if (retVal == QSM_RESULT.SUCCESS)
                        resultAdded = true;
                    else if (retVal == QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED)
                    {
                        oldIndices = new List<SecondaryIndices>();
                        return QSM_RESULT.SUCCESS;
                    }
                    break;
                case TABLE_INDEX.PARAM:
                    // The parameter level reads the module value already in each tuple, so the
                    // module level must come earlier in the table's sequence.
                    retVal = AddParamToCombinations(txDevInfo, rxDevInfo, tableDefinition, glblProperties, ref oldIndices, out newIndices);
                    if (retVal == QSM_RESULT.SUCCESS)
                        resultAdded = true;
                    else if (retVal == QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED)
                    {
                        oldIndices = new List<SecondaryIndices>();
                        return QSM_RESULT.SUCCESS;
                    }
                    break;
                case TABLE_INDEX.AFE_SAMPLERATE_RX:
                    // The AFE sample rate variants read the RX and TX device in the same way as
                    // the plain sample rate indices.
                    supportedValuesList = rxDevInfo.GetSupportedSampleRates();
                    break;
                case TABLE_INDEX.AFE_SAMPLERATE_TX:
                    supportedValuesList = txDevInfo.GetSupportedSampleRates();
                    break;
                case TABLE_INDEX.NETWORK:
                    // With no dependent index sequence, network values come from the plain
                    // supported list; otherwise the vocoder helper builds the tuples, and any
                    // non-SUCCESS code, INFO_NO_DATA_NEED_TO_BE_ADDED included, is returned as is.
                    if (tableDefinition.DependentIndicesSequence.Count == 0)
                    {
                        supportedValuesList = GetSupportedIndicesList(secondayIndexType);
                    }
                    else
                    {
                        retVal = GetSupportedVocoderIndicesList(acdbFileManger, txDevInfo, rxDevInfo, glblProperties, tableDefinition, ref oldIndices, out newIndices, direction, txModuleList, rxModuleList);
                        if (retVal != QSM_RESULT.SUCCESS)
                            return retVal;
                        resultAdded = true;
                    }
                    break;
                case TABLE_INDEX.VOICE_SAMPLERATE_TX:
                    // The TX voice rate uses the plain list; the RX voice rate level later pairs
                    // its values against this one.
                    supportedValuesList = GetSupportedIndicesList(secondayIndexType);
                    break;
                case TABLE_INDEX.VOICE_SAMPLERATE_RX:
                    retVal = AddRXVoiceSRToCombinations(txDevInfo, rxDevInfo, tableDefinition, ref oldIndices, out newIndices);
                    if (retVal == QSM_RESULT.SUCCESS)
                        resultAdded = true;
                    else if (retVal == QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED)
                    {
                        oldIndices = new List<SecondaryIndices>();
                        return QSM_RESULT.SUCCESS;
                    }
                    break;
                case TABLE_INDEX.VOC_VOL_STEP:
                    VolumeLevels voclevels = null;
                    if (null != glblProperties)
                        voclevels = glblProperties.GetVoiceVolumeLevels();
                    else
                    {
                        return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                    }
                    if (null != voclevels)
                    {
                        foreach (SecondaryIndices secondaryIndices in oldIndices)
                        {
                            // Same expansion as the audio volume step but with voice volume
                            // levels; with 3 levels, [a, b] becomes [a, b, 0], [a, b, 1] and [a,
                            // b, 2].
                            for (uint i = 0; i < voclevels.VolumeLevel; i++)
                            {
                                uint[] tempArray = new uint[secondaryIndices.IdxValueList.Count + 1];
                                uint[] dummyArray = new uint[secondaryIndices.IdxValueList.Count];
                                secondaryIndices.IdxValueList.CopyTo(dummyArray, 0);
                                Array.Copy(dummyArray, 0, tempArray, 0, secondaryIndices.IdxValueList.Count);
                                tempArray[tempArray.Length - 1] = i;

                                SecondaryIndices newSecondaryIndex = new SecondaryIndices(tempArray);
                                newIndices.Add(newSecondaryIndex);
                            }
                        }
                    }
                    resultAdded = true;
                    break;
                case TABLE_INDEX.VFSID:
                    {
                        // Reads a VFSID config list from the TX device's property data by a fixed
                        // property id; when the property is absent, supportedValuesList stays null
                        // and this level ends with ERROR_DATA_NOT_FOUND.
                        VfsidDeviceConfigList vfsid = (VfsidDeviceConfigList) txDevInfo.GetPropertyData(77517u);
                        if (vfsid != null)
                        {
                            foreach (VfsidDeviceConfigData vfsidDeviceConfigData in vfsid.VfsidConfigList)
                            {
                                // Only the first config whose PairedDevice equals the RX device id
                                // supplies the VFS id list.
                                if (vfsidDeviceConfigData.PairedDevice == rxDevInfo.DeviceId)
                                {
                                    supportedValuesList = vfsidDeviceConfigData.VfsIdList;
                                    break;
                                }
                            }

                            // No config paired with the RX device is a failure when global
                            // properties were given, and a quiet no-data result when they were
                            // not.
                            if (supportedValuesList == null)
                            {
                                if (null != glblProperties)
                                {
                                    retVal = QSM_RESULT.FAILED_SET_DEVDESIGNER_INFO;
                                    return retVal;
                                }
                                else
                                {
                                    return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
                                }
                            }
                        }
                        break;
                    }
                case TABLE_INDEX.INSTANCE:
                    // Instance generation also receives the direction and follows the same helper
                    // outcome pattern.
                    retVal = AddInstanceToCombinations(txDevInfo, rxDevInfo, tableDefinition, ref oldIndices, out newIndices, direction);
                    if (retVal == QSM_RESULT.SUCCESS)
                        resultAdded = true;
                    else if (retVal == QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED)
                    {
                        oldIndices = new List<SecondaryIndices>();
                        return QSM_RESULT.SUCCESS;
                    }
                    break;
                default:
                    // Any other index type takes its values from the plain supported-index list
                    // for that index info.
                    supportedValuesList = GetSupportedIndicesList(secondayIndexType);
                    break;
            
            }

            // Generic expansion: the first level makes one single-value tuple per supported value,
            // and later levels form a cross product in tuple-major order; tuples [8000] and
            // [16000] with values {1, 2} become [8000,1], [8000,2], [16000,1] and [16000,2].
            if (!resultAdded)
            {
                // A null list here means the case found no value source, or a helper failed with a
                // code other than no-data.
                if (supportedValuesList == null)
                    return QSM_RESULT.ERROR_DATA_NOT_FOUND;

                if (!resultAdded)
                {
                    if (oldIndices.Count == 0)
                    {
                        foreach (uint eachSupportedValue in supportedValuesList)
                        {
                            SecondaryIndices newSecondaryIndices = new SecondaryIndices(new uint[] { eachSupportedValue });
                            newIndices.Add(newSecondaryIndices);
                        }
                    }
                    else
                    {
                        foreach (SecondaryIndices secondaryIndices in oldIndices)
                        {
                            foreach (uint eachSupportedValue in supportedValuesList)
                            {
                                // Copies the parent tuple into an array one slot longer so each
                                // supported value gets its own new tuple and the parent is not
                                // changed.
                                uint[] tempArray = new uint[secondaryIndices.IdxValueList.Count + 1];
                                uint[] dummyArray = new uint[secondaryIndices.IdxValueList.Count];
                                secondaryIndices.IdxValueList.CopyTo(dummyArray, 0);
                                Array.Copy(dummyArray, 0, tempArray, 0, secondaryIndices.IdxValueList.Count);
                                tempArray[tempArray.Length - 1] = eachSupportedValue;

                                SecondaryIndices newSecondaryIndex = new SecondaryIndices(tempArray);
                                newIndices.Add(newSecondaryIndex);
                            }
                        }
                    }
                }
            }
            // A level that yields no tuples (for example, no parameter because every module had
            // no data view, or an empty instance expansion) is treated the same as
            // INFO_NO_DATA_NEED_TO_BE_ADDED, so no partial tuples are added.
            if (newIndices.Count == 0)
            {
                oldIndices = new List<SecondaryIndices>();
                return QSM_RESULT.SUCCESS;
            }
            // Recurse into the next level with the tuples just built; passing newIndices by ref
            // lets the deeper call replace it with the final full-length tuples.
            retVal = GenerateSecondaryIndicesToAdd(acdbFileManger, txDevInfo, rxDevInfo, glblProperties, tableDefinition, ref newIndices, moduleList, txModuleList, rxModuleList, direction);
            if (retVal == QSM_RESULT.SUCCESS)
            {
                // The caller's list is replaced only on SUCCESS; on failure or
                // INFO_NO_DATA_NEED_TO_BE_ADDED it keeps the shorter tuples and the code is passed
                // up.
                oldIndices = newIndices;
            }
            return retVal;
        }

        private QSM_RESULT AddAppTypeToCombinations(IACDBFileManager acdbFileManger, DeviceProperties txDevInfo, DeviceProperties rxDevInfo, TableDefinition tableDefinition, ref List<SecondaryIndices> oldIndices, out List<SecondaryIndices> newSecondaryIndices)
        {
            // App type values come only from the TX device's audio topology, one tuple per
            // topology entry, so a repeated AppTypeId gives repeated tuples.
            newSecondaryIndices = new List<SecondaryIndices>();
            
            AudioTopologyList topoList = txDevInfo.GetAudioTopology();
            // A null or empty topology list returns INFO_NO_DATA_NEED_TO_BE_ADDED, which the
            // caller turns into an empty result.
            if (topoList != null && topoList.AudioTopologies.Count!=0)
            {
                if (oldIndices.Count == 0)
                {
                    foreach (AudioTopology audioTopo in topoList)
                    {
                        SecondaryIndices newSecondaryIndex = new SecondaryIndices(new uint[] { audioTopo.AppTypeId });
                        newSecondaryIndices.Add(newSecondaryIndex);
                    }
                }
                else
                {
                    foreach (SecondaryIndices secondaryIndices in oldIndices)
                    {
                        foreach (AudioTopology audioTopo in topoList)
                        {
                            uint[] tempArray = new uint[secondaryIndices.IdxValueList.Count + 1];
                            uint[] dummyArray = new uint[secondaryIndices.IdxValueList.Count];
                            secondaryIndices.IdxValueList.CopyTo(dummyArray, 0);
                            Array.Copy(dummyArray, 0, tempArray, 0, secondaryIndices.IdxValueList.Count);
                            tempArray[tempArray.Length - 1] = audioTopo.AppTypeId;

                            SecondaryIndices newSecondaryIndex = new SecondaryIndices(tempArray);
                            newSecondaryIndices.Add(newSecondaryIndex);
                        }
                    }
                }
            }
            else
            {
                return QSM_RESULT.INFO_NO_DATA_NEED_TO_BE_ADDED;
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// RX Voice Sample Rate has the first index as 0 (no restriction)
        /// </summary>
        private QSM_RESULT AddRXVoiceSRToCombinations(DeviceProperties txDevInfo, DeviceProperties rxDevInfo ,TableDefinition tableDefinition, ref List<SecondaryIndices> oldIndices, out List<SecondaryIndices> newSecondaryIndices)
        {
            // Each RX voice rate is paired against the TX voice rate already in the tuple, so the
            // TX level must come earlier in the table's sequence.
            newSecondaryIndices = new List<SecondaryIndices>();
            bool txSRIndexFound = false;
            int txSRIndexNum = 0;
            // txSRIndexNum is the position of the TX voice sample rate inside each tuple and is
            // used to read that value below.
            tableDefinition.GetIndexSequence(TABLE_INDEX.VOICE_SAMPLERATE_TX, out txSRIndexFound, out txSRIndexNum);

            // Picks this level's index info the same way GenerateSecondaryIndicesToAdd does, from
            // the current tuple length.
            TABLE_INDEX_INFO voiceSRTableInfo = tableDefinition.SecondaryIndicesType[oldIndices.Count == 0 ? 0 : oldIndices[0].IdxValueList.Count];
            List<uint> supportedValuesList = GetSupportedIndicesList(voiceSRTableInfo);

            if (oldIndices.Count == 0)
            {
                // With no earlier tuples there is no TX rate to pair against, so every supported
                // value is used, 0 included.
                foreach (uint eachSupportedValue in supportedValuesList)
                {
                    SecondaryIndices newSecondaryIndex = new SecondaryIndices(new uint[] { eachSupportedValue });
                    newSecondaryIndices.Add(newSecondaryIndex);
                }
            }
            else
            {
                foreach (SecondaryIndices secondaryIndices in oldIndices)
                {
                    // Pairing rule: a TX rate of 0 pairs with every nonzero RX rate, and a nonzero
                    // TX rate pairs only with RX 0; with values {0, 8000, 16000}, a tuple ending
                    // [0] gives [0,8000] and [0,16000], while [16000] gives [16000,0].
                    if (secondaryIndices.IdxValueList[txSRIndexNum] == 0)
                    {
                        foreach (uint eachSupportedValue in supportedValuesList)
                        {
                            if (eachSupportedValue != 0)
                            {
                                uint[] tempArray = new uint[secondaryIndices.IdxValueList.Count + 1];
                                uint[] dummyArray = new uint[secondaryIndices.IdxValueList.Count];
                                secondaryIndices.IdxValueList.CopyTo(dummyArray, 0);
                                Array.Copy(dummyArray, 0, tempArray, 0, secondaryIndices.IdxValueList.Count);
                                tempArray[tempArray.Length - 1] = eachSupportedValue;

                                SecondaryIndices newSecondaryIndex = new SecondaryIndices(tempArray);
                                newSecondaryIndices.Add(newSecondaryIndex);
                            }
                        }
                    }
                    else
                    {
                        uint[] tempArray = new uint[secondaryIndices.IdxValueList.Count + 1];
                        uint[] dummyArray = new uint[secondaryIndices.IdxValueList.Count];
                        secondaryIndices.IdxValueList.CopyTo(dummyArray, 0);
                        Array.Copy(dummyArray, 0, tempArray, 0, secondaryIndices.IdxValueList.Count);
                        // The 0 is appended directly, whether or not the supported list contains
                        // it.
                        tempArray[tempArray.Length - 1] = 0;

                        SecondaryIndices newSecondaryIndex = new SecondaryIndices(tempArray);
                        newSecondaryIndices.Add(newSecondaryIndex);
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// UI shold contain 'Modules' if and only if 'paramId' contains all entries for that Module's/Param pairs 
        /// </summary>
        private QSM_RESULT AddParamToCombinations(DeviceProperties txDevInfo, DeviceProperties rxDevInfo, TableDefinition tableDefinition, GlobalPropertyInfo globalProperties, ref List<SecondaryIndices> oldIndices, out List<SecondaryIndices> newSecondaryIndices)
        {
            // Appends parameter ids to each tuple, looked up from the module id stored at the
            // module position of that tuple.
            newSecondaryIndices = new List<SecondaryIndices>();
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;

            //Get the index of Module Id
            bool moduleIndexFound = false;
            int moduleIndexNum = 0;
            // moduleIndexNum is the position of the module value inside each tuple, read once for
            // the whole loop.
            tableDefinition.GetIndexSequence(TABLE_INDEX.MODULE, out moduleIndexFound, out moduleIndexNum);

            foreach (SecondaryIndices eachOldIndex in oldIndices)
            {
                uint moduleId = eachOldIndex.IdxValueList[moduleIndexNum];

                List<uint> paramIdList=null;
                QSMResult result =  new QSMResult();

                //VOIP-DUAL RX SPK or Push - param Id 0 has data
                if (tableDefinition.TableID == 15 ||
                    tableDefinition.TableID == 10)
                {
                    // Tables 15 and 10 skip the lookup: the only value appended is the tuple's
                    // module value itself.
                    paramIdList = new List<uint> { moduleId };
                    result.LogSuccess();
                }
                else
                {
                    ushort? procId = null;
                    {
                        // Other tables resolve a processor id from the tuple and devices; a
                        // failure stops the loop and returns that code, keeping the tuples built
                        // so far.
                        QSMResult procIdResult = GetProcIdIDfromTableandSecondayIndices(tableDefinition, eachOldIndex, txDevInfo, rxDevInfo, globalProperties, out procId);
                        if (procIdResult.Code != QSM_RESULT.SUCCESS)
                        {
                            retVal = procIdResult.Code;
                            break;
                        }
                    }
                    // The processor id is cast to DSP_TYPE to fetch the module's parameter id
                    // list.
                    result = GetParamList((DSP_TYPE)procId.Value, moduleId, out paramIdList, ABDefinitionInputType.MODULE);
                }

                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    // Each parameter gives one tuple; a tuple ending in module 7 with params {1,
                    // 2} becomes two tuples ending in 7, 1 and 7, 2.
                    foreach (uint eachParamId in paramIdList)
                    {
                        uint[] tempArray = new uint[eachOldIndex.IdxValueList.Count + 1];
                        uint[] dummyArray = new uint[eachOldIndex.IdxValueList.Count];
                        eachOldIndex.IdxValueList.CopyTo(dummyArray, 0);
                        Array.Copy(dummyArray, 0, tempArray, 0, eachOldIndex.IdxValueList.Count);
                        tempArray[tempArray.Length - 1] = eachParamId;

                        SecondaryIndices newSecondaryIndex = new SecondaryIndices(tempArray);
                        newSecondaryIndices.Add(newSecondaryIndex);
                    }
                }
                else
                {
                    // A module without a data view is skipped and its tuple dropped; any other
                    // failure ends the loop with that code.
                    if (result.Code != QSM_RESULT.INFO_NO_DATAVIEW_FOR_A_MODULE)
                    {
                        retVal = result.Code;
                        break;
                    }
                }
            }
            return retVal;
        }


    }
}
