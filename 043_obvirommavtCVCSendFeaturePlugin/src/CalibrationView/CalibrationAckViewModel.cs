using System.Collections.Generic;
using obviro.mpsys.qsee.devAPI;
using obviro.mpsys.qsee.FIDO;
using obviro.mpsys.qsee.AVTCalibration;
using obviro.mm.avt.UtilityLib;


namespace obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Callers receive the names of the active calibration blocks; an empty list means none is
    /// active.
    /// </summary>
    public delegate List<string> GetActiveBlocksDelegate();
}
