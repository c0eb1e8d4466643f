using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Collections.Generic;
using System.Xml.Linq;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// An AFE port tied to a COPP. The COPP is passed in for each call and not stored, so the
    /// COPPID is read at the time of output.
    /// </summary>
    public class AudioRTCAFEPortInfo
    {
        /// <summary>
        /// Gets the port identifier.
        /// </summary>
        /// <value>
        /// The port identifier.
        /// </value>
        public uint PORT_ID { get; internal set; }

        /// <summary>
        /// Gets the QACT utility format.
        /// </summary>
        /// <returns></returns>
        public virtual string GetQACTUtilityFormat(AudioRTCCOPPTopologyHandlesInfoV2 audioRTCCOPPTopologyHandlesInfoV2)
        {
            // Throws if the COPP argument is null, since its COPPID is read unconditionally.
            var afePortDictionary = new Dictionary<string, object>();
            afePortDictionary.Add("AFEPortID", PORT_ID);
            afePortDictionary.Add("COPPID", audioRTCCOPPTopologyHandlesInfoV2.COPPID);
            return QACTUtilityConverter.WriteNameValueToString(afePortDictionary);
        }

        /// <summary>
        /// DSP_ID here is the owning COPP's ID, not the port's own.
        /// </summary>
        public virtual void GetXMLString(out System.Xml.Linq.XElement AFEPortNode, AudioRTCCOPPTopologyHandlesInfoV2 audioRTCCOPPTopologyHandlesInfoV2)
        {
            AFEPortNode = new XElement("AFE_PORTID", new XAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(PORT_ID)),
                                        new XAttribute("DSP_ID", ConverterUtils.ConvertIDUInt32ToStr(audioRTCCOPPTopologyHandlesInfoV2.COPPID)));
        }
    }

    /// <summary>
    /// Contains AFEPortID, TopologyID and COPP ID
    /// </summary>
    /// <seealso cref="obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin.AudioRTCAFEPortInfo" />
    public class AudioRTCAFEPortInfoV2 : AudioRTCAFEPortInfo
    {
        /// <summary>
        /// Gets the Module TopologyID that received this data.
        /// </summary>
        /// <value>
        /// The topology identifier.
        /// </value>
        public uint TopologyID { get; internal set; }

        #region "QACT Format String"

        /// <summary>
        /// Gets the QACT utility format string.
        /// </summary>
        /// <returns></returns>
        public override string GetQACTUtilityFormat(AudioRTCCOPPTopologyHandlesInfoV2 audioRTCCOPPTopologyHandlesInfoV2)
        {
            // Base keys plus TopologyID. The key order sets the line order in the output.
            var afePortDictionary = new Dictionary<string, object>();
            afePortDictionary.Add("AFEPortID", PORT_ID);
            afePortDictionary.Add("COPPID", audioRTCCOPPTopologyHandlesInfoV2.COPPID);
            afePortDictionary.Add("TopologyID", TopologyID);
            return QACTUtilityConverter.WriteNameValueToString(afePortDictionary);
        }
        
        /// <summary>
        /// Gets the xml string.
        /// </summary>
        /// <returns></returns>
        public override void GetXMLString(out System.Xml.Linq.XElement AFEPortNode,  AudioRTCCOPPTopologyHandlesInfoV2 audioRTCCOPPTopologyHandlesInfoV2)
        {
            // Attribute order is ID, top_id, DSP_ID. The key is "top_id", not the "TopID" used on
            // POPP and COPP nodes.
            AFEPortNode = new XElement("AFE_PORTID", new XAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(PORT_ID)),
                    new XAttribute("top_id", ConverterUtils.ConvertIDUInt32ToStr(TopologyID)),
                    new XAttribute("DSP_ID", ConverterUtils.ConvertIDUInt32ToStr(audioRTCCOPPTopologyHandlesInfoV2.COPPID)));
        }

        #endregion
    }
}
