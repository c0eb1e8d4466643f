/*
 * Declares what a diff and merge view needs from one loaded session: opening files and workspaces,
 * listing files, tables, devices and index sets, reading calibration payloads and index names,
 * comparing data, and merging. Data is addressed by table ID plus primary and secondary indices.
 * The compare and merge calls also take a second session manager or processor, so one call can
 * work on both sides at once.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.QACT.Controller
{
    public interface IDiffMergeDataProcessor
    {
        IQACTSessionManager SessionManager { get; }

        QACTRESULT OpenFile(string strFilePath);

        QACTRESULT ImportWorkspace(string strQWSPFilePath);

        QACTRESULT ImportCodecDefinitions();

        QACTRESULT GetACDBFilesInfo(out List<IACDBFileInfo> ACDBFileInfoList);

        // Same as GetAcdbFilesinfo. but may contain info for all files
        QACTRESULT GetSessionFileList(
            out List<QSMFileTypeInfo> FileTypeList);
        QACTRESULT SaveFileAs(List<QSMFileTypeInfo> FileTypeList);

        /// <summary>
        /// GetPrimaryIndicesList and GetAllDeviceInfo take a QSMFileTypeInfo to pick the file
        /// within the session, while GetData and GetIndexValue address data by table and indices
        /// alone.
        /// </summary>
        QACTRESULT GetPrimaryIndicesList(QSMFileTypeInfo fileInfo, uint tblID, out List<PrimaryIndices> primaryIndicesList);
        QACTRESULT GetData(uint tablID, PrimaryIndices primaryIndices, SecondaryIndices secondaryIndices, out byte[] baCalData);

        QACTRESULT GetTableDefinitions(out List<TableDefinition> lstTableDefs);

        QACTRESULT GetAllDeviceInfo(QSMFileTypeInfo fileInfo, out List<DeviceProperties> deviceInfo);

        //Used for Diff cal data
        QACTRESULT ComparePrimaryIndicesData(QSMFileTypeInfo fileInfo, uint tblID, PrimaryIndices leftDataSet,QSMFileTypeInfo otherFileInfo,
            IQACTSessionManager otherSessionManager, uint otherTblID, PrimaryIndices rightDataSet, out ComparisionInfo masterComparisonInfo);

        QACTRESULT GetIndexValue(uint tblID, PrimaryIndices primaryIds, SecondaryIndices secIds, TABLE_INDEX idx, out uint idVal);

        QACTRESULT GetIndexName(TABLE_INDEX indexType, uint IndexValue, out string indexName, bool isLongName = false);

        /// <summary>
        /// The source is addressed in this processor and the target in the processor passed as
        /// toSessionManager, each with its own table ID and primary and secondary indices.
        /// </summary>
        QACTRESULT MergeIndicesData(uint fromTblID, PrimaryIndices fromPrimaryIds, SecondaryIndices fromSecIds, IDiffMergeDataProcessor toSessionManager, uint toTblID, PrimaryIndices toPrimaryIds, SecondaryIndices toSecIds);

        QACTRESULT GetComparisionView(uint MID, uint PID, byte[] LeftPIDData, byte[] RightPIDData,out System.Windows.Controls.Control CompareViewControl);
        /// <summary>
        /// Unlike the overload above, this one also takes a parameter definition for each side, so
        /// the left and right payloads can be described by different definitions.
        /// </summary>
        QACTRESULT GetComparisionView(uint MID, uint PID, byte[] LeftPIDData, IParamDefinition leftParamDefinition, byte[] RightPIDData, IParamDefinition rightParamDefinition, out Control CompareViewControl);

        QACTRESULT GetModuleDefinition(obviro.mm.avt.UtilityLib.Enums.DSP_TYPE dspType, uint moduleId, out IModuleDefinition moduleDefinition);
    }
}
