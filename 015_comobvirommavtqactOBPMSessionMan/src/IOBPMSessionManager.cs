using System.Runtime.Versioning;
using com.obviro.mm.avt.qact.OBPMSessionManager.DefinitionManager;
using obviro.mm.avt.UtilityLib;

namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    //to distinguish between online or offline mode 
    //in some methods that can work in both modes
    public enum SESSIONMODE
    {
        OFFLINE = 0,
        ONLINE = 1
    }
    /// <summary>
    ///  Interface  for All the Module Database Functionalities defined to be used by CLients.
    /// </summary>
    public interface IOBPMSessionManager : IKymeraDataProcessor
    {
        /// <summary>
        /// Sets the path that the session's workspace file is saved to.
        /// </summary>
        void SetWorkspaceFilePath(string outputFile);
        void GetWorkspaceFilePath(out string outputFile);
        void SetSessionMode(SESSIONMODE mode);
        /// <summary>
        /// Gets or sets the per-module UI state bytes that are stored in the workspace file's
        /// GUI_Data section.
        /// </summary>
        OBPMSMResult GetCalViewUIPersistData(uint moduleID, out byte[] binData);
        OBPMSMResult SetCalViewUIPersistData(uint moduleID, byte[] binData);
    }
}
