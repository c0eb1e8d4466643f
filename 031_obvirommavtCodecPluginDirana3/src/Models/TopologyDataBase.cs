/*
 * Holds the topology definitions of one set of definitions in an observable list, built by Parse
 * from two XML node lists and written back out by Generate as a TOPOLOGY_LIST element. Add, Update
 * and the two Delete overloads edit that list in place, all keyed on TopologyID. GetTopologyList
 * hands the same live list to callers in read-only form. Deletion asks the shared
 * ICDSPDefinitionsDataBase whether an ID may go, so that database must be given to Parse. Failures
 * are reported on the console and by a false or null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using System.Xml;
using System.Collections.ObjectModel;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Models
{
    public class TopologyDataBase
    {
        /// <summary>
        /// Private, so Parse is the only way to obtain an instance, and m_definitionsDataBase is
        /// assigned before any caller sees it.
        /// </summary>
        private TopologyDataBase ()
        {
            m_TopologyList = new ObservableCollection<TopologyDefinition>();
        }

        // The Parse Method requires all definitions to be initialized
        public static TopologyDataBase Parse (XmlNodeList staticTopologyDefListInXml, XmlNodeList topologyDefListInXml,
                                              ICDSPDefinitionsDataBase definitionsDataBase)
        {
            TopologyDataBase topologyDB = new TopologyDataBase();

            topologyDB.m_definitionsDataBase = definitionsDataBase;

            // Static definitions are parsed with false and custom ones with true, static first.
            // Entries that fail to parse are logged. Entries whose ID is NONE_TOPOLOGY_ID are
            // dropped without a message; Generate always emits the RX and TX none topologies on
            // its own.
            foreach (XmlNode topologyDefInXml in staticTopologyDefListInXml)
            {
                TopologyDefinition topoDef = Definitions.TopologyDefinition.Parse(topologyDefInXml, false);

                if (topoDef != null)
                {
                    if (topoDef.TopologyID != TopologyDataBase.NONE_TOPOLOGY_ID)
                    {
                        // A rejected entry is logged and skipped, and the remaining nodes are
                        // still processed.
                        if (topologyDB.AddTopologyDefinition(topoDef) == false)
                        {
                            Console.WriteLine("TopologyDataBase: Unable to add a TopologyDefinition to TopologyDataBase");
                            continue;
                        }
                    }
                }
                else Console.WriteLine("Unable to Parse the TopologyDefinition Properly");
            }

            // Custom definitions are added after the static ones, so a custom entry that reuses a
            // static ID is the one rejected.
            foreach (XmlNode topologyDefInXml in topologyDefListInXml)
            {
                TopologyDefinition topoDef = Definitions.TopologyDefinition.Parse (topologyDefInXml, true);

                if (topoDef != null)
                {
                    if (topoDef.TopologyID != TopologyDataBase.NONE_TOPOLOGY_ID)
                    {
                        if (topologyDB.AddTopologyDefinition (topoDef) == false)
                        {
                            Console.WriteLine ("TopologyDataBase: Unable to add a TopologyDefinition to TopologyDataBase");
                            continue;
                        }
                    }
                }
                else Console.WriteLine("Unable to Parse the TopologyDefinition Properly");
            }

            return topologyDB;
        }

        public XmlNode Generate (ModuleDataBase moduleDatabase, PIDDataBase pIdDatabase,
                                 Boolean generateAllTopologies)
        {
            // Each node is imported into rootDocument because XmlNode.AppendChild throws when the
            // child belongs to another document. The returned element is owned by rootDocument but
            // never attached to it, so callers must import it again.
            XmlDocument rootDocument = new XmlDocument();
            XmlElement newElement = rootDocument.CreateElement ("TOPOLOGY_LIST");

            // The TopologyLists should always include the NONE topologies for RX and TX
            newElement.AppendChild (rootDocument.ImportNode (
                                    Definitions.TopologyDefinition.GetNoneTopology(Definitions.TopologyDefinition.TOPOLOGY_DIRECTION.RX), true));
            newElement.AppendChild(rootDocument.ImportNode(
                                    Definitions.TopologyDefinition.GetNoneTopology(Definitions.TopologyDefinition.TOPOLOGY_DIRECTION.TX), true));

            foreach (TopologyDefinition currTopology in this.m_TopologyList)
            {
                 // With generateAllTopologies false only custom topologies are written, in list
                 // order. For example, a list holding static 1 and custom 5 yields the RX none,
                 // the TX none, then 5.
                 if (currTopology.IsCustomTopology || (generateAllTopologies == true))
                 {
                     XmlNode currTopologyNode = currTopology.Generate(moduleDatabase, pIdDatabase);
                     newElement.AppendChild(rootDocument.ImportNode(currTopologyNode, true));
                 }
            }

            return newElement;
        }

        /// <summary>
        /// Returns false without adding when any stored entry has the same TopologyID, or when any
        /// stored entry has NONE_TOPOLOGY_ID. Otherwise the input is appended at the end, which
        /// fixes its position in Generate output.
        /// </summary>
        public Boolean AddTopologyDefinition (TopologyDefinition inpTopologyDefinition)
        {
            foreach (TopologyDefinition currTopologyDef in m_TopologyList)
            {
                if ((currTopologyDef.TopologyID == inpTopologyDefinition.TopologyID) ||
                    (currTopologyDef.TopologyID == NONE_TOPOLOGY_ID))
                {
                    Console.WriteLine("A Topology Definition with the same ID = " + inpTopologyDefinition.TopologyID + " Already Exists");
                    return false;
                }
            }

            m_TopologyList.Add(inpTopologyDefinition);

            return true;
        }

        /// <summary>
        /// Entries are matched with ==, and a definition not in the list is never deletable.
        /// Non-custom topologies are never deletable. Custom ones are deletable only when the
        /// definitions database agrees for their ID.
        /// </summary>
        public Boolean CanDeleteTopologyDefintion(TopologyDefinition inpTopologyDefinition)
        {
            foreach (TopologyDefinition currTopologyDef in m_TopologyList)
            {
                if (currTopologyDef == inpTopologyDefinition)
                {
                    if (currTopologyDef.IsCustomTopology == false)
                        return false;
                    else
                    {
                        return (this.m_definitionsDataBase.CanDeleteTopologyDefinition(currTopologyDef.TopologyID));
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the given instance only if CanDeleteTopologyDefintion allows it. Returns false
        /// for null, for an instance not in the list, or when deletion is refused.
        /// </summary>
        public Boolean DeleteTopologyDefinition (TopologyDefinition inpTopologyDefinition)
        {
            if (inpTopologyDefinition == null)
                return false;

            foreach (TopologyDefinition currTopologyDef in m_TopologyList)
            {
                if (currTopologyDef == inpTopologyDefinition)
                {
                    if (this.CanDeleteTopologyDefintion(inpTopologyDefinition) == false)
                        return false;

                    // Removing inside the foreach works only because the method returns straight
                    // after; another step of the enumerator over the changed collection would
                    // throw.
                    if (m_TopologyList.Remove(inpTopologyDefinition) == false)
                    {
                        Console.WriteLine ("Unable to Delete the TopologyDefinition with ID = " + inpTopologyDefinition.TopologyID);
                        return false;
                    }
                    else
                        return true;
                }
            }

            Console.WriteLine("Unable to find a TopologyDefinition in the Database with ID = " + inpTopologyDefinition.TopologyID + ". So, Cannot Delete it");
            return false;
        }

        /// <summary>
        /// Resolves the ID first, so a missing ID is logged twice: once by GetTopologyByID and once
        /// here.
        /// </summary>
        public Boolean DeleteTopologyDefinition (uint topologyID)
        {
            TopologyDefinition currTopologyDef = this.GetTopologyByID(topologyID);

            if (currTopologyDef != null)
                return this.DeleteTopologyDefinition(currTopologyDef);

            Console.WriteLine("Unable to find a TopologyDefinition in the Database with ID = " + topologyID + ". So, Cannot Delete it");
            return false;
        }

        /// <summary>
        /// Finds the stored entry by the input's TopologyID and overwrites its name, direction and
        /// module list. The ID itself never changes, and a null input throws
        /// NullReferenceException.
        /// </summary>
        public Boolean UpdateTopologyDefinition (TopologyDefinition inpTopologyDefinition)
        {
            TopologyDefinition toBeUpdated = this.GetTopologyByID(inpTopologyDefinition.TopologyID);

            if (toBeUpdated != null)
            {
                toBeUpdated.TopologyName = inpTopologyDefinition.TopologyName;
                toBeUpdated.TopologyDirection = inpTopologyDefinition.TopologyDirection;

                // ToList copies the IDs before ClearModuleList runs, so the loop reads that copy
                // and not inpTopologyDefinition.ModuleList. This matters when the input is the
                // stored instance itself.
                ReadOnlyCollection<uint> newModuleList = new ReadOnlyCollection<uint>(inpTopologyDefinition.ModuleList.ToList());

                toBeUpdated.ClearModuleList();

                foreach (uint moduleID in newModuleList)
                {
                    toBeUpdated.AddModule(moduleID);
                }

                return true;
            }

            Console.WriteLine("Unable to find a TopologyDefinition in the Database with ID = " + inpTopologyDefinition.TopologyID + ". So, Cannot Update it");
            return false;
        }

        /// <summary>
        /// A linear search that returns the first entry with the ID, or logs a message and returns
        /// null.
        /// </summary>
        public TopologyDefinition GetTopologyByID(uint topologyID)
        {
            foreach (TopologyDefinition currTopologyDef in m_TopologyList)
            {
                if (currTopologyDef.TopologyID == topologyID)
                    return currTopologyDef;
            }

            Console.WriteLine("Unable to find a TopologyDefinition in the Database with ID = " + topologyID);
            return null;
        }

        // Returns the Topologies in the order in which the Topology IDs are in the passed List
        public ObservableCollection<TopologyDefinition> GetTopologyByID(List<uint> topologyIDList)
        {
            ObservableCollection<Definitions.TopologyDefinition> currTopologySelList = new ObservableCollection<TopologyDefinition>();

            // A missing ID adds a null in its place, and a repeated ID repeats the entry. For
            // example, [3, 9, 3] with only 3 stored gives [topology 3, null, topology 3].
            foreach (uint currTopologyId in topologyIDList)
            {
                currTopologySelList.Add(this.GetTopologyByID(currTopologyId));
            }

            return currTopologySelList;
        }

        /// <summary>
        /// Wraps the live m_TopologyList, so later adds and deletes show through the returned
        /// collection and its change notifications, while callers cannot add or remove through it.
        /// </summary>
        public ReadOnlyObservableCollection<TopologyDefinition> GetTopologyList()
        {
            return new ReadOnlyObservableCollection<Definitions.TopologyDefinition>(m_TopologyList);
        }

        /// <summary>
        /// Returns the smallest ID from 1 upward that no entry uses; for example, stored IDs 1, 2
        /// and 4 give 3. Each probe is a linear search, and the probe that misses logs one
        /// not-found line. If every ID below uint.MaxValue is taken, it returns NONE_TOPOLOGY_ID.
        /// </summary>
        public uint GetUnusedTopologyId()
        {
            for (uint i = 1; i < uint.MaxValue; i++)
            {
                if (this.GetTopologyByID(i) == null)
                    return i;
            }

            return NONE_TOPOLOGY_ID;
        }

        /// <summary>
        /// True as soon as any stored topology, static or custom, reports the module ID.
        /// </summary>
        public Boolean IsModuleInUse (uint moduleID)
        {
            foreach (TopologyDefinition currTopology in this.m_TopologyList)
            {
                if (currTopology.IsModuleInUse(moduleID) == true)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reserved ID for the none topology. Parse drops entries that carry it, and
        /// GetUnusedTopologyId starts searching above it.
        /// </summary>
        public const uint NONE_TOPOLOGY_ID = 0;
        /// <summary>
        /// Set only by Parse. CanDeleteTopologyDefintion relies on it for custom topologies.
        /// </summary>
        ICDSPDefinitionsDataBase m_definitionsDataBase;
        ObservableCollection<TopologyDefinition> m_TopologyList;
    }
}
