/*
 * Exposes one shared VoiceHPFCoeffsClass instance, created by the static field initializer.
 */
namespace obviro.mm.avt.HPF_IIR_FeaturePlugin.Model
{
    public static class VoiceHPFCoeffs
    {
        public static VoiceHPFCoeffsClass VOICE_HPF_COEFFS = new VoiceHPFCoeffsClass();
    }
}
