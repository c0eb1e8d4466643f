using System;
using System.Collections.Generic;
using obviro.mm.avt.QACT.Model;
using obviro.mm.avt.FeaturePluginHost;

namespace obviro.mm.avt.QACT.Controller.PluginManager
{
    /// <summary>
    /// This Interface is used to get and update the module defualt data (Used for ADSP Devices Only)
    /// </summary>
    public interface IPM_DefaultData
    {
        #region Methods

        /// <summary>
        /// This method will be called when bacth copy occurs between different module versions.
        /// </summary>
        /// <param name="deviceProps">Interface which provides current device properties.</param>
        /// <param name="CalTable">CAL Table For which data to be upadted</param>
        /// <param name="indicesList">List of table index pairs</param>
        /// <param name="sourceMIDVersion">Source MID Version</param>
        /// <param name="destinationMIDVersion">Destination MID Version</param>
        /// <param name="sourceModuleData">Source module data need to update</param>
        /// <param name="updatedData">Updated Array of Bytes</param>
        /// <returns>True if update Successful else False</returns>
        bool UpdateData(IDeviceProperties deviceProps, ACDB_CALTABLE CalTable, Dictionary<com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX, uint> indicesList, uint sourceMIDVersion, uint destinationMIDVersion, Dictionary<uint, byte[]> sourceModuleData, out Dictionary<uint, byte[]> updatedData);

        /// <summary>
        /// This method will be called when Subconfiguration is changed and we need to pass default data to feature (To be lined up with default calibration data from ADSP)
        /// </summary>
        /// <param name="deviceProps">Interface which provides current device properties.</param>
        /// <param name="CalTable">CAL Table Enum For which data to be upadted</param>
        /// <param name="indicesList">List of  key value pair of TABLE_INDEX, and index</param>
        /// <param name="defaultData">Returns multiple values of MID, Bytearray</param>
        bool GetDefaultData(IDeviceProperties deviceProps, ACDB_CALTABLE CalTable, Dictionary<com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX, uint> indicesList, out Dictionary<uint, byte[]> defaultData);
        #endregion
    }
}
