/*
 * Holds the outcome of a parse as a result type, an error code and a text description. The three
 * values can be set through a constructor or all at once through SetResult; nothing links the type
 * to the code, so callers must keep them consistent themselves. The parameterless and
 * description-only constructors both start in the success state.
 */
using System;

namespace obviro.mm.avt.UtilityLib.Parsers
{
    public class ParseResult
    {
        #region ENUMS

        public enum ERROR_CODE
        {
            SUCCESS,
            WARNING,
            UNKOWN,
            INVALID_FILE,
            DUPLICATE_MODULES
        }

        public enum RESULT_TYPE
        {
            SUCESS,
            WARNING,
            ERROR
        }

        #endregion

        #region PUBLIC PROPERTIES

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

        public String Description
        {
            get;
            // Outside this assembly the description can only be changed through a constructor or
            // SetResult, so it is always replaced together with the type and code.
            internal set;
        }

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Gives a ready success result, so a parser can create one up front and only overwrite it
        /// when something fails.
        /// </summary>
        public ParseResult()
        {
            Type        = RESULT_TYPE.SUCESS;
            Code        = ERROR_CODE.SUCCESS;
            Description = "Success!!";
        }

        public ParseResult(String description)
        {
            Type        = RESULT_TYPE.SUCESS;
            Code        = ERROR_CODE.SUCCESS;
            Description = description;
        }

        public ParseResult(RESULT_TYPE resultType, ERROR_CODE resultCode, String description)
        {
            Type        = resultType;
            Code        = resultCode;
            Description = description;
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Overwrites all three values together, which lets one instance be reused and updated in
        /// place as parsing goes on.
        /// </summary>
        public void SetResult(RESULT_TYPE resultType, ERROR_CODE resultCode, String description)
        {
            Type        = resultType;
            Code        = resultCode;
            Description = description;
        }

        #endregion
    }
}
