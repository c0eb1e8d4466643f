/*
 * Uses the same open, save and close pattern as the session-manager base, but works through an
 * OfflineController held in m_controller. CreateOfflineSession must run before
 * SaveAndCloseSession, which uses the controller and then clears it.
 */
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{
    abstract class OfflineControllerBaseCommand : BaseCommand
    {
        #region member variables

        protected IBaseController m_controller;

        #endregion

        #region virtual functions

        protected virtual bool CreateOfflineSession(
            string strFilePath,
            ref string errorMessage)
        {
            if (m_controller != null)
            {
                m_controller = null;
            }

            m_controller = new OfflineController();

            QACTRESULT result =
                m_controller.OfflineControllerHandle.OpenFile(strFilePath);

            // SUCCESS_WITH_WARNING is treated like success. Any other result leaves m_controller
            // assigned and reports its message.
            if (result.Result == RESULT.SUCCESS || result.Result == RESULT.SUCCESS_WITH_WARNING)
            {
                return true;
            }
            else
            {
                errorMessage = result.Message;
                return false;
            }
        }

        protected virtual bool SaveAndCloseSession(
            bool ignoreIfUnsaved,
            ref string errorMessage)
        {
            // Passing true skips the save. Unlike the session-manager variant, Close gets no flag
            // here.
            if (!ignoreIfUnsaved)
            {
                QACTRESULT qaResult =
                    m_controller.OfflineControllerHandle.SaveFile();

                if (qaResult.Result != RESULT.SUCCESS)
                {
                    errorMessage =
                        qaResult.Message;

                    return false;
                }
            }

            QACTRESULT result =
                m_controller.OfflineControllerHandle.Close();

            // The field is cleared before the result is checked, so a failed close still drops the
            // controller.
            m_controller = null;

            if (result.Result == RESULT.SUCCESS)
            {
                return true;
            }
            else
            {
                errorMessage = result.Message;
                return false;
            }
        }

        #endregion
    }
}
