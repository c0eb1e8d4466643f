using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;

using com.obviro.mm.avt.qact.OBPMSessionManager;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.OBPM.Controller.PluginManager;
using obviro.mm.avt.OBPM.Model;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.UtilityLib.ConfigManager;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.OBPM.Controller
{
    /// <summary>
    /// Base for the offline and online controllers. The members pass through to the OBPMModel
    /// picked in the constructor, so what a call does depends on the calibration mode and the
    /// connection type the controller was built with.
    /// </summary>
    public abstract class BaseController : IBaseController, ISessionInfo, IFileAccess, IDataViewAccess
    {
        protected const string CHECKLOGSINFO = "\r\nPlease check logs for more information.";

        protected string LOGTAG = "Controller";
        private const string HTF_FILE_FILTER = "HTF files (*.htf)|*.htf|All files (*.*)|*.*";
        protected QACTConfigManager m_qactConfig = null;

        private CALMODE m_mode;
        private PluginViewManager m_PMView;
        private ETabView m_tabViewType;

        protected STATUS m_status;  // Keep track of the status

        protected OBPMModel m_obpmModel = null;

        private CONNECTION_TYPE m_connectionType;

        public CONNECTION_TYPE ConnectionType
        {
            get { return m_connectionType; }
        }

        /// <summary>
        /// The plugin manager is set up before the model; offline mode takes the offline model,
        /// and the Kymera SPI connection the online model. Any other connection type leaves the
        /// model null.
        /// </summary>
        public BaseController(CALMODE mode, CONNECTION_TYPE connectType)
        {
            m_mode = mode;
            m_connectionType = connectType;

            m_PMView = new PluginViewManager(mode, this);
            m_PMView.InitializePluginManager();

            m_PMView.GetUIPersistDataEvent += m_PMView_GetUIPersistDataEvent;
            m_PMView.SetUIPersistDataEvent += m_PMView_SetUIPersistDataEvent;

            if (mode == CALMODE.CM_OFFLINE)
            {
                m_obpmModel = new OfflineModel();
            }
            else
            {
                switch (connectType)
                {
                    case CONNECTION_TYPE.CT_SPI_KYMERA:
                        m_obpmModel = new OnlineModel(false);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Merges the UI state saved in the workspace for the module into moduleData; with none
        /// saved, moduleData stays as it is.
        /// </summary>
        void m_PMView_GetUIPersistDataEvent(uint moduleID, ref IModuleData moduleData)
        {
            try
            {
                byte[] uiPersistData = null;
                m_obpmModel.GetCalViewUIPersistData(moduleID, out uiPersistData);
                if (uiPersistData != null && moduleData != null)
                {
                    moduleData.SetCalViewUIPersistData(uiPersistData);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error reading UI persist data for module " + moduleID, ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stores the module's UI state in the workspace.
        /// </summary>
        void m_PMView_SetUIPersistDataEvent(uint moduleID, ref IModuleData moduleData)
        {
            try
            {
                byte[] uiPersistData = null;
                if (moduleData != null)
                {
                    moduleData.GetCalViewUIPersistData(out uiPersistData);
                }
                if (uiPersistData != null)
                {
                    m_obpmModel.SetCalViewUIPersistData(moduleID, uiPersistData);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error saving UI persist data for module " + moduleID, ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        #region IBaseController Members

        /// <summary>
        /// Returns this instance only when it is an OfflineController, null in any other mode.
        /// </summary>
        public IOfflineController OfflineControllerHandle
        {
            get { return this as IOfflineController; }
        }

        /// <summary>
        /// Returns this instance only when it is an OnlineController, null otherwise.
        /// </summary>
        public IOnlineController OnlineControllerHandle
        {
            get { return this as IOnlineController; }
        }

        #endregion

        #region ISessionInfo Members

        public CALMODE CalibrationMode
        {
            get { return m_mode; }
            protected set { m_mode = value; }
        }

        /// <summary>
        /// The base class has no session name; derived controllers override it.
        /// </summary>
        public virtual string SessionName
        {
            get { return ""; }
        }

        /// <summary>
        /// Loaded on first access from qact.cfg next to the executable.
        /// </summary>
        public QACTConfigManager ConfigManager
        {
            get
            {
                string PATH_CONFIG_FILE = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "qact.cfg");

                if (m_qactConfig == null)
                {
                    m_qactConfig = QACTConfigManager.GetInstance();
                    m_qactConfig.RefreshConfig(PATH_CONFIG_FILE);
                }

                return m_qactConfig;
            }
        }

        #endregion

        #region IFileAccess Members

        public virtual OBPMRESULT OpenFile(string filePath)
        {
            OBPMRESULT res = new OBPMRESULT();
            try
            {
                res = m_obpmModel.OpenFile(filePath);
                if (res.Result == RESULT.SUCCESS && m_status == STATUS.NONE)
                {
                    m_status = STATUS.FILE_OPENED;
                }
            }
            catch (Exception ex)
            {
                // Still an open-file result, so the caller can show its title and message.
                res = new OpenFileOBPMRESULT(new OpenFileResult(OPEN_FILE_RESULT.UNKNOWN, "Error opening file " + filePath + "." + CHECKLOGSINFO));
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error opening file " + filePath, ex.Message + "\r\n" + ex.StackTrace);
            }
            return res;
        }

        public virtual OBPMRESULT Close()
        {
            if (m_PMView != null)
            {
                m_PMView.Dispose();
                m_PMView = null;
            }

            OBPMRESULT res = new OBPMRESULT();
            if (m_obpmModel != null)
            {
                res = m_obpmModel.Close();
            }
            m_status = STATUS.NONE;
            return res;
        }

        /// <summary>
        /// Loads a tuning (HTF) file, chosen by the user, into the connected device.
        /// </summary>
        public virtual OBPMRESULT LoadHTF()
        {
            OBPMRESULT res = new OBPMRESULT();
            if (m_obpmModel == null || m_obpmModel.OnlineModelHandle == null)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.NO_FILE_OPENED_OR_TARGET_CONNECTED, "HTF files are loaded into a connected device.");
                return res;
            }
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = HTF_FILE_FILTER;
            if (dialog.ShowDialog() != true)
            {
                res.SetResult(RESULT.OPERATION_CANCELLED, "Loading the HTF file was cancelled.");
                return res;
            }
            return m_obpmModel.OnlineModelHandle.LoadHTF(dialog.FileName);
        }

        /// <summary>
        /// Saves the connected device's current parameters to a tuning (HTF) file chosen by the
        /// user.
        /// </summary>
        public virtual OBPMRESULT SaveHTF()
        {
            OBPMRESULT res = new OBPMRESULT();
            if (m_obpmModel == null || m_obpmModel.OnlineModelHandle == null)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.NO_FILE_OPENED_OR_TARGET_CONNECTED, "HTF files are saved from a connected device.");
                return res;
            }
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.Filter = HTF_FILE_FILTER;
            if (dialog.ShowDialog() != true)
            {
                res.SetResult(RESULT.OPERATION_CANCELLED, "Saving the HTF file was cancelled.");
                return res;
            }
            return m_obpmModel.OnlineModelHandle.SaveHTF(dialog.FileName);
        }

        /// <summary>
        /// Opens the given workspace file, or the session's own when the name is empty, in the
        /// program the system gives for it.
        /// </summary>
        public OBPMRESULT ShowWorkspaceFile(string workspacefile)
        {
            OBPMRESULT res = new OBPMRESULT();
            try
            {
                string filePath = workspacefile;
                if (string.IsNullOrEmpty(filePath))
                {
                    m_obpmModel.GetWorkspaceFilePath(out filePath);
                }
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                {
                    res.SetResult(RESULT.FAILURE, ERROR_CODE.INVALID_FILE_PATH, "Workspace file not found: " + filePath);
                    return res;
                }
                System.Diagnostics.Process.Start(filePath);
            }
            catch (Exception ex)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error showing the workspace file." + CHECKLOGSINFO);
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error showing the workspace file.", ex.Message + "\r\n" + ex.StackTrace);
            }
            return res;
        }

        #endregion

        #region IDataViewAccess Members

        public IPM_CalibrationView CalibrationViewManager
        {
            get { return m_PMView; }
        }

        public IPM_TuningTool TuningToolManager
        {
            get { return m_PMView; }
        }

        /// <summary>
        /// The view in front; the model is told too, since it sends graph updates only while the
        /// graph view shows.
        /// </summary>
        public ETabView TabViewType
        {
            get { return m_tabViewType; }
            set
            {
                m_tabViewType = value;
                if (m_obpmModel != null)
                {
                    m_obpmModel.TabView = value;
                }
            }
        }

        public OBPMRESULT GetModuleDefinition(uint moduleId, out IModuleDefinition wDspModuleDefinition)
        {
            wDspModuleDefinition = null;
            OBPMRESULT res = new OBPMRESULT();
            try
            {
                res = m_obpmModel.GetModuleDefinition(moduleId, out wDspModuleDefinition);
            }
            catch (Exception ex)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error obtaining module definition for module " + moduleId + "." + CHECKLOGSINFO);
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error obtaining module definition for module " + moduleId, ex.Message + "\r\n" + ex.StackTrace);
            }
            return res;
        }

        /// <summary>
        /// The OBPM session holds its module list in the workspace; it is not edited from here.
        /// </summary>
        public OBPMRESULT SetModuleList(DSP_TYPE dspType, Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap,
                                        Dictionary<IModuleDefinition, IModuleDefinition> replaceModuleMap, Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
                                        out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary)
        {
            resultSummary = new Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>>();
            OBPMRESULT res = new OBPMRESULT();
            res.SetResult(RESULT.FAILURE, ERROR_CODE.UNSUPPORTED_SERVICES, "The module list of an OBPM session cannot be changed.");
            return res;
        }

        /// <summary>
        /// Reads the module's input and output terminals: from the workspace offline, from the
        /// target online. capName is the capability name read for the module so far.
        /// </summary>
        public OBPMRESULT ReadPinInfo(uint moduleID, out List<string> listInputTerminals, out List<string> listOutputTerminals, out string capName)
        {
            listInputTerminals = new List<string>();
            listOutputTerminals = new List<string>();
            capName = "";
            OBPMRESULT res = new OBPMRESULT();
            try
            {
                if (m_obpmModel.OfflineModelHandle != null)
                {
                    res = m_obpmModel.OfflineModelHandle.ReadPinInfo(moduleID, out listInputTerminals, out listOutputTerminals);
                }
                else if (m_obpmModel.OnlineModelHandle != null)
                {
                    res = m_obpmModel.OnlineModelHandle.ReadTerminalInfo(moduleID, out listInputTerminals, out listOutputTerminals);
                }
                capName = m_obpmModel.GetCapabilityName(moduleID);
            }
            catch (Exception ex)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error reading terminals of module " + moduleID + "." + CHECKLOGSINFO);
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error reading terminals of module " + moduleID, ex.Message + "\r\n" + ex.StackTrace);
            }
            return res;
        }

        public OBPMRESULT DisplayAboutBox()
        {
            OBPMRESULT res = new OBPMRESULT();
            Version verInfo = Assembly.GetExecutingAssembly().GetName().Version;
            string verString = string.Format("OBPM v{0}.{1}.{2}.{3}", verInfo.Major, verInfo.Minor, verInfo.Build, verInfo.Revision);
            MessageBox.Show(verString, "About OBPM", MessageBoxButton.OK, MessageBoxImage.Information);
            return res;
        }

        #endregion
    }
}
