/*
 * Abstract base for converters whose virtual methods, by default, report no possible conversions
 * (null) and a failed conversion (false) unless a subclass overrides them.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System;
using System.Collections.Generic;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    public abstract class BaseSwpConverter
    {
        public BaseSwpConverter()
        { }

        public virtual byte[] GetPossibleConversions(IACDBVersionInfo wspInfo, List<IACDBVersionInfo> hiddenConversionList)
        {
            return null;
        }

        /// <summary>
        /// The ref parameters let an override replace the caller's session manager and summary
        /// bytes.
        /// </summary>
        public virtual bool Convert(ref IQACTSessionManager sessionManager ,IACDBVersionInfo toVersion, string outputFile, ref byte[] summaryInBytes)
        {
            return false;
        }

    }
}
