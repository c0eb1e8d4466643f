/*
 * Wraps a single WDSP_ConfiguratorViewModel. The constructor passes the four dictionaries straight
 * through, and GetDevUsecaseSgtInfo returns that view model's rebuilt dictionaries.
 */
namespace WDSP_Configurator.ViewModels
{
    using System.Collections.Generic;

    public class WDSP_ConfiguratorWindowViewModel
    {
        #region WDSP_ConfiguratorViewModel Instance
        /// <summary>
        /// Set once in the constructor and exposed read-only, so the window and its caller share
        /// the same inner view model.
        /// </summary>
        WDSP_ConfiguratorViewModel m_WDSP_ConfiguratorViewModel = null;
        public WDSP_ConfiguratorViewModel WDSP_ConfiguratorViewModelInstance
        {
            get
            {
                return m_WDSP_ConfiguratorViewModel;
            }
        }
        #endregion

        public WDSP_ConfiguratorWindowViewModel(Dictionary<uint, string> wdspDev_ID_name,
                                          Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo,
                                          Dictionary<uint, string> wdspUsecase_ID_Name,
                                          Dictionary<uint, string> wdspSgt_ID_Name)
        {
            m_WDSP_ConfiguratorViewModel = new WDSP_ConfiguratorViewModel(wdspDev_ID_name,
                                                                           wdspDev_ID_ucSgtInfo,
                                                                           wdspUsecase_ID_Name,
                                                                           wdspSgt_ID_Name);
        }

        #region Support Methods

        /// <summary>
        /// The inner method's bool result is discarded, so the out dictionaries are the only
        /// output.
        /// </summary>
        public void GetDevUsecaseSgtInfo(out Dictionary<uint, string> wdspDev_ID_name, out Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo, out Dictionary<uint, string> wdspUsecase_ID_Name, out Dictionary<uint, string> wdspSgt_ID_Name)
        {
            m_WDSP_ConfiguratorViewModel.GetDevUsecaseSgtInfo(out wdspDev_ID_name, out wdspDev_ID_ucSgtInfo, out wdspUsecase_ID_Name, out wdspSgt_ID_Name);
        }

        #endregion
    }
}
