/*
 * Holds one topology: a name, a numeric ID, a direction, an optional version, deprecated and
 * custom flags, and two lists kept side by side. One list holds module descriptions and the other
 * holds sequence entries (module ID, instance ID, proc ID). A topology is built empty, from an XML
 * node whose child nodes each become a BlockInfo plus a matching sequence entry, or as a copy of
 * another topology. Most edit methods change both lists together and match entries by module ID
 * and instance ID rather than by index. GenerateXml writes the header and module list back out and
 * takes each block's procID from its sequence entry, while CompareTo and CompareModuleType report
 * differences against another topology.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;

namespace obviro.mm.avt.UtilityLib.TopologyDefinitionNS
{
    public class TopologyDefinition : ITopologyDefinition, IDisposable
    {
        #region Member Variables

        /// <summary>
        /// Compared against the type attribute after ToLower, so "TX", "Tx" and "tx" all map to TX.
        /// </summary>
        private const String DIRECTION_TX_LOWER = "tx";
        private const String DIRECTION_RX_LOWER = "rx";

        private Boolean m_isCustomTopology;

        /// <summary>
        /// Stays null when the XML has no version attribute; GenerateXml writes a version attribute
        /// only when this has a value.
        /// </summary>
        private Nullable<UInt32> m_topVersion;

        private Boolean m_isDeprecated;

        /// <summary>
        /// Has no setter and is assigned only by the constructors. GenerateXml writes a type
        /// attribute for TX and RX only, so UNKNOWN leaves the attribute out.
        /// </summary>
        private TOPOLOGY_DIRECTION m_TopologyDir;

        private String m_strTopologyName;
        private UInt32 m_TopologyID;
        /// <summary>
        /// Order here is the order in which GenerateXml writes Block elements. Entries are paired
        /// with m_moduleSequenceList by module ID and instance ID, not by position, so the two
        /// lists can be ordered differently.
        /// </summary>
        private List<IModuleDescription> m_moduleList;

        //ASBM holds the module sequence information. it has information about module ID, Instance ID attributes and Proc ID attribute
        private List<ModuleSequenceInfo> m_moduleSequenceList;

        #endregion

        #region Properties

        public Boolean IsCustomTopology
        {
            get
            {
                return m_isCustomTopology;
            }
            set
            {
                m_isCustomTopology = value;
            }
        }

        public Boolean IsDeprecated
        {
            get
            {
                return m_isDeprecated;
            }
            set
            {
                m_isDeprecated = value;
            }
        }

        public Nullable<UInt32> Version
        {
            get { return m_topVersion;  }
            set { m_topVersion = value; }
        }

        public String TopologyName
        {
            get { return m_strTopologyName; }
            set { m_strTopologyName = value; }
        }

        public UInt32 TopologyID
        {
            get { return m_TopologyID; }
            set { m_TopologyID = value; }
        }

        public TOPOLOGY_DIRECTION TopologyDirection
        {
            get { return m_TopologyDir; }
        }

        /// <summary>
        /// AsReadOnly wraps the live list, so later edits to this topology show through the
        /// returned collection, and the module objects in it can still be changed through their own
        /// setters.
        /// </summary>
        public ReadOnlyCollection<IModuleDescription> ModuleList
        {
            get { return m_moduleList.AsReadOnly(); }
        }

        public ReadOnlyCollection<ModuleSequenceInfo> ModuleSequenceList
        {
            get { return m_moduleSequenceList.AsReadOnly(); }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Both lists start empty; Version stays null and IsDeprecated false because the fields
        /// keep their default values.
        /// </summary>
        public TopologyDefinition(String topologyName, UInt32 topologyId, TOPOLOGY_DIRECTION topologyDirection, Boolean isCustomTopology) 
        {
            m_strTopologyName = topologyName;
            m_TopologyID = topologyId;
            m_TopologyDir = topologyDirection;
            m_isCustomTopology = isCustomTopology;
            
            m_moduleList = new List<IModuleDescription>();
            m_moduleSequenceList = new List<ModuleSequenceInfo>();
        }

        /// <summary>
        /// InitializeHeader must run first, because it reads the header attributes and also creates
        /// the two lists that this loop fills. Each child node then becomes a BlockInfo plus a
        /// sequence entry built from that block's module ID, instance ID and proc ID, so both lists
        /// start in the same document order.
        /// </summary>
        public TopologyDefinition(XmlNode topologyDefNode, Boolean isCustomTopology)
        {
            InitializeHeader(topologyDefNode, isCustomTopology);
            BlockInfo blockInfo;
            foreach (XmlNode childNode in topologyDefNode.ChildNodes)
            {
                blockInfo = new BlockInfo(childNode);
                m_moduleList.Add(blockInfo);
                m_moduleSequenceList.Add(new ModuleSequenceInfo(blockInfo.ModuleId, blockInfo.InstanceId,blockInfo.ProcId));
            }
        }

        /// <summary>
        /// Builds new lists instead of sharing the source's. Each module is wrapped in a new
        /// BlockInfo and each sequence entry is the result of Clone(), so adding to or removing
        /// from this topology's lists leaves refTopDef's lists unchanged.
        /// </summary>
        public TopologyDefinition(ITopologyDefinition refTopDef)
        {
            m_isCustomTopology = refTopDef.IsCustomTopology;
            m_topVersion = refTopDef.Version;
            m_isDeprecated = refTopDef.IsDeprecated;
            m_TopologyDir = refTopDef.TopologyDirection;
            m_strTopologyName = refTopDef.TopologyName;
            m_TopologyID = refTopDef.TopologyID;

            m_moduleList = new List<IModuleDescription>();
            m_moduleSequenceList = new List<ModuleSequenceInfo>();
            foreach(IModuleDescription moduleInfo in refTopDef.ModuleList)
            {
                m_moduleList.Add(new BlockInfo(moduleInfo));
            }

            foreach (ModuleSequenceInfo seqInf in refTopDef.ModuleSequenceList)
            {
                m_moduleSequenceList.Add(seqInf.Clone());
            }
        }

        /// <summary>
        /// The cast requires the node to be an XmlElement. The name attribute is optional. A type
        /// value of "Rx" lowers to "rx" and gives RX, while any other value, such as "both", or a
        /// missing attribute gives UNKNOWN. The ID attribute must be present, because its Value is
        /// read without a null check.
        /// </summary>
        private void InitializeHeader(XmlNode topologyDefNode, Boolean isCustomTopology)
        {
            m_isCustomTopology = isCustomTopology;
            if (((XmlElement)topologyDefNode).HasAttribute("name"))
            {
                m_strTopologyName = topologyDefNode.Attributes["name"].Value;
            }

            if (topologyDefNode.Attributes["type"] != null)
            {
                String direction = topologyDefNode.Attributes["type"].Value;
                if (direction.ToLower() == DIRECTION_TX_LOWER)
                {
                    m_TopologyDir = TOPOLOGY_DIRECTION.TX;
                }
                else if (direction.ToLower() == DIRECTION_RX_LOWER)
                {
                    m_TopologyDir = TOPOLOGY_DIRECTION.RX;
                }
                else
                {
                    m_TopologyDir = TOPOLOGY_DIRECTION.UNKNOWN;
                }
            }
            else
            {
                m_TopologyDir = TOPOLOGY_DIRECTION.UNKNOWN;
            }

            if (topologyDefNode.Attributes["version"] != null)
            {
                m_topVersion = ConverterUtils.ConvertIDStrToUInt32(topologyDefNode.Attributes["version"].Value);
            }
            else
            {
                m_topVersion = null;
            }
            
            // Only the presence of the attribute counts, so deprecated="false" still marks the
            // topology as deprecated.
            if(topologyDefNode.Attributes["deprecated"] != null)
            {
                m_isDeprecated = true;
            }
            else
            {
                m_isDeprecated = false;
            }

            m_TopologyID = ConverterUtils.ConvertStringToUI32(topologyDefNode.Attributes["ID"].Value);

            m_moduleList = new List<IModuleDescription>();
            m_moduleSequenceList = new List<ModuleSequenceInfo>();
        }

        /// <summary>
        /// Reads from XML and marks the topology as not custom.
        /// </summary>
        public TopologyDefinition(XmlNode topologyDefNode)
            : this(topologyDefNode,false)
        {
        }
        #endregion

        #region Functions

        //ASBM used to add module at the end of the lists
        public Boolean AddModuleToEnd(IModuleDescription moduleDescription, ModuleSequenceInfo moduleSequenceInfo)
        {
            // The duplicate check looks only at the module list, keyed on module ID plus instance
            // ID; a null instance ID equals another null under Nullable ==. For example, with (5,
            // null) already present, adding (5, null) returns false and changes nothing, while
            // adding (5, 1) succeeds. The sequence entry is cloned, but the description is stored
            // as the caller's object.
            if (m_moduleList.Find(item => item.ModuleId == moduleDescription.ModuleId && item.InstanceId == moduleDescription.InstanceId) == null)
            {
                m_moduleList.Add(moduleDescription);
                m_moduleSequenceList.Add(moduleSequenceInfo.Clone());
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Removes only when both lists hold a match, so if either lookup fails, neither list
        /// changes. Find returns the first match, so at most one entry per list is removed.
        /// </summary>
        public Boolean RemoveModuleFromTopology(UInt32 moduleId, Nullable<UInt16> instanceId)
        {
            // remove specific module from topology
            IModuleDescription delModuleDesc = m_moduleList.Find(item => item.ModuleId == moduleId && item.InstanceId == instanceId);
            ModuleSequenceInfo delModuleSeq = m_moduleSequenceList.Find(item => item.ModuleId == moduleId && item.InstanceId == instanceId);
            if (delModuleDesc != null && delModuleSeq != null)
            {
                m_moduleList.Remove(delModuleDesc);
                m_moduleSequenceList.Remove(delModuleSeq);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the copy constructor, so the clone has its own lists.
        /// </summary>
        public ITopologyDefinition Clone()
        {
            return new TopologyDefinition(this);
        }

        /// <summary>
        /// Direction is written as uppercase "TX" or "RX"; InitializeHeader lowers the value before
        /// comparing, so the output reads back with the same direction.
        /// </summary>
        public String GenerateXml()
        {
            /*
                <TOPOLOGY name='verify' ID='0.0.1' type='rx'>
                    <Block name='MIMI' ID='0.0.2' inBasicView ='true' ></Block>
                    <Block name='MIMI2' ID='0.0.7'></Block>
                </TOPOLOGY> 
             */
            XElement topologyElement = new XElement("TOPOLOGY");
            XAttribute topNameAttr = new XAttribute("name", m_strTopologyName);
            topologyElement.Add(topNameAttr);

            XAttribute topIDAttr = new XAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(m_TopologyID));
            topologyElement.Add(topIDAttr);

            if (m_TopologyDir == TOPOLOGY_DIRECTION.TX)
            {
                XAttribute directionAttr = new XAttribute("type", "TX");
                topologyElement.Add(directionAttr);
            }
            else if (m_TopologyDir == TOPOLOGY_DIRECTION.RX)
            {
                XAttribute directionAttr = new XAttribute("type", "RX");
                topologyElement.Add(directionAttr);
            }

            if (m_topVersion != null)
            {
                XAttribute directionAttr = new XAttribute("version", m_topVersion.Value.ToString());
                topologyElement.Add(directionAttr);
            }

            // InitializeHeader does not read NewAdded; when reading XML, the custom flag comes
            // only from the constructor argument.
            if (m_isCustomTopology)
            {
                XAttribute directionAttr = new XAttribute("NewAdded", "true");
                topologyElement.Add(directionAttr);
            }

            if (m_isDeprecated)
            {
                XAttribute directionAttr = new XAttribute("deprecated", "true");
                topologyElement.Add(directionAttr);
            }

            foreach (IModuleDescription module in m_moduleList)
            {
                // Module Level entry
                XElement blockEle = new XElement("Block");

                XAttribute moduleNameAttr = new XAttribute("name", module.ModuleName);
                blockEle.Add(moduleNameAttr);

                XAttribute moduleIDAttr = new XAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(module.ModuleId));
                blockEle.Add(moduleIDAttr);

                // A module has one VocoderModuleType, so it gets at most one of
                // gain_dependant="Yes" or dynamicModule="true"; other types get neither attribute.
                if(module.VocoderModuleType==VOCODER_MODULE_TYPE.VOLUME)
                {
                    XAttribute volumeDependAttr = new XAttribute("gain_dependant","Yes");
                    blockEle.Add(volumeDependAttr);
                }
                else if(module.VocoderModuleType==VOCODER_MODULE_TYPE.DYNAMIC)
                {
                    XAttribute dynAttr = new XAttribute("dynamicModule","true");
                    blockEle.Add(dynAttr);
                }

                if (module.IsBasicView)
                {
                    XAttribute basicViewAttr = new XAttribute("inBasicView", "true");
                    blockEle.Add(basicViewAttr);
                }

                // instance_id is written only for modules that have one, which keeps modules
                // without instance support free of the attribute.
                if (module.InstanceId != null)
                {
                    XAttribute instanceIdAttr = new XAttribute("instance_id", module.InstanceId.ToString());
                    blockEle.Add(instanceIdAttr);
                }

                // The proc ID is not stored on the module; it comes from the sequence entry with
                // the same module ID and instance ID. A module with no such entry, or whose entry
                // has a null ProcId, gets no procID attribute.
                ModuleSequenceInfo seqInfo = m_moduleSequenceList.Find(x => x.ModuleId == module.ModuleId && x.InstanceId == module.InstanceId);
                if (seqInfo != null)
                {
                    if (seqInfo.ProcId != null)
                    {
                        XAttribute procIDAttr;
                        //module with instance id support
                        if (module.InstanceId != null)
                        {
                            procIDAttr = new XAttribute("procID", seqInfo.ProcId.ToString());
                            blockEle.Add(procIDAttr);
                        }
                        else
                        {
                            //module without instance id support
                            procIDAttr = new XAttribute("procID", seqInfo.ProcId.ToString());
                            blockEle.Add(procIDAttr);
                        }
                    }
                }
                topologyElement.Add(blockEle);
                
            }
            // XElement.ToString returns indented XML for the element and its children, without an
            // XML declaration.
            return topologyElement.ToString();
        }

     
        /// <summary>
        /// Fills the diff map completely before checking the header, so the map is populated even
        /// when the result is TOPOLOGY_ID or TOPOLOGY_NAME. Each of this topology's modules gets
        /// NOT_FOUND or SAME, and each of the other topology's modules that is missing here gets
        /// NEW. The result order is ID first, then name, then the module list.
        /// </summary>
        public DIFF_CODE CompareTo(ITopologyDefinition otherTopology, out Dictionary<IModuleDescription, DIFF_TYPE> diffModuleParam)
        {
            diffModuleParam = new Dictionary<IModuleDescription, DIFF_TYPE>();
            Boolean isDiffModRes = false;
            // Step 1: Check for different Modules in ModuleList
            foreach (IModuleDescription mod in ModuleList)
            {
                IModuleDescription foundMod = otherTopology.ModuleList.FirstOrDefault(x =>
                    x.ModuleId == mod.ModuleId && x.InstanceId == mod.InstanceId);
                if (foundMod == null)
                {
                    //couldn't find such a module with the same moduleId + instance id combination
                    isDiffModRes = true;
                    diffModuleParam.Add(mod, DIFF_TYPE.NOT_FOUND);
                }
                else
                {
                    diffModuleParam.Add(mod, DIFF_TYPE.SAME);
                }
            }
            //ASBM below case happens if new modules are added after loading
            foreach (IModuleDescription otherMod in otherTopology.ModuleList)
            {
                // Modules that exist on both sides were already entered as SAME in the first loop,
                // so only modules missing from this topology are added here.
                IModuleDescription foundMod = ModuleList.FirstOrDefault(x =>
                    x.ModuleId == otherMod.ModuleId && x.InstanceId == otherMod.InstanceId);
                if (foundMod == null)
                {
                    isDiffModRes = true;
                    diffModuleParam.Add(otherMod, DIFF_TYPE.NEW);
                }
            }



            // Check Topology ID
            if (this.TopologyID != otherTopology.TopologyID)
            {
                return DIFF_CODE.TOPOLOGY_ID;
            }
            if (this.TopologyName != otherTopology.TopologyName)
            {
                return DIFF_CODE.TOPOLOGY_NAME;
            }

            if (isDiffModRes)
                return DIFF_CODE.TOPOLOGY_MODULE_LIST;
            else
                return DIFF_CODE.SAME;
        }



        /// <summary>
        /// Checks only modules present in both topologies and records only those whose
        /// VocoderModuleType differs, as DIFFERENT. Modules on just one side, and the topology ID
        /// and name, are ignored.
        /// </summary>
        public DIFF_CODE CompareModuleType(ITopologyDefinition otherTopology, out Dictionary<IModuleDescription, DIFF_TYPE> diffModuleParam)
        {
            diffModuleParam = new Dictionary<IModuleDescription, DIFF_TYPE>();
            Boolean isDiffModRes = false;
            // Check for different Modules in ModuleList
            foreach (IModuleDescription mod in ModuleList)
            {
                IModuleDescription otherMod = otherTopology.ModuleList.FirstOrDefault(x =>
                    x.ModuleId == mod.ModuleId && x.InstanceId == mod.InstanceId);
                if (otherMod!=null)
                {
                    if((mod.VocoderModuleType!=otherMod.VocoderModuleType))
                    {
                        isDiffModRes = true;
                        diffModuleParam.Add(mod, DIFF_TYPE.DIFFERENT);
                    }
                }
            }

            if (isDiffModRes)
                return DIFF_CODE.TOPOLOGY_MODULE_LIST;
            else
                return DIFF_CODE.SAME;
        }

        /// <summary>
        /// Matches by module ID only. For example, if module 9 appears with instances 0 and 2, this
        /// returns true with maxInstanceId 2. If no match has an instance ID, maxInstanceId stays
        /// 0, so a result of 0 can mean either instance 0 or no instances.
        /// </summary>
        public Boolean IsModuleExists(IModuleDefinition tobeAddedModule, out UInt16 maxInstanceId)
        {
            Boolean ret = false;
            maxInstanceId = 0;
            List<UInt16> allInstances = new List<UInt16>();
            foreach (IModuleDescription mod in this.ModuleList)
            {
                if (mod.ModuleId == tobeAddedModule.ModuleId)
                {
                    ret = true;
                    // A matching module with no instance ID counts as present but adds no
                    // instance to the list.
                    if (mod.InstanceId != null)
                        allInstances.Add(mod.InstanceId.Value);
                }
            }
            if (allInstances.Count > 0)
            {
                maxInstanceId = allInstances.Max();
            }
            return ret;
        }

        #region replaceFunctions
        //used to set rearranged and updated module sequence list to this topology. 
        public void UpdateBlockListSequence(IList<ModuleSequenceInfo> blockSequnceList)
        {
            // Stores the caller's entry objects as given, without cloning them. The module list is
            // not reordered, so GenerateXml still writes blocks in module-list order.
            int listCount = blockSequnceList.Count();
            m_moduleSequenceList.Clear();

            for (int iCount = 0; iCount < listCount; iCount++)
            {
                m_moduleSequenceList.Add(blockSequnceList[iCount]);
            }
        }

        public void RemoveABlock(DSP_TYPE type, UInt32 mID)
        {
            // The loop runs over a separate list, so removing from m_moduleSequenceList inside it
            // does not break the enumeration.
            var res = m_moduleSequenceList.ToList().FindAll(x => x.ModuleId == mID);
            foreach (ModuleSequenceInfo seq in res)
            {
                // If the entry's proc ID equals the numeric value of type, that entry and the
                // module with the same instance ID are removed. For example, with entries (7, 0,
                // proc 1) and (7, 1, proc 2) and type cast to 1, only instance 0 goes.
                if (seq != null && seq.ProcId != null && seq.ProcId == (UInt16)type)
                {
                    IModuleDescription delModuleDesc = m_moduleList.Find(x => x.ModuleId == mID && x.InstanceId == seq.InstanceId);
                    m_moduleList.Remove(delModuleDesc);
                    m_moduleSequenceList.Remove(seq);
                    continue;
                }
                // An entry bound to a different proc is kept.
                if (seq != null && seq.ProcId != null && seq.ProcId != (UInt16)type)
                {
                    continue;
                }

                // Handles an entry with a null ProcId: the first module with this ID is removed,
                // whatever its instance, along with the entry. The break is needed because
                // continuing a foreach after changing its list throws.
                foreach (IModuleDescription mod in m_moduleList)
                {
                    if (mod.ModuleId == mID)
                    {
                        m_moduleList.Remove(mod);
                        break;
                    }
                }
                m_moduleSequenceList.Remove(seq);
            }

        }

        /// <summary>
        /// Changes only the first module and the first sequence entry that match the module ID and
        /// old instance. The UInt16 casts cut larger values in an unchecked context, so 65536
        /// becomes 0.
        /// </summary>
        public void ReplaceModuleInstance(UInt32 mid, UInt32 oldInstanceId, UInt32 newInstanceId)
        {
            foreach (IModuleDescription mod in m_moduleList)
            {
                if (mod.ModuleId == mid && mod.InstanceId != null && mod.InstanceId == (UInt16)oldInstanceId)
                {
                    mod.ReplaceModuleInstance((UInt16)newInstanceId);
                    break;
                }
            }

            foreach (ModuleSequenceInfo seq in m_moduleSequenceList)
            {
                if (seq.ModuleId == mid && seq.InstanceId != null && seq.InstanceId == (UInt16)oldInstanceId)
                {
                    seq.ReplaceBlockInfo(mid, (UInt16)newInstanceId);
                    break;
                }
            }
        }

        /// <summary>
        /// Without instance support, nothing happens when the new module is already present.
        /// Otherwise the first module and the first sequence entry with toDelMid take the new
        /// definition and ID.
        /// </summary>
        public void ReplaceABlock(Boolean isInstanceSupported, UInt32 toDelMid, IModuleDefinition toAddMid)
        {
            UInt16 maxInstanceId = 0;
            Boolean isModExists = IsModuleExists(toAddMid, out maxInstanceId);
            if (!isInstanceSupported)
            {
                if (isModExists)
                    return;
            }
            if (isInstanceSupported)
            {
                // With instance support, the new instance ID is one above the highest existing
                // one. For example, with instances 0 and 3 of the new module already present it is
                // 4; if the module is absent it is 0.
                UInt16 newInstanceId = 0;
                if (isModExists)
                    newInstanceId = (UInt16)(maxInstanceId + 1);
                foreach (IModuleDescription mod in m_moduleList)
                {
                    if (mod.ModuleId == toDelMid)
                    {
                        mod.ReplaceBlockInfo(toAddMid, newInstanceId);
                        break;
                    }
                }
                for (Int32 i = 0; i < m_moduleSequenceList.Count; i++)
                {
                    if (m_moduleSequenceList[i].ModuleId == toDelMid)
                    {
                        m_moduleSequenceList[i] = new ModuleSequenceInfo(toAddMid.ModuleId, newInstanceId, m_moduleSequenceList[i].ProcId);
                        break;
                    }
                }
                return;
            }
            // Without instance support, only the first matching module is replaced, but the loop
            // below retargets every sequence entry with toDelMid and keeps each entry's instance
            // and proc IDs.
            foreach (IModuleDescription mod in m_moduleList)
            {
                if (mod.ModuleId == toDelMid)
                {
                    mod.ReplaceBlockInfo(toAddMid);
                    break;
                }

            }
            for (Int32 i = 0; i < m_moduleSequenceList.Count; i++)
            {
                if (m_moduleSequenceList[i].ModuleId == toDelMid)
                {
                    m_moduleSequenceList[i] = new ModuleSequenceInfo(toAddMid.ModuleId, m_moduleSequenceList[i].InstanceId, m_moduleSequenceList[i].ProcId);
                }
            }

        }

        /// <summary>
        /// Wraps AddModDef in a new BlockInfo. A non-null instanceId overrides the description's
        /// value, while null keeps it. There is no duplicate check, unlike AddModuleToEnd.
        /// </summary>
        public void AddABlock(IModuleDescription AddModDef, Nullable<UInt16> instanceId)
        {
            BlockInfo obj = new BlockInfo(AddModDef);
            if (instanceId != null)
            obj.InstanceId = instanceId;
            if(m_moduleList!=null)
                m_moduleList.Add(obj);
            m_moduleSequenceList.Add(new ModuleSequenceInfo(obj.ModuleId, obj.InstanceId, obj.ProcId));
        }


        /// <summary>
        /// Replaces the first module with existingModId and retargets every sequence entry with
        /// that ID, keeping their instance and proc IDs. The topology ID and custom flag change,
        /// but the name stays.
        /// </summary>
        public void ReplaceModuleAndTopologyID(UInt32 newTopId, Boolean isCustomTopology, IModuleDefinition newModuleDef, UInt32 existingModId)
        {
            foreach (IModuleDescription mod in m_moduleList)
            {
                if (mod.ModuleId == existingModId)
                {
                    mod.ReplaceBlockInfo(newModuleDef);
                    break;
                }
            }
            for (Int32 i = 0; i < m_moduleSequenceList.Count; i++)
            {
                if (m_moduleSequenceList[i].ModuleId == existingModId)
                {
                    m_moduleSequenceList[i] = new ModuleSequenceInfo(newModuleDef.ModuleId, m_moduleSequenceList[i].InstanceId, m_moduleSequenceList[i].ProcId);
                }
            }
            this.m_TopologyID = newTopId;
            this.m_isCustomTopology = isCustomTopology;
        }

        public void ReplaceABlock(UInt32 oldMID, XmlNode newModXmlDef)
        {
            IModuleDescription newTmpModDef = null;
            // Works on a copy, so the attributes set below do not change the caller's node. The
            // new module's ID attribute is required.
            XmlNode newBlockNodeWithDVAttribs = newModXmlDef.Clone();
            UInt32 mid = ConverterUtils.ConvertIDStrToUInt32(newModXmlDef.Attributes["ID"].Value);
            Int32 blockIndex = 0;
            bool isOldModuleExists = false;
            Nullable<UInt16> oldInstanceId = null;
            foreach (IModuleDescription mod in m_moduleList)
            {
                if (mod.ModuleId == oldMID)
                {
                    // Copies the old block's basic-view, volume and dynamic markers onto the new
                    // node before BlockInfo reads it, so these settings carry over to the
                    // replacement.
                    if (mod.IsBasicView)
                    {
                        ((XmlElement)newBlockNodeWithDVAttribs).SetAttribute(
                            "inBasicView", "true");
                    }
                    if (mod.VocoderModuleType == VOCODER_MODULE_TYPE.VOLUME)
                    {
                        ((XmlElement)newBlockNodeWithDVAttribs).SetAttribute(
                            "gain_dependant", "true");
                    }
                    if (mod.VocoderModuleType == VOCODER_MODULE_TYPE.DYNAMIC)
                    {
                        ((XmlElement)newBlockNodeWithDVAttribs).SetAttribute(
                            "dynamicModule", "true");
                    }

                    oldInstanceId = mod.InstanceId;
                    // Removing is safe only because the break follows at once. blockIndex then
                    // holds the old block's position, which is where the replacement is inserted.
                    m_moduleList.Remove(mod);
                    isOldModuleExists = true;
                    break;
                }
                blockIndex++;
            }
            // If no module has oldMID, the module list is left unchanged, but a sequence entry
            // with oldMID is still retargeted below.
            if (isOldModuleExists)
            {
                newTmpModDef = new BlockInfo(newBlockNodeWithDVAttribs);
                newTmpModDef.InstanceId = oldInstanceId;
                m_moduleList.Insert(blockIndex, newTmpModDef);
            }
            

            //NOTE: Assuming that only one module with a given instance id will exist in the topology.
            blockIndex = -1;
            for (Int32 i = 0; i < m_moduleSequenceList.Count; i++)
            {
                if (m_moduleSequenceList[i].ModuleId == oldMID)     //So instance id verification is not needed.
                {
                    blockIndex = i;
                    break;
                }
            }
            if (blockIndex >= 0)
            {
                ModuleSequenceInfo oldSeq = m_moduleSequenceList[blockIndex];
                m_moduleSequenceList.RemoveAt(blockIndex);
                // The new sequence entry keeps the old entry's instance ID and ProcId.
                m_moduleSequenceList.Insert(blockIndex, new ModuleSequenceInfo(mid, oldSeq.InstanceId, oldSeq.ProcId));
            }
        }

        #endregion

        /// <summary>
        /// Clears only the module list; the sequence list stays filled, and neither list is set to
        /// null, so the object can still be used.
        /// </summary>
        public void Dispose()          
        {
            if (m_moduleList != null)
            {
                m_moduleList.Clear();
            }
        }

        public void RemoveDataViewAttributes()
        {
        }

        /// <summary>
        /// Sets every module and every sequence entry to instance 0. Several modules with the same
        /// ID then share the key (ID, 0), and lookups by that key return the first one.
        /// </summary>
        public void AddDefaultInstanceIds()
        {
            //default instance id of support module ids to '0'
            foreach(IModuleDescription mod in m_moduleList)
            {
                mod.InstanceId = 0;
            }
            for (Int32 i = 0; i < m_moduleSequenceList.Count; i++)
            {
                m_moduleSequenceList[i] = new ModuleSequenceInfo(m_moduleSequenceList[i].ModuleId, 0, m_moduleSequenceList[i].ProcId);
            }
            
        }

        #region private methods

        /// <summary>
        /// Turns DYNAMIC modules into STATIC ones, so GenerateXml then writes no dynamicModule
        /// attribute for them.
        /// </summary>
        internal void ClearDynamicAttribute()
        {
            foreach(IModuleDescription mod in m_moduleList)
            {
                if(mod.VocoderModuleType==VOCODER_MODULE_TYPE.DYNAMIC)
                {
                    mod.VocoderModuleType = VOCODER_MODULE_TYPE.STATIC;
                }
            }
        }
        #endregion

        #endregion

    }
}
