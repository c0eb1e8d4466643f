/*
 * Converts results between CPResult and GEResult in both directions. Each public method converts
 * the error code and the result type separately, then builds the new result and copies the
 * description unchanged. Each conversion takes the source enum value's name and parses it,
 * ignoring case, into the target enum.
 */
using System;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.GraphEditor;

namespace obviro.mm.avt.CodecPlugin.WDSPTuning
{
    public static class Utilities
    {
        public static GEResult GetGEResultFromCPResult(CPResult cpResult)
        {
            // Code and type are converted independently, so the order of these two lookups does
            // not matter; the constructor takes type first, then code, then description.
            GEResult.ERROR_CODE geErrCode = GetGEErrorCodecFromCPErrorCode(cpResult.Code);
            GEResult.RESULT_TYPE geResultType = GetGEResultTypeFromCPResultType(cpResult.Type);

            return new GEResult(geResultType, geErrCode, cpResult.Description);
        }

        private static GEResult.ERROR_CODE GetGEErrorCodecFromCPErrorCode(CPResult.ERROR_CODE cpErrorCode)
        {
            // The match is by name, not by number. For example, a CPResult code named UNKNOWN
            // becomes GEResult's UNKNOWN even if their numeric values differ.
            Object obj = Enum.Parse(typeof(GEResult.ERROR_CODE), cpErrorCode.ToString(), true);
            if (obj != null && obj.GetType() == typeof(GEResult.ERROR_CODE))
                return (GEResult.ERROR_CODE)obj;

            return GEResult.ERROR_CODE.UNKNOWN;
        }

        private static GEResult.RESULT_TYPE GetGEResultTypeFromCPResultType(CPResult.RESULT_TYPE cpResultType)
        {
            // Result types map the same way, so a CPResult type named ERROR becomes GEResult's
            // ERROR.
            Object obj = Enum.Parse(typeof(GEResult.RESULT_TYPE), cpResultType.ToString(), true);
            if (obj != null && obj.GetType() == typeof(GEResult.RESULT_TYPE))
                return (GEResult.RESULT_TYPE)obj;

            return GEResult.RESULT_TYPE.ERROR;
        }

        /// <summary>
        /// Reverse of GetGEResultFromCPResult: a round trip keeps the code, type and description
        /// whenever each name exists in both enums.
        /// </summary>
        public static CPResult GetCPResultFromGEResult(GEResult geResult)
        {
            CPResult.ERROR_CODE cpErrCode = GetCPErrorCodecFromGEErrorCode(geResult.Code);
            CPResult.RESULT_TYPE cpResultType = GetCPResultTypeFromGEResultType(geResult.Type);

            return new CPResult(cpResultType, cpErrCode, geResult.Description);
        }

        private static CPResult.ERROR_CODE GetCPErrorCodecFromGEErrorCode(GEResult.ERROR_CODE geErrorCode)
        {
            // This works by the same case-insensitive name match, so renaming a member on either
            // side breaks its pairing.
            Object obj = Enum.Parse(typeof(CPResult.ERROR_CODE), geErrorCode.ToString(), true);
            if (obj != null && obj.GetType() == typeof(CPResult.ERROR_CODE))
                return (CPResult.ERROR_CODE)obj;

            return CPResult.ERROR_CODE.UNKNOWN;
        }

        private static CPResult.RESULT_TYPE GetCPResultTypeFromGEResultType(GEResult.RESULT_TYPE geResultType)
        {
            Object obj = Enum.Parse(typeof(CPResult.RESULT_TYPE), geResultType.ToString(), true);
            if (obj != null && obj.GetType() == typeof(CPResult.RESULT_TYPE))
                return (CPResult.RESULT_TYPE)obj;

            return CPResult.RESULT_TYPE.ERROR;
        }
    }
}
