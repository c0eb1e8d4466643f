/*
 * A WPF menu item that shows a display name and keeps a feature plugin key and a tuning tool key,
 * the pair IPM_TuningTool.GetTuningToolWindow takes to return a window.
 */
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.OBPM.Controller;


namespace OBPM.OBPMView
{
    internal class TuningMenuItem : MenuItem
    {
        uint m_featurePluginKey;
        uint m_tuningToolKey;

        public uint FeaturePluginKey { get { return m_featurePluginKey; } }
        public uint TuningToolKey { get { return m_tuningToolKey; } }

        public TuningMenuItem(uint featurePluginKey, uint tuningToolKey, string displayName)
        {
            m_featurePluginKey = featurePluginKey;
            m_tuningToolKey = tuningToolKey;
            Header = displayName;
        }
    }
}
