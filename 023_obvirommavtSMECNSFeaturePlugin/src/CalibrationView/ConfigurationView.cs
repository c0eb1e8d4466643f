/*
 * Declares a parameterless delegate type that returns a list of strings.
 */
using System;
using System.Collections.Generic;
using obviro.mm.avt.SMECNSFeaturePlugin.TuningTool;

namespace obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView
{
    public delegate List<String> GetActiveBlocksDelegate();
}
