using obviro.mm.avt.UtilityLib.ConverterUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// This is the old voice POPP information which is only used by MSM and Dragon.
    /// </summary>
    public class VoiceRTCPOPPInfo
    {
        /// <summary>
        /// Handle associated with a POPP
        /// </summary>
        /// <value>
        /// The POPP handle.
        /// </value>
        public UInt32 POPPHandle { get; internal set; }
        /// <summary>
        /// POPP ID (mock)
        /// </summary>
        /// <value>
        /// The POPPID.
        /// </value>
        public UInt32 POPPID { get; internal set; }
        /// <summary>
        /// COPPs connected to this POPP
        /// </summary>
        /// <value>
        /// The voice copp information list.
        /// </value>
        public List<VoiceRTCCOPPHandleInfo> VoiceCOPPInfoList { get; internal set; }

        #region QACT External
        /// <summary>
        /// Writes the POPP header, the connected COPP ID array, and then one block for each COPP,
        /// in that order.
        /// </summary>
        public virtual string GetQACTUtilityFormat()
        {
            StringBuilder qactStr = new StringBuilder();
            var poppDictionary = new Dictionary<string, object>();
            // 0x00000005 is the voice POPP service ID, unlike the audio POPP and COPP values.
            poppDictionary.Add("ServiceID", "0x00000005");
            poppDictionary.Add("POPPID", POPPID);
            qactStr.Append(QACTUtilityConverter.WriteNameValueToString(poppDictionary));

            //Append COPP IDs
            List<uint> coppIdList = new List<uint>();
            if (VoiceCOPPInfoList != null)
            {
                foreach (VoiceRTCCOPPHandleInfo copp in VoiceCOPPInfoList)
                {
                    coppIdList.Add(copp.COPPID);
                }
            }
            // A null COPP list still writes an empty ConnectedCOPPIDs entry.
            qactStr.AppendLine(QACTUtilityConverter.WriteNameArrayToString("ConnectedCOPPIDs", coppIdList));

            if (VoiceCOPPInfoList != null)
            {
                foreach (VoiceRTCCOPPHandleInfo copp in VoiceCOPPInfoList)
                {
                    qactStr.AppendLine(copp.GetQACTUtilityFormat());
                }
            }
            return qactStr.ToString();
        }

        /// <summary>
        /// Builds a POPP_HANDLE node with one COPP_HANDLE child for each connected COPP.
        /// </summary>
        public virtual void GetXMLFormat(out XElement voicePOPPNode)
        {
            voicePOPPNode = new XElement("POPP_HANDLE", new XAttribute("name", "POPP_" + ConverterUtils.ConvertIDUInt32ToStr(POPPID)),
                                        new XAttribute("DSP_ID", ConverterUtils.ConvertIDUInt32ToStr(POPPID)),
                                        new XAttribute("service_ID", "0x00000005"));
            if (VoiceCOPPInfoList != null)
            {
                foreach (VoiceRTCCOPPHandleInfo copp in VoiceCOPPInfoList)
                {
                    XElement coppNode;
                    copp.GetXMLFormat(out coppNode);
                    voicePOPPNode.Add(coppNode);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Obsolete: Use IVoiceRtcPoppHandleInfo The POPP Version is absorbed refactored down to a simpler class
    /// called AudioVoiceHandleInfo. Class is kept because of lookups in the code
    /// that can return a POPP.
    /// </summary>
    /// <seealso cref="obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin.IVoiceRtcPoppInfo" />
    public class VoiceRTCPOPPInfoV2 : IVoiceRtcPoppInfo
    {
        /// <summary>
        /// Handle associated with a POPP
        /// </summary>
        /// <value>
        /// The POPP handle.
        /// </value>
        public UInt32 POPPHandle { get; internal set; }
        /// <summary> 
        /// POPP ID (mock)
        /// </summary>
        /// <value>
        /// The POPPID.
        /// </value>
        public UInt32 POPPID { get; internal set; }
        /// <summary>
        /// COPPs connected to this POPP
        /// </summary>
        /// <value>
        /// The voice copp information list.
        /// </value>
        public List<VoiceRTCCOPPHandleInfoV2> VoiceCOPPInfoList { get; internal set; }

        /// <summary>
        /// Returns the handle, not the ID. The two are separate fields.
        /// </summary>
        public uint GetPoppHandle()
        {
            return POPPHandle;
        }

        public uint GetPoppId()
        {
            return POPPID;
        }

        #region Voice External
        /// <summary>
        /// Same layout as VoiceRTCPOPPInfo.GetQACTUtilityFormat, but over V2 COPPs.
        /// </summary>
        public virtual string GetQACTUtilityFormat()
        {
            StringBuilder qactStr = new StringBuilder();
            var poppDictionary = new Dictionary<string, object>();
            poppDictionary.Add("ServiceID", "0x00000005");
            poppDictionary.Add("POPPID", POPPID);
            qactStr.Append(QACTUtilityConverter.WriteNameValueToString(poppDictionary));

            //Append COPP IDs
            List<uint> coppIdList = new List<uint>();
            if (VoiceCOPPInfoList != null)
            {
                foreach (VoiceRTCCOPPHandleInfoV2 copp in VoiceCOPPInfoList)
                {
                    coppIdList.Add(copp.COPPID);
                }
            }
            qactStr.AppendLine(QACTUtilityConverter.WriteNameArrayToString("ConnectedCOPPIDs", coppIdList));

            if (VoiceCOPPInfoList != null)
            {
                // Each V2 COPP is read through the base COPP type, so the output goes through its
                // GetQACTUtilityFormat.
                foreach (VoiceRTCCOPPHandleInfo copp in VoiceCOPPInfoList)
                {
                    qactStr.AppendLine(copp.GetQACTUtilityFormat());
                }
            }
            return qactStr.ToString();
        }

        public virtual void GetXMLFormat(out XElement voicePOPPNode)
        {
            voicePOPPNode = new XElement("POPP_HANDLE", new XAttribute("name", "POPP_" + ConverterUtils.ConvertIDUInt32ToStr(POPPID)),
                                        new XAttribute("DSP_ID", ConverterUtils.ConvertIDUInt32ToStr(POPPID)),
                                        new XAttribute("service_ID", "0x00000005"));
            if (VoiceCOPPInfoList != null)
            {
                foreach (VoiceRTCCOPPHandleInfoV2 copp in VoiceCOPPInfoList)
                {
                    XElement coppNode;
                    copp.GetXMLFormat(out coppNode);
                    voicePOPPNode.Add(coppNode);
                }
            }
        }
        #endregion
    }
}
