/*
 * Defines an internal enum of module identifiers whose values are assigned explicitly.
 */
using System.ComponentModel.Composition;
using System.Windows;
using obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView;
using obviro.mm.avt.SMECNSFeaturePlugin.TuningTool;


namespace obviro.mm.avt.SMECNSFeaturePlugin
{
    internal enum ECNS_MODULE
    {
        UNKNOWN = 0,
        /// <summary>
        /// Values 1 to 4 have no named member.
        /// </summary>
        SMECNS_V2 = 5,
    }
}
