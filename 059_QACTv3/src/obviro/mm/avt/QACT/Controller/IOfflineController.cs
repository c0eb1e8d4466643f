using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.QACT.Controller
{
    // Do not implement INotifyPropertyChanged. WPF wizards don't updat UI if the property itself changes,
    // but if one of its members changes. so we should just always use new members, or keep the same one.

    public interface IOfflineController : IBaseController, ISessionInfo
                                       , IFileAccess
                                       , IDataViewAccess
                                       , IAMDBManager
                                       , IFileOpen
                                       , IDataCreation
    {
        /// <summary>
        /// Replaces the custom CVD combinations as a whole list, and GetCustomCVDGlobalPropertyData
        /// reads the list back.
        /// </summary>
        QACTRESULT SetCustomCVDData(CustomCVDCombinationsList newCustomCVDData);
        QACTRESULT GetCustomCVDGlobalPropertyData(out CustomCVDCombinationsList customCVDData);
        /// <summary>
        /// Each query returns its list through an out parameter, and the QACTRESULT reports whether
        /// the call worked.
        /// </summary>
        QACTRESULT GetAllADSPModules(out List<IModuleDefinition> adspModuleList);
        QACTRESULT GetGlobalTblModules(out List<IModuleDefinition> glblTblModulesList);
        /// <summary>
        /// Ask this before relying on GetGlobalTblModules, because the session may not support
        /// global table configuration.
        /// </summary>
        QACTRESULT IsGlobalTableConfigSupported(out bool isGlobalTableConfigSupported);
    }
}
