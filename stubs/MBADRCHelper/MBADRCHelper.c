/*
 * Stand-in for MBADRCHelper.dll, the native helper through which the MBDRC calibration view
 * (035's MBDRCView) turns its UI values into the fixed-point words of the MBDRC payloads and back,
 * and designs the crossover FIR filters. Each conversion follows the Q format that the callers'
 * parameter names give:
 *   - time constants (RMS averaging, attack, release) are one-pole smoothing coefficients
 *     1 - exp(-1 / (t * fs)), with fs divided by the down-sample level for the DRC stages
 *     (rmsTAV UL16Q16, attack/release UL32Q31);
 *   - DRC thresholds are dB in L16Q7; compressor ratios are slopes 1 - 1/ratio in UL16Q16;
 *     expander ratios are slopes 1 - ratio in Q8; hysteresis is a linear ratio in UL16Q14;
 *     the expander minimum gain is dB in Q24; the DRC make-up gain is linear in UL16Q12;
 *   - the limiter threshold is linear in Q3.12, its make-up gain linear in Q7.8, its gain
 *     recovery coefficient Q15, its delay and maximum wait are milliseconds as seconds in Q15;
 *   - DRC delays are whole samples at the given sampling rate;
 *   - design_fir writes order + 1 taps of a Hamming-windowed low-pass with the cut-off cf, in Q15.
 * Values are rounded to the nearest step and saturated to the range of the target word.
 */
#include <math.h>
#include <stdint.h>

#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#define CALL __stdcall
#else
#define EXPORT __attribute__((visibility("default")))
#define CALL
#endif

#ifndef M_PI
#define M_PI 3.14159265358979323846
#endif

static double clampd(double v, double lo, double hi)
{
    return v < lo ? lo : (v > hi ? hi : v);
}

static int16_t to_s16(double v) { return (int16_t)clampd(floor(v + 0.5), -32768.0, 32767.0); }
static uint16_t to_u16(double v) { return (uint16_t)clampd(floor(v + 0.5), 0.0, 65535.0); }
static uint32_t to_u32(double v) { return (uint32_t)clampd(floor(v + 0.5), 0.0, 4294967295.0); }
static int32_t to_s32(double v) { return (int32_t)clampd(floor(v + 0.5), -2147483648.0, 2147483647.0); }

static double db_to_lin(double dB) { return pow(10.0, dB / 20.0); }
static double lin_to_db(double lin) { return 20.0 * log10(lin); }

/* Smoothing coefficient of a one-pole filter with time constant ms at the rate fs. */
static double time_to_coeff(double ms, double fs)
{
    double samples = ms * 1e-3 * fs;
    if (samples <= 0.0)
        return 1.0;
    return 1.0 - exp(-1.0 / samples);
}

/* Time constant in ms of a one-pole coefficient at the rate fs. */
static double coeff_to_time(double c, double fs)
{
    if (c >= 1.0 || fs <= 0.0)
        return 0.0;
    if (c <= 0.0)
        return INFINITY;
    return -1000.0 / (fs * log(1.0 - c));
}

static double drc_rate(double sampleRate, double downSampleLevel)
{
    return downSampleLevel > 0.0 ? sampleRate / downSampleLevel : sampleRate;
}

/* ---- UI to target ---------------------------------------------------------------------- */

EXPORT uint16_t CALL rmsTAV_ui_to_target(double ms, double sampleRate)
{
    return to_u16(time_to_coeff(ms, sampleRate) * 65536.0);
}

EXPORT int16_t CALL threshold_ui_to_target(double dB)
{
    return to_s16(dB * 128.0);
}

EXPORT uint16_t CALL ratio_ui_to_target(double ratio)
{
    if (ratio < 1.0)
        ratio = 1.0;
    return to_u16((1.0 - 1.0 / ratio) * 65536.0);
}

EXPORT uint32_t CALL attack_ui_to_target_drc(double ms, double sampleRate, double downSampleLevel)
{
    return to_u32(time_to_coeff(ms, drc_rate(sampleRate, downSampleLevel)) * 2147483648.0);
}

EXPORT uint32_t CALL release_ui_to_target_drc(double ms, double sampleRate, double downSampleLevel)
{
    return to_u32(time_to_coeff(ms, drc_rate(sampleRate, downSampleLevel)) * 2147483648.0);
}

EXPORT int16_t CALL ExpandRatio_ui_to_target(double ratio)
{
    return to_s16((1.0 - ratio) * 256.0);
}

EXPORT int16_t CALL lim_threshold_ui_to_target(double limThreshold)
{
    return to_s16(db_to_lin(limThreshold) * 4096.0);
}

EXPORT int16_t CALL lim_makeupGain_ui_to_target(double limMakeupGain)
{
    return to_s16(db_to_lin(limMakeupGain) * 256.0);
}

EXPORT int16_t CALL lim_Gc_ui_to_target(double limGc)
{
    return to_s16(limGc * 32768.0);
}

EXPORT int16_t CALL lim_Delay_ui_to_target(double limDelay)
{
    return to_s16(limDelay * 1e-3 * 32768.0);
}

