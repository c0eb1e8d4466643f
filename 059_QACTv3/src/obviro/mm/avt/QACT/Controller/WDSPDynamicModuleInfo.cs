/*
 * Holds one dynamic module's map of table index to ID value together with its payload buffer, and
 * exposes both through read-only properties. The constructor copies both inputs, so later changes
 * to the caller's dictionary or array do not show up here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.ObteRa.WDSP_ModuleManager;

namespace obviro.mm.avt.QACT.Controller
{
    /// <summary>
    /// Encapsulates dynamic module with its indices
    /// and payload associated with the indices.
    /// </summary>
    class WDSPDynamicModuleInfo : obviro.mm.avt.ObteRa.WDSP_ModuleManager.IWDSPDynamicModuleInfo
    {
        public Dictionary<TABLE_INDEX, uint> TableIndexToIdValueMap
        {
            get
            {
                return _tableIndexToIdValueMap;
            }
        }

        public byte[] Payload
        {
            get
            {
                return _payload;
            }
        }

        public WDSPDynamicModuleInfo(Dictionary<TABLE_INDEX, uint> tableIndexToIdValueMap, byte[] payload)
        {
            // ToDictionary builds a new dictionary with the same entries, so the caller keeps sole
            // ownership of the map it passed in.
            _tableIndexToIdValueMap = tableIndexToIdValueMap.ToDictionary(entry => entry.Key, entry=> entry.Value);

            // A null payload is allowed and leaves _payload null, so the Payload property then
            // returns null instead of an empty array.
            if (payload != null)
            {
                _payload = new byte[payload.Length];
                Array.Copy(payload, _payload, payload.Length);
            }
        }

        private Dictionary<TABLE_INDEX, uint> _tableIndexToIdValueMap;

        private byte[] _payload;
    }
}
