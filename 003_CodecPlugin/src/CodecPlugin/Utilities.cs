using System;
using System.Windows.Controls;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.GraphEditor;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.GraphEditorPlugin;
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.CP_Framework.Utilities;

namespace CodecPlugin
{
    internal static class Utilities
    {
        #region GEResult CPResult Utility Methods
        /// <summary>
        /// This method is used to convert CPResult to GEResult as 
        /// result types will be internal and not exposed but we need 
        /// function to convert between the two.
        /// </summary>
        /// <param name="cpResult"></param>
        /// <returns></returns>
        public static GEResult GetGEResultFromCPResult(CPResult cpResult)
        {
            // Both halves are converted by enum member name, so a code or type must be spelled the
            // same way in both enums to keep its meaning.
            GEResult.ERROR_CODE geErrorCode = GetGEErrorCodecFromCPErrorCode(cpResult.Code);
            GEResult.RESULT_TYPE geResultType = GetGEResultTypeFromCPResultType(cpResult.Type);

            return new GEResult(geResultType, geErrorCode, cpResult.Description);
        }

        static GEResult.ERROR_CODE GetGEErrorCodecFromCPErrorCode(CPResult.ERROR_CODE cpErrorCode)
        {
            // Enum.Parse throws ArgumentException for a name missing from the target enum rather
            // than returning null, so the fallback below is reached only if the parsed value has
            // an unexpected type.
            object obj = Enum.Parse(typeof(GEResult.ERROR_CODE),
                                    cpErrorCode.ToString(),
                                    true);

            if (obj != null && obj.GetType() == typeof(GEResult.ERROR_CODE))
            {
                return (GEResult.ERROR_CODE)obj;
            }

            // Description - This code reaches, a new error code has been added 
            // when comparing with the existing error code and cannot directly compare it.
            return GEResult.ERROR_CODE.UNKNOWN;
        }

        static GEResult.RESULT_TYPE GetGEResultTypeFromCPResultType(CPResult.RESULT_TYPE cpResultType)
        {
            // The match ignores case; a member differing from its counterpart only in letter case
            // still maps across.
            object obj = Enum.Parse(typeof(GEResult.RESULT_TYPE),
                                    cpResultType.ToString(),
                                    true);

            if (obj != null && obj.GetType() == typeof(GEResult.RESULT_TYPE))
            {
                return (GEResult.RESULT_TYPE)obj;
            }

            // Description - This code reaches, a new result type has been added 
            // when comparing with the existing result type and cannot directly compare it.
            return GEResult.RESULT_TYPE.WARNING;
        }
        
        /// <summary>
        /// Reverse of GetGEResultFromCPResult; the description text is passed through unchanged.
        /// </summary>
        public static CPResult GetCPResultFromGEResult(GEResult geResult)
        {
            CPResult.ERROR_CODE cpErrorCode = GetCPErrorCodecFromGEErrorCode(geResult.Code);
            CPResult.RESULT_TYPE cpResultType = GetCPResultTypeFromGEResultType(geResult.Type);

            return new CPResult(cpResultType, cpErrorCode, geResult.Description);
        }

        static CPResult.ERROR_CODE GetCPErrorCodecFromGEErrorCode(GEResult.ERROR_CODE geErrorCode)
        {
            // An error code with no same-named member in the target enum throws here instead of
            // falling back to INTERNAL_ERROR.
            object obj = Enum.Parse(typeof(CPResult.ERROR_CODE),
                                    geErrorCode.ToString(),
                                    true);

            if (obj != null && obj.GetType() == typeof(CPResult.ERROR_CODE))
            {
                return (CPResult.ERROR_CODE)obj;
            }

            // Description - This code reaches, a new error code has been added 
            // when comparing with the existing error code and cannot directly compare it.
            return CPResult.ERROR_CODE.UNKNOWN;
        }

        static CPResult.RESULT_TYPE GetCPResultTypeFromGEResultType(GEResult.RESULT_TYPE geResultType)
        {
            // As above, an unmatched result type throws instead of falling back to INFORMATION.
            object obj = Enum.Parse(typeof(CPResult.RESULT_TYPE),
                                    geResultType.ToString(),
                                    true);

            if (obj != null && obj.GetType() == typeof(CPResult.RESULT_TYPE))
            {
                return (CPResult.RESULT_TYPE)obj;
            }

            // Description - This code reaches, a new result type has been added 
            // when comparing with the existing result type and cannot directly compare it.
            return CPResult.RESULT_TYPE.WARNING;
        }
        #endregion
    }
}
