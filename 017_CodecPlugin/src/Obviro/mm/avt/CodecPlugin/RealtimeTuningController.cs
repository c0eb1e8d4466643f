/*
 * Creates the WCD9340 register tuning controller by passing the host handle to the base controller
 * and then loading the embedded register definitions XML into m_registerDefinitionsDocument.
 */
using System.Windows;
using System.Windows.Controls;

using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPluginHost;

using obviro.mm.avt.CP_Framework.Utilities;
using System.Xml;
namespace obviro.mm.avt.CodecPlugin
{
    //"Register_Tuning" functionalities for WCD9340
    public class RealtimeTuningController : BaseRealtimeTuningController
    {
        #region Constants
        const string WCD9340_ADIE_DEF = "CodecPlugin.Resources.ADIE_Register_Definitions.xml";
        #endregion

        #region Constructor
        public RealtimeTuningController(ICPH_RealtimeTuning realtimeTuningHandle)
            : base(realtimeTuningHandle)
        {
            // Loads the same definitions resource that the plugin uses to check codec support.
            XmlDocument xmlDoc = new XmlDocument();
            XmlReadResource.ReadResource(WCD9340_ADIE_DEF, ref xmlDoc);
            m_registerDefinitionsDocument = xmlDoc;
        }
        #endregion
    }
}
