using System;
using System.Collections.Generic;

namespace obviro.mm.avt.CodecPluginHost
{
    /// <summary>
    /// Register reads and writes on the target, together with codec identification.
    /// </summary>
    public interface ICPH_RealtimeTuning
    {
        #region Realtime Tuning

        /// <summary>
        /// This method should be used by the Codec Plugin to query a register value from the target, The protocol used to achieve this will depend on the Codec type. 
        /// Request this method is processed Codec plugin should update the regData.RegisterValue to required register value.
        /// </summary>
        /// <param name="regData">RegisterData class object for the register to be read from the target</param>
        /// <returns>Returns true if the register value was successfully read from the target, false in case of failure.</returns>
        bool GetRegister( ref obviro.mm.avt.CodecPlugin.RegisterData regData );

        /// <summary>
        /// This method should be used by the Codec Plugin to write a value to the register at the target, Protocol used to achieve this will depend on the Codec Type.
        /// </summary>
        /// <param name="regData">RegisterData class object for the register to be written to the target</param>
        /// <returns>Returns true if the register value was successfully written to the target, false in case of failure.</returns>
        bool SetRegister( obviro.mm.avt.CodecPlugin.RegisterData regData );

        /// <summary>
        /// This method should be used by the Codec Plugin to query multiple register value from the target, The protocol used to achieve this will depend on the Codec type. 
        /// Once this method is processed it is expected that Codec Plugin will update registerData[i].Value  with the Read register value
        /// </summary>
        /// <param name="regDataLst">List of RegisterData class objects from which Read is to be performed from the target</param>
        /// <returns>Returns true if the register values were successfully read from the target, false in case of failure.</returns>
        bool GetMultipleRegister( ref List<obviro.mm.avt.CodecPlugin.RegisterData> regDataLst );

        /// <summary>
        /// This method should be used by the Codec Plugin to write multiple register values at the target, Protocol used to achieve this will depend on the Codec Type.
        /// </summary>
        /// <param name="regDataLst">List of RegisterData class objects to which Write is to be performed.</param>
        /// <returns>Returns true if the register values were successfully written to the target, false in case of failure.</returns>
        bool SetMultipleRegister( List<obviro.mm.avt.CodecPlugin.RegisterData> regDataLst );

        /// <summary>
        /// This function should be used by the Codec Plugin to retrieve the Codec Information. This information is used by CodecPluginHost to determine whether the 
        /// device is supported by Experience Advisor or not.
        /// </summary>
        /// <param name="codecId">CodecID as populated in deviceInfo during GetDeviceInfo method call.</param>
        /// <param name="codecVersion">AdieID populated in deviceInfo during GetDeviceInfo method call.</param>
        void GetCodecInfo(out string codecId, out string codecVersion);


        /// <summary>
        /// Major and minor versions are returned separately.
        /// </summary>
        void GetADIERTCVersions(out uint majorVersion, out uint minorVersion);

        /// <summary>
        /// List form of GetCodecInfo, one entry per codec.
        /// </summary>
        void GetCodecInfo_V2(out List<obviro.mm.avt.CodecPlugin.ADIECodecInfo> adieCodecInfoList);

        #endregion
    }
}
