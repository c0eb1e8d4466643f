/*
 * Describes a topology: an ordered list of module IDs with a direction, plus optional gain types
 * set either for a whole module or for single PIDs of a module. Parse places each BLOCK child at
 * the position its seqIdx gives and fills the two gain dictionaries. Generate writes the list back
 * in order, numbers seqIdx from 0, and looks up each module in the module database to get its name
 * and current PIDs. AddModule, RemoveModule and ClearModuleList edit the order between the two
 * calls, and GetNoneTopology builds a fixed node with ID 0 in code.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;

using obviro.mm.avt.CodecPlugin.Dirana3.Models;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{
    /// <summary>
    /// Represents a topology definition
    /// </summary>
    public class TopologyDefinition : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Implementation

        /// <summary>
        /// Raised only by the TopologyName and TopologyDirection setters; changes to the module
        /// list and to the gain dictionaries send no notification.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        //Flag to indicate TopologyDefinition updated by user
        private bool m_isCustomTopology;
        private uint m_TopoID;
        private string m_TopoName = "";
        private TOPOLOGY_DIRECTION m_TopoDirection;
        /// <summary>
        /// Order matters, because Generate writes each ID's position in this list as its seqIdx.
        /// </summary>
        private List<uint> m_ModList;

        /// <summary>
        /// Only RX and TX exist here, so a type of BOTH, which modules accept, makes Enum.Parse in
        /// Parse throw.
        /// </summary>
        public enum TOPOLOGY_DIRECTION
        {
            RX = 0,
            TX = 1,
        }

        /// <summary>
        /// Maps a module ID to a gain type for the whole module; when a module has an entry here,
        /// Generate ignores its entry in ModulePIDGainTypesDictionary.
        /// </summary>
        public Dictionary<uint, GAIN_TYPE> ModuleGainTypesDictionary;
        /// <summary>
        /// Maps a module ID to a PID ID -&gt; gain type map, for modules without a module-wide
        /// gain; both dictionaries are public fields and can be edited directly.
        /// </summary>
        public Dictionary<uint, Dictionary<uint, GAIN_TYPE>> ModulePIDGainTypesDictionary;

        public bool IsCustomTopology
        {
            get
            {
                return m_isCustomTopology;
            }
        }

        public string TopologyName
        {
            get
            {
                return m_TopoName;
            }
            set
            {
                m_TopoName = value;
                RaisePropertyChanged("TopologyName");
            }
        }

        public UInt32 TopologyID
        {
            get
            {
                return m_TopoID;
            }
        }

        public TOPOLOGY_DIRECTION TopologyDirection
        {
            get
            {
                return m_TopoDirection;
            }
            set
            {
                m_TopoDirection = value;
                RaisePropertyChanged("TopologyDirection");
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<uint> ModuleList
        {
            get
            {
                // Returns a read-only wrapper over the live list, so callers see later edits but
                // cannot change the order through it.
                return m_ModList.AsReadOnly();
            }
        }

        public TopologyDefinition(uint topologyID, string topologyName, TOPOLOGY_DIRECTION topologyDirection)
        {
            m_TopoID = topologyID;
            m_TopoName = topologyName;
            m_TopoDirection = topologyDirection;
            m_isCustomTopology = true;
            m_ModList = new List<uint>();

            ModuleGainTypesDictionary = new Dictionary<uint, GAIN_TYPE>();
            ModulePIDGainTypesDictionary = new Dictionary<uint, Dictionary<uint, GAIN_TYPE>>();
        }

        /// <summary>
        /// Returns false without any change for an ID already in the list; a new ID goes to the end
        /// and so gets the last seqIdx in Generate.
        /// </summary>
        public bool AddModule(uint modID)
        {
            if (m_ModList.Contains(modID))
                return false;

            m_ModList.Add(modID);
            return true;
        }

        /// <summary>
        /// Returns true only when the ID was present; its first occurrence is removed and the
        /// modules after it move up one position.
        /// </summary>
        public bool RemoveModule(uint modID)
        {
            if (m_ModList.Contains(modID))
            {
                m_ModList.Remove(modID);
                return true;
            }

            return false;
        }

        public void ClearModuleList()
        {
            m_ModList.Clear();
        }

        /// <summary>
        /// None Topology returned by Codec Plugin. No XML node defined for None Topology. Hence defining it here explicitly.
        /// </summary>
        /// <param name="topologyDirection"></param>
        /// <returns></returns>
        public static XmlNode GetNoneTopology(TOPOLOGY_DIRECTION topologyDirection)
        {
            // ID 0 is written as "0x00000000". The node has no BLOCK children and belongs to a new
            // XmlDocument.
            XmlDocument document = new XmlDocument();
            XmlElement topologyElement = document.CreateElement("TOPOLOGY");
            topologyElement.SetAttribute("ID", "0x" + (0).ToString("X8"));
            topologyElement.SetAttribute("name", "CODEC_NONE_TOPOLOGY");
            topologyElement.SetAttribute("type", topologyDirection.ToString());
            topologyElement.SetAttribute("NewAdded", "true");

            return topologyElement;
        }

        /// <summary>
        /// Update Topology Definition from XML Node
        /// </summary>
        /// <param name="topologyDefinitionInXml"></param>
        /// <returns></returns>
        public static TopologyDefinition Parse(XmlNode topologyDefinitionInXml, bool isCustom)
        {
            string topologyName = topologyDefinitionInXml.Attributes["name"].Value;
            // The ID is read as hex with an optional 0x prefix, so "0x00000010" gives 16.
            uint topoID = Convert.ToUInt32(topologyDefinitionInXml.Attributes["ID"].Value, 16);
            TOPOLOGY_DIRECTION topoDirection = (TOPOLOGY_DIRECTION)Enum.Parse(typeof(TOPOLOGY_DIRECTION), topologyDefinitionInXml.Attributes["type"].Value);

            TopologyDefinition topologyDef = new TopologyDefinition(topoID, topologyName, topoDirection);

            // The constructor always marks the topology as custom, so the caller's flag replaces
            // that here; the IsCustomTopology attribute that Generate writes is not read back.
            topologyDef.m_isCustomTopology = isCustom;
            XmlNodeList blockNodes = topologyDefinitionInXml.SelectNodes("BLOCK");

            // Sized to the BLOCK count, so seqIdx values have to run from 0 to count-1. An index
            // outside that range throws, a repeated index overwrites the earlier ID, and an index
            // left unused stays 0. For example, blocks with seqIdx 1 (ID 0x10) and seqIdx 0 (ID
            // 0x20) give the order 0x20, 0x10.
            uint[] moduleIDsArr = new uint[blockNodes.Count];
            uint tempModID;
            XmlNodeList pIDNodes;
            Dictionary<uint, GAIN_TYPE> pIDGainDictionary;
            uint tempPIDID;
            GAIN_TYPE pIDGainType;

            foreach (XmlNode blockXmlNode in blockNodes)
            {
                tempModID = Convert.ToUInt32(blockXmlNode.Attributes["ID"].Value, 16);
                moduleIDsArr[Convert.ToInt32(blockXmlNode.Attributes["seqIdx"].Value)] = tempModID;

                // A block-level gain_type takes precedence, and the block's PID children are then
                // not read at all. Removing the old entry first lets a later BLOCK with the same
                // module ID replace the earlier gain instead of throwing on Add.
                if (blockXmlNode.Attributes["gain_type"] != null)
                {
                    if (topologyDef.ModuleGainTypesDictionary.ContainsKey(tempModID))
                    {
                        topologyDef.ModuleGainTypesDictionary.Remove(tempModID);
                    }

                    topologyDef.ModuleGainTypesDictionary.Add(tempModID, (GAIN_TYPE)Enum.Parse(typeof(GAIN_TYPE), blockXmlNode.Attributes["gain_type"].Value));
                }
                else
                {
                    //Check for PID gain value
                    pIDNodes = blockXmlNode.SelectNodes("PID");
                    pIDGainDictionary = new Dictionary<uint, GAIN_TYPE>();

                    foreach (XmlNode pIDNode in pIDNodes)
                    {
                        tempPIDID = Convert.ToUInt32(pIDNode.Attributes["ID"].Value, 16);

                        // A PID without gain_type is stored as NONE; a repeated PID ID within one
                        // block makes Add throw.
                        pIDGainType = GAIN_TYPE.NONE;

                        if (pIDNode.Attributes["gain_type"] != null)
                        {
                            pIDGainType = (GAIN_TYPE)Enum.Parse(typeof(GAIN_TYPE), pIDNode.Attributes["gain_type"].Value);
                        }
  
                        pIDGainDictionary.Add(tempPIDID, pIDGainType);
                    }

                    //Add only if dictionary is not empty.
                    if (pIDGainDictionary.Count > 0)
                    {
                        // A repeated module ID replaces the earlier PID map rather than merging
                        // with it.
                        if (topologyDef.ModulePIDGainTypesDictionary.ContainsKey(tempModID))
                        {
                            topologyDef.ModulePIDGainTypesDictionary.Remove(tempModID);
                        }

                        topologyDef.ModulePIDGainTypesDictionary.Add(tempModID, pIDGainDictionary);
                    }
                }
            }

            // Replaces the constructor's empty list in one step, so AddModule's duplicate check
            // does not apply to parsed IDs.
            topologyDef.m_ModList = new List<uint>(moduleIDsArr);

            return topologyDef;
        }

        /// <summary>
        /// Generates XML Node for Topology using latest configuration
        /// </summary>
        /// <returns></returns>
        public XmlNode Generate(ModuleDataBase moduleDatabase, PIDDataBase pIdDatabase)
        {
            // The returned element belongs to a new XmlDocument. Each block's name and PIDs come
            // from the definition the module database returns for the ID, not from data held in
            // this topology.
            XmlDocument document = new XmlDocument();
            XmlElement topologyElement = document.CreateElement("TOPOLOGY");

            topologyElement.SetAttribute("ID", "0x" + TopologyID.ToString("X8"));
            topologyElement.SetAttribute("name", TopologyName);
            topologyElement.SetAttribute("type", TopologyDirection.ToString());
            topologyElement.SetAttribute("NewAdded", "true");
            // bool.ToString writes "True" or "False".
            topologyElement.SetAttribute("IsCustomTopology", m_isCustomTopology.ToString());

            int modSequenceCounter = 0;

            ModuleDefinition moduleDefn;
            XmlElement xmlModuleNode, xmlPIDGainTypeNode;
            Dictionary<uint, GAIN_TYPE> pIDGainTypeDictionary;
            XmlElement xmlPIDElementInModule;

            foreach (uint moduleID in this.ModuleList)
            {
                moduleDefn = moduleDatabase.GetModuleByID(moduleID);

                xmlModuleNode = document.CreateElement("BLOCK");

                xmlModuleNode.SetAttribute("ID", "0x" + moduleDefn.ModuleID.ToString("X8"));
                xmlModuleNode.SetAttribute("name", moduleDefn.ModuleName);

                // Module-wide gain puts the same gain on the block and on a PID child for every
                // PID the module definition currently lists, not only the PIDs that were present
                // at parse time.
                if (ModuleGainTypesDictionary.ContainsKey(moduleDefn.ModuleID))
                {
                    //Gain applied to module/block
                    xmlModuleNode.SetAttribute("gain_type", ModuleGainTypesDictionary[moduleDefn.ModuleID].ToString());
                    xmlModuleNode.SetAttribute("gain_dependant", "Yes");

                    //Update all PIDs with same gain type.
                    foreach (uint pIDID in moduleDefn.PIDList)
                    {
                        xmlPIDGainTypeNode = document.CreateElement("PID");
                        xmlPIDGainTypeNode.SetAttribute("ID", "0x" + pIDID.ToString("X8"));
                        xmlPIDGainTypeNode.SetAttribute("gain_type", ModuleGainTypesDictionary[moduleDefn.ModuleID].ToString());

                        xmlModuleNode.AppendChild(xmlPIDGainTypeNode);
                    }
                }
                else  if (ModulePIDGainTypesDictionary.ContainsKey(moduleDefn.ModuleID))
                {
                    // Per-PID gain writes only the PIDs found both in the module's current list
                    // and in this map, in the module's PID order. gain_dependant is set only when
                    // at least one PID is written, and map entries for PIDs the module no longer
                    // has are left out.
                    pIDGainTypeDictionary = ModulePIDGainTypesDictionary[moduleDefn.ModuleID];
                    //PID Gain Type
                    foreach (uint pIDID in moduleDefn.PIDList)
                    {
                        if (pIDGainTypeDictionary.ContainsKey(pIDID))
                        {
                            xmlPIDElementInModule = document.CreateElement("PID");

                            xmlPIDElementInModule.SetAttribute("ID", "0x" + pIDID.ToString("X8"));
                            xmlPIDElementInModule.SetAttribute("gain_type", pIDGainTypeDictionary[pIDID].ToString());

                            xmlModuleNode.AppendChild(xmlPIDElementInModule);
                            xmlModuleNode.SetAttribute("gain_dependant", "Yes");
                        }
                    }
                }

                xmlModuleNode.SetAttribute("inBasicView", "true");
                // seqIdx is the position in ModuleList (0, 1, 2 and so on), which Parse reads back
                // to restore this order.
                xmlModuleNode.SetAttribute("seqIdx", modSequenceCounter.ToString());

                modSequenceCounter++;

                topologyElement.AppendChild(xmlModuleNode);
            }

            return topologyElement;
        }

        internal bool IsModuleInUse(uint moduleID)
        {
            if (m_ModList.Contains(moduleID))
                return true;

            return false;
        }
    }
}
