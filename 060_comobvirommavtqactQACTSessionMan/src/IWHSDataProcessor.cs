#region Using
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
#endregion

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// This class provides the WHS definitions required by the WHS Plugin and Device Designer
    /// </summary>
    public interface IWHSDataProcessor
    {
        /// <summary>
        /// Get the name of index for given type
        /// </summary>
        /// <param name="indexId">Index id</param>
        /// <param name="indexType">Index type</param>
        /// <param name="indexName">Index name</param>
        /// <returns></returns>
        QSM_RESULT GetIndexName(uint indexId, TABLE_INDEX indexType, out string indexName);

        /// <summary>
        /// Get the target dwsp module definiton with calibration description
        /// </summary>
        /// <param name="moduleId">Module id</param>
        /// <param name="moduleDefinition">ModuleDefinition</param>
        /// <returns></returns>
        QSM_RESULT GetModuleDefinition(uint moduleId, out IModuleDefinition moduleDefinition);

        /// <summary>
        /// Get the WHS binary data of the target
        /// </summary>
        /// <param name="binData">Binary data</param>
        /// <returns></returns>
        QSM_RESULT GetWHSFileBinaryData(out byte[] binData);

        /// <summary>
        /// This function generates default WSP file for online mode in the path provided and checks for valid image file Name
        /// </summary>
        /// <param name="dirPath">Directory Path</param>
        /// <param name="imgFileName">Image file name</param>
        /// <param name="defaultWspFilePath">default wsp file path that's generated</param>
        /// <returns></returns>
        QSMResult GenerateDefaultWspFileForOnlineModeWHS(string dirPath, string imgFileName, ref string defaultWspFilePath);
    }
}
