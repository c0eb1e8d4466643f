using System;
using System.Xml;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPlugin.CodecPlugins.QCC1110.WDSPTuning;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CP_Framework.Utilities;

namespace obviro.mm.avt.CodecPlugin.CodecPlugins.QCC1110
{
    /// <summary>
    ///  This is the Codec plugin class for QCC1110 Codec. This class will hold the reference for BaseCodecPlugin class
    ///  and will be used for all further process.
    /// </summary>
    public class QCC1110CodecPlugin : BaseCodecPlugin
    {
        private const string QCC1110_SUPPORTED_CODEC_FEATURES = "obviro.mm.avt.CodecPlugin.CodecPlugins.QCC1110.Resources.Supported_Codec_Features.xml";

        public QCC1110CodecPlugin()
        {
            m_CodecName = "QCC1110.1.0";
            // The version string matches the codec name set above.
            m_CodecVerInfo = new VersionInfo("QCC1110.1.0", 1, 0, 0);
            m_IsQCInternalMode = false;
        }

        /// <summary>
        /// This function will initialize plugin with the host and make the WDSPTuningController class object.
        /// </summary>
        /// <param name="iCPHost">Host object for Host communication</param>
        public override void InitializePlugin(ICodecPluginHost iCPHost)
        {
            base.InitializePlugin(iCPHost);
            // The base initialization runs first, then the controller is built with the same host
            // reference.
            m_wdspTuningController = new WDSPTuningController(iCPHost);
        }

        /// <summary>
        /// Returns codec name
        /// </summary>
        public override string CodecName
        {
            get
            {
                return m_CodecName;
            }
        }

        public override IWDSPTuning WDSPTuningHandle
        {
            get
            {
                // The plugin object itself serves as the tuning handle, so callers reach tuning
                // through this class rather than through the controller directly.
                return this;
            }
        }
        /* String to read Supported Features of Codec
        */
        public override XmlNode GetCodecSupportedFeatures()
        {
            XmlDocument xmldoc_SupFeat = null;
            // The resource read fills the document through the ref argument; it starts as null, so
            // if nothing is loaded the next line throws a NullReferenceException.
            XmlReadResource.ReadResource(QCC1110_SUPPORTED_CODEC_FEATURES, ref xmldoc_SupFeat);
            // Returns null when the root element is not named SUPPORTED_CODEC_FEATURES.
            return xmldoc_SupFeat.SelectSingleNode("SUPPORTED_CODEC_FEATURES");
        }
    }
}
