using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Collections.Generic;
using System.Xml.Linq;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// Obsolete: This is the old implementation of IAudioRtcPoppInfo which is only used by MSM and Dragon.
    /// The interface is implemented after-the-fact to support serialization and minimize the refactoring
    /// required with the new interface and supporting MSM and Dragon devices on the new UI code.
    /// </summary>
    /// <seealso cref="obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin.IAudioRtcPoppInfo" />
    public class AudioRTCPOPPHandlesInfo : IAudioRtcPoppInfo
    {
        /// <summary>
        /// Gets the popp identifier.
        /// </summary>
        /// <value>
        /// The popp identifier.
        /// </value>
        public uint POPP_ID { get; internal set; }

        /// <summary>
        /// Gets the application type identifier.
        /// Will return null because this class has no App Type Id information
        /// </summary>
        /// <returns>Nothing</returns>
        public virtual uint? GetAppTypeId()
        {
            // This class has no app type, so it always returns null; V3 overrides this.
            return null;
        }

        /// <summary>
        /// Gets the popp identifier
        /// </summary>
        /// <returns></returns>
        public uint GetPoppId()
        {
            return POPP_ID;
        }

        /// <summary>
        /// Virtual function to determine if this POPP was connected by a Device or Module based path.
        /// Will return null because this class is used in the MSM and Dragon forked portions of the code
        /// or Device and Module based path.
        /// </summary>
        /// <returns>Nothing</returns>
        public virtual uint? GetTopologyId()
        {
            // Always null here. V2 and later override this to return POPP_Topology_ID.
            return null;
        }

        #region "QACTUtilityFormat"

        /// <summary>
        /// Gets the QACT utility format.
        /// </summary>
        /// <returns>QACT formatted string</returns>
        public virtual string GetQACTUtilityFormat()
        {
            // 0x00000007 is the POPP service ID, where the COPP side uses 0x00000008.
            var poppDictionary = new Dictionary<string, object>();
            poppDictionary.Add("POPPID", POPP_ID);
            poppDictionary.Add("ServiceID", "0x00000007");
            return QACTUtilityConverter.WriteNameValueToString(poppDictionary);
        }
        #endregion


        /// <summary>
        /// Builds a POPP_HANDLE node whose name suffix and DSP_ID both come from POPP_ID.
        /// </summary>
        public virtual void GetXMLFormat(out System.Xml.Linq.XElement POPPNode)
        {
            POPPNode = new XElement("POPP_HANDLE", new XAttribute("name", "POPP_" + ConverterUtils.ConvertIDUInt32ToStr(POPP_ID)),
                                new XAttribute("DSP_ID", ConverterUtils.ConvertIDUInt32ToStr(POPP_ID)),
                                new XAttribute("service_ID", "0x00000007"));
        }

    }

    /// <summary>
    /// Obsolete: Use AudioRTCPOPPHandlesInfoV3
    /// </summary>
    /// <seealso cref="obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin.AudioRTCPOPPHandlesInfo" />
    public class AudioRTCPOPPHandlesInfoV2 : AudioRTCPOPPHandlesInfo
    {
        /// <summary>
        /// Obsolete: Topology ID
        /// </summary>
        /// <value>
        /// The popp topology identifier.
        /// </value>
        public uint POPP_Topology_ID { get; internal set; }

        /// <summary>
        /// Need to override getTopolgyID because this is the extended AudioRTCPOPPHandlesInfoV2 that knows
        /// it used a Module based path to connect.
        /// </summary>
        /// <returns></returns>
        public override uint? GetTopologyId()
        {
            // Always returns a value, so a topology of 0 is reported as 0 and not as null.
            return POPP_Topology_ID;
        }


        #region "QACTUtilityFormat"

        /// <summary>
        /// Gets the QACT utility format.
        /// </summary>
        /// <returns>QACT formatted string</returns>
        public override  string GetQACTUtilityFormat()
        {
            // Base keys plus TopologyID. The key order sets the line order in the output.
            var poppDictionary = new Dictionary<string, object>();
            poppDictionary.Add("POPPID", POPP_ID);
            poppDictionary.Add("ServiceID", "0x00000007");
            poppDictionary.Add("TopologyID", POPP_Topology_ID);
            return QACTUtilityConverter.WriteNameValueToString(poppDictionary);
        }
        #endregion

        /// <summary>
        /// Gets the XML format.
        /// </summary>
        /// <param name="POPPNode">The popp node.</param>
        public override void GetXMLFormat(out System.Xml.Linq.XElement POPPNode)
        {
            // Adds the TopID attribute to the base node layout.
            POPPNode = new XElement("POPP_HANDLE", new XAttribute("name", "POPP_" + ConverterUtils.ConvertIDUInt32ToStr(POPP_ID)),
                    new XAttribute("DSP_ID", ConverterUtils.ConvertIDUInt32ToStr(POPP_ID)),
                    new XAttribute("service_ID", "0x00000007"),
                    new XAttribute("TopID", ConverterUtils.ConvertIDUInt32ToStr(POPP_Topology_ID)));
        }
    }

    /// <summary>
    /// Contains Popp Info, TopologyID, and AppType. AppType will be 0 for Device based path
    /// </summary>
    /// <seealso cref="obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin.AudioRTCPOPPHandlesInfoV2" />
    public class AudioRTCPOPPHandlesInfoV3 : AudioRTCPOPPHandlesInfoV2
    {
        /// <summary>
        /// Gets the popp application type identifier.
        /// </summary>
        /// <value>
        /// The popp application type identifier.
        /// </value>
        public uint POPP_APPType_ID { get; internal set; }

        /// <summary>
        /// Gets the application type identifier.
        /// </summary>
        /// <returns>The AppType identifier</returns>
        public override uint? GetAppTypeId()
        {
            // Returns the stored value even when it is 0; the class summary says 0 stands for a
            // device based path.
            return POPP_APPType_ID;
        }

        #region "QACTUtilityFormat"

        /// <summary>
        /// Gets the QACT utility format.
        /// </summary>
        /// <returns>QACT Format string</returns>
        public override string GetQACTUtilityFormat()
        {
            // Every level adds one key at the end, so the earlier keys keep their order.
            var poppDictionary = new Dictionary<string, object>();
            poppDictionary.Add("POPPID", POPP_ID);
            poppDictionary.Add("ServiceID", "0x00000007");
            poppDictionary.Add("TopologyID", POPP_Topology_ID);
            poppDictionary.Add("AppTypeID", POPP_APPType_ID);
            return QACTUtilityConverter.WriteNameValueToString(poppDictionary);
        }
        #endregion

        /// <summary>
        /// Gets the XML format.
        /// </summary>
        /// <param name="POPPNode">The popp node.</param>
        public override void GetXMLFormat(out System.Xml.Linq.XElement POPPNode)
        {
            // Same attributes as V2, plus appTypeID.
            POPPNode = new XElement("POPP_HANDLE", new XAttribute("name", "POPP_" + ConverterUtils.ConvertIDUInt32ToStr(POPP_ID)),
                    new XAttribute("DSP_ID", ConverterUtils.ConvertIDUInt32ToStr(POPP_ID)),
                    new XAttribute("service_ID", "0x00000007"),
                    new XAttribute("TopID", ConverterUtils.ConvertIDUInt32ToStr(POPP_Topology_ID)),
                    new XAttribute("appTypeID", ConverterUtils.ConvertIDUInt32ToStr(POPP_APPType_ID)));
        }
    }
}
