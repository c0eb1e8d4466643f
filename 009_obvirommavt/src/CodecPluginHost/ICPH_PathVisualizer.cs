using System.Collections.Generic;

namespace obviro.mm.avt.CodecPluginHost
{
    /// <summary>
    /// Read-only subset of the register access in ICPH_RealtimeTuning.
    /// </summary>
    public interface ICPH_PathVisualizer
    {
        #region Realtime Tuning Core

        /// <summary>
        /// This method should be used by the Codec Plugin to query a register value from the target, The protocol used to achieve this will depend on the Codec type. 
        /// Request this method is processed Codec plugin should update the regData.RegisterValue to required register value.
        /// </summary>
        /// <param name="regData">RegisterData class object for the register to be read from the target</param>
        /// <returns>Returns true if the register value was successfully read from the target, false in case of failure.</returns>
        bool GetRegister( ref obviro.mm.avt.CodecPlugin.RegisterData regData );

        /// <summary>
        /// This method should be used by the Codec Plugin to query multiple register value from the target, The protocol used to achieve this will depend on the Codec type. 
        /// Once this method is processed it is expected that Codec Plugin will update registerData[i].Value  with the Read register value
        /// </summary>
        /// <param name="regDataLst">List of RegisterData class objects from which Read is to be performed from the target</param>
        /// <returns>Returns true if the register values were successfully read from the target, false in case of failure.</returns>
        bool GetMultipleRegister( ref List<obviro.mm.avt.CodecPlugin.RegisterData> regDataLst );

        #endregion

    }
}
