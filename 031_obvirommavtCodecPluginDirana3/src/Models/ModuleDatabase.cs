/*
 * Keeps the module definitions, loaded from a static and an editable XML block list, and assigns
 * each module an AB view id held in a side dictionary keyed by module id. Parse feeds each XML
 * node plus the matching AB view list to ModuleDefinition.Parse, adds the result through
 * AddModuleDefinition and then records the AB view id the parser reported. Generate writes
 * BLOCK_LIST and AB_VIEW_LIST in step, one child each per written module, using the stored AB view
 * id. Only custom modules that the shared definitions database agrees to release can be deleted,
 * and deletion frees the module's AB view id for reuse.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;
using System.Collections.Generic;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Models
{
    public class ModuleDataBase
    {
        #region Fields

        /// <summary>
        /// Set by Parse and asked before any module is deleted.
        /// </summary>
        private ICDSPDefinitionsDataBase m_definitionsDataBase;
        private ObservableCollection<ModuleDefinition> m_ModuleList;
        /// <summary>
        /// Module id to AB view id; AddModuleDefinition creates an entry for each module it
        /// accepts, and Generate indexes this for every written module, so a listed module without
        /// an entry would make Generate throw KeyNotFoundException.
        /// </summary>
        Dictionary<UInt32, UInt32> m_moduleIdToABViewIdDictionary;

        #endregion Fields

        #region Constructor
        private ModuleDataBase()
        {
            m_ModuleList = new ObservableCollection<ModuleDefinition>();
            m_moduleIdToABViewIdDictionary = new Dictionary<UInt32, UInt32>();
        }
        #endregion Constructor

        #region Static Parse
        public static ModuleDataBase Parse( XmlNodeList staticBlockDefListInXml,
                                            XmlNodeList staticABViewDefListInXml, 
                                            XmlNodeList blockDefListInXml, 
                                            XmlNodeList abViewDefListInXml, 
                                            ICDSPDefinitionsDataBase definitionsDataBase)
        {
            ModuleDataBase areaDataBase = new ModuleDataBase();
            areaDataBase.m_definitionsDataBase = definitionsDataBase;
            ModuleDefinition moduleDefn;
            UInt32 usedAbViewId;
            // Static nodes are parsed with false as the third argument and the second list with
            // true; because static modules are added first, an editable module reusing a static
            // module's id is rejected and the static one stays.
            foreach (XmlNode xmlNode in staticBlockDefListInXml)
            {
                moduleDefn = ModuleDefinition.Parse(xmlNode, staticABViewDefListInXml, false, out usedAbViewId);
                if (moduleDefn != null)
                {
                    if (!areaDataBase.AddModuleDefinition(moduleDefn))
                    {
                        Console.WriteLine("ModuleDataBase: Unable to add a ModuleDefinition to ModuleDataBase");
                    }
                    else
                    {
                        // Overwrites the id that AddModuleDefinition just allocated with the one
                        // the parser read, so parsed modules keep their stored AB view ids;
                        // rejected duplicates never reach this and leave the mapping untouched.
                        areaDataBase.m_moduleIdToABViewIdDictionary[ moduleDefn.ModuleID ] = usedAbViewId;
                    }
                }
                else
                {
                    Console.WriteLine("Unable to Parse the ModuleDefinition Properly");
                }
            }

            foreach (XmlNode xmlNode in blockDefListInXml)
            {
                moduleDefn = ModuleDefinition.Parse(xmlNode, abViewDefListInXml, true, out usedAbViewId);
                if (moduleDefn != null)
                {
                    if (!areaDataBase.AddModuleDefinition(moduleDefn))
                    {
                        Console.WriteLine("ModuleDataBase: Unable to add a ModuleDefinition to ModuleDataBase");
                    }
                    else
                    {
                        areaDataBase.m_moduleIdToABViewIdDictionary[moduleDefn.ModuleID] = usedAbViewId;
                    }
                }
                else
                {
                    Console.WriteLine("Unable to Parse the ModuleDefinition Properly");
                }
            }
            return areaDataBase;
        }

        #endregion Static Parse

        #region Generation

        public void Generate(bool generateAllModules, out XmlNode blockDefListNode, out XmlNode abViewDefListNode)
        {
            XmlDocument doc = new XmlDocument();

            blockDefListNode = doc.CreateElement("BLOCK_LIST");
            abViewDefListNode = doc.CreateElement("AB_VIEW_LIST");

            XmlNode moduleDefnNode;
            XmlNode abViewDefnNode;

            foreach (ModuleDefinition moduleDefn in m_ModuleList)
            {
                // With generateAllModules false only custom modules are written; both lists gain
                // one child per written module, so their children line up by position.
                if (moduleDefn.IsCustomModule || generateAllModules)
                {
                    moduleDefn.Generate(m_moduleIdToABViewIdDictionary[moduleDefn.ModuleID], out moduleDefnNode, out abViewDefnNode);
                    // The nodes come from the module's own documents and must be deep-imported
                    // into this one before appending.
                    blockDefListNode.AppendChild(doc.ImportNode(moduleDefnNode, true));
                    abViewDefListNode.AppendChild(doc.ImportNode(abViewDefnNode, true));
                }
            }
        }


        #endregion Generation

        #region PublicFunctions

        /// <summary>
        /// Rejects a module whose ModuleID is already present, returning false without any change.
        /// </summary>
        public bool AddModuleDefinition(ModuleDefinition inpModuleDefinition)
        {
            foreach (ModuleDefinition existing in m_ModuleList)
            {
                if (existing.ModuleID.Equals(inpModuleDefinition.ModuleID))
                {
                    Console.WriteLine("A ModuleDefinition with the same ID = " + inpModuleDefinition.ModuleID + " Already Exists");
                    return false;
                }
            }

            m_ModuleList.Add(inpModuleDefinition);

            // Picks the smallest AB view id from 1 upward that no mapping uses: with 1, 2 and 4
            // taken, 3 is chosen. Every candidate rescans all values, so the cost grows with the
            // square of the module count.
            for (UInt32 index = 1; index < UInt32.MaxValue; ++index)
            {
                bool idExists = false;
                foreach (UInt32 key in m_moduleIdToABViewIdDictionary.Keys)
                {
                    if( index == m_moduleIdToABViewIdDictionary[ key ])
                    {
                        idExists = true;
                        break;
                    }
                }

                if( !idExists )
                {
                    m_moduleIdToABViewIdDictionary.Add(inpModuleDefinition.ModuleID, index);
                    break;
                }
            }
            return true;
        }

        public bool DeleteModuleDefinition(ModuleDefinition inpModuleDefinition)
        {
            foreach (ModuleDefinition existing in m_ModuleList)
            {
                // Matches by reference, so a different object carrying the same ModuleID counts as
                // not found; the id overload resolves the stored instance first.
                if (existing == inpModuleDefinition)
                {
                    // Non-custom modules are never deleted; only after this and the definitions
                    // database check is the module removed.
                    if (!existing.IsCustomModule)
                    {
                        return false;
                    }
                    if (!m_definitionsDataBase.CanDeleteModuleDefinition(existing.ModuleID))
                    {
                        return false;
                    }
                    if (!m_ModuleList.Remove(inpModuleDefinition))
                    {
                        Console.WriteLine("Unable to Delete the ModuleDefinition with ID = " + inpModuleDefinition.ModuleID);
                        return false;
                    }

                    // Dropping the mapping frees its AB view id, so a later AddModuleDefinition
                    // can hand it out again.
                    m_moduleIdToABViewIdDictionary.Remove(inpModuleDefinition.ModuleID);
                    return true;
                }
            }
            Console.WriteLine("Unable to find a ModuleDefinition in the Database with ID = "
                + inpModuleDefinition.ModuleID + ". So, Cannot Delete it");
            return false;
        }

        public bool DeleteModuleDefinition(UInt32 moduleID)
        {
            ModuleDefinition inpModuleDefinition = GetModuleByID(moduleID);
            if (inpModuleDefinition != null)
            {
                return DeleteModuleDefinition(inpModuleDefinition);
            }

            Console.WriteLine("Unable to find a ModuleDefinition in the Database with ID = "
                + moduleID + ". So, Cannot Delete it");
            return false;
        }

        /// <summary>
        /// Copies name, direction and PIDs onto the stored instance found by ModuleID, keeping that
        /// instance and its AB view id; the PID list is cleared and refilled so it ends up matching
        /// the input.
        /// </summary>
        public bool UpdateModuleDefinition(ModuleDefinition inpModuleDefinition)
        {
            ModuleDefinition existingModuleDefn = GetModuleByID( inpModuleDefinition.ModuleID );
            if (existingModuleDefn != null)
            {
               existingModuleDefn.ModuleName = inpModuleDefinition.ModuleName;
               existingModuleDefn.ModuleDirection = inpModuleDefinition.ModuleDirection;
               existingModuleDefn.ClearPIDsList();
               foreach( UInt32 pid in inpModuleDefinition.PIDList )
               {
                   existingModuleDefn.AddPID( pid );
               }
               return true;
            }
            Console.WriteLine("Unable to find a ModuleDefinition in the Database with ID = "
                + inpModuleDefinition.ModuleID + ". So, Cannot Update it");
            return false;
        }

        /// <summary>
        /// Linear search; an unknown id logs a line and returns null.
        /// </summary>
        public ModuleDefinition GetModuleByID(UInt32 moduleID)
        {
            foreach (ModuleDefinition defn in m_ModuleList)
            {
                if (defn.ModuleID.Equals(moduleID))
                {
                    return defn;
                }
            }
            Console.WriteLine("Unable to find a ModuleDefinition in the Database with ID = " + moduleID);
            return null;
        }

        /// <summary>
        /// One result per input id, in order, with null for unknown ids.
        /// </summary>
        public ObservableCollection<ModuleDefinition> GetModuleByID(ReadOnlyCollection<UInt32> moduleIDList)
        {
            ObservableCollection<ModuleDefinition> moduleObjList= new ObservableCollection<ModuleDefinition>();
            foreach (UInt32 moduleID in moduleIDList)
            {
                moduleObjList.Add( GetModuleByID(moduleID) );
            }
            return moduleObjList;
        }

        /// <summary>
        /// Read-only wrapper over the live list: it shows later adds and deletes, but callers
        /// cannot change it through the wrapper.
        /// </summary>
        public ReadOnlyObservableCollection<ModuleDefinition> GetModuleList()
        {
            return new ReadOnlyObservableCollection<ModuleDefinition>(m_ModuleList);
        }

        /// <summary>
        /// Returns the lowest id from 1 that no module uses, e.g. 3 when 1 and 2 exist, and 0 only
        /// if every id below UInt32.MaxValue is taken; the successful probe goes through
        /// GetModuleByID and so logs a not-found line.
        /// </summary>
        public UInt32 GetUnusedModuleId()
        {
            for (UInt32 unusedId = 1; unusedId < UInt32.MaxValue; ++unusedId)
            {
                if (GetModuleByID(unusedId) == null)
                {
                    return unusedId;
                }
            }
            return 0;
        }

        /// <summary>
        /// True as soon as any module reports the PID in use; false for an empty module list.
        /// </summary>
        public bool IsPIDInUse(UInt32 pIdId)
        {
            foreach (ModuleDefinition moduleDefn in m_ModuleList)
            {
                if (moduleDefn.IsPIDInUse(pIdId))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion Public Functions
    }
}
