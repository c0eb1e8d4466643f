using System.Collections.Generic;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView
{
    /// <summary>
    /// The bound method builds the returned list each time it is called. Invoking this with no
    /// method bound throws, so check for null first.
    /// </summary>
    public delegate List<string> GetActiveBlocksDelegate();
}

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.UiPersistence
{
    /// <summary>
    /// Keeps calibration screen state between sessions: the preset, the distances, the custom mic
    /// positions, and one payload per param id, since the map is keyed by id. The map property has
    /// no setter, so callers cannot swap in another map. Each bool result reports success. Out
    /// payloads are assigned even on failure, so check the result before using them. The obsolete
    /// preset and distance methods overlap the properties.
    /// </summary>
    internal interface IUiPersistenceDataManager
    {
        /// <summary>
        /// Gets or sets the currently selected preset for CSP view
        /// </summary>
        string CurrentPresetSelection { get; set; }

        /// <summary>
        /// Gets or sets the 'distances' for SIG model calibration
        /// </summary>
        double[] Distances { get; set; }

        /// <summary>
        /// Gets a mapping between payload paramid and its paylaod
        /// </summary>
        Dictionary<uint, byte[]> ParamIdToPayloadMap { get; }

        /// <summary>
        /// Gets or sets the custom preset data for current session
        /// </summary>
        MicCoordinates[] CustomPresetData { get; set; }

        #region Methods

        /// <summary>
        /// Adds a new paylaod mapping
        /// </summary>
        /// <param name="paramId">param id</param>
        /// <param name="payload">payload</param>
        bool AddUIPersistenceData(uint paramId, byte[] payload);

        /// <summary>
        /// Updates an existing payload mapping
        /// </summary>
        /// <param name="paramId">param id</param>
        /// <param name="payload">payload</param>
        bool UpdateUIPersistenceData(uint paramId, byte[] payload);

        /// <summary>
        /// Remove an existing payload mapping
        /// </summary>
        /// <param name="paramId">param id</param>
        bool RemoveUIPersistenceData(uint paramId);

        /// <summary>
        /// Gets an exitsing payload for corresponding paramid
        /// </summary>
        /// <param name="paramId">param id</param>
        /// <param name="payload">out payload</param>
        bool GetUIPersistenceData(uint paramId, out byte[] payload);

        /// <summary>
        /// Generates complete paylaod from paramid,payload mapping
        /// </summary>
        /// <param name="completePaylaod">out complete payload</param>
        bool GeneratePayload(out byte[] completePaylaod);

        /// <summary>
        /// Set the currently active CSP preset name
        /// </summary>
        [System.Obsolete("Use 'CurrentPresetSelection' property instead")]
        bool SetCurrentSelectedPreset(string preset);

        /// <summary>
        /// Get the currently active CSP preset name
        /// </summary>
        [System.Obsolete("Use 'CurrentPresetSelection' property instead")]
        string GetCurrentSelectedPreset();

        /// <summary>
        /// Set the distance array to be used for Spatial processing
        /// </summary>
        [System.Obsolete("Use 'Distances' property instead")]
        bool SetDistanceArray(double[] d);

        /// <summary>
        /// Get the distance array used for Spatial processing
        /// </summary>
        [System.Obsolete("Use 'Distances' property instead")]
        double[] GetDistanceArray();

        #region New API

        /// <summary>
        /// Clears all paramid,payload mapping data stored 
        /// </summary>
        void ClearAllData();

        #endregion

        #endregion
    }
}
