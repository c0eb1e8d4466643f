using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.Diagnostics.Logging;

namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    /// <summary>
    /// Holds one module's statistics block as raw bytes, plus the override controls that are keyed
    /// by stat symbol name. Current and default values are stored as separate arrays.
    /// </summary>
    public class StatisticsData
    {
        uint m_IID;
        uint m_Count;
        /// <summary>
        /// This map and m_listCtrlsSymbolsIndexMap are filled together by AddOverrideCtrlsInfo, so
        /// both always hold the same symbol keys.
        /// </summary>
        Dictionary<String, OverriderCtrlData> m_dictOverrideCtlrInfo;
        Dictionary<String, uint> m_listCtrlsSymbolsIndexMap; // stat symbolsname --> statindex
        byte[] m_CurrentValues;
        byte[] m_DefaultValues;
        public UInt32 ID
        {
            get { return m_IID; }
            set { m_IID = value; }
        }
        public UInt32 Count
        {
            get { return m_Count; }
            set { m_Count = value; }
        }

        public StatisticsData()
        {
            m_IID = 0;
            m_Count = 0;
            m_listCtrlsSymbolsIndexMap=new Dictionary<String, uint>();
            m_dictOverrideCtlrInfo = new Dictionary<String, OverriderCtrlData>();
        }
        /// <summary>
        /// Both arrays are copied with ToArray, so later changes to the caller's buffer do not
        /// reach the stored defaults or current values. A null byteArray throws.
        /// </summary>
        public void SetDefaultValues(byte[] byteArray, bool bResettoCurrent)
        {
            m_DefaultValues = byteArray.ToArray();
            if (bResettoCurrent)
            {
                m_CurrentValues = byteArray.ToArray();
            }
        }
        /// <summary>
        /// A symbol name that is already present makes Dictionary.Add throw. The throw happens
        /// after the index map has been updated, which leaves the two maps out of step.
        /// </summary>
        public void AddOverrideCtrlsInfo(String symbolName, uint symbolIndex,ushort ctrlIdValue, Dictionary<string, ushort> stringIDValues)
        {
            OverriderCtrlData ctrlData = new OverriderCtrlData(symbolName, symbolIndex);
            // A constructor result is never null, so SetCtrlStrValues always runs.
            if (ctrlData != null)
            {
                ctrlData.SetCtrlStrValues(stringIDValues, ctrlIdValue);
            }
            // The symbol index is stored in both maps. GetChangeInfo reads it from this one and
            // GetCtrlSymbolwithStringInfo reads it from the control data.
            m_listCtrlsSymbolsIndexMap.Add(symbolName, symbolIndex);
            m_dictOverrideCtlrInfo.Add(symbolName, ctrlData);
        }
        /// <summary>
        /// The first call accepts an array of any length and returns false. Later calls succeed
        /// only when the length matches the stored array. The array is kept by reference, not
        /// copied.
        /// </summary>
        public bool UpdateCurrent(byte[] byteStatData)
        {
            bool bret = false;
            if (m_CurrentValues == null)
            {
                m_CurrentValues = byteStatData;
            }
            else if (byteStatData.Count() == m_CurrentValues.Count())
            {
                m_CurrentValues = byteStatData;
                bret = true;
            }
            return bret;
        }
        /// <summary>
        /// Both outputs start at -1. Only iCurValue is ever assigned after that. It ends as the
        /// value at the last symbol index that differs, in dictionary enumeration order. A true
        /// result means the lengths matched, not that anything changed.
        /// </summary>
        public bool GetChangeInfo(Dictionary<uint, byte[]> PID_DataMap, out int iCurValue, out int OverrideValue)
        {
            bool bret = false;
            iCurValue = -1;
            OverrideValue = -1;
            // Reads m_CurrentValues without a null check, so UpdateCurrent or SetDefaultValues(…,
            // true) must run first.
            if (PID_DataMap.ContainsKey(m_IID))
            {
                byte[] PID_data = PID_DataMap[m_IID];
                if (PID_data.Count() == m_CurrentValues.Count())
                {
                    // The conversion turns the bytes into 32-bit words, so each stat index counts
                    // words, not bytes. For example, a 16-byte block gives indices 0 to 3, and an
                    // index outside that range throws.
                    List<UInt32> liCurVal = KymeraUtilityFun.ConvertByteArrtoUInt32Arr(m_CurrentValues);
                    List<UInt32> liPIdVal = KymeraUtilityFun.ConvertByteArrtoUInt32Arr(PID_data);
                    int iStatIndx = 0;
                    foreach (KeyValuePair<string, uint> statSymbolItem in m_listCtrlsSymbolsIndexMap)
                    {
                        iStatIndx = (int)statSymbolItem.Value;
                        if (liCurVal[iStatIndx] != liPIdVal[iStatIndx])
                        {
                            iCurValue=(int) liPIdVal[iStatIndx];
                        }
                    }
                    bret = true;
                }
                
            }
            return bret;
        }
        /// <summary>
        /// Returns Symbol with Stats which are parameterized
        /// </summary>
        /// <param name="ctrlStringsValueMap">Dictionary<statSymbol,<mtrlStringID, Value> </param>
        /// <param name="statsymBolIndexMap">"Dictionary<statSymbol, statIndex>"/></param>
        public void GetCtrlSymbolwithStringInfo(out Dictionary<String, Dictionary<String, ushort>> ctrlStringsValueMap, out Dictionary<String, ushort> statsymBolIndexMap)
        {
            ctrlStringsValueMap = new Dictionary<string, Dictionary<string, ushort>>();
            statsymBolIndexMap = new Dictionary<String, ushort>();
            foreach(KeyValuePair<string, OverriderCtrlData> symbolitem in m_dictOverrideCtlrInfo)
            {
                List<String> listCtrlID = new List<String>();
                OverriderCtrlData overideCtrldata = symbolitem.Value;
                // The inner dictionary is handed out by reference, so changes the caller makes to
                // it show up in the stored control data.
                ctrlStringsValueMap.Add(symbolitem.Key,overideCtrldata.m_ctrlStrValMAP);
                statsymBolIndexMap.Add(symbolitem.Key, overideCtrldata.StatIndex);
            }
        }

        /// <summary>
        /// Returns a Control command value for ctrl Id string based on the Symbol Name
        /// </summary>
        /// <param name="statymbolName">Stat symbol whose info is required</param>
        /// <param name="ctrIdString">a string id</param>
        /// <param name="ctrlValue">value of the Control Id command - the parameter value</param>
        /// <returns></returns>
        public bool GetCtrCmdValue(string statymbolName, string ctrIdString, out int ctrlValue)
        {
            bool bret = false;
            ctrlValue = -1;
            if (m_dictOverrideCtlrInfo.ContainsKey(statymbolName))
            {
                OverriderCtrlData overrideCtrldata = m_dictOverrideCtlrInfo[statymbolName];
                ushort ctrlId = 0;
                // Returns false, with ctrlValue left at -1, when either the symbol or the string
                // id is unknown.
                bret = overrideCtrldata.GetCtrlStrValue(ctrIdString, out ctrlId);
                if (bret)
                {
                    ctrlValue = ctrlId;
                }
            }
            return bret;
        }

        /// <summary>
        /// Actual Control Id UI Id - whcich will get translated to a command value
        /// </summary>
        /// <param name="symbolName"> Stat Symbol name </param>
        /// <param name="controlID">ID ( mapping for parameters)</param>
        public void GetControlID(string symbolName, out int controlID)
        {
            // Stays at -1 when the symbol has no override control registered.
            controlID = -1;
            if (m_dictOverrideCtlrInfo.ContainsKey(symbolName))
            {
                OverriderCtrlData overideCtrldata = m_dictOverrideCtlrInfo[symbolName];
                controlID=overideCtrldata.CtrlIDValue;
            }
        }
        private Dictionary<string, ushort> GetCtrlStringDictionary(string symbolName)
        {
            Dictionary<string, ushort> dictRet = new Dictionary<string, ushort>();
            return dictRet;
        }
        /// <summary>
        /// Arrays of a different length are ignored and return false. A changed array of equal
        /// length replaces the current values by reference, so a second call with the same data
        /// returns false.
        /// </summary>
        public bool IsChangeStatistics(byte[] pid_data)
        {
            bool bret = false;
            // Throws when no current values have been set yet.
            if (m_CurrentValues.Count() == pid_data.Count())
            {
                bool bValueSame = Utilities.ByteArrayCompare(pid_data, m_CurrentValues);
                if (!bValueSame)
                {
                    m_CurrentValues = pid_data;
                    bret = true;
                }
                
            }
            return bret;
        }

        /// <summary>
        /// Returns the stored array itself, so the caller must not write to it. The value is null
        /// until SetDefaultValues has run.
        /// </summary>
        public void GetDefaultData(out byte[] bytesStatData)
        {
            bytesStatData = m_DefaultValues;
        }

    }
    

    public static class OBPMSessionManagerUtility
    {
        public static IOBPMSessionManager CreateInstance()
        {
            return new OBPMSessionManager();
        }
    }

    #region Open source data helper classes
    /// <summary>
    /// Represent result of a open file operation.
    /// If file open fails, the information will be saved in this object
    /// </summary>
    public class OpenFileResult
    {
        #region Private fields
        /// <summary>
        /// File open result
        /// </summary>
        private OPEN_FILE_RESULT m_result;

        /// <summary>
        /// We might need to return things like the open file information (in case the file is already open under a different name
        /// </summary>
        private Object m_errorInformationObj;

        #endregion
        #region Public Properties

        /// <summary>
        /// Result of the file openning operation (if successful etc.)
        /// </summary>
        public OPEN_FILE_RESULT Result
        {
            get { return m_result; }
        }

        /// <summary>
        /// Object containing more information regarding the cause of the failure (in case of a failure).
        /// </summary>
        public Object ErrorInformationObject
        {
            get { return m_errorInformationObj; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs the open file result object
        /// </summary>
        /// <param name="result">The file open result</param>
        public OpenFileResult(OPEN_FILE_RESULT result)
        {
            m_result = result;
            m_errorInformationObj = null;
        }

        /// <summary>
        /// Constructs the open file result object
        /// </summary>
        /// <param name="result">The file open result</param>
        /// <param name="obj">Information regarding to the reason for the error . For example, if the file is already open, this object
        /// can hold the information regarding the already open file</param>
        public OpenFileResult(OPEN_FILE_RESULT result, Object obj) : this(result)
        {
            m_errorInformationObj = obj;
        }
        #endregion
    }
    #endregion
}
