namespace obviro.mm.avt.OBPM.Controller
{
    /// <summary>
    /// Holds status, error code and message of an operation; it starts as SUCCESS with no message.
    /// </summary>
    public class OBPMRESULT
    {
        protected RESULT m_Result;
        protected string m_Message;
        private ERROR_CODE m_errorCode;

        public OBPMRESULT()
        {
            m_Result = RESULT.SUCCESS;
        }

        public RESULT Result
        {
            get { return m_Result; }
        }

        public string Message
        {
            get { return m_Message; }
        }

        public ERROR_CODE ErrorCode
        {
            get { return m_errorCode; }
        }

        /// <summary>
        /// Sets the status alone; the error code goes back to NONE and the message is cleared.
        /// </summary>
        public virtual void SetResult(RESULT rst)
        {
            SetResult(rst, null);
        }

        /// <summary>
        /// This overload resets the error code to NONE.
        /// </summary>
        public virtual void SetResult(RESULT rst, string msg)
        {
            m_Result = rst;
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
