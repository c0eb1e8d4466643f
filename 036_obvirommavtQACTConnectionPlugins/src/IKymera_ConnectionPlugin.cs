namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using obviro.mm.avt.QACT.ConnectionManager;
    using obviro.mm.avt.QACT;

    /// <summary>
    /// Describes one endpoint terminal. usTermID follows the terminal ID format in
    /// StreamEPConstants.
    /// </summary>
    public struct structTerminal
    {
        public UInt16 usTermNum;
        public UInt16 usTermID;
        public UInt16 usEndType;
        public String szTermName;
    }

    /// <summary>
    /// Describes one connection between two terminals: Source is the sending end and Snk the
    /// receiving end.
    /// </summary>
    public struct structConnection
    {
        public UInt16 ID;
        public UInt16 Source;
        public UInt16 Snk;
    }

    /// <summary>
    ///   Kymera connection plugin interface.
    /// </summary>
    public interface IKymera_ConnectionPlugin : IBaseConnectionPlugin, IDisposable
    {
        /// <summary>
        /// syschangeevent is passed by ref and may hold several EOBPMSystemEvent flags at once.
        /// </summary>
        CPResult GetSystemEvent( ref EOBPMSystemEvent syschangeevent );
        /// <summary>
        /// Sends the GET_CAPABILITIES_IDs(OPMSG_COMMON_ID_GET_CAPABILITY_VERSION) Cmd to Kymera
        /// </summary>
        /// <param name="capList">Output Parameter</param>
        /// <returns>CPResult</returns>
        CPResult GetAvailableCapabilities( out List<UInt32> capList );
        /// <summary>
        /// Gets the operator list (mapping between opid and cap id)
        /// </summary>
        /// <param name="opMap">Dictionary containing the opid as key and capability id as value</param>
        /// <returns></returns>
        CPResult GetOperatorList( out Dictionary<UInt32, UInt32> opMap );
        /// <summary>
        /// Gets the list of connections between the operators 
        /// </summary>
        /// <param name="mapConnections">Output Parameter</param>
        /// <param name="OpID">Operator ID corresponding to which connection list is to be retrieved</param>
        /// <returns>CPResult</returns>
        CPResult GetConnectionList( out Dictionary<UInt32, structConnection> mapConnections, UInt16 OpID = 0 );
        /// <summary>
        /// Get the endpoint device type and configuration
        /// </summary>
        /// <param name="endpointiD">EndpointID for which info is required</param>
        /// <param name="listEndInfo">Output Parameter</param>
        /// <returns></returns>
        CPResult GetEndpointInfo( UInt32 endpointiD, out List<UInt32> listEndInfo );
        /// <summary>
        /// Get the KYMERA version
        /// </summary>
        /// <param name="strKymeraBuild">Output Parameter</param>
        /// <param name="strKymeraVersion">Output Parameter</param>
        /// <returns>CPResult</returns>
        CPResult GetKymeraVersion( out String strKymeraBuild, out String strKymeraVersion );
        /// <summary>
        /// Enable/Disable the profiler state
        /// </summary>
        /// <param name="bEnable">Enable Profiler</param>
        /// <returns></returns>
        CPResult SetProfilerState( Boolean bEnable );
        /// <summary>
        /// Get the memory usage of Kymera 
        /// </summary>
        /// <param name="strMemoryUsage"></param>
        /// <returns></returns>
        CPResult GetMemoryUsage( out String strMemoryUsage, out int hCur, out int hSize, out int hMin, out int pCur, out int pSize, out int pMin );
        /// <summary>
        /// Reads the MIPS for a given operator ID
        /// </summary>
        /// <param name="opID"></param>
        /// <param name="strMIPS"></param>
        /// <returns></returns>
        CPResult ReadMIPS( UInt32 opID, out String strMIPS, out double mcps, out double free );
        /// <summary>
        /// Get the UCID and PSID for the specified operator
        /// </summary>
        /// <param name="opID">Operator ID</param>
        /// <param name="UCID">Output Parameter</param>
        /// <param name="PSID">Output Parameter</param>
        /// <returns>CPResult</returns>
        CPResult GetUseCaseID( UInt32 opID, out UInt32 UCID, out UInt32 PSID );
        /// <summary>
        /// Set the UCID of the specified operator
        /// </summary>
        /// <param name="opID">Operator ID to set UCID on, 1 for all operators</param>
        /// <param name="UCID">Use Case ID to be set</param>
        /// <returns>CPResult</returns>
        CPResult SetUseCaseID( UInt32 opID, UInt32 UCID );
        /// <summary>
        /// Reads the licensing information on the target
        /// </summary>
        /// <param name="listLicense">list of 16 bit mini license requests</param>
        /// <param name="licenstatus">Output Parameter</param>
        /// <returns></returns>
        CPResult GetLicensing( List<UInt32> listLicense, ref String licenstatus );
        /// <summary>
        /// Reads the version of specified operator ID
        /// </summary>
        /// <param name="opID">Operator ID</param>
        /// <param name="major">Output Parameter</param>
        /// <param name="minor">Output Parameter</param>
        /// <returns>CPResult</returns>
        CPResult ReadVersion( UInt32 opID, out String major, out String minor );
        /// <summary>
        /// Reads the statistics of the specified operator
        /// </summary>
        /// <param name="opID">Operator ID</param>
        /// <param name="count">Number of arguments </param>
        /// <param name="listStatistics">Output Parameter</param>
        /// <returns>CPResult.Failure or CPResult.Successful</returns>
        CPResult ReadStatistics( UInt32 opID, UInt32 count, out List<UInt32> listStatistics );

        /// <summary>
        /// Reads the parameter(s) of a specified operator 
        /// </summary>
        /// <param name="opID">Operator to be read</param>
        /// <param name="listParameters">List contains the parameters to be read from the operator</param>
        /// <param name="count">Number of parameters to be read</param>
        /// <param name="offset">Parameter Read Offset (default is 0)</param>
        /// <returns>CPResult.Failure or CPResult.Successful</returns>
        CPResult ReadParam( UInt32 opID, out List<UInt32> listParameters, UInt16 count, UInt16 offset = 0 );
        /// <summary>
        /// Reads the default parameter(s) of the operator
        /// </summary>
        /// <param name="opID">Operator ID</param>
        /// <param name="listDefParameters">Output Parameter</param>
        /// <param name="count">Number of default parameters to be read</param>
        /// <param name="offset">Parameter Offset (Default is 0)</param>
        /// <returns>Returns defaults list of the specified operator</returns>
        CPResult ReadDefaults( UInt32 opID, out List<UInt32> listDefParameters, UInt16 count, UInt16 offset = 0 );
        /// <summary>
        /// Reads the persistent information on target
        /// </summary>
        /// <param name="capID"></param>
        /// <param name="UCID"></param>
        /// <param name="listPersistentInfo"></param>
        /// <returns></returns>
        CPResult ReadPersistent( UInt32 capID, UInt32 UCID, out List<UInt32> listPersistentInfo );
        /// <summary>
        /// Writes the parameters on target 			
        /// </summary>
        /// <param name="opID">Operator ID</param>
        /// <param name="numBlocks">Number of parameters to be auto incremented</param>
        /// <param name="listParam">List containing the parameters list</param>
        /// <param name="bResetToDefaults">Parameter to determine SET or RESET parameters</param>
        /// <returns>CPResult.Failure or CPResult.Successful</returns>
        CPResult WriteParam( UInt32 opID, UInt32 numBlocks, List<UInt32> listParam, Boolean bResetToDefaults = false );
        /// <summary>
        /// Writes the persistent information on the target
        /// </summary>
        /// <param name="capID"></param>
        /// <param name="UCID"></param>
        /// <param name="listPersistentInfo"></param>
        /// <returns></returns>
        CPResult WritePersistent( UInt32 capID, UInt32 UCID, List<UInt32> listPersistentInfo );
        /// <summary>
        /// Sets the control command to specified operator(s)
        /// </summary>
        /// <param name="OpID">Operator ID to set control ( If 1, control is set on all operators)</param>
        /// <param name="ctrlCmdID">Control command ID to be set</param> 
        /// <param name="usValue">Value corresponding to the control command ID</param>        
        /// <returns>CPResult</returns>
        CPResult SetControlCmd( UInt32 OpID, UInt16 ctrlCmdID, UInt16 usValue, Boolean bIsDisableOverrideCmd );
        /// <summary>
        /// Setting the control with Opcdoe 0x2002
        /// </summary>
        /// <param name="OpID"></param>
        /// <param name="listCmdData"></param>
        /// <returns></returns>
        CPResult SetControlCmd( UInt32 OpID, List<UInt32> listCmdData );
        /// <summary>
        /// Write data into device at specified address
        /// </summary>
        /// <param name="Address">Device Address to be write at</param>
        /// <param name="data">Input data in List<UInt32> format</param>
        /// <returns>Returns Failure or Successful</returns>
        CPResult WriteMemory( UInt32 Address, List<UInt32> data );
        /// <summary>
        /// Read data from the device of the specified format
        /// </summary>
        /// <param name="Address">Device Address to be read</param>
        /// <param name="length">Length to be read</param>
        /// <param name="memdata">Output Parameter</param>
        /// <returns>Returns Failure or Successful</returns>
        CPResult ReadMemory( UInt32 Address, UInt32 length, out List<UInt32> memdata );
        /// <summary>
        /// Returns the chip version on target, will be 0 in case of transporters which doesn't
        /// secure a connection to the target.
        /// </summary>
        /// <param name="chipversion">Chip Version of target.</param>
        /// <returns>Returns Failure or Successful</returns>
        CPResult GetChipVersion( ref ushort chipversion );
        /// <summary>
        /// Returns the chip name on target, will be NONE in case of transporters which doesn't
        /// secure a connection to the target.
        /// </summary>
        /// <param name="chipname">Chip Name of target.</param>
        /// <returns>Returns Failure or Successful</returns>
        CPResult GetChipName( ref string chipname );
        /// <summary>
        /// Returns the FW version on target, only important for CSR8x10x chips.
        /// </summary>
        /// <param name="firmwareversion">Firmware Version of target</param>
        /// <returns>Returns Failure or Successful</returns>
        CPResult GetFirmwareVersion( ref string firmwareversion );
        /// <summary>
        /// Returns whether device is Ready to respond, some drivers might timed out and needs Refresh
        /// </summary>
        /// <param name="strDeviceError">Error string when device cannot respond</param>
        /// <returns>Returns true if device is ready else false.</returns>
        Boolean IsDeviceReady( ref string strDeviceError );
        /// <summary>
        /// Gets the feature list and license info from target and uploads it onto the 
        /// in memory file system
        /// </summary>
        /// <param name="moduleID">ID of the module from which the feature list is fetched</param>
        /// <param name="listLicenseInfo">License information of the module</param>
        /// <param name="bHasLicense">determines if module has license</param>
        void GetFeatureList( UInt32 moduleID, out List<UInt32> listLicenseInfo, ref Boolean bHasLicense );
    }
}
