using System.Collections.Generic;
using com.obviro.mm.avt.qact.OBPMSessionManager;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.OBPM.Controller;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.OBPM.Model
{
    /// <summary>
    /// Base of the offline and online models. Each model owns one OBPM session manager, which
    /// holds the workspace and the module definitions, and caches capability data per module.
    /// </summary>
    public abstract class OBPMModel
    {
        #region MemberVariables
        protected const string Model_Log_Tag = "OBPMModel";
        protected MODELMODE m_mode;
        protected IOBPMSessionManager m_obpmSessionManager;
        protected Dictionary<uint, CapabilityData> m_objCapabilityInfo;
        protected LicenseManager m_LicMgr;
        protected ModelDataProcessor m_objModelDataProcessor;
        // Serialises the commands sent to the target by the UI and by the monitoring thread.
        protected readonly object m_cmdLockObject = new object();
        // The view the user has in front, set by the controller; online updates for the graph
        // view are sent only while it is shown.
        protected ETabView m_TabView;
        #endregion

        public OBPMModel()
        {
            m_obpmSessionManager = OBPMSessionManagerUtility.CreateInstance();
            m_objCapabilityInfo = new Dictionary<uint, CapabilityData>();
            m_LicMgr = LicenseManager.Instance;
        }

        /// <summary>
        /// This model as the offline model, or null in online mode.
        /// </summary>
        public OfflineModel OfflineModelHandle
        {
            get { return this as OfflineModel; }
        }

        /// <summary>
        /// This model as the online model, or null in offline mode.
        /// </summary>
        public OnlineModel OnlineModelHandle
        {
            get { return this as OnlineModel; }
        }

        public ETabView TabView
        {
            get { return m_TabView; }
            set { m_TabView = value; }
        }

        public MODELMODE Mode
        {
            get { return m_mode; }
        }

        /// <summary>
        /// Opens the workspace file in the session manager. The open-file result decides the
        /// outcome; when the session manager gives none, its own code does.
        /// </summary>
        public virtual OBPMRESULT OpenFile(string filePath)
        {
            OpenFileResult openFileResult;
            OBPMSMResult sessionResult = m_obpmSessionManager.OpenFile(filePath, out openFileResult);
            if (openFileResult == null)
            {
                openFileResult = (sessionResult.Code == OBPM_QSM_RESULT.SUCCESS)
                    ? new OpenFileResult(OPEN_FILE_RESULT.SUCCESS)
                    : new OpenFileResult(OPEN_FILE_RESULT.UNKNOWN, sessionResult.LogMessage);
            }
            else if (openFileResult.Result == OPEN_FILE_RESULT.SUCCESS && sessionResult.Code != OBPM_QSM_RESULT.SUCCESS)
            {
                openFileResult = new OpenFileResult(OPEN_FILE_RESULT.CORRUPTED_FILE_DATA, sessionResult.LogMessage);
            }
            return new OpenFileOBPMRESULT(openFileResult);
        }

        /// <summary>
        /// Closes the session's workspace; a modified workspace is saved by the session manager.
        /// </summary>
        public virtual OBPMRESULT Close()
        {
            OBPMRESULT result = new OBPMRESULT();
            OBPMSMResult sessionResult = m_obpmSessionManager.CloseFile();
            if (sessionResult.Code != OBPM_QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, sessionResult.LogMessage);
            }
            return result;
        }

        public OBPMRESULT GetModuleDefinition(uint moduleId, out IModuleDefinition moduleDefinition)
        {
            OBPMRESULT result = new OBPMRESULT();
            OBPMSMResult sessionResult = m_obpmSessionManager.GetModuleDefinition(moduleId, out moduleDefinition);
            if (sessionResult.Code != OBPM_QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, sessionResult.LogMessage);
            }
            return result;
        }

        /// <summary>
        /// The capability name read for the module so far, or an empty string.
        /// </summary>
        public string GetCapabilityName(uint moduleID)
        {
            CapabilityData capabilityInfo;
            if (m_objCapabilityInfo.TryGetValue(moduleID, out capabilityInfo) && capabilityInfo.CapabilityName != null)
            {
                return capabilityInfo.CapabilityName;
            }
            return "";
        }

        public void GetWorkspaceFilePath(out string filePath)
        {
            m_obpmSessionManager.GetWorkspaceFilePath(out filePath);
        }

        public OBPMRESULT GetCalViewUIPersistData(uint moduleID, out byte[] binData)
        {
            OBPMRESULT result = new OBPMRESULT();
            OBPMSMResult sessionResult = m_obpmSessionManager.GetCalViewUIPersistData(moduleID, out binData);
            if (sessionResult.Code != OBPM_QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, sessionResult.LogMessage);
            }
            return result;
        }

        public OBPMRESULT SetCalViewUIPersistData(uint moduleID, byte[] binData)
        {
            OBPMRESULT result = new OBPMRESULT();
            OBPMSMResult sessionResult = m_obpmSessionManager.SetCalViewUIPersistData(moduleID, binData);
            if (sessionResult.Code != OBPM_QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, sessionResult.LogMessage);
            }
            return result;
        }
    }
}
