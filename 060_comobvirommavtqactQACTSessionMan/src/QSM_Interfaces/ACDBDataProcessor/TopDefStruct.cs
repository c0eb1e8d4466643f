/*
 * Models a topology as a fixed table of 16 ModuleInfo slots. The first NumOfMoudles slots hold
 * real modules, and the rest are placeholders with module ID 0. The parsing constructor reads
 * numOfMods 24-byte records and pads the rest, while the ID-only constructor and Clear fill every
 * slot with placeholders. ADD writes the next free slot, and Clone rebuilds a copy through ADD.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class TopDefStruct
    {
        private const int NUMOFMODULES = 16;
        private const int oneModInfoSize = 24;

        private UInt32 m_topID;
        private UInt32 m_numOfMoudles;

        private List<ModuleInfo> m_modInfoList;
        
        public UInt32 TopID
        {
            get { return m_topID; }
        }

        public UInt32 NumOfMoudles
        {
            get { return m_numOfMoudles; }
        }

        public ReadOnlyCollection<ModuleInfo> ModInfoList
        {
            get { return m_modInfoList.AsReadOnly(); }
        }

        public int TotalSize
        {
            // Always 16 * 24 = 384 bytes, whatever the module count, because the table has a fixed
            // size.
            get { return NUMOFMODULES * oneModInfoSize; }
        }

        public TopDefStruct(UInt32 topID, UInt32 numOfMods, byte[] data)
        {
            try
            {
                m_topID = topID;
                m_numOfMoudles = numOfMods;
                m_modInfoList = new List<ModuleInfo>();
                int cnt = 0;
                for (int i = 0; i < NUMOFMODULES; ++i)
                {
                    // first we know for sure that NUMOFMODULES is 16. Not a dynamic number
                    if (i < m_numOfMoudles)
                    {
                        byte[] b = new byte[oneModInfoSize];
                        // Record i starts at byte 24 * i of data. A buffer shorter than 24 *
                        // numOfMods makes BlockCopy throw, and the topology is rejected.
                        Buffer.BlockCopy(data, cnt, b, 0, oneModInfoSize);
                        cnt += oneModInfoSize;
                        ModuleInfo modInfo = new ModuleInfo(b);
                        m_modInfoList.Add(modInfo);
                    }
                    else
                    {
                        // create dummy ModuleInfo with modID = 0;
                        ModuleInfo modInfo = new ModuleInfo (0x00);
                        m_modInfoList.Add(modInfo);
                    }
                }
            }
            catch (Exception)
            {
                    throw new Exception("The TopologyDef contains wrong data.\r\n" + BitConverter.ToString(data));
            }
        }

        public TopDefStruct(UInt32 topID)
        {
            m_topID = topID;
            m_numOfMoudles = 0x00;
            m_modInfoList = new List<ModuleInfo>();

            for (int i = 0; i < NUMOFMODULES; ++i)
            {
                ModuleInfo modInfo = new ModuleInfo(0x00);
                m_modInfoList.Add(modInfo);
            }
        }

        public void ADD(ModuleInfo mod)
        {
            // first check if the module already exist in this topology; 
            //   avoid over write the existing ID!!
            bool found = false;
            // The search also covers placeholders, so a module with ID 0 is skipped as long as any
            // placeholder remains.
            foreach (ModuleInfo oneMod in m_modInfoList)
            {
                if (oneMod.ModID == mod.ModID)
                {
                    found = true;
                    break;
                }
            }
            // if not found, add it.
            if (!found )
            {		
                //Note that this is not correct for EC if multiples modules have same ID.
                m_modInfoList[(int)m_numOfMoudles] = mod;
                m_numOfMoudles++;		
            }
        }

        public void Clear()
        {
            m_modInfoList.Clear();
            m_numOfMoudles = 0x00;
            // Refills the table so it keeps its 16 slots after clearing.
            for (int i = 0; i < NUMOFMODULES; ++i)
            {
                ModuleInfo modInfo = new ModuleInfo(0x00);
                m_modInfoList.Add(modInfo);
            }
        }

        internal TopDefStruct Clone()
        {
            TopDefStruct cloned = new TopDefStruct(m_topID);
            
            // The source's placeholders have ID 0 and match the clone's own placeholders in ADD.
            // Only slots with non-zero IDs are therefore copied, in slot order, and NumOfMoudles
            // counts them.
            foreach (ModuleInfo modInfo in ModInfoList)
            {
                cloned.ADD(modInfo.Clone());
            }

            return cloned;
        }
    }
}
