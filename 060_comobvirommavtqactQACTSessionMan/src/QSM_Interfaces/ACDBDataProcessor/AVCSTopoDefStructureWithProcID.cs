/*
 * Holds one topology: its ID, version, configuration word and an ordered list of modules with
 * module, instance and processor IDs. The list is filled by cutting a payload into 8-byte module
 * records, by taking a caller's list, or by starting empty and calling ADD. GetAllModuleBytes
 * writes it back as bytes. TotalSize, the lookups and serialization all read the live list, so
 * later ADD and DeleteModules calls change what they report.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class AVCSTopoDefStructureWithProcID
    {
        #region Data Members
        /// <summary>
        /// Byte length of one module record; for example, 3 modules give a TotalSize of 24 bytes.
        /// </summary>
        private const int oneModInfoSize = 8;
        public uint m_version;
        public uint m_topId;
        public uint m_topo_config;
        public uint m_noOfModules;
        public List<AVCSModuleProcIDInfo> m_pModDefs;
        #endregion Data Members

        #region Properties
        public uint Version
        {
            get { return m_version; }
        }

        public uint Topo_config
        {
            get { return m_topo_config; }
            set { m_topo_config = value; }
        }

        public uint TopID
        {
            get { return m_topId; }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<AVCSModuleProcIDInfo> ModInfoList
        {
            get { return m_pModDefs.AsReadOnly(); }
        }

        public int TotalSize
        {
            get { return oneModInfoSize * m_pModDefs.Count; }
        }
        #endregion Properties

        #region Public Methods
        /// <summary>
        /// Constructor from module payload
        /// </summary>
        /// <param name="topID">topology ided</param>
        /// <param name="numOfMods">no of module id</param>
        /// <param name="ver">verion</param>
        /// <param name="topoconfig">topo config parameter</param>
        /// <param name="data">data for DTFs</param>        
        public AVCSTopoDefStructureWithProcID(uint topID, uint numOfMods, uint ver, uint topoconfig, 
                                        byte[] data)
        {
            try
            {
                m_topId = topID;
                m_version = ver;
                m_topo_config = topoconfig;
                m_pModDefs = new List<AVCSModuleProcIDInfo>();
                // start moves in 8-byte steps, so module i comes from bytes i*8 to i*8+7; data
                // must hold at least numOfMods*8 bytes or BlockCopy throws, and any bytes past
                // that are ignored.
                int start = 0;
                for (int i = 0; i < numOfMods; i++)
                {
                    //copy the data to local buffer
                    if (i < numOfMods)
                    {
                        byte[] tempBuffer = new byte[oneModInfoSize];
                        System.Buffer.BlockCopy(data, start, tempBuffer, 0, oneModInfoSize);
                        start += oneModInfoSize;
                        AVCSModuleProcIDInfo modInfo = new AVCSModuleProcIDInfo(tempBuffer);
                        m_pModDefs.Add(modInfo);
                    }
                }
                m_noOfModules = numOfMods;
            }
            catch (Exception)
            {
                // Any parse failure is rethrown as a plain Exception that carries the whole
                // payload in hex, so the original exception type is lost.
                throw new Exception("The AVCSTopoDefStructureWithInstance contains wrong data.\r\n" + BitConverter.ToString(data));
            }
        }

        /// <summary>
        /// Constructor from module list
        /// </summary>
        /// <param name="topID">topology ided</param>
        /// <param name="numOfMods">no of module id</param>
        /// <param name="ver">verion</param>
        /// <param name="topoconfig">topo config parameter</param>
        /// <param name="modInfoList">module list</param>        
        public AVCSTopoDefStructureWithProcID(uint topID, uint numOfMods, uint ver, uint topoconfig, 
                                        List<AVCSModuleProcIDInfo > modInfoList)
        {
            try
            {
                m_topId = topID;
                m_version = ver;
                m_topo_config = topoconfig;
                // The caller's list is kept by reference, so later changes through either side are
                // seen by both, and numOfMods is stored without being checked against the list
                // size.
                m_pModDefs = modInfoList;
                m_noOfModules = numOfMods;
            }
            catch (Exception)
            {
                throw new Exception("The AVCSTopoDefStructureWithInstance contains wrong data.\r\n" + topID.ToString());
            }
        }

        /// <summary>
        /// basic constructor
        /// </summary>
        /// <param name="topID"></param>
        /// <param name="topo_config"></param>
        public AVCSTopoDefStructureWithProcID(uint topID, uint topo_config)
        {
            m_topId = topID;
            m_topo_config = topo_config;
            // Starts at version 2 with an empty list; m_noOfModules stays 0 and ADD does not
            // update it, while TotalSize follows the list.
            m_version = 2;
            m_pModDefs = new List<AVCSModuleProcIDInfo>();
        }

        /// <summary>
        /// creates payload of the topology
        /// </summary>
        /// <returns>paylod for this topo</returns>
        public byte[] GetAllModuleBytes()
        {
            // Writes ModID, InstanceID and ProcID for each module in list order, with no count or
            // header; the width of each field follows its property type.
            List<byte> payload = new List<byte>();
            foreach (AVCSModuleProcIDInfo modInfo in m_pModDefs)
            {
                payload.AddRange(BitConverter.GetBytes(modInfo.ModID));
                payload.AddRange(BitConverter.GetBytes(modInfo.InstanceID));
                payload.AddRange(BitConverter.GetBytes(modInfo.ProcID));
            }
            return payload.ToArray();
        }

        /// <summary>
        /// The duplicate test looks only at ModID and InstanceID, so a module matching both is
        /// skipped even if its ProcID differs.
        /// </summary>
        public void ADD(AVCSModuleProcIDInfo mod)
        {
            bool exists = false;
            foreach (AVCSModuleProcIDInfo temp in m_pModDefs)
            {
                if (temp.ModID == mod.ModID && temp.InstanceID == mod.InstanceID)
                {
                    exists = true;
                    break;
                }
            }
            if(!exists)
                m_pModDefs.Add(mod);
        }

        /// <summary>
        /// Removes one equal entry for each given module, using the element type's equality;
        /// entries that are not found are ignored.
        /// </summary>
        public void DeleteModules(List<AVCSModuleProcIDInfo> modToDelete)
        {
            foreach (AVCSModuleProcIDInfo modInfo in modToDelete)
            {
                m_pModDefs.Remove(modInfo);
            }
        }
        #endregion Public Methods

        #region Other Methods

        /// <summary>
        /// Takes the first module with that ModID, or returns 0 when none matches, so a missing
        /// module reads the same as a real instance 0.
        /// </summary>
        internal ushort GetInstanceID(uint mid)
        {
            foreach (AVCSModuleProcIDInfo mods in m_pModDefs)
            {
                if (mods.ModID == mid)
                    return mods.InstanceID;
            }
            return 0x00;
        }
        /// <summary>
        /// Uses the same first-match rule for the processor ID, and also returns 0 when no module
        /// matches.
        /// </summary>
        internal ushort GetProcID(uint mid)
        {
            foreach (AVCSModuleProcIDInfo mods in m_pModDefs)
            {
                if (mods.ModID == mid)
                    return mods.ProcID;
            }
            return 0x00;
        }

    }
   
        
    #endregion Other Methods
}
