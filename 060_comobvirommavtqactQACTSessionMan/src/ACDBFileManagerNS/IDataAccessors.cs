/*
 * Splits access to an opened acdb file into five internal interfaces by kind of data: codec
 * definitions, calibration tables common to all file versions, device properties, global
 * properties and WDSP data. Most signatures match members of IACDBFileManager, so a manager call
 * can map onto one accessor. Results come back either as the QSM_RESULT enum or as QSMResult,
 * depending on the member. Calibration data is addressed in two forms, one combined Indices value
 * or a split PrimaryIndices and SecondaryIndices pair, and ITableDefinition converts between them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Gives access to the codec data of an acdb file
    /// </summary>
    internal interface ICodecDataAccessor
    {
        /// <summary>
        /// Here CreateIfNotExists defaults to false, unlike the common accessor's overload, so
        /// callers may leave it out.
        /// </summary>
        QSM_RESULT SetCalData(uint tbleID, Indices tblIndices, byte[] payload, bool CreateIfNotExists = false);
        QSM_RESULT AddCodecProperties(CodecProperties codecInfo);
        QSM_RESULT DeleteCodecProperties(uint codecId);
        void GetAllCodecInfo(out ReadOnlyCollection<CodecProperties> codecInfoList);
        QSM_RESULT GetCodecInfo(uint codecId, out CodecProperties codecProperties);
    }

    /// <summary>
    /// Gives access to the data that is common to all acdb file versions
    /// </summary>
    internal interface ICommonDataAccessor : IDisposable
    {
        /// <summary>
        /// A raw uint file type, like FileHeader.FileType, not the FILE_CATEGORY value that
        /// IACDBFileInfo exposes.
        /// </summary>
        uint FileType { get; }
        DateTime DateInfo { get; }
        AcdbVersionInfo VersionInfo { get; }
        string OEMInfo { get; }

        /// <summary>
        /// The secondary list is read for one given primary index, so a PrimaryIndices value from
        /// the first call is what the second call needs.
        /// </summary>
        void GetPrimaryIndicesList(uint tblID, out List<PrimaryIndices> primaryIdxList);
        void GetSecondaryIndicesList(uint tblID, PrimaryIndices primaryIdx, out List<SecondaryIndices> secIdxList);
        QSM_RESULT GetVocoderModuleMap(PrimaryIndices primaryIdx, ref Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> moduleType);
        QSM_RESULT SetVocoderModuleMap(PrimaryIndices primaryIdx, Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleMap);
        /// <summary>
        /// The two GetCalData overloads take the indices in the two forms;
        /// SplitIndicesToPrimaryAndSecondary and MergePrimaryAndSecondaryToIndices on
        /// ITableDefinition turn one form into the other.
        /// </summary>
        QSM_RESULT GetCalData(uint tblID, Indices tblIndices, out byte[] outputPayload);
        QSM_RESULT GetCalData(uint tblID, PrimaryIndices primaryIdx, SecondaryIndices secIdx, out byte[] outputPayload);
        QSM_RESULT GetModuleCalData(uint tblID, Indices tblIndices, out Dictionary<uint, byte[]> payloadMap);
        QSM_RESULT GetCalDataGuid(uint dataOffset, out Guid outputPayloadGuid);
        /// <summary>
        /// createIfNotExists has no default in this interface, so each caller must choose whether a
        /// missing entry is added.
        /// </summary>
        QSM_RESULT SetCalData(uint tblID, Indices tblIndices, byte[] payload, bool createIfNotExists);
        QSM_RESULT SetCalData(uint tblID, PrimaryIndices primaryIdx, SecondaryIndices secIdx, byte[] payload, bool createIfNotExists);
        QSM_RESULT RemoveCalData(uint tblID, PrimaryIndices primaryIdx, SecondaryIndices secIdx);
        QSM_RESULT RemoveCalData(uint tblID, Indices tblIndices);
    }

    /// <summary>
    /// Gives access to the device properties of an acdb file
    /// </summary>
    internal interface IDevicePropertiesAccessor
    {
        void GetAllDeviceInfo(out List<DeviceProperties> devInfoList);
        void GetDeviceInfo(uint devId, ref DeviceProperties devProperty);
        QSM_RESULT AddDeviceProperties(DeviceProperties devInfo);
        QSM_RESULT EditDeviceID(uint oldDeviceID, uint newDeviceID);
        QSM_RESULT RemoveAllDeviceProperties(uint devId);
        /// <summary>
        /// Device property data is set, added or removed per device id and property id, and these
        /// three return QSMResult rather than QSM_RESULT.
        /// </summary>
        QSMResult SetDevicePropertyData(uint devID, uint propertyId, byte[] devicePropertyData);
        QSMResult AddDevicePropertyData(uint devID, uint propertyId, byte[] devicePropertyData);
        QSMResult RemoveDevicePropertyData(uint devID, uint propertyId);
    }

    /// <summary>
    /// Gives access to the global properties of an acdb file
    /// </summary>
    internal interface IGlobalPropertyDataAccessor
    {
        QSMResult AddGlobalProperty(uint pID, PropertyData payload);
        void GetAllGlobalProperties(out GlobalPropertyInfo globalProperties);
        QSMResult GetGlobalPropertyData(uint propertyId, out byte[] globalPropertyData);
        QSMResult SetGlobalPropertyData(uint propertyId, PropertyData globalPropertyData);
        /// <summary>
        /// Takes a raw byte array, where SetGlobalPropertyData takes a PropertyData.
        /// </summary>
        QSMResult SetGenericGlobalPropertyData(uint propertyId, byte[] globalPropertyData);
        QSMResult GetAVCSTopInfo(out byte[] avcsTopInfo);
        QSMResult GetInstanceIdSupportedInfo(out byte[] payload);
        QSMResult GetProcIdSupportedInfo(out byte[] payload);
    }

    /// <summary>
    /// Gives access to the WDSP data of an acdb file
    /// </summary>
    internal interface IWDSPDataAccessor
    {
        QSM_RESULT AddWDSPDevice(WDSPDeviceProperties devInfo);
        /// <summary>
        /// Returns QSM_RESULT and the list through an out parameter, where
        /// IACDBFileManager.GetAllWdspDeviceInfo returns void.
        /// </summary>
        QSM_RESULT GetAllWDSPDeviceProperties(out List<WDSPDeviceProperties> devInfoList);
        void GetCodecGlobalProperty(uint prptyId, ref PropertyData codecProperty);
        void SetCodecGlobalProperty(uint prptyId, PropertyData codecProperty);
        void GetCodecDeviceProperty(uint devId, uint prptyId, ref PropertyData codecProperty);
        void AddCodecDeviceProperty(uint devId, uint prptyId, PropertyData codecProperty);
        void SetCodecDeviceProperty(uint devId, uint prptyId, PropertyData codecProperty);
        QSMResult AddWDSPDevicePropertyData(uint devID, uint propertyId, byte[] devicePropertyData);
        QSMResult AddWDSPGlobalPropertyData(uint propertyId, byte[] wdspGlbPropertyData);
        QSMResult RemoveWDSPDeviceProperties(uint devID);
    }
}
