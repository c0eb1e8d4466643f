/*
 * Builds the QCS405 register tuning controller: it hands the host's realtime tuning handle to the
 * base controller and, during construction, loads the register-definitions XML resource into the
 * base's document field.
 */
using System.Xml;
using obviro.mm.avt.CP_Framework.Utilities;
using obviro.mm.avt.CodecPluginHost;

namespace obviro.mm.avt.CodecPlugin.CodecPlugins.QCS405.RealtimeTuning
{
    /// <summary>
    /// QCS405 register tuning controller
    /// </summary>
    public class RealtimeTuningController : BaseRealtimeTuningController
    {
        private const string WCD9335_ADIE_DEF =
            "obviro.mm.avt.CodecPlugin.CodecPlugins.QCS405.Resources.ADIE_Register_Definitions.xml";

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="realtimeTuningHandle"></param>
        public RealtimeTuningController(ICPH_RealtimeTuning realtimeTuningHandle)
            : base(realtimeTuningHandle)
        {
            XmlDocument doc = null;
            // ReadResource fills doc through the ref parameter, and the plugin's codec-support
            // checks read this same resource path.
            XmlReadResource.ReadResource(WCD9335_ADIE_DEF, ref doc);
            m_registerDefinitionsDocument = doc;
        }
    }
}
