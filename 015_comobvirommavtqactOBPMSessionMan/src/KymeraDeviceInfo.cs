namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    /// <summary>
    /// Identification strings for a connected device; every field starts as an empty string, never
    /// null.
    /// </summary>
    public class KymeraDeviceInfo
    {
        /// <summary>
        /// Default Constructor. All fields are initialized to EMPTYSTRING or 0
        /// </summary>
        public KymeraDeviceInfo()
        {
            DeviceName = "";
            FirmwareVersion = "";
            ChipVersion = "";
            ChipName = "";
            KymeraBuildVer = "";
            KymeraVer = "";
        }

        /// <summary>
        /// Device i.e. COM port Name E.g. COM1
        /// </summary>
        public string DeviceName
        {
            get; set;
        }

        /// <summary>
        /// Firmware version number
        /// </summary>
        public string FirmwareVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Chip version number
        /// </summary>
        public string ChipVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Chip name
        /// </summary>
        public string ChipName
        {
            get;
            set;
        }

        /// <summary>
        /// Kymera build version number
        /// </summary>
        public string KymeraBuildVer
        {
            get;
            set;
        }

        /// <summary>
        /// Kymera build major.minor number e.g. 2.1
        /// </summary>
        public string KymeraVer
        {
            get;
            set;
        }
    }
}
