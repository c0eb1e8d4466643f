/*
 * Global WDSP properties, adding nothing to BaseProperties beyond a parameterless constructor.
 */
using System;


namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    [Serializable]
    public class WDSPGlobalPropertyInfo : BaseProperties
    {
        #region Constructor

        public WDSPGlobalPropertyInfo()
        {
        }
        #endregion Constructor
    }
}
