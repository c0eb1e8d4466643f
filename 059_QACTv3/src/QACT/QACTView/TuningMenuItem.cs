using System.Windows.Controls;
namespace QACT.QACTView
{
    /// <summary>
    /// Internal Class to keep track of the feature plugin key and tuning tool key
    /// associate with the menu item 
    /// </summary>
    class TuningMenuItem : MenuItem
    {        
        private uint m_featurePluginKey;
        public uint FeaturePluginKey
        {
            get { return m_featurePluginKey; }
        }
        private uint m_tuningToolKey;
        public uint TuningToolKey
        {
            get { return m_tuningToolKey; }
        }
        public TuningMenuItem(uint featurePluginKey, uint tuningToolKey, string displayName)
        {
            m_featurePluginKey = featurePluginKey;
            m_tuningToolKey = tuningToolKey;
            // Header is what the menu shows; the two keys are kept only so a click handler can
            // route back to the plugin and tool.
            Header = displayName;
        }
    }
}
