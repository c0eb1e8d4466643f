/*
 * Holds a private copy of a module's payloads keyed by PID, plus an opaque byte array of
 * calibration-view UI state. The constructor clones each payload, FilterModuleDataBasedOnCalMode
 * can later drop entries for run-time-only PIDs, and GetAllPIDData exposes the stored map itself.
 */
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System;
using System.Collections.Generic;

namespace obviro.mm.avt.BaseFeaturePluginNS.Utility
{
    public class ModuleData : IModuleData
    {
        private Dictionary<UInt32, byte[]> _interfaceIDToPayloadMap;
        private byte[] _calViewUIPersistData;
        /// <summary>
        /// Only CM_OFFLINE and CM_ONLINE filter anything; other modes and a null definition leave
        /// the map unchanged.
        /// </summary>
        public void FilterModuleDataBasedOnCalMode(CALIBRATION_MODE calMode, IModuleDefinition moduleDef)
        {
            if (moduleDef == null)
            {
                return;
            }

            foreach (var pid in moduleDef.ParamDefinitions)
            {
                switch (calMode)
                {
                    case CALIBRATION_MODE.CM_OFFLINE:
                    case CALIBRATION_MODE.CM_ONLINE:
                        {
                            // Removes PIDs whose tool policy is run-time only (RTC, RTM,
                            // RTC_READONLY), which have no calibration data; removing an absent
                            // key is a no-op.
                            if (pid.ToolPolicy == TOOL_POLICY.RTC || pid.ToolPolicy == TOOL_POLICY.RTM || pid.ToolPolicy == TOOL_POLICY.RTC_READONLY)
                            {
                                _interfaceIDToPayloadMap.Remove(pid.ParamId);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the internal dictionary, not a copy, so changes made by the caller alter this
        /// object's data.
        /// </summary>
        public void GetAllPIDData(out Dictionary<UInt32, byte[]> PID_PayloadMap)
        {
            PID_PayloadMap = _interfaceIDToPayloadMap;
        }

        /// <summary>
        /// Each payload array is cloned so later edits to the caller's arrays don't reach this
        /// object; a null map or a null payload throws.
        /// </summary>
        public ModuleData(Dictionary<UInt32, byte[]> PID_DataMap)
        {
            _interfaceIDToPayloadMap = new Dictionary<uint, byte[]>();
            foreach (var IPID in PID_DataMap.Keys)
            {
                _interfaceIDToPayloadMap.Add((IPID), ((byte[])PID_DataMap[IPID].Clone()));
            }
        }

        public void GetCalViewUIPersistData(out byte[] uiPersistDataBytes)
        {
            uiPersistDataBytes = _calViewUIPersistData;
        }

        /// <summary>
        /// Stores the array reference as given; GetCalViewUIPersistData returns null until this is
        /// called.
        /// </summary>
        public void SetCalViewUIPersistData(byte[] uiPersistDatabytes)
        {
            _calViewUIPersistData = uiPersistDatabytes;
        }
    }
}
