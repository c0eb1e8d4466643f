/*
 * Wraps the shared QC plugin host so callers can run a numbered command against a plugin library
 * and get a bool back. Each Execute call first loads the library under the stored session key,
 * then runs the command, logging any failure. Dispose, also called from the finalizer, unloads
 * that session.
 */
using System;
using obviro.mm.avt.QCLibPlugin;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.FP_FluenceV9.QCLibHost
{
    internal class QCLibWrap
    {
        private const string DEFAULT_QC_PLUGIN_PATH = "Plugin\\QCPlugin";
        /// <summary>
        /// Passed by ref to LoadQCLib so the host can set it; ExecuteCommand and UnLoadQCLib then
        /// use the same key.
        /// </summary>
        private string m_PluginSessionKey;
        private QCPlugInHost m_QCPluginHost;
        private const string LOGTAG = "QLP_MBDRC_CLIENT";
        private const int API_MAX_NUM_CARTESIAN_COORDINATES = 3;  //X, Y and Z

        public enum FFV_COMMANDS
        {
            FFV_CMD_ID = 8
        };

        public enum FFV_OPCODES
        {
            FFV_GET_CMD_OPCODE = 100,
            FFV_SET_CMD_OPCODE = 101,
            FFV_INIT_OPCODE = 102
        };

        public enum BFC_STRUCT_IDS
        {
            BFC_VERSION_PARAM = 0,
            BFC_GLOBAL_PARAM = 1,
            BFC_GLOBAL_PARAM_DEFAULT = 2,
            BFC_IO_PARAM = 3,
            BFC_IO_PARAM_DEFAULT = 4,
            BFC_BF_PARAM = 5,
            BFC_BF_PARAM_DEFAULT = 6,
            BFC_BF_COEFFICIENTS_SPLIT = 7,
            BFC_BF_COEFFICIENTS_COMPLEX = 8,
        };

        public enum BFC_FEATURES
        {
            BFC_FEATURE_DS = 1,
            BFC_FEATURE_MVDR = 2
        }

        public QCLibWrap()
        {
            m_QCPluginHost = QCPlugInHost.GetInstance();
        }

        private void LoadQCLib(uint cmdID)
        {
            m_QCPluginHost.LoadQCLib(cmdID, ref m_PluginSessionKey, DEFAULT_QC_PLUGIN_PATH);
        }

        public bool Execute(uint cmdID, uint[] IDs, byte[] CommandStruct, uint nCommandStructLength, ref byte[] pResponseStruct, ref uint nResponseStructLength)
        {
            bool returnVal = true;

            // This runs before the try block, so an exception thrown while loading reaches the
            // caller instead of becoming a false result.
            LoadQCLib(cmdID);
            try
            {
                // Any nonzero status from the host counts as failure. The response buffer and its
                // length come back through the ref arguments.
                if (m_QCPluginHost.ExecuteCommand(m_PluginSessionKey, cmdID,
                    IDs, CommandStruct,
                    nCommandStructLength, ref pResponseStruct, ref nResponseStructLength) != 0)
                {
                    // Casting to FFV_COMMANDS prints the name for ID 8 and the bare number for any
                    // other ID.
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, LOGTAG, "Error executing the following command: " + (FFV_COMMANDS)cmdID, new string[0]);
                    returnVal = false;
                }
            }
            catch (Exception)
            {
                Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, LOGTAG, "Error executing the following command: " + (FFV_COMMANDS)cmdID, new string[0]);
                returnVal = false;
            }

            return returnVal;
        }

        public void Dispose()
        {
            m_QCPluginHost.UnLoadQCLib(m_PluginSessionKey);
        }

        /// <summary>
        /// Runs Dispose during finalization, so the session is unloaded even when no caller calls
        /// Dispose.
        /// </summary>
        ~QCLibWrap()
        {
            Dispose();
        }


    }
}
