/*
 * Holds a map from parameter id to payload for the feature-plugin interface. The constructor
 * copies the given map and clones each byte array, so later changes by the caller do not reach
 * this object. GetAllPIDData returns the stored dictionary itself, not a copy. The UI persist and
 * filter members do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.Utility
{
    public class ModuleData : obviro.mm.avt.FeaturePlugin.IModuleData
    {
        #region Fields

        private Dictionary<uint, byte[]> _interfaceIDToPayloadMap;

        #endregion

        #region Public Methods
        
        /// <summary>
        /// Get All the PID related data
        /// </summary>
        /// <param name="PID_PayloadMap">PID and Payload dictionary</param>
        public void GetAllPIDData(out Dictionary<uint, byte[]> PID_PayloadMap)
        {
            PID_PayloadMap = _interfaceIDToPayloadMap;
        }

        #endregion

        #region Constructors
        
        public ModuleData(Dictionary<uint, byte[]> PID_DataMap)
        {
            // A null map makes ToDictionary throw ArgumentNullException, and a null payload value
            // throws at Clone.
            _interfaceIDToPayloadMap = PID_DataMap.ToDictionary(item => item.Key, item => (byte[])item.Value.Clone());
        }

        #endregion

        #region Not being used

        public void GetCalViewUIPersistData(out byte[] uiPersistDataBytes)
        {
            // There is never any persisted UI data to return, so callers always receive null.
            uiPersistDataBytes = null;
        }

        public void SetCalViewUIPersistData(byte[] uiPersistDataBytes)
        {
        }
        public void FilterModuleDataBasedOnCalMode(obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE calMode, IModuleDefinition moduleDef)
        {
        }

        #endregion
    }
}
