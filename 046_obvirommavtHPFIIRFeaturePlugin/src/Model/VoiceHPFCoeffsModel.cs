/*
 * Singleton store of preset coefficient sets as uint lists, one table per sampling rate in Hz,
 * keyed by cutoff in Hz from 50 to 300 in steps of 50. It works in both directions.
 * GetVoiceHPFCoeffs turns a cutoff and a rate into the bytes of their five words, and
 * GetCutoffFreq finds which cutoff a given word list matches. GetCutoffFreq uses GetPresetCoeffs
 * to choose its table, while GetVoiceHPFCoeffs chooses its own and falls back differently for
 * unknown rates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace obviro.mm.avt.HPF_IIR_FeaturePlugin.Model
{
    class VoiceHPFCoeffsModel
    {
        /// <summary>
        /// The constructor is private, so this object created at type initialisation is the only
        /// instance, and every GetInstance caller shares its tables.
        /// </summary>
        private static VoiceHPFCoeffsModel _voiceHPFCoeffModel = new VoiceHPFCoeffsModel();

        private Dictionary<uint, List<uint>> m_presetCoeffs_8k;
        private Dictionary<uint, List<uint>> m_presetCoeffs_16k;
        private Dictionary<uint, List<uint>> m_presetCoeffs_32k;
        private Dictionary<uint, List<uint>> m_presetCoeffs_48k;

        /// <summary>
        /// Each property returns the live dictionary, so a caller's changes affect every later
        /// lookup and conversion.
        /// </summary>
        public Dictionary<uint, List<uint>> PresetCoeffs_8k
        {
            get { return m_presetCoeffs_8k; }
        }

        public Dictionary<uint, List<uint>> PresetCoeffs_16k
        {
            get { return m_presetCoeffs_16k; }
        }

        public Dictionary<uint, List<uint>> PresetCoeffs_32k
        {
            get { return m_presetCoeffs_32k; }
        }

        public Dictionary<uint, List<uint>> PresetCoeffs_48k
        {
            get { return m_presetCoeffs_48k; }
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each cutoff appears once per table.
        /// </summary>
        private VoiceHPFCoeffsModel()
        {
            m_presetCoeffs_8k = new Dictionary<uint, List<uint>>();
            m_presetCoeffs_16k = new Dictionary<uint, List<uint>>();
            m_presetCoeffs_32k = new Dictionary<uint, List<uint>>();
            m_presetCoeffs_48k = new Dictionary<uint, List<uint>>();
            
            m_presetCoeffs_8k.Add(50, new List<uint>() { 0x3E3F4E5D, 0x83816345, 0x3E3F4E5D, 0x838DAD95, 0x3C8AE70B });
            m_presetCoeffs_8k.Add(100, new List<uint>() { 0x3C8AE283, 0x86EA3AFA, 0x3C8AE283, 0x871A1500, 0x39459F0B });
            m_presetCoeffs_8k.Add(150, new List<uint>() { 0x3AE25D2B, 0x8A3B45AA, 0x3AE25D2B, 0x8AA41FC6, 0x362D9473 });
            m_presetCoeffs_8k.Add(200, new List<uint>() { 0x39455D08, 0x8D7545F0, 0x39455D08, 0x8E2AE59F, 0x334059BE });
            m_presetCoeffs_8k.Add(250, new List<uint>() { 0x37B37FDE, 0x90990043, 0x37B37FDE, 0x91ADA6B4, 0x307BA62E });
            m_presetCoeffs_8k.Add(300, new List<uint>() { 0x362C636F, 0x93A73921, 0x362C636F, 0x952BC695, 0x2DDD5452 });

            m_presetCoeffs_16k.Add(50, new List<uint>() { 0x3F1E189F, 0x81C3CEC2, 0x3F1E189F, 0x81C6EC2E, 0x3E3F4EA9 });
            m_presetCoeffs_16k.Add(100, new List<uint>() { 0x3E3F4E5D, 0x83816345, 0x3E3F4E5D, 0x838DAD95, 0x3C8AE70B });
            m_presetCoeffs_16k.Add(150, new List<uint>() { 0x3D63959B, 0x8538D4C9, 0x3D63959B, 0x85541C9F, 0x3AE2730D });
            m_presetCoeffs_16k.Add(200, new List<uint>() { 0x3C8AE283, 0x86EA3AFA, 0x3C8AE283, 0x871A1500, 0x39459F0B });
            m_presetCoeffs_16k.Add(250, new List<uint>() { 0x3BB52913, 0x8895ADDA, 0x3BB52913, 0x88DF757F, 0x37B419CB });
            m_presetCoeffs_16k.Add(300, new List<uint>() { 0x3AE25D2B, 0x8A3B45AA, 0x3AE25D2B, 0x8AA41FC6, 0x362D9473 });

            m_presetCoeffs_32k.Add(50, new List<uint>() { 0x3F8EA7F4, 0x80E2B018, 0x3F8EA7F4, 0x80E378D4, 0x3F1E18A4 });
            m_presetCoeffs_32k.Add(100, new List<uint>() { 0x3F1E189F, 0x81C3CEC2, 0x3F1E189F, 0x81C6EC2E, 0x3E3F4EA9 });
            m_presetCoeffs_32k.Add(150, new List<uint>() { 0x3EAE5093, 0x82A35EDA, 0x3EAE5093, 0x82AA54C8, 0x3D639713 });
            m_presetCoeffs_32k.Add(200, new List<uint>() { 0x3E3F4E5D, 0x83816345, 0x3E3F4E5D, 0x838DAD95, 0x3C8AE70B });
            m_presetCoeffs_32k.Add(250, new List<uint>() { 0x3DD11089, 0x845DDEEE, 0x3DD11089, 0x8470F1BD, 0x3BB533E1 });
            m_presetCoeffs_32k.Add(300, new List<uint>() { 0x3D63959B, 0x8538D4C9, 0x3D63959B, 0x85541C9F, 0x3AE2730D });

            m_presetCoeffs_48k.Add(50, new List<uint>() { 0x3FB45999, 0x80974CCF, 0x3FB45999, 0x8097A63A, 0x3F690C9D });
            m_presetCoeffs_48k.Add(100, new List<uint>() { 0x3F690C9C, 0x812DE6C8, 0x3F690C9C, 0x812F4AD2, 0x3ED37D43 });
            m_presetCoeffs_48k.Add(150, new List<uint>() { 0x3F1E189F, 0x81C3CEC2, 0x3F1E189F, 0x81C6EC2E, 0x3E3F4EA9 });
            m_presetCoeffs_48k.Add(200, new List<uint>() { 0x3ED37D34, 0x82590599, 0x3ED37D34, 0x825E88C2, 0x3DAC7D91 });
            m_presetCoeffs_48k.Add(250, new List<uint>() { 0x3E8939ED, 0x82ED8C25, 0x3E8939ED, 0x82F61F0C, 0x3D1B06C1 });
            m_presetCoeffs_48k.Add(300, new List<uint>() { 0x3E3F4E5D, 0x83816345, 0x3E3F4E5D, 0x838DAD95, 0x3C8AE70B });
        }

        /// <summary>
        /// Scans the rate's table and returns the first cutoff whose list equals coeffList in
        /// length and in every element, or 0 when none does. Because the same list sits under
        /// different cutoffs in different tables, the rate decides the answer: the list starting
        /// 0x3E3F4E5D gives 50 at 8000, 100 at 16000, 200 at 32000 and 300 at 48000.
        /// </summary>
        public uint GetCutoffFreq(uint vocSR, List<uint> coeffList)
        {
            // A table is returned only when vocSR is 8000, 16000, 32000 or 48000.
            Dictionary<uint, List<uint>> presetCoeff = GetPresetCoeffs(vocSR);

            foreach (var key in presetCoeff.Keys)
            {
                // Lists of a different length are skipped without comparing values.
                if (presetCoeff[key].Count == coeffList.Count)
                {
                    int count = presetCoeff[key].Count;
                    bool NotEqual = false;

                    for (int i = 0; i < count; i++)
                    {
                        if (presetCoeff[key][i] != coeffList[i])
                        {
                            NotEqual = true;
                            break;
                        }
                    }

                    if (!NotEqual)
                    {
                        return key;
                    }
                }
            }

            // 0 is never a key in any table, so it signals that nothing matched.
            return 0;
        }

        /// <summary>
        /// Requires an exact rate in Hz and returns null for anything else, unlike
        /// GetVoiceHPFCoeffs, which falls back to the 48 kHz table.
        /// </summary>
        public Dictionary<uint, List<uint>> GetPresetCoeffs(uint vocSR)
        {
            Dictionary<uint, List<uint>> presetCoeff = null;

            switch (vocSR)
            {
                case 8000: 
                    {
                        presetCoeff = m_presetCoeffs_8k;
                        break;
                    }

                case 16000: 
                    {
                        presetCoeff = m_presetCoeffs_16k;
                        break;
                    }

                case 32000:
                    {
                        presetCoeff = m_presetCoeffs_32k;
                        break;
                    }

                case 48000: 
                    {
                        presetCoeff = m_presetCoeffs_48k;
                        break;
                    }
            }

            return presetCoeff;
        }

        /// <summary>
        /// Serialises the preset for the cutoff at rate vocSR into 20 bytes: five words of four
        /// bytes each, in the byte order BitConverter.GetBytes gives on this machine. For example,
        /// cutoff 100 at 8000 starts with the bytes of 0x3C8AE283.
        /// </summary>
        public byte[] GetVoiceHPFCoeffs(uint cutoff, uint vocSR)
        {
            Dictionary<uint, List<uint>> presetCoeff = null;
                
            // Any rate other than 8000, 16000 or 32000, including values such as 0 or 44100, uses
            // the 48 kHz table.
            if (vocSR == 8000)
            {
                presetCoeff = m_presetCoeffs_8k;
            }

            else if (vocSR == 16000)
            {
                presetCoeff = m_presetCoeffs_16k;
            }

            else if (vocSR == 32000)
            {
                presetCoeff = m_presetCoeffs_32k;
            }

            else
            {
                presetCoeff = m_presetCoeffs_48k;
            }

            List<byte> coeffList = new List<byte>();

            List<uint> coeffs;

            // TryGetValue avoids an exception for a cutoff that isn't a key, such as 75 or 400;
            // such a cutoff returns an empty array.
            if (presetCoeff.TryGetValue(cutoff, out coeffs))
            {
                foreach (uint coeff in coeffs)
                {
                    coeffList.AddRange(BitConverter.GetBytes(coeff));
                }
            }

            return coeffList.ToArray();
        }

        /// <summary>
        /// Always returns the same object.
        /// </summary>
        public static VoiceHPFCoeffsModel GetInstance()
        {
            return _voiceHPFCoeffModel;
        }
    }
}
