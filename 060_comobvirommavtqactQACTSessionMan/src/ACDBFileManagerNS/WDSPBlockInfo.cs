using System;
using System.Collections.Generic;
using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// This class describes the calibration table information of Wdsp block
    /// </summary>
    public class WDSPBlockInfo
    {
        /// <summary>
        /// Wdsp block id. Get Property is used to get this value
        /// </summary>
        public uint Id { get; private set; }

        /// <summary>
        /// Wdsp block name. Get property is used to get the name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Description of the Wdsp block. Get and set are used to get and set this value.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// List of pids associated with this block. Get property is used to get this value.
        /// </summary>
        public List<uint> PidList { get; private set; }

        /// <summary>
        /// type of block (spp, objmodule, rxonly, txonly, rxtx) based on in/out port info. Get property is used to get this value.
        /// </summary>
        public MODULE_TYPE_PIN_INFO Type { get; private set; }
        /// <summary>
        /// Maximum number of input ports allowed in this block. Get property is used to get this value.
        /// </summary>
        public int MaxInputPorts { get; private set; }
        /// <summary>
        /// Input Pin id size. Get property is used to get this value.
        /// </summary>
        public int InputPinIdSize { get; private set; }
        /// <summary>
        /// List of (inputport, description) pair. Get property is used to get this value.
        /// </summary>
        public List<KeyValuePair<ushort, string>> InputPorts { get; private set; }
        /// <summary>
        /// Maximum number of output ports allowed in this block. Get property is used to get this value.
        /// </summary>
        public int MaxOutputPorts { get; private set; }
        /// <summary>
        /// Output Pin Id size. Get property is used to get this value.
        /// </summary>
        public int OutputPinIdSize { get; private set; }

        /// <summary>
        /// List of (outputport, description) pair. Get property is used to get this value.
        /// </summary>
        public List<KeyValuePair<ushort, string>> OutputPorts { get; private set; }

        /// <summary>
        /// Adsp oject type information.Get and set is to read/modify.
        /// </summary>
        public DIRECTION Direction { get; set; }

        /// <summary>
        /// PID to set field of IID. Get and set is to read/modify.
        /// </summary>
        public uint PID_FWK { get; set; }

        /// <summary>
        /// Used as IID to set field of IID
        /// </summary>
        public ushort Metadata { get; set; }
        /// <summary>
        /// Constructor for the WdspBlockInfo.
        /// </summary>
        /// <param name="mid">Id of the module</param>
        /// <param name="mName">Name to give for this module</param>
        /// <param name="description">description of the module</param>
        /// <param name="direction">Adsp object type info. RX or TX or COMMON indicator</param>
        /// <param name="mType">Module type based on in/out port information(spp, objmodule, rxonly, txonly, rxtx)</param>
        /// <param name="fwk_pid">PID to be used to set for IID</param>
        /// <param name="metaData">metadata to be used to set for IID</param>
        /// <param name="pidList">List of pids associated with this block</param>
        /// <param name="maxInputPorts">maximum input ports allowed</param>
        /// <param name="inputPinIsSize">Input pin id size</param>
        /// <param name="inputPorts">List of input port supported (input_port_id, description) pair</param>
        /// <param name="maxOutputPorts">maximum number of output ports</param>
        /// <param name="outputPinIdSize">Output pin id size</param>
        /// <param name="outputPorts">List of output ports supported (output_port_id, description) pair</param>
        public WDSPBlockInfo(uint mid,
                            string mName,
                            string description,
                            DIRECTION direction,
                            MODULE_TYPE_PIN_INFO mType,
                            uint fwk_pid,
                            ushort metaData,
                            List<uint> pidList,
                            int maxInputPorts,
                            int inputPinIsSize,
                            List<KeyValuePair<UInt16, string>> inputPorts,
                            int maxOutputPorts,
                            int outputPinIdSize,
                            List<KeyValuePair<UInt16, string>> outputPorts)
        {
            // The lists are stored by reference, so later changes the caller makes to them are
            // visible through this block.
            this.Id = mid;
            this.Name = mName;
            this.Description = description;
            this.Direction = direction;
            this.Type = mType;
            this.PidList = pidList;
            this.MaxInputPorts = maxInputPorts;
            this.InputPinIdSize = inputPinIsSize;
            this.InputPorts = inputPorts;
            this.MaxOutputPorts = maxOutputPorts;
            this.OutputPinIdSize = outputPinIdSize;
            this.OutputPorts = outputPorts;
            this.PID_FWK = fwk_pid;
            this.Metadata = metaData;
        }

       
    }

}
