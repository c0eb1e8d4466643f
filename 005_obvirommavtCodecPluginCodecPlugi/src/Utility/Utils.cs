using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Linq;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.DataCalibration.ViewModels;
using System.Windows.Controls;
using obviro.mm.avt.FeaturePluginHost;

namespace obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.Utility
{
    /// <summary>
    /// Contains Utility Methods
    /// </summary>
    static class Utils
    {
        #region Public Methods

        /// <summary>
        /// Convert codec plugin TABLE_INDEX keys to obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX keys
        /// </summary>
        /// <param name="codecPluginIndices"> dictionary of TABLE_INDEX and value</param>
        /// <returns> dictionary with FeaturePluginHost.CALTABLE_INDEX and value</returns>
        public static Dictionary<obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX, uint> GetFeaturePluginIndices(Dictionary<TABLE_INDEX, uint> codecPluginIndices)
        {
            // Values are kept and only the keys are mapped by name. Several unmatched keys all map
            // to NONE, and ToDictionary then throws on the duplicate key.
            return codecPluginIndices.ToDictionary(item => GetFeaturePluginIndexType(item.Key), item => item.Value);
        }
        /// <summary>
        /// Convert a codec plugin TABLE_INDEX to obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX by name
        /// </summary>
        /// <param name="indexType"> codec plugin TABLE_INDEX </param>
        /// <returns> FeaturePluginHost.CALTABLE_INDEX</returns>
        private static obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX GetFeaturePluginIndexType(TABLE_INDEX indexType)
        {
            obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX indexTypeFP;
            // The mapping relies on both enums sharing member names. A renamed member quietly
            // becomes NONE.
            if (Enum.TryParse<obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX>(indexType.ToString(), out indexTypeFP) == true)
            {
                return indexTypeFP;
            }
            else
            {
                return FeaturePluginHost.CALTABLE_INDEX.UNKNOWN;
            }
        }
        #endregion
    }
}
