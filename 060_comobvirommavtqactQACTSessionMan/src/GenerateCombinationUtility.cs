/*
 * Builds default rows for three table shapes from one module definition. For each param definition
 * it makes an Indices key from the given device or device-pair IDs plus the module and param IDs,
 * and pairs that key with the param's BasicDefaultData. Each method assigns a new output list, so
 * the caller gets one entry per param in definition order, or an empty list when the module has no
 * params.
 */
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    #region GenerateCombinationUtility static class
    static class GenerateCombinationUtility
    {
        /// <summary>
        /// Keys per-device table rows by DEVICE, MODULE and PARAM; for a module with params 1 and 2
        /// on device 7 it yields two entries, (7, module, 1) and (7, module, 2).
        /// </summary>
        public static void GenerateCombinationsForDevProcTable(uint deviceId, IModuleDefinition moduleDefinition, out List<KeyValuePair<Indices, byte[]>> indicesToPayloadMap )
        {

            indicesToPayloadMap = new List<KeyValuePair<Indices, byte[]>>();
                      
            Indices indices;
            foreach (IParamDefinition paramDefinition in moduleDefinition.ParamDefinitions)
            {
                // A new Indices and dictionary are built on every pass, so no two entries share a
                // key object.
                indices = new Indices(
                new Dictionary<TABLE_INDEX, uint>()
                {
                    {TABLE_INDEX.DEVICE, deviceId},
                    {TABLE_INDEX.MODULE, moduleDefinition.ModuleId},
                    {TABLE_INDEX.PARAM, paramDefinition.ParamId}
                });
                indicesToPayloadMap.Add(new KeyValuePair<Indices, byte[]>(indices, paramDefinition.BasicDefaultData));
            }
        }

        /// <summary>
        /// Same as the per-device form, except that the device appears twice, as DEVICE_TX and
        /// DEVICE_RX, and the order of the two IDs matters.
        /// </summary>
        public static void GenerateCombinationsForDevPairProcTable(uint txDeviceId, uint rxDeviceId, IModuleDefinition moduleDefinition, out List<KeyValuePair<Indices, byte[]>> indicesToPayloadMap)
        {

            indicesToPayloadMap = new List<KeyValuePair<Indices, byte[]>>();

            Indices indices;
            foreach (IParamDefinition paramDefinition in moduleDefinition.ParamDefinitions)
            {
                indices = new Indices(
                new Dictionary<TABLE_INDEX, uint>()
                {
                    {TABLE_INDEX.DEVICE_TX, txDeviceId},
                    {TABLE_INDEX.DEVICE_RX, rxDeviceId},
                    {TABLE_INDEX.MODULE, moduleDefinition.ModuleId},
                    {TABLE_INDEX.PARAM, paramDefinition.ParamId}
                });
                indicesToPayloadMap.Add(new KeyValuePair<Indices, byte[]>(indices, paramDefinition.BasicDefaultData));
            }
        }

        /// <summary>
        /// Global table rows carry no device index, only MODULE and PARAM.
        /// </summary>
        public static void GenerateCobinationForGlobalTable(IModuleDefinition moduleDefinition, out List<KeyValuePair<Indices, byte[]>> indicesToPayloadMap)
        {
            
            indicesToPayloadMap = new List<KeyValuePair<Indices, byte[]>>();
            Indices indices;
            foreach (IParamDefinition paramDefinition in moduleDefinition.ParamDefinitions)
            {
                indices = new Indices(
                new Dictionary<TABLE_INDEX, uint>()
                {
                    {TABLE_INDEX.MODULE, moduleDefinition.ModuleId},
                    {TABLE_INDEX.PARAM, paramDefinition.ParamId}
                });
                indicesToPayloadMap.Add(new KeyValuePair<Indices, byte[]>(indices, paramDefinition.BasicDefaultData));
            }
        }
    }
    #endregion
}
