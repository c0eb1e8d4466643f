using System.Collections.Generic;
using System.Collections;

using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;

namespace obviro.mm.avt.CodecPluginHost
{
    /// <summary>
    /// Host-side storage for CDSP topology tables, addressed by table id and indices.
    /// </summary>
    public interface ICPH_CDSPTopologyData
    {
        /// <summary>
        /// The bool reports success; the out array can only be relied on when it is true.
        /// </summary>
        bool GetGlobalPropertyData(uint propertyId, out byte[] globalPropertyData);

        /// <summary>
        /// This method is used to set the global property data to the Codec Plugin.
        /// </summary>
        /// <param name="propertyId">Id defining the Global Property</param>
        /// <param name="globalPropertyData">New Global Data</param>
        bool SetGlobalPropertyData( uint propertyId , byte[] globalPropertyData );

        /// <summary>
        /// The returned enumerator is valid only when the call returns true.
        /// </summary>
        bool GetAllExistingDevicesInfo(out IEnumerator<DeviceDefinition> deviceDefinitionsList);

        bool GetAllExistingDataInTable( uint tableId, out IEnumerator<CodecPPData> codecPPDataEnumerator );


        /// <summary>
        /// Adds a new row; use SetCodecPPData to change an existing one.
        /// </summary>
        bool AddCodecPPData( uint tableId, CodecPPData codecPPData );

        bool DeleteCodecPPData( uint tableId, Indices indices );

        /// <summary>
        /// Reports failure through the returned array rather than a bool.
        /// </summary>
        byte[] GetCodecPPData( uint tableId, Indices indices);

        bool SetCodecPPData( uint tableId, CodecPPData codecPPData );

    }
}
