/*
 * Converts a loaded set of ACDB calibration files from version 12.0.1 to 12.0.2 through the
 * session manager. ConvertVers loads module definitions from embedded XML resources and appends a
 * new TX module to selected topologies. It swaps old module definitions for new ones, then moves
 * the listed topologies to fresh custom ids and rewrites device properties, the stream topology
 * list and the AVCS topology list held in global property 78508 to use them. A second custom
 * topology carrying MODULE_ID_FLUENCE_PRO_VR is derived from the PRO_VC one, and matching audio
 * devices get its default cal data. A failing step appends a message to ConversionSummary and
 * returns false; the version stamp is written only after every step succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using System.Reflection;
using System.IO;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    /// <summary>
    /// One ACDBConverter step whose lookup tables are filled by field initializers and by the
    /// constructor. ConvertVers only reads these tables and appends to ConversionSummary, so
    /// repeated calls on one instance see the same tables.
    /// </summary>
    class Convert_12_0_1_to_12_0_2 : ACDBConverter
    {
        #region CONSTS

        /// <summary>
        /// Module ids are compared against ModuleId of parsed or stored definitions, so changing a
        /// value here changes which module every list, sequence and map rule below matches.
        /// </summary>
        private const uint VOICE_MODULE_RX_GAIN = 0x10F20;
        private const uint VOICE_MODULE_FNS_V2 = 0x10F24;
        private const uint VOICE_MODULE_WV = 0x10EE2;
        private const uint VOICE_MODULE_WV_V2 = 0x10F1A;
        private const uint VOICE_MODULE_RX_AIG = 0x10EFF;
        private const uint VOICE_MODULE_RX_DRC = 0x10EF2;
        private const uint VOICE_MODULE_RX_FIR = 0x10EEA;
        private const uint VOICE_MODULE_RX_IIR = 0x10EE8;
        private const uint VOICE_MODULE_RX_VOL = 0x10EF5;
        private const uint VOICE_MODULE_RX_AVCRVE = 0x10EE4;
        private const uint MODULE_ID_FLUENCE_PRO_VR = 0x10F36;
        private const uint VOICE_MODULE_MBDRC = 0x10EE6; // Remove from Block List
        private const uint VOICE_MODULE_RX_DEC_GAIN = 0x10EFA;
        private const uint VOICE_MODULE_PBE = 0x10EE5;
        private const uint VOICE_MODULE_RX_HPF = 0x10F12;
        private const uint MODULE_ID_IIR_MBDRC = 0x10943;
        private const uint VOICE_MODULE_RX_SPKR_GAIN = 0x10EF9;
        private const uint VOICE_MODULE_TX_HPF = 0x10F11;
        private const uint VOICE_MODULE_TX_MIC_GAIN = 0x10EF7;
        private const uint VOICE_MODULE_IIR_MIC1 = 0x10EF0;
        private const uint MODULE_ID_FLUENCE_SM = 0x10F32;
        private const uint VOICE_MODULE_TX_AVCRVE = 0x10F1B;
        private const uint VOICE_MODULE_TX_FIR = 0x10EE9;
        private const uint VOICE_MODULE_TX_IIR = 0x10EE7;
        private const uint VOICE_MODULE_TX_AIG = 0x10F00;
        private const uint VOICE_MODULE_TX_DRC = 0x10EF3;
        private const uint VOICE_MODULE_TX_VOL = 0x10EF4;
        private const uint VOICE_MODULE_IIR_MIC2 = 0x10EF1;
        private const uint MODULE_ID_FLUENCE_EF = 0x10F33;
        private const uint VOICE_MODULE_IIR_MIC3 = 0x10F03;
        private const uint VOICE_MODULE_IIR_MIC4 = 0x10F04;
        private const uint MODULE_ID_FLUENCE_PRO_VC = 0x10F35;
        private const uint MODULE_ID_FLUENCE_BS = 0x10F34;
        private const uint MODULE_ID_SMECNS_V2 = 0x10F31;
        private const uint AUDPROC_MODULE_ID_TX_MIC_GAIN_CTRL = 0x10C35;
        private const uint AUDPROC_MODULE_ID_HPF_IIR_TX_FILTER = 0x10C3D;
        private const uint AUDPROC_MODULE_ID_EANS = 0x10C4A;
        private const uint AUDPROC_MODULE_ID_TX_IIR_FILTER = 0x10C41;
        private const uint AUDPROC_MODULE_ID_AIG = 0x10716;
        private const uint AUDPROC_MODULE_ID_RESAMPLER = 0x10719;
        private const uint AUDPROC_MODULE_ID_PBE = 0x10C2A;
        private const uint AUDPROC_MODULE_ID_IIR_TUNING_FILTER = 0x10C02;
        private const uint AUDPROC_MODULE_ID_MCHAN_IIR_TUNING_FILTER = 0x1031F;
        private const uint AUDPROC_MODULE_ID_VIRTUALIZER = 0x108A5;
        private const uint AUDPROC_MODULE_ID_REVERB = 0x108AA;
        private const uint AUDPROC_MODULE_ID_BASS_BOOST = 0x108A1;
        private const uint AUDPROC_MODULE_ID_PEAK_METER = 0x10712;
        private const uint AUDPROC_MODULE_ID_POPLESS_EQUALIZER = 0x108BA;
        private const uint AUDPROC_MODULE_ID_EANS_V2 = 0x1091F;
        private const uint AUDPROC_MODULE_ID_MBDRC = 0x10C06;
        /// <summary>
        /// AUDIO_MULTICHAN_IIR and AUDPROC_MODULE_ID_MCHAN_IIR_TUNING_FILTER hold the same id,
        /// 0x1031F, so either name refers to one module; only AUDIO_MULTICHAN_IIR is used in the
        /// maps and sequences.
        /// </summary>
        private const uint AUDIO_MULTICHAN_IIR = 0x1031F;

        #endregion

        /// <summary>
        /// Field initializers run before this body, so m_areasList and the two sequence
        /// dictionaries already exist when the constructor fills them here.
        /// </summary>
        public Convert_12_0_1_to_12_0_2()
        {
            // The source and target versions differ only in Revision (1 to 2), with CplInfo left
            // at 0 on both sides.
            this.FromVersion.Major = 12;
            this.FromVersion.Minor = 0;
            this.FromVersion.Revision = 1;
            this.FromVersion.CplInfo = 0;

            this.ToVersion.Major = 12;
            this.ToVersion.Minor = 0;
            this.ToVersion.Revision = 2;
            this.ToVersion.CplInfo = 0;

            GenerateSummary();
            // All five voice TX topology ids share the same m_areasList instance, so each gets
            // both VOICE_COPP_TX and AUDIO_COPP_TX in the cal-data append loop, and a change to
            // m_areasList affects all five at once.
            this.m_topologyAreaInfo.Add(0x10F89, this.m_areasList);
            this.m_topologyAreaInfo.Add(0x10F73, this.m_areasList);
            this.m_topologyAreaInfo.Add(0x10F74, this.m_areasList);
            this.m_topologyAreaInfo.Add(0x10F87, this.m_areasList);
            this.m_topologyAreaInfo.Add(0x10F88, this.m_areasList);

            #region CALIB_SEQ_INFO
            // Sequence lists fix the module order written into the AVCS topology entries for each
            // custom topology; modules absent from the actual topology definition are skipped, so
            // a list may name more modules than a topology holds.
            List<uint> voiceRxTopSequence = new List<uint>
            {
                VOICE_MODULE_RX_GAIN,
                VOICE_MODULE_FNS_V2,
                VOICE_MODULE_WV,
                VOICE_MODULE_WV_V2,
                VOICE_MODULE_RX_AIG,
                VOICE_MODULE_RX_DRC,
                VOICE_MODULE_RX_FIR,
                VOICE_MODULE_RX_IIR,
                VOICE_MODULE_RX_VOL,
                VOICE_MODULE_RX_AVCRVE,
                VOICE_MODULE_RX_DEC_GAIN,
                VOICE_MODULE_PBE,
                VOICE_MODULE_RX_HPF,
                MODULE_ID_IIR_MBDRC,
                VOICE_MODULE_RX_SPKR_GAIN,

            };
            // The RX V2 topology uses exactly the same order as the RX V3 list above; they are
            // kept as separate list objects.
            List<uint> voiceRxTopSequence2 = new List<uint>
            {
                 VOICE_MODULE_RX_GAIN,
                 VOICE_MODULE_FNS_V2,
                 VOICE_MODULE_WV,
                 VOICE_MODULE_WV_V2,
                 VOICE_MODULE_RX_AIG,
                 VOICE_MODULE_RX_DRC,
                 VOICE_MODULE_RX_FIR,
                 VOICE_MODULE_RX_IIR,
                 VOICE_MODULE_RX_VOL,
                 VOICE_MODULE_RX_AVCRVE,
                 VOICE_MODULE_RX_DEC_GAIN,
                 VOICE_MODULE_PBE,
                 VOICE_MODULE_RX_HPF,
                 MODULE_ID_IIR_MBDRC, 
                 VOICE_MODULE_RX_SPKR_GAIN,
            };
            // The TX sequences differ only in their noise-suppression module and in how many mic
            // IIR stages precede it; the trailing AVCRVE, FIR, IIR, AIG, DRC and VOL run is common
            // to all five.
            List<uint> voiceTxTopSequence = new List<uint>
            {
                 VOICE_MODULE_TX_HPF,
                 VOICE_MODULE_TX_MIC_GAIN,
                 VOICE_MODULE_IIR_MIC1,
                 MODULE_ID_SMECNS_V2,
                 VOICE_MODULE_TX_AVCRVE,
                 VOICE_MODULE_TX_FIR,
                 VOICE_MODULE_TX_IIR,
                 VOICE_MODULE_TX_AIG,
                 VOICE_MODULE_TX_DRC,
                 VOICE_MODULE_TX_VOL,
            };
            List<uint> voiceTxTopSequence2 = new List<uint>
            {
                 VOICE_MODULE_TX_HPF,
                 VOICE_MODULE_TX_MIC_GAIN,
                 VOICE_MODULE_IIR_MIC1,
                 MODULE_ID_FLUENCE_SM,
                 VOICE_MODULE_TX_AVCRVE,
                 VOICE_MODULE_TX_FIR,
                 VOICE_MODULE_TX_IIR,
                 VOICE_MODULE_TX_AIG,
                 VOICE_MODULE_TX_DRC,
                 VOICE_MODULE_TX_VOL,
            };
            List<uint> voiceTxTopSequence3 = new List<uint>
            {
                 VOICE_MODULE_TX_HPF,
                 VOICE_MODULE_TX_MIC_GAIN,
                 VOICE_MODULE_IIR_MIC1,
                 VOICE_MODULE_IIR_MIC2,
                 MODULE_ID_FLUENCE_EF,
                 VOICE_MODULE_TX_AVCRVE,
                 VOICE_MODULE_TX_FIR,
                 VOICE_MODULE_TX_IIR,
                 VOICE_MODULE_TX_AIG,
                 VOICE_MODULE_TX_DRC,
                 VOICE_MODULE_TX_VOL,
            };
            List<uint> voiceTxTopSequence4 = new List<uint>
            {
                 VOICE_MODULE_TX_HPF,
                 VOICE_MODULE_TX_MIC_GAIN,
                 VOICE_MODULE_IIR_MIC1,
                 VOICE_MODULE_IIR_MIC2,
                 VOICE_MODULE_IIR_MIC3,
                 VOICE_MODULE_IIR_MIC4,
                 MODULE_ID_FLUENCE_PRO_VC,
                 VOICE_MODULE_TX_AVCRVE,
                 VOICE_MODULE_TX_FIR,
                 VOICE_MODULE_TX_IIR,
                 VOICE_MODULE_TX_AIG,
                 VOICE_MODULE_TX_DRC,
                 VOICE_MODULE_TX_VOL,
            };
            List<uint> voiceTxTopSequence5 = new List<uint>
            {
                 VOICE_MODULE_TX_HPF,
                 VOICE_MODULE_TX_MIC_GAIN,
                 VOICE_MODULE_IIR_MIC1,
                 VOICE_MODULE_IIR_MIC2,
                 MODULE_ID_FLUENCE_BS,
                 VOICE_MODULE_TX_AVCRVE,
                 VOICE_MODULE_TX_FIR,
                 VOICE_MODULE_TX_IIR,
                 VOICE_MODULE_TX_AIG,
                 VOICE_MODULE_TX_DRC,
                 VOICE_MODULE_TX_VOL,
            };
            // Keys are original (pre-conversion) topology ids, not custom ids; the AVCS pass maps
            // a custom id back to its original id before looking it up here.
            m_voiceTopModuleSequenceList.Add(0x10F8B, voiceRxTopSequence);
            m_voiceTopModuleSequenceList.Add(0x10F8A, voiceRxTopSequence2);
            m_voiceTopModuleSequenceList.Add(0x10F89, voiceTxTopSequence);
            m_voiceTopModuleSequenceList.Add(0x10F73, voiceTxTopSequence2);
            m_voiceTopModuleSequenceList.Add(0x10F74, voiceTxTopSequence3);
            m_voiceTopModuleSequenceList.Add(0x10F87, voiceTxTopSequence4);
            m_voiceTopModuleSequenceList.Add(0x10F88, voiceTxTopSequence5);
            // Audio sequences 1 to 3 are identical, as are 4 to 11; only the lists for stream and
            // stereo topologies (12 to 19) are short.
            List<uint> m_audioTopSeq1 = new List<uint> { AUDPROC_MODULE_ID_TX_MIC_GAIN_CTRL, AUDPROC_MODULE_ID_HPF_IIR_TX_FILTER, AUDPROC_MODULE_ID_EANS_V2, AUDIO_MULTICHAN_IIR, AUDPROC_MODULE_ID_AIG, MODULE_ID_IIR_MBDRC, AUDPROC_MODULE_ID_RESAMPLER };
            List<uint> m_audioTopSeq2 = new List<uint> { AUDPROC_MODULE_ID_TX_MIC_GAIN_CTRL, AUDPROC_MODULE_ID_HPF_IIR_TX_FILTER, AUDPROC_MODULE_ID_EANS_V2, AUDIO_MULTICHAN_IIR, AUDPROC_MODULE_ID_AIG, MODULE_ID_IIR_MBDRC, AUDPROC_MODULE_ID_RESAMPLER };
            List<uint> m_audioTopSeq3 = new List<uint> { AUDPROC_MODULE_ID_TX_MIC_GAIN_CTRL, AUDPROC_MODULE_ID_HPF_IIR_TX_FILTER, AUDPROC_MODULE_ID_EANS_V2, AUDIO_MULTICHAN_IIR, AUDPROC_MODULE_ID_AIG, MODULE_ID_IIR_MBDRC, AUDPROC_MODULE_ID_RESAMPLER };
            List<uint> m_audioTopSeq4 = new List<uint> { AUDPROC_MODULE_ID_RESAMPLER, AUDPROC_MODULE_ID_PBE, AUDIO_MULTICHAN_IIR, MODULE_ID_IIR_MBDRC, AUDPROC_MODULE_ID_TX_MIC_GAIN_CTRL };
            List<uint> m_audioTopSeq5 = new List<uint> { AUDPROC_MODULE_ID_RESAMPLER, AUDPROC_MODULE_ID_PBE, AUDIO_MULTICHAN_IIR, MODULE_ID_IIR_MBDRC, AUDPROC_MODULE_ID_TX_MIC_GAIN_CTRL };
            List<uint> m_audioTopSeq6 = new List<uint> { AUDPROC_MODULE_ID_RESAMPLER, AUDPROC_MODULE_ID_PBE, AUDIO_MULTICHAN_IIR, MODULE_ID_IIR_MBDRC, AUDPROC_MODULE_ID_TX_MIC_GAIN_CTRL };
            List<uint> m_audioTopSeq7 = new List<uint> { AUDPROC_MODULE_ID_RESAMPLER, AUDPROC_MODULE_ID_PBE, AUDIO_MULTICHAN_IIR, MODULE_ID_IIR_MBDRC, AUDPROC_MODULE_ID_TX_MIC_GAIN_CTRL };
            List<uint> m_audioTopSeq8 = new List<uint> { AUDPROC_MODULE_ID_RESAMPLER, AUDPROC_MODULE_ID_PBE, AUDIO_MULTICHAN_IIR, MODULE_ID_IIR_MBDRC, AUDPROC_MODULE_ID_TX_MIC_GAIN_CTRL };
            List<uint> m_audioTopSeq9 = new List<uint> { AUDPROC_MODULE_ID_RESAMPLER, AUDPROC_MODULE_ID_PBE, AUDIO_MULTICHAN_IIR, MODULE_ID_IIR_MBDRC, AUDPROC_MODULE_ID_TX_MIC_GAIN_CTRL };
            List<uint> m_audioTopSeq10 = new List<uint> { AUDPROC_MODULE_ID_RESAMPLER, AUDPROC_MODULE_ID_PBE, AUDIO_MULTICHAN_IIR, MODULE_ID_IIR_MBDRC, AUDPROC_MODULE_ID_TX_MIC_GAIN_CTRL };
            List<uint> m_audioTopSeq11 = new List<uint> { AUDPROC_MODULE_ID_RESAMPLER, AUDPROC_MODULE_ID_PBE, AUDIO_MULTICHAN_IIR, MODULE_ID_IIR_MBDRC, AUDPROC_MODULE_ID_TX_MIC_GAIN_CTRL };
            List<uint> m_audioTopSeq12 = new List<uint> { AUDPROC_MODULE_ID_RESAMPLER };
            List<uint> m_audioTopSeq13 = new List<uint> { AUDPROC_MODULE_ID_VIRTUALIZER, AUDPROC_MODULE_ID_REVERB, AUDPROC_MODULE_ID_BASS_BOOST };
            List<uint> m_audioTopSeq14 = new List<uint> { AUDPROC_MODULE_ID_VIRTUALIZER, AUDPROC_MODULE_ID_REVERB, AUDPROC_MODULE_ID_PBE };
            List<uint> m_audioTopSeq15 = new List<uint> { AUDPROC_MODULE_ID_RESAMPLER };
            List<uint> m_audioTopSeq16 = new List<uint> { AUDPROC_MODULE_ID_RESAMPLER, AUDPROC_MODULE_ID_PEAK_METER };
            List<uint> m_audioTopSeq17 = new List<uint> { AUDPROC_MODULE_ID_RESAMPLER, AUDPROC_MODULE_ID_PEAK_METER };
            List<uint> m_audioTopSeq18 = new List<uint> { AUDPROC_MODULE_ID_RESAMPLER, AUDPROC_MODULE_ID_POPLESS_EQUALIZER };
            List<uint> m_audioTopSeq19 = new List<uint> { AUDIO_MULTICHAN_IIR, AUDPROC_MODULE_ID_RESAMPLER };

            // Every id in m_replaceTopologyIds except 0x1076B has an entry here or in the voice
            // map, and all four stereo ids are keyed too, so 0x1076B is the one replaced topology
            // that gets no AVCS entry from the processing pass.
            m_audioTopModuleSequenceList.Add(0x10315, m_audioTopSeq1);
            m_audioTopModuleSequenceList.Add(0x10316, m_audioTopSeq2);
            m_audioTopModuleSequenceList.Add(0x10355, m_audioTopSeq3);
            m_audioTopModuleSequenceList.Add(0x10313, m_audioTopSeq4);
            m_audioTopModuleSequenceList.Add(0x10314, m_audioTopSeq5);
            m_audioTopModuleSequenceList.Add(0x10317, m_audioTopSeq6);
            m_audioTopModuleSequenceList.Add(0x10704, m_audioTopSeq7);
            m_audioTopModuleSequenceList.Add(0x1070D, m_audioTopSeq8);
            m_audioTopModuleSequenceList.Add(0x1070E, m_audioTopSeq9);
            m_audioTopModuleSequenceList.Add(0x1070F, m_audioTopSeq10);
            m_audioTopModuleSequenceList.Add(0x10354, m_audioTopSeq11);
            m_audioTopModuleSequenceList.Add(0x1031B, m_audioTopSeq12);
            m_audioTopModuleSequenceList.Add(0x1089E, m_audioTopSeq13);
            m_audioTopModuleSequenceList.Add(0x1089F, m_audioTopSeq14);
            m_audioTopModuleSequenceList.Add(0x10715, m_audioTopSeq19);
            m_audioTopModuleSequenceList.Add(0x10BE4, m_audioTopSeq15);
            m_audioTopModuleSequenceList.Add(0x10D83, m_audioTopSeq16);
            m_audioTopModuleSequenceList.Add(0x10D8B, m_audioTopSeq17);
            m_audioTopModuleSequenceList.Add(0x108A0, m_audioTopSeq18);
            #endregion

        }

        /// <summary>
        /// To store the Module id's which are to be replaced with a custom module id
        /// </summary>
        private Dictionary<uint, uint> m_replaceModuleIdMap = new Dictionary<uint, uint>
        {
            {0x10F23, MODULE_ID_IIR_MBDRC},
            {VOICE_MODULE_MBDRC, MODULE_ID_IIR_MBDRC},
            {0x10F1F, MODULE_ID_SMECNS_V2},
            {0x10F09, MODULE_ID_FLUENCE_SM},
            {0x10F0A, MODULE_ID_FLUENCE_EF},
            {0x10F17, MODULE_ID_FLUENCE_PRO_VC},
            {0x10F18, MODULE_ID_FLUENCE_BS},
            {AUDPROC_MODULE_ID_MBDRC, MODULE_ID_IIR_MBDRC},
            {0x1070B, MODULE_ID_IIR_MBDRC},
            {0x1090B, MODULE_ID_IIR_MBDRC},
            {AUDPROC_MODULE_ID_IIR_TUNING_FILTER, AUDIO_MULTICHAN_IIR},
            {0x10705, AUDIO_MULTICHAN_IIR},
            {0x10C37, AUDPROC_MODULE_ID_TX_MIC_GAIN_CTRL},
            {AUDPROC_MODULE_ID_TX_IIR_FILTER, AUDIO_MULTICHAN_IIR},
            {AUDPROC_MODULE_ID_EANS, AUDPROC_MODULE_ID_EANS_V2},
        };

        /// <summary>
        /// Topologies that receive VOICE_MODULE_TX_AVCRVE in their definition and in the block list
        /// during pre-processing.
        /// </summary>
        private Dictionary<uint, AREA> m_voiceTxTopologyInfo = new Dictionary<uint, AREA>
        {
            {0x10F89, AREA.VOICE_COPP_TX},
            {0x10F73, AREA.VOICE_COPP_TX},
            {0x10F74, AREA.VOICE_COPP_TX},
            {0x10F87, AREA.VOICE_COPP_TX},
            {0x10F88, AREA.VOICE_COPP_TX},
        };

        /// <summary>
        /// Used only to pick the voice field value 9 for AVCS entries; it lacks 0x10F87, so the
        /// PRO_VC topology falls through to the next map.
        /// </summary>
        private Dictionary<uint, AREA> m_voiceAudioTxTopologyInfo = new Dictionary<uint, AREA>
        {
            {0x10F89, AREA.VOICE_COPP_TX},
            {0x10F73, AREA.VOICE_COPP_TX},
            {0x10F74, AREA.VOICE_COPP_TX},
            {0x10F88, AREA.VOICE_COPP_TX}
        };
        /// <summary>
        /// Topologies whose AVCS entries get voice field value 8: the two RX defaults plus 0x10F87,
        /// which is checked here because it is absent from m_voiceAudioTxTopologyInfo.
        /// </summary>
        private Dictionary<uint, AREA> m_voiceTxTopologyInfo2 = new Dictionary<uint, AREA>
        {
            {0x10F8B, AREA.VOICE_COPP_RX},
            {0x10F8A, AREA.VOICE_COPP_RX},
            {0x10F87, AREA.VOICE_COPP_RX}
        };
        /// <summary>
        /// Public and shared by reference across all entries of m_topologyAreaInfo, so adding an
        /// area here adds it for all five topologies.
        /// </summary>
        public List<AREA> m_areasList = new List<AREA> { AREA.VOICE_COPP_TX, AREA.AUDIO_COPP_TX };
        /// <summary>
        /// Filled in the constructor with five topology ids; ConvertVers walks it to append cal
        /// data for the new module per topology and area.
        /// </summary>
        private Dictionary<uint, List<AREA>> m_topologyAreaInfo = new Dictionary<uint, List<AREA>>();
        /// <summary>
        /// Only index 0 is passed to AppendModuleToAreaTopoBlockList, while the cal-data loop walks
        /// every entry, so a second id here would get cal data without being appended to topologies
        /// or the block list.
        /// </summary>
        private List<uint> m_appendModuleIds = new List<uint>
        {
            VOICE_MODULE_TX_AVCRVE
        };
        /// <summary>
        /// Each of the 23 ids gets the next free custom id in list order, so the first entry
        /// receives the lowest custom id; the list must hold no duplicates because the ids become
        /// keys of modifiedTopologyIds.
        /// </summary>
        private List<uint> m_replaceTopologyIds = new List<uint>
        {
            0x10F8B, //VOICE_RX_DEFAULT_V3
            0x10F8A, //VOICE_RX_DEFAULT_V2
            0x10F89, // VOICE_TX_SMECNS_V2
            0x10F73, // VOICE_TX_FLUENCE_SM
            0x10F74, //VOICE_TX_FLUENCE_EF
            0x10F87, //VOICE_TX_FLUENCE_PRO_VC
            0x10F88, //VOICE_TX_FLUENCE_BS
            0x10315,
            0x10316,
            0x10355,
            0x10313,
            0x10314,
            0x10317,
            0x10704,
            0x1070D,
            0x1070E,
            0x1070F,
            0x10354,
            0x10715,
            0x1076B,
            0x1031B,
            0x1089E,
            0x1089F,
        };
        /// <summary>
        /// Stereo topology ids are numbered after those in m_replaceTopologyIds and are also
        /// rewritten in global property 70574, not just in device properties.
        /// </summary>
        private List<uint> m_replaceStereoTopIds = new List<uint>
        {
            0x10BE4,
            0x10D83,
            0x10D8B,
            0x108A0,
        };
        /// <summary>
        /// Same order as voiceTxTopSequence4 but with MODULE_ID_FLUENCE_PRO_VR in place of PRO_VC;
        /// AddTopologySequence writes it in full, without filtering against an actual topology
        /// definition.
        /// </summary>
        private List<uint> fluenceProV2Sequence1 = new List<uint> {   VOICE_MODULE_TX_HPF, 
            VOICE_MODULE_TX_MIC_GAIN,
            VOICE_MODULE_IIR_MIC1,
            VOICE_MODULE_IIR_MIC2,
            VOICE_MODULE_IIR_MIC3,
            VOICE_MODULE_IIR_MIC4,
            MODULE_ID_FLUENCE_PRO_VR,
            VOICE_MODULE_TX_AVCRVE,
            VOICE_MODULE_TX_FIR,
            VOICE_MODULE_TX_IIR,
            VOICE_MODULE_TX_AIG,
            VOICE_MODULE_TX_DRC,
            VOICE_MODULE_TX_VOL};
        /// <summary>
        /// Only the five voice TX topologies get new names; their custom ids are recorded with
        /// these names during numbering and renamed near the end of ConvertVers.
        /// </summary>
        private Dictionary<uint, string> m_replaceTopologyNames = new Dictionary<uint, string>
        {
            { 0x10F89, "VOICE_TX_SMECNS_V2" },
            { 0x10F73, "VOICE_TX_FLUENCE_SM" },
            { 0x10F74, "VOICE_TX_FLUENCE_EF" },
            { 0x10F87, "VOICE_TX_FLUENCE_PRO_VC" },
            { 0x10F88, "VOICE_TX_FLUENCE_BS" },
        };
        /// <summary>
        /// Both maps start empty and are filled by the constructor; the AVCS pass treats a missing
        /// key as no entry to add.
        /// </summary>
        private Dictionary<uint, List<uint>> m_voiceTopModuleSequenceList = new Dictionary<uint, List<uint>>();
        private Dictionary<uint, List<uint>> m_audioTopModuleSequenceList = new Dictionary<uint, List<uint>>();

        /// <summary>
        /// Runs the whole conversion in a fixed order: load definitions, append the TX module and
        /// its cal data, swap module definitions, assign custom topology ids, derive the PRO_VR
        /// topology, rewrite device and stream properties, replace PRO_VC cal data, add AVCS
        /// entries, rename, overwrite RX_AVCRVE, then stamp the version. Each failure returns false
        /// straight away, leaving earlier steps applied.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool retVal = true;


            List<IACDBFileManager> acdbFileList = null;
            // Only the first file's version info is used as the base for the new version stamp,
            // which is later applied to every file.
            sessionManager.GetACDBFileManagers(out acdbFileList);

            AcdbVersionInfo newAcdbVersionInfo = null;
            IACDBVersionInfo sourceFileVersionInfo = null;

            // With no files there is nothing to convert, so the run ends with false and a summary
            // note.
            if (acdbFileList.Count > 0)
            {
                sourceFileVersionInfo = acdbFileList[0].FileInfo.VersionInfo;
            }
            else
            {
                this.ConversionSummary += "No input acdb file is found. " + @"\par ";
                return false;
            }
            string conversionInfo = "";
            this.ConversionSummary += conversionInfo;
            // The new version keeps SWPName, CodecName and CplInfo from the source file and takes
            // Major, Minor and Revision from ToVersion, so ToVersion.CplInfo is not used here.
            newAcdbVersionInfo = new AcdbVersionInfo(sourceFileVersionInfo.SWPName, this.ToVersion.Major, this.ToVersion.Minor, this.ToVersion.Revision, sourceFileVersionInfo.CodecName, sourceFileVersionInfo.CplInfo);

            #region COMMON_INFRASTRUCTURE

            Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> commonModulesInfo = null;
            Dictionary<ACTION_TYPE, IList<IModuleDefinition>> moduleDefinitionList = new Dictionary<ACTION_TYPE, IList<IModuleDefinition>>();

            List<IModuleDefinition> replaceModuleDefinitions = new List<IModuleDefinition>();
            List<IModuleDefinition> toDeleteMIDList = new List<IModuleDefinition>();
            List<IModuleDefinition> toAddModDefnList = new List<IModuleDefinition>();
            List<IModuleDefinition> toAppendModList = new List<IModuleDefinition>();
            List<IModuleDefinition> toRemoveModDefnList = new List<IModuleDefinition>();
            List<IModuleDefinition> toDeleteModDefinitions = new List<IModuleDefinition>();
            List<IModuleDefinition> toReplaceModDefnList = new List<IModuleDefinition>();
            Dictionary<uint, string> topIdNameForSM = new Dictionary<uint, string>();
            Dictionary<uint, IModuleDefinition> newModTopIds = new Dictionary<uint, IModuleDefinition>();

            // These values are passed as table ids when PRO_VC cal data is swapped for PRO_VR
            // defaults; each table is processed in turn, and the first failure stops the run.
            List<uint> deleteCalDataModList = new List<uint>
            {
               1,2,40,41
            };
            // Sorts every embedded definition into one of five lists by resource file: new
            // replacements, old definitions to delete, the module to append, definitions to
            // remove, and the PRO_VR definition.
            GetModuleDefinitionsList(sessionManager, replaceModuleDefinitions, toDeleteModDefinitions, toAppendModList, toRemoveModDefnList, toReplaceModDefnList);
            
            #endregion

            #region Recognisation Pre Processing

            // Runs before the cal-data loop below so that VOICE_MODULE_TX_AVCRVE is already in the
            // five topology definitions and the block list when cal data is appended for it.
            QSMResult resultResp = AppendModuleToAreaTopoBlockList(sessionManager, this.m_voiceTxTopologyInfo, toAppendModList, this.m_appendModuleIds[0]);

            if (resultResp.Code != QSM_RESULT.SUCCESS)
            {
                this.ConversionSummary += "--> Appending new module info to Area, Topology and Block List is failed";
                return false;
            }

            #endregion

           

            #region PROCESSING

            // With five topologies, two areas and one append id, this makes up to ten
            // AppendCalDataForModule calls; a topology missing from an area returns success
            // without writing.
            foreach (KeyValuePair<uint, List<AREA>> newModTopID in this.m_topologyAreaInfo)
            {
                foreach (AREA area in newModTopID.Value)
                {
                    foreach (uint mid in this.m_appendModuleIds)
                    {
                        if (toAppendModList.Find(x => x.ModuleId == mid) != null)
                        {
                            QSMResult cDataResp = AppendCalDataForModule(sessionManager, area, newModTopID.Key, toAppendModList.Find(x => x.ModuleId == mid));
                            if (cDataResp.Code != QSM_RESULT.SUCCESS)
                            {
                                this.ConversionSummary += "--> Appending cal data for new module is failed";
                                return false;
                            }

                             // FirstOrDefault on a dictionary returns a default KeyValuePair whose
                             // Value is null when the key is absent, so only the first area for a
                             // topology adds an entry and the second area does not trigger a
                             // duplicate-key Add.
                             KeyValuePair<uint, IModuleDefinition> moduleTopInfo = newModTopIds.FirstOrDefault(x => x.Key == newModTopID.Key);
                            IModuleDefinition moduleDefin = moduleTopInfo.Value;
                            if (moduleDefin == null)
                            {
                                newModTopIds.Add(newModTopID.Key,toAppendModList.Find(x => x.ModuleId ==  mid));
                            }
                        }
                    }
                }
            }

            // The map has 15 entries but several share a target, such as five old ids mapping to
            // MODULE_ID_IIR_MBDRC, so the add list receives that definition five times; a target
            // missing from replaceModuleDefinitions adds a null entry.
            foreach (KeyValuePair<uint, uint> kvp in m_replaceModuleIdMap)
            {
                toAddModDefnList.Add(replaceModuleDefinitions.Find(x => x.ModuleId == kvp.Value));
            }

            // Delete entries follow the map's key order, one per old module id, taken from the
            // definitions gathered for deletion.
            foreach (KeyValuePair<uint, uint> deleteModList in m_replaceModuleIdMap)
            {
                toDeleteMIDList.Add(toDeleteModDefinitions.Find(x => x.ModuleId == deleteModList.Key));
            }

            moduleDefinitionList.Add(ACTION_TYPE.ADD, toAddModDefnList);
            moduleDefinitionList.Add(ACTION_TYPE.DELETE, toDeleteMIDList);
            // The first of three SetModuleList calls: it adds the new definitions, deletes the old
            // ones, and passes the old-to-new id map along with them.
            QSMResult replaceResp = sessionManager.ModuleDiscoveryDataProcessorHandle.SetModuleList(moduleDefinitionList, this.m_replaceModuleIdMap, null, null, out commonModulesInfo, DSP_TYPE.ADSP);
            if (replaceResp.Code != QSM_RESULT.SUCCESS)
            {
                this.ConversionSummary += "--> Modules Replacement are Failed";
                return false;
            }

            moduleDefinitionList.Clear();
            moduleDefinitionList.Add(ACTION_TYPE.ADD, toReplaceModDefnList);
            // The second call adds the PRO_VR definition on its own, with no replacement map.
            replaceResp = sessionManager.ModuleDiscoveryDataProcessorHandle.SetModuleList(moduleDefinitionList, null, null, null, out commonModulesInfo, DSP_TYPE.ADSP);
            if (replaceResp.Code != QSM_RESULT.SUCCESS)
            {
                this.ConversionSummary += "--> Adding module definition to block list is Failed";
                return false;
            }
           moduleDefinitionList.Clear();
            // The dictionary holds a reference to toRemoveModDefnList, so the VOICE_MODULE_MBDRC
            // definition added just below still goes into this third call.
            moduleDefinitionList.Add(ACTION_TYPE.DELETE, toRemoveModDefnList);
            IModuleDefinition modDef = replaceModuleDefinitions.Find(x => x.ModuleId == VOICE_MODULE_MBDRC);
            if (modDef != null)
            {
                toRemoveModDefnList.Add(modDef);
            }
            replaceResp = sessionManager.ModuleDiscoveryDataProcessorHandle.SetModuleList(moduleDefinitionList, null, null, null, out commonModulesInfo, DSP_TYPE.ADSP);
            if (replaceResp.Code != QSM_RESULT.SUCCESS)
            {
                this.ConversionSummary += "--> Removing module definitions is failed";
                return false;
            }
           // FindNextTopId pre-increments, so the first custom id handed out is 0x10000001 if no
           // AVCS entry uses it, otherwise the next unused value above it.
           uint startTopID = 0x10000000;
            Dictionary<uint, uint> modifiedTopologyIds = new Dictionary<uint, uint>();
            Dictionary<uint, uint> modifiedStereoTopologiesIds = new Dictionary<uint, uint>();
            #region Settings For SM
            byte[] glbPropertyValue;
            // When property 78508 is absent the whole numbering block is skipped, so
            // modifiedTopologyIds stays empty, audioCustTopoId stays 0, and the later device and
            // AVCS rewrites find nothing to change.
            sessionManager.GetGlobalPropertyData(78508, out glbPropertyValue);

            if (glbPropertyValue != null)
            {
                AVCSTopoSeqWithProcIDInfo glbPropertyParser = new AVCSTopoSeqWithProcIDInfo(glbPropertyValue);
                List<AVCSTopoDefStructureWithProcID> pTopDefs = glbPropertyParser.pTopDefs;

                foreach (uint mId in this.m_replaceTopologyIds)
                {
                    // pTopDefs is parsed once and not updated as ids are handed out; this still
                    // avoids reuse because each call returns an id larger than startTopID. For
                    // example, if 0x10000001 is free the first topology gets it and the second
                    // starts searching at 0x10000002.
                    startTopID = FindNextTopId(pTopDefs, startTopID);
                    resultResp = sessionManager.ReplaceTopologyIdInAreaTopologyList(mId, startTopID);
                    if (resultResp.Code != QSM_RESULT.SUCCESS)
                    {
                        this.ConversionSummary += "--> Updating custom topology def in Area and Topology list is failed";
                        return false;
                    }
                    // m_replaceTopologyIds holds no duplicate ids, so this Add cannot hit an
                    // existing key.
                    modifiedTopologyIds.Add(mId, startTopID);

                    // Only the five voice TX ids find a name; the others are numbered but keep
                    // their names.
                    foreach (KeyValuePair<uint, string> kvp in this.m_replaceTopologyNames)
                    {
                        if (kvp.Key == mId)
                        {
                            topIdNameForSM.Add(startTopID, kvp.Value);
                            break;
                        }
                    }
                }


                // Stereo ids continue numbering from the last voice and audio id and shares no id
                // with m_replaceTopologyIds, which matters when the two maps are merged later.
                foreach (uint mId in this.m_replaceStereoTopIds)
                {
                    startTopID = FindNextTopId(pTopDefs, startTopID);
                    resultResp = sessionManager.ReplaceTopologyIdInAreaTopologyList(mId, startTopID);
                    if (resultResp.Code != QSM_RESULT.SUCCESS)
                    {
                        this.ConversionSummary += "--> Updating custom topology def for Audio Popp area in Area and Topology list is failed";
                        return false;
                    }
                    modifiedStereoTopologiesIds.Add(mId, startTopID);
                }
            }
            #endregion
            #region Processing Fluence Pro For Audio
            // 0x10F87 is the original PRO_VC TX topology; the loop finds the custom id it was
            // moved to, or leaves 0 when numbering was skipped.
            uint audioModTopId = 0x10F87;
            uint audioCustTopoId = 0;
            uint idToFind = MODULE_ID_FLUENCE_PRO_VC;
            string topologyName = "VOICE_TX_FLUENCE_PRO_VR";
            Dictionary<uint, uint> insertedCustTops = new Dictionary<uint, uint>();
            foreach (KeyValuePair<uint, uint> kvp in modifiedTopologyIds)
            {
                if (audioModTopId == kvp.Key)
                {
                    audioCustTopoId = kvp.Value;
                }
            }

            // For each PRO_VR definition a further custom id is created whose AVCS entry uses
            // fluenceProV2Sequence1. It is appended to the area and topology list from the PRO_VC
            // custom topology, passing the definition and MODULE_ID_FLUENCE_PRO_VC as the module
            // to find.
            if (audioCustTopoId != 0)
            {
                foreach (IModuleDefinition modDefn in toReplaceModDefnList)
                {
                    IModuleDefinition moduleDefin = modDefn;

                    // Re-parses the bytes read before numbering, not those written by
                    // AddTopologySequence; startTopID only grows, so an id written by an earlier
                    // pass is not handed out again.
                    AVCSTopoSeqWithProcIDInfo glbPropertyParser = new AVCSTopoSeqWithProcIDInfo(glbPropertyValue);
                    List<AVCSTopoDefStructureWithProcID> pTopDefs = glbPropertyParser.pTopDefs;
                    startTopID = this.FindNextTopId(pTopDefs, startTopID);
                    // The key is the PRO_VC custom id and the value is the new PRO_VR custom id;
                    // UpdateDevPropCustIdWithOtherCustID uses this pair to move audio devices onto
                    // the new topology.
                    insertedCustTops.Add(audioCustTopoId, startTopID);

                    resultResp = AddTopologySequence(sessionManager, startTopID, fluenceProV2Sequence1);
                    if (resultResp.Code != QSM_RESULT.SUCCESS)
                    {
                        this.ConversionSummary += "--> Adding topology sequence for voice recognition is failed";
                        return false;
                    }
                    resultResp = sessionManager.AppendNewTopologyInAreaTopoList(audioCustTopoId, startTopID, moduleDefin, idToFind);
                    if (resultResp.Code != QSM_RESULT.SUCCESS)
                    {
                        this.ConversionSummary += "--> Appending new topology def in Area and Topology list is failed";
                        return false;
                    }
                    

                    // The PRO_VC custom id always has a name entry when this block runs, because
                    // 0x10F87 is in m_replaceTopologyNames. The break straight after Add keeps the
                    // enumerator from advancing over a modified dictionary, which would throw
                    // InvalidOperationException.
                    foreach (KeyValuePair<uint, string> kvp in topIdNameForSM)
                    {
                        if (kvp.Key == audioCustTopoId)
                        {
                            topIdNameForSM.Add(startTopID, topologyName);
                            break;
                        }
                    }
                }
            }
            #endregion
            
            // Device property rewrites must run before UpdateDevPropCustIdWithOtherCustID, whose
            // keys are custom ids that only match once devices carry them.
            resultResp = UpdateDevicePropertiesWithCustomTopID(acdbFileList, modifiedTopologyIds);
            if (resultResp.Code != QSM_RESULT.SUCCESS)
            {
                this.ConversionSummary += "--> Updating topology id's with custom topology id's in device properties is failed";
                return false;
            }

            //To replace Topids in GlobalPropety - 70574
            resultResp = UpdateDevPropOfStreamTopWithCustomTopID(sessionManager, modifiedStereoTopologiesIds);
            if (resultResp.Code != QSM_RESULT.SUCCESS)
            {
                this.ConversionSummary += "--> Updating topology ids with custom topology id for AudioCoppTopologies is failed";
                return false;
            }
            //topology id replacements in devices
            List<uint> audDevCustIdlist = new List<uint>();
            // Maps each device's PRO_VC custom id to the PRO_VR custom id and collects the ids of
            // the devices it changed; those devices are the only ones whose cal data is swapped
            // next.
            resultResp = UpdateDevPropCustIdWithOtherCustID(acdbFileList, insertedCustTops, audDevCustIdlist);
            if (resultResp.Code != QSM_RESULT.SUCCESS)
            {
                this.ConversionSummary += "--> Updating custom topology with custom topology id's in device properties - Voice Recognition is failed";
                return false;
            }
            
            // Skipped when no device used the PRO_VC custom topology, including when numbering or
            // the PRO_VR step was skipped.
            if (audDevCustIdlist.Count != 0)
            {

                uint fromModId = MODULE_ID_FLUENCE_PRO_VC;
                uint midToAdd = MODULE_ID_FLUENCE_PRO_VR;

                IModuleDefinition modDefinn = toReplaceModDefnList.Find(x => x.ModuleId == midToAdd);
                if (modDefinn == null)
                {
                    // Without the PRO_VR definition there is nothing to write, so the run stops
                    // with false and adds no summary text.
                    return false;
                }


                foreach (uint tableId in deleteCalDataModList)
                {
                    resultResp = ReplaceCalDataFromPrimaryIdx(sessionManager, tableId, fromModId, modDefinn, audDevCustIdlist);
                    if (resultResp.Code != QSM_RESULT.SUCCESS)
                    {
                        this.ConversionSummary += "--> Replacing the MODULE_ID_FLUENCE_PRO_VC (0x00010F35) with MODULE_ID_FLUENCE_PRO_VR (0x00010F36) for above listed audio tables is failed";
                        return false;
                    }
                }
            }

            // Stereo ids join the map only after the device rewrites, so those rewrites used voice
            // and audio ids alone while the AVCS pass below covers both groups.
            foreach (KeyValuePair<uint, uint> tIds in modifiedStereoTopologiesIds)
            {
                modifiedTopologyIds.Add(tIds.Key, tIds.Value);
            }

            // Every AVCS entry created in this pass gets audio field value 2; the voice field is
            // chosen per topology below.
            uint audUpPropToDefVal = 2;
            uint vocUpPropToDefVal = 1;
            //Append the topologies into the AVCS topology list.
            IList<ITopologyDefinition> topDefintions;
            sessionManager.GetAllTopologyDefinitions(out topDefintions);
            // Property 78508 is read again because AddTopologySequence rewrote it, so pTopDefs now
            // includes the PRO_VR entry.
            sessionManager.GetGlobalPropertyData(78508, out glbPropertyValue);
            if (glbPropertyValue != null)
            {
                AVCSTopoSeqWithProcIDInfo glbPropertyParser = new AVCSTopoSeqWithProcIDInfo(glbPropertyValue);
                List<AVCSTopoDefStructureWithProcID> pTopDefs = glbPropertyParser.pTopDefs;
                List<AVCSTopoDefStructureWithProcID> newTopData = new List<AVCSTopoDefStructureWithProcID>();
                foreach (KeyValuePair<uint, uint> replaceTopId in modifiedTopologyIds)
                {
                    // A custom id that already has an AVCS entry is skipped, so a topology is not
                    // listed twice.
                    AVCSTopoDefStructureWithProcID topLikeCurrTop = pTopDefs.Find(x => x.TopID == replaceTopId.Value);
                    if (topLikeCurrTop == null)
                    {
                        foreach (TopologyDefinition topDefinition in topDefintions)
                        {

                            // Each ITopologyDefinition is cast to TopologyDefinition by the
                            // foreach, so an element of another type would throw
                            // InvalidCastException.
                            if (topDefinition.TopologyID == replaceTopId.Value)
                            {
                                uint originalTopId = 0;
                                // Reverse lookup from custom id to original id, needed because the
                                // sequence maps are keyed by original ids.
                                foreach (KeyValuePair <uint, uint> kp in modifiedTopologyIds)
                                {
                                    if (kp.Value == topDefinition.TopologyID)
                                    {
                                        originalTopId = kp.Key;
                                        break;
                                    }
                                }

                                // Builds the entry's module list in sequence order, keeping only
                                // modules the topology really holds, each with proc fields 0 and
                                // 1.
                                foreach (KeyValuePair<uint, List<uint>> kvp in this.m_voiceTopModuleSequenceList)
                                {
                                    if (originalTopId == kvp.Key)
                                    {
                                        List<AVCSModuleProcIDInfo> tmpProcIdList = new List<AVCSModuleProcIDInfo>();
                                        List<uint> moduleList = kvp.Value;
                                        foreach (uint seqNo in moduleList)
                                        {
                                            IModuleDescription module = topDefinition.ModuleList.FirstOrDefault(x => (x.ModuleId == seqNo));
                                            if (module != null)
                                            {
                                                tmpProcIdList.Add(new AVCSModuleProcIDInfo(module.ModuleId, 0, 1));
                                            }
                                        }
                                        // numModules counts modules after filtering; for example,
                                        // a topology lacking VOICE_MODULE_WV gets one fewer module
                                        // than its sequence lists.
                                        uint numModules = (uint)tmpProcIdList.Count();
                                        // Worked values: 0x10F89 is in m_voiceAudioTxTopologyInfo
                                        // and gets 9; 0x10F87 is only in m_voiceTxTopologyInfo2
                                        // and gets 8; 0x10F8B gets 8; a voice id in neither map
                                        // gets 1.
                                        if (m_voiceAudioTxTopologyInfo.ContainsKey(kvp.Key))
                                        {
                                            vocUpPropToDefVal = 9;
                                        }
                                        else if (m_voiceTxTopologyInfo2.ContainsKey(kvp.Key))
                                        {
                                            vocUpPropToDefVal = 8;
                                        }
                                        else
                                        {
                                            vocUpPropToDefVal = 1;
                                        }
                                        newTopData.Add(new AVCSTopoDefStructureWithProcID(topDefinition.TopologyID, numModules, audUpPropToDefVal, vocUpPropToDefVal, tmpProcIdList));

                                        break;
                                    }
                                }

                                // Reset so that audio entries get voice field value 1 and do not
                                // inherit 8 or 9 from the voice pass.
                                vocUpPropToDefVal = 1;
                                // Audio topologies use the same filtering as the voice pass; a
                                // custom id whose original id appears in neither map gets no
                                // entry.
                                foreach (KeyValuePair<uint, List<uint>> kvp in this.m_audioTopModuleSequenceList)
                                {
                                    if (originalTopId == kvp.Key)
                                    {
                                        List<AVCSModuleProcIDInfo> tmpProcIdList = new List<AVCSModuleProcIDInfo>();
                                        List<uint> moduleList = kvp.Value;
                                        foreach (uint seqNo in moduleList)
                                        {
                                            IModuleDescription module = topDefinition.ModuleList.FirstOrDefault(x => (x.ModuleId == seqNo));
                                            if (module != null)
                                            {
                                                tmpProcIdList.Add(new AVCSModuleProcIDInfo(module.ModuleId, 0, 1));
                                            }
                                        }
                                        uint numModules = (uint)tmpProcIdList.Count();
                                        newTopData.Add(new AVCSTopoDefStructureWithProcID(topDefinition.TopologyID, numModules, audUpPropToDefVal, vocUpPropToDefVal, tmpProcIdList));
                                        break;
                                    }
                                }
                            }
                        }
                    }


                }

                // New entries are collected first and added afterwards, so the parser is not
                // changed while pTopDefs is being searched above.
                foreach(AVCSTopoDefStructureWithProcID topData in newTopData)
                {
                    glbPropertyParser.ADD(topData);
                }

                // The whole topology list is written back in one payload; a failure here stops the
                // run after device properties have already changed.
                QSM_RESULT res = sessionManager.SetGlobalPropertyData(78508, glbPropertyParser.GeneratePayload());
                if ((res != QSM_RESULT.SUCCESS))
                {
                    this.ConversionSummary += "--> Updating Module info of custom topologies in AVCS is failed";
                    return false;
                }
            }

            // Renames apply to the five voice TX custom ids and to the PRO_VR custom id, all keyed
            // by custom id.
            foreach (KeyValuePair<uint, string> rpTopNames in topIdNameForSM)
            {
                resultResp = sessionManager.ReplaceTopologyNameInAreaTopologyList(rpTopNames.Key, rpTopNames.Value);
                if (resultResp.Code != QSM_RESULT.SUCCESS)
                {
                    this.ConversionSummary += "--> Replacing Topology Names are failed";
                    return false;
                }
            }

            #endregion
            #region POST_PROCESSING

            #region For Overwritting ACDB Data:
            // VOICE_MODULE_RX_AVCRVE is looked up in the appended-module list, so the overwrite
            // uses definitions from the avcrve_calib_new resource.
            List<IModuleDefinition> toOverWriteModDefinitions = new List<IModuleDefinition>();
            List<uint> overWriteModIdList = new List<uint>
            {
               VOICE_MODULE_RX_AVCRVE
            };
            foreach (uint overwriteModId in overWriteModIdList)
            {
                IModuleDefinition modDefn = toAppendModList.Find(x => x.ModuleId == overwriteModId);
                if (modDefn != null)
                {
                    toOverWriteModDefinitions.Add(modDefn);
                }
            }
            if (toOverWriteModDefinitions != null)
            {
                moduleDefinitionList.Clear();
                moduleDefinitionList.Add(ACTION_TYPE.UPDATE, toOverWriteModDefinitions);
                 // The UPDATE action, together with the overwrite id list, replaces the stored
                 // definition of each listed module; an empty list still makes the call.
                 replaceResp = sessionManager.ModuleDiscoveryDataProcessorHandle.SetModuleList(moduleDefinitionList, null, overWriteModIdList, null, out commonModulesInfo, DSP_TYPE.ADSP);
                if (replaceResp.Code != QSM_RESULT.SUCCESS)
                {
                    this.ConversionSummary += "--> Overwriting module definitions are failed";
                    return false;
                }
            }
            #endregion
            // The summary text is appended only after all steps succeed, so a failed run holds
            // just its failure message.
            this.UpdateConversionSummary();
            // Every file gets the same version info, built from the first file's details, and only
            // at the end of a successful run.
            foreach (IACDBFileManager acdbFM in acdbFileList)
            {
                acdbFM.SetSoftwareVersionInfo(newAcdbVersionInfo);
            }
            #endregion

            return (retVal);
        }

        /// <summary>
        /// Appends fixed RTF-style text with \par line breaks, listing the intended replacements,
        /// removals, renames and topology changes; nothing in it depends on what this run actually
        /// changed.
        /// </summary>
        private void UpdateConversionSummary()
        {
            this.ConversionSummary += @"List of modules replaced (from - to): \par";
            this.ConversionSummary += @"-------------------------------------------------------------------------------------- \par";
            this.ConversionSummary += @"--> VOICE_MBDRC_V2 - MODULE_ID_IIR_MBDRC \par";
            this.ConversionSummary += @"--> VOICE_MBDRC - MODULE_ID_IIR_MBDRC \par";
            this.ConversionSummary += @"--> VOICE_MODULE_SMECNS_V2 - MODULE_ID_SMECNS_V2  \par";
            this.ConversionSummary += @"--> VOICE_MODULE_FV5ECNS_SM - MODULE_ID_FLUENCE_SM  \par";
            this.ConversionSummary += @"--> VOICE_MODULE_FV5ECNS_DM - MODULE_ID_FLUENCE_EF \par";
            this.ConversionSummary += @"--> VOICE_MODULE_FLUENCE_PROV2  - MODULE_ID_FLUENCE_PRO_VC \par";
            this.ConversionSummary += @"--> VOICE_MODULE_FLUENCEV5_BROADSIDE - MODULE_ID_FLUENCE_BS \par";
            this.ConversionSummary += @"--> AUDPROC_MODULE_ID_MBDRC - MODULE_ID_IIR_MBDRC \par";
            this.ConversionSummary += @"--> AUDPROC_MODULE_ID_MBDRCV2 - MODULE_ID_IIR_MBDRC \par";
            this.ConversionSummary += @"--> AUDPROC_MODULE_ID_MBDRCV3 - MODULE_ID_IIR_MBDRC \par";
            this.ConversionSummary += @"--> AUDIO IIR - AUDPROC_MODULE_ID_MCHAN_IIR_TUNING_FILTER  \par";
            this.ConversionSummary += @"--> AUDIO IIR LEFT - AUDPROC_MODULE_ID_MCHAN_IIR_TUNING_FILTER  \par";
            this.ConversionSummary += @"--> AUDPROC_MODULE_ID_RX_CODEC_GAIN_CTRL - AUDPROC_MODULE_ID_TX_MIC_GAIN_CTRL \par";
            this.ConversionSummary += @"--> AUDPROC_MODULE_ID_TX_IIR_FILTER - AUDPROC_MODULE_ID_MCHAN_IIR_TUNING_FILTER  \par";
           this.ConversionSummary += @"--> AUDIO EANS - AUDPROC_MODULE_ID_EANS_V2 \par";
            this.ConversionSummary += @"-------------------------------------------------------------------------------------- \par";

            this.ConversionSummary += Environment.NewLine;
            this.ConversionSummary += @"List of Topologies appended with new module(TX_AVE_RVE): \par";
            this.ConversionSummary += @"-------------------------------------------------------------------------------------- \par";
            this.ConversionSummary += @"--> VOICE_RX_DEFAULT_V3 (VOICE_COPP_RX) \par";
            this.ConversionSummary += @"--> VOICE_RX_DEFAULT_V2 (VOICE_COPP_RX) \par";
            this.ConversionSummary += @"--> VOICE_TX_SM_ECNS_V2 (VOICE_COPP_TX, AUDIO_COPP_TX) \par";
            this.ConversionSummary += @"--> VOICE_TX_SM_FLUENCEV5 (VOICE_COPP_TX, AUDIO_COPP_TX)  \par";
            this.ConversionSummary += @"--> VOICE_TX_DM_FLUENCEV5 (VOICE_COPP_TX, AUDIO_COPP_TX)  \par";
            this.ConversionSummary += @"--> VOICE_TX_QM_FLUENCE_PROV2 (VOICE_COPP_TX, AUDIO_COPP_TX, VOICE_COPP_RX)  \par";
            this.ConversionSummary += @"--> VOICE_TX_DM_FLUENCEV5_BROADSIDE (VOICE_COPP_TX, AUDIO_COPP_TX)  \par";
            this.ConversionSummary += @"-------------------------------------------------------------------------------------- \par";

            this.ConversionSummary += Environment.NewLine;
            this.ConversionSummary += @"List of modules removed: \par";
            this.ConversionSummary += @"-------------------------------------------------------------------------------------- \par";
            this.ConversionSummary += @"--> VOICE_MBDRC \par";
            this.ConversionSummary += @"--> AUDPROC_MODULE_ID_RIGHT_IIR_TUNING_FILTER \par";
            this.ConversionSummary += @"--> AUDPROC_MODULE_ID_HPF_IIR_TX_FILTER \par";
            this.ConversionSummary += @"-------------------------------------------------------------------------------------- \par";

            this.ConversionSummary += Environment.NewLine;
            this.ConversionSummary += @"List of modules overwritten: \par";
            this.ConversionSummary += @"-------------------------------------------------------------------------------------- \par";
            this.ConversionSummary += @"--> VOICE_MODULE_RX_AVCRVE \par";
            this.ConversionSummary += @"-------------------------------------------------------------------------------------- \par";

            this.ConversionSummary += Environment.NewLine;
            this.ConversionSummary += @"List of topologies names changed (from - to): \par";
            this.ConversionSummary += @"-------------------------------------------------------------------------------------- \par";
            this.ConversionSummary += @"--> VOICE_TX_SM_ECNS_V2 - VOICE_TX_SMECNS_V2  \par";
            this.ConversionSummary += @"--> VOICE_TX_SM_FLUENCEV5 - VOICE_TX_FLUENCE_SM  \par";
            this.ConversionSummary += @"--> VOICE_TX_DM_FLUENCEV5 - VOICE_TX_FLUENCE_EF  \par";
            this.ConversionSummary += @"--> VOICE_TX_QM_FLUENCE_PROV2 - VOICE_TX_FLUENCE_PRO_VC  \par";
            this.ConversionSummary += @"--> VOICE_TX_QM_FLUENCE_PROV2 - VOICE_TX_FLUENCE_PRO_VR  \par";
            this.ConversionSummary += @"--> VOICE_TX_DM_FLUENCEV5_BROADSIDE - VOICE_TX_FLUENCE_BS  \par";

            this.ConversionSummary += Environment.NewLine;
            this.ConversionSummary += @"List of Topologies replaced with custom topologies for both audio/voice: \par";
            this.ConversionSummary += @"-------------------------------------------------------------------------------------- \par";
            this.ConversionSummary += @"--> VOICE_RX_DEFAULT_V3 \par";
            this.ConversionSummary += @"--> VOICE_TX_SM_ECNS_V2 \par";
            this.ConversionSummary += @"--> VOICE_TX_SM_FLUENCEV5 \par";
            this.ConversionSummary += @"--> VOICE_TX_DM_FLUENCEV5 \par";
            this.ConversionSummary += @"--> VOICE_TX_QM_FLUENCE_PROV2 \par";
            this.ConversionSummary += @"--> VOICE_TX_DM_FLUENCEV5_BROADSIDE \par";
            this.ConversionSummary += @"--> AUDIO_TX_MONO_COPP \par";
            this.ConversionSummary += @"--> AUDIO_TX_STEREO_COPP \par";
            this.ConversionSummary += @"--> AUDIO_TX_COPP_MBDRCV3 \par";
            this.ConversionSummary += @"--> AUDIO_RX_MONO_COPP \par";
            this.ConversionSummary += @"--> AUDIO_RX_STEREO_COPP \par";
            this.ConversionSummary += @"--> AUDIO_RX_PEAKMETER_COPP \par";
            this.ConversionSummary += @"--> AUDIO_RX_STEREO_IIR_COPP \par";
            this.ConversionSummary += @"--> AUDIO_RX_MONO_COPP_MBDRCV2 \par";
            this.ConversionSummary += @"--> AUDIO_RX_STEREO_COPP_MBDRCV2 \par";
            this.ConversionSummary += @"--> AUDIO_RX_STEREO_IIR_COPP_MBDRCV2 \par";
            this.ConversionSummary += @"--> AUDIO_RX_COPP_MBDRCV3 \par";
            this.ConversionSummary += @"--> AUDIO_Stream_Default \par";
            this.ConversionSummary += @"--> AUDIO_Stream_Peakmeter \par";
            this.ConversionSummary += @"--> AUDIO_Stream_MCH_Peak_VOL \par";
            this.ConversionSummary += @"--> AUDIO_PLUS \par";
            this.ConversionSummary += @"-------------------------------------------------------------------------------------- \par";

            this.ConversionSummary += Environment.NewLine;
            this.ConversionSummary += @"Special case handling for audio/voice: \par";
            this.ConversionSummary += @"-------------------------------------------------------------------------------------- \par";
            this.ConversionSummary += @"--> Replaced VOICE_MODULE_FLUENCE_PROV2 with MODULE_ID_FLUENCE_PRO_VC for device pairs containing VOICE_TX_QM_FLUENCE_PROV2 topology under VOICE_COPP_TX \par";
            this.ConversionSummary += @"--> Replaced VOICE_MODULE_FLUENCE_PROV2 with MODULE_ID_FLUENCE_PRO_VR for audio devices containing VOICE_TX_QM_FLUENCE_PROV2 topology under AUDIO_COPP_TX \par";
        }
        /// <summary>
        /// Using this function we can able to Add sequence of modules for the required topology
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <param name="topologyId"></param>
        /// <param name="topologySequence"></param>
        /// <returns></returns>
        private QSMResult AddTopologySequence(IQACTSessionManager sessionManager, uint topologyId, List<uint> topologySequence)
        {
            QSMResult result = new QSMResult();
            byte[] glPropData;
            sessionManager.GetGlobalPropertyData(78508, out glPropData);
            uint audUpPropToDefVal = 2;
            uint vocUpPropToDefVal = 1;
            // When property 78508 is absent nothing is written, yet the method still reports
            // success.
            if (glPropData != null)
            {
                AVCSTopoSeqWithProcIDInfo glbPropertyParser = new AVCSTopoSeqWithProcIDInfo(glPropData);
                List<AVCSTopoDefStructureWithProcID> pTopDefs = glbPropertyParser.pTopDefs;
                List<AVCSModuleProcIDInfo> tmpProcIdList = new List<AVCSModuleProcIDInfo>();
                // Every module in the sequence is written as given, each with proc fields 0 and 1,
                // with no check against a topology definition.
                foreach (uint seqNo in topologySequence)
                {
                    tmpProcIdList.Add(new AVCSModuleProcIDInfo(seqNo, 0, 1));
                }
                {
                    // The entry gets audio field 2 and voice field 1, and its module count is the
                    // full sequence length: 13 for fluenceProV2Sequence1.
                    AVCSTopoDefStructureWithProcID topologyDef = new AVCSTopoDefStructureWithProcID(topologyId, (uint)topologySequence.Count, audUpPropToDefVal, vocUpPropToDefVal, tmpProcIdList);
                    pTopDefs.Add(topologyDef);
                    QSM_RESULT res = sessionManager.SetGlobalPropertyData(78508, glbPropertyParser.GeneratePayload());
                    if (res != QSM_RESULT.SUCCESS)
                    {
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Adding Topology Sequence is failed");
                        return result;
                    }
                }
            }
            result.LogSuccess();
            return result;
        }
        /// <summary>
        /// Returns the first id above existingCustomTopId that no entry in pTopDefs uses. For
        /// example, with 0x10000001 and 0x10000002 taken, an input of 0x10000000 recurses twice and
        /// returns 0x10000003. Recursion depth grows with each consecutive id already in use.
        /// </summary>
        private uint FindNextTopId(List<AVCSTopoDefStructureWithProcID> pTopDefs, uint existingCustomTopId)
        {
            uint nextTopId = ++existingCustomTopId;

            AVCSTopoDefStructureWithProcID topLikeCurrTop = pTopDefs.Find(x => x.TopID == nextTopId);

            if (topLikeCurrTop != null)
            {
                nextTopId = FindNextTopId(pTopDefs, nextTopId);
            }

            return nextTopId;
        }

        /// <summary>
        /// To update the topology id's with custom topology id in device property. 
        /// </summary>
        /// <param name="acdbFileManagerList">List of acdbFileManagers</param>
        /// <param name="replaceCustTopologyIdsInfo">key contains the original TopologyId, value has the custTopologyId</param>
        /// <param name="audioDevicesListToUpdateCustId">receives the ids of the updated devices</param>
        /// <returns>Result</returns>
        private static QSMResult UpdateDevPropCustIdWithOtherCustID(List<IACDBFileManager> acdbFileManagerList, Dictionary<uint, uint> replaceCustTopologyIdsInfo, List<uint> audioDevicesListToUpdateCustId)
        {
            // Rewrites audio topology lists in AUDIOVOICE files only; the device ids it changed
            // are added to the caller's list.
            QSMResult result = new QSMResult();

            foreach (IACDBFileManager acdbFm in acdbFileManagerList)
            {
                if (acdbFm.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    List<DeviceProperties> devPropList = null;
                    acdbFm.GetAllDeviceInfo(out devPropList);
                    foreach (DeviceProperties devProp in devPropList)
                    {
                        // replaced is tracked per device, so only devices with at least one
                        // matching id are written and recorded.
                        bool replaced = false;
                        AudioTopologyList resp = devProp.GetAudioTopology();
                        AudioTopologyList modList = new AudioTopologyList();
                        foreach (AudioTopology audioTop in resp)
                        {
                            uint currentTopId = audioTop.TopologyId;
                            foreach (KeyValuePair<uint, uint> kvp in replaceCustTopologyIdsInfo)
                            {
                                if (currentTopId == kvp.Key)
                                {
                                    currentTopId = kvp.Value;
                                    replaced = true;
                                    break;
                                }

                            }
                            // Every entry is rebuilt with its AppTypeId kept, so the written list
                            // has the same length and order as the original, with only matching
                            // ids swapped.
                            AudioTopology modifiedAudioTop = new AudioTopology(audioTop.AppTypeId, currentTopId);

                            modList.Add(modifiedAudioTop);
                        }
                        if (replaced)
                        {
                            result = acdbFm.SetDevicePropertyData(devProp.DeviceId, 70573, modList.GeneratePayload());
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Set data to device properties for AudProc Common TopologyId list is failed");
                                return result;
                            }
                            else
                            {
                                // A device id is recorded once per file in which its list changed.
                                audioDevicesListToUpdateCustId.Add(devProp.DeviceId);
                            }
                        }
                    }
                }
            }
            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// To update the topology id's with custom topology id in device property.
        /// </summary>
        /// <param name="acdbFileManagerList">List of acdbFileManagers</param>
        /// <param name="custTopologyIdsInfo">key contains the original TopologyId, value has the custTopologyId</param>
        /// <returns></returns>
        private static QSMResult UpdateDevicePropertiesWithCustomTopID(List<IACDBFileManager> acdbFileManagerList, Dictionary<uint, uint> custTopologyIdsInfo)
        {
            // Applies one old-to-custom id map to both the audio topology list (property 70573)
            // and the single voice topology (property 70575) of every device in AUDIOVOICE files.
            QSMResult result = new QSMResult();
            foreach (IACDBFileManager acdbFM in acdbFileManagerList)
            {
                if (acdbFM.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    List<DeviceProperties> devPropList = null;
                    acdbFM.GetAllDeviceInfo(out devPropList);
                    foreach (DeviceProperties devProp in devPropList)
                    {
                        bool replaced = false;
                        bool vocReplaced = false;
                        // For example, a device listing 0x10315 and 0x10F87 with the map
                        // {0x10315→0x10000008} writes back 0x10000008 and 0x10F87.
                        AudioTopologyList resp = devProp.GetAudioTopology();
                        AudioTopologyList modList = new AudioTopologyList();
                        foreach (AudioTopology audioTop in resp)
                        {
                            uint currentTopId = audioTop.TopologyId;
                            foreach (KeyValuePair<uint, uint> kvp in custTopologyIdsInfo)
                            {
                                if (currentTopId == kvp.Key)
                                {
                                    currentTopId = kvp.Value;
                                    replaced = true;
                                    break;
                                }

                            }
                            AudioTopology modifiedAudioTop = new AudioTopology(audioTop.AppTypeId, currentTopId);

                            modList.Add(modifiedAudioTop);
                        }
                        if (replaced)
                        {
                            result = acdbFM.SetDevicePropertyData(devProp.DeviceId, 70573, modList.GeneratePayload());
                            if (result.Code != QSM_RESULT.SUCCESS)
                            {
                                result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Set data to device properties for AudProc Common TopologyId list is failed");
                                return result;
                            }
                        }
                        // The voice topology is checked separately from the audio list, so a
                        // device may have its audio list written, its voice topology written,
                        // both, or neither.
                        VoiceTopology resVoiceTopology = devProp.GetVoiceTopology();

                        uint currentTopologyId = resVoiceTopology.TopologyId;
                        foreach (KeyValuePair<uint, uint> kvp in custTopologyIdsInfo)
                        {
                            if (currentTopologyId == kvp.Key)
                            {
                                currentTopologyId = kvp.Value;
                                vocReplaced = true;
                                break;
                            }
                        }
                        {
                            if (vocReplaced == true)
                            {
                                VoiceTopology modifiedVoiceTop = new VoiceTopology(currentTopologyId);

                                result = acdbFM.SetDevicePropertyData(devProp.DeviceId, 70575, modifiedVoiceTop.GeneratePayload());
                                if (result.Code != QSM_RESULT.SUCCESS)
                                {
                                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Set data to device properties for VocProc Common TopologyId list is failed");
                                    return result;
                                }
                            }
                        }

                    }
                }
            }
            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// Updates the Topology Id of available streams.
        /// </summary>
        /// <param name="sessionManager">SessionManger Object</param>
        /// <param name="custStreamTopologyIdsInfo">
        /// Dictionary Contains ArePreConversionTopology Id as Key and Converted Topology Id as Value
        /// </param>  
        /// <returns>Response</returns>
        private static QSMResult UpdateDevPropOfStreamTopWithCustomTopID(IQACTSessionManager sessionManager, Dictionary<uint, uint> custStreamTopologyIdsInfo)
        {
            QSMResult result = new QSMResult();
            QSM_RESULT respObj = QSM_RESULT.SUCCESS;
            byte[] globalProperty;

            // Unlike property 78508, a missing property 70574 is an error here, which fails the
            // whole conversion.
            sessionManager.GetGlobalPropertyData(70574, out globalProperty);

            if (globalProperty != null)
            {
                bool replaced = false;

                // Stream topologies are rebuilt entry by entry, keeping each AppTypeId and
                // swapping only ids found in the map.
                AudioTopologyList registerdList = PropertyFactory.GetAudioTopology(globalProperty);
                AudioTopologyList modifiedList = new AudioTopologyList();

                foreach (AudioTopology audioTopologyData in registerdList)
                {
                    uint currentTopID = audioTopologyData.TopologyId;

                    foreach (KeyValuePair<uint, uint> kvp in custStreamTopologyIdsInfo)
                    {
                        if (currentTopID == kvp.Key)
                        {
                            currentTopID = kvp.Value;
                            replaced = true;
                            break;
                        }
                    }

                    AudioTopology modifiedAudioTop = new AudioTopology(audioTopologyData.AppTypeId, currentTopID);

                    modifiedList.Add(modifiedAudioTop);
                }

                // The property is written only if at least one stream topology id changed.
                if (replaced)
                {
                    respObj = sessionManager.SetGlobalPropertyData(70574, modifiedList.GeneratePayload());

                    if (respObj != QSM_RESULT.SUCCESS)
                    {
                        result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Setting Global Property Data for Audio Popp Topologies are failed");
                        return (result);
                    }
                }
            }
            else
            {
                result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Global Property Data is Null");
                return (result);
            }

            result.LogSuccess();
            return (result);
        }

        /// <summary>
        /// Adds a new module to the topologies, blocklist and so on.
        /// </summary>
        /// <param name="sessionManager">the session manager object</param>
        /// <param name="m_topologyInfo">the topologies to be updated</param>
        /// <param name="newModuleTopInfo">the module definitions to search in</param>
        /// <param name="appendModuleId">the id of the module to be appended</param>
        /// <returns>the result</returns>
        private static QSMResult AppendModuleToAreaTopoBlockList(IQACTSessionManager sessionManager, Dictionary<uint, AREA> m_topologyInfo, List<IModuleDefinition> newModuleTopInfo, uint appendModuleId)
        {
            // Appends one module definition, with tag 0, to every topology in the given map, then
            // to the ADSP block list; if the definition is not in the list, nothing is appended.
            QSMResult respObj = null;
            IModuleDefinition modDefinn;
            ushort? tag = null;
            respObj = new QSMResult();

            foreach (KeyValuePair<uint, AREA> kvp in m_topologyInfo)
            {
                // The same Find runs on every pass because the module id does not change; a miss
                // skips every topology.
                modDefinn = newModuleTopInfo.Find(x => (x.ModuleId == appendModuleId));
                if (modDefinn != null)
                {
                    tag = 0;
                    respObj = sessionManager.AppendModuleToTopologyDefinition(kvp.Key, modDefinn, tag);
                    if (respObj.Code != QSM_RESULT.SUCCESS)
                    {
                        respObj.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to add the new module to topology definitions");
                        return (respObj);
                    }
                }
            }
            IModuleDefinition modDefn = newModuleTopInfo.Find(x => (x.ModuleId == appendModuleId));
            if (modDefn != null)
            {
                // The block-list append happens once, after all topology appends succeeded.
                respObj = sessionManager.AppendModuleToBlockList(DSP_TYPE.ADSP, ACTION_TYPE.ADD, modDefn);
            }
            if (respObj.Code != QSM_RESULT.SUCCESS)
            {
                respObj.LogError(QSM_RESULT.ERROR_UNKNOWN, "Adding new module definitions to Block List is failed");
                return (respObj);
            }

            respObj.LogSuccess();
            return (respObj);
        }

        /// <summary>
        /// Reads the embedded XML resources and sorts their definitions into the five caller-owned
        /// lists by file name. For old definitions it prefers the copy already in the session, so
        /// deletes and removals match what is stored, and it falls back to the parsed copy
        /// otherwise.
        /// </summary>
        private void GetModuleDefinitionsList(IQACTSessionManager sessionManager, List<IModuleDefinition> replaceModuleDefinitions, List<IModuleDefinition> toDeleteModDefinitions, List<IModuleDefinition> toAppendModDefinitions, List<IModuleDefinition> toRemoveModDefinitions, List<IModuleDefinition> toReplaceModDef)
        {
            Assembly a = Assembly.GetExecutingAssembly();
            foreach (string sourceFId in a.GetManifestResourceNames())
            {
                // Each suffix starts with "Resources.", so names that end alike stay apart:
                // "Resources.iir_mbdrc_calib.xml" does not match the "Resources.mbdrc_calib.xml"
                // suffix, and "mchan_iir_tuning_filter" does not match
                // "Resources.iir_tuning_filter".
                if (sourceFId.EndsWith(@"Resources.avcrve_calib_new.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.iir_mbdrc_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.smecns_v2_fv8_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.fluence_sm_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.fluence_ef_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.fluence_pro_vc_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.fluence_bs_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.fluence_pro_vr_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.mchan_iir_tuning_filter_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.tx_mic_gain_ctrl_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.eans_v2_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.mbdrc_calib.xml",StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.smecns_v2_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.fv5ecns_sm_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.fv5ecns_dm_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.fluence_prov2_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.fluencev5_broadside_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.right_iir_tuning_filter_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.hpf_iir_tx_filter_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.iir_tuning_filter_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.left_iir_tuning_filter_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.rx_codec_gain_ctrl_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.tx_iir_filter_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.eans_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    sourceFId.EndsWith(@"Resources.mbdrc_calib_old.xml", StringComparison.CurrentCultureIgnoreCase))
                {
                    Stream stream = a.GetManifestResourceStream(sourceFId);
                    System.Xml.XmlReader xr = System.Xml.XmlReader.Create(stream);
                    System.Xml.Linq.XDocument xd = null;
                    try
                    {
                        xd = System.Xml.Linq.XDocument.Load(xr);
                        var dspType = DSP_TYPE.ADSP;
                        List<IModuleDefinition> moduleDefinitions = null;
                        // The parsed DSP type is returned but not used; every later lookup uses
                        // ADSP.
                        ParseResult res = AvsFileParser.ParseFile(xd, out dspType, out moduleDefinitions);
                        if (res.Code != ParseResult.ERROR_CODE.SUCCESS)
                        {
                            // A parse failure only adds a summary line, so that resource's
                            // definitions are missing from every list and the later steps run
                            // without them.
                            this.ConversionSummary = this.ConversionSummary + "ERROR: Parsing AVS file: " + sourceFId + " \\par ";
                        }
                        else 
                        {
                            // These resources hold the old definitions that m_replaceModuleIdMap
                            // replaces; they go to the delete list and do not fall through to the
                            // replacement list.
                            if(sourceFId.EndsWith(@"Resources.fv5ecns_dm_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                                sourceFId.EndsWith(@"Resources.fluence_prov2_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                                sourceFId.EndsWith(@"Resources.fv5ecns_sm_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                                sourceFId.EndsWith(@"Resources.smecns_v2_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                                sourceFId.EndsWith(@"Resources.mbdrc_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                                sourceFId.EndsWith(@"Resources.fluencev5_broadside_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                                sourceFId.EndsWith(@"Resources.iir_tuning_filter_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                                sourceFId.EndsWith(@"Resources.left_iir_tuning_filter_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                                sourceFId.EndsWith(@"Resources.rx_codec_gain_ctrl_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                                sourceFId.EndsWith(@"Resources.tx_iir_filter_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                                sourceFId.EndsWith(@"Resources.eans_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                                sourceFId.EndsWith(@"Resources.mbdrc_calib_old.xml", StringComparison.CurrentCultureIgnoreCase))
                            {
                                foreach (IModuleDefinition md in moduleDefinitions)
                                {
                                    QSMResult resultMod = sessionManager.GetModuleDefinition(DSP_TYPE.ADSP, md.ModuleId,out IModuleDefinition modDefNo);

                                        if (resultMod.Code == QSM_RESULT.SUCCESS && modDefNo!=null)
                                        {
                                            toDeleteModDefinitions.Add(modDefNo);
                                        }
                                    else
                                    {
                                        toDeleteModDefinitions.Add(md);
                                    }
                                }
                                continue;
                            }

                            // The appended module is taken from the resource as parsed, without a
                            // session lookup, because it is new to the file.
                            if (sourceFId.EndsWith(@"Resources.avcrve_calib_new.xml", StringComparison.CurrentCultureIgnoreCase))
                            {
                                foreach (IModuleDefinition md in moduleDefinitions)
                                {
                                    toAppendModDefinitions.Add(md);
                                }
                                continue;
                            }
                            // These two resources feed the third SetModuleList call, which deletes
                            // them without a replacement.
                            if (sourceFId.EndsWith(@"Resources.right_iir_tuning_filter_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                                sourceFId.EndsWith(@"Resources.hpf_iir_tx_filter_calib.xml", StringComparison.CurrentCultureIgnoreCase))
                            {
                                foreach (IModuleDefinition md in moduleDefinitions)
                                {
                                    QSMResult resObj = sessionManager.GetModuleDefinition(DSP_TYPE.ADSP, md.ModuleId, out IModuleDefinition modDefVal);

                                    if (resObj.Code == QSM_RESULT.SUCCESS && modDefVal != null)
                                    {
                                        toRemoveModDefinitions.Add(modDefVal);
                                    }
                                    else
                                    {
                                        toRemoveModDefinitions.Add(md);
                                    }
                                }
                                continue;
                            }
                            // PRO_VR definitions go to their own list, which drives the extra
                            // custom topology and the cal-data swap.
                            if (sourceFId.EndsWith(@"Resources.fluence_pro_vr_calib.xml", StringComparison.CurrentCultureIgnoreCase))
                            {
                                foreach (IModuleDefinition md in moduleDefinitions)
                                {
                                    QSMResult resultObj = sessionManager.GetModuleDefinition(DSP_TYPE.ADSP, md.ModuleId, out IModuleDefinition modDef);

                                    if (resultObj.Code == QSM_RESULT.SUCCESS && modDef != null)
                                    {
                                        toReplaceModDef.Add(modDef);
                                    }
                                    else
                                    {
                                        toReplaceModDef.Add(md);
                                    }

                                }
                                continue;
                            }
                            // Every remaining matched resource (the new-module files) lands here
                            // as a replacement target for m_replaceModuleIdMap.
                            foreach (IModuleDefinition md in moduleDefinitions)
                            {
                                QSMResult resultIrObj = sessionManager.GetModuleDefinition(DSP_TYPE.ADSP, md.ModuleId, out IModuleDefinition moduleDef);

                                if (resultIrObj.Code == QSM_RESULT.SUCCESS && moduleDef != null)
                                {
                                    replaceModuleDefinitions.Add(moduleDef);
                                }
                                else
                                {
                                    replaceModuleDefinitions.Add(md);
                                }

                            }

                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions are written to the console and swallowed, so resources read
                        // after a failure are still processed and the run continues with whatever
                        // lists were filled.
                        Console.WriteLine(e.Message);
                        Console.WriteLine(e.StackTrace);
                    }

                }
            }
        }

        /// <summary>
        /// Appends the caldata for the specified module.
        /// </summary>
        /// <param name="sessionManager">the session manager object</param>
        /// <param name="area">the area</param>
        /// <param name="topologyID">the topology id</param>
        /// <param name="toBeAppendedModule">the module to be appended</param>
        /// <returns>the result</returns>
        private QSMResult AppendCalDataForModule(IQACTSessionManager sessionManager, AREA area, uint topologyID, IModuleDefinition toBeAppendedModule)
        {
            QSMResult result = new QSMResult();
            Dictionary<AREA, List<TopologyDefinition>> modTopMap = new Dictionary<AREA, List<TopologyDefinition>>();
            string outTopInfo;
            // The topology comes back as XML text for the given area; it is parsed into a
            // TopologyDefinition so it can be passed in the map form the processor expects.
            sessionManager.GetTopologyDefinition(area, topologyID, out outTopInfo);
            // A topology absent from this area has no cal data to append.
            if (string.IsNullOrEmpty(outTopInfo))
            {
                result.LogSuccess();
                return result;
            }

            System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
            xDoc.LoadXml(outTopInfo);
            System.Xml.XmlNode xElt = xDoc.DocumentElement;
            TopologyDefinition topLgy = new TopologyDefinition(xElt);

            List<TopologyDefinition> modTopList = new List<TopologyDefinition> { topLgy };
            modTopMap.Add(area, modTopList);

            // A one-entry map of area to topology list narrows the append to this single topology
            // and area.
            result = sessionManager.ModuleDiscoveryDataProcessorHandle.AppendCalDataForModule(modTopMap, toBeAppendedModule);

            return result;
        }

        /// <summary>
        /// Replaces calData form Primary Idx.
        /// </summary>
        /// <param name="sessionManager">the session manager object</param>
        /// <param name="tableID">the table id</param>
        /// <param name="midToDelete">the id of to be deleted module</param>
        /// <param name="tobeAddedModule">the to be appended module</param>
        /// <param name="audioDevicesListToUpdateCustId">the ids of the devices to be updated</param>
        /// <returns>the response object</returns>
        private QSMResult ReplaceCalDataFromPrimaryIdx(IQACTSessionManager sessionManager, uint tableID, uint midToDelete, IModuleDefinition tobeAddedModule, List<uint> audioDevicesListToUpdateCustId)
        {
            // For devices moved to the PRO_VR topology, writes default cal data for the new module
            // in place of PRO_VC records in one table, across every file. Each old record is
            // removed after processing.
            QSMResult result = new QSMResult();

            List<IACDBFileManager> acdbFileList = null;
            sessionManager.GetACDBFileManagers(out acdbFileList);

            TableDefinition tableDef = null;
            // Table definitions merge primary and secondary indices and tell device-based from
            // device-pair-based tables for the default payloads.
            sessionManager.GetTableDefinition(tableID, out tableDef);

            foreach (IACDBFileManager afm in acdbFileList)
            {
                List<PrimaryIndices> primIdx;
                List<SecondaryIndices> secIdx;

                afm.GetPrimeIndicesList(tableID, out primIdx);


                foreach (PrimaryIndices pi in primIdx)
                {

                    // The first primary index value is compared with device ids, so only primary
                    // entries for devices collected earlier are touched.
                    if (audioDevicesListToUpdateCustId.Contains(pi.IdxValueList[0]))
                    {
                        afm.GetSecondaryIndicesList(tableID, pi, out secIdx);
                        // Reset for each primary entry, so the first matching PARAM is chosen per
                        // device entry, not per table.
                        uint? modIdVal = null;
                        foreach (SecondaryIndices si in secIdx)
                        {
                            Indices indices = null;
                            tableDef.MergePrimaryAndSecondaryToIndices(pi, si, out indices);
                            // Only records indexed by the old module id are handled; records of
                            // other modules are left as they are.
                            if (indices.IndicesList.ContainsKey(TABLE_INDEX.MODULE) 
                                && indices.IndicesList[TABLE_INDEX.MODULE] == midToDelete)
                            {
                                if (modIdVal == null)
                                {
                                    modIdVal = indices.IndicesList[TABLE_INDEX.PARAM];
                                }

                                // Only records with the first PARAM seen get the new module's
                                // defaults, so the defaults are written once per remaining index
                                // combination. For example, with PRO_VC records for params P1 and
                                // P2, P1 triggers the writes and P2 records are only removed
                                // below.
                                if (modIdVal != null && indices.IndicesList[TABLE_INDEX.PARAM] == modIdVal.Value)
                                {
                                    foreach (IParamDefinition pd in tobeAddedModule.ParamDefinitions)
                                    {
                                        // Only calibration parameters get default payloads; other
                                        // tool policies are not written.
                                        if (pd.ToolPolicy == TOOL_POLICY.CALIBRATION || pd.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC_READONLY)
                                        {
                                            byte[] payload = null;
                                            // The merged indices are copied before MODULE and
                                            // PARAM are overwritten, so the source indices stay
                                            // intact for the removal that follows.
                                            Dictionary<TABLE_INDEX, uint> mergedIndices = new Dictionary<TABLE_INDEX, uint>(indices.IndicesList);
                                            mergedIndices[TABLE_INDEX.MODULE] = tobeAddedModule.ModuleId;
                                            mergedIndices[TABLE_INDEX.PARAM] = pd.ParamId;
                                            Indices tmpIndices = new Indices(mergedIndices);
                                            DefaultDataDependencies ddd;
                                            GetDefaultDependencies(tableDef, afm, tmpIndices, out ddd);
                                            pd.GetDefaultPayload(ddd, out payload);
                                            // The final true argument is passed for every write; a
                                            // failed write stops the run before the old record is
                                            // removed.
                                            QSM_RESULT resultObj = afm.SetCalData(tableID, tmpIndices, payload, true);
                                            if (resultObj != QSM_RESULT.SUCCESS)
                                            {
                                                result.LogError(resultObj, "Error setting cal data!");
                                                return (result);
                                            }
                                        }
                                    }
                                }

                                // remove old cal data
                                QSM_RESULT res = afm.RemoveCalData(tableID, pi, si);
                                if (res != QSM_RESULT.SUCCESS)
                                {
                                    result.LogError(res, "Error deleting cal data!");
                                    return (result);
                                }
                            }
                        }
                    }
                }
            }
            result.LogSuccess();
            return (result);
        }

        /// <summary>
        /// Picks a sample rate for default payloads by table type: device tables read the
        /// SAMPLERATE index, device-pair tables decode VOICE_SAMPLERATE_TX, and any other table
        /// type uses 0.
        /// </summary>
        private void GetDefaultDependencies(TableDefinition tdef, IACDBFileManager afm, Indices indices, out DefaultDataDependencies defaultDependencies)
        {
            DependenciesList dependencyList = new DependenciesList();
            uint rateVal = 0;
            if (tdef.Type == TABLE_TYPE.DEVICE_BASED)
            {
                rateVal = GetSamplingRateFromIndices(indices);
            }
            if (tdef.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
            {
                rateVal = GetVocSampleRateFromIndices(indices);
            }
            // Enum.ToObject does not check that the number is a defined SAMPLERATE member, so a
            // rate of 0 or an unlisted value becomes an undefined enum value.
            dependencyList.SampleRate = (SAMPLERATE)(Enum.ToObject(typeof(SAMPLERATE), rateVal));

            defaultDependencies = new DefaultDataDependencies(dependencyList);
        }

        /// <summary>
        /// Returns the sample-rate index value, or 0 when the indices have none.
        /// </summary>
        internal static uint GetSamplingRateFromIndices(Indices indices)
        {
            uint sampleRate = 0;
            if (indices.IndicesList.ContainsKey(TABLE_INDEX.SAMPLERATE))
            {
                sampleRate = indices.IndicesList[TABLE_INDEX.SAMPLERATE];
            }

            return sampleRate;
        }

        /// <summary>
        /// Gets the Sample rate of the voice tables based on the dependency
        /// </summary>
        /// <param name="indices">the indices object</param>
        /// <returns>the sample rate</returns>
        internal static uint GetVocSampleRateFromIndices(Indices indices)
        {
            uint dependency = 0;
            if (indices.IndicesList.ContainsKey(TABLE_INDEX.VOICE_SAMPLERATE_TX))
            {
                dependency = indices.IndicesList[TABLE_INDEX.VOICE_SAMPLERATE_TX];
            }
            uint rateVal = 0;
            // Decodes the index code into Hz, for example 7 gives 16000 and 18 gives 32000; a
            // missing index (0) or any unlisted code returns 0.
            switch (dependency)
            {
                case 1:
                case 5:
                case 6:
                case 11:
                case 13:
                case 14:
                case 15:
                case 17:
                case 20:
                    rateVal = 8000;
                    break;
                case 2:
                case 7:
                case 16:
                case 21:
                case 24:
                    rateVal = 16000;
                    break;
                case 18:
                case 22:
                    rateVal = 32000;
                    break;
                case 19:
                case 23:
                    rateVal = 48000;
                    break;
            }
            return rateVal;
        }
    }
}
