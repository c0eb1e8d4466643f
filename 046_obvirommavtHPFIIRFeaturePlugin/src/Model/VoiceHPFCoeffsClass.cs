/*
 * Holds preset coefficient sets as text, one table per sampling rate (8, 16, 32 and 48 kHz), keyed
 * by the labels "50Hz" to "300Hz" in steps of 50. Each value is five space-separated hex words
 * followed by a trailing space. GetPresetCoeffs picks a table from a hex-formatted rate string and
 * reports the rate in Hz through its ref argument. VoiceHPFCoeffsModel holds the same numbers as
 * uint lists, so editing only one of the two leaves them out of step.
 */
using System.Collections.Generic;

namespace obviro.mm.avt.HPF_IIR_FeaturePlugin.Model
{
    public class VoiceHPFCoeffsClass
    {
        /// <summary>
        /// Values are stored exactly as written below, trailing space included; splitting one on a
        /// space yields an empty sixth element.
        /// </summary>
        private Dictionary<string, string> m_presetCoeffs_8k;
        private Dictionary<string, string> m_presetCoeffs_16k;
        private Dictionary<string, string> m_presetCoeffs_32k;
        private Dictionary<string, string> m_presetCoeffs_48k;

        /// <summary>
        /// Each property returns the live dictionary, so a caller's Add or Remove changes the table
        /// that VoiceHPFCoeffs.VOICE_HPF_COEFFS shares.
        /// </summary>
        public Dictionary<string, string> PresetCoeffs_8k
        {
            get { return m_presetCoeffs_8k; }
        }

        public Dictionary<string, string> PresetCoeffs_16k
        {
            get { return m_presetCoeffs_16k; }
        }

        public Dictionary<string, string> PresetCoeffs_32k
        {
            get { return m_presetCoeffs_32k; }
        }

