/*
 * Holds the calibration mode, codec name and topology ID that a calibration view reads through
 * ICalViewDataContext. The values are set once in a constructor and are only read afterwards.
 */
using obviro.mm.avt.FeaturePluginHost;
using QACT.QACTView;

namespace obviro.mm.avt.QACT.Controller
{
    public class CalibrationViewDataContext : ICalViewDataContext
    {
        private CALIBRATION_MODE m_mode;
        private string m_codecName;
        private uint m_topologyId;

        public CALIBRATION_MODE Mode
        {
            get { return m_mode; }
        }

        public string CodecName
        {
            get { return m_codecName; }
        }

        public uint TopologyId
        {
            get { return m_topologyId; }
        }

        public CalibrationViewDataContext(DBViewContext context)
        {
            // The context's calibration mode is converted to CALIBRATION_MODE by the host utility;
            // the codec name and topology ID are copied as they are.
            m_mode = obviro.mm.avt.CodecPluginHost.QACTPluginHostUtility.GetCalibrationModeFromQACTCalMode(context.CalibrationMode);
            m_codecName = context.CodecName;
            m_topologyId = context.TopologyId;
        }
        /// <summary>
        /// Builds the context from values the caller already has, with no conversion.
        /// </summary>
        public CalibrationViewDataContext(string codecName, CALIBRATION_MODE calibrationMode, uint topologyId)
        {
            m_mode = calibrationMode;
            m_codecName = codecName;
            m_topologyId = topologyId;
        }
    }
}
