/*
 * Carries the outcome of a wizard operation as a severity, a reason code and a text. The default
 * constructor means success with a fixed text, while the three-argument constructor and SetResult
 * set all three fields together.
 */
using System;

namespace obviro.mm.avt.DataUpdateWizard
{
    public class MDW_Result
    {
        /// <summary>
        /// Severity only, with the reason held separately in ERROR_CODE, so a WARNING type can pair
        /// with codes such as HAS_UNLICENSED_MODULES.
        /// </summary>
        public enum RESULT_TYPE
        {
            SUCESS = 0,
            WARNING = 1,
            ERROR = 2
        }

        public enum ERROR_CODE
        {
            SUCCESS = 0,
            WARNING = 1,
            WARNING_CANCELLED_BY_USER = 2,
            UNKOWN = 3,
            INVALID_FILE = 4,
            MODULE_LIST_NOT_FOUND = 5,
            INCONSISTENT_FILE_TYPES = 6,          //dsp type mismatch
            HAS_UNLICENSED_MODULES = 7
        }

        public RESULT_TYPE Type { get; set; }
        public ERROR_CODE Code { get; set; }
        /// <summary>
        /// Settable only inside this assembly, so code in other assemblies can read the text but
        /// change it only through SetResult.
        /// </summary>
        public string Description { get; internal set; }

        public MDW_Result()
        {
            Type = RESULT_TYPE.SUCESS;
            Code = ERROR_CODE.SUCCESS;
            Description = "Success!!";
        }

        public MDW_Result(string description)
        {
            Type = RESULT_TYPE.SUCESS;
            Code = ERROR_CODE.SUCCESS;
            Description = description;
        }

        public MDW_Result(RESULT_TYPE resultType, ERROR_CODE resultCode, string description)
        {
            Type = resultType;
            Code = resultCode;
            Description = description;
        }
        public void SetResult(RESULT_TYPE resultType, ERROR_CODE resultCode, string description)
        {
            Type = resultType;
            Code = resultCode;
            Description = description;
        }
    }
}
