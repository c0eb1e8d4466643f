/*
 * Carries an outcome as a result type, an error code and a text. A new instance starts as a
 * success unless the three-argument constructor is used, and SetResult overwrites all three values
 * at once.
 */
using System;

namespace obviro.mm.avt.DiffMergeEngineNS
{
  public class DME_Result
  {
    public enum RESULT_TYPE
    {
      SUCESS,
      WARNING,
      ERROR
    };

    /// <summary>
    /// WARNING_CANCELLED_BY_USER and the codes after it take the next values in order, 2 through 6,
    /// since only the first two are set explicitly.
    /// </summary>
    public enum ERROR_CODE
    {
      SUCCESS = 0,
      WARNING = 1,
      WARNING_CANCELLED_BY_USER,
      UNKOWN,
      INVALID_FILE,
      MODULE_LIST_NOT_FOUND,
      INCONSISTENT_FILE_TYPES,
    };

    public RESULT_TYPE Type
    {
      get;
      set;
    }

    public ERROR_CODE Code
    {
      get;
      set;
    }

    /// <summary>
    /// Besides the constructors and SetResult, only code in the same assembly can change the text,
    /// while Type and Code can be set by any caller.
    /// </summary>
    public String Description
    {
      get;
      internal set;
    }

    public DME_Result()
    {
      Type = RESULT_TYPE.SUCESS;
      Code = ERROR_CODE.SUCCESS;
      Description = "Success!!";
    }

    public DME_Result(String description)
    {
      this.Type = RESULT_TYPE.SUCESS;
      this.Code = ERROR_CODE.SUCCESS;
      this.Description = description;
    }

    public DME_Result(
       RESULT_TYPE resultType,
       ERROR_CODE resultCode,
       String description)
    {
      this.Type = resultType;
      this.Code = resultCode;
      this.Description = description;
    }

    public void SetResult(RESULT_TYPE resultType,
       ERROR_CODE resultCode,
       String description)
    {
      this.Type = resultType;
      this.Code = resultCode;
      this.Description = description;
    }

  }
}
