using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    /// <summary>
    /// Looks up readable names for index values.
    /// </summary>
    internal interface INameDB
    {
        /// <summary>
        /// Get the index name
        /// </summary>
        /// <param name="indexType">The type of index to check, example it may be carrier and tier or microphone count</param>
        /// <param name="IndexValue">The value of index such as 0x0 for carrier and 0x1 for tier. So this will be 0x1 or 1</param>
        /// <param name="indexName">The corresponding index name such as Carrier1 and Tier1</param>
        /// <param name="returnLongName">If set to true, will give the index name with all the decorators</param>
        /// <returns></returns>
        QSM_RESULT GetIndexName(TABLE_INDEX indexType, uint IndexValue, out string indexName, bool returnLongName = false);
    }
}
