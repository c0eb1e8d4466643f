using System.Collections.Generic;
namespace obviro.mm.avt.QACT.Controller
{
    using obviro.mm.avt.FeaturePluginHost;
    using obviro.mm.avt.FeaturePlugin;
    using System.Collections.Generic;
    using System.Linq;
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

        /// <summary>
        /// Offline and online calibration carry no data of the run-time-only parameters (tool
        /// policy RTC, RTM or RTC_READONLY); their payloads are removed. A null definition and
        /// the other modes leave the data as it is.
        /// </summary>
        public void FilterModuleDataBasedOnCalMode(CALIBRATION_MODE calMode, IModuleDefinition moduleDef)
        {
            if (moduleDef == null || (calMode != CALIBRATION_MODE.CM_OFFLINE && calMode != CALIBRATION_MODE.CM_ONLINE))
            {
                return;
            }
            foreach (var pid in moduleDef.ParamDefinitions)
            {
                if (pid.ToolPolicy == TOOL_POLICY.RTC || pid.ToolPolicy == TOOL_POLICY.RTM || pid.ToolPolicy == TOOL_POLICY.RTC_READONLY)
                {
                    RemovePayload(pid.ParamId);
                }
            }
        }

        private void RemovePayload(uint pid)
        {
            foreach (Dictionary<uint, byte[]> stepPayloads in _gainStepPIDPayloadMap.Values)
            {
                stepPayloads.Remove(pid);
            }
        }

        /// <summary>
        /// The payloads of the first gain step, for callers that read one payload per parameter.
        /// </summary>
        public void GetAllPIDData(out Dictionary<uint, byte[]> PID_PayloadMap)
        {
            PID_PayloadMap = _gainStepPIDPayloadMap.Count > 0 ? _gainStepPIDPayloadMap.Values.First() : new Dictionary<uint, byte[]>();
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
