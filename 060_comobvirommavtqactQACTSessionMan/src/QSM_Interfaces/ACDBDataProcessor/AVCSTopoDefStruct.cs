/*
 * Models one topology definition: a version, a topology ID, a config value and an ordered list of
 * 4-byte module IDs. AVCSModuleInfo holds one ID decoded from the start of a buffer.
 * AVCSTopoDefStruct cuts its module buffer into numOfMods back-to-back 4-byte records, one
 * AVCSModuleInfo each. TotalSize tells a reader of a larger buffer how many bytes those records
 * take, so it can step past them. Decoding failures in either constructor come out as a plain
 * Exception whose message holds a hex dump of the input.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class AVCSModuleInfo
    {
        const int DATASIZE = 4;

        private UInt32 m_modID;

        public UInt32 ModID
        {
            get { return m_modID; }
        }

        public AVCSModuleInfo(byte[] data)
        {
            try
            {
                // Only the first four bytes are read, in the machine's byte order. A buffer
                // shorter than four bytes makes BitConverter throw, and the catch rethrows it.
                m_modID = BitConverter.ToUInt32(data, 0);
            }
            catch (Exception)
            {
                throw new Exception("The TopoModuleInfo contains wrong data.\r\n" + BitConverter.ToString(data));
            }
        }

        public AVCSModuleInfo(UInt32 mID)
        {
            m_modID = mID;
        }

        public void Replace (UInt32 mid)
        {
            m_modID = mid;
        }
    }

    public class AVCSTopoDefStruct
    {
        private const int oneModInfoSize = 4;

        private UInt32 m_version;
        private UInt32 m_topID;
        private UInt32 m_topo_config;

        private List<AVCSModuleInfo> m_pModDefs;

        public UInt32 Version
        {
            get { return m_version; }
        }

        public UInt32 Topo_config
        {
            get { return m_topo_config; }
            set { m_topo_config = value; }
        }

        public UInt32 TopID
        {
            get { return m_topID; }
        }

        public ReadOnlyCollection<AVCSModuleInfo> ModInfoList
        {
            get { return m_pModDefs.AsReadOnly(); }
        }

        public int TotalSize
        {
            get 
            {
                // The size comes from the list, not from a stored count: three modules give 4 * 3
                // = 12 bytes, which matches what the parsing constructor consumed.
                return oneModInfoSize * m_pModDefs.Count; 
            }
        }

        public AVCSTopoDefStruct(UInt32 topID, UInt32 numOfMods, UInt32 ver, UInt32 topoconfig, byte[] data)
        {
            try
            {
                m_topID = topID;   
                m_version = ver;
                m_topo_config = topoconfig;   
                m_pModDefs = new List<AVCSModuleInfo>();
                int cnt = 0;
                for (int i = 0; i < numOfMods; ++i)
                {
                    if (i < numOfMods)
                    {
                        byte[] b = new byte[oneModInfoSize];
                        // Record i starts at byte 4 * i of data. A buffer shorter than 4 *
                        // numOfMods makes BlockCopy throw, and the whole topology is rejected.
                        Buffer.BlockCopy(data, cnt, b, 0, oneModInfoSize);
                        cnt += oneModInfoSize;
                        AVCSModuleInfo modInfo = new AVCSModuleInfo(b);
                        m_pModDefs.Add(modInfo);
                    }
                    else
                    {
                        // create dummy ModuleInfo with modID = 0;
                        AVCSModuleInfo modInfo = new AVCSModuleInfo(0x00);
                        m_pModDefs.Add(modInfo);
                    }
                }
            }
            catch (Exception)
            {
                throw new Exception("The TopologyDef contains wrong data.\r\n" + BitConverter.ToString(data));
            }
        }

        /// <summary>
        /// Builds an empty topology with version 0; its modules are added later through ADD.
        /// </summary>
        public AVCSTopoDefStruct(UInt32 topID,UInt32 topo_config)
        {
            m_topID = topID;
            m_topo_config = topo_config;
            m_version = 0x00;
            m_pModDefs = new List<AVCSModuleInfo>();
  
        }

        public void ADD(AVCSModuleInfo mod)
        {
            // A module whose ID is already present is ignored without notice, so this method never
            // adds a second entry with the same ID.
            bool found = false;
            foreach (AVCSModuleInfo oneMod in m_pModDefs)
            {
                if (oneMod.ModID == mod.ModID)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                m_pModDefs.Add(mod);
            }
        }

        public void DeleteModules(List<AVCSModuleInfo> modToDelete)
        {
            foreach (AVCSModuleInfo mod in modToDelete)
            {
                // AVCSModuleInfo does not override Equals, so List.Remove matches by reference.
                // Only instances taken from this list are removed, one occurrence each, and any
                // others are ignored.
                m_pModDefs.Remove(mod);
            }
        }


    }
}
