using System;
using System.Linq;

namespace obviro.mm.avt.QACTUtility.API
{
    /// <summary>
    /// Result object for API calls
    /// </summary>
    public class QUResult
    {
        /// <summary>
        /// Type of result
        /// </summary>
        public enum QU_RESULT_TYPE
        {
            /// <summary>
            /// Severity only; whether an operation succeeded is carried by Code, so a WARNING can
            /// come with QU_CMD_SUCCESS.
            /// </summary>
            INFO,  /** Information */
            WARNING, /** Warning while still succeeded*/
            ERROR /** Operation failed */
        }

        /// <summary>
        /// Output result from operation
        /// </summary>
        public enum QU_RESULT
        {
            /// <summary>
            /// Callers compare Code against QU_CMD_SUCCESS to decide success, so the order and
            /// meaning of these members is part of the public contract.
            /// </summary>
            QU_CMD_SUCCESS, /*Call successful*/
            QU_UNKNOWN_ERROR, /*unknown error occured*/
            QU_INVALID_INPUT, /*Invalid input was provided*/
            QU_NO_CONNECTION, /*No device connection found*/
            QU_CMD_FAILURE, /*Command failed*/
        }

        /// <summary>
        /// Result type from operation
        /// </summary>
        public QU_RESULT_TYPE Type { get; internal set; }
        /// <summary>
        /// End code from operation
        /// </summary>
        public QU_RESULT Code { get; internal set; }
        /// <summary>
        /// Any ACPH error code received from target
        /// </summary>
        public int ACPHErrorCode { get; internal set; }
        /// <summary>
        /// Description of the error
        /// </summary>
        public string Description { get; internal set; }
        /// <summary>
        /// Constructor for creating unhandled exception result
        /// </summary>
        /// <param name="description">Description string</param>
        internal QUResult(string description)
        {
            // Used for unexpected failures: the type is always ERROR and the code always
            // QU_UNKNOWN_ERROR, so only the description varies.
            Type = QU_RESULT_TYPE.ERROR;
            Code = QU_RESULT.QU_UNKNOWN_ERROR;
            Description = description;
        }
        /// <summary>
        /// Constructor for creating result with pre-defined type and result code
        /// </summary>
        /// <param name="resultType">QU Result type</param>
        /// <param name="resultCode">Result code from operation</param>
        /// <param name="description">Description</param>
        public QUResult(QU_RESULT_TYPE resultType, QU_RESULT resultCode, string description)
        {
            // ACPHErrorCode is not set by this constructor, so it keeps its default of 0.
            Type = resultType;
            Code = resultCode;
            Description = description;
        }
        /// <summary>
        /// Sets result object with given parameters
        /// </summary>
        /// <param name="resultType">QU Result type</param>
        /// <param name="resultCode">Result code from operation</param>
        /// <param name="description">Description</param>
        public void SetResult(QU_RESULT_TYPE resultType, QU_RESULT resultCode, string description)
        {
            // Lets one result object be reused for a later outcome; all three fields are replaced
            // together so they always describe the same outcome.
            Type = resultType;
            Code = resultCode;
            Description = description;
        }
    }
}
