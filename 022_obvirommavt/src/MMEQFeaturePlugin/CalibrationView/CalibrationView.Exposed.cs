using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Collections.Generic;

namespace obviro.mm.avt.MMEQFeaturePlugin.CalibrationView
{
    /// <summary>
    /// This delegate should return a list of currently active blocks
    /// for a granular coefficients control.  This function will be
    /// called when the granular coefficients control exist and the 
    /// coefficient values will be shown.
    /// </summary>
    /// <returns>This function will return the list of blocks matching the group name.</returns>
    public delegate List<string> GetActiveBlocksDelegate();
}
