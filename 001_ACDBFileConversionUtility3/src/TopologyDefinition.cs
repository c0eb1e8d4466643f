/*
 * Parses and rebuilds a binary topology list laid out as 32-bit unsigned values in the machine's
 * byte order (BitConverter). The list holds a topology count followed, for each topology, by its
 * version, ID, config word, module count and that many 4-byte module IDs. TopoInfo reads the whole
 * blob into TopoDef objects, each holding TopoModuleInfo entries, and GetAllBytes writes the same
 * layout back. ADD and Remove on a TopoDef keep its module count in step with its list, so the
 * rebuilt bytes stay consistent. Parse errors are rethrown as a plain Exception carrying a hex
 * dump of the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ACDBFileConversionUtility3
{
    #region Topology Definitions 
    public class TopoModuleInfo
    {
        public uint modId;

        public uint ModID
        {
            get
            {
                return modId;
            }
        }

        /// <summary>
        /// Reads the module ID from the first four bytes of data; any extra bytes are ignored. A
        /// shorter or null array ends in the wrapped exception with the hex dump.
        /// </summary>
        public TopoModuleInfo(byte[] data)
        {
            try
            {
                modId = BitConverter.ToUInt32(data, 0);
            }
            catch (Exception)
            {
                throw new Exception("The TopoModuleInfo contains wrong data.\r\n" + BitConverter.ToString(data));
            }
        }

        public TopoModuleInfo(uint mID)
        {
            modId = mID;
        }
    }

    public class TopoDef
    {
        /// <summary>
        /// Size of one module entry in bytes, which is one 32-bit module ID.
        /// </summary>
        private const int oneModInfoSize = (4); //sizeof(uint32_t);

        public uint version;
        public uint topId;

        public uint topo_config;

        /// <summary>
        /// Must match pModDefs.Count for GetAllBytes to write a count that agrees with the IDs that
        /// follow it; ADD and Remove update both.
        /// </summary>
        public uint noOfModules;
        public List<TopoModuleInfo> pModDefs;

        public uint NumOfModules
        {
            get
            {
                return noOfModules;
            }
        }

        public List<TopoModuleInfo> ModInfoList
        {
            get
            {
                return pModDefs;
            }
        }

        /// <summary>
        /// Byte length of the module block only, not the 16-byte header; for example, 3 modules
        /// give 4 * 3 = 12.
        /// </summary>
        public int TotalSize
        {
            get
            {
                return oneModInfoSize * (int)NumOfModules;
            }
        }

        /// <summary>
        /// data holds only the module block, numOfMods * 4 bytes, with the header fields passed in
        /// separately. For example, with numOfMods 2 the constructor reads bytes 0–3 and 4–7 as two
        /// module IDs.
        /// </summary>
        public TopoDef(uint topID, uint numOfMods, uint ver, uint topoconfig, byte[] data)
        {
            try
            {
                topId = topID;
                noOfModules = numOfMods;
                version = ver;
                topo_config = topoconfig;
                pModDefs = new List<TopoModuleInfo>();

                int index = 0;
                byte[] singleModBlock;

                for (uint i = 0; i < NumOfModules; i++)
                {
                    if (i < noOfModules)
                    {
                        singleModBlock = new byte[4];
                        System.Buffer.BlockCopy(data, index, singleModBlock, 0, 4);
                        index += 4;
                        TopoModuleInfo topMod = new TopoModuleInfo(singleModBlock);
                        pModDefs.Add(topMod);
                    }
                    else
                    {
                        TopoModuleInfo topMod = new TopoModuleInfo(0);
                        pModDefs.Add(topMod);
                    }
                }
            }
            catch (Exception)
            {
                throw new Exception("The TopologyDef contains wrong data.\r\n" + BitConverter.ToString(data));
            }
        }

        public TopoDef()
        {
            pModDefs = new List<TopoModuleInfo>();
        }

        /// <summary>
        /// Concatenates the module IDs as 4-byte values in list order, with no header.
        /// </summary>
        public byte[] GetAllModuleBytes()
        {
            List<byte> result = new List<byte>();
            foreach (var modinfo in pModDefs)
            {
                result.AddRange(BitConverter.GetBytes(modinfo.modId));
            }

            return result.ToArray<byte>();
        }

        // Attempts to add a module id
        public void ADD(TopoModuleInfo mod)
        {
            bool found = false;
            foreach (var modinfo in pModDefs)
            {
                if (modinfo.ModID == mod.ModID)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                pModDefs.Add(mod);
                noOfModules++;
            }
        }

        // Attempts to remove a module id
        public void Remove(TopoModuleInfo mod)
        {
            bool found = false;
            TopoModuleInfo match = null;
            foreach (var modinfo in pModDefs)
            {
                if (modinfo.ModID == mod.ModID)
                {
                    found = true;
                    match = modinfo;
                    break;
                }
            }

            if (found)
            {
                pModDefs.Remove(match);
                noOfModules--;
            }
        }
    }

    public class TopoInfo
    {
        private const int SizeOfOneModStruct = (4);

        /// <summary>
        /// Exposed through TopologyCount with a public setter, so callers that change TopList must
        /// keep this value in step themselves.
        /// </summary>
        private uint noOfTopologies;

        private List<TopoDef> pTopDefs;

        public List<TopoDef> TopList
        {
            get
            {
                return pTopDefs;
            }
        }

        public uint TopologyCount
        {
            get
            {
                return noOfTopologies;
            }
            set
            {
                noOfTopologies = value;
            }
        }

        /// <summary>
        /// Input shorter than 4 bytes yields an empty list with a count of 0. Otherwise each
        /// topology takes 16 header bytes plus 4 bytes per module. For example, a count of 1 and a
        /// module count of 2 use 4 + 16 + 8 = 28 bytes, and the index ends at 28.
        /// </summary>
        public TopoInfo(byte[] data)
        {
            try
            {
                pTopDefs = new List<TopoDef>();
                if(data.Length < 4)
                {
                    noOfTopologies = 0;
                    return;
                }
                noOfTopologies = BitConverter.ToUInt32(data, 0);

                uint typicalTopSize = (uint)(data.Length - 4) / noOfTopologies;

                int index = 4;
                byte[] singleTopBlock;
                for (uint i = 0; i < noOfTopologies; i++ )
                {
                    // read the topology version
                    uint ver = BitConverter.ToUInt32(data, index);
                    index += 4;
                    // read the topology ID
                    uint topologyID = BitConverter.ToUInt32(data, index);
                    index += 4;

                    uint topConfig = BitConverter.ToUInt32(data, index);
                    index += 4;

                    // read the total number of modules in this topology
                    uint nMods = BitConverter.ToUInt32(data, index);
                    index += 4;

                    int numBytesForMods = (int)nMods * SizeOfOneModStruct;
                    singleTopBlock = new byte[numBytesForMods];

                    // now copy all modulus in this topology
                    System.Buffer.BlockCopy(data, index, singleTopBlock, 0, numBytesForMods);

                    // creating a topology object, will peruse reading the number of modules
                    TopoDef topDef = new TopoDef(topologyID, nMods, ver, topConfig, singleTopBlock);
                    pTopDefs.Add(topDef);
                    // Moves past the module block the TopoDef just consumed, so the next read
                    // starts at the following topology's header.
                    index += topDef.TotalSize;
                }
            }
            catch (Exception)
            {
                throw new Exception("The AVCS Topology Sequence data contains wrong data.\r\n" + BitConverter.ToString(data));
            }
        }

        public TopoInfo()
        {
            pTopDefs = new List<TopoDef>();
        }

        /// <summary>
        /// Writes the layout read by the TopoInfo(byte[]) constructor. If the count is 0, it
        /// returns an empty array even when TopList holds entries.
        /// </summary>
        public byte[] GetAllBytes()
        {
            List<byte> result = new List<byte>();

            if (noOfTopologies > 0)
            {
                // add the number of topologies
                result.AddRange(BitConverter.GetBytes(noOfTopologies));

                // add all topologies :
                foreach (TopoDef tDef in pTopDefs)
                {
                    // Topology version, ID and config
                    result.AddRange(BitConverter.GetBytes(tDef.version));
                    result.AddRange(BitConverter.GetBytes(tDef.topId));
                    result.AddRange(BitConverter.GetBytes(tDef.topo_config));

                    // number of modules in this topology
                   result.AddRange(BitConverter.GetBytes(tDef.noOfModules));

                    foreach (TopoModuleInfo modinfo in tDef.pModDefs)
                    {
                        result.AddRange(BitConverter.GetBytes(modinfo.modId));
                    }
                }
            }
            return result.ToArray();
        }
    }
    #endregion
}
