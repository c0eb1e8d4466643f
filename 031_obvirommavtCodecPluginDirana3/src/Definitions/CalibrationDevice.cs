/*
 * Keeps the calibration tables of one DSP device and the index combinations each table must hold,
 * and mirrors every entry it adds or removes in a host-side store through the topology host
 * handle. The constructor reads table definitions from static XML and sorts their IDs into
 * gain-dependent and gain-independent lists. InitializeDeviceProperties then reads the device's
 * topology from the definitions database to learn its modules, their PIDs and their gain types,
 * and creates the tables. GetPPdataForaTable expands a table's index list into every combination
 * of device, sample rate, module, parameter, gain type and gain step. Topology, sample-rate and
 * gain-range edits delete, regenerate or copy entries on both sides, and new entries get default
 * payloads. The module and gain maps stay empty until InitializeDeviceProperties succeeds, which
 * UpdateDeviceProperties triggers on its first call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections.ObjectModel;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{
    public class CalibrationDevice
    {
        private const String LOGTAG = "CP_Dirana3";
        /// <summary>
        /// Host-side store for codec data. Every host delete and add below goes through this
        /// handle, and its boolean results decide the success values these methods return.
        /// </summary>
        private ICPH_CDSPTopologyData m_topologyDataHostHandle;

        /// <summary>
        /// Static definitions document. It must contain a DEFINITIONS/TABLE_LIST node, because the
        /// constructor iterates the children of that node and SelectSingleNode returns null when
        /// the path is absent.
        /// </summary>
        public System.Xml.XmlNode m_staticDefinitionsXml;
        private DeviceDefinition m_DeviceDef;
        /// <summary>
        /// Gain step range per gain ID. The key is the numeric value stored under the
        /// CDSP_GAIN_TYPE index, not the GAIN_TYPE enum. The gain-step expansion iterates each
        /// range from min to max inclusive, and UpdateTablesWithPropertyUpdate replaces the
        /// entries.
        /// </summary>
        private Dictionary<uint, Range> m_gainIdsToRangeMap;
        /// <summary>
        /// Tables currently held. InitializeDeviceProperties appends to this list without clearing
        /// it, so any re-run must clear it first, as the topology update does.
        /// </summary>
        private List<CalibrationTable> m_TableList;
        /// <summary>
        /// Every table definition from the static XML, keyed by table ID, whether or not that table
        /// is currently in m_TableList. AddCalibrationData creates missing tables from it.
        /// </summary>
        private Dictionary<uint, TableDefinition> m_tableIDsToDefinitionsMap = new Dictionary<uint, TableDefinition>();

        /// <summary>
        /// Set from the result of InitializeDeviceProperties, so a failed initialization is tried
        /// again on the next UpdateDeviceProperties call.
        /// </summary>
        private bool m_isDevicePropertiesInitialized = false;

        /// <summary>
        /// Converts a GAIN_TYPE to the numeric ID written into CDSP_GAIN_TYPE indices. The index
        /// expansion also searches it backwards, from ID to type, with First, which throws when no
        /// entry carries the ID.
        /// </summary>
        private Dictionary<GAIN_TYPE, uint> m_gainTypeToIdValueMap;
        /// <summary>
        /// Each topology module with its PID list. Its keys are the only modules that
        /// GetGainIndependantModules considers.
        /// </summary>
        private Dictionary<uint, ReadOnlyCollection<uint>> m_moduleIdToPIDsListMap;
        /// <summary>
        /// Per module, the gain types of individual PIDs. A module listed here need not list all of
        /// its PIDs, and the unlisted ones count as gain independent.
        /// </summary>
        private Dictionary<uint, Dictionary<uint, GAIN_TYPE>> m_moduleIdToPIDGainTypesMap;
        /// <summary>
        /// Gain type that applies to a whole module.
        /// </summary>
        private Dictionary<uint, GAIN_TYPE> m_moduleIdToGainTypeMap;
        /// <summary>
        /// IDs of table definitions flagged gain dependent, in XML order. The next list holds the
        /// rest, and only the constructor fills either list.
        /// </summary>
        private List<uint> m_gainDepTableID;
        private List<uint> m_gainIndepedentTableID;
        
        /// <summary>
        /// Read-only wrapper over m_TableList, so tables that are added or removed later show
        /// through it.
        /// </summary>
        public ReadOnlyCollection<CalibrationTable> TableList
        {
            get
            {
                return m_TableList.AsReadOnly();
            }
        }

        public DeviceDefinition DeviceDef
        {
            get
            {
                return m_DeviceDef;
            }
        }

        /// <summary>
        /// No topology work happens here. Tables can be built only after InitializeDeviceProperties
        /// has run.
        /// </summary>
        public CalibrationDevice
            (ICPH_CDSPTopologyData topologyDataHostHandle,
            System.Xml.XmlNode staticDefinitions,
            DeviceDefinition deviceDefinition,
            Dictionary<uint, Range> gainIdsToRangeMap,
            Dictionary<GAIN_TYPE,uint> gainTypeToIdValueMap)
        {
            m_topologyDataHostHandle = topologyDataHostHandle;
            m_staticDefinitionsXml = staticDefinitions;
            m_DeviceDef = deviceDefinition;
            m_gainTypeToIdValueMap = gainTypeToIdValueMap;
            // The ranges go into a new dictionary, so later changes to the caller's dictionary
            // don't alter the stored ranges that UpdateTablesWithPropertyUpdate compares against.
            m_gainIdsToRangeMap = new Dictionary<uint, Range>();
            foreach (uint gainId in gainIdsToRangeMap.Keys)
            {
                Range newRange = new Range(gainIdsToRangeMap[gainId].min, gainIdsToRangeMap[gainId].max);
                m_gainIdsToRangeMap.Add(gainId, newRange);
            }
            
            m_TableList = new List<CalibrationTable>();
            m_gainDepTableID = new List<uint>();
            m_gainIndepedentTableID = new List<uint>();
            //Creating TableDefs

            XmlNode tableListNode = m_staticDefinitionsXml.SelectSingleNode("DEFINITIONS/TABLE_LIST");
            // Each child becomes a TableDefinition. A repeated table ID makes the Add below throw
            // ArgumentException, because Dictionary.Add rejects duplicate keys.
            foreach (XmlNode node in tableListNode.ChildNodes)
            {
                TableDefinition definitionTable = new TableDefinition(node);
                if (definitionTable.IsGainDependantTable)
                {
                    m_gainDepTableID.Add(definitionTable.TableID);
                }
                else
                {
                    m_gainIndepedentTableID.Add(definitionTable.TableID);
                }
                m_tableIDsToDefinitionsMap.Add(definitionTable.TableID, definitionTable);
            }

            // Empty placeholders, so the module and parameter queries find nothing instead of
            // failing on null until InitializeDeviceProperties replaces the gain maps and fills
            // the PID map.
            m_moduleIdToPIDGainTypesMap = new Dictionary<uint, Dictionary<uint, GAIN_TYPE>>();
            m_moduleIdToPIDsListMap = new Dictionary<uint,ReadOnlyCollection<uint>>();
            m_moduleIdToGainTypeMap = new Dictionary<uint,GAIN_TYPE>();
        }
        /// <summary>
        /// This builds the calibration tables from the topology of DeviceDef.TopID. Gain-dependent
        /// tables are created only if some module in the topology has a gain type. It
        /// returns false, and builds nothing, when the topology is unknown.
        /// </summary>
        public bool InitializeDeviceProperties(ICDSPDefinitionsDataBase defDatabase)
        {
            
            CodecBlocks codecblock = CodecBlocks.CB_CDSP;
            codecblock = CodecBlocks.CB_CDSP;
            bool GainDependantTableRequired = false;
            defDatabase.GetTopologyDataBase(codecblock);
            TopologyDataBase topDB = defDatabase.GetTopologyDataBase(codecblock);
            // An unknown TopID gives null. The maps then keep their previous contents and no table
            // is created.
            TopologyDefinition topDef = topDB.GetTopologyByID(DeviceDef.TopID);
            if(topDef != null)
            {
                ReadOnlyCollection<uint> topDefModList = topDef.ModuleList;
                // Replaces both gain maps with the ones the topology definition returns. Every
                // later module and parameter query reads these maps.
                m_moduleIdToPIDGainTypesMap = topDef.ModulePIDGainTypesDictionary;
                m_moduleIdToGainTypeMap = topDef.ModuleGainTypesDictionary;
                ModuleDataBase modDB = defDatabase.GetModuleDataBase();
                PIDDataBase pidDB = defDatabase.GetPIDDataBase();
                
                foreach (uint module in topDefModList)
                {
                    // A module with a module-level or a per-PID gain type needs the
                    // gain-dependent tables.
                    if (m_moduleIdToPIDGainTypesMap.ContainsKey(module) || m_moduleIdToGainTypeMap.ContainsKey(module))
                    {
                        GainDependantTableRequired = true;
                    }
                }
                
                // creating calibration tables
                foreach (uint tableId in m_gainIndepedentTableID)
                {
                    // Tables are added in the order of the ID lists, which is XML order, with
                    // gain-independent tables ahead of gain-dependent ones.
                    m_TableList.Add(new CalibrationTable(m_tableIDsToDefinitionsMap[tableId]));
                }
                if (GainDependantTableRequired)
                {
                    foreach (uint tableId in m_gainDepTableID)
                    {
                        m_TableList.Add(new CalibrationTable(m_tableIDsToDefinitionsMap[tableId]));
                    }
                }
                m_moduleIdToPIDsListMap.Clear();
                foreach (uint module in topDefModList)
                {
                    // The result of GetModuleByID is used without a check, so every module of the
                    // topology must exist in the module database.
                    ModuleDefinition moduleDef = modDB.GetModuleByID(module);
                    // The PID list of each module is cached once. The map is emptied above, so
                    // after a topology change it holds only the modules of the new topology.
                    if (!m_moduleIdToPIDsListMap.ContainsKey(module))
                    {
                        m_moduleIdToPIDsListMap.Add(module, moduleDef.PIDList);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the index combinations for a table across all of the device's current sample
        /// rates, with no payload set. Nothing is added to any table or sent to the host.
        /// </summary>
        public List<CodecPPData> GetIndicesForaNewTable(uint tableId)
        {
            List<CodecPPData> ppdataList = GetPPdataForaTable(tableId, m_DeviceDef.SupportedSampleRates);
            return ppdataList;
        }

        /// <summary>
        /// Returns PPdata for table
        /// </summary>
        private List<CodecPPData> GetPPdataForaTable(uint tableId, List<uint> supportedSampleRates)
        {
            // Builds a Cartesian product, one index type at a time, in the order of the
            // definition's TableIndicesList, and each step extends every entry by one more index.
            // For example, take indices DEVICE, SAMPLERATE, MODULE, PARAM, rates 44100 and 48000,
            // and two gain-independent modules with two and one independent PIDs. The list then
            // grows from 1 to 2, then 4, then 6 entries.
            List<CodecPPData> ppdataList = new List<CodecPPData>();
            
            TableDefinition tabdef = m_tableIDsToDefinitionsMap[tableId];
            List<Indices> indicesList = new List<Indices>();
            List<Indices> tempIndicesList = new List<Indices>();
            //Generating indices for the table
            foreach (TABLE_INDEX tabIndex in tabdef.TableIndicesList)
            {
                // Each index type starts from an empty scratch list and reads only the entries
                // produced by the previous step.
                tempIndicesList.Clear();
                switch (tabIndex)
                {
                    case TABLE_INDEX.DEVICE:
                        // An empty list means DEVICE is the first index, so one new entry is
                        // started and later index types multiply from it.
                        if (indicesList.Count == 0)
                        {
                            Indices index = new Indices(new Dictionary<TABLE_INDEX, uint>());
                            index.AddIndex(TABLE_INDEX.DEVICE, m_DeviceDef.DeviceID);
                            tempIndicesList.Add(index);
                        }
                        else
                        {
                            // Entries are extended in place instead of cloned, because each one
                            // receives exactly one device value.
                            foreach (Indices indice in indicesList)
                            {
                                indice.AddIndex(TABLE_INDEX.DEVICE, m_DeviceDef.DeviceID);
                                tempIndicesList.Add(indice);
                            }
                        }
                        
                        break;
                    case TABLE_INDEX.SAMPLERATE:
                        if (indicesList.Count == 0)
                        {
                            // As the first index, one entry is started per supported rate. An
                            // empty rate list gives no entries, and the next index type then
                            // starts afresh as if it were first.
                            foreach (uint samplerate in supportedSampleRates)
                            {   
                                Indices index = new Indices(new Dictionary<TABLE_INDEX, uint>());
                                index.AddIndex(TABLE_INDEX.SAMPLERATE, samplerate);
                                tempIndicesList.Add(index);
                            }
                        }
                        else
                        {
                            // Rates form the outer loop, so the output is grouped by sample rate,
                            // and each group repeats all previous entries in order.
                            foreach (uint samplerate in supportedSampleRates)
                            {
                                foreach (Indices indices in indicesList)
                                {
                                    Indices indice = indices.Clone();
                                    indice.AddIndex(TABLE_INDEX.SAMPLERATE, samplerate);
                                    tempIndicesList.Add(indice);
                                }
                            }
                        }
                        break;
                    case TABLE_INDEX.MODULE:
                        // As the first index, MODULE takes the module set for the table's kind
                        // with no gain-type filter.
                        if (indicesList.Count == 0)
                        {
                            IEnumerable<uint> moduledefForuids = null;
                            if (tabdef.IsGainDependantTable)
                            {
                                //module Ids that have a PIDs that are Gain dependannt
                                moduledefForuids = GetGainDependantModules();
                            }
                            else
                            {
                                // Module Ids where all PIds that are Gain Independant
                                moduledefForuids = GetGainIndependantModules();
                            }
                            foreach (uint muduleDefForUid in moduledefForuids)
                            {
                                Indices index = new Indices(new Dictionary<TABLE_INDEX, uint>());
                                index.AddIndex(TABLE_INDEX.MODULE, muduleDefForUid); 
                                tempIndicesList.Add(index);// Adding ModuleID Indice
                            }
                        }
                        else
                        {
                            if (tabdef.IsGainDependantTable) // If Gaindependant table
                            {
                                // For gain-dependent tables the module set depends on each entry.
                                // When a gain type index is already present, only modules using
                                // that gain type are paired with it, so no combination joins a
                                // gain type with a module that lacks it.
                                foreach (Indices oldIndice in indicesList)
                                {
                                    // Check if gaintype indice already exists and only then query for these modules
                                    if (oldIndice.IdxIDValMap.ContainsKey(TABLE_INDEX.CDSP_GAIN_TYPE))
                                    {
                                        // Reverse lookup from the stored numeric ID to its
                                        // GAIN_TYPE. If several types share one ID, First picks
                                        // the first one in dictionary enumeration order.
                                        GAIN_TYPE gaintype = m_gainTypeToIdValueMap.Where(item => item.Value == oldIndice.IdxIDValMap[TABLE_INDEX.CDSP_GAIN_TYPE]).First().Key;
                                        var mutableIndices = GetGainDependantModules(gaintype);
                                        foreach (uint mutableIndice in mutableIndices)
                                        {
                                            Indices index = oldIndice.Clone();
                                            index.AddIndex(TABLE_INDEX.MODULE, mutableIndice);//Adding ModuleID Indice
                                            tempIndicesList.Add(index); //Adding the Index to the List
                                        }
                                    }
                                    else //Otherwise, just add all the modules
                                    {
                                        var moduleList = GetGainDependantModules();
                                        foreach (uint module in moduleList)
                                        {
                                            Indices index = oldIndice.Clone();
                                            index.AddIndex(TABLE_INDEX.MODULE, module);
                                            tempIndicesList.Add(index);
                                        }
                                    }
                                }
                            }
                            else // Gain Indepenedant Table
                            {
                                // For gain-independent tables the module set is the same for every
                                // entry, so it is computed once and modules form the outer loop.
                                var indIndices = GetGainIndependantModules();
                                foreach (uint module in indIndices)
                                {
                                    foreach (Indices oldIndice in indicesList)
                                    {
                                        Indices index = oldIndice.Clone();
                                        index.AddIndex(TABLE_INDEX.MODULE, module);//Adding ModuleID Indice
                                        tempIndicesList.Add(index); //Adding the Index to the List
                                    }
                                }
                            }
                        }
                        break;
                    case TABLE_INDEX.PARAM:
                        // PARAM needs a MODULE index earlier in the definition's index list. Each
                        // path in this case throws InvalidOperationException otherwise.
                        if (indicesList.Count == 0)
                        {
                            throw new InvalidOperationException("Cannot Add PIDs where there are no MIDs");
                        }
                        else
                        {
                            // Gain-dependent tables also need a CDSP_GAIN_TYPE index before PARAM,
                            // so that each entry's PIDs can be filtered by that entry's gain type.
                            if (tabdef.IsGainDependantTable)//Iterate over GainTypes
                            {
                                foreach (Indices oldIndice in indicesList)
                                {
                                    if (oldIndice.IdxIDValMap.ContainsKey(TABLE_INDEX.CDSP_GAIN_TYPE))
                                    {
                                        GAIN_TYPE gaintype = m_gainTypeToIdValueMap.Where(item => item.Value == oldIndice.IdxIDValMap[TABLE_INDEX.CDSP_GAIN_TYPE]).First().Key;
                                        uint moduleId;
                                        if (oldIndice.IdxIDValMap.TryGetValue(TABLE_INDEX.MODULE, out moduleId))
                                        {
                                            var pids = GetGainDependantParams(moduleId, gaintype);
                                            foreach (uint pid in pids)
                                            {
                                                Indices index = oldIndice.Clone();
                                                index.AddIndex(TABLE_INDEX.PARAM, pid);
                                                tempIndicesList.Add(index);
                                            }
                                        }
                                        else
                                        {
                                            throw new InvalidOperationException("Cannot Add PIDs where there are no MIDs");
                                        }
                                    }
                                    else
                                    {
                                        throw new InvalidOperationException("GainType Indice Should have been added by now");
                                    }
                                }
                            }
                            else //Iterate over modules
                            {
                                foreach (Indices oldIndice in indicesList)
                                {
                                    uint moduleId;
                                    if (oldIndice.IdxIDValMap.TryGetValue(TABLE_INDEX.MODULE, out moduleId))
                                    {
                                        var pidIndicesList = GetGainIndependantParams(moduleId);
                                        foreach (uint pid in pidIndicesList)
                                        {
                                            Indices index = oldIndice.Clone();
                                            index.AddIndex(TABLE_INDEX.PARAM, pid);
                                            tempIndicesList.Add(index);
                                        }
                                    }
                                    else
                                    {
                                        throw new InvalidOperationException("Cannot Add PIDs where there are no MIDs");
                                    }   
                                }
                            }
                        }
                        break;
                    case TABLE_INDEX.CDSP_GAIN_TYPE:
                        // The gain types offered are the union of module-level types and all
                        // per-PID types, without duplicates. A per-PID NONE is taken like any
                        // other value. Each type must have an entry in m_gainTypeToIdValueMap, or
                        // the indexer below throws KeyNotFoundException.
                        var distinctGainIndependantGainTypes = m_moduleIdToGainTypeMap.Values.Distinct();
                        var distinctGainDependantGainTypes = m_moduleIdToPIDGainTypesMap.Values.SelectMany(dictItem => dictItem.Values.Distinct()).Distinct();
                        var gainTypes = distinctGainIndependantGainTypes.Union(distinctGainDependantGainTypes);
                        if (indicesList.Count == 0)
                        {
                            foreach (GAIN_TYPE gainType in gainTypes)
                            {
                                Indices index = new Indices(new Dictionary<TABLE_INDEX, uint>());
                                index.AddIndex(TABLE_INDEX.CDSP_GAIN_TYPE, m_gainTypeToIdValueMap[gainType]);
                                tempIndicesList.Add(index);
                            }
                        }
                        else
                        {
                            foreach (Indices oldIndice in indicesList)
                            {
                                foreach (GAIN_TYPE gainType in gainTypes)
                                {
                                    Indices index = oldIndice.Clone();
                                    index.AddIndex(TABLE_INDEX.CDSP_GAIN_TYPE, m_gainTypeToIdValueMap[gainType]);
                                    tempIndicesList.Add(index);
                                }
                            }
                        }
                        break;
                    case TABLE_INDEX.CDSP_GAIN_STEP:
                        // Gain steps come from the range of the gain ID already present in each
                        // entry, so CDSP_GAIN_TYPE must come earlier in the index list.
                        if (indicesList.Count == 0)
                        {
                            throw new InvalidOperationException("Cannot Add Gain Steps where there are no Gain Types");
                        }
                        else
                        {
                            foreach (Indices oldIndice in indicesList)
                            {
                                uint gainid;
                                if (oldIndice.IdxIDValMap.TryGetValue(TABLE_INDEX.CDSP_GAIN_TYPE, out gainid))
                                {
                                    Range gainRange = m_gainIdsToRangeMap[gainid];
                                    // Both bounds are inclusive, so a range of 0 to 3 gives four
                                    // entries per gain-type entry, with steps 0, 1, 2 and 3. The
                                    // gain ID must be a key of m_gainIdsToRangeMap, or the indexer
                                    // throws.
                                    for (int gainStep = gainRange.min; gainStep <= gainRange.max; gainStep++)
                                    {
                                        Indices index = oldIndice.Clone();
                                        index.AddIndex(TABLE_INDEX.CDSP_GAIN_STEP, (uint)gainStep);
                                        tempIndicesList.Add(index);
                                    }
                                }
                                else
                                {
                                    throw new InvalidOperationException("Cannot Add Gain Steps where there are no Gain Types");
                                }
                            }
                        }
                        break;
                    // Data-index entries add nothing, so the combinations built so far are kept
                    // as they are.
                    case TABLE_INDEX.DATAINDEX:
                        tempIndicesList.AddRange(indicesList);
                        break;
                }
                // A copy is needed because tempIndicesList is cleared at the start of the next
                // step. An index type with no case above leaves the scratch list empty and so
                // drops every combination built so far.
                indicesList = new List<Indices>(tempIndicesList);
            }
            // Each combination becomes a CodecPPData whose payload is not set here. The callers in
            // this class set PayLoad from default data before storing the entry.
            return indicesList.Select(indice => new CodecPPData(indice)).ToList();
        }

        /// <summary>
        /// A module counts as gain independent in two cases: it has no gain type at either level,
        /// or it has per-PID gain types and some of its PIDs are unlisted there or listed with
        /// NONE. A module with only a module-level gain type is left out. The candidates are only
        /// the modules of the current topology.
        /// </summary>
        private IEnumerable<uint> GetGainIndependantModules()
        {
            List<uint> ModuleList = new List<uint>();
            foreach (uint moduleId in m_moduleIdToPIDsListMap.Keys)
            {
                if ((!m_moduleIdToGainTypeMap.ContainsKey(moduleId)) && (!m_moduleIdToPIDGainTypesMap.ContainsKey(moduleId)))
                {
                    ModuleList.Add(moduleId);
                }
                else if (m_moduleIdToPIDGainTypesMap.ContainsKey(moduleId))
                {
                    // Comparing counts detects unlisted PIDs. With PIDs {1, 2, 3} and a per-PID
                    // entry only for 1, the counts are 1 and 3, so the module is included.
                    if (m_moduleIdToPIDGainTypesMap[moduleId].Count != m_moduleIdToPIDsListMap[moduleId].Count)
                    {
                        ModuleList.Add(moduleId);
                    }
                    else if (m_moduleIdToPIDGainTypesMap[moduleId].Values.Contains(GAIN_TYPE.NONE))
                    {
                        ModuleList.Add(moduleId);
                    }
                }
            }
            return ModuleList;
        }

        /// <summary>
        /// All modules with a gain type at either level. Union drops the second copy of a module
        /// listed in both maps, so each module appears once.
        /// </summary>
        private IEnumerable<uint> GetGainDependantModules()
        {
            List<uint> ModuleList = new List<uint>();
            ModuleList.AddRange(m_moduleIdToGainTypeMap.Keys);
            return ModuleList.Union(m_moduleIdToPIDGainTypesMap.Keys);
        }

        /// <summary>
        /// Modules whose module-level type equals gainType, followed by modules with at least one
        /// PID of that type. The two lists are concatenated without Union.
        /// </summary>
        private IEnumerable<uint> GetGainDependantModules(GAIN_TYPE gainType)
        {
            List<uint> ModuleList = new List<uint>();
            ModuleList.AddRange(m_moduleIdToGainTypeMap.Where(item => item.Value == gainType).Select(item => item.Key));
            ModuleList.AddRange(m_moduleIdToPIDGainTypesMap.Where(item => item.Value.Values.Contains(gainType)).Select(item => item.Key));
            return ModuleList;
        }

        /// <summary>
        /// Mirrors GetGainIndependantModules for one module. Take PIDs {10, 11, 12} with per-PID
        /// types for 10 and 11 only (11 being NONE): the counts 2 and 3 differ, so the result is
        /// the PIDs minus the listed keys, which is {12}. When every PID is listed, only the PIDs
        /// typed NONE are returned. A module with only a module-level type gives an empty list.
        /// </summary>
        private IEnumerable<uint> GetGainIndependantParams(uint moduleId)
        {
            List<uint> paramList = new List<uint>();
            if ((!m_moduleIdToGainTypeMap.ContainsKey(moduleId)) && (!m_moduleIdToPIDGainTypesMap.ContainsKey(moduleId)))
            {
                return m_moduleIdToPIDsListMap[moduleId];
            }
            else if (m_moduleIdToPIDGainTypesMap.ContainsKey(moduleId))
            {
                if (m_moduleIdToPIDGainTypesMap[moduleId].Count != m_moduleIdToPIDsListMap[moduleId].Count)
                {
                    return m_moduleIdToPIDsListMap[moduleId].Except(m_moduleIdToPIDGainTypesMap[moduleId].Keys);
                }
                else
                {
                    return m_moduleIdToPIDGainTypesMap[moduleId].Where(item => item.Value == GAIN_TYPE.NONE).Select(item => item.Key);
                }
            }
            return paramList;
        }

        /// <summary>
        /// The module-level type takes precedence. If the module has one, all its PIDs are returned
        /// when it equals gainType and none otherwise, and per-PID types are not consulted. Only
        /// modules without a module-level type are filtered PID by PID.
        /// </summary>
        private IEnumerable<uint> GetGainDependantParams(uint moduleId, GAIN_TYPE gainType)
        {
            List<uint> paramList = new List<uint>();
            if (m_moduleIdToGainTypeMap.ContainsKey(moduleId))
            {
                if (m_moduleIdToGainTypeMap[moduleId] == gainType)
                {
                    return m_moduleIdToPIDsListMap[moduleId];
                }
            }
            else if (m_moduleIdToPIDGainTypesMap.ContainsKey(moduleId))
            {
                return m_moduleIdToPIDGainTypesMap[moduleId].Where(item => item.Value == gainType).Select(item => item.Key);
            }
            return paramList;
        }

        /// <summary>
        /// Returns the CalibrationTable held for the ID, not its definition, or null when no table
        /// with that ID is in m_TableList.
        /// </summary>
        public CalibrationTable GetTableDefinition(uint tableID)
        {
            return m_TableList.Find(calibrationTable => calibrationTable.TableDef.TableID == tableID);
        }

        /// <summary>
        /// A table that has a definition but is not yet in m_TableList is created here and kept. An
        /// ID missing from the definitions makes the dictionary indexer throw KeyNotFoundException.
        /// This method does not call the host handle.
        /// </summary>
        public bool AddCalibrationData(uint tableID, CodecPPData CPData)
        {
            CalibrationTable calibrationfortableid = GetTableDefinition(tableID);
            if (calibrationfortableid == null)
            {
                calibrationfortableid = new CalibrationTable(m_tableIDsToDefinitionsMap[tableID]);
                m_TableList.Add(calibrationfortableid);
            }
            return calibrationfortableid.AddCodecPPdata(CPData);
        }

        /// <summary>
        /// The table must already be in m_TableList. The null that GetTableDefinition returns for
        /// an unknown ID is dereferenced both here and in SetCalibrationData.
        /// </summary>
        public CodecPPData GetCalibrationData(uint tableID, Indices ind)
        {
            CalibrationTable calibrationfortableid = GetTableDefinition(tableID);
            return calibrationfortableid.GetCodecPPdata(ind);
        }

        public bool SetCalibrationData(uint tableID,CodecPPData ppdata)
        {
            CalibrationTable calibrationfortableid = GetTableDefinition(tableID);
            return calibrationfortableid.SetCodecPPdata(ppdata);
        }

        /// <summary>
        /// Clears the data of every table but keeps the tables themselves. When host deletion is
        /// requested, each entry is first deleted on the host. If any host deletion fails, the
        /// method returns false and keeps all local data, including entries whose host deletion
        /// succeeded.
        /// </summary>
        public bool DeleteCalibration(bool deleteCombinationsOnHostSide)
        {
            if (deleteCombinationsOnHostSide)
            {
                // returnVal records that at least one host deletion failed. Every entry is still
                // attempted before the check below.
                bool returnVal = false;
                foreach (CalibrationTable calibrationTable in m_TableList)
                {
                    foreach (CodecPPData data in calibrationTable.PPData.CodecPPDataList)
                    {
                        if (!m_topologyDataHostHandle.DeleteCodecPPData(calibrationTable.TableDef.TableID, data.Indices))
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to delete Combination with Indices: " + data.Indices.ToString());
                            returnVal = true;
                        }   
                    }
                }
                if (returnVal)
                {
                    return false;
                }
            }
            foreach (CalibrationTable calibrationTable in m_TableList)
            {
                calibrationTable.ClearCalibrationData();
            }
            return true;
        }

        /// <summary>
        /// Runs initialization once on first use, then applies each listed property in list order.
        /// Properties with no case here are ignored, and a failing property does not stop the later
        /// ones. The result is false if any handled property failed.
        /// </summary>
        public bool UpdateDeviceProperties(ICDSPDefinitionsDataBase definitionsDataBase, DeviceDefinition deviceDefinition, IList<DEVICE_PROPERTY> deviceProperties)
        {
            if (!m_isDevicePropertiesInitialized)
            {
                m_isDevicePropertiesInitialized = InitializeDeviceProperties(definitionsDataBase);
            }
            bool isSuccessfull = true;
            foreach (DEVICE_PROPERTY property in deviceProperties)
            {
                switch (property)
                {
                    case DEVICE_PROPERTY.TOPOLOGY:
                        if (!UpdateTablesWithTopologyUpdate(definitionsDataBase, deviceDefinition.TopID))
                        {
                            isSuccessfull = false;
                        }
                        break;
                    case DEVICE_PROPERTY.NAME:
                        if (!UpdateTablesWithDeviceName(deviceDefinition.DeviceName))
                        {
                            isSuccessfull = false;
                        }
                        break;
                    case DEVICE_PROPERTY.SAMPLERATE:
                        // The current DeviceDef rates serve as the old set and the passed
                        // definition's rates as the new set, so DeviceDef may be updated only
                        // afterwards and only on success, as below. A TOPOLOGY entry processed
                        // earlier in the list rebuilds with the rates DeviceDef still holds.
                        if (!UpdateDataForEditingSR(definitionsDataBase, DeviceDef.SupportedSampleRates, deviceDefinition.SupportedSampleRates))
                        {
                            isSuccessfull = false;
                        }
                        else
                        {
                            // The list inside DeviceDef is refilled in place rather than replaced.
                            DeviceDef.SupportedSampleRates.Clear();
                            DeviceDef.SupportedSampleRates.AddRange(deviceDefinition.SupportedSampleRates);
                        }
                        break;
                }
            }
            return isSuccessfull;
        }

        /// <summary>
        /// The new ID goes into DeviceDef and into every held table, and the result is always true.
        /// </summary>
        public bool UpdateDeviceId(uint newDeviceId)
        {
            return UpdateTablesWithDeviceIDUpdate(newDeviceId);
        }
        
        private bool UpdateTablesWithDeviceIDUpdate(uint newDevid)
        {
            DeviceDef.UpdateDeviceId(newDevid);
            foreach (CalibrationTable calTable in TableList)
            {
                calTable.UpdateDeviceID(newDevid);
            }
            return true;
        }
        /// <summary>
        /// Only DeviceDef changes here. No table or host data is touched, and the result is always
        /// true.
        /// </summary>
        private bool UpdateTablesWithDeviceName(string newDevName)
        {
            DeviceDef.UpdateDeviceName(newDevName);
            return true;
        }

        /// <summary>
        /// Replaces every table and entry for a new topology. All existing entries are deleted on
        /// the host and cleared locally, and the table list is emptied. InitializeDeviceProperties
        /// then rebuilds the tables for the new topology ID. Each new table is filled with every
        /// index combination for the current sample rates, each with its default payload, and
        /// stored on both sides. A failure is logged and makes the result false, but processing
        /// continues.
        /// </summary>
        private bool UpdateTablesWithTopologyUpdate(ICDSPDefinitionsDataBase definitionsDataBase, uint newtopid)
        {
            bool isSuccessfull = true;
            foreach (CalibrationTable caltable in TableList)
            {
                foreach (CodecPPData data in caltable.PPData.CodecPPDataList)
                {
                    // A failed host deletion is logged, and the local data is still cleared
                    // afterwards.
                    if (!m_topologyDataHostHandle.DeleteCodecPPData(caltable.TableDef.TableID, data.Indices))
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to delete data for Indices: " + data.Indices.ToString());
                        isSuccessfull = false;
                    }
                }
                caltable.ClearCalibrationData();   
            }
            // Clearing the list is required because InitializeDeviceProperties appends to it.
            // Without this, the old tables would stay beside the new ones.
            m_TableList.Clear();
            DeviceDef.UpdateGatewayTopologyId(newtopid);
            // If the new topology is unknown, no tables are rebuilt, and the result reflects only
            // the deletions above.
            bool isInit = InitializeDeviceProperties(definitionsDataBase);
            if (isInit)
            {
                foreach (CalibrationTable caltable in TableList)
                {
                    List<CodecPPData> cppData = GetPPdataForaTable(caltable.TableDef.TableID, DeviceDef.SupportedSampleRates);
                    foreach (CodecPPData data in cppData)
                    {
                        byte[] defaultValue = GetDefaultData(caltable.TableDef.TableID, data.Indices, DeviceDef, definitionsDataBase.GetPIDDataBase());
                        if (defaultValue != null)
                        {
                            data.PayLoad = defaultValue;
                            // The host is written first. Because || stops at the first true
                            // operand, a failed host add skips the local add, so on this path an
                            // entry is never stored locally unless the host accepted it.
                            if (!m_topologyDataHostHandle.AddCodecPPData(caltable.TableDef.TableID, data) || (!caltable.AddCodecPPdata(data)))
                            {
                                isSuccessfull = false;
                                Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to Add Data to Host or to Calibration Table for Indices: " + data.Indices.ToString());
                            }
                        }
                        else
                        {
                            isSuccessfull = false;
                            Logger.Instance.Log(LogMsgTypes.Error,LOGTAG,"Unable to fetch Default Data for Indices: " + data.Indices.ToString());
                        }
                    }
                }
            }
            return isSuccessfull;
        }

        /// <summary>
        /// Works only on the difference between the two rate lists. With old {44100, 48000} and new
        /// {48000, 96000}, entries for 96000 are added, entries for 44100 are deleted, and entries
        /// for 48000 are left as they are. Only tables whose index list contains SAMPLERATE are
        /// touched.
        /// </summary>
        private bool UpdateDataForEditingSR(ICDSPDefinitionsDataBase definitionsDataBase, IList<uint> oldDeviceSampleRates, IList<uint> newDeviceSampleRates)
        {
            List<uint> SRToAdd = new List<uint>();
            List<uint> SRToDelete = new List<uint>();
            foreach (uint sr in oldDeviceSampleRates)
            {
                if (!newDeviceSampleRates.Contains(sr))
                {
                    SRToDelete.Add(sr);
                }
            }
            foreach (uint newsr in newDeviceSampleRates)
            {
                if (!oldDeviceSampleRates.Contains(newsr))
                {
                    SRToAdd.Add(newsr);
                }
            }
            bool isSuccess = true;
            // FindAll returns a List, so it can be enumerated again in the deletion loop below.
            IEnumerable<CalibrationTable> tablesUsingSR = m_TableList.FindAll(calibrationTable => calibrationTable.TableDef.TableIndicesList.Contains(TABLE_INDEX.SAMPLERATE));
            foreach(CalibrationTable table in tablesUsingSR)
            {   
                if (SRToAdd.Count > 0)
                {
                    // Passing only the added rates makes the expansion produce just the new
                    // combinations, so entries for kept rates are not generated twice.
                    List<CodecPPData> ppDataList = GetPPdataForaTable(table.TableDef.TableID, SRToAdd);
                    foreach (CodecPPData ppdata in ppDataList)
                    {
                        byte[] defaultValue = GetDefaultData(table.TableDef.TableID, ppdata.Indices, DeviceDef, definitionsDataBase.GetPIDDataBase());
                        if (defaultValue != null)
                        {
                            ppdata.PayLoad = defaultValue;
                            // The host add comes before the local add, and the local add is
                            // skipped when the host rejects the entry.
                            if (m_topologyDataHostHandle.AddCodecPPData(table.TableDef.TableID, ppdata))
                            {
                                if (!table.AddCodecPPdata(ppdata))
                                {
                                    Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to Add Codec Data on Plugin Side for Indices: " + ppdata.Indices.ToString());
                                    isSuccess = false;
                                }
                            }
                            else
                            {
                                Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to Add Codec Data on Host Side for Indices: " + ppdata.Indices.ToString());
                                isSuccess = false;
                            }
                        }
                        else
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to Fetch Default Data for Indices: " + ppdata.Indices.ToString());
                            isSuccess = false;
                        }
                    }
                }
            }
            // Deletions run after all additions, one rate and table at a time, and the host handle
            // is passed along to each table's deletion.
            foreach (uint sr in SRToDelete)
            {
                foreach (CalibrationTable caltable in tablesUsingSR)
                {
                    if (!caltable.DeleteDataMatchingIndiceValues(TABLE_INDEX.SAMPLERATE, sr, m_topologyDataHostHandle))
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to delete Data matching Sample Rates");
                        isSuccess = false;
                    }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Brings one gain ID's entries in one table to a new step range. Widening copies the
        /// payloads of the old edge rows to the new steps, and narrowing deletes the steps that
        /// fall outside. With old 2 to 5 and new 0 to 7, steps 1 and 0 copy step 2, and steps 6 and
        /// 7 copy step 5. With old 0 to 7 and new 2 to 5, steps 0, 1, 6 and 7 are deleted. Returns
        /// false only for an unchanged range.
        /// </summary>
        private bool UpdateVolumeLevels(uint gainid, Range newRange, Range oldRange,CalibrationTable table)
        {
            if ((newRange.min == oldRange.min) && (newRange.max == oldRange.max))
            {
                return false;
            }
            // Copying happens before deleting. The source row at the old minimum is deleted only
            // when the minimum rises, which cannot happen together with a falling minimum, so the
            // source is still present here.
            if (newRange.min < oldRange.min)
            {
                Dictionary<TABLE_INDEX, uint> oldIndiceValMap = new Dictionary<TABLE_INDEX,uint>()
                    {{TABLE_INDEX.CDSP_GAIN_TYPE,gainid},{TABLE_INDEX.CDSP_GAIN_STEP,(uint)oldRange.min}};
                // The match uses only the gain ID and the edge step, so every module, PID, sample
                // rate and other combination at that edge is copied.
                var dataForOldIndice = table.GetDataMatchingIndiceValues(oldIndiceValMap);
                foreach (CodecPPData ppdata in dataForOldIndice)
                {
                    // Counts down from one below the old minimum to the new minimum, inclusive.
                    for (int i = oldRange.min - 1; i > newRange.min - 1; i--)
                    {
                        CodecPPData ppdataClone = new CodecPPData(ppdata.Indices.Clone());
                        ppdataClone.Indices.SetIndexValue(TABLE_INDEX.CDSP_GAIN_STEP, (uint)i);
                        // The payload gets its own array, so a change to the new step later does
                        // not alter the edge row it was copied from.
                        ppdataClone.PayLoad = new byte[ppdata.PayLoad.Length];
                        Array.Copy(ppdata.PayLoad, ppdataClone.PayLoad, ppdataClone.PayLoad.Length);
                        table.AddCodecPPdata(ppdataClone);
                        m_topologyDataHostHandle.AddCodecPPData(table.TableDef.TableID, ppdataClone);
                    }
                }
            }
            if (newRange.max > oldRange.max)
            {
                Dictionary<TABLE_INDEX, uint> oldIndiceValMap = new Dictionary<TABLE_INDEX, uint>()
                    {{TABLE_INDEX.CDSP_GAIN_TYPE,gainid},{TABLE_INDEX.CDSP_GAIN_STEP,(uint)oldRange.max}};
                var dataForOldIndice = table.GetDataMatchingIndiceValues(oldIndiceValMap);
                foreach (CodecPPData ppdata in dataForOldIndice)
                {
                    // Counts up from one above the old maximum to the new maximum, inclusive.
                    for (int i = oldRange.max + 1; i < newRange.max + 1; i++)
                    {
                        CodecPPData ppdataClone = new CodecPPData(ppdata.Indices.Clone());
                        ppdataClone.Indices.SetIndexValue(TABLE_INDEX.CDSP_GAIN_STEP, (uint)i);
                        ppdataClone.PayLoad = new byte[ppdata.PayLoad.Length];
                        Array.Copy(ppdata.PayLoad, ppdataClone.PayLoad, ppdataClone.PayLoad.Length);
                        table.AddCodecPPdata(ppdataClone);
                        m_topologyDataHostHandle.AddCodecPPData(table.TableDef.TableID, ppdataClone);
                    }
                }
            }
            // Deletes the steps from the old minimum up to, but not including, the new minimum.
            if (newRange.min > oldRange.min)
            {
                for (int i = oldRange.min; i < newRange.min; i++)
                {
                    Dictionary<TABLE_INDEX, uint> oldIndiceValMap = new Dictionary<TABLE_INDEX, uint>()
                        {{TABLE_INDEX.CDSP_GAIN_TYPE,gainid},{TABLE_INDEX.CDSP_GAIN_STEP,(uint)i}};
                    table.DeleteDataMatchingIndiceValues(oldIndiceValMap, m_topologyDataHostHandle);
                }
            }
            // Deletes the steps above the new maximum up to and including the old maximum.
            if (newRange.max < oldRange.max)
            {
                for (int i = newRange.max + 1; i < oldRange.max + 1; i++)
                {
                    Dictionary<TABLE_INDEX, uint> oldIndiceValMap = new Dictionary<TABLE_INDEX, uint>()
                        {{TABLE_INDEX.CDSP_GAIN_TYPE,gainid},{TABLE_INDEX.CDSP_GAIN_STEP,(uint)i}};
                    table.DeleteDataMatchingIndiceValues(oldIndiceValMap, m_topologyDataHostHandle);
                }
            }
            return true;
        }

        /// <summary>
        /// The entry must carry a PARAM index, or the dictionary indexer throws
        /// KeyNotFoundException. A custom PID definition supplies its default as a hex string,
        /// which is converted to bytes. Otherwise the default comes from DefaultDataManager, and a
        /// null result is logged and returned, which the callers count as a failure.
        /// </summary>
        private byte[] GetDefaultData(uint tableid, Indices indices, DeviceDefinition deviceDefinition, PIDDataBase pIdDatabase)
        {
            uint modUId = indices.IdxIDValMap[TABLE_INDEX.PARAM];
            PIDDefinition pidDef = pIdDatabase.GetPIDByID(modUId);
            if (pidDef.IsCustomPIDDefinition)
            {
                return ConverterUtils.ConvertHexStringToBytes(pidDef.DefaultValueString);
            }
            
            byte[] defaultValue = DefaultDataManager.GetDefaultCalData(tableid, indices.IdxIDValMap, 0, deviceDefinition);
            if (defaultValue == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Unable to fetch Default Data for the Indice: " + indices.ToString());
            }
            return defaultValue;
        }

        /// <summary>
        /// Adjusts every table indexed by gain type for each gain ID in the new map, comparing
        /// against the stored ranges. Each of those IDs must already be in m_gainIdsToRangeMap, or
        /// the indexer throws. The stored ranges are replaced only after all tables are processed,
        /// because every table has to be compared against the old ranges. The result is always
        /// true.
        /// </summary>
        public bool UpdateTablesWithPropertyUpdate(ICDSPDefinitionsDataBase definitionsDataBase, Dictionary<uint, Range> newRange)
        {
            var calTables = m_TableList.FindAll(calibrationTable => calibrationTable.TableDef.TableIndicesList.Contains(TABLE_INDEX.CDSP_GAIN_TYPE));
            foreach (CalibrationTable calTable in calTables)
            {
                var newGainRanges = newRange;
                var oldGainRanges = m_gainIdsToRangeMap;
                foreach (uint GainId in newGainRanges.Keys)
                {
                    Range newgainRange = newGainRanges[GainId];
                    // The return value of UpdateVolumeLevels is not used, so an unchanged range
                    // simply leaves the table as it is.
                    Range oldGainRange = oldGainRanges[GainId];
                    UpdateVolumeLevels(GainId, newgainRange, oldGainRange, calTable);
                }
            }
            // New Range objects are stored, and gain IDs absent from newRange are dropped from the
            // stored map.
            m_gainIdsToRangeMap.Clear();
            foreach (uint gainIds in newRange.Keys)
            {
                Range gainrange = new Range(newRange[gainIds].min, newRange[gainIds].max);
                m_gainIdsToRangeMap.Add(gainIds, gainrange);
            }
            return true;
        }

        /// <summary>
        /// Sorts the codec data of every calibration table.
        /// </summary>
        public void SortCalibrationTable()
        {
            foreach (CalibrationTable calTable in m_TableList)
            {   
                calTable.SortCodecPPData();
            }
        }
    }
}
