/*
 * Gives offline commands one session manager over an .acdb or .qwsp file, held in m_QSMObject.
 * CreateOfflineSession builds a new manager and opens the file. SaveAndCloseSession can save, then
 * closes and clears the field. IsModuleWhiteListed reads the manager's license handle. So a
 * command must open the session before any data or license call, and close it at the end.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS;

using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{
    abstract class OfflineBaseCommand : BaseCommand
    {
        #region member variables

        protected IQACTSessionManager m_QSMObject;

        #endregion

        #region virtual functions

        protected virtual bool CreateOfflineSession(
            string strFilePath,
            ref string errorMessage)
        {
            if (m_QSMObject != null)
            {
                m_QSMObject = null;
            }

            m_QSMObject =
                QACTSessionManagerUtility.CreateInstance();

            QSMResult result = m_QSMObject.OpenFile(strFilePath, true);

            // A warning from OpenFile still counts as an opened session. On any other code the
            // manager stays assigned and its log message is returned.
            if ((result.Code == QSM_RESULT.SUCCESS) || (result.Code == QSM_RESULT.WARNING))
            {
                return true;
            }

            else
            {
                errorMessage = result.LogMessage;
                return false;
            }
        }

        protected virtual bool SaveAndCloseSession(
            bool ignoreIfUnsaved,
            ref string errorMessage)
        {
            // If the save fails, the method returns before CloseFile, so m_QSMObject keeps its
            // value.
            if (!ignoreIfUnsaved)
            {
                QSMResult qaResult = m_QSMObject.SaveFile();

                if (qaResult.Code != QSM_RESULT.SUCCESS)
                {
                    errorMessage =
                        qaResult.LogMessage;

                    return false;
                }
            }

            QSMResult result = m_QSMObject.CloseFile(ignoreIfUnsaved);

            // The field is cleared whether or not the close succeeded.
            m_QSMObject = null;

            if (result.Code == QSM_RESULT.SUCCESS)
            {
                return true;
            }
            else
            {
                errorMessage = result.LogMessage;
                return false;
            }
        }

        /// <summary>
        /// errorMessage is filled before the check, so a caller should read it only when false
        /// comes back.
        /// </summary>
        protected virtual bool IsModuleWhiteListed(uint MID, ref string errorMessage)
        {
            errorMessage =
                "Module " + ConverterUtils.ConvertUInt32ToString(MID) + " is not licensed for tuning. Please contact QACT support if you would like to tune this module!";

            return m_QSMObject.LicMgrHandle.IsModuleWhiteListed(MID);
        }
        #endregion
    }
}
