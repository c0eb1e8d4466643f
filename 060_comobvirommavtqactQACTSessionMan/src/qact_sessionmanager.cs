using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.DeviceDesignerDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using ResourcesLibrary;
using System;
using System.IO;
using System.Xml.XPath;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Result of opening a file. UNKNOWN is the state before opening starts. The two NEED_* values
    /// mean that another QACT version can open the file, while UNSUPPORTED_ACDB_VERSION means that
    /// no version can.
    /// </summary>
    public enum OPEN_FILE_RESULT
    {
        UNKNOWN,                               // To indicate that an ACDB file opening process is yet to start.
        SUCCESS,                               // To indicate that the supplied ACDB filepath is found to be successfully supported by QSM.
        UNKNOWN_FILE_EXTENSION,                // To indicate that the supplied ACDB filepath does not contain a known extension.
        NEED_LOWER_QACT_VERSION,               // To indicate that QSM does not support the supplied input ACDB filepath but it does support a lower STD-(makes sense only for MSB)version.SessionManager Provider does not support the supplied input ACDB File and it will be supported by a lower version SessionManager Provider
        NEED_HIGHER_QACT_VERSION,              // To indicate that QSM does not support the supplied input ACDB filepath but it supports a higher STD-(makes sense only for STD version.SessionManager Provider does not support the supplied input ACDB file but it will be supported by a higher version SessionManager Provider
        INVALID_ACDB_FILE_HEADER_FORMAT,       // To indicate that the header information present in the supplied input ACDB file is invalid.
        UNSUPPORTED_ACDB_VERSION,              // To indicate that the supplied input ACDB file is not a supported acdb version. Even a higher version of QSM does not support the specified acdb version.LSB /MSB Version Id is not supported i.e., no other version of the SessionManager Provider can open this input ACDB file.
        CORRUPTED_FILE_DATA,                   // To indicate that the input provided ACDB file is found to be corrupted and invalid.
        INVALID_ACDB_FILE_PATH,                // To indicate that the provided filepath is found to be invalid.
        INVALID_XML_FORMAT_WSP,                // To indicate that the input .wsp file is in invalid forlat.
        INCOMPATIBLE_ACDB_VERSION_WSP,         // To indicate that the acdb versions mentioned in the input .wsp file are incompatible with versions of acdb files mentioned in workspace gui file/s with .wsp.
        GLOBAL_FILE_NOT_FOUND,                 // To indicate that the image file is not found in the given path.
        CANNOT_OPEN_INDIVIDUAL_ACDB_FILE,      // To indicate that the user tries opening the .acdb file directly, whereas he needs to open respective image file(.img/.dll)
        IMG_FILE_NEED_IMPORT_QWSP,             // To indicate that the user tries opening the .img IK file directly, whereas he needs to import .qwsp file that is associated with .img IK file.
    }

    /// <summary>
    /// Progress callback raised while batch copy indices are being generated. The next delegate
    /// reports progress of the copy itself, and both use BatchCopyProgressEventArgs.
    /// </summary>
    public delegate void QSMDelegateBatchCopyIndicesGenerationProgress(BatchCopyProgressEventArgs eventArgs);
    public delegate void QSMDelegateBatchCopyProgress(BatchCopyProgressEventArgs eventArgs);
    /// <summary>
    /// Callback raised when opening a file requires CDSP definitions, carrying
    /// OFCDSPDefinitionRequiredEventArgs.
    /// </summary>
    public delegate void QSMDelegateOpenFileCDSPDefRequired(OFCDSPDefinitionRequiredEventArgs eventArgs);
}
