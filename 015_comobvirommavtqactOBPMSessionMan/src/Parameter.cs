/*
 * Holds one parameter block's ID, name and element count, plus two byte buffers for the default
 * and current values. SetDefaultValues fills both buffers, and UpdateCurrent swaps in new current
 * data of the same length. The change checks compare the buffers as 32-bit words.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    public class Parameter
    {
        UInt32 m_IID;
        UInt32 m_Count;
        byte[] m_DefaultValues;
        byte[] m_CurrentValues;
        string name;
        public UInt32 ID
        {
            get
            { return m_IID; }

            set
            { m_IID = value; }
        }

        public string Name
        {
             get
            { return name; }
            set
            { name = value; }
        }

        public UInt32 Count
        {
            get
            { return m_Count; }
            set
            { m_Count = value; }
        }

        public Parameter()
        {
            m_IID = 0;
            m_Count = 0;
        }

        public void SetDefaultValues(byte[] byteArray, bool bResetCurtoDef = false)
        {
            // ToArray makes a copy, so later changes to the caller's array reach neither buffer.
            m_DefaultValues = byteArray.ToArray();

            if (bResetCurtoDef)
            {
                m_CurrentValues = m_DefaultValues.ToArray();
            }
        }

        public void GetDefaultData(bool bSynCurtoDef, out byte[] bytesDefaultData)
        {
            bytesDefaultData = m_DefaultValues;

            if (bSynCurtoDef)
            {
               // Here the current buffer becomes the same array as the default buffer, not a copy.
               m_CurrentValues = m_DefaultValues;
            }
        }

        public void GetCurrentData(out byte[] bytesParamData)
        {
            bytesParamData = m_CurrentValues;
        }

        public bool UpdateCurrent(byte[] pid_data)
        {
            bool bResult = false;
            // Data is accepted only when its length matches the current buffer, and the caller's
            // array is then stored without copying.
            if(pid_data != null && m_CurrentValues.Count() == pid_data.Count())
            {
                m_CurrentValues = pid_data;
                bResult = true;
            }
            return bResult;
        }

        public bool UpdateCurrent(Dictionary<UInt32, byte[]> pidIDParam)
        {
            bool bResult = false;
            // Data is looked up under this parameter's ID; a missing key or a length mismatch
            // leaves the current buffer unchanged and returns false.
            if (pidIDParam.ContainsKey(m_IID))
            {
                byte[] pid_data = pidIDParam[m_IID];
                if (pid_data != null && m_CurrentValues.Count() == pid_data.Count())
                {
                    m_CurrentValues = pid_data;
                    bResult = true;
                }
            }
            return bResult;
        }

        public bool GetChangeParamInfo(Dictionary<UInt32, byte[]> PID_DataMap, out Dictionary<UInt32, UInt32> dictChangedParamData)
        { 
            // need #changes info for calibration and UI
            bool bStatus = false;
            dictChangedParamData = new Dictionary<uint, uint>();
            if (PID_DataMap.ContainsKey(m_IID))
            {
                byte[] pid_data = PID_DataMap[m_IID];



                if (pid_data.Count() == m_CurrentValues.Count())
                {
                    List<UInt32> origdata = KymeraUtilityFun.ConvertByteArrtoUInt32Arr(m_CurrentValues);
                    List<UInt32> currentdata = KymeraUtilityFun.ConvertByteArrtoUInt32Arr(pid_data);
                    // Records each word index whose new value differs from the current one; for
                    // example, current words 1, 2, 3 and new words 1, 5, 3 give {1: 5}. The method
                    // returns true whenever the lengths match, even if nothing differs.
                    for (int idx = 0; idx < currentdata.Count; ++idx)
                    {
                        if (currentdata[idx] != origdata[idx])
                        {
                            dictChangedParamData.Add((uint)idx, currentdata[idx]);
                        }
                    }
                    bStatus = true;
                }
            }
            return bStatus;
        }

        public bool ParameterHasChanges()
        {
            //if the container and count is not zero we can assume that we had already obtained the current and default values
            if (m_CurrentValues == null || m_DefaultValues == null)
                return false;

            // Both buffers are compared word by word, so any changed 32-bit word counts as a
            // change.
            List<UInt32> CurrentData = KymeraUtilityFun.ConvertByteArrtoUInt32Arr(m_CurrentValues);
            List<UInt32> DefaultData = KymeraUtilityFun.ConvertByteArrtoUInt32Arr(m_DefaultValues);

            return !DefaultData.SequenceEqual(CurrentData); // compare the current and default values
        }

    }
}
