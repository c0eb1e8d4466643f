/*
 * Turns one COPP handle's voice RTC data into two forms: name-value text lines and an XElement
 * tree. VoiceRTCCOPPHandleInfoV2 drives both forms in a fixed order: device pairs, then the AFE
 * port, then the codec handle. It passes itself to each child so the child can add the parent
 * COPPID to its own entry. Each child joins a TX and an RX value into one "0x........&0x........"
 * string, TX first. Which AFE port output is produced depends on whether AFEPortInfo holds the
 * base class or the V2 subclass, which adds a topology pair.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    public class VoiceRTCCOPPHandleInfoV2 : VoiceRTCCOPPHandleInfo
    {
        #region Properties

        /// <summary>
        /// What: AFE port info
        /// Why: To be used for user audio and device debugger
        /// </summary>
        public VoiceRTCAFEPortInfo AFEPortInfo { get; internal set; }
        /// <summary>
        /// What: Codec handle info
        /// Why: To be used by user audio and device debugger
        /// </summary>
        public VoiceRTCCodecHandleInfo CodecHanldeInfo { get; internal set; }
        #endregion
        #region Methods

        /// <summary>
        /// Each child returns its own text, and AppendLine adds a line break after it, so children
        /// appear in the same order as in the XML. A null child is skipped without leaving a
        /// placeholder line.
        /// </summary>
        public override string GetQACTUtilityFormat()
        {
            StringBuilder resultBuilder = new StringBuilder();

            if (this.ActiveDevicePairInfoList != null)
            {

                foreach (VoiceRTCDevicePairInfo devicePair in this.ActiveDevicePairInfoList)
                {
                    resultBuilder.AppendLine(devicePair.GetQACTUtilityFormat(this));
                }
            
            }
            else
            {
                // Reached only when the list is null, so the COPPID is still reported without any
                // pairs. A non-null but empty list takes the other branch and writes nothing here.
                resultBuilder.AppendLine(QACTUtilityConverter.WriteNameValueToString("COPPID", this.COPPID));
            }

            if (this.AFEPortInfo != null)
            {
                resultBuilder.AppendLine(this.AFEPortInfo.GetQACTUtilityFormat(this));
            }

            if (this.CodecHanldeInfo != null)
            {
                resultBuilder.AppendLine(this.CodecHanldeInfo.GetQACTUtilityFormat(this));
            }

            return resultBuilder.ToString();
        }

        /// <summary>
        /// Always returns a COPP_HANDLE node, even with no children. It needs no fallback for a
        /// null device pair list, because the COPPID is already carried on the node's name and ID
        /// attributes.
        /// </summary>
        public override void GetXMLFormat(out System.Xml.Linq.XElement voiceCOPPNode)
        {
            voiceCOPPNode = new XElement("COPP_HANDLE",
                new XAttribute("name", "COPP_" + ConverterUtils.ConvertIDUInt32ToStr(this.COPPID)),
                new XAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(this.COPPID)));

            // Children are added in the same order as the text format: device pairs, AFE port,
            // then codec. Anyone reading the output by position depends on this order.
            if (this.ActiveDevicePairInfoList != null)
            {
                foreach (VoiceRTCDevicePairInfo devicePair in this.ActiveDevicePairInfoList)
                {
                    XElement devicePairNode;
                    devicePair.GetXMLFormat(out devicePairNode, this);
                    voiceCOPPNode.Add(devicePairNode);
                }
            }

            if (this.AFEPortInfo != null)
            {
                XElement AFEPortNode;
                this.AFEPortInfo.GetXMLFormat(out AFEPortNode, this);
                voiceCOPPNode.Add(AFEPortNode);
            }

            if (this.CodecHanldeInfo != null)
            {
                XElement codecNode;
                this.CodecHanldeInfo.GetXMLFormat(out codecNode, this);
                voiceCOPPNode.Add(codecNode);
            }
        }

        #endregion
    }

    public class VoiceRTCDevicePairInfo
    {
        #region Properties

        /// <summary>
        /// What: Device pair info
        /// Why: to be used in AACD
        /// </summary>
        public bool HasDeviceIDs { get; internal set; }

        public UInt32 RX_ID { get; internal set; }

        public UInt32 TX_ID { get; internal set; }

        #endregion

        #region Methods

        public string GetQACTUtilityFormat(VoiceRTCCOPPHandleInfo voiceRTCCOPPHandleInfo)
        {
            // X8 pads each value to eight uppercase hex digits. For example, TX_ID 0x10 and RX_ID
            // 0x2A give "0x00000010&0x0000002A".
            string id = string.Format("0x{0:X8}&0x{1:X8}", this.TX_ID, this.RX_ID);
            StringBuilder resultBuilder = new StringBuilder();

            Dictionary<string, object> namedValues = new Dictionary<string, object>();
            namedValues.Add("COPPID", voiceRTCCOPPHandleInfo.COPPID);
            // This fixed service value is also written as the service_ID attribute in
            // GetXMLFormat. Changing one without the other makes the two formats disagree.
            namedValues.Add("ServiceID", "0x00000006");

            // The same TX/RX string is labelled either as device IDs or as topology IDs, and
            // HasDeviceIDs picks the label. The XML form records this choice as Is_Topology
            // instead.
            if (this.HasDeviceIDs)
            {
                namedValues.Add("DeviceID_TXRX", id);
            }
            else
            {
                namedValues.Add("TopologyID_TXRX", id);
            }

            resultBuilder.AppendLine(QACTUtilityConverter.WriteNameValueToString(namedValues));

            return resultBuilder.ToString();
        }

        public void GetXMLFormat(out System.Xml.Linq.XElement devicePairNode, VoiceRTCCOPPHandleInfo voiceRTCCOPPHandleInfo)
        {
            // The inverse of HasDeviceIDs: "true" means the ID attribute holds topology IDs rather
            // than device IDs.
            string isTopology = this.HasDeviceIDs ? "false" : "true";
            string id = string.Format("0x{0:X8}&0x{1:X8}", this.TX_ID, this.RX_ID);

            // DSP_ID carries the parent COPPID, so the XML links each device pair back to its COPP
            // handle.
            devicePairNode = new XElement("ACTIVE_DEVICE",
                new XAttribute("ID", id),
                new XAttribute("DSP_ID", ConverterUtils.ConvertIDUInt32ToStr(voiceRTCCOPPHandleInfo.COPPID)),
                new XAttribute("service_ID", "0x00000006"),
                new XAttribute("Is_Topology", isTopology));
        }

        #endregion
    }

    public class VoiceRTCAFEPortInfo
    {
        #region Properties

        /// <summary>
        /// What: AFE Port ID
        /// Why: to be used in user audio and device debugger to load cal
        /// </summary>
        public int TX_PORT_ID { get; internal set; }
        public int RX_PORT_ID { get; internal set; }

        #endregion
        #region Methods

        /// <summary>
        /// Virtual so that VoiceRTCAFEPortInfoV2 can add topology IDs. The parent is used only to
        /// read its COPPID.
        /// </summary>
        public virtual string GetQACTUtilityFormat(VoiceRTCCOPPHandleInfoV2 voiceRTCCOPPHandleInfo)
        {
            // The port IDs are int, so a negative value prints as its 32-bit two's-complement
            // form: -1 becomes 0xFFFFFFFF.
            string id = string.Format("0x{0:X8}&0x{1:X8}", this.TX_PORT_ID, this.RX_PORT_ID);

            return QACTUtilityConverter.WriteNameValueToString(new Dictionary<string, object>()
            {
                {"COPPID", voiceRTCCOPPHandleInfo.COPPID},
                {"AFEPortID_TXRX", id}
            });
        }

        public virtual void GetXMLFormat(out XElement AFEPortNode, VoiceRTCCOPPHandleInfoV2 voiceRTCCOPPHandleInfo)
        {
            string id = string.Format("0x{0:X8}&0x{1:X8}", this.TX_PORT_ID, this.RX_PORT_ID);

            AFEPortNode = new XElement("AFE_PORTID",
                new XAttribute("ID", id),
                new XAttribute("DSP_ID", ConverterUtils.ConvertIDUInt32ToStr(voiceRTCCOPPHandleInfo.COPPID)));
        }

        #endregion
    }

    public class VoiceRTCAFEPortInfoV2 : VoiceRTCAFEPortInfo
    {
        #region Properties

        /// <summary>
        /// What: AFE Port Topology ID pair
        /// Why: To be used along with the AFE port ID in get /set param 
        /// </summary>
        public int TX_TopologyID { get; internal set; }
        public int RX_TopologyID { get; internal set; }
        #endregion
        #region Methods

        /// <summary>
        /// Writes the base keys plus TopologyID_TXRX in one dictionary. Each key appears only once,
        /// so the initializer does not throw on a duplicate key.
        /// </summary>
        public override string GetQACTUtilityFormat(VoiceRTCCOPPHandleInfoV2 voiceRTCCOPPHandleInfo)
        {

            string id = string.Format("0x{0:X8}&0x{1:X8}", this.TX_PORT_ID, this.RX_PORT_ID);
            // The topology pair uses the same TX-then-RX order and X8 padding as the port pair.
            // For example, TX 1 and RX 2 give "0x00000001&0x00000002".
            string topoId = string.Format("0x{0:X8}&0x{1:X8}", this.TX_TopologyID, this.RX_TopologyID);


            return QACTUtilityConverter.WriteNameValueToString(new Dictionary<string, object>()
            {
                {"COPPID", voiceRTCCOPPHandleInfo.COPPID},
                {"AFEPortID_TXRX", id},
                {"TopologyID_TXRX", topoId},
            });


        }

        /// <summary>
        /// Produces the same AFE_PORTID element as the base class, with an extra top_id attribute.
        /// Readers that know only the base form still find ID and DSP_ID.
        /// </summary>
        public override void GetXMLFormat(out XElement AFEPortNode, VoiceRTCCOPPHandleInfoV2 voiceRTCCOPPHandleInfo)
        {
            string id = string.Format("0x{0:X8}&0x{1:X8}", this.TX_PORT_ID, this.RX_PORT_ID);
            string topId = string.Format("0x{0:X8}&0x{1:X8}", this.TX_TopologyID, this.RX_TopologyID);

            AFEPortNode = new XElement("AFE_PORTID",
                new XAttribute("ID", id),
                new XAttribute("top_id", topId),
                new XAttribute("DSP_ID", ConverterUtils.ConvertIDUInt32ToStr(voiceRTCCOPPHandleInfo.COPPID)));
        }

        #endregion
    }

    public class VoiceRTCCodecHandleInfo
    {
        #region Properties

        /// <summary>
        /// What: Codec handle pair
        /// Why: To be used in user audio and device debugger
        /// </summary>
        public int TX_Codec_Handle { get; internal set; }

        public int RX_Codec_Handle { get; internal set; }

        #endregion
        #region Methods

        /// <summary>
        /// Not virtual, unlike the AFE port methods, so a subclass cannot replace this output
        /// through a base-typed reference.
        /// </summary>
        public string GetQACTUtilityFormat(VoiceRTCCOPPHandleInfoV2 voiceRTCCOPPHandleInfo)
        {
            // Codec handles are ints formatted like the AFE ports, so a negative handle also
            // appears as eight hex digits.
            string id = string.Format("0x{0:X8}&0x{1:X8}", this.TX_Codec_Handle, this.RX_Codec_Handle);

            return QACTUtilityConverter.WriteNameValueToString(new Dictionary<string, object>()
            {
                {"COPPID", voiceRTCCOPPHandleInfo.COPPID},
                {"CodecHandleID_TXRX", id}
            });
        }

        public void GetXMLFormat(out System.Xml.Linq.XElement codecNode, VoiceRTCCOPPHandleInfoV2 voiceRTCCOPPHandleInfo)
        {
            string id = string.Format("0x{0:X8}&0x{1:X8}", this.TX_Codec_Handle, this.RX_Codec_Handle);

            // The codec pair is written as an ADIE_HANDLE element, while its text form uses the
            // CodecHandleID_TXRX key.
            codecNode = new XElement("ADIE_HANDLE",
                new XAttribute("ID", id),
                new XAttribute("DSP_ID", ConverterUtils.ConvertIDUInt32ToStr(voiceRTCCOPPHandleInfo.COPPID)));
        }

        #endregion
    }
}
