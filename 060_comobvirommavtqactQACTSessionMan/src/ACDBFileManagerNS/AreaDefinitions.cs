/*
 * Holds a list of area definitions built from XML nodes, and merges, replaces or removes entries
 * keyed by each node's "name" attribute. The import methods append topologies to an existing area
 * whose name matches, while SetAreaDefinitionXml swaps the match for a fresh AreaDefinition built
 * from the node. The export methods build new XML lists in a private XmlDocument by importing each
 * area's generated node, skipping empty DSP results and repeated topology IDs. Dispose disposes
 * every contained area and then clears the list, so the object is left empty but usable.
 */
using System;
using System.Collections.Generic;
using System.Xml;

// Common classes
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;
using Enums = obviro.mm.avt.UtilityLib.Enums;
using System.Xml.Linq;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    public class AreaDefinitions : IEnumerable<IAreaDefinition>, IDisposable
    {
        /// <summary>
        /// Both constructors create the list; the update methods still re-create it when null
        /// before searching it.
        /// </summary>
        private List<IAreaDefinition> m_AreaDefs = null;

        /// <summary>
        /// Returns the live list, not a copy, so callers that add or remove entries change this
        /// object directly.
        /// </summary>
        public List<IAreaDefinition> AreaDefs
        {
            get
            {
                return this.m_AreaDefs;
            }
        }

        public AreaDefinitions()
        {
            this.m_AreaDefs = new List<IAreaDefinition>();
        }

        /// <summary>
        /// Each child of the given node becomes one AreaDefinition, in document order; unlike the
        /// import methods, repeated names are not merged here.
        /// </summary>
        public AreaDefinitions(XmlNode XMLAreaDefs)
        {
            this.m_AreaDefs = new List<IAreaDefinition>();
            foreach (XmlNode topoNode in XMLAreaDefs)
            {
                this.m_AreaDefs.Add(new AreaDefinition(topoNode));
            }
        }

        /// <summary>
        /// Builds a new list holding each area's Clone result in the same order, so adding or
        /// removing areas on the copy leaves this list untouched.
        /// </summary>
        public AreaDefinitions Clone()
        {
            AreaDefinitions clonedTopologyDefinitions = new AreaDefinitions();
            foreach (IAreaDefinition topoDef in this.AreaDefs)
            {
                clonedTopologyDefinitions.AreaDefs.Add(topoDef.Clone());
            }
            return clonedTopologyDefinitions;
        }

        public IEnumerator<IAreaDefinition> GetEnumerator()
        {
            return this.m_AreaDefs.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.m_AreaDefs.GetEnumerator();
        }

        /// <summary>
        /// Merges by area name: a child whose "name" matches an existing area has its topologies
        /// appended to that area, otherwise a new area is added. For example, importing areas A and
        /// B into a list holding A appends to A and adds B. Every child must carry a "name"
        /// attribute.
        /// </summary>
        internal void ImportAreaDefinitionList(XmlNode areaListNode)
        {
            if (null == areaListNode)
            {
                QSMResult.LogError("Received null input to import area node list");
                return;
            }

            if (null == m_AreaDefs)
            {
                m_AreaDefs = new List<IAreaDefinition>();
            }

            foreach (XmlNode areaNode in areaListNode)
            {
                String areaName = areaNode.Attributes["name"].Value;
                // Find returns only the first match, so if the list already holds two areas with
                // one name, only the first is updated.
                IAreaDefinition matchingArea = m_AreaDefs.Find(x => x.AreaName == areaName);

                if (null == matchingArea)
                {
                    m_AreaDefs.Add(new AreaDefinition(areaNode));
                }
                else
                {
                    matchingArea.AppendTopologies(areaNode);
                }
            }
        }

        /// <summary>
        /// Replaces rather than merges: a matching area is removed and the new one is added at the
        /// end of the list, so its position changes.
        /// </summary>
        internal void SetAreaDefinitionXml(XmlNode areaXmlNode)
        {
            if (null == areaXmlNode)
            {
                QSMResult.LogError("Received null input to update area node list");
                return;
            }

            if (null == m_AreaDefs)
            {
                m_AreaDefs = new List<IAreaDefinition>();
            }

            foreach (XmlNode xmlNode in areaXmlNode)
            {
                String areaName = xmlNode.Attributes["name"].Value;
                IAreaDefinition matchingArea = m_AreaDefs.Find(x => x.AreaName == areaName);

                if (null != matchingArea)
                {
                    m_AreaDefs.Remove(matchingArea);
                }

                m_AreaDefs.Add(new AreaDefinition(xmlNode));
            }
        }

        /// <summary>
        /// Removes only the first area with the given name; a name that is not present is ignored
        /// without logging.
        /// </summary>
        internal void RemoveAreaDefinition(string areaName)
        {
            if (null == areaName)
            {
                QSMResult.LogError("Received null input to remove area node list");
                return;
            }
            if (null == m_AreaDefs)
            {
                return;
            }

            IAreaDefinition matchingArea = m_AreaDefs.Find(x => x.AreaName == areaName);
            if (null != matchingArea)
            {
                m_AreaDefs.Remove(matchingArea);
            }
        }

        /// <summary>
        /// Converts the LINQ element into an XmlNode by loading it into a throwaway XmlDocument,
        /// because AreaDefinition and AppendTopologies take XmlNode, then applies the same
        /// merge-by-name rule as ImportAreaDefinitionList.
        /// </summary>
        internal void ImportOneAreaDefinition(XElement areaDefNode)
        {
            if (null == areaDefNode)
            {
                QSMResult.LogError("Received null input to import area node");
                return;
            }

            XmlNode areaNode = null;
            using (XmlReader reader = areaDefNode.CreateReader())
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(reader);
                areaNode = xmlDoc.DocumentElement;
            }

            if (null == m_AreaDefs)
            {
                m_AreaDefs = new List<IAreaDefinition>();
            }

            string areaName = areaNode.Attributes["name"].Value;
            IAreaDefinition matchingArea = m_AreaDefs.Find(x => x.AreaName == areaName);

            if (null == matchingArea)
            {
                m_AreaDefs.Add(new AreaDefinition(areaNode));
            }
            else
            {
                matchingArea.AppendTopologies(areaNode);
            }
        }

        /// <summary>
        /// Gathers topologies from every area into one TOPOLOGY_LIST, keeping the first node seen
        /// for each ID, so an ID shared by two areas appears once.
        /// </summary>
        internal System.Xml.XmlNode GetAllTopologiesDefinitions()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode returnListNode = doc.CreateElement("TOPOLOGY_LIST");

            foreach (IAreaDefinition areaDef in this.AreaDefs)
            {
                // SGEN and NO_CAL areas contribute no topologies to this list.
                if (areaDef.AreaType == Enums.AREA.AREA_SGEN ||
                    areaDef.AreaType == Enums.AREA.AREA_NO_CAL)
                {
                    continue;
                }

                XmlNode listToAdd = areaDef.GetAllTopologiesDefinitions();

                // Loop over list to add.
                foreach (XmlNode nodeToAdd in listToAdd.ChildNodes)
                {
                    // Filter and add into return list.
                    String xPath = ConverterUtils.GetXmlPath("TOPOLOGY", "ID", nodeToAdd.Attributes["ID"].Value);
                    // Querying the list under construction lets the duplicate check see nodes
                    // appended earlier in this same call.
                    if (returnListNode.SelectSingleNode(xPath) == null)
                    {
                        // ImportNode is needed because the area's nodes belong to another document
                        // and cannot be appended directly.
                        returnListNode.AppendChild(doc.ImportNode(nodeToAdd, true));
                    }
                } 
            }
            
            return returnListNode;
        }

        internal System.Xml.XmlNode GetAllAreaDefinitions()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode returnListNode = doc.CreateElement("AREA_LIST");
            foreach (IAreaDefinition areaDef in this.AreaDefs)
            {
                // Every area is exported here, with no filtering by type or content.
                XmlElement nodeToAdd = (XmlElement)doc.ImportNode(areaDef.GenerateDefintion(), true);
                returnListNode.AppendChild(nodeToAdd);
            }
            return returnListNode;
        }

        internal System.Xml.XmlNode GetAllOpenDSPAreaInformation()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode returnListNode = doc.CreateElement("AREA_LIST");
            foreach (IAreaDefinition areaDef in AreaDefs)
            {
                XmlNode nodeToAdd = areaDef.GenerateOpenDSPInformation();
                // Areas whose OpenDSP node has no children are left out of the list.
                if (nodeToAdd.ChildNodes.Count > 0)
                {
                    returnListNode.AppendChild(doc.ImportNode(nodeToAdd, true));
                }
            }
            return returnListNode;
        }

        internal System.Xml.XmlNode GetAllADSPAreaInformation()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode returnListNode = doc.CreateElement("AREA_LIST");
            foreach (IAreaDefinition areaDef in this.AreaDefs)
            {
                XmlNode nodeToAdd = areaDef.GenerateADSPInformation();
                // Same rule as for OpenDSP: areas with no ADSP children are skipped.
                if (nodeToAdd.ChildNodes.Count > 0)
                {
                    returnListNode.AppendChild(doc.ImportNode(nodeToAdd, true));
                }
            }
            return returnListNode;
        }

        /// <summary>
        /// Areas are disposed before the list is cleared; the list object itself remains and is
        /// empty afterwards.
        /// </summary>
        public void Dispose()
        {
            if (this.AreaDefs != null)
            {
                foreach (IAreaDefinition areaDef in this.AreaDefs)
                {
                    areaDef.Dispose();
                }
                this.AreaDefs.Clear();
            }
        }

        /// <summary>
        /// Every area is asked to update, even after one fails; the result is a warning if any area
        /// returned false, otherwise SUCCESS. For example, areas returning true, false, true give
        /// WARNING_MODULE_NAME_NOT_UPDATED, and an empty list gives SUCCESS.
        /// </summary>
        internal QSM_RESULT UpdateModuleName(DSP_TYPE dspType, UInt32 mID, string moduleName)
        {
            QSM_RESULT retVal = QSM_RESULT.SUCCESS;
            if (this.AreaDefs != null)
            {
                foreach (IAreaDefinition areaDef in this.AreaDefs)
                {
                    bool updatedModual = areaDef.UpdateModuleName(dspType, mID, moduleName);
                    if (false == updatedModual)
                    {
                        retVal = QSM_RESULT.WARNING_MODULE_NAME_NOT_UPDATED;
                    }
                }
            }
            return retVal;

        }
    }
}
