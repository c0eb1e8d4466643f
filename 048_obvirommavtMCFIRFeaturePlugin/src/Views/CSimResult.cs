using System;

namespace obviro.mm.avt.MC_FIR_FeaturePlugin.Views
{
    /// <summary>
    /// Result of a call into the inverse FIR designer engine, in the form of FPResult: the
    /// engine's nonzero error values are cast to ERROR_CODE.
    /// </summary>
    public class CSimResult
    {
        public enum RESULT_TYPE
        {
            SUCCESS,
            ERROR
        };

        public enum ERROR_CODE
        {
            SUCCESS,
            FAILURE
        };

        public RESULT_TYPE Type { get; set; }
        public ERROR_CODE Code { get; set; }
        public String Description { get; internal set; }

        public CSimResult()
        {
            this.Type = RESULT_TYPE.SUCCESS;
            this.Code = ERROR_CODE.SUCCESS;
            this.Description = "Success!!";
        }

        public void SetResult(RESULT_TYPE resultType, ERROR_CODE resultCode, string description)
        {
            this.Type = resultType;
            this.Code = resultCode;
            this.Description = description;
        }
    }
}
