namespace obviro.mm.avt.OBPM.Controller
{
    using System.Collections.Generic;
    using obviro.mm.avt.FeaturePlugin;
    using obviro.mm.avt.FeaturePluginHost;
    using obviro.mm.avt.UtilityLib;
    using obviro.mm.avt.UtilityLib.Enums;
    using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

    /// <summary>
    /// class for FPH WDSP Definitions manager implementation
    /// </summary>
    internal class WDSPDefinitionsManager : IFPH_DefinitionsManager
    {
        #region Private Fields
        
        private IBaseController _baseController;
        
        #endregion // Private Fields
        
        #region Public Methods

        /// <summary>
        /// Returns a Module definition XML string. Since this is not supported, 
        /// out XML string is set to null and returns error string that "Cannot get WDSP Definitions in XML Format"
        /// </summary>
        /// <param name="moduleId">Module Id</param>
        /// <param name="moduleDefXmlStr">Module definition XML in string format</param>
        /// <returns>Returns an instance of FPResult that represents error string, type, error code</returns>
        public FPResult GetModuleDefinition(uint moduleId, out string moduleDefXmlStr)
        {
            // The out parameter must be assigned before returning; null signals that no XML is
            // produced.
            moduleDefXmlStr = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "Cannot get WDSP Definitions in XML Format");
        }

        /// <summary>
        /// Returns status of module definition query for WDSP
        /// </summary>
        /// <param name="moduleId">Module Id</param>
        /// <param name="wDspModuleDefinition">Output parameter to return module definition on successful query</param>
        /// <returns>Returns an instance of FPResult that represents error string, type, error code</returns>
        public FPResult GetModuleDefinition(uint moduleId, out IModuleDefinition wDspModuleDefinition)
        {
            FPResult result = null;
            OBPMRESULT res = _baseController.GetModuleDefinition(moduleId, out wDspModuleDefinition);
            // A success status with a null definition still counts as failure, so callers only
            // receive success together with a non-null definition.
            if ((res.Result == RESULT.SUCCESS) && (wDspModuleDefinition != null))
            {
                result = new FPResult();
            }
            else
            {
                // On failure the out parameter keeps whatever the controller assigned, which may
                // be non-null when the status was not SUCCESS.
                result = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES,
                                      "Unable to find WDSP Interface Definition in Session Manager");
            }

            return result;
        }

        /// <summary>
        /// Module definition query with indices. Since this is not supported, out module definition is set to null
        /// </summary>
        /// <param name="topologyId">Topology Id</param>
        /// <param name="moduleId">Module Id</param>
        /// <param name="instanceId">Instance Id</param>
        /// <param name="moduleDefinition">Module definition</param>
        /// <returns>Returns an instance of FPResult that represents error string, type, error code</returns>
        public FPResult GetModuleDefinition(uint topologyId, uint moduleId, uint instanceId, out IModuleDefinition moduleDefinition)
        {
            moduleDefinition = null;
            // Unlike the XML overloads, this reports invalid parameters rather than not
            // implemented, so callers can tell the two refusals apart.
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Module definition query not supported for WDSP with indices!");
        }

        /// <summary>
        /// Gets the hardware buffer types dictionary used for WDSP Signal Manager's definitions
        /// </summary>
        /// <param name="ChannelMappingDictionary">Out parameter to return hardware buffer types dictionary</param>
        /// <returns>Returns an instance of FPResult that represents error string, type, error code</returns>
        public FPResult GetSupportedChannelTypes(out Dictionary<uint, string> ChannelMappingDictionary)
        {
            // Always a fresh, empty dictionary with a success result, so callers get no channel
            // types but never a null map.
            ChannelMappingDictionary = new Dictionary<uint, string>();
            return new FPResult();
        }

        /// <summary>
        /// Returns a Interface definition XML string. Since this is not supported, out XML string is set to null
        /// </summary>
        /// <param name="interfaceId">Interface Id</param>
        /// <param name="interfaceDefXmlStr">Interface definition XML in string format</param>
        /// <returns>Returns an instance of FPResult that represents error string, type, error code</returns>
        public FPResult GetInterfaceDefinition(uint interfaceId, out string interfaceDefXmlStr)
        {
            // Interface definitions are refused with the same message used for module XML
            // requests.
            interfaceDefXmlStr = null;
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_SERVICES, "Cannot get WDSP Definitions in XML Format");
        }

        #endregion // Public Methods

        /// <summary>
        /// Initializes a new instance of the WDSPDefinitionsManager class
        /// </summary>
        /// <param name="baseController">Base controller</param>
        public WDSPDefinitionsManager(IBaseController baseController)
        {
            // Stored without a null check; a null controller surfaces only when
            // GetModuleDefinition or SetModuleDefinition call through it.
            _baseController = baseController;
        }

        /// <summary><see cref="IFPH_DefinitionsManager"/></summary>
        public FPResult SetModuleDefinition(IModuleDefinition moduleDefinition)
        {
            FPResult result = new FPResult();
            // The request carries one definition under DEFINITION_UPDATE only; the result
            // dictionary is read back under that same key and object.
            Dictionary<ACTION_TYPE, IList<IModuleDefinition>> moduleDefs = new Dictionary<ACTION_TYPE, IList<IModuleDefinition>>
            {
                {
                    ACTION_TYPE.UPDATE,
                    new List<IModuleDefinition>
                        {
                            moduleDefinition
                        }
                }
            };
            Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> dictRes;
            // The WDSP type is passed explicitly and both extra arguments are null, so only the
            // definition update list is sent.
            var res = _baseController.SetModuleList(DSP_TYPE.WDSP, moduleDefs, null, null, out dictRes);

            // A null result dictionary is treated as failure regardless of the returned status, so
            // a success status alone never reports success.
            if (null != dictRes)
            {
                // Success needs all four conditions: controller success, the action key present,
                // this exact definition present, and its flag true. Any missing entry yields the
                // same failure as an explicit false.
                if (((res.Result == RESULT.SUCCESS) && dictRes.ContainsKey(ACTION_TYPE.UPDATE)
                    && dictRes[ACTION_TYPE.UPDATE].ContainsKey(moduleDefinition)
                    && dictRes[ACTION_TYPE.UPDATE][moduleDefinition]))
                {
                    // The result was already constructed above; SetResult overwrites it on both
                    // paths, so the default value is never returned.
                    result.SetResult(FPResult.RESULT_TYPE.SUCESS, FPResult.ERROR_CODE.SUCCESS, "Update Module Definition information successful");
                }
                else
                {
                    result.SetResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to Update Module Definition information");
                }
            }
            else
            {
                result.SetResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to Update Module Definition information");
            }

            return result;
        }
    }       // WDSPDefinitionsManager

}           // obviro.mm.avt.OBPM.Controller
