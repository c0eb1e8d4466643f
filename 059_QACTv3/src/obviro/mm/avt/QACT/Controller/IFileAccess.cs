/*
 * Declares file-level operations on the open session: importing workspaces and calibration data,
 * reporting loaded files and changes, saving, exporting, closing, and building or merging derived
 * files. Every method returns a QACTRESULT and hands data back through out parameters.
 */
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace obviro.mm.avt.QACT.Controller
{
    public interface IFileAccess
    {
        QACTRESULT ImportWorkspaceFile(string filePath);
        QACTRESULT IsSessionModified(out bool fileIsModified, out bool doesHeapDataExists);
        QACTRESULT GetACDBFilesInfo(out List<IACDBFileInfo> acdbFileInfoList);
        QACTRESULT GetCodecName(out string codecName);
        QACTRESULT GetSessionFileList(out List<QSMFileTypeInfo> acdbFileInfoList);

        QACTRESULT GetOpenedFilesList(out List<QSMFileTypeInfo> acdbFileInfoList);
        QACTRESULT SaveFile();
        /// <summary>
        /// deletedFileList is optional and defaults to null when left out.
        /// </summary>
        QACTRESULT SaveFileAs(List<QSMFileTypeInfo> fileList, bool saveAsAligned, List<QSMFileTypeInfo> deletedFileList = null);
        QACTRESULT Close();

        QACTRESULT ImportCalibrationData(string fileName);
        QACTRESULT ExportCalibrationData(EXPORTCALIBRATIONDATA dataType, string fileName);

        QACTRESULT IsOnlyAMDBFileLoaded(out bool res); 
        QACTRESULT GenerateRtcBinFile(string logFileName, string binFileName);
        QACTRESULT ParseAcdbDeltaFiles(List<string> acdbDeltaFilesList, out List<string> mergedAcdbDeltaFiles);
    }


}