EXPORT int16_t CALL lim_MaxWait_ui_to_target(double limMaxWait)
{
    return to_s16(limMaxWait * 1e-3 * 32768.0);
}

EXPORT int16_t CALL drc_delay_ui_to_target(double ms, double sampleRate)
{
    return to_s16(ms * 1e-3 * sampleRate);
}

EXPORT int16_t CALL makeupGain_ui_to_target_8660(double dB)
{
    /* The word is unsigned UL16Q12; it travels through the signed return type unchanged. */
    return (int16_t)to_u16(db_to_lin(dB) * 4096.0);
}

EXPORT uint16_t CALL hysterisis_ui_to_target(double hysFloatDB)
{
    return to_u16(db_to_lin(hysFloatDB) * 16384.0);
}

EXPORT int32_t CALL ExpMinGain_ui_to_target(double dB)
{
    return to_s32(dB * 16777216.0);
}

/* ---- target to UI ---------------------------------------------------------------------- */

EXPORT double CALL delay_target_to_ui(int16_t delay, double sampleRate)
{
    return sampleRate > 0.0 ? delay * 1000.0 / sampleRate : 0.0;
}

EXPORT double CALL rmsTAV_target_to_ui(uint16_t rmsTAVUL16Q16, double sampleRate)
{
    return coeff_to_time(rmsTAVUL16Q16 / 65536.0, sampleRate);
}

EXPORT double CALL threshold_target_to_ui(int16_t thresholdL16Q7)
{
    return thresholdL16Q7 / 128.0;
}

EXPORT double CALL ratio_target_to_ui(uint16_t slopeUL16Q16)
{
    return 1.0 / (1.0 - slopeUL16Q16 / 65536.0);
}

EXPORT double CALL attack_target_to_ui_drc(uint32_t attackUL32Q31, double sampleRate, double downSampleLevel)
{
    return coeff_to_time(attackUL32Q31 / 2147483648.0, drc_rate(sampleRate, downSampleLevel));
}

EXPORT double CALL release_target_to_ui_drc(uint32_t releaseUL32Q31, double sampleRate, double downSampleLevel)
{
    return coeff_to_time(releaseUL32Q31 / 2147483648.0, drc_rate(sampleRate, downSampleLevel));
}

EXPORT double CALL ExpandRatio_target_to_ui(int16_t slopeUL16Q16)
{
    return 1.0 - slopeUL16Q16 / 256.0;
}

EXPORT double CALL lim_threshold_target_to_ui(int16_t limThresholdQ312)
{
    return limThresholdQ312 > 0 ? lin_to_db(limThresholdQ312 / 4096.0) : lin_to_db(1.0 / 4096.0);
}

EXPORT double CALL lim_makeupGain_target_to_ui(int16_t limMakeupGainQ78)
{
    return limMakeupGainQ78 > 0 ? lin_to_db(limMakeupGainQ78 / 256.0) : lin_to_db(1.0 / 256.0);
}

EXPORT double CALL lim_Gc_target_to_ui(int16_t limGcQ15)
{
    return limGcQ15 / 32768.0;
}

EXPORT double CALL lim_Delay_target_to_ui(int16_t limDelayQ15)
{
    return limDelayQ15 / 32768.0 * 1000.0;
}

EXPORT double CALL lim_MaxWait_target_to_ui(int16_t limMaxWaitQ15)
{
    return limMaxWaitQ15 / 32768.0 * 1000.0;
}

EXPORT double CALL makeupGain_target_to_ui_8660(uint16_t makeupGainUL16Q12)
{
    return makeupGainUL16Q12 > 0 ? lin_to_db(makeupGainUL16Q12 / 4096.0) : lin_to_db(1.0 / 4096.0);
}

EXPORT double CALL hysterisis_target_to_ui(uint16_t hys)
{
    return hys > 0 ? lin_to_db(hys / 16384.0) : lin_to_db(1.0 / 16384.0);
}

EXPORT double CALL ExpMinGain_target_to_ui(int32_t expMinGain)
{
    return expMinGain / 16777216.0;
}

/* ---- crossover filter design ----------------------------------------------------------- */

/* Fills intCoeffs[0..order] with a linear-phase low-pass at cf Hz for the rate sampleRate.
 * Returns 0 (FALSE) when the order or the cut-off cannot give a filter. */
EXPORT int CALL design_fir(int16_t *intCoeffs, int order, uint32_t sampleRate, int cf)
{
    int n;
    double fc, sum = 0.0;
    double h[1025];

    if (intCoeffs == 0 || order <= 0 || order > 1024 || sampleRate == 0 || cf <= 0 || (double)cf >= sampleRate / 2.0)
        return 0;

    fc = (double)cf / (double)sampleRate;
    for (n = 0; n <= order; n++)
    {
        double m = n - order / 2.0;
        double sinc = (m == 0.0) ? 2.0 * fc : sin(2.0 * M_PI * fc * m) / (M_PI * m);
        double w = 0.54 - 0.46 * cos(2.0 * M_PI * n / order);
        h[n] = sinc * w;
        sum += h[n];
    }
    /* Unity gain at DC. */
    for (n = 0; n <= order; n++)
        intCoeffs[n] = to_s16(h[n] / sum * 32768.0);
    return 1;
}
