/*
 * Holds one sample-rate and delay pair and serializes it as an 8-byte payload. The sample rate
 * comes first as a 4-byte unsigned integer, then the delay, each in BitConverter's machine byte
 * order. The values are fixed at construction. AVSyncDelayList stores these pairs and looks them
 * up by sample rate.
 */
using System;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class AVSyncDelay : PropertyData
    {
        private uint m_sampleRate;
        private uint m_delay;

        public uint SampleRate
        {
            get
            {
                return this.m_sampleRate;
            }
        }

        public uint Delay
        {
            get
            {
                return this.m_delay;
            }
        }

        public AVSyncDelay(uint sampleRate, uint delay)
        {
            m_sampleRate = sampleRate;
            m_delay = delay;
        }

        public override byte[] GeneratePayload()
        {
            byte[] sampleRateInBytes = System.BitConverter.GetBytes(m_sampleRate);
            byte[] delayInBytes = System.BitConverter.GetBytes(m_delay);

            // Both source arrays are 4 bytes, so the result is always 8 bytes, with the delay
            // starting at offset 4.
            var ret = new byte[sampleRateInBytes.Length + delayInBytes.Length];
            System.Array.Copy(sampleRateInBytes, 0, ret, 0, sampleRateInBytes.Length);
            System.Array.Copy(delayInBytes, 0, ret, sampleRateInBytes.Length, delayInBytes.Length);

            return ret;
        }
    }
}
