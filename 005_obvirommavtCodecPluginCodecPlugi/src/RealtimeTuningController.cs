/*
 * Builds the realtime tuning controller by reading the embedded XML named by WHS9410_ADIE_DEF into
 * a new XmlDocument through XmlReadResource.ReadResource, then storing it in the inherited
 * m_registerDefinitionsDocument.
 */
using System.Xml;

using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CP_Framework.Utilities;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;

namespace obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410
{
    class RealtimeTuningController : BaseRealtimeTuningController
    {
        private const string WHS9410_ADIE_DEF = @"CodecPlugin.Resources.ADIE_Register_Definitions.xml";

        public RealtimeTuningController(ICPH_RealtimeTuning realtimeTuningHandle)
            : base(realtimeTuningHandle)
        {
            XmlDocument tempADIERegDef = new XmlDocument();
            XmlReadResource.ReadResource(WHS9410_ADIE_DEF, ref tempADIERegDef);
            m_registerDefinitionsDocument = tempADIERegDef;
        }
    }
}
