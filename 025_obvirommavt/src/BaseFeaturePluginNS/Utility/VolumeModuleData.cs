/*
 * Holds payload maps per gain step, each in its own ModuleData, while the base ModuleData holds a
 * copy of the first gain step's map. The gain-step GetAllPIDData builds a new outer dictionary but
 * returns each gain step's stored inner map itself.
 */
using obviro.mm.avt.FeaturePlugin;
using System.Collections.Generic;
using System.Linq;

namespace obviro.mm.avt.BaseFeaturePluginNS.Utility
{
    public class VolumeModuleData : ModuleData, IVolumeModuleData
    {
        private Dictionary<uint, ModuleData> _gainStepModuleDataMap;

        public void GetAllPIDData(out Dictionary<uint, Dictionary<uint, byte[]>> gainStep_PIDPayloadMap)
        {
            gainStep_PIDPayloadMap = new Dictionary<uint, Dictionary<uint, byte[]>>();
            Dictionary<uint, byte[]> PIDPayloadMap;
            foreach (var gainStep in this._gainStepModuleDataMap.Keys)
            {
                _gainStepModuleDataMap[gainStep].GetAllPIDData(out PIDPayloadMap);
                gainStep_PIDPayloadMap.Add(gainStep, PIDPayloadMap);
            }
        }

        /// <summary>
        /// The base class receives the first entry in enumeration order; an empty map makes First
        /// throw InvalidOperationException.
        /// </summary>
        public VolumeModuleData(Dictionary<uint, Dictionary<uint, byte[]>> gainStep_PIDPayloadMap)
            : base(gainStep_PIDPayloadMap.First().Value)
        {
            _gainStepModuleDataMap = new Dictionary<uint, ModuleData> ();

            foreach (var gainStep in gainStep_PIDPayloadMap.Keys)
            {
                _gainStepModuleDataMap.Add(gainStep, new ModuleData(gainStep_PIDPayloadMap[gainStep]));
            }
        }
    }
}
