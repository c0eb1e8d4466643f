using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;

namespace obviro.mm.avt.OBPM.Controller
{
    // Interface for Kymera related APIs.
    public interface IKymeraCommands
    {
        OBPMRESULT ReadDeviceInfo(out com.obviro.mm.avt.qact.OBPMSessionManager.KymeraDeviceInfo kymeradevinfo);
        /// <summary>
        /// The Show and Monitor flags switch what the monitoring reports.
        /// </summary>
        void StartMonitorDSP();                                     // Start monitoring DSP.

        void ShowMemoryUsage(bool bShow);                           // Flag to display memory statistics.
        void ShowMIPS(bool bShow);                                  // Flag to display MIPS.
        void MonitorStatistics(bool bMonitorStat);                  // Flag to monitor Module statistics.
        /// <summary>
        /// Reports the flag last set by MonitorStatistics.
        /// </summary>
        bool GetMonitorStatisticStatus();
        void SetMonitoringRefreshRate();                            // Set monitoring refresh rate

        OBPMRESULT ShowMemoryCommands();

        // Read persistence memory from target
        OBPMRESULT ReadPersistence(ushort moduleID, bool bUpdateDSPCurrent);
        // Write persistence memory to target
        OBPMRESULT WritePersistence(ushort moduleID, bool bWriteAllParam);
        /// <summary>
        /// Writes persistence data for every operator, not just one module.
        /// </summary>
        OBPMRESULT WritePersistenceAllOperators();
        
         /// <summary>
        /// API to show Capability View
        /// </summary>
        OBPMRESULT ShowCapabilityView(string stOperatorID);

        /// <summary>
        /// Sends an override control command, named by symbol and command string, to one module.
        /// </summary>
        OBPMRESULT SendOverrideCtrlCommand(uint moduleID, string ctrlSymbol, string ctrlCmd);

        /// <summary>
        /// Gets the control symbols with their command values, plus the statistic symbol values,
        /// used by SendOverrideCtrlCommand.
        /// </summary>
        OBPMRESULT GetOverrideCtrlStringInfo(uint moduleID, out Dictionary<string, Dictionary<string, ushort>> ctrlStringsValueMap, out Dictionary<string, ushort> StatsymBolValueMap);

        OBPMRESULT SendCtrlMsgCommand(uint moduleID, List<uint> listCmdValues);
    }
}
