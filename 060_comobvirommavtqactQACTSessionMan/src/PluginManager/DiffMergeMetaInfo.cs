using obviro.mm.avt.FeaturePluginHost;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.PluginManager
{
    /// <summary>
    /// Tells a feature plugin's merge method which module and parameter the payloads it is handed
    /// belong to.
    /// </summary>
    internal class DiffMergeMetaInfo : IDiffMergeMetaInfo
    {
        public DiffMergeMetaInfo(uint moduleId, uint paramId)
        {
            ModuleID = moduleId;
            ParamID = paramId;
        }

        public uint ModuleID { get; private set; }

        public uint ParamID { get; private set; }
    }
}
