/*
 * Holds one cached calibration view together with the feature plugin, calibration mode, table
 * indices and operator ID it was built for. Equality compares only the mode, the contents of the
 * index map and the operator ID; the DSP type, the view control and the plugin play no part.
 * Dispose empties the index map, disposes the view control and drops the plugin reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.OBPM.Model;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.OBPM;
using System.Windows.Controls;
using System.Windows;

namespace obviro.mm.avt.OBPM.Controller
{
    /// <summary>
    /// Cache the calview control to avoid the unnecessary refresh
    /// </summary>
    class PluginViewCache: IEquatable<PluginViewCache>, IDisposable
    {
        /// <summary>
        /// DspType
        /// </summary>
        public DSP_TYPE DspType
        {
            get;
            set;
        }

        /// <summary>
        /// ViewIndixes
        /// </summary>
        public Dictionary<CALTABLE_INDEX, UInt32> ViewIndices
        {
            get;
            private set;
        }

        /// <summary>
        /// calibration view control
        /// </summary>
        public ICalViewControl CalViewControl
        {
            get;
            set;
        }

        /// <summary>
        /// tuning pane 
        /// </summary>
        public IFeaturePlugin FeaturePlugin
        {
            get;
            private set;
        }

        /// <summary>
        /// CalibratioinMode
        /// </summary>
        public CALIBRATION_MODE CalibratioinMode
        {
            get;
            private set;
        }

        /// <summary>
        /// Operator ID associated
        /// </summary>
        public uint OperatorID
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="CalMode"></param>
        /// <param name="indices"></param>
        /// <param name="opID"></param>
        /// <param name="calViewControl"></param>
        /// <param name="featurePlugin"></param>
        public PluginViewCache(CALIBRATION_MODE CalMode, Dictionary<CALTABLE_INDEX, uint> indices, 
            uint opID, ICalViewControl calViewControl, IFeaturePlugin featurePlugin)
        {
            // The indices are copied into a new dictionary, so later changes to the caller's map
            // do not change this cache's identity. A null map makes the Dictionary copy
            // constructor throw ArgumentNullException.
            ViewIndices = new Dictionary<CALTABLE_INDEX, UInt32>(indices);
            CalViewControl = calViewControl;
            this.FeaturePlugin = featurePlugin;
            CalibratioinMode = CalMode;
            OperatorID = opID;
        }

        /// <summary>
        /// Equal function
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(PluginViewCache other)
        {
            if (CalibratioinMode != other.CalibratioinMode)
            {
                return false;
            }

            // Equal counts, plus every key of this map found in the other with the same value,
            // mean both maps hold exactly the same pairs. For example, {MODULE:5} against
            // {MODULE:5, one more key} fails here on count, and {MODULE:5} against {MODULE:6}
            // fails in the loop.
            if (ViewIndices.Count != other.ViewIndices.Count)
            {
                return false;
            }

            UInt32 val;
            foreach (KeyValuePair<CALTABLE_INDEX, UInt32> kp in ViewIndices)
            {
                if (!other.ViewIndices.TryGetValue(kp.Key, out val))
                {
                    return false;
                }
                else
                {
                    if (val != kp.Value)
                    {
                        return false;
                    }
                }
            }
            if(OperatorID != other.OperatorID)
            {
                return false;
            }
            return true;
        }

        public void Dispose()
        {
            // After Dispose the index map is empty, so two disposed caches with the same mode and
            // operator ID compare equal.
            ViewIndices.Clear();
            if (CalViewControl != null)
            {
                CalViewControl.Dispose();
                CalViewControl = null;
            }

            FeaturePlugin = null;
        }
    }
}
