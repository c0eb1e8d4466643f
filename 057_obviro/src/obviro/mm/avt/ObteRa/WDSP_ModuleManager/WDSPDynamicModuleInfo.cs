using System;
using System.Collections.Generic;
using System.Linq;

namespace obviro.mm.avt.ObteRa.WDSP_ModuleManager
{
    /// <summary>
    /// Represents information present in the dynamic module information (DMI) table within each module payload.
    /// </summary>
    /// <remarks>This contains table property information
    /// that is used in the module metaData table.
    /// 
    /// Note that table index TABLE_INDEX and ID are mapped here because these values depend on the version of 
    /// the metaData table that needs to be created.
    /// </remarks>
    /// 
    internal class WDSPDynamicModuleInfo : IWDSPDynamicModuleInfo
    {
        // maps TABLE_INDEX values to IDs... 
        Dictionary<TABLE_INDEX, UInt32> _tableIndexToIdValueMap;
        
        /// <summary>
        /// The dictionary is a copy made in the constructor, so later changes to the caller's map
        /// do not show up here, but callers of this getter can still change this instance's copy.
        /// </summary>
        public Dictionary<TABLE_INDEX, uint> TableIndexToIdValueMap
        {
            get { return _tableIndexToIdValueMap; }
        }

        // This will remain NULL if the module is static...
        byte[] _payload;

        /// <summary>
        /// Null when the constructor got a null payload; otherwise a private copy of the caller's
        /// bytes, though the returned array itself can still be written to.
        /// </summary>
        public byte[] Payload
        {
            get { return _payload; }
        }

        public WDSPDynamicModuleInfo(Dictionary<TABLE_INDEX, UInt32> tableIndexToIdValueMap, byte[] payload)
        {
            // Copies entries so the caller's dictionary and this one can change independently; a
            // null map throws here.
            _tableIndexToIdValueMap = tableIndexToIdValueMap.ToDictionary(entry => entry.Key,
                                                                          entry => entry.Value);

            // A null payload is kept as null rather than turned into an empty array, so null stays
            // distinct from a zero-length payload.
            if (null != payload)
            {
                _payload = new byte[payload.Length];
                // Element copy; a later change to the caller's array does not reach this instance.
                Array.Copy(payload, _payload, payload.Length);
            }
            
        }
    }

}
