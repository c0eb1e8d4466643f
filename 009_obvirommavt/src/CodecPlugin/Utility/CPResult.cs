/*
 * Result object returned by codec plugin operations. It carries a type, a code and a text
 * description.
 */
using System;

namespace obviro.mm.avt.CodecPlugin.Utility
{
    public class CPResult
    {
        public enum RESULT_TYPE
        {
            SUCESS, WARNING, ERROR
        }

        public enum ERROR_CODE
        {
            SUCCESS,
            INVALID_HANDLE,
            INVALID_PAYLOAD,
            UNKNOWN_ATTRIBUTE,
            INVALID_DIFFCODE,
            UNKNOWN
        }

        public RESULT_TYPE Type { get; set; }
        public ERROR_CODE Code { get; set; }
        public String Description { get; internal set; }

        public CPResult()
        {
            // By default the result is a success with a fixed success message.
            Type = RESULT_TYPE.SUCESS;
            Code = ERROR_CODE.SUCCESS;
            Description = "Success!!";
        }

        public CPResult(String description)
        {
            Type = RESULT_TYPE.SUCESS;
            Code = ERROR_CODE.SUCCESS;
            Description = description;
        }

        /// <summary>
        /// Nothing ties the type to the code, so an ERROR type may carry the SUCCESS code.
        /// </summary>
        public CPResult(RESULT_TYPE resultType, ERROR_CODE resultCode, String description)
        {
            Type = resultType;
            Code = resultCode;
            Description = description;
        }

        /// <summary>
        /// Overwrites all three fields, letting one instance be reused as an operation progresses.
        /// </summary>
        public void SetResult(RESULT_TYPE resultType, ERROR_CODE resultCode, String description)
        {
            Type = resultType;
            Code = resultCode;
            Description = description;
        }

    }
}
