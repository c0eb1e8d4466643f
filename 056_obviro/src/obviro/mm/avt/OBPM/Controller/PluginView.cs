/*
 * Holds per-module payload data passed between the controller and feature plugins, and records the
 * calibration context a view is opened in. ModuleData keeps its own copies of the payloads it is
 * built with, plus a UI persistence buffer that callers set and read. CalibrationViewDataContext
 * captures a calibration mode and a codec name, either from a DBViewContext or from explicit
 * values.
 */
using System;
using System.Collections.Generic;
using OBPM.OBPMView;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.OBPM.Controller.PluginManager;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.OBPM.Controller
{
    public class ModuleData : IModuleData
    {
        /// <summary>
        /// Keyed by interface ID; each value is a copy made in the constructor, so later edits to
        /// the caller's arrays do not reach it.
        /// </summary>
        private Dictionary<UInt32, byte[]> _interfaceIDToPayloadMap;
        private byte[] _calViewUIPersistData;

        public void FilterModuleDataBasedOnCalMode(CALIBRATION_MODE calMode, IModuleDefinition moduleDef)
        {
            throw new NotImplementedException();
        }

        public void GetAllPIDData(out Dictionary<uint, byte[]> PID_PayloadMap)
        {
            // Returns the stored dictionary itself, not a copy, so a caller that adds, removes or
            // overwrites entries changes this object's data.
            PID_PayloadMap = _interfaceIDToPayloadMap;
        }

        public ModuleData(Dictionary<UInt32, byte[]> PID_DataMap)
        {
            // Each payload is cloned so no arrays are shared with the source map; a null map or
            // null payload throws here, and the catch keeps whatever entries were already copied.
            try
            {
                _interfaceIDToPayloadMap = new Dictionary<uint, byte[]>();

                foreach (UInt32 key in PID_DataMap.Keys)
                {
                    _interfaceIDToPayloadMap.Add(key, (byte[])PID_DataMap[key].Clone());
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }

        public void GetCalViewUIPersistData(out byte[] uiPersistData)
        {
            uiPersistData = _calViewUIPersistData;
        }

        /// <summary>
        /// The array is stored by reference, unlike the constructor's payloads, which are cloned.
        /// </summary>
        public void SetCalViewUIPersistData(byte[] uiPersistData)
        {
            _calViewUIPersistData = uiPersistData;
        }
    }

    public class CalibrationViewDataContext : ICalViewDataContext
    {
        #region Member Variables
        private CALIBRATION_MODE m_mode;
        private String m_codecName;
        private UInt32 m_topologyId;
        #endregion

        public CALIBRATION_MODE Mode
        {
            get { return m_mode; }
        }

        public string CodecName
        {
            get { return m_codecName; }
        }

        public UInt32 TopologyId
        {
            get { return m_topologyId; }
        }

        public CalibrationViewDataContext(DBViewContext context)
        {
            m_mode = (CALIBRATION_MODE)context.CalibrationMode;
            m_codecName = context.CodecName;
        }

        public CalibrationViewDataContext(String codecName, CALIBRATION_MODE calibrationMode)
        {
            m_mode = calibrationMode;
            m_codecName = codecName;
        }
    }
}
