/*
 * Declares two data holders with public fields and no behavior. BatchCopyHeader groups the copy
 * target: destination device properties and indices, the volume module type and the source
 * topology ID. BatchcopyHelper bundles source names, table definitions, index lists and that
 * header into one object.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Collections;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using QACT_v3.Batchcopy;
using VOLUME_MODULE_TYPE = obviro.mm.avt.FeaturePluginHost.VOLUME_MODULE_TYPE;

namespace QACT_v3.BatchCopy
{
    public class BatchCopyHeader
    {
        /// <summary>
        /// Created empty so callers can add index maps directly; every other field in both classes
        /// starts null, zero or false until assigned.
        /// </summary>
        public List<Dictionary<TABLE_INDEX, uint>> IndexTypeValueMapList = new List<Dictionary<TABLE_INDEX, uint>>();
        public VOLUME_MODULE_TYPE volModuleType;
        public DeviceProperties dstDevProperties;
        public Dictionary<TABLE_INDEX, uint> dstIndices;
        public uint SourceTopologyId;
        public bool IsRTC;
    }

    public class BatchcopyHelper//to pass batchcopy parameters to form.
    {
        public List<string> srcTreenNodeNames;
        public Dictionary<uint, string> PID_NameMap;
        public List<ITableDefinition> lstTableDefinitions;
        public List<BatchCopyIndices> lstBatchcopyIndices;
        public BatchCopyHeader bcHeader;
        public Dictionary<TABLE_INDEX, Dictionary<uint, string>> indexTypeValueNameMap;
        public BatchCopySourcePayload bcsrcPayload;
        public uint SrcTableID;
        public IList<BatchCopyIndices> selectedBcpyIndices;
        public uint SrcMID;
        public Dictionary<TABLE_INDEX, uint> SelectedIndices;
    }
}
