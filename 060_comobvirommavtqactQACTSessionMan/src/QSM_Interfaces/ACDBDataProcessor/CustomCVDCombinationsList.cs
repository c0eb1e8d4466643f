/*
 * Describes custom CVD combinations and serializes them into property payloads. Each
 * CustomCVDCombination holds eight uint fields and writes them as fixed-size little- or big-endian
 * blocks, following the machine byte order that BitConverter uses. Static helpers map display
 * names to numeric IDs and back for networks, vocoders, operating modes, sample rates and enable
 * modes, so a UI string can be stored as an ID and shown again later. CustomCVDCombinationsList
 * wraps a version, an enabled flag and a list of combinations. Its GeneratePayload writes a header
 * followed by each combination's bytes in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    /// <summary>
    /// Value equality covers all eight fields. The byte helpers split them into a seven-field key
    /// and the trailing enable ID.
    /// </summary>
    public class CustomCVDCombination : IEquatable<CustomCVDCombination>
    {
        uint network;
        uint vocoder;
        uint tx_operating_mode;
        uint rx_operating_mode;
        uint tx_voc_sr;
        uint rx_voc_sr;
        uint featureID;
        uint enableID;    

        public uint Network { get { return network; } set { network = value; } }
        public uint Vocoder { get { return vocoder; } set { vocoder = value; } }
        public uint Tx_operating_mode { get { return tx_operating_mode; } set { tx_operating_mode = value; } }
        public uint Rx_operating_mode { get { return rx_operating_mode; } set { rx_operating_mode = value; } }
        public uint Tx_voc_sr { get { return tx_voc_sr; } set { tx_voc_sr = value; } }
        public uint Rx_voc_sr { get { return rx_voc_sr; } set { rx_voc_sr = value; } }
        /// <summary>
        /// FeatureID and EnableID have no setters, so they are fixed once the constructor runs,
        /// while the other six stay editable.
        /// </summary>
        public uint FeatureID { get { return featureID; } }
        public uint EnableID { get { return enableID; } }

        public CustomCVDCombination(
            uint network,
            uint vocoder,
            uint tx_operating_mode,
            uint rx_operating_mode,
            uint tx_voc_sr,
            uint rx_voc_sr,
            uint featureID,
            uint enableID)
        {
            this.network = network;
            this.vocoder = vocoder;
            this.tx_operating_mode = tx_operating_mode;
            this.rx_operating_mode = rx_operating_mode;
            this.tx_voc_sr = tx_voc_sr;
            this.rx_voc_sr = rx_voc_sr;
            this.featureID = featureID;
            this.enableID = enableID;
        }

        /// <summary>
        /// Returns 32 bytes: the 28-byte key from GetHashCodePayload followed by enableID as four
        /// more bytes.
        /// </summary>
        internal IEnumerable<byte> GeneratePayload()
        {
            List<byte> bytes = new List<byte>(GetHashCodePayload());
            bytes.AddRange(BitConverter.GetBytes(this.enableID));
            return bytes;
        }

        /// <summary>
        /// Writes seven uints of 4 bytes each, 28 bytes in field order from network to featureID.
        /// enableID is left out, so combinations that differ only in enable mode produce the same
        /// bytes.
        /// </summary>
        internal Byte[] GetHashCodePayload()
        {
            List<byte> bytes = new List<byte>();
            bytes.AddRange(BitConverter.GetBytes(this.network));
            bytes.AddRange(BitConverter.GetBytes(this.vocoder));
            bytes.AddRange(BitConverter.GetBytes(this.tx_operating_mode));
            bytes.AddRange(BitConverter.GetBytes(this.rx_operating_mode));
            bytes.AddRange(BitConverter.GetBytes(this.tx_voc_sr));
            bytes.AddRange(BitConverter.GetBytes(this.rx_voc_sr));
            bytes.AddRange(BitConverter.GetBytes(this.featureID));
            return bytes.ToArray();
        }

        /// <summary>
        /// Maps a network name to its ID, for example "VOLTE" to 70499. The match is
        /// case-sensitive, and an unknown name returns false with networkId left at 0.
        /// </summary>
        public static bool GetNetworkID(string networkName, out uint networkId)
        {
            networkId=0;            
            switch (networkName)
            {
                case "GSM":
                    networkId = Convert.ToUInt32(70496);
                    break;
                case "CDMA":
                    networkId = Convert.ToUInt32(70495);
                    break;
                case "WCDMA":
                    networkId = Convert.ToUInt32(70497);
                    break;
                case "VOIP":
                    networkId = Convert.ToUInt32(70498);
                    break;
                case "VOLTE":
                    networkId = Convert.ToUInt32(70499);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// This is the inverse of GetNetworkID: for example, 70496 gives "GSM". An unknown ID
        /// returns false with a null name.
        /// </summary>
        public static bool GetNetworkName(uint networkId, out string netwrokName)
        {
            netwrokName = null;
            switch (networkId)
            {
                case 70495: netwrokName = "CDMA";
                            break;
                case 70496: netwrokName = "GSM";
                            break;
                case 70497: netwrokName = "WCDMA";
                            break;
                case 70498: netwrokName = "VOIP";
                            break;
                case 70499: netwrokName = "VOLTE";
                            break;
                default:
                            return false;
            }
            return true;
        }

        /// <summary>
        /// There is no default case, so an unlisted ID leaves vocoderName null while the method
        /// still returns true. Only the null name reveals the miss.
        /// </summary>
        public static bool GetVocoderName(uint vocoderID, out string vocoderName)
        {
            vocoderName = null;
            switch (vocoderID)
            {
                case 69568: vocoderName = "NONE";
                            break;
                case 69569: vocoderName = "13K";
                            break;
                case 69570: vocoderName = "EVRC";
                            break;
                case 69571: vocoderName = "4GV_NB";
                            break;
                case 69572: vocoderName = "4GV_WB";
                            break;
                case 69573: vocoderName = "4GV_NW";
                            break;
                case 69591: vocoderName = "4GV_NW2K";
                            break;
                case 69574: vocoderName = "AMR_NB";
                            break;
                case 69575: vocoderName = "AMR_WB";
                            break;
                case 69588: vocoderName = "eAMR";
                            break;
                case 69576: vocoderName = "EFR";
                            break;
                case 69577: vocoderName = "FR";
                            break;
                case 69578: vocoderName = "HR";
                            break;
                case 69592: vocoderName = "EVS";
                            break;
            }
           return true;
        }

        /// <summary>
        /// The inverse of GetVocoderName, for example "EVS" gives 69592. An unknown or differently
        /// cased name returns false and 0.
        /// </summary>
        public static bool GetVocoderID(string vocoderName, out uint VocoderID)
        {
            VocoderID = 0;

            switch (vocoderName)
            {
                case "NONE":     VocoderID = 69568;
                                 break;
                case "13K":      VocoderID = 69569;
                                 break;
                case "EVRC":     VocoderID = 69570;
                                 break;
                case "4GV_NB":   VocoderID = 69571;
                                 break;
                case "4GV_WB":   VocoderID = 69572;
                                 break;
                case "4GV_NW":   VocoderID = 69573;
                                 break;
                case "4GV_NW2K": VocoderID = 69591;
                                 break;
                case "AMR_NB":   VocoderID = 69574;
                                 break;
                case "AMR_WB":   VocoderID = 69575;
                                 break;
                case "eAMR":     VocoderID = 69588;
                                 break;
                case "EFR":      VocoderID = 69576;
                                 break;
                case "FR":       VocoderID = 69577;
                                 break;
                case "HR":       VocoderID = 69578;
                                 break;
                case "EVS":      VocoderID = 69592;
                                 break;
                default:
                                 return false;
            }
            return true;
        }

        /// <summary>
        /// The operating-mode names match the sample-rate names used by GetVocSrName. So "16KHz"
        /// read from mode 77959 converts through GetVocSr to a rate of 16000.
        /// </summary>
        public static bool GetVocoderOperatingModeName(uint vocOperatingModeID, out string vocOperatingModeName)
        {
            vocOperatingModeName = null;
            switch (vocOperatingModeID)
            {
                case 77957: vocOperatingModeName = "None";
                            break;
                case 77958: vocOperatingModeName = "8KHz";
                            break;
                case 77959: vocOperatingModeName = "16KHz";
                            break;
                case 77960: vocOperatingModeName = "32KHz";
                            break;
                case 77961: vocOperatingModeName = "48KHz";
                            break;
                default:
                            return false;
            }
            return true;
        }

        /// <summary>
        /// The reverse of GetVocoderOperatingModeName. An unknown name returns false with the ID
        /// left at 0.
        /// </summary>
        public static bool GetVocoderOperatingModeID(string vocOperatingModeName, out uint vocOpeartingModeID)
        {
            vocOpeartingModeID = 0;
            switch (vocOperatingModeName)
            {
                case "None":     
                    vocOpeartingModeID = 77957;
                    break;       
                case "8KHz":     
                    vocOpeartingModeID = 77958;
                    break;       
                case "16KHz":   
                    vocOpeartingModeID = 77959;
                    break;       
                case "32KHz":   
                    vocOpeartingModeID = 77960;
                    break;       
                case "48KHz":    
                    vocOpeartingModeID = 77961;
                    break;       
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts only the five exact rates listed, so 44100 returns false with a null name.
        /// </summary>
        public static bool GetVocSrName(uint vocSr, out string VocSrName)
        {
            VocSrName=null;
            switch (vocSr)
            {
                case 0:      VocSrName = "None";
                             break;
                case 8000:   VocSrName = "8KHz";
                             break;
                case 16000:  VocSrName = "16KHz";
                             break;
                case 32000:  VocSrName = "32KHz";
                             break;
                case 48000:   VocSrName = "48KHz";
                             break;
                default:
                             return false;
            }
            return true;
        }

        /// <summary>
        /// "None" and an unknown name both leave vocSr at 0, so only the return value tells them
        /// apart.
        /// </summary>
        public static bool GetVocSr(string vocSrName, out uint vocSr)
        {
            vocSr = 0;
            switch (vocSrName)
            {
                case "None":
                    vocSr = 0;
                    break;
                case "8KHz":
                    vocSr = 8000;
                    break;
                case "16KHz":
                    vocSr = 16000;
                    break;
                case "32KHz":
                    vocSr = 32000;
                    break;
                case "48KHz":
                    vocSr = 48000;
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The ID is the same uint stored as enableID and written last in GeneratePayload. Values
        /// above 3 return false.
        /// </summary>
        public static bool GetEnableModeName(uint enableID, out string enableModeStr)
        {
            enableModeStr = null;
            switch (enableID)
            {
                case 0: enableModeStr = "DEFAULT_OFF";
                    break;
                case 1: enableModeStr = "DEFAULT_ON";
                    break;
                case 2: enableModeStr = "FORCED_OFF";
                    break;
                case 3: enableModeStr = "FORCED_ON";
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Maps a name back to 0 through 3, for example "FORCED_OFF" gives 2. Any other string
        /// returns false.
        /// </summary>
        public static bool GetEnableModeID(string enableModeStr, out uint enableModeID)
        {
            enableModeID = 0;
            switch (enableModeStr)
            {
                case "DEFAULT_OFF":
                    enableModeID = 0;
                    break;
                case "DEFAULT_ON":
                    enableModeID = 1;
                    break;
                case "FORCED_OFF":
                    enableModeID = 2;
                    break;
                case "FORCED_ON":
                    enableModeID = 3;
                    break;
                default:
                    return false;
            }
            return true;
        }

        #region IEquatable<CustomCVDCombination> Members

        /// <summary>
        /// Every field must match, including enableID. Two objects that give the same
        /// GetHashCodePayload bytes can therefore still be unequal here.
        /// </summary>
        public bool Equals(CustomCVDCombination other)
        {
            if(this.Network != other.Network) return false;
            if(this.vocoder != other.vocoder) return false;
            if(this.Tx_operating_mode != other.Tx_operating_mode) return false;
            if(this.Rx_operating_mode != other.Rx_operating_mode) return false;
            if(this.Tx_voc_sr != other.Tx_voc_sr) return false;
            if(this.Rx_voc_sr != other.Rx_voc_sr) return false;
            if(this.FeatureID != other.FeatureID) return false;
            if(this.enableID != other.enableID) return false;
            return true;
        }
        #endregion
    }

    /// <summary>
    /// A PropertyData whose combinations are held in a list. Callers add or remove entries directly
    /// through CustomCombinationList.
    /// </summary>
    public class CustomCVDCombinationsList : PropertyData
    {
        /// <summary>
        /// The version is set only by the constructor and is written first in the payload.
        /// </summary>
        uint version;
        bool isEnabled;
        List<CustomCVDCombination> m_customCombinationList;

        public uint Version { get { return version; } }
        public bool IsEnabled { get { return isEnabled; } set { isEnabled = value; } }
        public List<CustomCVDCombination> CustomCombinationList { get { return m_customCombinationList; } }

        public CustomCVDCombinationsList(uint version)
        {
            this.version = version;
            m_customCombinationList = new List<CustomCVDCombination>();
        }

        /// <summary>
        /// Layout: a 4-byte version, a 1-byte flag from BitConverter.GetBytes(bool), a 4-byte int
        /// count, then 32 bytes per combination. For example, two combinations give 4 + 1 + 4 + 64
        /// = 73 bytes.
        /// </summary>
        public override byte[] GeneratePayload()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(BitConverter.GetBytes(this.version));
            bytes.AddRange(BitConverter.GetBytes(this.isEnabled));
            // Count is an int, so it is written as 4 bytes and equals the number of 32-byte blocks
            // that follow.
            bytes.AddRange(BitConverter.GetBytes(m_customCombinationList.Count));
            foreach(CustomCVDCombination combination in m_customCombinationList)
            {
                bytes.AddRange(combination.GeneratePayload());
            }
            return bytes.ToArray();
        }
    }
}
