using System.Collections.Generic;
namespace obviro.mm.avt.QACT.Controller
{
    using obviro.mm.avt.FeaturePluginHost;
    using obviro.mm.avt.FeaturePlugin;
    using System.Collections.Generic;
    using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

    public partial class VolumeModuleData : IVolumeModuleData
    {
        /// <summary>
        /// Outer key is the gain step, inner map goes from interface ID to payload, one full set
        /// per step.
        /// </summary>
        Dictionary<uint, Dictionary<uint, byte[]>> _gainStepPIDPayloadMap;
        byte[] _calViewUIPersistData;

        public void GetAllPIDData(out Dictionary<uint, Dictionary<uint, byte[]>> gainStep_PIDPayloadMap)
        {
            // Returns the live map rather than a copy.
            gainStep_PIDPayloadMap = this._gainStepPIDPayloadMap;
        }

        public VolumeModuleData(Dictionary<uint, Dictionary<uint, byte[]>> gainStep_PIDPayloadMap)
        {
            // Only the outer map is copied; the inner per-step dictionaries and their arrays stay
            // shared with the caller.
            _gainStepPIDPayloadMap = new Dictionary<uint, Dictionary<uint, byte[]>>(gainStep_PIDPayloadMap);
        }

        public void GetCalViewUIPersistData(out byte[] uiPersistData)
        {
            uiPersistData = _calViewUIPersistData;
        }

        /// <summary>
        /// Stores the reference as given; null is accepted and later returned unchanged by the
        /// getter.
        /// </summary>
        public void SetCalViewUIPersistData(byte[] uiPersistData)
        {
            _calViewUIPersistData = uiPersistData;
        }
    }
}
