/*
 * Collects AVSyncDelay entries in insertion order and serializes them as a counted list. Entries
 * come in through Add or through the exposed list, and a lookup by sample rate returns the first
 * match. The payload is a 4-byte entry count, followed by each entry's sample rate and delay in
 * list order.
 */
using System;
using System.Collections.Generic;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class AVSyncDelayList : PropertyData
    {
        private List<AVSyncDelay> avSyncList;

        public List<AVSyncDelay> AvSyncList
        {
            get { return avSyncList; }
        }

        public AVSyncDelayList()
        {
            avSyncList = new List<AVSyncDelay>();
        }

        public void Add(AVSyncDelay delay)
        {
            this.avSyncList.Add(delay);
        }


        /// <summary>
        /// This is a linear search. If several entries share a sample rate, the earliest added one
        /// is returned; null means no entry has that rate.
        /// </summary>
        public AVSyncDelay GetAudioTopology(uint sampleRate)
        {
            foreach (AVSyncDelay av in avSyncList)
                if (av.SampleRate == sampleRate)
                    return av;

            return null;
        }

        public override byte[] GeneratePayload()
        {
            // payload size is 4 bytes for count for a list of sample rate-delay properties
            // and 4 bytes each for sample rate and delay properties
            var ret = new byte[4*AvSyncList.Count*2 + 4];

            int count = 0;
            // Example: two entries give 4 + 2*8 = 20 bytes. The count 2 sits at offset 0, the
            // first pair at offsets 4 and 8, and the second pair at 12 and 16.
            var tempByte = System.BitConverter.GetBytes(AvSyncList.Count);
            System.Array.Copy(tempByte, 0, ret, count, tempByte.Length);
            count += tempByte.Length;
            foreach (AVSyncDelay delay in AvSyncList)
            {
                var sampleRateByte = System.BitConverter.GetBytes(delay.SampleRate);
                var delayByte = System.BitConverter.GetBytes(delay.Delay);
                System.Array.Copy(sampleRateByte, 0, ret, count, sampleRateByte.Length);
                count += sampleRateByte.Length;
                System.Array.Copy(delayByte, 0, ret, count, delayByte.Length);
                count += delayByte.Length;
            }
            return ret;
        }
    }
}