        public Dictionary<string, string> PresetCoeffs_48k
        {
            get { return m_presetCoeffs_48k; }
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each cutoff label may appear only once per
        /// table.
        /// </summary>
        public VoiceHPFCoeffsClass()
        {
            m_presetCoeffs_8k = new Dictionary<string, string>();
            m_presetCoeffs_16k = new Dictionary<string, string>();
            m_presetCoeffs_32k = new Dictionary<string, string>();
            m_presetCoeffs_48k = new Dictionary<string, string>();

            // The same five-word set appears under different labels at different rates. This 8 kHz
            // "50Hz" entry equals 16 kHz "100Hz", 32 kHz "200Hz" and 48 kHz "300Hz", so a set on
            // its own doesn't tell you its cutoff without the rate.
            m_presetCoeffs_8k.Add("50Hz", "0x3E3F4E5D 0x83816345 0x3E3F4E5D 0x838DAD95 0x3C8AE70B ");
            m_presetCoeffs_8k.Add("100Hz", "0x3C8AE283 0x86EA3AFA 0x3C8AE283 0x871A1500 0x39459F0B ");
            m_presetCoeffs_8k.Add("150Hz", "0x3AE25D2B 0x8A3B45AA 0x3AE25D2B 0x8AA41FC6 0x362D9473 ");
            m_presetCoeffs_8k.Add("200Hz", "0x39455D08 0x8D7545F0 0x39455D08 0x8E2AE59F 0x334059BE ");
            m_presetCoeffs_8k.Add("250Hz", "0x37B37FDE 0x90990043 0x37B37FDE 0x91ADA6B4 0x307BA62E ");
            m_presetCoeffs_8k.Add("300Hz", "0x362C636F 0x93A73921 0x362C636F 0x952BC695 0x2DDD5452 ");

            m_presetCoeffs_16k.Add("50Hz", "0x3F1E189F 0x81C3CEC2 0x3F1E189F 0x81C6EC2E 0x3E3F4EA9 ");
            m_presetCoeffs_16k.Add("100Hz", "0x3E3F4E5D 0x83816345 0x3E3F4E5D 0x838DAD95 0x3C8AE70B ");
            m_presetCoeffs_16k.Add("150Hz", "0x3D63959B 0x8538D4C9 0x3D63959B 0x85541C9F 0x3AE2730D ");
            m_presetCoeffs_16k.Add("200Hz", "0x3C8AE283 0x86EA3AFA 0x3C8AE283 0x871A1500 0x39459F0B ");
            m_presetCoeffs_16k.Add("250Hz", "0x3BB52913 0x8895ADDA 0x3BB52913 0x88DF757F 0x37B419CB ");
            m_presetCoeffs_16k.Add("300Hz", "0x3AE25D2B 0x8A3B45AA 0x3AE25D2B 0x8AA41FC6 0x362D9473 ");

            m_presetCoeffs_32k.Add("50Hz", "0x3F8EA7F4 0x80E2B018 0x3F8EA7F4 0x80E378D4 0x3F1E18A4 ");
            m_presetCoeffs_32k.Add("100Hz", "0x3F1E189F 0x81C3CEC2 0x3F1E189F 0x81C6EC2E 0x3E3F4EA9 ");
            m_presetCoeffs_32k.Add("150Hz", "0x3EAE5093 0x82A35EDA 0x3EAE5093 0x82AA54C8 0x3D639713 ");
            m_presetCoeffs_32k.Add("200Hz", "0x3E3F4E5D 0x83816345 0x3E3F4E5D 0x838DAD95 0x3C8AE70B ");
            m_presetCoeffs_32k.Add("250Hz", "0x3DD11089 0x845DDEEE 0x3DD11089 0x8470F1BD 0x3BB533E1 ");
            m_presetCoeffs_32k.Add("300Hz", "0x3D63959B 0x8538D4C9 0x3D63959B 0x85541C9F 0x3AE2730D ");

            m_presetCoeffs_48k.Add("50Hz", "0x3FB45999 0x80974CCF 0x3FB45999 0x8097A63A 0x3F690C9D ");
            m_presetCoeffs_48k.Add("100Hz", "0x3F690C9C 0x812DE6C8 0x3F690C9C 0x812F4AD2 0x3ED37D43 ");
            m_presetCoeffs_48k.Add("150Hz", "0x3F1E189F 0x81C3CEC2 0x3F1E189F 0x81C6EC2E 0x3E3F4EA9 ");
            m_presetCoeffs_48k.Add("200Hz", "0x3ED37D34 0x82590599 0x3ED37D34 0x825E88C2 0x3DAC7D91 ");
            m_presetCoeffs_48k.Add("250Hz", "0x3E8939ED 0x82ED8C25 0x3E8939ED 0x82F61F0C 0x3D1B06C1 ");
            m_presetCoeffs_48k.Add("300Hz", "0x3E3F4E5D 0x83816345 0x3E3F4E5D 0x838DAD95 0x3C8AE70B ");
        }

        /// <summary>
        /// Matches vocSR against four exact, case-sensitive, eight-digit hex strings; for example,
        /// "0x00003E80" selects the 16 kHz table and sets samplerate to 16000. Any other string,
        /// such as "0x3E80" or one with lowercase digits, returns null and leaves samplerate as the
        /// caller passed it.
        /// </summary>
        public Dictionary<string, string> GetPresetCoeffs(string vocSR, ref int samplerate)
        {
            Dictionary<string, string> presetCoeff = null;

            switch (vocSR)
            {
                case "0x00001F40": // 8k
                    {
                        presetCoeff = m_presetCoeffs_8k;
                        samplerate = 8000;
                        break;
                    }

                case "0x00003E80": // 16k
                    {
                        presetCoeff = m_presetCoeffs_16k;
                        samplerate = 16000;
                        break;
                    }

                case "0x00007D00": // 32k
                    {
                        presetCoeff = m_presetCoeffs_32k;
                        samplerate = 32000;
                        break;
                    }

                case "0x0000BB80": // 48k
                    {
                        presetCoeff = m_presetCoeffs_48k;
                        samplerate = 48000;
                        break;
                    }
            }

            return presetCoeff;
        }
    }
}
