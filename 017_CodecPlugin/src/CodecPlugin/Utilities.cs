/*
 * Converts results between CPResult and GEResult in both directions. Each conversion maps the
 * error code and the result type by enum member name, ignoring case, and copies the description
 * text. A value therefore carries across only if both enums have a member with the same name.
 */
using System;
using obviro.mm.avt.GraphEditor;
using obviro.mm.avt.CodecPlugin.Utility;

namespace CodecPlugin
{
    static class Utilities
    {
        #region Conversion methods

        /// <summary>
        /// Example: a CPResult with Type ERROR and Code UNKNOWN becomes a GEResult with the GE
        /// members of those names and the same description.
        /// </summary>
        public static GEResult GetGEResultFromCPResult(CPResult cpResult)
        {
            GEResult.ERROR_CODE geErrorCode = GetGEErrorCodecFromCPErrorCode(cpResult.Code);
            GEResult.RESULT_TYPE geResultType = GetGEResultTypeFromCPResultType(cpResult.Type);

            return new GEResult(geResultType, geErrorCode, cpResult.Description);
        }

        static GEResult.ERROR_CODE GetGEErrorCodecFromCPErrorCode(CPResult.ERROR_CODE cpErrorCode)
        {
            // Enum.Parse ignores case here, but it throws ArgumentException when no member has the
            // name. The UNKNOWN fallback is reached only if Parse returns something
            // unexpected, not when a name is missing.
            object val = System.Enum.Parse(typeof(GEResult.ERROR_CODE), cpErrorCode.ToString(), true);
            if ((val != null) && (val.GetType() == typeof(GEResult.ERROR_CODE)))
                return (GEResult.ERROR_CODE)val;
            else
                return GEResult.ERROR_CODE.UNKNOWN;
        }

        static GEResult.RESULT_TYPE GetGEResultTypeFromCPResultType(CPResult.RESULT_TYPE cpResultType)
        {
            // Same name-based mapping as for error codes. A result type that exists on only one
            // side throws rather than falling back to ERROR.
            object val = System.Enum.Parse(typeof(GEResult.RESULT_TYPE), cpResultType.ToString(), true);
            if ((val != null) && (val.GetType() == typeof(GEResult.RESULT_TYPE)))
                return (GEResult.RESULT_TYPE)val;
            else
                return GEResult.RESULT_TYPE.ERROR;
        }

        /// <summary>
        /// The plugin converts the result of each of its graph editor calls here, so a GE code with
        /// no same-named CP member throws at this point instead of reaching the caller as a result.
        /// </summary>
        public static CPResult GetCPResultFromGEResult(GEResult geResult)
        {
            CPResult.ERROR_CODE cpErrorCode = GetCPErrorCodecFromGEErrorCode(geResult.Code);
            CPResult.RESULT_TYPE cpResultType = GetCPResultTypeFromGEResultType(geResult.Type);

            return new CPResult(cpResultType, cpErrorCode, geResult.Description);
        }

        /// <summary>
        /// Mirror of the GE-side mapping: ToString gives the member name, which Parse then looks up
        /// case-insensitively in the CP enum.
        /// </summary>
        static CPResult.ERROR_CODE GetCPErrorCodecFromGEErrorCode(GEResult.ERROR_CODE geErrorCode)
        {
            object val = System.Enum.Parse(typeof(CPResult.ERROR_CODE), geErrorCode.ToString(), true);
            if ((val != null) && (val.GetType() == typeof(CPResult.ERROR_CODE)))
                return (CPResult.ERROR_CODE)val;
            else
                return CPResult.ERROR_CODE.UNKNOWN;
        }

        static CPResult.RESULT_TYPE GetCPResultTypeFromGEResultType(GEResult.RESULT_TYPE geResultType)
        {
            object val = System.Enum.Parse(typeof(CPResult.RESULT_TYPE), geResultType.ToString(), true);
            if ((val != null) && (val.GetType() == typeof(CPResult.RESULT_TYPE)))
                return (CPResult.RESULT_TYPE)val;
            else
                return CPResult.RESULT_TYPE.ERROR;
        }

        #endregion
    }
}
