/*
 * Holds the description of one processing block as passed to its constructor. This covers its ID,
 * name, description, direction, pin type, framework PID, metadata and PID list, plus the port
 * limit, pin ID size and port list for each of input and output. Id and the three lists have
 * private setters, so they are fixed after construction. The list objects are stored by reference,
 * though, so the caller can still change their contents.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using obviro.mm.avt.FeaturePluginHost;


namespace obviro.mm.avt.CodecPlugin
{
    public class WDSPBlockInfo
    {
        public uint Id
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public MODULE_TYPE_PIN_INFO Type
        {
            get;
            set;
        }

        /// <summary>
        /// Stored separately from InputPorts; nothing here ties the number of InputPorts to this
        /// value.
        /// </summary>
        public int MaxInputPorts
        {
            get;
            set;
        }

        /// <summary>
        /// Each port pairs a ushort ID with a name, and order and duplicates are kept as passed.
        /// </summary>
        public List<KeyValuePair<ushort, string>> InputPorts
        {
            get;
            private set;
        }

        public int MaxOutputPorts
        {
            get;
            set;
        }

        public List<KeyValuePair<ushort, string>> OutputPorts
        {
            get;
            private set;
        }

        public MODULE_TYPE Direction
        {
            get;
            set;
        }

        public uint PID_FWK
        {
            get;
            set;
        }

        public ushort Metadata
        {
            get;
            set;
        }

        public int InputPinIdSize
        {
            get;
            set;
        }

        public int OutputPinIdSize
        {
            get;
            set;
        }

        /// <summary>
        /// Set only by the constructor, and a null list is accepted.
        /// </summary>
        public List<uint> PidList
        {
            get;
            private set;
        }

        /// <summary>
        /// Each argument maps onto one property, but the argument order differs from the property
        /// order. For example, direction precedes mType, and fwk_pid and metaData precede pidList,
        /// so positional calls must follow this signature.
        /// </summary>
        public WDSPBlockInfo(uint mid, string mName, string description, MODULE_TYPE direction, MODULE_TYPE_PIN_INFO mType,
                          uint fwk_pid, ushort metaData, List<uint> pidList,
                          int maxInputPorts, int inputPinIsSize, List<KeyValuePair<ushort, string>> inputPorts,
                          int maxOutputPorts, int outputPinIdSize, List<KeyValuePair<ushort, string>> outputPorts)
        {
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
