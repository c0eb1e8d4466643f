using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using obviro.mm.avt.FeaturePluginHost;

namespace obviro.mm.avt.FeaturePlugin
{
    /// <summary>
    /// Base class for all topology controls
    /// </summary>
    public class TopologyBlockControl : System.Windows.Controls.UserControl
    {
        #region Fields

        private CALIBRATION_MODE _calMode = 0;
        private Dictionary<CALTABLE_INDEX, uint> _indices;
        protected IModuleData _moduleData = null;

        /// <summary>
        /// Event is raised when the data is modified
        /// </summary>
        public event Action<CALIBRATION_MODE, Dictionary<CALTABLE_INDEX, uint>, IModuleData> DataModified;

        #endregion

        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="calMode">calibration mode</param>
        /// <param name="indices">index of cal table</param>
        /// <param name="moduleData">module data</param>
        public TopologyBlockControl(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData)
        {
            _calMode = calMode;

            if (indices != null)
            {
                // Copies the map so later edits by the caller do not reach DataModified listeners.
                // A null argument leaves _indices null, and listeners then receive null.
                _indices = indices.ToDictionary(entry => entry.Key, entry => entry.Value);
            }

            _moduleData = moduleData;
        }

        /// <summary>
        /// On Data modified
        /// </summary>
        protected virtual void RaiseDataModifiedEvent()
        {
            if (DataModified != null)
            {
                // Sends the current _moduleData. Subclasses replace it before raising the event,
                // so listeners get the data after the edit.
                DataModified(_calMode, _indices, _moduleData);
            }
        }

        #endregion

    }
}
