using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Text;
using System.Xml.Linq;
using System.Collections.Generic;
using System;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// This is the old voice COPP handle information which is only used by MSM and Dragon.
    /// </summary>
    public class VoiceRTCCOPPHandleInfo
    {
        /// <summary>
        /// Handle associated with a COPP
        /// </summary>
        /// <value>
        /// The COPP handle.
        /// </value>
        public UInt32 COPPHandle { get; internal set; }

        /// <summary>
        /// COPP ID
        /// </summary>
        /// <value>
        /// The copp id.
        /// </value>
        public UInt32 COPPID { get; internal set; }

        /// <summary>
        /// All device pairs active on this device.
        /// </summary>
        /// <value>
        /// The active device pair information list.
        /// </value>
        public List<VoiceRTCDevicePairInfo> ActiveDevicePairInfoList { get; internal set; }

        #region QACT Externals
        /// <summary>
        /// Gets the in QACT utility format.
        /// </summary>
        /// <returns></returns>
        public virtual string GetQACTUtilityFormat()
        {
            // With device pairs, each pair writes its own block and no separate COPPID line is
            // written. Only a null list writes the bare COPPID line.
            StringBuilder qactStr = new StringBuilder();

            if (ActiveDevicePairInfoList != null)
            {
                // An empty, non-null list writes nothing at all, not even the COPPID.
                foreach (VoiceRTCDevicePairInfo devPairInfo in ActiveDevicePairInfoList)
                {
                    qactStr.AppendLine(devPairInfo.GetQACTUtilityFormat(this));
                }
            }
            else
            { qactStr.AppendLine(QACTUtilityConverter.WriteNameValueToString("COPPID", COPPID)); }

            return qactStr.ToString();
        }

        /// <summary>
        /// Builds a COPP_HANDLE node with one child for each active device pair. A null list leaves
        /// just the bare node.
        /// </summary>
        public virtual void GetXMLFormat(out XElement voiceCOPPNode)
        {
            voiceCOPPNode = new XElement("COPP_HANDLE", new XAttribute("name", "COPP_" + ConverterUtils.ConvertIDUInt32ToStr(COPPID)),
                                        new XAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(COPPID)));
            if (ActiveDevicePairInfoList != null)
            {
                foreach (VoiceRTCDevicePairInfo devicepair in ActiveDevicePairInfoList)
                {
                    XElement devpairnode;
                    // The pair is passed this COPP so that its node can refer to the owning COPP.
                    devicepair.GetXMLFormat(out devpairnode, this);
                    voiceCOPPNode.Add(devpairnode);
                }
            }
        }
        #endregion
    }
}
