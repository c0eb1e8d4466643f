using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.DeviceDesignerDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Single facade that combines every data processor interface. The WHS and module discovery
    /// processors are exposed as properties rather than inherited, so callers reach them through
    /// these handles.
    /// </summary>
    public interface IQACTSessionManager : IACDBDataProcessor, IAMDBDataProcessor, IBatchcopyDataProcessor,
                                            ICodecDataProcessor, IConversionWizardDataProcessor, IDefinitionsProvider, IDeviceDesignerDataProcessor,
                                            IDiffMergeDataProcessor, IMetaInfoDataProcessor, ISystemDefaultDataProcessor, IOpenDSPDataProcessor
    {
        /// <summary>
        /// The WHS and module discovery handles are read-only and have no setter in this interface.
        /// </summary>
        IWHSDeviceDesignerDataProcessor WHSDeviceDesignerDataProcessor { get; }
        IWHSDataProcessor WHSDataProcessorHandle { get; }
        IModuleDiscoveryDataProcessor ModuleDiscoveryDataProcessorHandle { get; }
        /// <summary>
        /// This function is to get the ACDB File Manangers
        /// </summary>
        /// <param name="acdbFileManagerList"></param>
        /// <returns></returns>
        QSMResult GetACDBFileManagers(out List<IACDBFileManager> acdbFileManagerList);

        /// <summary>
        /// Read-only access to the session's LicenseManager.
        /// </summary>
        LicenseManager LicMgrHandle { get; }

        /// <summary>
        /// Function to update wsp version id 
        /// </summary>
        /// <param name="versionID"> new version id</param>
        /// <returns></returns>
        void UpdateWSPVersionID(string versionID);

        /// <summary>
        /// Function to remove acdb file info in the for session manager
        /// </summary>
        /// <param name="acdbFM"></param>
        void RemoveACDBFileInfo(IACDBFileManager acdbFM);

        /// <summary>
        /// Sets the workspace file path that GetWorkspaceFilePath later returns. The two names
        /// differ in case, so callers must use each exactly as written.
        /// </summary>
        void setWorkspaceFilePath(string outputFile);
        /// <summary>
        /// Returns the path through an out parameter instead of a return value.
        /// </summary>
        void GetWorkspaceFilePath(out string outputFile);

        /// <summary>
        /// Check if only acdb Files are loaded.. If there are acdbfileManagers other than ACDb, then this function returns false.
        /// </summary> 
        /// <returns></returns>
        bool IsOnlyAMDBFileLoaded();
    }
}
