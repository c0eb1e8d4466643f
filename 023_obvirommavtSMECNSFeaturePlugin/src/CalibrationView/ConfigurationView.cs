using System;
using System.Collections.Generic;
using FluenceCustomControls;
using obviro.mm.avt.SMECNSFeaturePlugin.TuningTool;
using FP_Framework.Framework.BaseObjects.Log;
using FP_Framework.Framework.BaseObjects.Task;

namespace obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Returns the names of the processing blocks currently active.
    /// </summary>
    public delegate List<String> GetActiveBlocksDelegate();
}
