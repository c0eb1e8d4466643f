/*
 * Real-time tuning controller that loads the embedded register definition XML once, at
 * construction, and stores it in the base controller's m_registerDefinitionsDocument.
 */
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CodecPlugin.Utility;
using System.Xml;
using obviro.mm.avt.CP_Framework.Utilities;
using obviro.mm.avt.UtilityLib.Enums;

namespace obviro.mm.avt.CodecPlugin
{
    #region RealtimeTuningController_WCD936x_V1
    public class RealtimeTuningController : BaseRealtimeTuningController
    {
        private const string WCD936x_ADIE_DEF = @"CodecPlugin.Resources.ADIE_Register_Definitions.xml";

        #region " Constructor"
        /// <summary>
        /// The document is set before the constructor returns, so it is in place for every later
        /// tuning call. It uses the same resource as MainCodecPlugin936xv1.
        /// </summary>
        public RealtimeTuningController(ICPH_RealtimeTuning realtimeTuningHandle) :
            base(realtimeTuningHandle)
        {
            XmlDocument adieDefinition = new XmlDocument();
            XmlReadResource.ReadResource(WCD936x_ADIE_DEF, ref adieDefinition);
            m_registerDefinitionsDocument = adieDefinition;
        }
        #endregion
    }
    #endregion
}
