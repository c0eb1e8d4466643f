/*
 * Opens an ACDB file from the path in the file info, picks a meta file class from the file type in
 * its header, and runs that class's setup steps in a fixed order. The new meta file and the
 * category written into the file info come back through ref parameters. The category is set before
 * setup starts, so a caller sees both even when a later step fails. The AMDB path only initializes
 * properties, while other types go through header, data pool and properties; the second method
 * skips the header check and treats any file that opens as AMDB.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS;
    using ResourcesLibrary;

    internal static class ACDBMetaFileFactory
    {
        /***********************************************************************
         * @brief creates new instances for ACDBV3File and ACDBMetaFile(AUDIO/VOICE/BOTH/GLOBAL/CODEC)
         * @fileInfo: ACDB file path
         * @metaFile: ACDB file path
         * @return: new instances for ACDBV3File and ACDBMetaFile(AUDIO/VOICE/BOTH/GLOBAL/CODEC)
         *********************************************************************/
        public static QSM_RESULT CreateInstance(ref ACDBMetaFile metaFile, ref ACDBFileInfo acdbFileInfo, com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS.DefinitionsManager defManager, FILE_CATEGORY fileCategory = FILE_CATEGORY.UNKNOWN)
        {
            // Passed by ref into ACDBV3File.CreateInstance, so when opening fails this holds the
            // code that call set, and that code is what gets logged.
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            // fileCategory is only forwarded to the open call; the meta file class chosen below
            // comes from the header value, not from this argument.
            com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS.ACDBV3File acdbV3File = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS.ACDBV3File.CreateInstance(acdbFileInfo.FilePath, ref result, fileCategory);

            // A file that could not be opened has no header; it takes the error path further down.
            uint fileType = (acdbV3File != null) ? acdbV3File.Header.FileType : 0;

            if (fileType == ACDBFileTypes.AMDB)
            {
                // AMDB files get no header or data pool setup here, only properties, and a failure
                // is logged but its code is still returned at the end.
                metaFile = new ACDBMetaFile_AMDB(acdbV3File, defManager);
                acdbFileInfo.FileType = FILE_CATEGORY.AMDB;

                result = metaFile.InitializeProperties();
                if (result != QSM_RESULT.SUCCESS)
                {
                    QSMResult.LogError("Unable to initialize properties!", result);
                }
            }
            else
            {
                if (acdbV3File == null)
                {
                    QSMResult.LogError("Error creating v3 file from: " + acdbFileInfo.FilePath, result);
                    // The code from the open attempt is only logged; callers see
                    // ERROR_INVALID_FILE_FORMAT for any file that could not be opened.
                    result = QSM_RESULT.ERROR_INVALID_FILE_FORMAT;
                    return result;
                }

                switch (fileType)
                {
                    case ACDBFileTypes.AUDIOVOICE:
                        {
                            metaFile = new ACDBMetaFile_AudioVoice(acdbV3File, defManager);
                            acdbFileInfo.FileType = FILE_CATEGORY.AUDIOVOICE;

                            break;
                        }
                    case ACDBFileTypes.GLOBAL:
                        {
                            metaFile = new ACDBMetaFile_Global(acdbV3File, defManager);
                            acdbFileInfo.FileType = FILE_CATEGORY.GLOBAL;

                            break;
                        }
                    case ACDBFileTypes.CODEC:
                        {
                            metaFile = new ACDBMetaFile_Codec(acdbV3File, defManager);
                            acdbFileInfo.FileType = FILE_CATEGORY.CODEC;

                            break;
                        }
                    case ACDBFileTypes.WHDB:
                        {
                            metaFile = new ACDBMetaFile_WHDB(acdbV3File, defManager);
                            acdbFileInfo.FileType = FILE_CATEGORY.WHDB;

                            break;
                        }
                    default:
                        {
                            // An unrecognized header type throws instead of returning a code, so
                            // callers must catch FileTypeNotFoundException; metaFile is not
                            // assigned on this path.
                            throw new FileTypeNotFoundException("File type not found: " + fileType);
                        }
                }

                // Each setup step below returns at its first failure, and by then metaFile and
                // acdbFileInfo.FileType are already set, so the caller gets a partly initialized
                // object together with the error code.
                result = metaFile.InitializeHeader();

                if (result != QSM_RESULT.SUCCESS)
                {
                    QSMResult.LogError("Unable to initialize header!", result);
                    return result;
                }

                // DeviceCategory is read only after the header step succeeded, and only for
                // audio/voice files; other types leave it unchanged.
                if (acdbFileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    acdbFileInfo.DeviceCategory = (DeviceCategoryInfo)((ACDBMetaFile_AudioVoice)metaFile).CategoryID;
                }

                result = metaFile.InitializeDataPool();
                if (result != QSM_RESULT.SUCCESS)
                {
                    QSMResult.LogError("Unable to initialize datapool!", result);
                    return result;
                }

                result = metaFile.InitializeProperties();

                if (result != QSM_RESULT.SUCCESS)
                {
                    QSMResult.LogError("Unable to initialize properties!", result);
                    return result;
                }

                QSM_RESULT warningCode = QSM_RESULT.SUCCESS;
                // A CDSP table chunk does not stop loading; it turns a successful result into
                // WARNING_REQUIRE_CDSP_TABLE_DEF, so callers must accept that code as a loaded
                // file.
                if (acdbV3File.IsCdspTblChunkPresent())
                {
                    warningCode = QSM_RESULT.WARNING_REQUIRE_CDSP_TABLE_DEF;
                }

                switch (warningCode)
                {
                    case QSM_RESULT.SUCCESS:
                    case QSM_RESULT.WARNING_REQUIRE_CDSP_TABLE_DEF:
                        break;
                    default:
                        {
                            QSMResult.LogError("Error in checking CDSP tables!", warningCode);
                            return warningCode;
                        }
                }

                if (result != QSM_RESULT.SUCCESS)
                {
                    QSMResult.LogError("Error initializing v3 file.", result);
                    return result;
                }

                if (warningCode == QSM_RESULT.WARNING_REQUIRE_CDSP_TABLE_DEF)
                {
                    result = warningCode;
                }

            }

            // Returns SUCCESS, the CDSP warning, or, on the AMDB path, whatever
            // InitializeProperties returned.
            return result;
        }

        /// <summary>
        /// Unlike CreateInstance, this opens the file as FILE_CATEGORY.AMDB and never checks the
        /// header type, so any file that opens is wrapped as AMDB.
        /// </summary>
        public static QSM_RESULT CreateAMBDInstance(ref ACDBMetaFile metaFile, ref ACDBFileInfo acdbFileInfo, com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS.DefinitionsManager defManager)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS.ACDBV3File acdbV3File = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS.ACDBV3File.CreateInstance(acdbFileInfo.FilePath, ref result, FILE_CATEGORY.AMDB);
            if (acdbV3File == null)
            {
                QSMResult.LogError("Error creating v3 file from: " + acdbFileInfo.FilePath, result);
                result = QSM_RESULT.ERROR_INVALID_FILE_FORMAT;
                // As in CreateInstance, the open error is logged and then replaced with
                // ERROR_INVALID_FILE_FORMAT.
                return result;
            }

            uint fileType = acdbV3File.Header.FileType;

            metaFile = new ACDBMetaFile_AMDB(acdbV3File, defManager);
            acdbFileInfo.FileType = FILE_CATEGORY.AMDB;
            result = metaFile.InitializeProperties();
            if (result != QSM_RESULT.SUCCESS)
            {
                QSMResult.LogError("Unable to initialize properties!", result);
            }

            // Returns SUCCESS or the InitializeProperties error; metaFile is assigned in both
            // cases.
            return result;
        }
    }
}
