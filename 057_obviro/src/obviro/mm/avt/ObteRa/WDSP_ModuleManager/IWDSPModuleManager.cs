using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using obviro.mm.avt.ObteRa.WDSP_ModuleManager;



namespace obviro.mm.avt.ObteRa.WDSP_ModuleManager
{
    //
    // Types stored in metaData table - begin
    //
    public enum TABLE_INDEX
    {
        /// <summary>
        /// Key into TableIndexToIdValueMap; the ID stored against each index depends on the version
        /// of the metaData table being built.
        /// </summary>
        MODULE,
        MODULE_TYPE
    }


    /// <summary>
    /// Internal to this assembly, like IWDSPModuleDataBase that takes it.
    /// </summary>
    enum MODULE_LOADING_TYPE
    {
        BOOT_TIME,
        DYNAMIC,
        STATIC
    }

    /// <summary>
    /// Whether a module is loaded into island or non-island heap, as stored in the metaData table.
    /// </summary>
    enum LOADING_METAINFO
    {
        NON_ISLAND_HEAP,
        ISLAND_HEAP
    }
    //
    // Types stored in metaData table - end
    //

    public interface IWDSPDynamicModuleInfo
    {
        /// <summary>
        /// Maps each TABLE_INDEX to its ID in the metaData table; which indexes are present depends
        /// on the table version.
        /// </summary>
        Dictionary<TABLE_INDEX, UInt32> TableIndexToIdValueMap { get; }
        /// <summary>
        /// Null for a static module, since WDSPDynamicModuleInfo keeps it null when given none.
        /// </summary>
        byte[] Payload { get; }
    }

    /// <summary>
    /// Internal edits to per-module loading metadata, kept out of the public controller interface.
    /// </summary>
    interface IWDSPModuleDataBase
    {
        /// <summary>
        /// The bool result tells whether the loading type was changed.
        /// </summary>
        bool ModifyModuleLoadingType(ModuleLoadingMetaInfoViewModel moduleInfoViewModel, MODULE_LOADING_TYPE newLoadingType);

        void ModifyPayload(ModuleLoadingMetaInfoViewModel moduleInfoViewModel);
    }
    
    
    /// <summary>
    /// Calls return false and set errorMsg on failure instead of throwing, so callers must check
    /// the result.
    /// </summary>
    public interface IWDSPModuleManagerController
    {
        
        /// <summary>
        /// Get the dynamic module info present in the loader's metaData table.
        /// </summary>
        /// <param name="dynamicModuleInfoList">List of IDynamicModuleInfo for dynamic modules.
        /// This list is allocated and owned by the client (who should delete the same).
        ///  The function may return a zero in-length list too...
        ///  </param>
        /// <param name="errorMsg">Error message if the result is false...</param>
        /// <returns>False, if an error occurred...(in which case errorMsg will also be set appropriately)</returns>
        bool GetAllDynamicModuleInfo(out IList<IWDSPDynamicModuleInfo> dynamicModuleInfoList, 
            out string errorMsg);

        /// <summary>
        /// Add a new dynamic module info - to be present in the loader's metaData table.
        /// The implementation won't be very lenient because this is used in the lab only...
        /// NOTE: No error will be returned if the same dynamic module is present more than once...
        /// </summary>
        /// <param name="dynamicModuleInfo">DynamicModuleInfo to be added.
        /// This is owned by the client (who should delete the same)
        ///  </param>
        /// <param name="errorMsg">Error message if the result is false...</param>
        /// <returns>False, if an error occurred...(in which case errorMsg will also be set appropriately).
        /// True otherwise...</returns>
        bool AddDynamicModuleInfo(IWDSPDynamicModuleInfo dynamicModuleInfo, 
            out string errorMsg);

        /// <summary>
        /// Modify a new dynamic module info - the corresponding dynamic module info will be modified...
        /// The implementation won't be very lenient because this is used in the lab only...
        /// </summary>
        /// <param name="dynamicModuleInfo">DynamicModuleInfo to be set. (which has already been modified by the client)
        /// This is owned by the client (who should delete the same)
        ///  </param>
        /// <param name="errorMsg">Error message if the result is false...</param>
        /// <returns>False, if an error occurred...(in which case errorMsg will also be set appropriately).
        /// True otherwise - if the dynamic module info is found for modification</returns>
        bool SetDynamicModuleInfo(IWDSPDynamicModuleInfo dynamicModuleInfo,
            out string errorMsg);

        /// <summary>
        /// Delete the dynamic module info - the given dynamic module info will be removed...
        /// The implementation won't be very lenient because this is used in the lab only...
        /// </summary>
        /// <param name="dynamicModuleInfo">DynamicModuleInfo to be deleted.
        /// This is owned by the client (who should delete the same)
        ///  </param>
        /// <param name="errorMsg">Error message if the result is false...</param>
        /// <returns>False, if an error occurred...(in which case errorMsg will also be set appropriately).
        /// True otherwise - if the dynamic module info is found for deletion</returns>
        bool DeleteDynamicModuleInfo(IWDSPDynamicModuleInfo dynamicModuleInfo,
            out string errorMsg);
    }


}
