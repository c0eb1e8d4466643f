/*
 * Converts the session manager's open-file result into an OBPMRESULT. The constructor maps the
 * session code onto OBPM's own enum by member name and sets SUCCESS only for the SUCCESS code,
 * FAILURE otherwise. It then builds the message from the result's error-information object, which
 * must come after the mapping because the message depends on the mapped code. GetTitle looks up a
 * fixed title for that code. The base error code is not set here.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.obviro.mm.avt.qact.OBPMSessionManager;

namespace obviro.mm.avt.OBPM.Controller
{
    /// <summary>
    /// Wraps the session manager's open-file result as an OBPMRESULT whose title and message
    /// depend on the open-file code.
    /// </summary>
    public class OpenFileOBPMRESULT : OBPMRESULT
    {
        private OBPM_OPEN_FILE_RESULT m_openFileResult;

        public OBPM_OPEN_FILE_RESULT OpenFileResult
        {
            get { return m_openFileResult; }
        }

        public OpenFileOBPMRESULT(OpenFileResult openFileResult)
        {
            // Has to run before the message is built, because GetErrorMessage switches on this
            // field.
            m_openFileResult = GetErrorCode(openFileResult.Result);
            m_Result = (m_openFileResult == OBPM_OPEN_FILE_RESULT.SUCCESS) ? RESULT.SUCCESS : RESULT.FAILURE;
            m_Message = GetErrorMessage(openFileResult.ErrorInformationObject);
        }

        /// <summary>
        /// These titles are static and shared by all instances; a code with no entry here makes
        /// GetTitle throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<OBPM_OPEN_FILE_RESULT, string> m_resultToTitleMap = new Dictionary<OBPM_OPEN_FILE_RESULT, string>
        {
            {OBPM_OPEN_FILE_RESULT.UNKNOWN, "Unknown Error"},
            {OBPM_OPEN_FILE_RESULT.SUCCESS, "Success"},
            {OBPM_OPEN_FILE_RESULT.UNKNOWN_FILE_EXTENSION, "Unknown File Extension"},
            {OBPM_OPEN_FILE_RESULT.CORRUPTED_FILE_DATA, "Cannot open file"},
            {OBPM_OPEN_FILE_RESULT.INVALID_XML_FORMAT_WSP, "Cannot open file"}
        };

        public string GetTitle()
        {
            return m_resultToTitleMap[m_openFileResult];
        }

        /// <summary>
        /// Maps by member name; a session code that OBPM has no member for reads as UNKNOWN.
        /// </summary>
        private OBPM_OPEN_FILE_RESULT GetErrorCode(OPEN_FILE_RESULT openFileResultType)
        {
            OBPM_OPEN_FILE_RESULT code;
            // The match is by name: a session code named CORRUPTED_FILE_DATA becomes the OBPM
            // member of the same name, and a name with no OBPM member becomes UNKNOWN.
            if (!Enum.TryParse(openFileResultType.ToString(), out code))
            {
                code = OBPM_OPEN_FILE_RESULT.UNKNOWN;
            }
            return code;
        }

        /// <summary>
        /// obj is a file name, a list of file names or a ready-made message, depending on the code.
        /// </summary>
        private string GetErrorMessage(object obj)
        {
            // This is null whenever obj is not a string list, and the later checks rely on that.
            IList<string> fileNameList = obj as IList<string>;
            switch (m_openFileResult)
            {
                case OBPM_OPEN_FILE_RESULT.SUCCESS:
                    return "";
                case OBPM_OPEN_FILE_RESULT.INVALID_XML_FORMAT_WSP:
                    // The XML message is used only when obj names an existing file; otherwise
                    // control falls through to the generic handling below.
                    if (obj is string && System.IO.File.Exists((string)obj))
                    {
                        return "Unable to open " + obj + ". File may be corrupt or contain invalid XML";
                    }
                    break;
                case OBPM_OPEN_FILE_RESULT.CORRUPTED_FILE_DATA:
                    if (fileNameList != null)
                    {
                        StringBuilder tmpError = new StringBuilder();
                        tmpError.AppendLine("One or more files may be corrupt");
                        // Each file name goes on its own line under the heading.
                        foreach (string s in fileNameList)
                        {
                            tmpError.AppendLine(s);
                        }
                        return tmpError.ToString();
                    }
                    break;
            }
            // For other codes, or when the cases above did not match, a list is read as missing
            // files: ["a","b"] gives "Unable to find the following file: a, b".
            if (fileNameList != null)
            {
                return "Unable to find the following file: " + string.Join(", ", fileNameList);
            }
            // Otherwise the object's own text is used, or a fixed fallback when it is null.
            return (obj != null) ? obj.ToString() : "Unknown Error Message";
        }
    }
}
