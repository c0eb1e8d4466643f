/*
 * Declares the controller contract for comparing and merging two sessions. It covers opening,
 * saving and closing a file, reading module, topology, use-case and device definitions, and
 * writing chosen definitions back. It also covers comparing primary-index data between two files
 * and building delta files. Cross-session calls take the other side explicitly, as an
 * IQACTSessionManager or a reference IDMW_Controller, while this instance acts as the target.
 * Every member returns a QACTRESULT, with results passed back through out or ref parameters.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib;
using System.Windows;
using System.Xml.Serialization;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Windows.Controls;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.DiffMergeEngineNS;
using obviro.mm.avt.CodecPluginHost;

namespace obviro.mm.avt.QACT.Controller
{
    public interface IDMW_Controller
    {
        IQACTSessionManager SessionManager { get; }
        
        ICodecPluginHost CodecPluginHost { get; }

        /// <summary>
        /// Reports two separate flags, one for modification and one for heap data, in addition to
        /// the QACTRESULT.
        /// </summary>
        QACTRESULT IsSessionModified(out bool fileIsModified, out bool doesHeapDataExists);

        QACTRESULT OpenFile(string strFilePath);

        QACTRESULT SaveFile();

        QACTRESULT Close();
        
        QACTRESULT GetSessionFileList(out List<QSMFileTypeInfo> FileTypeList);

        QACTRESULT GetDiffMergeCapabilities(out IList<DIFF_CAPABILITIES> capabilities);

        QACTRESULT GetDefinitionsFromSession(DSP_TYPE dspType, out IList<IModuleDefinition> moduleDefinitions);

        QACTRESULT GetTopologyDefinitions(out IList<ITopologyDefinition> topologyList);

        QACTRESULT GetModuleDefinitions(DSP_TYPE dspType, out IList<IModuleDefinition> moduleDefinitions);

        /// <summary>
        /// The changes are grouped by ACTION_TYPE. resultSummary has the same grouping and maps
        /// each module definition to a bool.
        /// </summary>
        QACTRESULT SetModuleList(DSP_TYPE dspType,
            Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap,
            Dictionary<uint, uint> replaceModuleIdMap,
            List<uint> overWriteModuleList,
            Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> diffModuleParamMap,
            out Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> resultSummary);

        /// <summary>
        /// Takes the source session manager, because the topologies being applied come from another
        /// session.
        /// </summary>
        QACTRESULT SetTopologyList(IQACTSessionManager otherSessionManager,
            Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologyListMap,
            Dictionary<uint, Dictionary<IModuleDescription, DIFF_TYPE>> diffTopoModuleMap,
            out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary);

        QACTRESULT GetUsecaseDefinitions(out Dictionary<IDeviceData, Dictionary<uint, IUseCaseGraphData>> usecaseDefinitions);

        /// <summary>
        /// Use cases are applied per device. The reference and target use-case maps are keyed by
        /// uint, and usecaseData pairs each use case with its DIFF_TYPE.
        /// </summary>
        QACTRESULT SetDeviceUsecaseData(IDMW_Controller referenceController,
                    uint deviceId,
                    Dictionary<IUseCaseGraphData, DIFF_TYPE> usecaseData,
                    Dictionary<uint, IUseCaseGraphData> refUsecaseData,
                    Dictionary<uint, IUseCaseGraphData> targetUsecaseData);

        /// <summary>
        /// Hands back a WPF Control that shows one parameter's left and right definitions side by
        /// side.
        /// </summary>
        QACTRESULT GetParamDataCompareControl(uint moduleId,
                                           uint paramId,
                                           IParamDefinition leftParamDefinition,
                                           IParamDefinition rightParamDefinition,
                                           out Control dataCompareView);

        QACTRESULT GetAllDeviceInfo(QSMFileTypeInfo fileInfo, out List<DeviceProperties> deviceInfo);
        QACTRESULT GetTableDefinitions(out List<TableDefinition> lstTableDefs);
        QACTRESULT GetPrimaryIndicesList(QSMFileTypeInfo fileInfo, uint tblID, out List<PrimaryIndices> primaryIndicesList);


        /// <summary>
        /// The left side is this controller's file and table. The right side comes from
        /// otherFileInfo in otherSessionManager and has its own table id, so the two tables need
        /// not share an id.
        /// </summary>
        QACTRESULT ComparePrimaryIndicesData(
            QSMFileTypeInfo fileInfo,
            uint tblID,
            PrimaryIndices leftDataSet,
            QSMFileTypeInfo otherFileInfo,
            IQACTSessionManager otherSessionManager,
            uint otherTblID,
            PrimaryIndices rightDataSet,
            out ComparisionInfo masterComparisonInfo
            );

        /// <summary>
        /// Takes the same arguments as ComparePrimaryIndicesData but returns a DeltaComparisionInfo
        /// instead of a ComparisionInfo.
        /// </summary>
        QACTRESULT ComparePrimaryIndicesDelta(
            QSMFileTypeInfo fileInfo,
            uint tblID,
            PrimaryIndices leftDataSet,
            QSMFileTypeInfo otherFileInfo,
            IQACTSessionManager otherSessionManager,
            uint otherTblID,
            PrimaryIndices rightDataSet,
            out DeltaComparisionInfo _deltaComparisonInfo
            );

        /// <summary>
        /// Writes a delta file for the target file from a list of ParamTableInfo comparisons and
        /// returns the names of the file or files it created.
        /// </summary>
        QACTRESULT CreateAcdbDeltaFile(QSMFileTypeInfo targetFileInfo,
                                        List<ParamTableInfo> comparisonData, string deltaFilePath,
                                        out string deltaFileNames);

        QACTRESULT SaveAcdbDeltaFileData(QSMFileTypeInfo fileInfo,
                                                string acdbDeltaFilePath,
                                                ACDBDeltaFileManager  acdbDeltaFileManager,
                                                out string acdbDeltaFileNames);

        /// <summary>
        /// The manager is passed by ref, so the implementation may replace the caller's
        /// ACDBDeltaFileManager instance and not only change it.
        /// </summary>
        QACTRESULT SetAcdbDeltaFileData(QSMFileTypeInfo fileInfo,
                                        DeltaParamTableInfo comparisonData,
                                        ref ACDBDeltaFileManager acdbDeltaFileManager);
    }//IDMW_Controller
}
