/*
 * Wraps a list of device IDs supplied by the caller, keeping that same list object, and serializes
 * it as consecutive 4-byte IDs with no count. Any change the caller makes to the list after
 * construction shows up in the payload.
 */
using System;
using System.Collections.Generic;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class PairedRxDevicesList : PropertyData
    {
        private List<uint> m_rxDevList;

        public List<uint> RxDeviceList
        {
            get { return this.m_rxDevList; }
        }

        public PairedRxDevicesList(List<uint> rxDevList)
        {
            m_rxDevList = rxDevList;
        }

        public override byte[] GeneratePayload()
        {
            // Example: IDs 5 and 9 give 8 bytes, with 5 at offset 0 and 9 at offset 4.
            var ret = new byte[4 * m_rxDevList.Count];
            int count = 0;
            foreach (UInt32 ui in m_rxDevList)
            {
                var tempByte = BitConverter.GetBytes(ui);
                System.Array.Copy(tempByte, 0, ret, count, tempByte.Length);
                count += tempByte.Length;
            }
            return ret;
        }

    }
}
