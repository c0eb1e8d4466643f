using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    partial class MSMConnectionPlugin
    {
        #region ADIE RTC service

          /// <summary>
        /// Gets ADIE RTC version information
        /// </summary>
        /// <param name="ADIERTCVersion"></param>
        /// <returns></returns>
        public CPResult GetADIERTCVersionInfo(out TCVersionInfo ADIERTCVersion)
        {
            ADIERTCVersion = null;
            CMDGetADIERTCVersion cmdObject = new CMDGetADIERTCVersion();
            BaseACPHCommand commandObj = cmdObject;

            CPResult result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                ADIERTCVersion = new TCVersionInfo(cmdObject.Major, cmdObject.Minor);
            }

            return result;
        }

        /// <summary>
        /// Gets the CodecType information
        /// </summary>
        /// <param name="CodecType">returns codec info as required</param>
        /// <returns>success/failure callbacks</returns>
        public CPResult GetCodecType(ref string CodecType)
        {
            CodecType = "";
            RegisterInfo regLow = new RegisterInfo(6, 0xFFFFFFFF); /// these are the registers responsible to give ADIE codec info
            RegisterInfo regHi = new RegisterInfo(7, 0xFFFFFFFF); /// these are the registers responsible to give ADIE codec info

            CMDGetADIERegisterV1 cmdObject = new CMDGetADIERegisterV1(regLow); /// get low-register values from the other target.
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                CodecType = regLow.Value.ToString("X2");
                // The same command object is sent again with the high register.
                cmdObject.RegisterInfo = regHi;
                commandObj = cmdObject;
                result = m_Transporter.SendCommand(ref commandObj);

                if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    CodecType = regHi.Value.ToString("X2") + CodecType; ;
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, "Successfully queried CodecVersion: " + CodecType);
                    return result;
                }
                else
                {
                    CodecType = "";
                }
            }

            Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Error, CPLogTag, "Failed to query CodecTypes");
            return result;
        }

        public CPResult GetCodecInfo(out List<uint> codecList)
        {
            codecList = new List<uint>();
            CMDGetCodecInfo cmdObject = new CMDGetCodecInfo();
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);
            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                codecList = new List<uint>(cmdObject.CodecIDs);
                result.Description = "GetCodecInfo success";
            }
            else
            {
                result.Description = "Faild to get codec info";
            }
            return result;
        }

        /// <summary>
        /// Same scheme using registers 4 and 5. For example, low 0x10 and high 0x3 give "0310".
        /// </summary>
        public CPResult GetCodecVersion(ref string CodecVers)
        {
            CodecVers = "";
            RegisterInfo regLow = new RegisterInfo(4, 0xFFFFFFFF); /// these are the registers responsible to give ADIE codec version
            RegisterInfo regHi = new RegisterInfo(5, 0xFFFFFFFF); /// these are the registers responsible to give ADIE codec version

            CMDGetADIERegisterV1 cmdObject = new CMDGetADIERegisterV1(regLow); /// get low-register values from the other target.
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                CodecVers = regLow.Value.ToString("X2");
                cmdObject.RegisterInfo = regHi;
                commandObj = cmdObject;
                result = m_Transporter.SendCommand(ref commandObj);

                if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
                {
                    CodecVers = regHi.Value.ToString("X2") + CodecVers; //swapped to give XXYYZZ instead of YYXXZZ
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Information, CPLogTag, "Successfully queried CodecVersion: " + CodecVers);
                    return result;
                }
                else
                {
                    CodecVers = "";
                }
            }

            Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Error, CPLogTag, "Failed to query CodecVersion");
            return result;
        }

        /// <summary>
        /// Gets the ADIE RTC register contents singly
        /// </summary>
        /// <param name="regInfo">appropriate register inforamtion</param>
        /// <returns></returns>
        public CPResult GetADIERegisterV1(ref RegisterInfo regInfo)
        {
            CMDGetADIERegisterV1 cmdObject = new CMDGetADIERegisterV1(regInfo);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                result.Description = "GetADIERegister success";
                return result;
            }
            result.Description = "Failed to Get ADIE register";
            return result;
        }

        /// <summary>
        /// Sets the ADIE RTC register contents singly
        /// </summary>
        /// <param name="regInfo">appropriate register inforamtion</param>
        /// <returns></returns>
        public CPResult SetADIERegisterV1(RegisterInfo regInfo)
        {
            CMDSetADIERegisterV1 cmdObject = new CMDSetADIERegisterV1(regInfo);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                result.Description = "SetADIERegister success";
                return result;
            }
            result.Description = "Failed to Set ADIE register";
            return result;
        }

        /// <summary>
        /// Gets the ADIE RTC register contents multiple times
        /// </summary>
        /// <param name="regInfoList">list of register information</param>
        /// <returns></returns>
        public CPResult GetADIERegisterMultipleV1(ref List<RegisterInfo> regInfoList)
        {
            CMDGetADIERegisterMultipleV1 cmdObject = new CMDGetADIERegisterMultipleV1(regInfoList);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                result.Description = "GetADIERegisterMultiple success";
                return result;
            }
            result.Description = "Failed to Get multiple ADIE registers";
            return result;
        }

        /// <summary>
        /// Sets the ADIE RTC register contents multiple times
        /// </summary>
        /// <param name="regInfoList">list of register information</param>
        /// <returns></returns>
        public CPResult SetADIERegisterMultipleV1(List<RegisterInfo> regInfoList)
        {
            CMDSetADIERegisterMultipleV1 cmdObject = new CMDSetADIERegisterMultipleV1(regInfoList);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                result.Description = "SetADIERegisterMultiple success";
                return result;
            }
            result.Description = "Failed to Set multiple ADIE registers";
            return result;
        }

        /// <summary>
        /// Gets the ADIE RTC register contents singly
        /// </summary>
        /// <param name="CodecHandle">Codec handle to identify</param>
        /// <param name="regInfo">appropriate register inforamtion</param>
        /// <returns></returns>
        public CPResult GetADIERegisterV2(uint CodecHandle, ref RegisterInfo regInfo)
        {
            CMDGetADIERegisterV2 cmdObject = new CMDGetADIERegisterV2(CodecHandle, regInfo);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                result.Description = "GetADIERegister success";
                return result;
            }
            result.Description = "Failed to Get ADIE register";
            return result;
        }

        /// <summary>
        /// Sets the ADIE RTC register contents singly
        /// </summary>
        /// <param name="CodecHandle">Codec handle to identify</param>
        /// <param name="regInfo">appropriate register inforamtion</param>
        /// <returns></returns>
        public CPResult SetADIERegisterV2(uint CodecHandle, RegisterInfo regInfo)
        {
            CMDSetADIERegisterV2 cmdObject = new CMDSetADIERegisterV2(CodecHandle, regInfo);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                result.Description = "SetADIERegister success";
                return result;
            }
            result.Description = "Failed to Set ADIE register";
            return result;
        }

        /// <summary>
        /// Gets the ADIE RTC register contents multiple times
        /// </summary>
        /// <param name="CodecHandle">Codec handle to identify</param>
        /// <param name="regInfoList">list of register information</param>
        /// <returns></returns>
        public CPResult GetADIERegisterMultipleV2(uint CodecHandle, ref List<RegisterInfo> regInfoList)
        {
            CMDGetADIERegisterMultipleV2 cmdObject = new CMDGetADIERegisterMultipleV2(CodecHandle, regInfoList);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                result.Description = "GetADIERegisterMultiple success";
                return result;
            }
            result.Description = "Failed to Get multiple ADIE registers";
            return result;
        }

        /// <summary>
        /// Sets the ADIE RTC register contents multiple times
        /// </summary>
        /// <param name="CodecHandle">Codec handle to identify</param>
        /// <param name="regInfoList">list of register information</param>
        /// <returns></returns>
        public CPResult SetADIERegisterMultipleV2(uint CodecHandle, List<RegisterInfo> regInfoList)
        {
            CMDSetADIERegisterMultipleV2 cmdObject = new CMDSetADIERegisterMultipleV2(CodecHandle, regInfoList);
            BaseACPHCommand commandObj = cmdObject;
            CPResult result = m_Transporter.SendCommand(ref commandObj);

            if (result.Code == CPResult.CP_RESULT.TC_SUCCESS)
            {
                result.Description = "SetADIERegisterMultiple success";
                return result;
            }
            result.Description = "Failed to Set multiple ADIE registers";
            return result;
        }

        #endregion
    }
}
