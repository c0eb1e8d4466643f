/*
 * Holds a sequence of topologies whose modules carry processor IDs and moves it to and from one
 * byte payload. The payload has a 4-byte topology count. Each topology has a 16-byte header of
 * version, ID, configuration and module count, followed by one 8-byte record per module. The byte
 * constructor parses this, each topology cuts its own module records, and GeneratePayload rebuilds
 * the bytes from the current list. Clone makes a new sequence by writing and reparsing.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class AVCSTopoSeqWithProcIDInfo : PropertyData
    {
        #region data members

        /// <summary>
        /// Size of one module record, used to check the module count against the bytes left.
        /// </summary>
        private const int SizeOfOneModStruct = 8;
        //no of topologies
        public uint noOfTopologies;
        public List<AVCSTopoDefStructureWithProcID> pTopDefs;



        #endregion data members

        #region Properties

        public System.Collections.ObjectModel.ReadOnlyCollection<AVCSTopoDefStructureWithProcID> TopList
        {
            get { return pTopDefs.AsReadOnly(); }
        }

        #endregion Properties

        #region Public methods

        public AVCSTopoSeqWithProcIDInfo()
        {
            noOfTopologies = 0;
            pTopDefs = new List<AVCSTopoDefStructureWithProcID>();
        }

        /// <summary>
        /// Adds without a duplicate-ID check, so by-ID lookups see only the earliest match.
        /// </summary>
        public void ADD(AVCSTopoDefStructureWithProcID top)
        {
            pTopDefs.Add(top);
            noOfTopologies++;
        }

        /// <summary>
        /// noOfTopologies keeps its value here; GeneratePayload counts the list instead.
        /// </summary>
        public void ClearAllTopologies()
        {
            pTopDefs.Clear();
        }

        /// <summary>
        /// Creates a AVCS topology structure with processor ID using the payload provided
        /// </summary>
        /// <param name="data">AVCS topology sequence with processor Id payload provided</param>
        public AVCSTopoSeqWithProcIDInfo(byte[] data)
        {
            try
            {
                pTopDefs = new List<AVCSTopoDefStructureWithProcID>();

                uint numberOfTopologies = 0;
                // A payload shorter than the 4-byte count, such as an empty array, yields an empty
                // sequence.
                if (data.Length < 4)
                {
                    numberOfTopologies = 0;
                    return;
                }
                numberOfTopologies = BitConverter.ToUInt32(data, 0);

                int start = 4;
                // Example: a count of 2, where each topology has 1 module, takes 4 + 2 × (16 + 8)
                // = 52 bytes.
                for (int i = 0; i < numberOfTopologies; i++)
                {
                    uint version = BitConverter.ToUInt32(data, start);
                    start += 4;
                    uint topoId = BitConverter.ToUInt32(data, start);
                    start += 4;
                    uint topoConfig = BitConverter.ToUInt32(data, start);
                    start += 4;
                    uint noOfModule = BitConverter.ToUInt32(data, start);
                    start += 4;
                    // Rejects a count larger than the remaining bytes can hold; with 15 bytes
                    // left, only 1 module fits.
                    if (noOfModule > (uint)(data.Length - start) / SizeOfOneModStruct)
                        throw new ArgumentOutOfRangeException("data");
                    int sizeOfTopo = (int)noOfModule * SizeOfOneModStruct;

                    byte[] buffer = new byte[sizeOfTopo];
                    System.Buffer.BlockCopy(data, start, buffer, 0, sizeOfTopo);


                    AVCSTopoDefStructureWithProcID topoStruct = new AVCSTopoDefStructureWithProcID(topoId, noOfModule, version,
                                                                                                 topoConfig, buffer);
                    pTopDefs.Add(topoStruct);
                    // TotalSize is 8 times the records the topology just parsed, which equals
                    // sizeOfTopo, so start lands on the next header.
                    start += topoStruct.TotalSize;
                }
                noOfTopologies = numberOfTopologies;
            }
            catch (Exception )
            {
                // Any failure is rethrown as a plain Exception that carries the payload in hex.
                throw new Exception("The AVCS Topology Sequence data with instance ID contains wrong data.\r\n" + BitConverter.ToString(data));
            }
            
        }

        /// <summary>
        /// Gets the topology with the given id
        /// </summary>
        /// <param name="topologyId">id of the topology needed</param>
        /// <returns>topology, or null if not found</returns>
        public AVCSTopoDefStructureWithProcID GetTopologyById(uint topologyId)
        {
            // Returns the first topology with that ID, or null when none has it.
            return pTopDefs.Find(item => item.TopID == topologyId);
        }

        /// <summary>
        /// Removes the topology with the given id
        /// </summary>
        /// <param name="topologyId"></param>
        public void RemoveTopologyById(uint topologyId)
        {
            // Removes only the first match; other topologies with the same ID stay.
            AVCSTopoDefStructureWithProcID item = GetTopologyById(topologyId);
            if(item != null)
                pTopDefs.Remove(item);
        }
        #endregion Public methods

        #region other Methods
        public override byte[] GeneratePayload()
        {
            List<byte> payload = new List<byte>();
            //No of topologies
            if (pTopDefs.Count > 0)
            {
                // No bytes are written for an empty list, and that empty array parses back as
                // empty; otherwise the list size is the 4-byte count.
                payload.AddRange(BitConverter.GetBytes(pTopDefs.Count));
                foreach (AVCSTopoDefStructureWithProcID pInstanceTopoDefs in pTopDefs)
                {
                    payload.AddRange(BitConverter.GetBytes(pInstanceTopoDefs.Version));
                    payload.AddRange(BitConverter.GetBytes(pInstanceTopoDefs.TopID));
                    payload.AddRange(BitConverter.GetBytes(pInstanceTopoDefs.Topo_config));
                    payload.AddRange(BitConverter.GetBytes(pInstanceTopoDefs.ModInfoList.Count));
                    foreach (AVCSModuleProcIDInfo modInfo in pInstanceTopoDefs.ModInfoList)
                    {
                        payload.AddRange(BitConverter.GetBytes(modInfo.ModID));
                        payload.AddRange(BitConverter.GetBytes(modInfo.InstanceID));
                        payload.AddRange(BitConverter.GetBytes(modInfo.ProcID));
                    }
                }
            }
            return payload.ToArray();
        }

        public AVCSTopoSeqWithProcIDInfo Clone()
        {
            // The copy is right only if each module's written fields total the 8 bytes the parser
            // expects.
            return new AVCSTopoSeqWithProcIDInfo(GeneratePayload());
        }
        #endregion Other Methods
    }
}
