using System.Collections.Generic;

namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    /// <summary>
    /// Holds the one shared list of module entries; every add, replace, delete and clear sets
    /// ModuleManager.IsModified so the change is flagged.
    /// </summary>
    public class CustomModuleInfoDatabase
    {
        private static CustomModuleInfoDatabase m_Instance;

        //Store all the module's information
        public List<AMDBModuleInfo> m_ModuleinfoDB = new List<AMDBModuleInfo>();

        /// <summary>
        /// Lazily creates the single instance on first call; there is no locking, so the first call
        /// is expected from one thread.
        /// </summary>
        public static CustomModuleInfoDatabase GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new CustomModuleInfoDatabase();
            }
            return m_Instance;
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers that change it bypass the modified flag.
        /// </summary>
        public List<AMDBModuleInfo> GetModuleInfoDatabase()
        {
            return m_ModuleinfoDB;
        }

        /// <summary>
        /// This function is used to add new module into this data base
        /// </summary>
        /// <param name="module"> The module to be added </param>
        public void AddModule(AMDBModuleInfo module)
        {
            // Adds through m_Instance rather than this, so the shared list is the one that grows
            // even if another instance exists.
            m_Instance.AddOneModuleInfo(module);
            ModuleManager.IsModified = true;
        }

        /// <summary> (private)
        /// This function implements the function of adding new module into data base
        /// </summary>
        /// <param name="module"></param>
        private void AddOneModuleInfo(AMDBModuleInfo module)
        {
            m_ModuleinfoDB.Add(module);
            ModuleManager.IsModified = true;
        }

        /// <summary>
        /// This function will be called when the module info is modified.
        /// !!NOTICE: this function is supposed to update the database data for updated module.
        /// However, we have not implemented yet and we just simply set the modified flag to fire
        /// a notification to other OpenDBEditor to update the module info.
        /// </summary>
        internal void UpdateModule()
        {
            ModuleManager.IsModified = true;
        }

        /// <summary>
        /// Replaces in place so the entry keeps its position in the list; if oldModule is not found
        /// by IndexOf, nothing changes and the flag stays as it was.
        /// </summary>
        internal void UpdateModule(AMDBModuleInfo oldModule, AMDBModuleInfo newModule)
        {
            //First, find the old module
            int index = m_ModuleinfoDB.IndexOf(oldModule);
            if (index >= 0)
            {
                // IndexOf and Remove both use the type's Equals; since AMDBModuleInfo does not
                // override it here, the match is by reference.
                m_ModuleinfoDB.Remove(oldModule);
                m_ModuleinfoDB.Insert(index, newModule);
                ModuleManager.IsModified = true;
            }
        }

        /// <summary>
        /// This function removes the given module from the database and sets the modified flag.
        /// </summary>
        /// <param name="Modcontent">the module to be deleted</param>
        internal void DeleteModule(AMDBModuleInfo Modcontent)
        {
            // The flag is set even when the module was not in the list and nothing was removed.
            m_ModuleinfoDB.Remove(Modcontent);
            ModuleManager.IsModified = true;
        }

        /// <summary>
        /// This function is to init this database from a module info container.
        /// </summary>
        /// <param name="ModuleList">the mudule container</param>
        internal void InitAMDBData(List<AMDBModuleInfo> ModuleList)
        {
            // Clears before adding so a repeated load does not duplicate entries; marks the
            // database as loaded but not as modified.
            m_ModuleinfoDB.Clear();
            m_ModuleinfoDB.AddRange(ModuleList);
            ModuleManager.IsAMDBLoaded = true;
        }

        /// <summary>
        /// This function is to find the module
        /// </summary>
        /// <param name="Modcontent"></param>
        /// <returns></returns>
        internal bool FindModule(AMDBModuleInfo Modcontent)
        {
            // Matches by module type, both IDs and proc ID rather than by reference, so a
            // separately built entry with the same identity counts as present.
            foreach (AMDBModuleInfo module in m_ModuleinfoDB)
            {
                if (module.m_Moduletype == Modcontent.m_Moduletype && module.m_ID1 == Modcontent.m_ID1 && module.m_ID2 == Modcontent.m_ID2 && module.m_procID == Modcontent.m_procID)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This function is to delete all data in this module info database
        /// </summary>
        internal void DeleteAllData()
        {
            m_ModuleinfoDB.Clear();
            ModuleManager.IsModified = true;
        }
    }
}
