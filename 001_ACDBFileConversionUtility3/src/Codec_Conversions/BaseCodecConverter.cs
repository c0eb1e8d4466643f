using QACTSessionManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS;

namespace ACDBFileConversionUtility3.Codec_Conversions
{
    /// <summary>
    /// Base for codec converters. The defaults mean that no conversions are offered and that
    /// conversion fails.
    /// </summary>
    public abstract class BaseCodecConverter
    {
        public BaseCodecConverter()
        {
        }

        /// <summary>
        /// Method to retrieve any possible conversions that could be done
        /// from the loaded CSFileManager's file infomation to other versions
        /// that this software supports.
        /// </summary>
        /// <param name="wspInfo">The loaded workspace's version information.</param>
        public virtual byte[] GetPossibleConversions(QACTSessionManagerNS.ACDBFileManagerNS.IACDBVersionInfo wspInfo)
        {
            // Null means the converter offers no conversions. Callers must handle null.
            return null;
        }

        /// <summary>
        /// Method to convert the loaded SWP to another version.
        /// </summary>
        public virtual bool Convert(QACTSessionManagerNS.IQACTSessionManager sessionManager,
                                    QACTSessionManagerNS.ACDBFileManagerNS.IACDBVersionInfo toVersion,
                                    string outputFile,
                                    ref byte[] summaryInBytes)
        {
            // Returns false, so a derived class must override this for any conversion to succeed.
            return false;
        }
    }
}
