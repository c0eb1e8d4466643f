using System.Windows.Controls;

using obviro.mm.avt.CodecPlugin.PathDesigner;
using obviro.mm.avt.CodecPlugin.CodecPlugins.WCD9340;
using obviro.mm.avt.CodecPluginHost;

namespace obviro.mm.avt.CodecPlugin.CodecPlugins.WCD9340
{
    /// <summary>
    /// PathDesigner controller for WCD9340.
    /// </summary>
    internal class PathDesignerController : BaseCDSPPathDesignerController
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="codecPathDesignerHostObject">CodecPathDesigner Host object</param>
        /// <param name="targetConnected">Specifies if target is connected or not</param>
        internal PathDesignerController(ICPH_CodecPathDesigner codecPathDesignerHostObject, bool targetConnected)
            : base(codecPathDesignerHostObject, targetConnected, global::CodecPlugin.Properties.Resources.Defintions_IDs, new CodecWCD9340MetaInfo())
        {   
        }
        #endregion
    }
}
