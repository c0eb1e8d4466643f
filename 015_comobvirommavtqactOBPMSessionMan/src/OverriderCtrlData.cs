/*
 * Keeps one statistics control's symbol name, its index and its control ID, plus a map from value
 * names to 16-bit values. SetCtrlStrValues installs the map and the control ID. GetCtrlStrValue
 * looks up by exact key, while GetBitMaskValue matches keys by substring.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    public class OverriderCtrlData
    {

        private UInt16 m_StatIndex;
        private string m_statSymbolName;
        private UInt16 m_controlIDValue;

        public Dictionary<string, UInt16> m_ctrlStrValMAP;

        public UInt16 StatIndex
        {
            get { return m_StatIndex; }
        }

        public string SymbolName
        {
            get { return m_statSymbolName; }
        }

        public UInt16 CtrlIDValue
        {
            get { return m_controlIDValue; }
        }
        
        /// <summary>
        /// The index is cast to 16 bits, so values above 65535 keep only their low bits.
        /// </summary>
        public OverriderCtrlData(string symbolName, UInt32 symbolIndex)
        {
            m_statSymbolName = symbolName;
            m_StatIndex = (UInt16)symbolIndex;
            m_ctrlStrValMAP = new Dictionary<string, UInt16>();
            m_controlIDValue = 0;
        }

        public void SetCtrlStrValues(Dictionary<string, UInt16> ctrlInfo,UInt16 ctrlIdValue)
        {
            if(m_ctrlStrValMAP != null)
            {
                // The caller's dictionary is stored as it is, not copied. If it is null, the check
                // above stops later calls from replacing the map, though they still update the
                // control ID.
                m_ctrlStrValMAP = ctrlInfo;
            }
            m_controlIDValue = ctrlIdValue;

        }

        public void GetControlSymbolInfo(out Dictionary<string, UInt16> ctrlInfo)
        {
            ctrlInfo = new Dictionary<string, UInt16>();
            if(m_ctrlStrValMAP != null && m_ctrlStrValMAP.Count() > 0)
            {
                // The stored map itself is returned when it has entries; otherwise a new empty
                // dictionary is returned.
                ctrlInfo = m_ctrlStrValMAP;
            }
           
        }

        public bool GetCtrlStrValue(string ctrlSymbol, out UInt16 ctrlValue)
        {

            ctrlValue = 0;
            OBPMSMResult result = new OBPMSMResult();
            bool isStrIdPresent = false;

            try
            {
                if (m_ctrlStrValMAP.ContainsKey(ctrlSymbol))
                {
                    ctrlValue = Convert.ToUInt16(m_ctrlStrValMAP[ctrlSymbol]);
                    isStrIdPresent = true;
                }
            }
            catch (Exception e)
            {
                result.LogError(result.Code, "GetCtrlStrValue fails " + e.Message);
            }
            return isStrIdPresent;
        }

        public UInt32 GetBitMaskValue(string strBitname)
        {
            UInt32 m_bitMask = 0;
            foreach (var kvp in m_ctrlStrValMAP)
            {
                // The first key containing strBitname in enumeration order wins, so MUTE matches a
                // key MUTE_BIT; the result is 0 when nothing matches.
                if (kvp.Key.Contains(strBitname))
                {
                    m_bitMask = kvp.Value;
                    break;
                }
            }
            return m_bitMask;
        }

    }
}
