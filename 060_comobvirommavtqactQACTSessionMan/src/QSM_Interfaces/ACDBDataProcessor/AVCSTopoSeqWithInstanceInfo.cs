/*
 * Holds a sequence of topologies whose modules carry instance IDs and moves it to and from one
 * byte payload. The payload is a 4-byte topology count. Each topology then has its version, ID,
 * configuration and module count as 4-byte values, followed by 8 bytes per module. The byte
 * constructor parses this layout and GeneratePayload writes it. Clone builds a new sequence by
 * writing the payload and parsing it again.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class AVCSTopoSeqWithInstanceInfo : PropertyData
    {
        #region data members

        /// <summary>
        /// Size of one module record, used to bound the module count by the bytes left.
        /// </summary>
        private const int SizeOfOneModStruct = 8;
        //no of topologies
        public uint noOfTopologies;
        public List<AVCSTopoDefStructureWithInstance> pTopDefs;



        #endregion data members

        #region Properties

        public System.Collections.ObjectModel.ReadOnlyCollection<AVCSTopoDefStructureWithInstance> TopList
        {
            get { return pTopDefs.AsReadOnly(); }
        }

        #endregion Properties

        #region Public methods

        public AVCSTopoSeqWithInstanceInfo()
        {
            noOfTopologies = 0;
            pTopDefs = new List<AVCSTopoDefStructureWithInstance>();
        }

        /// <summary>
        /// Appends without checking for another topology with the same TopID; the lookup and
        /// removal by ID then reach only the first one.
        /// </summary>
        public void ADD(AVCSTopoDefStructureWithInstance top)
        {
            pTopDefs.Add(top);
            noOfTopologies++;
        }

        /// <summary>
        /// GeneratePayload takes its count from the list, not from noOfTopologies, which this
        /// leaves unchanged.
        /// </summary>
        public void ClearAllTopologies()
        {
            pTopDefs.Clear();
        }

        /// <summary>
        /// Creates a AVCS topology structure with instance ID using the payload provided
        /// </summary>
        /// <param name="data">AVCS topology sequence with instance Id payload provided</param>
        public AVCSTopoSeqWithInstanceInfo(byte[] data)
        {
            try
            {
                pTopDefs = new List<AVCSTopoDefStructureWithInstance>();

                uint numberOfTopologies = 0;
                // With fewer than 4 bytes, including an empty array, no count can be read, so the
                // result is an empty sequence instead of an error.
                if (data.Length < 4)
                {
                    numberOfTopologies = 0;
                    return;
                }
                numberOfTopologies = BitConverter.ToUInt32(data, 0);

                int start = 4;
                // Each pass reads a 16-byte header and then the module bytes; for example, a count
                // of 1 with 2 modules needs 4 + 16 + 16 = 36 bytes.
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
                    // The module count may not exceed the bytes still unread divided by 8, which
                    // also keeps the int product below in range; with 20 bytes left, at most 2
                    // modules pass.
                    if (noOfModule > (uint)(data.Length - start) / SizeOfOneModStruct)
                        throw new ArgumentOutOfRangeException("data");
                    int sizeOfTopo = (int)noOfModule * SizeOfOneModStruct;

                    byte[] buffer = new byte[sizeOfTopo];
                    System.Buffer.BlockCopy(data, start, buffer, 0, sizeOfTopo);


                    AVCSTopoDefStructureWithInstance topoStruct = new AVCSTopoDefStructureWithInstance(topoId, noOfModule, version,
                                                                                                 topoConfig, buffer);
                    pTopDefs.Add(topoStruct);
                    // Advances by the size the topology object reports, and the next header read
                    // depends on that landing just past this topology's modules.
                    start += topoStruct.TotalSize;
                }
                noOfTopologies = numberOfTopologies;
            }
            catch (Exception )
            {
                // Every failure, including the bounds check and reads past the end, becomes a
                // plain Exception with the full payload in hex.
                throw new Exception("The AVCS Topology Sequence data with instance ID contains wrong data.\r\n" + BitConverter.ToString(data));
            }
            
        }

        /// <summary>
        /// Gets the topology with the given id
        /// </summary>
        /// <param name="topologyId">id of the topology needed</param>
        /// <returns>topology, or null if not found</returns>
        public AVCSTopoDefStructureWithInstance GetTopologyById(uint topologyId)
        {
            // Returns the first topology with that ID, or null.
            return pTopDefs.Find(item => item.TopID == topologyId);
        }

        /// <summary>
        /// Removes the topology with the given id
        /// </summary>
        /// <param name="topologyId"></param>
        public void RemoveTopologyById(uint topologyId)
        {
            // Only the first topology with the ID is removed.
            AVCSTopoDefStructureWithInstance item = GetTopologyById(topologyId);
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
                // An empty list gives an empty array, which the byte constructor reads back as an
                // empty sequence; otherwise the list size is written as the 4-byte count.
                payload.AddRange(BitConverter.GetBytes(pTopDefs.Count));
                foreach (AVCSTopoDefStructureWithInstance pInstanceTopoDefs in pTopDefs)
                {
                    payload.AddRange(BitConverter.GetBytes(pInstanceTopoDefs.Version));
                    payload.AddRange(BitConverter.GetBytes(pInstanceTopoDefs.TopID));
                    payload.AddRange(BitConverter.GetBytes(pInstanceTopoDefs.Topo_config));
                    payload.AddRange(BitConverter.GetBytes(pInstanceTopoDefs.ModInfoList.Count));
                    foreach (AVCSModuleInstanceInfo modInfo in pInstanceTopoDefs.ModInfoList)
                    {
                        payload.AddRange(BitConverter.GetBytes(modInfo.ModID));
                        payload.AddRange(BitConverter.GetBytes(modInfo.InstanceID));
                        payload.AddRange(BitConverter.GetBytes(modInfo.Reserved));
                    }
                }
            }
            return payload.ToArray();
        }

        /// <summary>
        /// This copy depends on GeneratePayload writing exactly the layout the byte constructor
        /// reads, including 8 bytes per module.
        /// </summary>
        public AVCSTopoSeqWithInstanceInfo Clone()
        {
            return new AVCSTopoSeqWithInstanceInfo(GeneratePayload());
        }
        #endregion Other Methods
    }
}
