/*
 * Carries the outcome of an operation as a result value, a message and an error code, which are
 * readable through properties and written only through SetResult. A new instance reports SUCCESS
 * with no message until SetResult changes it.
 */
namespace obviro.mm.avt.QACT.Controller
{
    public class QACTRESULT
    {
        protected RESULT m_Result;
        protected string m_Message;
        public RESULT Result
        {
            get
            {
                return m_Result;
            }
        }

        public string Message
        {
            get
            {
                return m_Message;
            }
        }

        public QACTRESULT()
        {
            m_Result = RESULT.SUCCESS;
        }

        private ERROR_CODE m_errorCode;
        public ERROR_CODE ErrorCode
        {
            get
            {
                return m_errorCode;
            }
        }
        public virtual void SetResult(RESULT rst, string msg)
        {
            m_Result = rst;
            // Resets the code so that one left over from an earlier three-argument call does not
            // outlive the new result.
            m_errorCode = ERROR_CODE.NONE;
            m_Message = msg;
        }

        public virtual void SetResult(RESULT rst, ERROR_CODE errorCode, string msg)
        {
            m_Result = rst;
            m_errorCode = errorCode;
            m_Message = msg;
        }
    }
}
