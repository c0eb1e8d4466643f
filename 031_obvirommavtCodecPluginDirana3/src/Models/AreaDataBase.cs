/*
 * Holds an in-memory list of area definitions keyed by a numeric area ID, builds it from two XML
 * node lists and writes it back out as an AREA_LIST element. Parse loads the first list as new
 * entries, then applies the second list only as updates to entries already loaded. Lookups,
 * deletes, updates and topology checks all do a linear scan over the same observable list.
 * Generate emits only custom areas unless asked for all, and lets each area produce its own XML
 * element.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Models
{
    public class AreaDataBase
    {
        /// <summary>
        /// The only backing store. Only AddAreaDefinition inserts into it, and it rejects repeated
        /// IDs, so AreaIDs stay unique and insertion order is kept.
        /// </summary>
        private ObservableCollection<AreaDefinition> m_AreaList;

        #region Constructor
        /// <summary>
        /// Private, so instances come only from Parse.
        /// </summary>
        private AreaDataBase()
        {
            this.m_AreaList = new ObservableCollection<AreaDefinition>();
        }
        #endregion

        #region IOMethods

        /// <summary>
        /// Failures are written to the console and skipped, never thrown, so a partly parsed
        /// database is still returned.
        /// </summary>
        public static AreaDataBase Parse(XmlNodeList staticAreaDefListInXml, XmlNodeList areaDefListInXml)
        {
            AreaDataBase dataBaseToReturn = new AreaDataBase();

            // Add all the StaticAreas first to the DataBase
            foreach (XmlNode areaDefNode in staticAreaDefListInXml)
            {
                AreaDefinition areaDefRef = AreaDefinition.Parse(areaDefNode, true);
                if (areaDefRef != null)
                {
                    if (dataBaseToReturn.AddAreaDefinition(areaDefRef) == false)
                    {
                        System.Console.WriteLine("AreaDataBase: Unable to add a AreaDefinition to AreaDataBase");
                    }
                }
                else
                {
                    System.Console.WriteLine("Unable to Parse the AreaDefinition Properly");
                }
            }

            // Now update the Areas that were added above
            foreach (XmlNode areaDefNode in areaDefListInXml)
            {
                // Entries here only update areas from the first list. An ID found only in this
                // list is logged and dropped, not added.
                AreaDefinition areaDefRef = AreaDefinition.Parse(areaDefNode, true);
                if (areaDefRef != null)
                {
                    if (dataBaseToReturn.UpdateAreaDefinition(areaDefRef) == false)
                    {
                        System.Console.WriteLine("AreaDataBase: Unable to add a AreaDefinition to AreaDataBase");
                    }
                }
                else
                {
                    System.Console.WriteLine("Unable to Parse the AreaDefinition Properly");
                }
            }

            return dataBaseToReturn;
        }


        public XmlNode Generate(TopologyDataBase topologyDatabase, bool generateAllAreas)
        {
            XmlDocument doc = new XmlDocument();
            // The element is owned by this throwaway document, so callers must import it before
            // appending it to their own document.
            XmlElement areaListRootNode = doc.CreateElement("AREA_LIST");

            foreach(AreaDefinition areaDefinition in m_AreaList)
            {
                if (areaDefinition.IsCustromArea || generateAllAreas)
                {
                    XmlNode tempNode = areaDefinition.Generate(topologyDatabase);
                    // ImportNode is needed because the area's node belongs to another XmlDocument.
                    // Appending it directly would throw an ArgumentException.
                    areaListRootNode.AppendChild(doc.ImportNode(tempNode, true));
                }
            }
            return areaListRootNode;
        }

        /// <summary>
        /// Same as the overload above, but each area also gets the module and PID databases for its
        /// own Generate call.
        /// </summary>
        public XmlNode Generate(TopologyDataBase topologyDatabase, ModuleDataBase moduleDatabase, PIDDataBase pIdDatabase, bool generateAllAreas)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement areaListRootNode = doc.CreateElement("AREA_LIST");

            foreach (AreaDefinition areaDefinition in m_AreaList)
            {
                if (areaDefinition.IsCustromArea || generateAllAreas)
                {
                    XmlNode tempNode = areaDefinition.Generate(topologyDatabase, moduleDatabase, pIdDatabase);
                    areaListRootNode.AppendChild(doc.ImportNode(tempNode, true));
                }
            }
            return areaListRootNode;
        }
        #endregion

        #region BackendManipulationMethods
        /// <summary>
        /// IDs are compared first, so a second area with ID 5 returns false and leaves the list
        /// unchanged.
        /// </summary>
        public bool AddAreaDefinition(AreaDefinition inpAreaDefinition)
        {
            foreach (AreaDefinition areaDef in m_AreaList)
            {
                if (areaDef.AreaID == inpAreaDefinition.AreaID)
                {
                    System.Console.WriteLine("A Area Definition with the same ID = " + areaDef.AreaID + " Already Exists");
                    return false;
                }
            }
            this.m_AreaList.Add(inpAreaDefinition);
            return true;
        }

        /// <summary>
        /// The match is found with == before Remove is called, so the false return at the end means
        /// no list entry matched the argument.
        /// </summary>
        public bool DeleteAreaDefinition(AreaDefinition inpAreaDefinition)
        {
            foreach (AreaDefinition areaDef in m_AreaList)
            {
                if (areaDef == inpAreaDefinition)
                {
                    if (m_AreaList.Remove(inpAreaDefinition) == false)
                    {
                        System.Console.WriteLine("Unable to Delete the AreaDefiniton with ID = " + inpAreaDefinition.AreaID);
                        return false;
                    }
                    return true;
                }
            }
            System.Console.WriteLine("Unable to find a AreaDefinition in the Database with ID = " + inpAreaDefinition.AreaID + ". So, Cannot Delete it");
            return false;
        }

        /// <summary>
        /// A missing ID is logged twice, once inside GetAreaByID and once here.
        /// </summary>
        public bool DeleteAreaDefinition(uint areaID)
        {
            AreaDefinition areaDef = this.GetAreaByID(areaID);

            if (areaDef != null)
            {
                return this.DeleteAreaDefinition(areaDef);
            }
            System.Console.WriteLine("Unable to find a AreaDefinition in the Database with ID = " + areaID + ". So, Cannot Delete it");
            return false;
        }

        /// <summary>
        /// Copies the fields onto the stored object in place, so references already handed out by
        /// GetAreaByID or GetAreaList see the change. The AreaID itself is never changed.
        /// </summary>
        public bool UpdateAreaDefinition(AreaDefinition inpAreaDefinition)
        {
            AreaDefinition areaDef = this.GetAreaByID(inpAreaDefinition.AreaID);

            if ( areaDef != null )
            {
                areaDef.AreaName = inpAreaDefinition.AreaName;
                areaDef.AreaDirection = inpAreaDefinition.AreaDirection;
                // Clearing and refilling replaces the list instead of merging it. For example,
                // stored {1,2} and input {3} gives {3}.
                areaDef.TopologyList.Clear();

                foreach (uint topologyId in inpAreaDefinition.TopologyList)
                {
                    areaDef.TopologyList.Add(topologyId);
                }

                return true;
            }
            System.Console.WriteLine("Unable to find a AreaDefinition in the Database with ID = " + inpAreaDefinition.AreaID + ". So, Cannot Update it");
            return false;
        }

        public AreaDefinition GetAreaByID(uint areaID)
        {
            foreach (AreaDefinition areaDef in m_AreaList)
            {
                if (areaDef.AreaID == areaID)
                {
                    return areaDef;
                }
            }
            System.Console.WriteLine("Unable to find a AreaDefinition in the Database with ID = " + areaID);
            return null;
        }

        /// <summary>
        /// Returns one slot per requested ID, in the order given. A missing ID adds null instead of
        /// being skipped, so [4,9] with 9 absent gives [area4, null].
        /// </summary>
        public ObservableCollection<AreaDefinition> GetAreaByID(List<uint> areaIDList)
        {
            ObservableCollection<AreaDefinition> observableCollection = new ObservableCollection<AreaDefinition>();

            foreach (uint areaID in areaIDList)
            {
                observableCollection.Add(this.GetAreaByID(areaID));
            }

            return observableCollection;
        }

        public ReadOnlyObservableCollection<AreaDefinition> GetAreaList()
        {
            // The wrapper is a live view of the list, not a copy. It shows later adds and deletes
            // and passes on change notifications, but callers cannot modify the list through it.
            return new ReadOnlyObservableCollection<AreaDefinition>(m_AreaList);
        }

        //Checks if the given Topology Id is in use by any Area
        public bool IsTopologyInUse(uint topologyId)
        {
            // Returns true at the first area that reports the topology ID, and false when the list
            // is empty.
            foreach (AreaDefinition areaDef in m_AreaList)
            {
                if (areaDef.IsTopologyInUse(topologyId) == true)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

    }
}
