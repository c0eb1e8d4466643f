/*
 * Declares a parameterless callback type that returns a list of block names.
 */
using System.Collections.Generic;

namespace obviro.mm.avt.CVCRECVFeaturePlugin.CalibrationView
{
    public delegate List<string> GetActiveBlocksDelegate();
}
