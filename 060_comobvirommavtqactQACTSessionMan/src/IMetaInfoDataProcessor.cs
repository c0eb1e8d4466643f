using System.Collections.Generic;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.MetaInfoDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Adds, sets, deletes and enumerates MetaInfo entries for the session. The getter returns an
    /// enumerator, not a list, so the entries can only be walked forward once.
    /// </summary>
    public interface IMetaInfoDataProcessor   
    {

        /// <summary>
        /// Get all meta info for QACT session manager
        /// </summary>
        /// <returns>QSMResult: see details on qsm_error.cs Enumertion Definition </returns>
        QSM_RESULT GetAllMetaInfo(out IEnumerator<MetaInfo> metaInfoEnumerator);

        /// <summary>
        /// Add meta info data for QACT session manager
        /// </summary>
        /// <returns>QSMResult: see details on qsm_error.cs Enumertion Definition </returns>
        QSM_RESULT AddMetaInfoData(MetaInfo metaInfo);

        /// <summary>
        /// Set meta info data for QACT session manager
        /// </summary>
        /// <returns>QSMResult: see details on qsm_error.cs Enumertion Definition </returns>
        QSM_RESULT SetMetaInfoData(MetaInfo metaInfo);

        /// <summary>
        /// Delete meta info data for QACT session manager
        /// </summary>
        /// <returns>QSMResult: see details on qsm_error.cs Enumertion Definition </returns>
        QSM_RESULT DeleteMetaInfoData(MetaInfo metaInfo);

    }
}
