#region Using directives
using System;
#endregion
namespace obviro.mm.avt.CodecPlugin.Diagnostics
{
    /* Intront:
     * All exceptions must be defined in the following order
     * 1) Standard exception constructor
     * 2) CPException constructor
     * 3) CPException constructor , with message
     * 4) CPException constructor , with message and same Exception of inner exception type
     */

    /// <summary>
    /// The codec plugin exception class. This class serves as the base class for all derived exceptions
    /// in the mm plugin design.
    /// </summary>
    public class CPException : Exception
    {
        private CP_ERROR m_ErrorCode;
        public CP_ERROR ErrorCode
        {
            get { return m_ErrorCode; }
        }

        /// <summary>
        /// Constructor with error code only
        /// </summary>
        public CPException(CP_ERROR errCode)
        {
            // Sets Source so these exceptions can be told apart from framework ones.
            Source = "CodecPlugin";
            m_ErrorCode = errCode;
        }

        /// <summary>
        /// The exception constructor takes in the exception message string and the error code. The base 
        /// exception constructor is invoked with the new message string. The error code paramter will be used
        /// to set the ErrorCode property.
        /// </summary>
        /// <param name="strErrMsg">Message string</param>
        /// <param name="errCode">Error code associated with the exception</param>
        public CPException(string strErrMsg, CP_ERROR errCode)
            : base(strErrMsg)
        {
            Source = "CodecPlugin";
            m_ErrorCode = errCode;
        }

        /// <summary>
        /// Constructor with message text , error code and inner exception
        /// </summary>
        /// <param name="strErrMsg"></param>
        /// <param name="errCode"></param>
        /// <param name="exception"></param>
        public CPException(string strErrMsg, CP_ERROR errCode, Exception exception)
            : base(strErrMsg, exception)
        {
            // Reads exception.Source, so passing a null inner exception throws
            // NullReferenceException here.
            Source = "CodecPlugin:" + exception.Source;
            m_ErrorCode = errCode;
        }
    }
}
