/*
 * Finds, loads and hosts a codec plugin, then routes the host-side calls that the plugin and the
 * application make to each other. The InitCodecPluginHost overloads search every DLL under
 * Plugin\CodecPlugin next to the executing assembly and take the first concrete class that
 * implements ICodecPlugin, derives from BaseCodecPlugin and accepts the codec name. They then call
 * InitializePlugin(this), so the plugin holds this object as its host. The handle properties
 * return this object, or the register communicator, typed as one of the narrower host interfaces.
 * Calibration, PPData, property and profile calls are passed to the injected
 * ICodecPluginDataProcessor, while view, topology and tuning calls go to the handles of
 * m_PluginRef, of m_PluginRefRTC, or to m_adieRegCommunicator. An init overload must succeed
 * before any member that reads m_PluginRef without a null check, and ParseWorkspaceFile must run
 * before SaveWorkspaceFile writes anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using obviro.mm.avt.FeaturePluginHost;
using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Xml;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.FeaturePlugin;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using QACT_v3.CodecPluginHost;
using obviro.mm.avt.Diagnostics.Logging;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;
using IRegisterCommunicator = QACT_v3.CodecPluginHost.IADIERegisterCommunicator;
using System.Drawing;
using obviro.mm.avt.QACT.Model;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using PropertyData = obviro.mm.avt.CodecPlugin.PropertyData;
using IModuleData = obviro.mm.avt.FeaturePlugin.IModuleData;
using obviro.mm.avt.DiffMergeEngineNS;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin;
using obviro.mm.avt.CP_Framework.Utilities;

namespace obviro.mm.avt.CodecPluginHost
{
    public class QACTCodecPluginHost : ICPH_WHSTuning,
                                       ICPH_WHSCalibrationData,
                                       ICodecPluginHost,
                                       ICPH_CodecPathDesigner,
                                       ICPH_CDSPTopologyData,
                                       ICPH_WDSPTuning         
    {
        #region Members
        /// <summary>
        /// Tag passed to every logger call made by this class.
        /// </summary>
        private const string LOG_TAG = "CodecPluginHost";
        /// <summary>
        /// Set by ParseWorkspaceFile and read by the parameterless SaveWorkspaceFile. While it is
        /// empty, no workspace has been browsed and that save returns true without writing.
        /// </summary>
        private string m_browsedWorkspaceFilePath = string.Empty;
        /// <summary>
        /// Key handed to Utilities.DecryptFile when reading workspaces and to Utilities.EncryptFile
        /// when saving version 7 and later. Because both paths use this one constant, a file this
        /// class encrypts can be read back by ParseWorkspaceFile.
        /// </summary>
        private const string m_wspPassword = "<WORKSPACE_PASSWORD>";
        /// <summary>
        /// Assigned Logger.Instance in the constructor. The workspace methods call Logger.Instance
        /// directly instead of using this field.
        /// </summary>
        private ILogger _logger;
        
        /// <summary>
        /// Fixed at construction and reported by IsTargetConnected; nothing else in this class
        /// reads it.
        /// </summary>
        private bool m_isTargetConnected;
        /// <summary>
        /// Only the two-argument constructor sets this. A host built with the one-argument
        /// constructor leaves it null, so every forwarding member below depends on the second
        /// constructor having been used.
        /// </summary>
        private ICodecPluginDataProcessor m_codecPluginDataProcessor;

        /// <summary>
        /// Set true when an InitCodecPluginHost overload succeeds, and also when
        /// GetRegisterTuningControl loads an RTC plugin on its own. SaveWorkspaceFile(string)
        /// writes nothing while it is false.
        /// </summary>
        private bool m_isPluginInitialized;
        /// <summary>
        /// Becomes true after ParseWorkspaceFile has run with a plugin present. It is a
        /// precondition for SaveWorkspaceFile(string), which returns true without writing until
        /// then.
        /// </summary>
        private bool m_workspaceFileBrowsed;
        /// <summary>
        /// Main plugin for topology, path designer, WHS, WDSP and static definitions. It stays null
        /// until an init overload finds a matching plugin.
        /// </summary>
        private ICodecPlugin m_PluginRef;
        /// <summary>
        /// Plugin that GetRegisterTuningControl hands to the register communicator. Depending on
        /// how init went, it is the same object as m_PluginRef, a second plugin initialized with
        /// this host, or null until GetRegisterTuningControl resolves it lazily.
        /// </summary>
        private ICodecPlugin m_PluginRefRTC;
        /// <summary>
        /// Cached result of GetCodecTableDefinitions, taken from the main plugin right after
        /// InitializePlugin; exposed through CodecTableXmlDefinitions.
        /// </summary>
        private XmlNode m_codecTableXmlDefinitions;
        /// <summary>
        /// Obtained from ADIERegisterCommunicatorFactory in the connection-aware init overloads.
        /// While null, the path visualizer and register tuning handles are null and
        /// GetRegisterTuningControl returns a failure.
        /// </summary>
        private IRegisterCommunicator m_adieRegCommunicator;

        /// <summary>
        /// Returns this object typed as ICPH_WHSTuning, so callers can reach the explicit interface
        /// members below, which are not visible on the class type.
        /// </summary>
        public ICPH_WHSTuning cphWHSTuningHandle
        {
            get
            {
                return this;
            }
        }

        public ICPH_WHSCalibrationData cphWHSCalibrationDataHandle
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// True when the loaded plugin exposes a WHS calibration data handle. m_PluginRef is read
        /// without a null check, so call this only after initialization.
        /// </summary>
        public Boolean IsWHSDataViewSupported()
        {
            if (m_PluginRef.WHSCalibrationDataHandle == null)
                return false;

            return true;
        }

        /// <summary>
        /// Gets all WHSModuleDefinitions from the Codec plugin
        /// </summary>
        /// <param name="moduleDefinitionsList">Out parameter. Gets filled with the list of module definitions coming from the Codec Plugin</param>
        /// <returns>Result of the request to the Codec Plugin</returns>
        public CPResult GetAllWHSModuleDefinitionsFromPlugin(out IList<IModuleDefinition> moduleDefinitionsList)
        {
            // Preset error returned when there is no plugin or no WHS tuning handle. In that case
            // the out list stays null; otherwise both the result and the list come from the plugin
            // session.
            CPResult cpResult = new CPResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "No WHS Tuning Handle Present on the CodecPlugin");
            moduleDefinitionsList = null;
            if (m_PluginRef == null || m_PluginRef.WHSTuningHandle == null)
                return cpResult;

            cpResult = m_PluginRef.WHSTuningHandle.GetDefinitionsFromSession(out moduleDefinitionsList);

            return cpResult;
        }

        public CPResult GetWHSCalibrationView(CALIBRATION_MODE calibrationMode, out System.Windows.Controls.Control calibrationView)
        {
            CPResult cpResult = new CPResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "No WHS Tuning Handle Present on the CodecPlugin");
            // Without a plugin or WHS tuning handle, the view stays null and the preset error
            // result is returned unchanged.
            calibrationView = null;
            if (m_PluginRef != null && m_PluginRef.WHSTuningHandle != null)
            {
                cpResult = m_PluginRef.WHSCalibrationDataHandle.GetCalibrationView(calibrationMode, out calibrationView);
            }

            return cpResult;
        }

        /// <summary>
        /// Does nothing when no plugin or WHS tuning handle is loaded.
        /// </summary>
        public void RefreshWHSCalibrationView()
        {
            if (m_PluginRef != null && m_PluginRef.WHSTuningHandle != null)
            {
                m_PluginRef.WHSCalibrationDataHandle.RefreshCalibrationView();
            }
        }

        public bool CloseWHSCalibrationView()
        {
            // When there is no plugin or handle there is nothing to close, so the method reports
            // true and callers treat the absence as a successful close.
            if (m_PluginRef != null && m_PluginRef.WHSTuningHandle != null)
            {
                bool retVal = m_PluginRef.WHSCalibrationDataHandle.CloseCalibrationView();
                return retVal;
            }
            return true;
        }

        /// <summary>
        /// Refreshes the WHS calibration views of a module
        /// </summary>
        /// <param name="moduleId">Id of the module whose views are refreshed</param>
        public void RefreshWHSCalibrationViewForModule(uint moduleId)
        {
            // The refresh goes through the data processor with DSP_TYPE.WHS, not through the
            // plugin handle, so it works only when a processor was injected.
            m_codecPluginDataProcessor.RefreshCalibrationViews(DSP_TYPE.WHS, moduleId);
        }

        #region ICPH_WHSTuning interface
        /// <summary>
        /// Explicit implementation, reachable only through an ICPH_WHSTuning reference such as
        /// cphWHSTuningHandle. It returns the processor's WHS index list for the table.
        /// </summary>
        bool ICPH_WHSTuning.GetAllIndices(uint tableId, out IList<Indices> indicesList)
        {
            return m_codecPluginDataProcessor.GetAllWHSDataIndices(tableId, out indicesList);
        }

        /// <summary>
        /// Adds a new entry of PPData Into the Codec Graph
        /// </summary>
        /// <param name="tableId">TableId Where the data to be added</param>
        /// <param name="ids">Indices Properties to identify where the data resides</param>
        /// <param name="payload">The payload should be added</param>
        /// <returns>Returns true/false on success/normal failure. Exception Object will be thrown if any unexpected occurs</returns>
        bool ICPH_WHSTuning.AddCalData(uint tableId, Indices ids, byte[] payload)
        {
            // AddCalData and SetCalData differ only in the last argument. Here it is true, the
            // same parameter the public SetCalData calls CreateIfNotExists, so a missing entry may
            // be created.
            return m_codecPluginDataProcessor.SetCalData(tableId, ids, payload, true);
        }

        /// <summary>
        /// Sets the PPData in to the Codec Graph at a particular index position
        /// </summary>
        /// <param name="tblId">TableId of where the PPdata to be set</param>
        /// <param name="ids">Indices Properties to identify where the data resides</param>
        /// <param name="payload">The payload should be set</param>
        /// <returns>Returns true/false on success/normal failure. Exception Object will be thrown if any unexpected occurs</returns>
        bool ICPH_WHSTuning.SetCalData(uint tblId, Indices ids, byte[] payload)
        {
            // Passes false for the create-if-missing flag, unlike AddCalData, which passes true.
            return m_codecPluginDataProcessor.SetCalData(tblId, ids, payload, false);
        }

        /// <summary>
        /// Gets the PPData from the Codec Graph
        /// </summary>
        /// <param name="tblId">TableId of where the PPdata to be obtained</param>
        /// <param name="ids">Indices Properties to identify where the data resides</param>
        /// <param name="payload">The data will be returned in this variable</param>
        /// <returns>Returns true/false on success/normal failure. Exception Object will be thrown if any unexpected occurs</returns>
        bool ICPH_WHSTuning.GetCalData(uint tblId, Indices ids, out byte[] payload)
        {
            // Forwards to the processor's GetCalData; payload comes back through the out
            // parameter.
            return m_codecPluginDataProcessor.GetCalData(tblId, ids, out payload);
        }

        /// <summary>
        /// Deletes the PPData in the Codec Graph
        /// </summary>
        /// <param name="tblId">TableId of where the PPdata to be Deletd</param>
        /// <param name="ids">Indices Properties to identify where the data resides</param>
        /// <returns>Returns true/false on success/normal failure. Exception Object will be thrown if any unexpected occurs</returns>
        bool ICPH_WHSTuning.DeleteCalData(uint tblId, Indices ids)
        {
            // Forwards removal of the entry at these indices to the processor.
            return m_codecPluginDataProcessor.DeleteCalData(tblId, ids);
        }

        bool ICPH_WHSTuning.GetAllModuleDefinitionsList(out IList<IModuleDefinition> moduleDefinitionsList)
        {
            // The ICPH_WHSCalibrationData version below forwards to the same processor call, so
            // both interfaces return the same module list.
            return m_codecPluginDataProcessor.GetAllWHSModulesList(out moduleDefinitionsList);
        }

        /// <summary>
        /// Set the Update Information of a module
        /// </summary>
        /// <param name="actionType">Type of Action performed with the module</param>
        /// <param name="moduleDefinition">Module to be updated</param>
        /// <returns>Returns true/false on success/normal failure. Exception Object will be thrown if any unexpected occurs</returns>
        bool ICPH_WHSTuning.SetUpdatedModuleInfo(ACTION_TYPE actionType, IModuleDefinition moduleDefinition)
        {
            // Reports an added, changed or removed WHS module to the processor; the action type
            // selects which.
            return m_codecPluginDataProcessor.SetUpdatedWHSModuleInfo(actionType, moduleDefinition);
        }


        #endregion //ICPH_WHSTuning interface

        #region ICPH_WHSCalibrationData interface
        /// <summary>
        /// Same forwarding as the public GetAllExistingDataInTable, exposed through the WHS
        /// calibration data interface.
        /// </summary>
        bool ICPH_WHSCalibrationData.GetAllExistingDataInTable(UInt32 tableId,  out IEnumerator<CodecPPData> codecPPDataEnumerator)
        {
            return m_codecPluginDataProcessor.GetAllExistingDataInTable(tableId, out codecPPDataEnumerator);
        }

        byte[] ICPH_WHSCalibrationData.GetCalibrationData(uint tableId, Indices indices)
        {
            // Turns the processor's bool-plus-out result into one return value. Any failure from
            // GetCalData becomes null, so callers test for null instead of a flag.
            byte[] payLoad;

            if (m_codecPluginDataProcessor.GetCalData(tableId, indices, out payLoad))
                return payLoad;

            return null;
        }

        bool ICPH_WHSCalibrationData.SetCalibrationData(UInt32 tableId, CodecPPData codecPPData)
        {
            // Unpacks the CodecPPData into its Indices and PayLoad and passes false for the create
            // flag, so this path does not use the create mode that AddCalData uses.
            return m_codecPluginDataProcessor.SetCalData(tableId, codecPPData.Indices, codecPPData.PayLoad, false);
        }

        bool ICPH_WHSCalibrationData.GetModuleDefinition(uint moduleId, out IModuleDefinition moduleDefinition)
        {
            // Looks up a single WHS module by id through the processor.
            return m_codecPluginDataProcessor.GetWHSModuleDefinition(moduleId, out moduleDefinition);
        }

        bool ICPH_WHSCalibrationData.GetAllModuleDefinitionsList(out IList<IModuleDefinition> moduleDefinitionsList)
        {
            return m_codecPluginDataProcessor.GetAllWHSModulesList(out moduleDefinitionsList);
        }

        bool ICPH_WHSCalibrationData.GetIndexName(uint indexId, TABLE_INDEX indexType, out string indexName)
        {
            // Resolves a readable name for an index value of the given index type.
            return m_codecPluginDataProcessor.GetWHSIndexName(indexId, indexType, out indexName);
        }

        FPResult ICPH_WHSCalibrationData.GetCalibrationView(CALIBRATION_MODE calibrationMode, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewControl calViewControl)
        {
            // Builds the view context from the current CodecVersion name, which stays "UNKNOWN"
            // until an init overload copies the plugin version, together with the calibration mode
            // and 0. The request is then routed to the processor as a WHS view.
            ICalViewDataContext calViewDataContext = new QACT.Controller.CalibrationViewDataContext(this.CodecVersion.Name, calibrationMode, 0);
            return m_codecPluginDataProcessor.GetCalibrationView(DSP_TYPE.WHS, calViewDataContext, indices, moduleData, out calViewControl);
        }
  
        #endregion //ICPH_WHSCalibrationData interface


        #region ICodecPluginHost members
        /// <summary>
        /// The constructor overwrites this initializer's value.
        /// </summary>
        private Guid m_CodecID = CPHUtils.CPH_ID_QACT;

        private VersionInfo m_CodecVersion = new VersionInfo("UNKNOWN", 1, 0, 0);

        /// <summary>
        /// Only stores state; no plugin is loaded until an InitCodecPluginHost overload runs.
        /// </summary>
        public QACTCodecPluginHost(bool isTargetConnected)
        {
            _logger = Logger.Instance;

            m_isTargetConnected = isTargetConnected;
            // Replaces the initializer's value with a fixed GUID, so CodecIdentifier returns this
            // same GUID on every instance.
            m_CodecID = new Guid("B269CD0C-2E06-45A2-89EE-BC8E96E1FC7B");
            m_CodecVersion = new VersionInfo("UNKNOWN", 1, 0, 0);
        }

        /// <summary>
        /// Chains to the one-argument constructor first, then stores the data processor that the
        /// forwarding members depend on.
        /// </summary>
        public QACTCodecPluginHost(bool isTargetConnected, ICodecPluginDataProcessor codecPluginDataProcessor)
            : this(isTargetConnected)
        {
            m_codecPluginDataProcessor = codecPluginDataProcessor;
        }

        /// <summary>
        /// Init without a target connection: no register communicator is requested, so
        /// m_adieRegCommunicator and m_PluginRefRTC keep whatever values they had. If no plugin
        /// matches, it returns false and leaves all state untouched.
        /// </summary>
        public virtual Boolean InitCodecPluginHost(String codecName)
        {
            ICodecPlugin codecPlugin = GetSuitableCodecPluginBasedOnName(codecName);

            if (codecPlugin == null)
                return false;

            m_PluginRef = codecPlugin;
            // InitializePlugin runs first so the plugin already holds this host when
            // GetCodecTableDefinitions and CodecVersion are read from it.
            m_PluginRef.InitializePlugin(this);
            m_codecTableXmlDefinitions = m_PluginRef.GetCodecTableDefinitions();
            m_isPluginInitialized = true;
            m_CodecVersion = m_PluginRef.CodecVersion;
            return true;
        }

        /// <summary>
        /// Init for an MSM connection. It finds the main plugin by name, asks the register
        /// communicator which plugin suits ADIE RTC, and picks the RTC plugin depending on whether
        /// both plugins carry the same codec name.
        /// </summary>
        public bool InitCodecPluginHost(String codecName, IMSM_ConnectionPlugin baseTargetCommunicator, ref QACT.Controller.QACTRESULT rest)
        {
            //Get CodecPlugin Based on Codec Name
            ICodecPlugin codecPlugin = GetSuitableCodecPluginBasedOnName(codecName);
            if (codecPlugin == null)
                return false;

            ICodecPlugin suitableCodecANALOG_RTC = null;
            QACT.ConnectionManager.CPResult cpResult = null;
            // The factory returns null on failure and reports the reason through cpResult; that
            // reason only shapes the outcome reported in rest.
            m_adieRegCommunicator = ADIERegisterCommunicatorFactory.GetADIERegisterCommunicator(baseTargetCommunicator, out cpResult);

            if (m_adieRegCommunicator != null)
            {
                //Get The Suitable Codec Plugin for Analog RTC
                suitableCodecANALOG_RTC = m_adieRegCommunicator.GetSuitableCodecPlugin();
            }
            else
            {
                _logger.Log(LogMsgTypes.Information, LOG_TAG, "Unable to get ADIE Register Communicator. So, Codec Plugin cannot be initialized");
                // TC_INVALID_COMMAND is turned into the SUCCESS_ADIE_RTC_UNSUPPORTED result in
                // rest, while any other code is only logged and rest is left as passed in. In both
                // cases init continues with the main plugin alone.
                if (cpResult.Code == QACT.ConnectionManager.CPResult.CP_RESULT.TC_INVALID_COMMAND)
                {
                    rest.SetResult(QACT.Controller.RESULT.SUCCESS_ADIE_RTC_UNSUPPORTED, "ADIE RTC not supported with this target");
                }
                else
                {
                    _logger.Log(LogMsgTypes.Information, LOG_TAG, "Unable to get ADIE Register Communicator. So, aborting the process");
                }
            }

            if (codecPlugin != null)
            {
                // With an RTC plugin there are two cases. When its codec name equals the main
                // plugin's, one instance serves both and is initialized once; otherwise both
                // plugins are kept and each is initialized with this host.
                if (suitableCodecANALOG_RTC != null)
                {
                    if (codecPlugin.CodecName == suitableCodecANALOG_RTC.CodecName)
                    {
                        m_PluginRef = codecPlugin;
                        m_PluginRefRTC = m_PluginRef;
                        m_PluginRef.InitializePlugin(this);
                    }
                    else
                    {
                        m_PluginRef = codecPlugin;
                        m_PluginRefRTC = suitableCodecANALOG_RTC;
                        m_PluginRef.InitializePlugin(this);

                        m_PluginRefRTC.InitializePlugin(this);
                    }
                }
                else
                {

                    // No RTC plugin: only the main plugin is initialized, and m_PluginRefRTC is
                    // left for GetRegisterTuningControl to resolve later.
                    m_PluginRef = codecPlugin;
                    m_PluginRef.InitializePlugin(this);

                }

                // Table definitions and version always come from the main plugin, even when a
                // separate RTC plugin was initialized.
                m_codecTableXmlDefinitions = m_PluginRef.GetCodecTableDefinitions();
                m_isPluginInitialized = true;
                m_CodecVersion = m_PluginRef.CodecVersion;
                return true;



            }

            return false;
        }

        /// <summary>
        /// InitCodecPluginHost
        /// </summary>
        /// <param name="codecName"></param>
        /// <param name="baseTargetCommunicator"></param>
        /// <param name="rest"></param>
        /// <returns></returns>
        public Boolean InitCodecPluginHost(String codecName, IWHS_ConnectionPlugin baseTargetCommunicator, ref QACT.Controller.QACTRESULT rest)
        {
            //Get CodecPlugin Based on Codec Name
            ICodecPlugin codecPlugin = GetSuitableCodecPluginBasedOnName(codecName);
            if (codecPlugin == null)
                return false;

            ICodecPlugin suitableCodecANALOG_RTC = null;
            QACT.ConnectionManager.CPResult cpResult = null;
            m_adieRegCommunicator = ADIERegisterCommunicatorFactory.GetADIERegisterCommunicator(baseTargetCommunicator, out cpResult);

            if (m_adieRegCommunicator != null)
            {
                //Get The Suitable Codec Plugin for ANALOG RTC
                suitableCodecANALOG_RTC = m_adieRegCommunicator.GetSuitableCodecPlugin();
            }
            else
            {
                _logger.Log(LogMsgTypes.Information, LOG_TAG, "Unable to get ADIE Register Communicator. So, Codec Plugin cannot be initialized");
                // Same result mapping as the MSM overload: an invalid-command code marks ADIE RTC
                // as unsupported in rest, and other codes are only logged.
                if (cpResult.Code == QACT.ConnectionManager.CPResult.CP_RESULT.TC_INVALID_COMMAND)
                {
                    rest.SetResult(QACT.Controller.RESULT.SUCCESS_ADIE_RTC_UNSUPPORTED, "ADIE RTC not supported with this target");
                }
                else
                {
                    _logger.Log(LogMsgTypes.Information, LOG_TAG, "Unable to get ADIE Register Communicator. So, aborting the process");
                }
            }

            if (codecPlugin != null)
            {
                if (suitableCodecANALOG_RTC != null)
                {
                    // Equal codec names share one plugin instance; different names keep and
                    // initialize two instances.
                    if (codecPlugin.CodecName == suitableCodecANALOG_RTC.CodecName)
                    {
                        m_PluginRef = codecPlugin;
                        m_PluginRefRTC = m_PluginRef;
                        m_PluginRef.InitializePlugin(this);
                    }
                    else
                    {
                        m_PluginRef = codecPlugin;
                        m_PluginRefRTC = suitableCodecANALOG_RTC;
                        m_PluginRef.InitializePlugin(this);

                        m_PluginRefRTC.InitializePlugin(this);
                    }
                }
                else
                {

                    m_PluginRef = codecPlugin;
                    m_PluginRef.InitializePlugin(this);

                }

                // Definitions and version are taken from the main plugin, never from the RTC
                // plugin.
                m_codecTableXmlDefinitions = m_PluginRef.GetCodecTableDefinitions();
                m_isPluginInitialized = true;
                m_CodecVersion = m_PluginRef.CodecVersion;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The directory listing runs before the name check, so the plugin folder is enumerated
        /// even for a null or empty name, which then returns null without loading anything.
        /// </summary>
        internal static ICodecPlugin GetSuitableCodecPluginBasedOnName(String codecName)
        {
            List<String> codecPluginAssemblyPathsList = GetAssemblyPathsList();
            ICodecPlugin tempCodecPlugin = null;

            if (codecName != null && codecName != String.Empty)
            {
                foreach (String codecPluginAssemblyPath in codecPluginAssemblyPathsList)
                {
                    // Each DLL is loaded in the order Directory.GetFiles returns them. The first
                    // one that yields a matching plugin ends the search, so later DLLs are not
                    // loaded.
                    Assembly codecPluginAssembly = Assembly.LoadFrom(codecPluginAssemblyPath);
                    tempCodecPlugin = GetSuitableCodecPlugin(codecPluginAssembly, codecName);
                    if (tempCodecPlugin != null)
                        break;
                }
            }

            return tempCodecPlugin;
        }

        /// <summary>
        /// Creates a fresh, uninitialized instance of each candidate type and returns the first
        /// whose IsSupportedPlugin accepts the name, with null as the second argument. Returns null
        /// when no type in the assembly matches.
        /// </summary>
        internal static ICodecPlugin GetSuitableCodecPlugin(Assembly codecPluginAssembly, String strCodecName)
        {
            // GetTypes and the activation below can throw for an assembly that cannot be
            // inspected, and any exception here ends the caller's whole search.
            Type[] types = codecPluginAssembly.GetTypes();
            foreach (Type type in types)
            {
                // Only concrete classes can be instantiated, so interfaces, structs and abstract
                // bases are skipped.
                if (!type.IsClass || type.IsAbstract)
                    continue;

                Type[] interfaces = type.GetInterfaces();
                foreach (Type inter in interfaces)
                {
                    // The interface is matched by its full name string, not by Type identity.
                    if (inter.FullName == "obviro.mm.avt.CodecPlugin.ICodecPlugin")
                    {
                        try
                        {
                            // The type must have a public parameterless constructor, or the
                            // activation throws and the exception propagates to the caller;
                            // classes that do not derive from BaseCodecPlugin are skipped.
                            BaseCodecPlugin baseCodecPlugin = Activator.CreateInstance(type) as BaseCodecPlugin;
                            if (baseCodecPlugin == null)
                                continue;

                            if (baseCodecPlugin.IsSupportedPlugin(strCodecName, null))
                                return baseCodecPlugin;
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    }
                }
            }
            return null;
        }

        //This method looksup for Assemblies in the Codec Plugin directory and returns all the DLLs and their paths
        public static List<string> GetAssemblyPathsList()
        {
            // Builds the search root from the executing assembly's folder: if the host assembly
            // sits in folder X, DLLs are collected from X\Plugin\CodecPlugin.
            List<string> retValue = new List<string>();

            string currentExecutingFilePath = Assembly.GetExecutingAssembly().Location;

            string codecPluginDLLPath = Path.Combine(Path.GetDirectoryName(currentExecutingFilePath), "Plugin\\CodecPlugin");

            // AllDirectories includes every subfolder, and every DLL is returned, including ones
            // that contain no plugin; the callers filter them by inspecting types.
            string[] dllFilePaths = Directory.GetFiles(codecPluginDLLPath, "*.dll", SearchOption.AllDirectories);

            retValue.AddRange(dllFilePaths);

            return retValue;
        }

        public Boolean IsCodecPluginInitialized
        {
            get { return m_isPluginInitialized; }
        }

        public XmlNode CodecTableXmlDefinitions
        {
            get { return m_codecTableXmlDefinitions; }
        }

        /// <summary>
        /// Static lookup that needs no host instance. It repeats the search of
        /// GetSuitableCodecPluginBasedOnName but only returns the matching plugin's table
        /// definitions. That temporary instance never receives InitializePlugin and is not kept.
        /// </summary>
        public static XmlNode GetCodecTableXmlDefinitionsWithoutInitializing(String codecName)
        {
            string codecPluginDLLPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Plugin\\CodecPlugin");

            string[] dllFilePaths = Directory.GetFiles(codecPluginDLLPath, "*.dll", SearchOption.AllDirectories);
            List<string> codecPluginAssemblyPathsList = new List<string>();
            codecPluginAssemblyPathsList.AddRange(dllFilePaths);

            // Unlike GetSuitableCodecPluginBasedOnName, this loop has no guard for a null or empty
            // name; the name is passed to IsSupportedPlugin as given.
            foreach (String codecPluginAssemblyPath in codecPluginAssemblyPathsList)
            {
                Assembly codecPluginAssembly = Assembly.LoadFrom(codecPluginAssemblyPath);

                Type[] types = codecPluginAssembly.GetTypes();
                foreach (Type type in types)
                {
                    if (!type.IsClass || type.IsAbstract)
                        continue;

                    Type[] interfaces = type.GetInterfaces();
                    foreach (Type inter in interfaces)
                    {
                        if (inter.FullName == "obviro.mm.avt.CodecPlugin.ICodecPlugin")
                        {
                            try
                            {
                                BaseCodecPlugin baseCodecPlugin = Activator.CreateInstance(type) as BaseCodecPlugin;
                                if (baseCodecPlugin == null)
                                    continue;
                                // The first type that accepts the name supplies the result;
                                // returns null after every DLL is checked without a match.
                                if (baseCodecPlugin.IsSupportedPlugin(codecName, null))
                                    return baseCodecPlugin.GetCodecTableDefinitions();
                            }
                            catch (Exception ex)
                            {
                                throw ex;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the fixed GUID set in the constructor.
        /// </summary>
        public Guid CodecIdentifier
        {
            get { return m_CodecID; }
        }

        /// <summary>
        /// Returns "UNKNOWN" 1.0.0 until init or GetRegisterTuningControl copies a plugin version.
        /// </summary>
        public VersionInfo CodecVersion
        {
            get { return m_CodecVersion; }
        }

        /// <summary>
        /// The global property, device and PPData members from here on forward unchanged to the
        /// data processor and return whatever it reports.
        /// </summary>
        public bool GetGlobalPropertyData(UInt32 propertyId, out byte[] globalPropertyData)
        {
            return m_codecPluginDataProcessor.GetGlobalPropertyData(propertyId, out globalPropertyData);
        }

        public bool SetGlobalPropertyData(UInt32 propertyId, byte[] globalPropertyData)
        {
            return m_codecPluginDataProcessor.SetGlobalPropertyData(propertyId, globalPropertyData);
        }

        public bool GetAllExistingDevicesInfo(out IEnumerator<obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions.DeviceDefinition> deviceDefinitionsList)
        {
            return m_codecPluginDataProcessor.GetAllExistingDevicesInfo(out deviceDefinitionsList);
        }

        public bool GetAllExistingDataInTable(UInt32 tableId, out IEnumerator<CodecPPData> codecPPDataEnumerator)
        {
            return m_codecPluginDataProcessor.GetAllExistingDataInTable(tableId, out codecPPDataEnumerator);
        }

        public bool AddCodecPPData(UInt32 tableId, CodecPPData codecPPData)
        {
            return m_codecPluginDataProcessor.AddCodecPPData(tableId, codecPPData);
        }

        public bool DeleteCodecPPData(UInt32 tableId, Indices indices)
        {
            return m_codecPluginDataProcessor.DeleteCodecPPData(tableId, indices);
        }

        public byte[] GetCodecPPData(UInt32 tableId, Indices indices)
        {
            return m_codecPluginDataProcessor.GetCodecPPData(tableId, indices);
        }

        public bool SetCodecPPData(UInt32 tableId, CodecPPData codecPPData)
        {
            return m_codecPluginDataProcessor.SetCodecPPData(tableId, codecPPData);
        }

        /// <summary>
        /// Add Codec profiles
        /// </summary>
        /// <param name="codecProfileList">List of codec profiles to add</param>
        /// <returns>true - If all passed profiles are added successfuly </returns>
        public bool AddCodecProfiles(IList<CodecProfile> codecProfileList)
        {
            // Every profile is attempted even after a failure, and the result is true only if all
            // of them succeeded. An empty list returns true and logs success. Both outcomes are
            // logged at Information level to the main log control.
            bool retVal = true;

            foreach (CodecProfile codecProfile in codecProfileList)
            {
                if (!m_codecPluginDataProcessor.AddCodecData(codecProfile))
                {
                    retVal = false;
                }
            }

            if (retVal)
            {
                _logger.Log(LogMsgTypes.Information, LOG_TAG, "Add Codec Path Data was Successfull.", _logger.MainLogControlId);
            }
            else
            {
                _logger.Log(LogMsgTypes.Information, LOG_TAG, "Unable to add Codec Path Data.", _logger.MainLogControlId);
            }

            return retVal;
        }

        /// <summary>
        /// Set codec profile paylod
        /// </summary>
        /// <param name="codecProfileList">List of codec profiles to set</param>
        /// <returns>true - If all passed profiles are set successfuly </returns>
        public bool SetCodecProfiles(IList<CodecProfile> codecProfileList)
        {
            // Same all-or-nothing reporting as AddCodecProfiles: one failed SetCodecData makes the
            // result false, but the remaining profiles are still set.
            bool retVal = true;

            foreach (CodecProfile codecProfile in codecProfileList)
            {
                if (!m_codecPluginDataProcessor.SetCodecData(codecProfile))
                {
                    retVal = false;
                }
            }

            if (retVal)
            {
                _logger.Log(LogMsgTypes.Information, LOG_TAG, "Set Codec Path Data was Successfull.", _logger.MainLogControlId);
            }
            else
            {
                _logger.Log(LogMsgTypes.Information, LOG_TAG, "Unable to set Codec Path Data.", _logger.MainLogControlId);
            }

            return retVal;
        }

        /// <summary>
        /// Delete codec profiles
        /// </summary>
        /// <param name="codecProfileList">List of codec profile to delete</param>
        /// <returns>true - If all passed profiles are deleted properly </returns>
        public bool DeleteCodecProfiles(IList<CodecProfile> codecProfileList)
        {
            // Every profile is attempted. An empty list deletes nothing and reports true.
            bool retVal = true;

            foreach (CodecProfile codecProfile in codecProfileList)
            {
                if (!m_codecPluginDataProcessor.DeleteCodecData(codecProfile))
                {
                    retVal = false;
                }
            }

            if (retVal)
            {
                _logger.Log(LogMsgTypes.Information, LOG_TAG, "Delete Codec Path Data was Successfull.", _logger.MainLogControlId);
            }
            else
            {
                _logger.Log(LogMsgTypes.Information, LOG_TAG, "Unable to delete Codec Path Data.", _logger.MainLogControlId);
            }

            return retVal;
        }

        /// <summary>
        /// Deletes the codec profiles stored under the given indices.
        /// </summary>
        /// <param name="indicesList">Indices of the codec profiles to delete</param>
        /// <returns>true - If all profiles found under the indices are deleted properly</returns>
        public bool DeleteCodecProfiles(IList<Indices> indicesList)
        {
            // Collects the stored profiles whose Indices compare equal to any entry in
            // indicesList, then deletes them through the profile-list overload. For example, with
            // three stored profiles and two indices of which one matches, exactly one profile is
            // deleted. A null indicesList, a failed GetAllCodecInfo, or no matches all lead to an
            // empty deletion that returns true.
            List<CodecProfile> profilesToDelete = new List<CodecProfile>();
            IEnumerator<CodecProfile> codecProfiles;
            if (indicesList != null && m_codecPluginDataProcessor.GetAllCodecInfo(out codecProfiles) && codecProfiles != null)
            {
                while (codecProfiles.MoveNext())
                {
                    CodecProfile profile = codecProfiles.Current;
                    // Null entries in indicesList and profiles without Indices are skipped. Any()
                    // stops at the first match, so each profile is added at most once.
                    if (profile != null && profile.Indices != null && indicesList.Any(x => x != null && x.CompareTo(profile.Indices) == 0))
                    {
                        profilesToDelete.Add(profile);
                    }
                }
            }
            // profilesToDelete is a List<CodecProfile>, so this resolves to the
            // IList<CodecProfile> overload and not back to this method.
            return DeleteCodecProfiles(profilesToDelete);
        }

        public byte[] GetCodecProfilePayload(CodecProfile codecProfile)
        {
            // Returns the processor's stored payload for this profile.
            return m_codecPluginDataProcessor.GetCodecData(codecProfile);
        }


        #endregion //ICodecPluginHost members

        #region Region for CDSP Configurator

        /// <summary>
        /// Returns this object typed as ICPH_CDSPTopologyData.
        /// </summary>
        public ICPH_CDSPTopologyData cphCDSPTopologyDataHandle
        {
            get { return this; }
        }

        /// <summary>
        /// Both handles return the register communicator itself, so they are null until a
        /// connection-aware init obtains one.
        /// </summary>
        public ICPH_PathVisualizer cphPathVisualizerHandle
        {
            get { return m_adieRegCommunicator; }
        }

        public ICPH_RealtimeTuning cphRegisterTuningHandle
        {
            get { return m_adieRegCommunicator; }
        }

        #region ICPH_CodecPathDesigner

        /// <summary>
        /// Returns this object typed as ICPH_CodecPathDesigner.
        /// </summary>
        public ICPH_CodecPathDesigner cphCodecPathDesignerHandle
        {
            get { return this; }
        }

        #endregion ICPH_CodecPathDesigner

        #region ICPH_WDSPTuning

        /// <summary>
        /// Returns this object typed as ICPH_WDSPTuning.
        /// </summary>
        public ICPH_WDSPTuning cphWdspTuningHandle
        {
            get { return this; }
        }

        #endregion ICPH_WDSPTuning

        public bool IsTargetConnected()
        {
            // Value given to the constructor; it does not track later connection changes.
            return m_isTargetConnected;
        }

        /// <summary>
        /// ParseWorkspaceFile
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool ParseWorkspaceFile(string filePath)
        {
            // The path is stored before the plugin check, so the parameterless SaveWorkspaceFile
            // targets it even when this call returns false.
            m_browsedWorkspaceFilePath = filePath;

            if (CheckForNull() == true)
            {
                string strCustTopologyDef;
                XmlDocument xmlDoc = new XmlDocument();

                bool isResolved = false;

                //This is the way we are saving regularly. ie... just plain xml files
                try
                {
                    // Up to three load formats are tried in turn: plain XML, then the whole file
                    // read with Encoding.Default and passed through Utilities.Unzip, then
                    // DecryptFile into a temp file followed by the same unzip.
                    xmlDoc.Load(filePath);
                    // add a log
                    Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "Loaded workspace from plain XML file " + filePath);
                }
                catch (Exception)
                {
                    // isResolved is set here when plain XML loading failed, which sends control to
                    // the compressed-file attempt.
                    isResolved = true;
                }

                if (isResolved == true)
                {
                    //new compact way that we are using to save the same files to save space!
                    bool status = false;
                    try
                    {
                        string buffer = File.ReadAllText(filePath, Encoding.Default);
                        string xmlData = Utilities.Unzip(buffer);
                        xmlDoc.LoadXml(xmlData);

                        Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "Loaded XML from compressed file " + filePath);
                    }
                    catch (Exception)
                    {
                        // this may be an encrypted workspace, not necessary a error, will be resolved with in next case
                        status = true;
                    }

                    if (status)
                    {
                        try
                        {
                            bool unzipDec = false;
                            // Path.GetTempFileName creates an empty file on disk that DecryptFile
                            // writes into; it is deleted after a successful load.
                            string strTempFile = Path.GetTempFileName();
                            unzipDec = Utilities.DecryptFile(filePath, strTempFile, m_wspPassword);
                            if (unzipDec)
                            {
                                string buffer = File.ReadAllText(strTempFile, Encoding.Default);
                                string xmlData = Utilities.Unzip(buffer);
                                xmlDoc.LoadXml(xmlData);
                                File.Delete(strTempFile);
                                Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "Loaded XML from encrypted compressed file " + filePath);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure in the last stage is only logged. xmlDoc may then be
                            // empty, and the method goes on to read CDSP info from it.
                            Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "Failed loading XML from " + filePath + ". Exception - " + ex.Message);
                        }
                    }
                }

                // The plugin's custom topology is replaced only when ReadOpenCDSPInfo finds CDSP
                // information in the document.
                if (WorkspaceFileProc.ReadOpenCDSPInfo(xmlDoc, out strCustTopologyDef))
                {
                    m_PluginRef.UpdateCustomTopologyDefinitions(strCustTopologyDef);
                }

                // Make sure to delete the XML document
                xmlDoc = null;

                // Marked as browsed, and true returned, whenever a plugin is loaded, even if none
                // of the three load attempts succeeded; this is what enables SaveWorkspaceFile
                // afterwards.
                m_workspaceFileBrowsed = true;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// SaveWorkspaceFile
        /// </summary>
        /// <returns></returns>
        public bool SaveWorkspaceFile()
        {
            // If user browsed already open one, save the same one
            // if a new one is being created, it will be submitted with empty file name
            // then do nothing - just return
            if (m_browsedWorkspaceFilePath != string.Empty)
                return SaveWorkspaceFile(m_browsedWorkspaceFilePath);

            return true;
        }

        /// <summary>
        /// SaveWorkspaceFile
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool SaveWorkspaceFile(string filePath)
        {
            // All four conditions must hold before anything is written. If any is missing, the
            // method returns true without touching the file, so a caller sees success even though
            // nothing was saved.
            if (m_isPluginInitialized && CheckForNull() && m_workspaceFileBrowsed && m_PluginRef.CDSPTopologyDesignerHandle != null)
            {
                string strCustomTopologyDef;
                // The current custom topology is fetched first. A null result returns false before
                // the existing file is opened.
                m_PluginRef.CDSPTopologyDesignerHandle.GetCustomTopologyDefinition(out strCustomTopologyDef);

                if (strCustomTopologyDef != null)
                {
                    bool isResolved = false;
                    // The existing file is reloaded, trying the same formats as
                    // ParseWorkspaceFile, so that only its CDSP node is replaced and the rest of
                    // the workspace content is kept.
                    XmlDocument xmlDoc = new XmlDocument();
                    //This is the way we are saving regularly. ie... just plain xml files
                    try
                    {
                        xmlDoc.Load(filePath);
                    }
                    catch (Exception)
                    {
                        isResolved = true;
                    }

                    if (isResolved == true)
                    {
                        //new compact way that we are using to save the same files to save space!
                        bool status = false;
                        try
                        {
                            string buffer = File.ReadAllText(filePath, Encoding.Default);
                            string xmlData = Utilities.Unzip(buffer);
                            xmlDoc.LoadXml(xmlData);
                        }
                        catch (Exception)
                        {
                            // The compressed attempt failed, so the next block tries decrypting
                            // with the workspace password.
                            status = true;
                        }
                        if (status)
                        {
                            try
                            {
                                bool unzipDec = false;
                                string strTempFile = Path.GetTempFileName();
                                unzipDec = Utilities.DecryptFile(filePath, strTempFile, m_wspPassword);
                                if (unzipDec)
                                {
                                    string buffer = File.ReadAllText(strTempFile, Encoding.Default);
                                    string xmlData = Utilities.Unzip(buffer);
                                    xmlDoc.LoadXml(xmlData);
                                    File.Delete(strTempFile);
                                    Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "Loaded XML from encrypted compressed file " + filePath);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "Failed loading XML from " + filePath + ". Exception - " + ex.Message);
                            }
                        }
                    }

                    // UpdateCDSPNodeInfo writes the topology into the loaded document. The
                    // document must then have a WorkSpace_Data root, or the method returns false
                    // and writes nothing.
                    WorkspaceFileProc.UpdateCDSPNodeInfo(xmlDoc, strCustomTopologyDef);
                    XmlNode wsDataXML = xmlDoc.SelectSingleNode("WorkSpace_Data");

                    if (wsDataXML != null)
                    {
                        string wsVersionID = wsDataXML.Attributes["WSVersID"].Value;
                        try
                        {
                            // The stored format depends on the version: below 4, the file is saved
                            // as plain XML; 4 to 6, compressed text is written directly
                            // to filePath; 7 and up, the compressed text goes to a temp file and
                            // is encrypted into filePath.
                            int wsVersion = UtilityLib.ConverterUtility.ConverterUtils.ConvertIDStrToInt32(wsVersionID);
                            // we start version with '4', the below operation is to save as compressed
                            //file with old stream writer (Text file)
                            if (wsVersion > 3)
                            {
                                // Worked examples: a WSVersID that converts to 5 has its
                                // compressed text written straight over filePath. One that
                                // converts to 8 is written to a new temp file and then encrypted
                                // into filePath, and the temp file is removed only when
                                // EncryptFile reports success.
                                string zipWSContents = Utilities.Zip(xmlDoc.OuterXml);
                                // always save with temp stream and then encrypt

                                string tempFileName;

                                if (wsVersion >= 7)
                                {
                                    tempFileName = Path.GetTempFileName();
                                }
                                else
                                {
                                    tempFileName = filePath;
                                }

                                // FileMode.Create truncates an existing file. The bytes come from
                                // Encoding.Default, matching the
                                // File.ReadAllText(Encoding.Default) used when loading.
                                using (FileStream fs = new FileStream(tempFileName, FileMode.Create))
                                {
                                    using (BinaryWriter writer = new BinaryWriter(fs))
                                    {
                                        writer.Write(Encoding.Default.GetBytes(zipWSContents));
                                        writer.Flush();
                                    }
                                }

                                // Encrypt if the saved workspace version is 7 or above
                                if (wsVersion >= 7)
                                {
                                    bool isSuccuss = false;
                                    isSuccuss = Utilities.EncryptFile(tempFileName, filePath, m_wspPassword);
                                    if (isSuccuss)
                                    {
                                        File.Delete(tempFileName);
                                    }
                                }
                            }
                            else
                            {
                                // Versions up to 3 are written as plain XML.
                                xmlDoc.Save(filePath);
                            }
                        }
                        catch
                        {
                            // if the workspace version could not be identified, save the file with general xml saving mechanism
                            xmlDoc.Save(filePath);
                            xmlDoc = null;
                        }

                        return true;
                    }

                    return false;
                }
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// CheckForNull
        /// </summary>
        /// <returns></returns>
        private bool CheckForNull()
        {
            // True exactly when a main plugin is loaded; the workspace parse and save methods use
            // it as their guard.
            if (m_PluginRef == null)
                return false;
            return true;
        }

        /// <summary>
        /// GetTopologyDesignerWindow
        /// </summary>
        /// <param name="codecTopologyDesignerCtl"></param>
        /// <returns></returns>
        public bool GetTopologyDesignerWindow(CodecBlocks codecBlock, out UserControl codecTopologyDesignerCtl)
        {
            // True means only that a plugin was present; the designer call's own outcome is not
            // inspected.
            if (m_PluginRef != null)
            {
                m_PluginRef.CDSPTopologyDesignerHandle.GetTopologyDesignerWindow(codecBlock, out codecTopologyDesignerCtl);
                return true;
            }
            else
            {
                codecTopologyDesignerCtl = null;
                return false;
            }
        }

        /// <summary>
        /// GetAllTopologyDefinitions
        /// </summary>
        /// <param name="topologyDefinitionsXml"></param>
        /// <returns></returns>
        public bool GetAllTopologyDefinitions(out String topologyDefinitionsXml)
        {
            // Both the plugin and its topology designer handle must exist; otherwise the out value
            // is null and the result false.
            if (m_PluginRef != null && m_PluginRef.CDSPTopologyDesignerHandle != null)
            {
                m_PluginRef.CDSPTopologyDesignerHandle.GetTopologyDefinition(out topologyDefinitionsXml);
                return true;
            }
            topologyDefinitionsXml = null;
            return false;
        }

        /// <summary>
        /// GetCustomTopologyDefinitions
        /// </summary>
        /// <param name="topologyDefinitionsXml"></param>
        /// <returns></returns>
        public bool GetCustomTopologyDefinitions(out String topologyDefinitionsXml)
        {
            if (m_PluginRef != null && m_PluginRef.CDSPTopologyDataHandle != null)
            {
                m_PluginRef.CDSPTopologyDesignerHandle.GetCustomTopologyDefinition(out topologyDefinitionsXml);
                return true;
            }
            // Without a plugin the out value is null and the result false.
            topologyDefinitionsXml = null;
            return false;
        }

        /// <summary>
        /// GetCodecPathDesignerView
        /// </summary>
        /// <param name="codecDesignerViewControl"></param>
        /// <returns></returns>
        public bool GetCodecPathDesignerView(out UserControl codecDesignerViewControl)
        {
            IEnumerator<CodecProfile> codecProfileEnumerator;
            // GetAllCodecInfo is evaluated before the plugin checks, so the processor is queried
            // even when no plugin is loaded. Its enumerator is handed to the path designer to
            // build the view.
            if (m_codecPluginDataProcessor.GetAllCodecInfo(out codecProfileEnumerator) && m_PluginRef != null && m_PluginRef.CodecPathDesignerHandle != null)
            {
                m_PluginRef.CodecPathDesignerHandle.GetCodecPathDesignerView(codecProfileEnumerator, out codecDesignerViewControl);
                return true;
            }
            codecDesignerViewControl = null;
            return false;
        }

        public bool AddDevice(DeviceProperties qactDeviceProperties)
        {
            // With no plugin or topology data handle the call reports success and does nothing, so
            // device edits in the application go ahead without a plugin. The three device methods
            // below follow the same rule.
            if (m_PluginRef == null || m_PluginRef.CDSPTopologyDataHandle == null)
                return true;

            // The application-side DeviceProperties are converted into the plugin's
            // DeviceDefinition before the device is created.
            return m_PluginRef.CDSPTopologyDataHandle.CreateDevice(CodecPluginHostUtility.GetDeviceDefinition(qactDeviceProperties));
        }

        public bool SetDeviceInfo(DeviceProperties qactDeviceProperties)
        {
            if (m_PluginRef == null || m_PluginRef.CDSPTopologyDataHandle == null)
                return true;

            // Besides the converted definition, only the properties named in EditedPropertiesList
            // are passed as changed, so the plugin can update just those.
            return m_PluginRef.CDSPTopologyDataHandle.UpdateDeviceProperties(CodecPluginHostUtility.GetDeviceDefinition(qactDeviceProperties), QACTPluginHostUtility.GetChangedProperties(qactDeviceProperties.EditedPropertiesList));
        }

        public bool EditDeviceId(uint oldDeviceId, uint newDeviceId)
        {
            if (m_PluginRef == null || m_PluginRef.CDSPTopologyDataHandle == null)
                return true;

            // Renames the device id in the plugin's topology data.
            return m_PluginRef.CDSPTopologyDataHandle.EditDeviceId(oldDeviceId, newDeviceId);
        }

        /// <summary>
        /// DeleteDevice - Deletes a Specified Device
        /// </summary>
        /// <param name="devID">DeviceId of the Device to be Deleted</param>
        /// <returns>Returns true/false on success and normal failures. Exceptions can be thrown for exceptional conditions</returns>
        public bool DeleteDevice(uint devID)
        {
            if (m_PluginRef == null || m_PluginRef.CDSPTopologyDataHandle == null)
                return true;

            // Removes the device from the plugin's topology data and returns the plugin's own
            // result.
            return m_PluginRef.CDSPTopologyDataHandle.DeleteDevice(devID);
        }

        /// <summary>
        /// GenerateDataViewControls
        /// </summary>
        /// <param name="navigationPanel"></param>
        /// <param name="dataViewPanel"></param>
        /// <returns></returns>
        public bool GenerateDataViewControls(out UserControl navigationPanel, out UserControl dataViewPanel)
        {
            if (m_PluginRef != null && m_PluginRef.CDSPTopologyDataHandle != null)
            {
                // Both panels come from the plugin. When no plugin or handle is loaded, both are
                // null and the result is false.
                return m_PluginRef.CDSPTopologyDataHandle.GenerateDataViewControls(out navigationPanel, out dataViewPanel);
            }
            else
            {
                navigationPanel = null;
                dataViewPanel = null;
                return false;
            }
        }

        /// <summary>
        /// GetStaticDefinitionsInXml
        /// </summary>
        /// <returns></returns>
        public XmlNode GetStaticDefinitionsInXml()
        {
            // Null when no plugin is loaded; otherwise the plugin's static definitions.
            if (m_PluginRef != null)
                return m_PluginRef.GetStaticDefinitions();
            else
                return null;
        }

        #endregion Region for CDSP Configurator

        #region Region for Getting Register Tuning UI from the Codec Plugin


        /// <summary>
        /// GetRegisterTuningControl
        /// </summary>
        /// <param name="registerTuningControl"></param>
        /// <returns></returns>
        public QACT.Controller.QACTRESULT GetRegisterTuningControl(out System.Windows.Controls.Control registerTuningControl)
        {
            // Without a register communicator nothing can be built, so the result is a failure and
            // the control is null.
            QACT.Controller.QACTRESULT qactResult = new QACT.Controller.QACTRESULT();
            if (m_adieRegCommunicator == null)
            {
                qactResult.SetResult(QACT.Controller.RESULT.FAILURE, QACT.Controller.ERROR_CODE.UNKOWN, "Unsupported ACPH Version found on Target. Please Contact QACT Team to get support for the same");

                registerTuningControl = null;
                return qactResult;
            }

            

            // The RTC plugin is resolved lazily: the communicator's suitable plugin first, then
            // its secondary plugin. Once set, it is reused on later calls.
            if (m_PluginRefRTC == null)
            {
                ICodecPlugin suitablePluginForRTC = m_adieRegCommunicator.GetSuitableCodecPlugin();
                if (suitablePluginForRTC == null)
                    suitablePluginForRTC = m_adieRegCommunicator.GetSecondaryCodecPlugin();


                if (suitablePluginForRTC == null)
                {
                    qactResult.SetResult(QACT.Controller.RESULT.FAILURE, QACT.Controller.ERROR_CODE.UNKOWN, "Unable to find a suitable plugin to get ADIE RTC Control. Please Contact QACT Team to get support for the same");
                    registerTuningControl = null;
                    return qactResult;
                }
                
                m_PluginRefRTC = suitablePluginForRTC;
                m_PluginRefRTC.InitializePlugin(this);

                // This path also marks the host initialized and replaces CodecVersion with the RTC
                // plugin's version, which can make CodecVersion differ from the main plugin's.
                m_isPluginInitialized = true;
                m_CodecVersion = m_PluginRefRTC.CodecVersion;

            }

            // The communicator builds the tuning control for the RTC plugin. A null control is
            // reported as failure, and a non-null one as success with an empty message.
            registerTuningControl = m_adieRegCommunicator.GetRegisterTuningControl(m_PluginRefRTC);

            if (registerTuningControl == null)
            {
                qactResult.SetResult(QACT.Controller.RESULT.FAILURE, "Unable to get Control from the CodecPlugin Properly");
            }
            else
            {
                qactResult.SetResult(QACT.Controller.RESULT.SUCCESS, string.Empty);
            }

            return qactResult;
        }





        #endregion Region for Getting Register Tuning UI from the Codec Plugin


        /// <summary>
        /// This and the next three checks read m_PluginRef without a null check, so they are valid
        /// only after initialization. Each reports whether the plugin exposes the matching handle.
        /// </summary>
        public bool IsCodecDataViewSupported()
        {
            if (m_PluginRef.CDSPTopologyDataHandle == null)
                return false;

            return true;
        }

        public bool IsCodecPathDesignerSupported()
        {
            if (m_PluginRef.CodecPathDesignerHandle == null)
                return false;

            return true;
        }

        public bool IsCodecTopologyDesignerSupported()
        {
            if (m_PluginRef.CDSPTopologyDesignerHandle == null)
                return false;

            return true;
        }

        public bool IsCodecDataUpdateWizardSupported()
        {
            // The wizard is offered when the plugin has either a WDSP or a WHS tuning handle.
            return (m_PluginRef.WDSPTuningHandle != null ||
                    m_PluginRef.WHSTuningHandle != null);
        }

        public FPResult GetCalibrationView(obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE calibrationMode, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewControl calViewControl)
        {
            // WDSP counterpart of the explicit WHS GetCalibrationView: the context is built the
            // same way and only the DSP_TYPE differs.
            ICalViewDataContext calViewDataContext = new QACT.Controller.CalibrationViewDataContext(this.CodecVersion.Name, calibrationMode, 0);
            return m_codecPluginDataProcessor.GetCalibrationView(DSP_TYPE.WDSP, calViewDataContext, indices, moduleData, out calViewControl);
        }

        public bool GetWdspDevicesList(out List<uint> devicesList)
        {
            // The WDSP, codec property, index and calibration members from here to
            // GetSystemDefaultData forward unchanged to the data processor.
            return m_codecPluginDataProcessor.GetWdspDevicesList(out devicesList);
        }

        public bool GetSupportedModulesList(out List<WDSPBlockInfo> moduleInfoList)
        {
            return m_codecPluginDataProcessor.GetSupportedModulesList(out moduleInfoList);
        }

        public bool GetCodecGlobalProperty(UInt32 prptyId, out PropertyData prptyData)
        {
            return m_codecPluginDataProcessor.GetCodecGlobalProperty(prptyId, out prptyData);
        }

        public bool SetCodecGlobalProperty(UInt32 prptyId, PropertyData prptyData)
        {
            return m_codecPluginDataProcessor.SetCodecGlobalProperty(prptyId, prptyData);
        }

        public bool GetCodecDeviceProperties(UInt32 devId, UInt32 prptyId, out PropertyData prptyData)
        {
            return m_codecPluginDataProcessor.GetCodecDeviceProperties(devId, prptyId, out prptyData);
        }

        public bool AddCodecDeviceProperties(UInt32 devId, UInt32 prptyId, PropertyData prptyData)
        {
            return m_codecPluginDataProcessor.AddCodecDeviceProperties(devId, prptyId, prptyData);
        }

        public bool SetCodecDeviceProperties(UInt32 devId, UInt32 prptyId, PropertyData prptyData)
        {
            return m_codecPluginDataProcessor.SetCodecDeviceProperties(devId, prptyId, prptyData);
        }

        public bool GetCodecPrimaryIndicesList(UInt32 tblId, out List<PrimaryIndices> primaryIndices)
        {
            return m_codecPluginDataProcessor.GetCodecPrimaryIndicesList(tblId, out primaryIndices);
        }

        public bool GetCodecSecondaryIndicesList(UInt32 tblId, PrimaryIndices primaryIndices, out List<SecondaryIndices> secIdxList)
        {
            return m_codecPluginDataProcessor.GetCodecSecondaryIndicesList(tblId, primaryIndices, out secIdxList);
        }

        public bool GetCalData(UInt32 tblId, Indices ids, out byte[] payload)
        {
            return m_codecPluginDataProcessor.GetCalData(tblId, ids, out payload);
        }

        /// <summary>
        /// CreateIfNotExists defaults to false, so a call without it only sets existing data, while
        /// AddCalData on the WHS interface passes true.
        /// </summary>
        public bool SetCalData(UInt32 tblId, Indices ids, byte[] payload, bool CreateIfNotExists = false)
        {
            return m_codecPluginDataProcessor.SetCalData(tblId, ids, payload, CreateIfNotExists);
        }

        /// <summary>
        /// SetCalViewUIPersistData
        /// </summary>
        /// <param name="tblId"></param>
        /// <param name="ids"></param>
        /// <param name="uiPersistDataBytes"></param>
        /// <returns></returns>
        public bool SetCalViewUIPersistData(UInt32 tblId, Indices ids, byte[] uiPersistDataBytes)
        {
            // UI persist data goes through the processor's WDSP-specific method, whatever the
            // table.
            return m_codecPluginDataProcessor.SetCalViewUIPersistDataWDSP(tblId, ids, uiPersistDataBytes);
        }

        public bool DeleteCalData(UInt32 tblId, Indices ids)
        {
            // Forwards removal of the entry at these indices to the processor.
            return m_codecPluginDataProcessor.DeleteCalData(tblId, ids);
        }

        public bool GetCodecIndexName(TABLE_INDEX indexType, UInt32 IndexValue, out String indexName)
        {
            // Resolves a readable name for an index value of the given index type.
            return m_codecPluginDataProcessor.GetCodecIndexName(indexType, IndexValue, out indexName);
        }

        public bool GetSystemDefaultData(UInt32 moduleId, out Dictionary<UInt32, Byte[]> midPayload)
        {
            // Returns the processor's system default payloads for the module, keyed by UInt32.
            return m_codecPluginDataProcessor.GetCodecSystemDefaultData(moduleId, out midPayload);
        }





        #region Region for File Sharing


        public bool SetDeviceUsecaseData(ICodecPluginHost codecPluginHost, UInt32 deviceId, Dictionary<IUseCaseGraphData, DIFF_TYPE> usecaseData, Dictionary<UInt32, IUseCaseGraphData> refUsecaseData, Dictionary<UInt32, IUseCaseGraphData> targetUsecaseData)
        {
            // Applies a diff to a device's use cases one entry at a time. NEW entries are added,
            // DIFFERENT entries are updated from the reference and target graphs, and any other
            // diff type is ignored. The method returns true whenever it runs to the end.
            foreach (IUseCaseGraphData usecaseGraphData in usecaseData.Keys)
            {
                if (usecaseData[usecaseGraphData] == DIFF_TYPE.NEW)
                {
                    // A NEW use case is skipped without notice when the plugin has no WDSP tuning
                    // handle.
                    if (m_PluginRef.WDSPTuningHandle != null)
                        m_PluginRef.WDSPTuningHandle.AddUsecaseData(codecPluginHost, deviceId, usecaseGraphData);
                }
                else if (usecaseData[usecaseGraphData] == DIFF_TYPE.DIFFERENT)
                {
                    // Both maps must contain the use case id; the Dictionary indexer throws
                    // KeyNotFoundException otherwise.
                    IUseCaseGraphData refUsecaseGraphData = refUsecaseData[usecaseGraphData.UsecaseInfo.UsecaseId];
                    IUseCaseGraphData targetUsecaseGraphData = targetUsecaseData[usecaseGraphData.UsecaseInfo.UsecaseId];

                    m_PluginRef.WDSPTuningHandle.UpdateUsecaseData(codecPluginHost, deviceId, refUsecaseGraphData, targetUsecaseGraphData);
                }
            }
            return true;
        }

        public bool GetParamListForWDSPModule(UInt32 moduleId, out IList<UInt32> paramList)
        {
            // Forwards to the processor for the parameter ids of the given WDSP module.
            return m_codecPluginDataProcessor.GetParamListForWDSPModule(moduleId, out paramList);
        }

        #endregion Region for File Sharing


        #region Region for QACT Topology Extension

        public bool GetDefinitionsFromSession(DSP_TYPE dspType, out IList<IModuleDefinition> moduleList)
        {
            // Returns the module definitions held in the processor's session for the chosen DSP
            // type.
            return m_codecPluginDataProcessor.GetDefinitionsFromSession(dspType, out moduleList);
        }

        public bool SetUpdatedModuleInfo(DSP_TYPE dspType, ACTION_TYPE actionType, IModuleDefinition moduleInfo)
        {
            // Reports an added, changed or removed module for the chosen DSP type to the
            // processor.
            return m_codecPluginDataProcessor.SetUpdatedModuleInfo(dspType, actionType, moduleInfo);
        }

        #endregion Region for QACT Topology Extension

        #region Diff Merge methods

        public bool GetAllUsecaseDefinitions(out Dictionary<IDeviceData, Dictionary<UInt32, IUseCaseGraphData>> usecaseDefinitions)
        {
            // Builds, for each WDSP device, a DeviceData built from the id and device name, mapped
            // to that device's use case graphs. For example, with devices 1 "A" and 2 "B" and a
            // WDSP list of [2], the result has one key, DeviceData(2, "B").
            bool retVal = true;
            usecaseDefinitions = null;

            #region Get DeviceDefinition list
            IEnumerator<DeviceDefinition> deviceInfoEnm = null;
            retVal = m_codecPluginDataProcessor.GetAllExistingDevicesInfo(out deviceInfoEnm);
            // A successful call with a null enumerator returns true while usecaseDefinitions is
            // still null, so callers need to check the dictionary as well as the result.
            if(!retVal || deviceInfoEnm == null)
            {
                return retVal;
            }

            List<DeviceDefinition> deviceInfoList = new List<DeviceDefinition>();
            // The enumerator is copied into a list so each WDSP device can be looked up by id in
            // the loop below.
            while (deviceInfoEnm.MoveNext())
            {
                DeviceDefinition devDefinition = deviceInfoEnm.Current;
                deviceInfoList.Add(devDefinition);
            }
            #endregion

            //Get WDSP device list
            List<UInt32> wdspDeviceList = null;
            retVal = m_codecPluginDataProcessor.GetWdspDevicesList(out wdspDeviceList);
            if(!retVal)
            {
                return retVal;
            }
            
            //Use WDSP TuningHandle to get UsecaseGraphData
            if (m_PluginRef.WDSPTuningHandle != null)
            {
                usecaseDefinitions = new Dictionary<IDeviceData, Dictionary<uint, IUseCaseGraphData>>();

                // A null WDSP device list leaves an empty dictionary and a true result.
                if (wdspDeviceList != null)
                {
                    foreach (UInt32 deviceId in wdspDeviceList)
                    {
                        Dictionary<uint, IUseCaseGraphData> deviceConfigData = null;
                        // The plugin's WDSP handle supplies the graph data keyed by use case id;
                        // it is stored as returned.
                        m_PluginRef.WDSPTuningHandle.GetGraphData(deviceId, out deviceConfigData);

                        DeviceDefinition deviceInfoObj = deviceInfoList.Find(X => X.DeviceID == deviceId);
                        IDeviceData devData = new DeviceData(deviceId, deviceInfoObj.DeviceName);

                        usecaseDefinitions.Add(devData, deviceConfigData);
                    }
                }
            }
            else
            {
                // Without a WDSP tuning handle the result is false and usecaseDefinitions stays
                // null.
                retVal = false;
            }

            return retVal;
        }
        #endregion Diff Merge methods

        #region Diff Merge Methods

        internal bool GetDiffMergeCapabilities(out IList<DIFF_CAPABILITIES> wdspCapabilities)
        {
            // The list is always created, so callers get a non-null list either way. It holds
            // USECASE only when the plugin has a WDSP tuning handle, and the return value mirrors
            // that.
            wdspCapabilities = new List<DIFF_CAPABILITIES>();
            if (this.m_PluginRef.WDSPTuningHandle != null)
            {
                wdspCapabilities.Add(DIFF_CAPABILITIES.USECASE);
                return true;
            }

            return false;
        }

        public bool GetWDSPGraphControl(uint devicedId, QACT.Controller.CALMODE calMode, out Control graphControl)
        {
            if (this.m_PluginRef.WDSPTuningHandle != null)
            {
                // The application's CALMODE is mapped to the plugin's CALIBRATION_MODE. Success
                // means the plugin's result code is SUCCESS; graphControl is whatever the plugin
                // produced.
                CALIBRATION_MODE calibrationMode = QACTPluginHostUtility.GetCalibrationModeFromQACTCalMode(calMode);
                return m_PluginRef.WDSPTuningHandle.GetGraphControl(devicedId, calibrationMode, out graphControl).Code == CPResult.ERROR_CODE.SUCCESS;
            }
            else
            {
                // Without a WDSP tuning handle there is no graph, so the control is null.
                graphControl = null;
                return false;
            }
        }

        #endregion Diff Merge Methods
 
        public CPResult SetModuleList(DSP_TYPE dspType, Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap, Dictionary<UInt32, UInt32> replaceModuleIdMap, Dictionary<UInt32, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap, out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> result)
        {
            // Routes by DSP type. WDSP receives only the action-to-modules map, while WHS also
            // receives the module id replacement map and the per-module parameter diffs. Any other
            // type, or a missing handle, leads to a null result and an error CPResult.
            if (dspType == DSP_TYPE.WDSP)
            {
                if (m_PluginRef.WDSPTuningHandle != null)
                {
                    return m_PluginRef.WDSPTuningHandle.SetModuleList(actionTypeToModuleListMap, out result);
                }
            }
            else if (dspType == DSP_TYPE.WHS)
            {
                if (m_PluginRef.WHSTuningHandle != null)
                {
                    return m_PluginRef.WHSTuningHandle.SetModulesListToSession(actionTypeToModuleListMap, replaceModuleIdMap, diffModuleParamMap, out result);
                }
            }

            result = null;
            return new CPResult(CPResult.RESULT_TYPE.ERROR, CPResult.ERROR_CODE.UNKNOWN, "Unknown DSP Type for Codec Plugin");
        }
    }
}
#endregion
