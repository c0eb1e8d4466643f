using System;
using System.Collections.Generic;
using System.Threading;
using com.obviro.mm.avt.qact.OBPMSessionManager;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.OBPM.Controller;
using obviro.mm.avt.OBPM.Model.FormControls;

namespace obviro.mm.avt.OBPM.Model
{
    /// <summary>
    /// Tuning files (HTF): the current parameters of the connected device's operators, one entry
    /// per persistence store ID, in the same encoded form that is written to persistence.
    /// </summary>
    public partial class OnlineModel
    {
        /// <summary>
        /// Writes the current parameters of every operator whose parameters have been read.
        /// </summary>
        public OBPMRESULT SaveHTF(string fileName)
        {
            OBPMRESULT retRes = new OBPMRESULT();
            bool bLocked = false;
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            try
            {
                Dictionary<uint, List<uint>> psIDMappedBlockData = new Dictionary<uint, List<uint>>();
                foreach (KeyValuePair<uint, Parameter> opIDParam in m_OPIDParameterDataMap)
                {
                    if (opIDParam.Value == null)
                    {
                        continue;
                    }
                    byte[] currentParam;
                    opIDParam.Value.GetCurrentData(out currentParam);
                    List<uint> paramInfoList;
                    int dataLength;
                    OBPMRESULT encodeRes = m_objModelDataProcessor.EncodeSaveAllParameter(currentParam, out paramInfoList, out dataLength);
                    if (encodeRes.Result == RESULT.SUCCESS && dataLength > 0)
                    {
                        psIDMappedBlockData[ReadPersistStoreIDs(opIDParam.Key).PSID] = paramInfoList;
                    }
                }
                retRes = m_objModelDataProcessor.SaveHTF(fileName, EFileOperationMode.Write, ref psIDMappedBlockData);
            }
            catch (Exception e)
            {
                retRes.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Failed to save HTF file " + fileName);
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "SaveHTF exception:" + e.ToString());
            }
            finally
            {
                if (bLocked) Monitor.Exit(m_cmdLockObject);
            }
            return retRes;
        }

        /// <summary>
        /// Writes each entry of the file to the operator with the same persistence store ID as
        /// current parameters; entries for which no operator is running are skipped.
        /// </summary>
        public OBPMRESULT LoadHTF(string fileName)
        {
            OBPMRESULT retRes = new OBPMRESULT();
            bool bLocked = false;
            Monitor.Enter(m_cmdLockObject, ref bLocked);
            try
            {
                List<HTFPSIDParameter> psIDParams;
                retRes = m_objModelDataProcessor.LoadHTF(fileName, out psIDParams);
                if (retRes.Result != RESULT.SUCCESS)
                {
                    return retRes;
                }
                foreach (HTFPSIDParameter psIDParam in psIDParams)
                {
                    if (psIDParam.ParamList == null || psIDParam.ParamList.Count == 0)
                    {
                        continue;
                    }
                    foreach (uint operatorID in m_OpIDModuleIDMap.Keys)
                    {
                        if (ReadPersistStoreIDs(operatorID).PSID != psIDParam.PSID)
                        {
                            continue;
                        }
                        // As in persistence, the first word carries the block count.
                        List<uint> paramList = new List<uint>(psIDParam.ParamList);
                        uint numBlocks = 0x3FFF & paramList[0];
                        paramList.RemoveAt(0);
                        OBPMRESULT writeRes = m_objModelDataProcessor.WriteParam(operatorID, numBlocks, paramList, false);
                        if (writeRes.Result != RESULT.SUCCESS)
                        {
                            retRes.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_SET_DATA_ONLINE, string.Format("Failed to write HTF parameters to operator 0x{0:X}", operatorID));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                retRes.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Failed to load HTF file " + fileName);
                Logger.Instance.Log(LogMsgTypes.Error, Model_Log_Tag, "LoadHTF exception:" + e.ToString());
            }
            finally
            {
                if (bLocked) Monitor.Exit(m_cmdLockObject);
            }
            return retRes;
        }
    }
}
