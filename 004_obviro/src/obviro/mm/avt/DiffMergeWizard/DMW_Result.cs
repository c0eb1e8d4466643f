/*
 * Holds an operation's outcome as a broad category, a specific code and a message, defaulting to
 * success. One instance can be passed along and overwritten through SetResult; nothing ties Type
 * and Code together, so callers keep them consistent.
 */
using System;

namespace obviro.mm.avt.DiffMergeWizard
{

  public class DMW_Result
  {
    #region Data members

    public RESULT_TYPE Type { get; set; }

    public ERROR_CODE Code { get; set; }

    /// <summary>
    /// Code outside this assembly can change it only through the constructors or SetResult.
    /// </summary>
    public string Description { get; internal set; }
    #endregion

    #region Constructors
    public DMW_Result()
    {
      Type = RESULT_TYPE.SUCESS;
      Code = DiffMergeWizard.DMW_Result.ERROR_CODE.SUCCESS;
      Description = "Success!!";
    }

    /// <summary>
    /// Keeps the success category and code but lets the caller supply the message.
    /// </summary>
    public DMW_Result(string description)
    {
      Type        = RESULT_TYPE.SUCESS;
      Code        = DiffMergeWizard.DMW_Result.ERROR_CODE.SUCCESS;
      Description = description;
    }

    public DMW_Result(RESULT_TYPE resultType, ERROR_CODE resultCode, string description)
    {
      Type        = resultType;
      Code        = resultCode;
      Description = description;
    }

    #endregion


    /// <summary>
    /// Replaces all three values in one call, so no earlier message outlives a new outcome.
    /// </summary>
    public void SetResult(DMW_Result.RESULT_TYPE resultType, DMW_Result.ERROR_CODE resultCode, string description)
    {
      Type        = resultType;
      Code        = resultCode;
      Description = description;
    }


    public enum ERROR_CODE
    {
      SUCCESS,
      WARNING,
      WARNING_CANCELLED_BY_USER,
      UNKOWN,
      OPEN_FAILED,
      ERROR_GET_TOPOLOGY_LIST,
      ERROR_GET_MODULE_LIST,
      ERROR_SAVING_FILES,
      ERROR_GET_USECASE_LIST,
      ERROR_SET_USECASE_DATA,
    }

    public enum RESULT_TYPE
    {
      SUCESS,
      WARNING,
      ERROR,
    }

  }

}
