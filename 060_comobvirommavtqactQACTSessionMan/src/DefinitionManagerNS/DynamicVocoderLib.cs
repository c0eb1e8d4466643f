/*
 * Keeps two in-memory maps that link hardware-level vocoder combinations to the use-case ID
 * combinations shown in the UI, each keyed by an MD5-derived Guid of its payload.
 * InitializeDynamicVocoderLib must run first: it stores the shared static NameDB and builds the
 * single instance, either empty or parsed from a byte blob. Parsing and the name helpers look up
 * or create voice-bandwidth and vocoder names in that NameDB, so reading the blob can add entries
 * to it. After that, the instance methods add, remove and query pairs through the two maps, going
 * from use case to its combination GUIDs and from a combination to its one use case.
 */
using ResourcesLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using SystemDefaultDataUtilityInterOp;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    /// <summary>
    /// Serializable holder for UI definition strings and three Guid-keyed index maps, built on the
    /// ListTOGUIDMapping and UsecaseToIndexMapping types below.
    /// </summary>
    [Serializable]
    class SerealizationClass
    {
        public String m_txUIDefs;
        public String m_rxUIDefs;
        public String m_pvcPreDefs;

        public Dictionary<Guid, ListTOGUIDMapping> cvdToUsecase = new Dictionary<Guid, ListTOGUIDMapping>();
        public Dictionary<Guid, UsecaseToIndexMapping> usecaseToCvd = new Dictionary<Guid, UsecaseToIndexMapping>();
        public Dictionary<Guid, UsecaseToIndexMapping> subIndexListToUsecase = new Dictionary<Guid, UsecaseToIndexMapping>();
    }
    [Serializable]
    class ListTOGUIDMapping
    {
        public String[] list;
        public Guid guidValue;

        public ListTOGUIDMapping(String[] idxList, Guid guid)
        {
            list = idxList;
            guidValue = guid;
        }
    }

    /// <summary>
    /// Index list paired with a Guid list; the constructor starts the list with exactly one Guid.
    /// </summary>
    [Serializable]
    class UsecaseToIndexMapping
    {
        public String[] list;
        public List<Guid> guidList;

        public UsecaseToIndexMapping(String[] idxList, Guid guid)
        {
            list = idxList;
            guidList = new List<Guid>();
            guidList.Add(guid);
        }   
    }

    /// <summary>
    /// One hardware-level combination entry: seven values in the order network, TX rate, RX rate,
    /// TX mode, RX mode, vocoder, feature/BWE, plus the Guid of the use case it belongs to.
    /// </summary>
    class CVDToUIMapping
    {
        private uint[] m_cvdList;
        private Guid guidValue;
        public uint[] CvdList{get{return m_cvdList;}}
        public Guid GuidValue { get { return guidValue; } }

        internal CVDToUIMapping(uint[] idxList, Guid guid)
        {
            m_cvdList = idxList;
            guidValue = guid;
        }
    }

    /// <summary>
    /// One use-case entry: five IDs in the order network, vocoder class, voice bandwidth, vocoder,
    /// BWE, plus the Guids of every combination that maps to it.
    /// </summary>
    class UIToCVDMapping
    {
        private uint[] m_uiList;
        private List<Guid> guidList;
        public uint[] UiList { get { return m_uiList; } }
        public List<Guid> GuidList { get { return guidList; } }
        internal UIToCVDMapping(uint[] idxList, List<Guid> guid)
        {
            m_uiList = idxList;
            guidList = guid;
        }
    }

    class DynamicVocoderLib
    {
        /// <summary>
        /// Keys are MD5-derived Guids, so two combinations with the same hash payload share one
        /// entry.
        /// </summary>
        internal Dictionary<Guid, CVDToUIMapping> cvdToUiMapping;
        internal Dictionary<Guid, UIToCVDMapping> uiToCvdMapping;
        /// <summary>
        /// Static so the static name helpers can reach it; it is null until
        /// InitializeDynamicVocoderLib sets it.
        /// </summary>
        static NameDB m_NameDB;
        /// <summary>
        /// Set only by InitializeDynamicVocoderLib and only after construction succeeds.
        /// </summary>
        static DynamicVocoderLib m_instance = null;
        private DynamicVocoderLib()
        {
            cvdToUiMapping = new Dictionary<Guid, CVDToUIMapping>();
            uiToCvdMapping = new Dictionary<Guid, UIToCVDMapping>();
        }
        /// <summary>
        /// Blob layout as read here: uint32 version, a one-byte bool, a uint32 count, then count
        /// records of eight uint32 values (32 bytes each). With one record that is 4 + 1 + 4 + 32 =
        /// 41 bytes. A shorter blob makes BitConverter throw, and InitializeDynamicVocoderLib turns
        /// that into ERROR_INPUT_LENGTH_MISMATCH.
        /// </summary>
        private DynamicVocoderLib(byte[] dynamicVcocoderData)
        {
            cvdToUiMapping = new Dictionary<Guid, CVDToUIMapping>();
            uiToCvdMapping = new Dictionary<Guid, UIToCVDMapping>();
            int index = 0;
            uint versionNo = BitConverter.ToUInt32(dynamicVcocoderData, index);
            index += sizeof(uint);
            // Only version 0 is parsed; any other version leaves both maps empty.
            if (versionNo == 0)
            {
                bool compatableFlag = BitConverter.ToBoolean(dynamicVcocoderData, index);
                index += sizeof(bool);
                uint numCombinations = BitConverter.ToUInt32(dynamicVcocoderData, index);
                index += sizeof(uint);
                // Each record can add up to two pairs, one for the transmit side and one for the
                // receive side; a rate of zero skips that side.
                for (int i = 0 ; i < numCombinations ; i++)
                {
                    uint NWID = BitConverter.ToUInt32(dynamicVcocoderData, index);
                    index += sizeof(uint);
                    uint VOC_CLASS_ID = BitConverter.ToUInt32(dynamicVcocoderData, index);
                    index += sizeof(uint);
                    uint RX_OPERATING_MODE = BitConverter.ToUInt32(dynamicVcocoderData, index);
                    index += sizeof(uint);
                    uint TX_OPERATING_MODE = BitConverter.ToUInt32(dynamicVcocoderData, index);
                    index += sizeof(uint);
                    uint TX_SAMPLING_RATE = BitConverter.ToUInt32(dynamicVcocoderData, index);
                    index += sizeof(uint);
                    uint RX_SAMPLING_RATE = BitConverter.ToUInt32(dynamicVcocoderData, index);
                    index += sizeof(uint);
                    uint BWE_ID = BitConverter.ToUInt32(dynamicVcocoderData, index);
                    index += sizeof(uint);
                    uint CUSTOM_FLAG = BitConverter.ToUInt32(dynamicVcocoderData, index);
                    index += sizeof(uint);
                    CustomCVDCombination cvdComb = null;
                    UsecaseCombination uiComb = new UsecaseCombination();
                    if (TX_SAMPLING_RATE != 0)
                    {
                        // The transmit combination has the fixed value 77957u in the receive-mode
                        // slot and 0 as receive rate, so it hashes apart from a receive
                        // combination with the same network and vocoder.
                        cvdComb = new CustomCVDCombination(NWID, VOC_CLASS_ID, TX_OPERATING_MODE, 77957u, TX_SAMPLING_RATE, 0, BWE_ID, CUSTOM_FLAG);
                        uiComb = new UsecaseCombination();
                        uiComb.NWID = NWID;
                        // These helpers need m_NameDB and may add new names to it while the blob
                        // is parsed.
                        uiComb.VOC_CLASS_ID = GetVocoderClass(NWID, VOC_CLASS_ID);
                        uiComb.VoiceBandwidth_ID = GetVoiceBandwidthID(VOC_CLASS_ID, TX_OPERATING_MODE, TX_SAMPLING_RATE);
                        uiComb.Vocoder_ID = GetVocoderOpeartingID(VOC_CLASS_ID, TX_OPERATING_MODE, TX_SAMPLING_RATE);
                        uiComb.BWE_ID = BWE_ID;

                        // The use-case key hashes only the five UI IDs, so transmit and receive
                        // records that resolve to the same IDs share one use-case entry.
                        Guid uiGuid =  GetMD5Hash(uiComb);
                        Guid cvdGuid = GetMD5Hash(cvdComb);


                        // The first record with a given combination hash wins; later duplicates do
                        // not replace its stored values or use-case link.
                        if (!cvdToUiMapping.ContainsKey(cvdGuid))
                        {
                            List<uint> uiList = new List<uint>();
                            uiList.Add(NWID);
                            uiList.Add(TX_SAMPLING_RATE);
                            uiList.Add(cvdComb.Rx_voc_sr);
                            uiList.Add(TX_OPERATING_MODE);
                            uiList.Add(cvdComb.Rx_operating_mode);
                            uiList.Add(VOC_CLASS_ID);
                            uiList.Add(BWE_ID);
                            cvdToUiMapping.Add(cvdGuid, new CVDToUIMapping(uiList.ToArray(), uiGuid));
                        }
                        if (!uiToCvdMapping.ContainsKey(uiGuid))
                        {
                            List<uint> cvdList = new List<uint>();
                            cvdList.Add(uiComb.NWID);
                            cvdList.Add(uiComb.VOC_CLASS_ID);
                            cvdList.Add(uiComb.VoiceBandwidth_ID);
                            cvdList.Add(uiComb.Vocoder_ID);
                            cvdList.Add(uiComb.BWE_ID);
                            uiToCvdMapping.Add(uiGuid, new UIToCVDMapping(cvdList.ToArray(), new List<Guid>() { cvdGuid }));
                        }
                        else
                        {
                            // The existing use-case key gains one more combination Guid, so one
                            // use case can list several transmit and receive combinations.
                            uiToCvdMapping[uiGuid].GuidList.Add(cvdGuid);
                        }

                    }
                    // Mirrors the transmit branch, with 77957u in the transmit-mode slot and 0 as
                    // transmit rate.
                    if (RX_SAMPLING_RATE != 0)
                    {
                        cvdComb = new CustomCVDCombination(NWID, VOC_CLASS_ID, 77957u, RX_OPERATING_MODE, 0, RX_SAMPLING_RATE, BWE_ID, CUSTOM_FLAG);
                        uiComb = new UsecaseCombination();
                        uiComb.NWID = NWID;
                        uiComb.VOC_CLASS_ID = GetVocoderClass(NWID, VOC_CLASS_ID);
                        uiComb.VoiceBandwidth_ID = GetVoiceBandwidthID(VOC_CLASS_ID, RX_OPERATING_MODE, RX_SAMPLING_RATE);
                        uiComb.Vocoder_ID = GetVocoderOpeartingID(VOC_CLASS_ID, RX_OPERATING_MODE, RX_SAMPLING_RATE);
                        uiComb.BWE_ID = BWE_ID;
                        Guid uiGuid = GetMD5Hash(uiComb);
                        Guid cvdGuid = GetMD5Hash(cvdComb);


                        if (!cvdToUiMapping.ContainsKey(cvdGuid))
                        {
                            List<uint> uiList = new List<uint>();
                            uiList.Add(NWID);
                            uiList.Add(cvdComb.Tx_voc_sr);
                            uiList.Add(cvdComb.Rx_voc_sr);
                            uiList.Add(cvdComb.Tx_operating_mode);
                            uiList.Add(cvdComb.Rx_operating_mode);
                            uiList.Add(VOC_CLASS_ID);
                            uiList.Add(BWE_ID);
                            cvdToUiMapping.Add(cvdGuid, new CVDToUIMapping(uiList.ToArray(), uiGuid));
                        }
                        if (!uiToCvdMapping.ContainsKey(uiGuid))
                        {
                            List<uint> cvdList = new List<uint>();
                            cvdList.Add(uiComb.NWID);
                            cvdList.Add(uiComb.VOC_CLASS_ID);
                            cvdList.Add(uiComb.VoiceBandwidth_ID);
                            cvdList.Add(uiComb.Vocoder_ID);
                            cvdList.Add(uiComb.BWE_ID);
                            uiToCvdMapping.Add(uiGuid, new UIToCVDMapping(cvdList.ToArray(), new List<Guid>() { cvdGuid }));
                        }
                        else
                        {
                            // Here a use-case key that already exists gets this receive
                            // combination appended to its list. The transmit branch above does
                            // the same for transmit combinations.
                            uiToCvdMapping[uiGuid].GuidList.Add(cvdGuid);
                        }
                    }
                }

            }
        }


        /// <summary>
        /// MD5 yields 16 bytes, which is exactly what the Guid byte constructor needs; equal
        /// payloads always give equal keys.
        /// </summary>
        private Guid GetMD5Hash(CustomCVDCombination cvdCombination)
        {
            byte[] hashCode = GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(cvdCombination.GetHashCodePayload());
            Guid t = new Guid(hashCode);
            return t;
        }

        private Guid GetMD5Hash(UsecaseCombination uiCombination)
        {

            byte[] hashCode = GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(uiCombination.GeneratePayload());
            Guid t = new Guid(hashCode);
            return t;
        }

        /// <summary>
        /// Maps a network and vocoder ID pair to a class number from 0 to 4. For network 70499u the
        /// vocoder ID picks 1, 2, 3 or 4, and any vocoder not listed gives 0. Network 70498u always
        /// gives 3, and every other network gives 0.
        /// </summary>
        internal static uint GetVocoderClass(uint networkID, uint vocoderID)
        {
            uint vocoderClass = 0;

            if (networkID == 70499u)
            {
                switch (vocoderID)
                {
                    case 69592u:
                        vocoderClass = 4;
                        break;
                    case 69568u:
                        vocoderClass = 3;
                        break;
                    case 69574u:
                    case 69575u:
                    case 69576u:
                    case 69577u:
                    case 69578u:
                    case 69588u:
                        vocoderClass = 1;
                        break;

                    case 69569u:
                    case 69570u:
                    case 69571u:
                    case 69572u:
                    case 69573u:
                    case 69591u:
                        vocoderClass = 2;
                        break;
                }
            }
            else if (networkID == 70498u)
            {
                vocoderClass = 3;
            }
            else
            {
                vocoderClass = 0;
            }

            return vocoderClass;
        }

        /// <summary>
        /// Builds a bandwidth name from the sample rate and the vocoder name, then returns its ID
        /// in the VOICE_BANDWIDTH table and creates the entry if the name is new. For example, a
        /// vocoder in the wideband list at 32000 gets "WB+BWE()", and the vocoder name goes inside
        /// the parentheses; at 16000 it gets "WB-" followed by the name.
        /// </summary>
        internal static uint GetVoiceBandwidthID(uint vocoderID, uint vocMode, uint vocSr)
        {
            uint vocoderBandwidthID = 0;
            Dictionary<uint, String> voiceBandwidthMap;
            voiceBandwidthMap = new Dictionary<uint, string>();
            uint voiceBandwidthNameID = 0;
            bool isMultiVocMode = isMultiOperatingModeVocoder(vocoderID);
            bool isWbVoc = isWidebandVocoder(vocoderID);
            string tempVoiceBandwidthName = "";
            // For vocoder 69592u the prefix follows the exact rate; a rate not listed leaves the
            // prefix empty, so the name is only the vocoder name.
            if (vocoderID == 69592u)
            {
                if (vocSr == 8000)
                {
                    tempVoiceBandwidthName = tempVoiceBandwidthName + "NB-";
                }
                else if (vocSr == 16000)
                {
                    tempVoiceBandwidthName = tempVoiceBandwidthName + "WB-";
                }
                else if (vocSr == 32000)
                {
                    tempVoiceBandwidthName = tempVoiceBandwidthName + "SWB-";
                }
                else if (vocSr == 48000)
                {
                    tempVoiceBandwidthName = tempVoiceBandwidthName + "FB-";
                }

            }
            else if (isWbVoc)
            {
                if (vocSr > 16000)
                {
                    tempVoiceBandwidthName = tempVoiceBandwidthName + "WB+BWE()";
                }
                else
                {
                    tempVoiceBandwidthName = tempVoiceBandwidthName + "WB-";
                }
            }
            else
            {
                if (vocSr > 8000)
                {
                    tempVoiceBandwidthName = tempVoiceBandwidthName + "NB+BWE()";
                }
                else
                {
                    tempVoiceBandwidthName = tempVoiceBandwidthName + "NB-";
                }
            }
            // Vocoder 69568u always gets the fixed name "NB+BWE" with no vocoder name, whatever
            // prefix was built above.
            if (vocoderID == 69568u)
            {
                tempVoiceBandwidthName = "NB+BWE";
            }
            else
            {
                string vocoderName;
                int index;
                if (CustomCVDCombination.GetVocoderName(vocoderID, out vocoderName))
                {
                    // The "+BWE()" prefixes end in an empty pair of parentheses; the vocoder name
                    // is placed inside them, and other prefixes have it appended.
                    index = tempVoiceBandwidthName.IndexOf('(');
                    if (index == -1)
                    {
                        tempVoiceBandwidthName = tempVoiceBandwidthName + vocoderName;
                    }
                    else
                    {
                        tempVoiceBandwidthName = tempVoiceBandwidthName.Insert(index + 1, vocoderName);
                    }
                }
            }
            // Look up or create: a name not yet in the table gets the next free ID and is added,
            // so calling this changes the shared NameDB.
            m_NameDB.GetIndexNameList(TABLE_INDEX.VOICE_BANDWIDTH, ref voiceBandwidthMap);
            List<String> voiceBandwithNameList = voiceBandwidthMap.Values.ToList();
            if (!voiceBandwithNameList.Contains(tempVoiceBandwidthName))
            {
                m_NameDB.GetNextIndexID(TABLE_INDEX.VOICE_BANDWIDTH, out voiceBandwidthNameID);
                m_NameDB.AddIndexName(TABLE_INDEX.VOICE_BANDWIDTH, voiceBandwidthNameID, tempVoiceBandwidthName);
                vocoderBandwidthID = voiceBandwidthNameID;
            }
            else
            {
                // Linear search for the key whose name matches; if several keys hold the same
                // name, the first one found in enumeration is returned.
                foreach (uint i in voiceBandwidthMap.Keys)
                {
                    if (voiceBandwidthMap[i].Equals(tempVoiceBandwidthName))
                    {
                        vocoderBandwidthID = i;
                        break;
                    }
                }
            }
            return vocoderBandwidthID;
        }

        /// <summary>
        /// Same look-up-or-create scheme as GetVoiceBandwidthID, but in the VOCODER table:
        /// multi-mode vocoders get a mode prefix, vocoder 69592u takes its whole name from
        /// GetVocoderOpeartingIDForEVS, and any other vocoder has its name added.
        /// </summary>
        internal static uint GetVocoderOpeartingID(uint vocoderID, uint vocMode, uint vocSr)
        {
            uint vocoderOperatingID = 0;
            Dictionary<uint, String> vocoderOperatingMap;
            uint vocoderOperatingIDTemp = 0;
            vocoderOperatingMap = new Dictionary<uint, string>();
            string tempVocoderOperatingName="";
            bool isMultiVocMode = isMultiOperatingModeVocoder(vocoderID);
            if (isMultiVocMode)
            {
                if (vocMode == 77958u)
                {
                    tempVocoderOperatingName = tempVocoderOperatingName + "NB-";
                }
                else if (vocMode == 77959u)
                {
                    tempVocoderOperatingName = tempVocoderOperatingName + "WB-";
                }
                else if (vocMode == 77960u)
                {
                    tempVocoderOperatingName = tempVocoderOperatingName + "SWB-";
                }
                else if (vocMode == 77961u)
                {
                    tempVocoderOperatingName = tempVocoderOperatingName + "FB-";
                }
            }
            // This replaces any prefix built above, so for this vocoder only the mode and rate
            // pair decides the name.
            if (vocoderID == 69592u)
            {
                tempVocoderOperatingName = GetVocoderOpeartingIDForEVS(vocMode, vocSr);
            }
            else
            {
                string vocoderName;
                int index;
                if (CustomCVDCombination.GetVocoderName(vocoderID, out vocoderName))
                {
                    index = tempVocoderOperatingName.IndexOf('(');
                    if (index == -1)
                    {
                        tempVocoderOperatingName = tempVocoderOperatingName + vocoderName;
                    }
                    else
                    {
                        tempVocoderOperatingName = tempVocoderOperatingName.Insert(index + 1, vocoderName);
                    }
                }
            }
            // An empty name is also stored and looked up like any other, so unmatched mode and
            // rate pairs all share one ID.
            m_NameDB.GetIndexNameList(TABLE_INDEX.VOCODER, ref vocoderOperatingMap);
            List<String> vocoderNameList = vocoderOperatingMap.Values.ToList();
            if (!vocoderNameList.Contains(tempVocoderOperatingName))
            {
                m_NameDB.GetNextIndexID(TABLE_INDEX.VOCODER, out vocoderOperatingIDTemp);
                m_NameDB.AddIndexName(TABLE_INDEX.VOCODER, vocoderOperatingIDTemp, tempVocoderOperatingName);
                vocoderOperatingID = vocoderOperatingIDTemp;
            }
            else
            {
                foreach (uint i in vocoderOperatingMap.Keys)
                {
                    if (vocoderOperatingMap[i].Equals(tempVocoderOperatingName))
                    {
                        vocoderOperatingID = i;
                        break;
                    }
                }
            }
            return vocoderOperatingID;
        }

        /// <summary>
        /// Returns a fixed name for each mode and rate pair listed and an empty string otherwise.
        /// For example, mode 77959u with rate 32000 gives "32kHz-EVS-WB", while 77959u with 16000
        /// gives "".
        /// </summary>
        private static string GetVocoderOpeartingIDForEVS(uint vocMode, uint vocSr)
        {
            string tempVocoderOperatingName = "";
            if(vocMode == 77957u)
            {
                if(vocSr == 8000)
                {
                    tempVocoderOperatingName = "8kHz-EVS-NB";
                }
                else if (vocSr == 16000)
                {
                    tempVocoderOperatingName = "16kHz-EVS-WB";
                }
                else if (vocSr == 32000)
                {
                    tempVocoderOperatingName = "32kHz-EVS-SWB";
                }
                else if (vocSr == 48000)
                {
                    tempVocoderOperatingName = "48kHz-EVS-FB";
                }
            }
            else if (vocMode == 77958u)
            {
                if (vocSr == 16000)
                {
                    tempVocoderOperatingName = "16kHz-EVS-NB";
                }
                else if (vocSr == 32000)
                {
                    tempVocoderOperatingName = "32kHz-EVS-NB";
                }
                else if (vocSr == 48000)
                {
                    tempVocoderOperatingName = "48kHz-EVS-NB";
                }

            }
            else if (vocMode == 77959u)
            {
                if (vocSr == 32000)
                {
                    tempVocoderOperatingName = "32kHz-EVS-WB";
                }
                else if (vocSr == 48000)
                {
                    tempVocoderOperatingName = "48kHz-EVS-WB";
                }

            }
            else if (vocMode == 77960u)
            {
                if (vocSr == 48000)
                {
                    tempVocoderOperatingName = "48kHz-EVS-SWB";
                }

            }
            return tempVocoderOperatingName;
        }

        /// <summary>
        /// Picks which prefix family GetVoiceBandwidthID uses: "WB" with a 16000 cut-off when true,
        /// "NB" with an 8000 cut-off otherwise.
        /// </summary>
        private static bool isWidebandVocoder(uint vocoderID)
        {
            switch (vocoderID)
            {
                case 69572u:
                case 69573u:
                case 69575u:
                case 69588u:
                case 69591u:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// When true, GetVocoderOpeartingID puts an NB, WB, SWB or FB prefix before the vocoder
        /// name, chosen by the operating mode.
        /// </summary>
        private static bool isMultiOperatingModeVocoder(uint vocoderID)
        {
            switch (vocoderID)
            {
                case 69572u:
                case 69573u:
                case 69588u:
                case 69591u:
                case 69592u:
                    return true;
                default:
                    return false;
            }
        }

        #region Public methods

        /// <summary>
        /// Returns null until InitializeDynamicVocoderLib has been called.
        /// </summary>
        internal static DynamicVocoderLib GetInstance()
        {
            return m_instance;
        }

        /// <summary>
        /// Sets up the shared instance. The NameDB is stored first because the parsing constructor
        /// calls the name helpers that use it.
        /// </summary>
        internal static QSM_RESULT InitializeDynamicVocoderLib(byte[] dynamicVcocoderData, NameDB nameDB)
        {
            m_NameDB = nameDB;
            // This fixed BWE name is added on every call, before the blob is parsed.
            m_NameDB.AddIndexName(TABLE_INDEX.BWE, 78424u, "Custom_BWE");
            QSM_RESULT status = QSM_RESULT.SUCCESS;
            try
            {
                // Null data gives an instance with empty maps rather than an error.
                if (dynamicVcocoderData == null)
                {
                    m_instance = new DynamicVocoderLib();
                }
                else
                {
                    m_instance = new DynamicVocoderLib(dynamicVcocoderData);
                }
            }
            catch(Exception)
            {
                // On any parse failure the method returns here without assigning m_instance, so
                // the previous instance (or null) stays. Names added to the NameDB during the
                // partial parse stay as well.
                return QSM_RESULT.ERROR_INPUT_LENGTH_MISMATCH;
            }
            return status;
        }

        /// <summary>
        /// Hashes the five use-case IDs to find the use-case entry, then collects a copy of the
        /// seven-value array of each linked combination. TX keeps only entries with a nonzero
        /// transmit rate (slot 1), RX only those with a nonzero receive rate (slot 2), and BOTH
        /// keeps all. The return value is always true; with no match the list is simply empty.
        /// </summary>
        public bool GetCVDCombination(uint networkID, uint vocoderClassID, uint voiceBandwidthID, uint vocoderID, uint bweID, DIRECTION direction, out List<List<uint>> cvdList)
        {
            List<uint> cvdComb;
            cvdList = new List<List<uint>>();
            UsecaseCombination uiComb = new UsecaseCombination();
            uiComb.NWID = networkID;
            uiComb.VOC_CLASS_ID = vocoderClassID;
            uiComb.VoiceBandwidth_ID = voiceBandwidthID;
            uiComb.Vocoder_ID = vocoderID;
            uiComb.BWE_ID = bweID;
            Guid key = GetMD5Hash(uiComb);
            if (uiToCvdMapping.ContainsKey(key))
            {
                UIToCVDMapping item = uiToCvdMapping[key];
                if (item != null)
                {
                    List<Guid> guidList = item.GuidList;
                    foreach (Guid grd in guidList)
                    {
                        // Guids whose combination was removed from cvdToUiMapping are skipped
                        // here.
                        if (cvdToUiMapping.ContainsKey(grd))
                        {
                            if (direction == DIRECTION.BOTH)
                            {
                                cvdComb = new List<uint>(cvdToUiMapping[grd].CvdList);
                                cvdList.Add(cvdComb);
                            }
                            else if (direction == DIRECTION.TX)
                            {
                                if (cvdToUiMapping[grd].CvdList[1] != 0)
                                {
                                    cvdComb = new List<uint>(cvdToUiMapping[grd].CvdList);
                                    cvdList.Add(cvdComb);
                                }
                            }
                            else if (direction == DIRECTION.RX)
                            {
                                if (cvdToUiMapping[grd].CvdList[2] != 0)
                                {
                                    cvdComb = new List<uint>(cvdToUiMapping[grd].CvdList);
                                    cvdList.Add(cvdComb);
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Links a combination to a use case in both maps, but only creates entries that are
        /// missing. An existing key of either kind keeps its stored values and links.
        /// </summary>
        internal QSM_RESULT Add(CustomCVDCombination newCombination, UsecaseCombination uiCombination)
        {
            Guid cvdGuid = GetMD5Hash(newCombination);
            Guid uiGuid = GetMD5Hash(uiCombination);

            if (!cvdToUiMapping.ContainsKey(cvdGuid))
            {
                List<uint> cvdList = new List<uint>();
                cvdList.Add(newCombination.Network);
                cvdList.Add(newCombination.Tx_voc_sr);
                cvdList.Add(newCombination.Rx_voc_sr);
                cvdList.Add(newCombination.Tx_operating_mode);
                cvdList.Add(newCombination.Rx_operating_mode);
                cvdList.Add(newCombination.Vocoder);
                cvdList.Add(newCombination.FeatureID);
                CVDToUIMapping ctuMap = new CVDToUIMapping(cvdList.ToArray(), uiGuid);
                cvdToUiMapping.Add(cvdGuid, ctuMap);
            }
            if (!uiToCvdMapping.ContainsKey(uiGuid))
            {
                List<uint> uiIds = new List<uint>();
                uiIds.Add(uiCombination.NWID);
                uiIds.Add(uiCombination.VOC_CLASS_ID);
                uiIds.Add(uiCombination.VoiceBandwidth_ID);
                uiIds.Add(uiCombination.Vocoder_ID);
                uiIds.Add(uiCombination.BWE_ID);
                UIToCVDMapping utcMap = new UIToCVDMapping(uiIds.ToArray(), new List<Guid>() { cvdGuid });
                uiToCvdMapping.Add(uiGuid, utcMap);
            }

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Removes the combination and the whole use-case entry it points to, along with that
        /// entry's full list of combination Guids. An unknown combination is ignored, and the
        /// result is always SUCCESS.
        /// </summary>
        internal QSM_RESULT Remove(CustomCVDCombination oldCombination)
        {
            Guid genGuid = GetMD5Hash(oldCombination);
            if (cvdToUiMapping.ContainsKey(genGuid))
            {
                CVDToUIMapping value = cvdToUiMapping[genGuid];
                if (uiToCvdMapping.ContainsKey(value.GuidValue))
                {
                    uiToCvdMapping.Remove(value.GuidValue);
                }
                cvdToUiMapping.Remove(genGuid);
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Goes from a combination to its use case: the combination hash gives the use-case Guid,
        /// which gives the five stored IDs. It returns false, leaving a default UsecaseCombination,
        /// when either lookup misses.
        /// </summary>
        internal bool GetUiCombination(CustomCVDCombination cvdCombination, out UsecaseCombination usecaseId)
        {
            usecaseId = new UsecaseCombination();
            Guid genGuid = GetMD5Hash(cvdCombination);
            if (cvdToUiMapping.ContainsKey(genGuid))
            {
                CVDToUIMapping ctu = cvdToUiMapping[genGuid];
                Guid key = ctu.GuidValue;
                if (uiToCvdMapping.ContainsKey(key))
                {
                    UIToCVDMapping val = uiToCvdMapping[key];
                    uint[] uiUseCases = val.UiList;
                    // Slots 0 to 4 follow the order used when the use-case entry was built:
                    // network, vocoder class, voice bandwidth, vocoder, BWE.
                    usecaseId.NWID = uiUseCases[0];
                    usecaseId.VOC_CLASS_ID = uiUseCases[1];
                    usecaseId.VoiceBandwidth_ID = uiUseCases[2];
                    usecaseId.Vocoder_ID = uiUseCases[3];
                    usecaseId.BWE_ID = uiUseCases[4];
                    usecaseId.UseCaseIds = uiUseCases;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Infers a sample rate from the stored bandwidth name. The order matters: "+" (a BWE name)
        /// is checked first, and "SWB" comes before "WB" because "SWB" contains "WB". A missing
        /// NameDB, an unknown ID or a name with none of these markers gives the NB rate.
        /// </summary>
        internal static SYSDEF_VOCPROC_SAMPLERATE GetSampleRate(uint VoiceBandWidth)
        {
            if (m_NameDB != null)
            {
                Dictionary<uint, String> voiceBandwidthMap = new Dictionary<uint, string>();
                m_NameDB.GetIndexNameList(TABLE_INDEX.VOICE_BANDWIDTH, ref voiceBandwidthMap);
                if (voiceBandwidthMap.ContainsKey(VoiceBandWidth))
                {
                    string voiceBandwithNameList = voiceBandwidthMap[VoiceBandWidth];
                    if (voiceBandwithNameList.Contains("+"))
                    {
                        return SYSDEF_VOCPROC_SAMPLERATE.SYSDEFAULT_BWE_OUT_SR;
                    }
                    else if (voiceBandwithNameList.Contains("NB"))
                    {
                        return SYSDEF_VOCPROC_SAMPLERATE.SAMPLERATE_NB;
                    }
                    else if (voiceBandwithNameList.Contains("SWB"))
                    {
                        return SYSDEF_VOCPROC_SAMPLERATE.SAMPLERATE_SWB;
                    }
                    else if (voiceBandwithNameList.Contains("WB"))
                    {
                        return SYSDEF_VOCPROC_SAMPLERATE.SAMPLERATE_WB;
                    }
                }
            }
            return SYSDEF_VOCPROC_SAMPLERATE.SAMPLERATE_NB;
        }
        /// <summary>
        /// Builds one UI combination per use-case entry and adds it to the TX or RX list once for
        /// each linked combination with a nonzero rate in that direction. A use case with two
        /// transmit combinations therefore appears twice in the TX list.
        /// </summary>
        internal void GetAllUiCombinations(out List<UsecaseCombination> txUiCombinations, out List<UsecaseCombination> rxUiCombinations)
        {
            txUiCombinations = new List<UsecaseCombination>();
            rxUiCombinations = new List<UsecaseCombination>();
            foreach (Guid key in uiToCvdMapping.Keys)
            {
                UIToCVDMapping val = uiToCvdMapping[key];
                if (val != null)
                {
                    uint[] uiUseCases = val.UiList;
                    UsecaseCombination uiUseCase = new UsecaseCombination();
                    uiUseCase.NWID = uiUseCases[0];
                    uiUseCase.VOC_CLASS_ID = uiUseCases[1];
                    uiUseCase.VoiceBandwidth_ID = uiUseCases[2];
                    uiUseCase.Vocoder_ID = uiUseCases[3];
                    uiUseCase.BWE_ID = uiUseCases[4];
                    List<Guid> listGuid = val.GuidList;
                    foreach (Guid guid in listGuid)
                    {
                        if (cvdToUiMapping.ContainsKey(guid))
                        {
                            if (cvdToUiMapping[guid].CvdList[1] != 0)
                            {
                                txUiCombinations.Add(uiUseCase);
                            }
                            if (cvdToUiMapping[guid].CvdList[2] != 0)
                            {
                                rxUiCombinations.Add(uiUseCase);
                            }
                        }
                    }
                }
            }
            return;
        }

        #endregion Public methods
    }
}
