using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Defines the APIs needed by the batch copy module to accress the acdb file data
    /// </summary>
    public interface IBatchcopyDataProcessor
    {
        /// <summary>
        /// This function is deprecated.
        /// The caller will not get an error code if this function is called.
        /// This function will simply return.
        /// </summary>
        /// <param name="sourceID"></param>
        /// <param name="sourceTableID"></param>
        /// <param name="includeSimilarModules"></param>
        /// <param name="possibleTargetIndices"></param>
        /// <returns></returns>
        QSMResult GetPossibleTargetIndices(UInt32 sourceID, UInt32 sourceTableID, bool includeSimilarModules, out List<BatchCopyIndices> possibleTargetIndices);

        /// <summary>
        /// Returns a list containing possible target indices.
        /// Passing the module id will populate matching tag ids along with the instances - which are matching
        /// (1) instance id AND
        /// (2) audio-pre-processing tag ids AND
        /// (3) audio-post-processing tag ids AND
        /// 
        /// 
        /// </summary>
        /// <param name="sourceID">module id</param>
        /// <param name="includeSimilarModules"> add true to include "similar modules" as well.
        /// A similar module would have a different module id but would contain the same capabilities.
        /// A similar module is at a different version of the same module definition.
        /// e.g. ECNS C1 v1 and ECNS C1 v2.
        /// NOTE: recommended value is false</param>
        /// <param name="possibleTargetIndices">On successful API call, this vector will
        /// contain the  possible target indices. NOTE: this vector will have 1 entry per PID
        /// </param>
        /// <returns></returns>
        QSMResult GetPossibleTargetIndices(UInt32 sourceID, bool includeSimilarModules, out List<BatchCopyIndices> possibleTargetIndices);

        /// <summary>
        /// The source payload maps a uint key to a set of string pairs, and sourceIndicesMap gives
        /// the source indices for each table index. The same source data is written to every entry
        /// in targetIndices.
        /// </summary>
        QSMResult BatchSet(BatchCopySourcePayload srcPayload,
                    List<Dictionary<TABLE_INDEX, uint>> sourceIndicesMap, 
                    uint sourceTopologyId, 
                    List<BatchCopyIndices> targetIndices);
 


// note: begin events
        //The handler that gets associated with the event is called whenever the event is fired
        event QSMDelegateBatchCopyIndicesGenerationProgress BatchCopyIndicesGenerationProgressEvent;

        //The handler that gets associated with the event is called whenever the event is fired
        event QSMDelegateBatchCopyProgress BatchCopyProgressEvent;
// note: end events

    }
}
