using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ConfigManager;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.OBPM.Model;
using obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin;

namespace obviro.mm.avt.OBPM.Controller
{
    /// <summary>
    /// Provides APIs to access online data.
    /// </summary>
    public interface IDataAccess
    {
        /// <summary>
        /// For getting OPID to vDSPModule mapping.
        /// </summary>
        Dictionary<uint, uint> OPIDModuleIDMap { get;}

        /// <summary>
        /// For getting EPID to terimanal mapping.
        /// </summary>
        Dictionary<uint, structTerminal> EPIDTermMap { get; }

        /// <summary>
        /// For getting OPID connections mapping.
        /// </summary>
        Dictionary<uint, structConnection> OPIDConnectionMap { get; }

        /// <summary>
        /// For getting OPID statistics mapping.
        /// </summary>
        Dictionary<uint, com.obviro.mm.avt.qact.OBPMSessionManager.StatisticsData> OPIDStatisticsDataMap { get; }
        
        /// <summary>
        /// Get list of operator IDs to tune for.
        /// </summary>
        List<uint> OPIDList { get; }

        /// <summary>
        /// API to read modulelist from Target in online mode.
        /// </summary>
        OBPMRESULT GetModuleListRTC(out IList<IModuleInfo> moduleList);

        /// <summary>
        /// API to read list of operators in the model in online mode
        /// </summary>
        OBPMRESULT GetModelListRTC(List<uint> moduleIds, out Dictionary<uint, string> moduleIdNames);

        /// <summary>
        /// API to read calibration data from Target.
        /// </summary>
        OBPMRESULT GetCalibrationDataRTC(uint moduleID, com.obviro.mm.avt.qact.OBPMSessionManager.CALIBDATATYPE calReadType, out FeaturePlugin.IModuleData pidModuleData);

        /// <summary>
        /// API to read calibration data from saved RTC workspace in offline mode.
        /// </summary>
        OBPMRESULT GetCalibrationData(uint moduleID, com.obviro.mm.avt.qact.OBPMSessionManager.CALIBDATATYPE calReadType, out FeaturePlugin.IModuleData pidModuleData);

        /// <summary>
        /// API to write calibration data to Target.
        /// </summary>
        OBPMRESULT SetCalibrationDataRTC(uint moduleID, FeaturePlugin.IModuleData pidModuleData);

        /// <summary>
        /// Name of the device Connected to.
        /// </summary>
        string ConnDevicename { get; }
        
        /// <summary>
        /// API to switch the active Operator instance used in online mode.
        /// </summary>
        void SwitchOperator(uint operatorID);
        
        /// <summary>
        /// API to get active operator ID.
        /// </summary>
        uint GetCurOperatorID();

        /// <summary>
        /// API to read capability information of the module.
        /// </summary>
        OBPMRESULT ReadCapabilityInfoRTC(uint moduleID, out com.obviro.mm.avt.qact.OBPMSessionManager.CapabilityData capabilityInfo, out uint UCID);

        /// <summary>
        /// API to read modulelist id and names
        /// </summary>
        OBPMRESULT GetModelListInfo(Dictionary<uint, uint> opIDModuleIDMap, out List<ModuleItemInfo> modulesInfolist);

        /// <summary>
        /// API to read statistics.
        /// </summary>
        OBPMRESULT GetStatistics(uint moduleID, out Dictionary<uint, byte[]> PID_StatDataMap);

        /// <summary>
        /// API to read MIPS information.
        /// </summary>
        OBPMRESULT GetMIPS(uint moduleID, out string strMIPS);

        /// <summary>
        /// API to read Memory Information.
        /// </summary>
        OBPMRESULT ReadMemoryUsage(out string strMemory);
    }
}
