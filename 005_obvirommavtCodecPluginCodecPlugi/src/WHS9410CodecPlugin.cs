/*
 * Registers the WHS9410 codec with the plugin base class. The constructor sets its name and
 * version info, and InitializePlugin builds the WHS tuning, register tuning and calibration data
 * controllers from handles of the host passed to the base. The three handle properties return the
 * plugin object itself, so callers reach those features through this object. A codec is supported
 * only if every codec the host reports matches a definition in an embedded XML resource, and the
 * list of supported features is read from a second resource.
 */
using System.Xml.Serialization;
using System.Xml;
using obviro.mm.avt.CP_Framework.Utilities;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.DataCalibration;
using obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.DataCalibration.Views;
using obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.WHSTuning;
using System.Collections.Generic;

namespace obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410
{
    public class WHS9410CodecPlugin : BaseCodecPlugin
    {
        #region Codec Constants

        /// <summary>
        /// Location of the xml held in resources
        /// </summary>
        private const string WHS9410_ADIE_DEF = "CodecPlugin.Resources.ADIE_Register_Definitions.xml";
        private const string WHS9410_SUPPORTED_CODEC_FEATURES = "obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.Resources.Supported_Codec_Features.xml";
        #endregion

        #region Constructors
        /// <summary>
        /// Codec Plugin constructor
        /// </summary>
        public WHS9410CodecPlugin()
        {
            m_CodecVerInfo = new VersionInfo("WHS9410.1.0", 1, 0, 0);
            m_CodecName = "WHS9410.1.0";
        }

        #endregion

        #region Public Methods
        
        public override void InitializePlugin(obviro.mm.avt.CodecPluginHost.ICodecPluginHost iCPHost)
        {
            // Runs before the controllers are built, because they read their handles from m_iCPH.
            base.InitializePlugin(iCPHost);
            m_whsTuningController = new obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.WHSTuning.WHSTuningController(m_iCPH.cphWHSTuningHandle);
            m_realtimeTuningController = new RealtimeTuningController(m_iCPH.cphRegisterTuningHandle);
            m_whsCalibrationDataController = new obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.DataCalibration.WHSCalibrationDataController(m_iCPH.cphWHSCalibrationDataHandle);
        }

        #endregion

        #region Interface Overrides

        public override IRealtimeTuning RegisterTuningHandle
        {
            get { return this; }
        }

        public override IWHSTuning WHSTuningHandle
        {
            get { return this; }
        }

        public override IWHSCalibrationData WHSCalibrationDataHandle
        {
            get { return this; }
        }

        protected override bool IsADIECodecSupported_1_2(ICPH_RealtimeTuning h_registerRTCTuning)
        {
            List<ADIECodecInfo> codecInfoList;
            h_registerRTCTuning.GetCodecInfo_V2(out codecInfoList);

            // A null list from the host means the codec is reported as unsupported.
            if (codecInfoList != null)
            {
                XmlDocument xmlDoc = null;
                XmlReadResource.ReadResource(WHS9410_ADIE_DEF, ref xmlDoc);
                bool isSupported = true;
                // An empty list skips the loop and returns true. Otherwise the first reported
                // codec without a match ends the loop with false; for example, two codecs where
                // only the second has an unlisted minor revision gives false.
                for (int i = 0, count = codecInfoList.Count; i < count; i++)
                {
                    // A match needs a CODEC_DEF whose ID_V_1_2, MajorRevision and MinorRevision
                    // equal the reported values as text and whose internal attribute is 'true'.
                    XmlNode baseNode = xmlDoc.SelectSingleNode("DEFINITIONS/CODEC_DEF[@ID_V_1_2='" + codecInfoList[i].CodecId.ToString() + "' and @MajorRevision='" + codecInfoList[i].CodecMajorRevision.ToString() + "' and @MinorRevision='" + codecInfoList[i].CodecMinorRevision.ToString() + "' and @internal='true']");
                    if (baseNode == null)
                    {
                        isSupported = false;
                        break;
                    }
                }
                return isSupported;
            }
            return false;
        }

        public override XmlNode GetCodecSupportedFeatures()
        {
            XmlDocument xmlDoc = null;
            XmlReadResource.ReadResource(WHS9410_SUPPORTED_CODEC_FEATURES, ref xmlDoc);
            // SelectSingleNode returns null when the resource has no SUPPORTED_CODEC_FEATURES
            // root, so callers may receive null.
            return xmlDoc.SelectSingleNode("SUPPORTED_CODEC_FEATURES");
        }

        #endregion
    }
}
