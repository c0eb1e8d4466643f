namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    /// <summary>
    /// Capability details for one module, filled from the module definition by ReadCapabilityInfo.
    /// </summary>
    public class CapabilityData
    {
        private const int LICENSING_LENGTH = 8;

        private ulong[] arrVecLicense;
        public CapabilityData()
        {
            CapabilityName = "";
            UCID = 0;
            OPID = 0;
            // Defaults to a display text rather than a flag; callers compare against this string.
            HasLicense = "No Licensing"; //By default, no licensing
            AlternateCapID = "";
            SampleRate = "";
            NumSink = 0;
            NumSource = 0;
            // Eight license words are allocated but not exposed by any member here.
            arrVecLicense = new ulong[LICENSING_LENGTH];
            Version = "";
        }

        /// <summary>
        /// Module version
        /// </summary>
        public string Version
        {
            get;
            set;
        }

        /// <summary>
        /// Capability name 
        /// </summary>
        public string CapabilityName
        {
            get;
            set;
        }

        /// <summary>
        /// Use Case ID. UCID will always be < 64. Can be converted from the PSKEY_ID
        /// </summary>
        /// 
        public uint UCID
        {
            get;
            set;
        }

        /// <summary>
        /// Operator ID. The module ID
        /// </summary>
        public ushort OPID
        {
            get;
            set;
        }

        /// <summary>
        /// PS ID for this capability,  Root level, excluding the SBID at lowest bit
        /// PSID will be usually one less that the PSKEY_ID which contains SBID information at the lowest bit
        /// </summary>

        public uint PSID
        {
            get;
            set;
        }

        public string HasLicense
        {
            get;
            set;
        }

        /// <summary>
        /// Does the capability have the required persistence support
        /// 
        /// </summary>
        public bool HasPersistence
        {
            get;
            set;
        }

        public string AlternateCapID                        
        {
            get;
            set;
        }

        public string SampleRate
        {
            get;
            set;
        }

        public ushort NumSink
        {
            get;
            set;
        }

        public ushort NumSource                        
        {
            get;
            set;
        }

        /// <summary>
        /// Does the XML file contain MODULE_INFORMATION param that is visible in the UI?
        /// </summary>
        public bool HasModuleInfo
        {
            get;
            set;
        }

        public bool IsWhiteListed
        {
            get;
            set;
        }
    }
}
