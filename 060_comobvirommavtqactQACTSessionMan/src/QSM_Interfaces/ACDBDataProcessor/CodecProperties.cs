using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    /// <summary>
    /// Information of a particular codec in ACDB file.
    /// This includes codec Id and all its (Property Id-Property Data) pairs.
    /// </summary>
    public class CodecProperties : BaseProperties
    {
        private uint m_codecId;
        public uint CodecId
        {
            get { return m_codecId; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="codecId"> Codec Id of the codec. </param>
        public CodecProperties(uint codecId)
        {
            m_codecId = codecId;
        }

        /// <summary>
        /// Get the Codec name associated with this codec.
        /// </summary>
        /// <returns>Codec name. Returns null, if name information
        /// is not available.
        /// </returns>
        public string GetCodecName()
        {
            CodecName codecName = 
                (CodecName)this.GetPropertyData(0x12A09);
            // Null when the codec has no name property, or when the stored property is not a
            // CodecName.
            return (codecName != null) ? codecName.Name : null;
        }
        /// <summary>
        /// Addes codec name for a codec.
        /// </summary>
        /// <param name="codecName">codec name</param>
        /// <returns>true: If the codec name has been sucessfully added to the codec,
        ///          false: otherwise
        /// </returns>
        public bool AddCodecName(string codecName)
        {
            CodecName codecNameObj = new CodecName(codecName);
            // Adds the name as a new property. SetCodecName is used when the codec already has
            // one.
            return AddPropertyData(0x12A09, codecNameObj);
        }
        /// <summary>
        /// Sets codec name for an already added codec.
        /// </summary>
        /// <param name="codecName">codec name</param>
        /// <returns>true: If the codec name has been sucessfully set for the codec,
        ///          false: otherwise
        /// </returns>
        internal bool SetCodecName(string codecName)
        {
            CodecName codecNameObj = new CodecName(codecName);
            return SetPropertyData(0x12A09, codecNameObj);
        }
    }
}
