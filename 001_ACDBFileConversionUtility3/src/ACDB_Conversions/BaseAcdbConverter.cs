using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    /// <summary>
    /// Base for version converters; both virtual members are no-op defaults, so a subclass that
    /// overrides neither reports no conversions and fails every Convert call.
    /// </summary>
    public abstract class BaseAcdbConverter
    {
        public BaseAcdbConverter() { }

        /// <summary>
        /// Returns possible destination versions, based on the acdb file wspInfo
        /// </summary>
        /// <param name="wspInfo">Format contains information about major, minor,
        ///                       revision and product Line (Optional)
        /// </param>
        /// <returns>Byte array containing following data
        /// 
        /// 'SupportedConversions' will contain an array of structures like following:
        ///  1 byte   - flag to contain the codec product line (0 - No Codec Product Line)
        ///  4 bytes  - major version number
        ///  4 bytes  - minor version number
        ///  4 bytes  - minor revision number
        ///  4 bytes  - product line info (optional - if flag is 1 above)
        ///  4 bytes  - length of "SWP name"           L_S
        ///  L_S bytes- SWP name
        ///  4 bytes  - length of "codec name"         L_C
        ///  L_C bytes- codec name
        /// </returns>
        public virtual byte[] GetPossibleConversions(IACDBVersionInfo wspInfo, List<IACDBVersionInfo> hiddenConversionList)
        {
            // Null means no reachable destination, which is the same result the override returns
            // when nothing is found.
            return null;
        }

        /// <summary>
        /// Starts converting the file specified into the file specified by toVersion
        /// </summary>
        /// <param name="sessionManager">QWSP containing data</param>
        /// <param name="outputFile">Output file, to which the new file should be saved to
        /// </param>
        /// <returns>True on success, false otherwise</returns>
        public virtual bool Convert(ref IQACTSessionManager sessionManager, IACDBVersionInfo toVersion, string outputFile, ref byte[] summaryInBytes)
        {
            // Returning false here makes a converter that lacks an override fail conversion
            // instead of silently passing.
            return false;
        }
    }
}
