/*
 * Declares a delegate that receives byte payloads keyed by unsigned 32-bit integers, plus enums
 * naming render outcomes and tabs.
 */
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView;

namespace obviro.mm.avt.SMECNSFeaturePlugin.TuningTool
{
    public delegate void GetDataDelegate(Dictionary<UInt32, Byte[]> pid_payload_dic);

    public enum RENDER_RESULT
    {
        NONE,
        ADD,
        EDIT,
        REMOVE
    }

    public enum TAB_NAME
    {
        /// <summary>
        /// Zero value, so a default-initialised TAB_NAME reads as UNKNOWN.
        /// </summary>
        UNKNOWN,
        AF_COEFFS,
        ANALYZE
    }
}
