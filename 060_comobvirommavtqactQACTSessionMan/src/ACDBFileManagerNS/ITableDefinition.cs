/*
 * Describes a calibration table's id, name, type, category and subsystem, and the ordered primary
 * and secondary index types it is keyed by. Its methods map an index type to its position in that
 * order and back, and convert between combined Indices and the split PrimaryIndices and
 * SecondaryIndices pair.
 */
using System.Collections.Generic;
using System.Xml;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Describes a calibration table and the indices it is built from
    /// </summary>
    public interface ITableDefinition
    {
        bool HideExternal { get; }
        uint NumberOfIndices { get; }
        string Comment { get; }
        List<uint> DependentIndicesSequence { get; }
        bool IsHidden { get; }
        bool IsHiddenInNavigation { get; }
        uint? ExternalTableID { get; }
        uint TableID { get; }
        string TableName { get; }
        TABLE_TYPE Type { get; }
        FILE_CATEGORY Category { get; }
        SUBSYSTEM_CATEGORY SubSystem { get; }
        List<TABLE_INDEX_INFO> PrimaryIndicesType { get; }
        List<TABLE_INDEX_INFO> SecondaryIndicesType { get; }
        SortedDictionary<uint, List<uint>> LayerSequence { get; }
        XmlNode TableDefinitionXml { get; }

        QSM_RESULT GetIndexValue(TABLE_INDEX tblIdx, uint[] idxList, bool isPrimary, out uint value);
        QSM_RESULT GetIndexSequence(TABLE_INDEX indexType, out bool isPrimaryIndex, out int indexSequence);
        QSM_RESULT GetIndicesInTableSequenceOrder(Dictionary<TABLE_INDEX, uint> allSelectedIndicesWithoutPID, out uint[] idsInSequence);
        /// <summary>
        /// Works the other way from GetIndexSequence: from a position it gives back the index type
        /// and whether it is primary.
        /// </summary>
        QSM_RESULT GetIndexInfo(uint indexSequence, out bool isPrimaryIndex, out TABLE_INDEX indexType);
        QSM_RESULT SplitIndicesToPrimaryAndSecondary(Indices indicesList, out PrimaryIndices primaryIdx, out SecondaryIndices secIdx);
        /// <summary>
        /// Goes the other way from SplitIndicesToPrimaryAndSecondary.
        /// </summary>
        QSM_RESULT MergePrimaryAndSecondaryToIndices(PrimaryIndices primaryIdx, SecondaryIndices secIdx, out Indices indicesList);
    }
}
