/*
 * Holds the plain data of the connection layer: a register with ID, mask and value, and the two
 * result objects returned by every method of the IBaseConnectionPlugin (CPResult) and
 * IConnectionManger (CMResult) interfaces. Each result pairs a severity, an enum code and a
 * description. SetResult overwrites all three at once, so they never mix values from different
 * outcomes. No state is shared between instances.
 */
using System;

namespace obviro.mm.avt.QACT.ConnectionManager
{
     public class RegisterInfo
    {
         /// <summary>
         /// Value is not assigned here and stays 0.
         /// </summary>
         public RegisterInfo(UInt32 regID, UInt32 regMask)
         {
             ID = regID;
             Mask = regMask;
         }

         public RegisterInfo(UInt32 regID, UInt32 regMask, int regValue)
         {
             ID = regID;
             Mask = regMask;
             Value = regValue;
         }

        public UInt32 ID { get; set; }
        public UInt32 Mask { get; set; }
        public int Value { get; set; }
    }

    public class CPResult
    {
        /// <summary>
        /// Severity is kept apart from Code, and neither the constructors nor SetResult check the
        /// pair, so an ERROR code with INFO type is possible.
        /// </summary>
        public enum CP_RESULT_TYPE
        {
            INFO = 0,
            WARNING,
            ERROR
        }

        /// <summary>
        /// Members after TC_SUCCESS take consecutive values, e.g. TC_UNKNOWN is 1 and
        /// TC_GENERAL_FAILURE 2, so inserting a member renumbers every later one.
        /// </summary>
        public enum CP_RESULT
        {
            TC_SUCCESS = 0,
            TC_UNKNOWN,
            TC_GENERAL_FAILURE,
            TC_INVALID_INPUT,
            TC_INVALID_RESPONSE,
            TC_NO_CONNECTION,
            TC_COM_EXCEPTION,           

            TC_CMD_FAILURE,
            TC_MODULE_DISABLED,
            TC_UNSUPPORTED_VERSION,


            MCS_ERR_ACTIVE_SESSION_FOUND,
            MCS_ERR_NO_ACTIVE_SESSION_FOUND,
            MCS_ERR_INVALID_REC_DURATION,
            MCS_STOP_RECORDING_FAILED,
            MCS_START_PLAYRECORDING_FAILED,

            MCS_FTS_UNSUPPORTED_TARGET,

            FTS_ERR_INVALID_FILE_PATH,

            FTS_ERR_PUSH_FILE_TO_TARGET_FAILED,

            TC_INVALID_COMMAND,

            TC_ERR_NO_TRANSPORTER

        }

        /// <summary>
        /// From outside this assembly Type changes only through a constructor or SetResult, while
        /// Code, ACPHErrorCode and Description have public setters.
        /// </summary>
        public CP_RESULT_TYPE Type { get; internal set; }
        public CP_RESULT Code { get; set; }
        /// <summary>
        /// No shown code assigns this, so it stays 0 unless a caller sets it.
        /// </summary>
        public int ACPHErrorCode { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Defaults to INFO with TC_UNKNOWN until SetResult replaces them.
        /// </summary>
        public CPResult(string description)
        {
            Type = CP_RESULT_TYPE.INFO;
            Code = CP_RESULT.TC_UNKNOWN;
            Description = description;
        }

        public CPResult(CP_RESULT_TYPE resultType, CP_RESULT resultCode, string description)
        {
            Type = resultType;
            Code = resultCode;
            Description = description;
        }

        public void SetResult(CP_RESULT_TYPE resultType, CP_RESULT resultCode, string description)
        {
            Type = resultType;
            Code = resultCode;
            Description = description;
        }
    }

    public class CMResult
    {
        public enum CM_RESULT_TYPE
        {
            INFO = 0,
            WARNING,
            ERROR
        }

        public enum CM_RESULT
        {
            CM_SUCCESS = 0,
            CM_CONNECT_TO_DEVICE,
            CM_NO_DEVICE_SELECTED,
            CM_UNKNOWN,
            CM_GENERAL_FAILURE,
            CM_INVALID_INPUT,
            CM_INVALID_RESPONSE,
            CM_NO_CONNECTION,
            CM_COM_EXCEPTION,
            CM_CMD_FAILURE,
            CM_INVALID_COMMAND
        }

        /// <summary>
        /// All setters are internal, so outside this assembly a CMResult changes only via
        /// SetResult; ACPHErrorCode is never assigned and stays 0.
        /// </summary>
        public CM_RESULT_TYPE Type { get; internal set; }
        public CM_RESULT Code { get; internal set; }
        public int ACPHErrorCode { get; internal set; }
        public string Description { get; internal set; }

        /// <summary>
        /// Defaults to INFO with CM_UNKNOWN, whose value is 3 because CM_CONNECT_TO_DEVICE and
        /// CM_NO_DEVICE_SELECTED precede it.
        /// </summary>
        public CMResult(string description)
        {
            Type = CM_RESULT_TYPE.INFO;
            Code = CM_RESULT.CM_UNKNOWN;
            Description = description;
        }

        public CMResult(CM_RESULT_TYPE resultType, CM_RESULT resultCode, string description)
        {
            Type = resultType;
            Code = resultCode;
            Description = description;
        }

        public void SetResult(CM_RESULT_TYPE resultType, CM_RESULT resultCode, string description)
        {
            Type = resultType;
            Code = resultCode;
            Description = description;
        }
    }
}
