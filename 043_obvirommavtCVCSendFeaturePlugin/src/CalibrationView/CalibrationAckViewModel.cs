/*
 * Defines a callback type that takes no arguments and returns a list of strings.
 */
using System.Collections.Generic;


namespace obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView
{
    public delegate List<string> GetActiveBlocksDelegate();
}
