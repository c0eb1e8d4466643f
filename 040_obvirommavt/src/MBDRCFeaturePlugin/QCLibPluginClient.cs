/*
 * Runs MBDRC commands through the QC plugin host. Each Execute call first loads the library for
 * the command ID into a session key. It then sends the command and response buffers through the
 * host and returns a bool, logging a warning when the host returns a nonzero status or throws.
 * Dispose, which the finalizer also runs, unloads the library by that same session key. The key
 * field is the state that ties loading, executing and unloading together.
 */
using System;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QCLibPlugin;

namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    internal class QCLibPluginClient
    {
        private const string DEFAULT_QC_PLUGIN_PATH = "Plugin\\QCPlugin";
        private const string LOGTAG = "QLP_MBDRC_CLIENT";
        private string m_PluginSessionKey;
        private QCPlugInHost m_QCPluginHost;

        /// <summary>
        /// Specific MBDRCv4 command IDs supported by MBDRCv4 features.
        /// </summary>
        public enum MBDRC_COMMANDS
        {
            MC_IIR_MBDRC_CMD_ID = 0x07
        }

        public enum MBDRC_OPCODES
        {
            MCIIR_MBDRC_GET_OPCODE = 100,
            MCIIR_MBDRC_SET_OPCODE = 101
        }

        /// <summary>
        /// Defines PID used in sending individual PID request to set/get
        /// functions.
        /// </summary>
        public enum MBDRC_PARAMETER_IDS
        {
            MBDRC_PARAM_IIR_COEFF = 0,
            MBDRC_PARAM_DELAY,
            MBDRC_PARAM_RMSTAV,
            MBDRC_PARAM_HYSTERISIS,
            MBDRC_PARAM_MAKEUP_GAIN,
            MBDRC_PARAM_EXPA_MIN_GAIN,
            MBDRC_PARAM_THRESHOLD,
            MBDRC_PARAM_EXPA_RATIO,
            MBDRC_PARAM_COMP_RATIO,
            MBDRC_PARAM_AT_RT,
            // Limiter conversions, served by the same library command.
            MBDRC_PARAM_LIM_THRESHOLD = 10,
            MBDRC_PARAM_LIM_MAKEUP_GAIN,
            MBDRC_PARAM_LIM_GC,
            MBDRC_PARAM_LIM_MAX_WAIT,
            MBDRC_PARAM_LIM_AT_RT,
            MBDRC_PARAM_LIM_ATTACK_COEFF,
            MBDRC_PARAM_LIM_RELEASE_COEFF,
            MBDRC_PARAM_LIM_HARD_THRESHOLD,
            MBDRC_PARAM_LIM_DELAY,
        }

        /// <summary>
        /// Constructor for QC Lib Plugin client. This will instantiate
        /// the QC Lib Host.
        /// </summary>
        public QCLibPluginClient()
        {
            // The client keeps the host returned by the static GetInstance and uses it for every
            // later load, execute and unload call.
            m_QCPluginHost = QCPlugInHost.GetInstance();
        }

        private void LoadQCLib(uint cmdID)
        {
            // The session key is passed by ref so the host can assign it. Execute and Dispose then
            // use whatever value it holds.
            m_QCPluginHost.LoadQCLib(cmdID, ref m_PluginSessionKey, DEFAULT_QC_PLUGIN_PATH);
        }

        public bool Execute(uint cmdID, uint[] IDs, byte[] CommandStruct, uint nCommandStructLength, ref byte[] pResponseStruct, ref uint nResponseStructLength)
        {
            // The library is loaded on every call and before the try block, so an exception thrown
            // while loading is not caught here and reaches the caller.
            LoadQCLib(cmdID);

            try
            {
                // Any nonzero status from the host counts as failure. The response buffer and its
                // length are passed by ref so the host can hand them back to the caller.
                if (m_QCPluginHost.ExecuteCommand(m_PluginSessionKey, cmdID, IDs, CommandStruct, nCommandStructLength, ref pResponseStruct, ref nResponseStructLength) != 0)
                {
                    // MBDRC_COMMANDS names only the value 7. Any other ID prints as its number, so
                    // cmdID 5 is logged as "5".
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Warning, LOGTAG, "Error executing the following command: " + ((MBDRC_COMMANDS)(int)cmdID).ToString());
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Warning, LOGTAG, "Error executing the following command: " + ((MBDRC_COMMANDS)(int)cmdID).ToString());
                return false;
            }
        }

        ~QCLibPluginClient()
        {
            Dispose();
        }

        public void Dispose()
        {
            // This uses the key set during loading. If Execute was never called, the key field is
            // still null here.
            m_QCPluginHost.UnLoadQCLib(m_PluginSessionKey);
        }
    }
}
