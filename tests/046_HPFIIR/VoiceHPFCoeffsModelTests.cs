/*
 * Checks VoiceHPFCoeffsModel, obtained through GetInstance, which holds preset coefficient tables
 * per sample rate, keyed by cutoff frequency. GetVoiceHPFCoeffs turns one preset into its five
 * 32-bit words as 20 little-endian bytes. GetCutoffFreq maps a coefficient list back to its
 * cutoff.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.HPF_IIR_FeaturePlugin.Model;
using Xunit;

namespace QACT.Tests.HPFIIR
{
    public class VoiceHPFCoeffsModelTests
    {
        [Fact]
        public void PresetPayloadIsTheFiveWordsOfTheRateTableLittleEndian()
        {
            VoiceHPFCoeffsModel model = VoiceHPFCoeffsModel.GetInstance();
            byte[] payload = model.GetVoiceHPFCoeffs(100, 16000);

            Assert.Equal(20, payload.Length);
            List<uint> words = Enumerable.Range(0, 5).Select(i => BitConverter.ToUInt32(payload, i * 4)).ToList();
            Assert.Equal(new List<uint> { 0x3E3F4E5D, 0x83816345, 0x3E3F4E5D, 0x838DAD95, 0x3C8AE70B }, words);
            // Any other rate takes the 48k table; an unknown cutoff gives no payload.
            Assert.Equal(model.GetVoiceHPFCoeffs(300, 48000), model.GetVoiceHPFCoeffs(300, 44100));
            Assert.Empty(model.GetVoiceHPFCoeffs(75, 8000));
        }

        [Fact]
        public void CutoffIsFoundBackFromTheCoefficientsOrZero()
        {
            VoiceHPFCoeffsModel model = VoiceHPFCoeffsModel.GetInstance();
            List<uint> coeffs = model.GetPresetCoeffs(48000)[250];

            Assert.Equal(250u, model.GetCutoffFreq(48000, coeffs));
            // The coefficients of the 48 kHz 250 Hz preset match nothing in the 8 kHz table, so
            // the lookup gives 0 rather than failing.
            Assert.Equal(0u, model.GetCutoffFreq(8000, coeffs));
            // GetPresetCoeffs has no fallback for 44100, unlike GetVoiceHPFCoeffs, which takes the
            // 48k table for it.
            Assert.Null(model.GetPresetCoeffs(44100));
        }
    }
}
