using System;
using System.Collections.Generic;
using System.Xml;

using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.CP_Framework.Utilities;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CodecPlugin.CodecPlugins.QCS405.RealtimeTuning;

namespace obviro.mm.avt.CodecPlugin.CodecPlugins.QCS405
{
    /// <summary>
    /// QCS405 internal codec plugin
    /// </summary>
    internal class QCS405CodecPlugin : BaseCodecPlugin
    {
        private const string QCS405_ADIE_DEF =
            "obviro.mm.avt.CodecPlugin.CodecPlugins.QCS405.Resources.ADIE_Register_Definitions.xml";

        public QCS405CodecPlugin()
        {
            // The version string and the codec name are kept identical.
            m_CodecVerInfo = new VersionInfo("QCS405.1.0", 1, 0, 0);
            m_CodecName = "QCS405.1.0";
            m_IsQCInternalMode = false;
        }

        /// <summary>
        /// Initialize the Plugin
        /// </summary>
        /// <param name="iCPHost">The host to interact with and provide the functionality
        /// for the plugin</param>
        public override void InitializePlugin(ICodecPluginHost iCPHost)
        {
            base.InitializePlugin(iCPHost);
            // Created after base initialization because it uses the host's tuning handle, which is
            // reached through m_iCPH.
            m_realtimeTuningController = new RealtimeTuningController(m_iCPH.cphRegisterTuningHandle);
        }

        /// <summary>
        /// Codec Name
        /// </summary>
        public override string CodecName
        {
            get { return m_CodecName; }
        }

        /// <summary>
        /// Get the Register Tuning Handle for the Plugin
        /// </summary>
        public override IRealtimeTuning RegisterTuningHandle
        {
            // The plugin itself serves as the tuning handle rather than the controller created in
            // InitializePlugin.
            get { return this; }
        }

        /// <summary>
        /// IsADIECodecSupported supporting version 1.0
        /// for checking the codec supported by the plugin.
        /// </summary>
        protected override bool IsADIECodecSupported_1_0(ICPH_RealtimeTuning h_registerRTCTuning)
        {
            // Codec and version of the target
            string codecId, version;
            h_registerRTCTuning.GetCodecInfo(out codecId, out version);
        
            XmlDocument doc = null;
            XmlReadResource.ReadResource(QCS405_ADIE_DEF, ref doc);

            // The codec ID and version are concatenated into the XPath unescaped, so a value
            // containing an apostrophe breaks the query rather than just failing to match.
            XmlNode xnode = doc.SelectSingleNode("DEFINITIONS/CODEC_DEF[@ID='" + codecId + "' and @Version='" + version + "']");
            if (xnode != null)
            {
                return true;
            }

            // Not supported codec ( codec tags used in Pages.xml )
            return false;
        }

        /// <summary>
        /// IsADIECodecSupported supporting version 1.2
        /// for checking the codec supported by the plugin.
        /// </summary>
        protected override bool IsADIECodecSupported_1_2(ICPH_RealtimeTuning h_registerRTCTuning)
        {
            // Codec and version of the target
            List<ADIECodecInfo> codecs;
            h_registerRTCTuning.GetCodecInfo_V2(out codecs);
            if (null != codecs)
            {
                XmlDocument doc = null;
                XmlReadResource.ReadResource(QCS405_ADIE_DEF, ref doc);

                // An empty codec list leaves this true, so a target reporting no codecs counts as
                // supported, while a null list does not.
                bool bRet = true;
                int max = codecs.Count;
                for (int i = 0; i < max; i++)
                {
                    // Every codec reported by the target must match a non-internal definition on
                    // ID, major and minor revision; the first miss makes the whole target
                    // unsupported.
                    XmlNode xnode = doc.SelectSingleNode("DEFINITIONS/CODEC_DEF[@ID_V_1_2='" + codecs[i].CodecId.ToString() + "' and @MajorRevision='" + codecs[i].CodecMajorRevision.ToString() + "' and @MinorRevision='" + codecs[i].CodecMinorRevision.ToString() + "' and @internal='false']");
                    if (xnode == null)
                    {
                        bRet = false;
                        break;
                    }
                }
                return bRet;
            }

            // Not supported codec ( codec tags used in Pages.xml )
            return false;
        }

        /// <summary>
        /// Return the list of Supported Codecs. Supporting version 1.0
        /// </summary>
        public override List<String> GetSupportedADIECodecs()
        {
            // Replaced sortedSet with a List
            XmlDocument doc = null;
            XmlReadResource.ReadResource(QCS405_ADIE_DEF, ref doc);

            // Only legacy-style entries without ID and Version attributes are listed, and a
            // missing internal attribute counts as external; each such entry must carry
            // external_name or the lookup throws.
            XmlNodeList xnodeList = doc.SelectNodes("DEFINITIONS/CODEC_DEF[ not(@ID) and not(@Version) and (@internal='false' or not(@internal)) ]");
            List<String> sortedCodecTagsList = new List<String>();

            // Names are returned in document order, so the XML order is the display order.
            foreach (XmlNode xnode in xnodeList)
            {
                sortedCodecTagsList.Add(xnode.Attributes["external_name"].Value);
            }

            return sortedCodecTagsList;
        }

        public override List<ADIECodecInfo> GetSupportedADIECodecs_V2()
        {
            // Replaced sortedSet with a List
            XmlDocument doc = null;
            XmlReadResource.ReadResource(QCS405_ADIE_DEF, ref doc);

            // Entries missing any of the three V1.2 attributes are skipped, so no conversion below
            // reads an absent attribute.
            XmlNodeList xnodeList = doc.SelectNodes("DEFINITIONS/CODEC_DEF[(@ID_V_1_2) and (@MajorRevision) and (@MinorRevision) and (@internal='false' or not(@internal))]");

            List<ADIECodecInfo> codecs = new List<ADIECodecInfo>();
            foreach (XmlNode xnode in xnodeList)
            {
                // A value that ConvertStringToUI32 cannot parse fails the whole listing rather
                // than skipping one entry.
                uint codecId = ConverterUtils.ConvertStringToUI32(xnode.Attributes["ID_V_1_2"].Value);
                uint codecMajor = ConverterUtils.ConvertStringToUI32(xnode.Attributes["MajorRevision"].Value);
                uint codecMinor = ConverterUtils.ConvertStringToUI32(xnode.Attributes["MinorRevision"].Value);

                codecs.Add(new ADIECodecInfo(0, codecId, codecMajor, codecMinor));
            }
            return codecs;
        }
    }
}
