/*
 * Converts an OpenFileResult into a QACTRESULT. Its OPEN_FILE_RESULT code is mapped by name onto
 * QACT_OPEN_FILE_RESULT. From that code the base Result is set: SUCCESS only for the SUCCESS code,
 * FAILURE otherwise. The message is built from the error-information object, whose expected type
 * depends on the code. GetTitle gives a short caption for the same code.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System;
using System.Collections.Generic;
using System.Text;

namespace obviro.mm.avt.QACT.Controller
{
    public class OpenFileQACTRESULT : QACTRESULT
    {
        private QACT_OPEN_FILE_RESULT m_openFileResult;
        public QACT_OPEN_FILE_RESULT OpenFileResult
        {
            get { return m_openFileResult; }
        }
        public OpenFileQACTRESULT(OpenFileResult openFileResult)
        {
            // Must run before InitializeBaseMembers, since both the Result and the message branch
            // on m_openFileResult.
            m_openFileResult = GetErrorCode(openFileResult.Result);
            InitializeBaseMembers(openFileResult.ErrorInformationObject);
        }

        private void InitializeBaseMembers(object errorInformationObject)
        {
            if (m_openFileResult == QACT_OPEN_FILE_RESULT.SUCCESS)
            {
                m_Result = RESULT.SUCCESS;
            }
            else
            {
                m_Result = RESULT.FAILURE;
            }
            m_Message = GetErroMessage(errorInformationObject);
        }

        /// <summary>
        /// Short titles per code. Some codes share a title: both version-mismatch codes read
        /// "Incompatible ACDB Version", and three codes read "Cannot open file".
        /// </summary>
        private static Dictionary<QACT_OPEN_FILE_RESULT, string> m_resultToTitleMap = new Dictionary<QACT_OPEN_FILE_RESULT, string> 
        {
            {QACT_OPEN_FILE_RESULT.UNKNOWN,"Unknown Error"},
            {QACT_OPEN_FILE_RESULT.SUCCESS,"Success"},
            {QACT_OPEN_FILE_RESULT.UNKNOWN_FILE_EXTENSION,"Unknown File Extension"},
            {QACT_OPEN_FILE_RESULT.NEED_LOWER_QACT_VERSION,"Incompatible ACDB Version"},
            {QACT_OPEN_FILE_RESULT.NEED_HIGHER_QACT_VERSION,"Incompatible ACDB Version"},
            {QACT_OPEN_FILE_RESULT.INVALID_ACDB_FILE_HEADER_FORMAT,"Invalid ACDB Header Format"},
            {QACT_OPEN_FILE_RESULT.INVALID_ACDB_FILE_HEADER_CONTENT,"Invalid ACDB Header Content"},
            {QACT_OPEN_FILE_RESULT.UNSUPPORTED_ACDB_VERSION,"Incompatible QACT"},
            {QACT_OPEN_FILE_RESULT.CORRUPTED_FILE_DATA,"Cannot open file"},
            {QACT_OPEN_FILE_RESULT.INVALID_ACDB_FILE_PATH,"File Not Found"},
            {QACT_OPEN_FILE_RESULT.INVALID_XML_FORMAT_WSP,"Cannot open file"},
            {QACT_OPEN_FILE_RESULT.INCOMPATIBLE_ACDB_VERSION_WSP,"Cannot open file"},
            {QACT_OPEN_FILE_RESULT.GLOBAL_FILE_NOT_FOUND,"Global File Not Found"},
            {QACT_OPEN_FILE_RESULT.CANNOT_OPEN_INDIVIDUAL_ACDB_FILE,"Cannot Open Individual ACDB File"}
        };

        /// <summary>
        /// Any code missing from the map gets the UNKNOWN title, "Unknown Error".
        /// </summary>
        public string GetTitle()
        {
            if (m_resultToTitleMap.ContainsKey(m_openFileResult))
            {
                return m_resultToTitleMap[m_openFileResult];
            }
            else
            {
                return m_resultToTitleMap[QACT_OPEN_FILE_RESULT.UNKNOWN];
            }            
        }

        private QACT_OPEN_FILE_RESULT GetErrorCode(OPEN_FILE_RESULT openFileResultType)
        {
            // Matches by member name, not by numeric value. A name that QACT_OPEN_FILE_RESULT
            // lacks makes Enum.Parse throw ArgumentException.
            return (QACT_OPEN_FILE_RESULT)Enum.Parse(typeof(QACT_OPEN_FILE_RESULT), openFileResultType.ToString());
        }

        /// <summary>
        /// The object's expected type depends on the code: a file name or signature string, a long
        /// length, a Version, a map from file name to IACDBVersionInfo, or a list of file names.
        /// The "as" casts give null on a mismatch. A null string joins as empty text.
        /// </summary>
        private string GetErroMessage(object obj)
        {
            switch (m_openFileResult)
            {
                case QACT_OPEN_FILE_RESULT.INVALID_XML_FORMAT_WSP:
                    {
                        string fileName = obj as string;
                        return "Unable to open " + fileName + ". File may be corrupt or contain invalid XML";
                    }
                case QACT_OPEN_FILE_RESULT.UNKNOWN_FILE_EXTENSION:
                case QACT_OPEN_FILE_RESULT.INVALID_ACDB_FILE_HEADER_CONTENT:
                    {
                        string signature = obj as string;
                        return "Unsupported file format with Signature: " + signature;
                    }
                case QACT_OPEN_FILE_RESULT.NEED_LOWER_QACT_VERSION:
                    {
                        return "This version of QACT does not support the file. Please try to use QACT v4.x to open it.";
                    }
                case QACT_OPEN_FILE_RESULT.INVALID_ACDB_FILE_HEADER_FORMAT:
                    {
                        // A boxed long gives the length message. Example: 3 produces "File length
                        // (3) is too small to read file signature". Anything else is shown through
                        // its ToString.
                        long? tmpLength = obj as long?;
                        if (tmpLength.HasValue)
                        {
                            return "Unsupported file format with Signature: " + "File length (" + tmpLength + ") is too small to read file signature";
                        }
                        return "Incorrect ACDB File format with unknown Signature: "+obj.ToString();
                    }
                case QACT_OPEN_FILE_RESULT.NEED_HIGHER_QACT_VERSION:
                    {
                        Version requiredAcdbVersion = obj as Version;
                        return "These acdb files were created in a newer version of QACT. The minimum QACT version required to open current file is " + requiredAcdbVersion.ToString();
                    }
                case QACT_OPEN_FILE_RESULT.UNSUPPORTED_ACDB_VERSION:
                    {
                        // A heading line followed by one line per file, each as the file name, a
                        // space, and that file's version text.
                        StringBuilder tmpError = new StringBuilder();
                        tmpError.AppendLine("The following acdb files were created using a newer version of QACT, please update to latest version.");
                        Dictionary<string, IACDBVersionInfo> versionInfo = obj as Dictionary<string, IACDBVersionInfo>;
                        foreach (string fileName in versionInfo.Keys)
	                    {
                            tmpError.AppendLine(fileName +" "+versionInfo[fileName].ToString());		 
	                    }
                        return tmpError.ToString();
                    }
                case QACT_OPEN_FILE_RESULT.CORRUPTED_FILE_DATA:
                    {
                        StringBuilder tmpError = new StringBuilder();
                        tmpError.AppendLine("One or more files may be corrupt");
                        // Each corrupt file name goes on its own line below the heading.
                        IList<string> fileNameList = obj as IList<string>;
                        foreach (string s in fileNameList)
                        {
                            tmpError.AppendLine(s);     
                        }
                        return tmpError.ToString();
                    }
                case QACT_OPEN_FILE_RESULT.INVALID_ACDB_FILE_PATH:
                    {
                        StringBuilder tmpError = new StringBuilder();
                        tmpError.AppendLine("Unable to find the following acdb files for this workspace. These files may have been renamed or moved.");
                        IList<string> fileNameList = obj as IList<string>;
                        foreach (string s in fileNameList)
                        {
                            tmpError.AppendLine(s);
                        }
                        return tmpError.ToString();
                    }
                case QACT_OPEN_FILE_RESULT.INCOMPATIBLE_ACDB_VERSION_WSP:
                    {
                        StringBuilder tmpError = new StringBuilder();
                        tmpError.AppendLine("The workspacefile.wsp has mixture of ACDB files with different version. Please use a unique version of ACDB files.");
                        Dictionary<string, IACDBVersionInfo> versionInfo = obj as Dictionary<string, IACDBVersionInfo>;
                        foreach (string fileName in versionInfo.Keys)
                        {
                            tmpError.AppendLine(fileName + " " + versionInfo[fileName].ToString());
                        }
                        return tmpError.ToString();
                    }
                case QACT_OPEN_FILE_RESULT.GLOBAL_FILE_NOT_FOUND:
                    {
                        return "Unable to find Gloabl File when the workspace file is Opened";
                    }
                case QACT_OPEN_FILE_RESULT.CANNOT_OPEN_INDIVIDUAL_ACDB_FILE:
                    {
                        return "This version of ACDB file(s) cannot be opened individually." +
                               "Please try open workspace file (*.qwsp)";
                    }
                // Covers SUCCESS, UNKNOWN and any other unlisted code. It returns the object's
                // text, or a fixed "Unknown Error Message" when the object is null.
                default:
                    {
                        if (obj != null)
                        {
                            return obj.ToString();
                        }
                        else
                        {
                            return "Unknown Error Message";
                        }                        
                    }
            }
        }        
    }
}
