/*
 * Result object returned by plugin calls, pairing a RESULT_TYPE severity with an ERROR_CODE and a
 * description. Callers in this code test Code against ERROR_CODE.SUCCESS; the parameterless and
 * string constructors produce success, while the three-argument constructor and SetResult set all
 * three fields.
 */
using System;

namespace obviro.mm.avt.FeaturePlugin
{
    public class FPResult
    {
        public enum RESULT_TYPE
        {
            SUCESS,
            WARNING,
            ERROR
        };

        public enum ERROR_CODE
        {
            SUCCESS,            
            UNKOWN,
            UNSUPPORTED_MID,            
            UNSUPPORTED_PID,
            UNKNOWN_INDICE_COMBINATION,
            INVALID_INDICE_COMBINATION,
            NO_PHONE_CONNECTED,
            CALTABLE_NOT_EXISTS,
            INVALID_CALIBRATION_MODE,
            INVALID_INPUT_DATA,
            INVALID_FILE_PATH,
            UNSUPPORTED_SERVICES,
            PUSH_FILE_TO_TARGET_FAILED,
            ACTIVE_SESSION_FOUND,
            NO_ACTIVE_SESSION_FOUND,
            INVALID_REC_DURATION,
            FAILED_TO_START_PLAYRECORDING,
            FAILED_TO_STOP_RECORDING,
        };

        public RESULT_TYPE Type {get;set;}
        /// <summary>
        /// Error code encountered by the plugin if any
        /// </summary>
        public ERROR_CODE Code { get; set; }
        /// <summary>
        /// Error description
        /// </summary>
        public String Description { get; internal set; }

        public FPResult()
        {
            this.Type = RESULT_TYPE.SUCESS;
            this.Code = ERROR_CODE.SUCCESS;
            this.Description = "Success!!";
        }

        /// <summary>
        /// Success with a caller-chosen description in place of the default text.
        /// </summary>
        public FPResult(string description)
        {
            this.Type = RESULT_TYPE.SUCESS;
            this.Code = ERROR_CODE.SUCCESS;
            this.Description = description;
        }

        /// <summary>
        /// Type and Code are set independently, so any severity can be paired with any code, for
        /// example WARNING with SUCCESS.
        /// </summary>
        public FPResult(RESULT_TYPE resultType, ERROR_CODE resultCode, string description)
        {
            this.Type = resultType;
            this.Code = resultCode;
            this.Description = description;
        }

        /// <summary>
        /// Overwrites all three fields, letting one instance be reused or turned into an error
        /// after construction.
        /// </summary>
        public void SetResult(RESULT_TYPE resultType, ERROR_CODE resultCode, string description)
        {
            this.Type = resultType;
            this.Code = resultCode;
            this.Description = description;
        }
    }
}
