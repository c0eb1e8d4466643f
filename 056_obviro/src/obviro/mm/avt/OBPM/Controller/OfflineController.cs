/*
 * Drives an opened workspace file through the base controller, which is set to offline calibration
 * mode with no connection type. OpenFile defers to the base and, only on success, keeps the file's
 * name without its directory as the session name. The module-list, calibration-data and
 * capability-read calls forward to the model's offline handle inside try/catch. An exception from
 * any of them becomes a FAILURE result whose message ends with the logs hint, and the exception
 * text and stack trace are logged under this controller's tag. Switching and reading the
 * capability ID pass through with no catch.
 */
using System;
using System.Collections.Generic;
using System.IO;

using com.obviro.mm.avt.qact.OBPMSessionManager;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using IModuleData = obviro.mm.avt.FeaturePlugin.IModuleData;

namespace obviro.mm.avt.OBPM.Controller
{
    /// <summary>
    /// Controller of an opened workspace file. Each call passes to the offline model; model
    /// exceptions become a FAILURE result with ERROR_CODE.UNKOWN.
    /// </summary>
    public class OfflineController : BaseController, IOfflineController
    {
        /// <summary>
        /// Starts empty, so SessionName is "" before any file opens, and a failed open keeps the
        /// previous name.
        /// </summary>
        private string m_fileName = "";

        public OfflineController()
            : base(CALMODE.CM_OFFLINE, CONNECTION_TYPE.NONE)
        {
            // This tag is attached to every error log entry written below.
            LOGTAG = "OfflineController";
        }

        /// <summary>
        /// The opened workspace's file name, empty until a file is opened.
        /// </summary>
        public override string SessionName
        {
            get { return m_fileName; }
        }

        public override OBPMRESULT OpenFile(string filePath)
        {
            OBPMRESULT res = base.OpenFile(filePath);
            if (res.Result == RESULT.SUCCESS)
            {
                // For example, "C:\ws\demo.wsp" stores "demo.wsp".
                m_fileName = Path.GetFileName(filePath);
            }
            return res;
        }

        public OBPMRESULT GetModuleList(out IList<IModuleInfo> moduleList)
        {
            // Assigned first so that the caller still gets a list, not null, if the model throws
            // before assigning it.
            moduleList = new List<IModuleInfo>();
            // The default SUCCESS object is replaced by the model's result, so it is used only on
            // the catch path.
            OBPMRESULT res = new OBPMRESULT();
            try
            {
                res = m_obpmModel.OfflineModelHandle.GetModuleList(out moduleList);
            }
            catch (Exception ex)
            {
                // The generic UNKOWN code is used here, and CHECKLOGSINFO is appended so the
                // message points the user to the log entry written next.
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error obtaining module list." + CHECKLOGSINFO);
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error obtaining module list.", ex.Message + "\r\n" + ex.StackTrace);
            }
            return res;
        }

        /// <summary>
        /// This overload differs only in the out list type and handles errors the same way.
        /// </summary>
        public OBPMRESULT GetModuleList(out List<ModulelInfoStruct> ModuleIdnames)
        {
            ModuleIdnames = new List<ModulelInfoStruct>();
            OBPMRESULT res = new OBPMRESULT();
            try
            {
                res = m_obpmModel.OfflineModelHandle.GetModuleList(out ModuleIdnames);
            }
            catch (Exception ex)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error obtaining module list." + CHECKLOGSINFO);
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error obtaining module list.", ex.Message + "\r\n" + ex.StackTrace);
            }
            return res;
        }

        public OBPMRESULT GetCalibrationData(uint moduleID, CALIBDATATYPE calReadType, out IModuleData pidModuleData)
        {
            // Stays null if the model throws before assigning it.
            pidModuleData = null;
            OBPMRESULT res = new OBPMRESULT();
            try
            {
                res = m_obpmModel.OfflineModelHandle.GetCalibrationData(moduleID, calReadType, out pidModuleData);
            }
            catch (Exception ex)
            {
                // Failures here carry FAILED_GET_CAL_DATA and name the module: for module 5 the
                // message is "Error getting calibration data for module 5." followed by the logs
                // hint.
                res.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_GET_CAL_DATA, "Error getting calibration data for module " + moduleID + "." + CHECKLOGSINFO);
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error getting calibration data for module " + moduleID, ex.Message + "\r\n" + ex.StackTrace);
            }
            return res;
        }

        public OBPMRESULT SetCalibrationData(uint moduleID, IModuleData pidModuleData)
        {
            OBPMRESULT res = new OBPMRESULT();
            try
            {
                res = m_obpmModel.OfflineModelHandle.SetCalibrationData(moduleID, pidModuleData);
            }
            catch (Exception ex)
            {
                // Mirrors the get path, but with FAILED_SET_CAL_DATA.
                res.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_SET_CAL_DATA, "Error setting calibration data for module " + moduleID + "." + CHECKLOGSINFO);
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error setting calibration data for module " + moduleID, ex.Message + "\r\n" + ex.StackTrace);
            }
            return res;
        }

        public OBPMRESULT ReadCapabilityInfo(uint moduleID, string moduleName, out CapabilityData capabilityInfo)
        {
            // Stays null if the model throws before assigning it.
            capabilityInfo = null;
            OBPMRESULT res = new OBPMRESULT();
            try
            {
                res = m_obpmModel.OfflineModelHandle.ReadCapabilityInfo(moduleID, moduleName, out capabilityInfo);
            }
            catch (Exception ex)
            {
                res.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error reading capability of module " + moduleID + "." + CHECKLOGSINFO);
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, "Error reading capability of module " + moduleID, ex.Message + "\r\n" + ex.StackTrace);
            }
            return res;
        }

        /// <summary>
        /// Unlike the methods above, this has no try/catch, so any exception from the model reaches
        /// the caller.
        /// </summary>
        public void SwitchCapabilityID(uint CapID)
        {
            m_obpmModel.OfflineModelHandle.SwitchCapabilityID(CapID);
        }

        public uint GetCapabilityID()
        {
            // Passes straight through, so the value is whatever capability ID the model currently
            // holds.
            return m_obpmModel.OfflineModelHandle.GetCapabilityID();
        }
    }
}
