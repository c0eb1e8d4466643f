/*
 * Holds one module's calibration payloads keyed by parameter ID, together with a UI state byte
 * array for the calibration view. A constructor copies the caller's parameter map.
 * FilterModuleDataBasedOnCalMode may then drop entries by tool policy before GetAllPIDData hands
 * the map out. The UI state array is stored and returned exactly as given.
 */
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
namespace obviro.mm.avt.QACT.Controller
{
    using obviro.mm.avt.FeaturePlugin;
    using obviro.mm.avt.FeaturePluginHost;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
    using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
    using System.Collections.Generic;

    public partial class ModuleData : IModuleData
    {
        /// <summary>
        /// Maps each parameter ID to its raw payload bytes.
        /// </summary>
        Dictionary<uint, byte[]> _interfaceIDToPayloadMap;
        /// <summary>
        /// Stays null until SetCalViewUIPersistData is called.
        /// </summary>
        byte[] _calViewUIPersistData;

        public ModuleData(Dictionary<uint, byte[]> PID_DataMap)
        {
            // Copies the entries so that adding or removing keys in the caller's dictionary does
            // not change this map; the byte arrays themselves are shared by reference.
            _interfaceIDToPayloadMap = new Dictionary<uint, byte[]>(PID_DataMap);
		}

		public ModuleData(Dictionary<uint, byte[]> PID_DataMap, uint tblID, Dictionary<TABLE_INDEX, uint> indices)
		{
			_interfaceIDToPayloadMap = new Dictionary<uint, byte[]>(PID_DataMap);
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
            // Dictionary.Remove returns false on a missing key instead of throwing, so a
            // run-time-only parameter without a payload is simply skipped.
            _interfaceIDToPayloadMap.Remove(pid);
        }

        public void GetAllPIDData(out Dictionary<uint, byte[]> PID_PayloadMap)
        {
            // Hands out the internal dictionary itself, so a caller that edits it changes this
            // object's data.
            PID_PayloadMap = _interfaceIDToPayloadMap;
        }

        public void GetCalViewUIPersistData(out byte[] uiPersistData)
        {
            uiPersistData = _calViewUIPersistData;
        }

        public void SetCalViewUIPersistData(byte[] uiPersistData)
        {
            _calViewUIPersistData = uiPersistData;
        }
    }
}
