/*
 * GEResult is the status object that graph-editor calls return. Callers in the window test only
 * Code. Type and Description carry extra detail.
 */
using System;

namespace obviro.mm.avt.GraphEditor
{
    public class GEResult
    {
        public enum RESULT_TYPE
        {
            SUCESS,
            WARNING,
            ERROR
        } ;

        public enum ERROR_CODE
        {
            SUCCESS,
            INVALID_HANDLE,
            INVALID_PAYLOAD,
            UNKNOWN
        } ;


        public GEResult.RESULT_TYPE Type { get; set; }
        public GEResult.ERROR_CODE Code { get; set; }
        /// <summary>
        /// The internal setter means code in other assemblies can change Description only through
        /// the constructor or SetResult.
        /// </summary>
        public string Description { get; internal set; }

        /// <summary>
        /// A default instance means success, so a method can return it as-is when nothing failed.
        /// </summary>
        public GEResult()
        {
            Type = RESULT_TYPE.SUCESS;
            Code = ERROR_CODE.SUCCESS;
            Description = "Success!!";
        }

        public GEResult(GEResult.RESULT_TYPE resultType, GEResult.ERROR_CODE resultCode, string description)
        {
            Type = resultType;
            Code = resultCode;
            Description = description;
        }

        public void SetResult(GEResult.RESULT_TYPE resultType, GEResult.ERROR_CODE resultCode, string description)
        {
            Type = resultType;
            Code = resultCode;
            Description = description;
        }
    }
}
