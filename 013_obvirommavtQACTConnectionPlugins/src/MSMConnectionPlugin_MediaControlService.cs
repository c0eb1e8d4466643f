/*
 * Reads and writes DSP and AFE parameter data addressed by an ID array, plus sidetone settings.
 * The second-to-last ID is taken as a module ID. For AFE data, a match sends the request to the
 * dedicated AFE sidetone commands; for ADIE sidetone, only that one module is accepted. The
 * instance variants mirror the plain ones with instance commands but share the same AFE sidetone
 * path. Payloads returned to callers are fresh copies of the command's buffer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// Media Control Service functions
    /// </summary>
    partial class MSMConnectionPlugin
    {
        #region Media Control Services
        public CPResult GetDataFromDSP(uint[] IDs, out byte[] payload)
        {
            payload = null;

            // IDs are copied into a new list; a null array throws from the List constructor.
            CMDGetDataFromDSP cmdObject = new CMDGetDataFromDSP(new List<uint>(IDs));
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                // Copies the payload, so the caller's array is independent of the command object.
                payload = new byte[cmdObject.Payload.Length];
                cmdObject.Payload.CopyTo(payload, 0);
            }
            return result;
        }

        /// <summary>
        /// No result handling of its own: the transporter's CPResult is returned as it is.
        /// </summary>
        public CPResult SetDataToDSP(uint[] IDs, byte[] payload)
        {
            CMDSetDataToDSP cmdObject = new CMDSetDataToDSP(new List<uint>(IDs), payload);
            BaseACPHCommand commandObj = cmdObject;
            return m_Transporter.SendCommand(ref commandObj);
        }

        public CPResult GetDataFromAFE(uint[] IDs, out byte[] payload)
        {
            payload = null;
            // Arrays shorter than two elements throw here. Example: IDs {7, 9, 0x0001270E, 5} has
            // MID_AFE_SIDETONE at index 2, so the request becomes GetAFESidetone(7).
            uint mIID = IDs[IDs.Length - 2];
            CPResult result;
            if (mIID == MID_AFE_SIDETONE)
            {
                uint afeSidetone;
                result = GetAFESidetone(IDs[0], out afeSidetone);
                if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    // The sidetone value becomes a 4-byte payload in the platform's byte order, as
                    // BitConverter produces it.
                    payload = BitConverter.GetBytes(afeSidetone);
                }
            }
            else
            {
                CMDGetDataFromAFE cmdObject = new CMDGetDataFromAFE(new List<uint>(IDs));
                BaseACPHCommand commandObj = cmdObject;
                result = m_Transporter.SendCommand(ref commandObj);
                if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    payload = new byte[cmdObject.Payload.Length];
                    cmdObject.Payload.CopyTo(payload, 0);
                }
            }
            return result;
        }

        public CPResult SetDataToAFE(uint[] IDs, byte[] payload)
        {
            CPResult result;
            uint mIID = IDs[IDs.Length - 2];
            if (mIID == MID_AFE_SIDETONE)
            {
                // The first four bytes of payload are read as the value, so a payload shorter than
                // four bytes throws. IDs[0] and IDs[1] become the tx and rx ports.
                uint sidetoneVal = BitConverter.ToUInt32(payload, 0);
                result = SetAFESidetone(IDs[0], IDs[1], sidetoneVal);
            }
            else
            {
                CMDSetDataToAFE cmdObject = new CMDSetDataToAFE(new List<uint>(IDs), payload);
                BaseACPHCommand commandObj = cmdObject;
                result = m_Transporter.SendCommand(ref commandObj);
            }
            return result;
        }

        public CPResult GetAFESidetone(uint PortID, out uint AFESidetone)
        {
            // 0 whenever the query fails.
            AFESidetone = 0;
            CMDGetAFESidetone cmdObject = new CMDGetAFESidetone(PortID);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                AFESidetone = cmdObject.AFESideTone;
            }
            return result;
        }

        public CPResult SetAFESidetone(uint txPortID, uint rxPortID, uint AFESidetone)
        {

            CMDSetAFESidetone cmdObject = new CMDSetAFESidetone(txPortID, rxPortID, AFESidetone);
            BaseACPHCommand commandObj = cmdObject;
            return m_Transporter.SendCommand(ref commandObj);
        }

        public CPResult GetADIESidetone(uint[] IDs, out byte[] payload)
        {
            payload = null;
            // Module ID taken from the second-to-last slot, as for AFE.
            uint mIID = IDs[IDs.Length - 2];
            CPResult result;
            if (mIID == MID_ADIE_SIDETONE)
            {
                CMDGetADIESidetone cmdObject = new CMDGetADIESidetone(new List<uint>(IDs));
                BaseACPHCommand commandObj = cmdObject;
                result = m_Transporter.SendCommand(ref commandObj);

                if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    payload = new byte[cmdObject.Payload.Length];
                    Array.Copy(cmdObject.Payload, payload, payload.Length);
                }
            }
            else
            {
                string message = string.Format("[GetADIESidetone]Unsupported Module ID:0x{0:X8}", mIID);
                // Other module IDs return TC_INVALID_INPUT without contacting the phone.
                result = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, message);
            }
            return result;
        }

        public CPResult SetADIESidetone(uint[] IDs, byte[] payload)
        {
            CPResult result;
            uint mIID = IDs[IDs.Length - 2];
            if (mIID == MID_ADIE_SIDETONE)
            {
                //swap tx and rx IDs
                uint[] NewIDs = new uint[IDs.Length];
                // Copies first, so the caller's IDs keep their order. Only the first two entries
                // trade places: {3, 8, m, p} is sent as {8, 3, m, p}. The Get side sends its IDs
                // unswapped.
                Array.Copy(IDs, NewIDs, IDs.Length);
                uint tmp = NewIDs[0];
                NewIDs[0] = NewIDs[1];
                NewIDs[1] = tmp;

                CMDSetADIESidetone cmdObject = new CMDSetADIESidetone(new List<uint>(NewIDs), payload);
                BaseACPHCommand commandObj = cmdObject;
                result = m_Transporter.SendCommand(ref commandObj);
            }
            else
            {
                string message = string.Format("[SetADIESidetone]Unsupported Module ID:0x{0:X8}", mIID);
                result = new CPResult(CPResult.CP_RESULT_TYPE.ERROR, CPResult.CP_RESULT.TC_INVALID_INPUT, message);
            }
            return result;
        }

        public CPResult GetInstanceDataFromDSP(uint[] IDs, out byte[] payload)
        {
            payload = null;

            // Same flow as GetDataFromDSP, with the instance command.
            CMDGetInstanceDataFromDSP cmdObject = new CMDGetInstanceDataFromDSP(new List<uint>(IDs));
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                payload = new byte[cmdObject.Payload.Length];
                cmdObject.Payload.CopyTo(payload, 0);
            }
            return result;
        }

        public CPResult SetInstanceDataToDSP(uint[] IDs, byte[] payload)
        {
            CMDSetInstanceDataToDSP cmdObject = new CMDSetInstanceDataToDSP(new List<uint>(IDs), payload);
            BaseACPHCommand commandObj = cmdObject;
            return m_Transporter.SendCommand(ref commandObj);
        }

        public CPResult GetInstanceDataFromAFE(uint[] IDs, out byte[] payload)
        {
            payload = null;
            uint mIID = IDs[IDs.Length - 2];
            CPResult result;
            if (mIID == MID_AFE_SIDETONE)
            {
                uint afeSidetone;
                // The AFE sidetone path is shared with GetDataFromAFE; no instance-specific
                // sidetone command is used.
                result = GetAFESidetone(IDs[0], out afeSidetone);
                if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    payload = BitConverter.GetBytes(afeSidetone);
                }
            }
            else
            {
                CMDGetInstanceDataFromAFE cmdObject = new CMDGetInstanceDataFromAFE(new List<uint>(IDs));
                BaseACPHCommand commandObj = cmdObject;
                result = m_Transporter.SendCommand(ref commandObj);
                if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    payload = new byte[cmdObject.Payload.Length];
                    cmdObject.Payload.CopyTo(payload, 0);
                }
            }
            return result;
        }

        public CPResult SetInstanceDataToAFE(uint[] IDs, byte[] payload)
        {
            CPResult result;
            uint mIID = IDs[IDs.Length - 2];
            if (mIID == MID_AFE_SIDETONE)
            {
                // Same sidetone handling as SetDataToAFE: a four-byte value, with IDs[0] and
                // IDs[1] as the tx and rx ports.
                uint sidetoneVal = BitConverter.ToUInt32(payload, 0);
                result = SetAFESidetone(IDs[0], IDs[1], sidetoneVal);
            }
            else
            {
                CMDSetInstanceDataToAFE cmdObject = new CMDSetInstanceDataToAFE(new List<uint>(IDs), payload);
                BaseACPHCommand commandObj = cmdObject;
                result = m_Transporter.SendCommand(ref commandObj);
            }

            return result;
        }
        #endregion
    }
}
