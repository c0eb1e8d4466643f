/*
 * Converts connection-level values into plugin host types. Property ids reported as changed become
 * DEVICE_PROPERTY entries, and a controller calibration mode becomes a CALIBRATION_MODE by
 * matching enum member names.
 */
using System;
using System.Collections.Generic;

using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.FeaturePluginHost;

using obviro.mm.avt.Diagnostics.Logging;


using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin;
using obviro.mm.avt.QACT.ConnectionManager;

using System.Windows;
using QACT_v3.CodecPluginHost;

namespace obviro.mm.avt.CodecPluginHost
{
    public class QACTPluginHostUtility
    {
        /// <summary>
        /// Keeps input order and maps the three known ids to VOCODER, TOPOLOGY and DEVICE_CONFIG,
        /// dropping any other id. Repeated ids give repeated entries, and empty input gives an
        /// empty list.
        /// </summary>
        public static List<DEVICE_PROPERTY> GetChangedProperties(IList<uint> propertyIdsList)
        {
            List<DEVICE_PROPERTY> changeDevicePropList = new List<DEVICE_PROPERTY>();

            foreach (uint curr_proertyId in propertyIdsList)
            {
                switch (curr_proertyId)
                {
                    case (uint)QC_WHS_PROPERTIES.PROP_WHS_VOC_CHANGED: changeDevicePropList.Add(DEVICE_PROPERTY.VOCODER); break;
                    case (uint)QC_WHS_PROPERTIES.PROP_WHS_TOPOLOGY_CONFIG_CHANGED: changeDevicePropList.Add(DEVICE_PROPERTY.TOPOLOGY); break;
                    case (uint)QC_WHS_PROPERTIES.PROP_WHS_DEVICE_CONFIG_CHANGED: changeDevicePropList.Add(DEVICE_PROPERTY.DEVICE_CONFIG); break;
                }
            }
            return changeDevicePropList;
        }

        /* Converts the QACT.Controller.CALMODE to FeaturePluginHost.CALIBRATION_MODE */
        public static CALIBRATION_MODE GetCalibrationModeFromQACTCalMode(obviro.mm.avt.QACT.Controller.CALMODE calMode)
        {
            // Looks up the member with the same name, ignoring case, so the two enums must keep
            // matching member names. A name with no match makes Enum.Parse throw ArgumentException
            // instead of returning.
            object convertedMode = Enum.Parse(typeof(CALIBRATION_MODE), calMode.ToString(), true);
            if (convertedMode != null && convertedMode.GetType() == typeof(CALIBRATION_MODE))
            {
                return (CALIBRATION_MODE)convertedMode;
            }
            else
            {
                return CALIBRATION_MODE.CM_UNKNOWN;
            }
        }
    }
}
