using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.DiffMergeEngineNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Diff and merge between the current session's file and another session's file. "Left" always
    /// means this session and "right" means the other session. The results of these methods feed
    /// the delta-file save methods declared below.
    /// </summary>
    public interface IDiffMergeDataProcessor
    {
        /// <summary>
        /// Compares two acdb files primary indices one is current file of session and the other is of different acdb file
        /// </summary>
        /// <param name="fileInfo"></param> File path
        /// <param name="tblID"></param> Table ID of the AcdbFile in current session
        /// <param name="leftDataSet"></param> PrimaryIndices of the current session
        /// <param name="otherFileInfo"></param> Other File path
        /// <param name="otherTblID"></param> Table ID of the other AcdbFile
        /// <param name="rightDataSet"></param> PrimaryIndices of the other session
        /// <param name="masterComparisonInfo"></param> Comparison info which is comparison between two files
        /// <returns></returns>
        QSMResult ComparePrimaryIndicesData(QSMFileTypeInfo fileInfo, uint tblID, PrimaryIndices leftDataSet, QSMFileTypeInfo otherFileInfo, IQACTSessionManager otherSessionManager,
            uint otherTblID, PrimaryIndices rightDataSet, out ComparisionInfo masterComparisonInfo);

        /// <summary>
        /// Compares two acdb files primary indices one is current file of session and the other is of different acdb file
        /// </summary>
        /// <param name="fileInfo"></param> File path
        /// <param name="tblID"></param> Table ID of the AcdbFile in current session
        /// <param name="leftDataSet"></param> PrimaryIndices of the current session
        /// <param name="otherFileInfo"></param> Other File path
        /// <param name="otherTblID"></param> Table ID of the other AcdbFile
        /// <param name="rightDataSet"></param> PrimaryIndices of the other session
        /// <param name="_deltaComparisonInfo"></param> Comparison info which is comparison between two files
        /// <returns></returns>
        QSMResult ComparePrimaryIndicesDelta(QSMFileTypeInfo fileInfo, uint tblID, PrimaryIndices leftDataSet, QSMFileTypeInfo otherFileInfo, IQACTSessionManager otherSessionManager,
            uint otherTblID, PrimaryIndices rightDataSet, out DeltaComparisionInfo _deltaComparisonInfo);

        /// <summary>
        /// Merges the primary and secondary indices data from one File into current file session
        /// </summary>
        /// <param name="fromTblID"></param> TableID from the file from where merge needs to happen (In our case this method will be called on the file where merge needs to happen
        /// So this is pretty much redudant)
        /// <param name="fromPrimaryIds"></param> Primary indices for mering the data is from file from which merge data is to be added
        /// <param name="fromSecIds"></param> Secondary Indices for merging the data from file
        /// <param name="toSessionManager"></param>
        /// <param name="toTblID"></param> TableID of the file to which merge affect happens
        /// <param name="toPrimaryIds"></param> Primaryindices for merging the data to the file
        /// <param name="toSecIds"></param> Seconday indices on which the merge needs to happen to the file file
        /// <returns></returns>
        QSMResult MergeIndicesData(uint fromTblID, PrimaryIndices fromPrimaryIds, SecondaryIndices fromSecIds, IQACTSessionManager toSessionManager,
            uint toTblID, PrimaryIndices toPrimaryIds, SecondaryIndices toSecIds);

        /// <summary>
        ///  Return the Diff Capbilities of the current file
        /// </summary>
        /// <param name="capabilities"></param>
        /// <returns></returns>
        QSMResult GetDiffMergeCapabilities(out IList<DIFF_CAPABILITIES> capabilities);

        /// <summary>
        /// Returns a map of topology to the different action types containing lists of topologies for each action type
        /// Call this method only if both the calls of Get Diff-Merge Capabilities isset not null
        /// Also call GetDiffCapabilities to check for any diff changes
        /// </summary>
        /// <param name="otherSessionManager">Session manager of other acdb file</param>
        /// <param name="actionTypeToTopologyListMap"></param>
        /// <param name="diffTopoModuleMap"></param>
        /// <param name="resultSummary"></param>
        /// <returns></returns>
        QSMResult SetTopologyList(IQACTSessionManager otherSessionManager, Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologyListMap,
                                  Dictionary<uint, Dictionary<IModuleDescription, DIFF_TYPE>> diffTopoModuleMap,
                                  out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary);

        /// <summary>
        /// Writes a delta file for the given file info under acdbDeltaFilePath and reports the
        /// names of the files written through acdbDeltaFileNames.
        /// </summary>
        QSMResult SaveAcdbDeltaFile(QSMFileTypeInfo fileInfo, List<ParamTableInfo> comparisonData, string acdbDeltaFilePath, out string acdbDeltaFileNames);
        /// <summary>
        /// Adds comparison data to a delta file manager that the caller supplies. The manager is
        /// passed by ref so that data from several calls can accumulate before
        /// SaveAcdbDeltaFileData writes it out.
        /// </summary>
        QSMResult SetAcdbDeltaFileData(QSMFileTypeInfo fileInfo, DeltaParamTableInfo comparisonData, ref ACDBDeltaFileManager acdbDeltaFileManager);
        /// <summary>
        /// Writes the delta data gathered in acdbDeltaFileManager to disk and returns the names of
        /// the files written.
        /// </summary>
        QSMResult SaveAcdbDeltaFileData(QSMFileTypeInfo fileInfo, string acdbDeltaFilePath, ACDBDeltaFileManager acdbDeltaFileManager, out string acdbDeltaFileNames);
    }
}
