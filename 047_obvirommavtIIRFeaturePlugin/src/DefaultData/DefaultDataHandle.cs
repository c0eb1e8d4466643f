using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.IIRFeaturePlugin.DefaultData
{
    /// <summary>
    /// Class to get the Default Payload for IIR Modules.
    /// </summary>
    class DefaultDataHandle : IFP_DefaultData
    {
        #region IFP_DefaultData Members
        /// <summary>
        /// Verifies whether the Module ID and PID is associated with this plugin by <see cref="IFeaturePlugin"/>
        /// and assigns respective data functions.
        /// </summary>
        /// <param name="moduleId">ModuleId</param>
        /// <param name="paramId">PID</param>
        /// <param name="fpGetDefaultDataDelegate">Function to provide default payload if Module is supported.</param>
        public FPResult GetDefaultDataFunctionPointer(uint moduleId, uint paramId, out GetDefaultDataDelegate fpGetDefaultDataDelegate)
        {
            fpGetDefaultDataDelegate = null;
            // Only the multichannel IIR module with its enable, pregain or config PIDs gets a
            // default data function; everything else leaves the delegate null but still returns a
            // default result.
            if (Model.Constants.MID_AUDIO_MULTICHAN_IIR == moduleId)
            {
                if (Model.Constants.PID_AUDIO_MULTICHAN_IIR_ENABLE == paramId || Model.Constants.PID_AUDIO_MULTICHAN_IIR_PREGAIN == paramId ||
                    Model.Constants.PID_AUDIO_MULTICHAN_IIR_CONFIG_PARAM == paramId)
                {
                    fpGetDefaultDataDelegate = new GetDefaultDataDelegate(GetDefaultData);
                }
            }
            return new FPResult();
        }

        /// <summary>
        /// Provides the default Payload to the requested ModuleID PID
        /// </summary>
        /// <param name="context">Default data context</param>
        /// <param name="deviceProps">Device Properties</param>
        /// <param name="moduleDefinition">ModuleDef Which uses the PID</param>
        /// <param name="CalTable">Indicating the Cal path</param>
        /// <param name="indicesList">Indices from the CKV</param>
        /// <param name="pIdDefaultData">Provides the default payload of the respective PID</param>
        /// <returns>true if the provided data is valid else false</returns>
        private bool GetDefaultData(IDefaultDataContext context, IDeviceProperties deviceProps, IModuleDefinition moduleDefinition, ACDB_CALTABLE CalTable, Dictionary<CALTABLE_INDEX, uint> indicesList, out byte[] pIdDefaultData)
        {
            pIdDefaultData = null;
            uint paramId = 0;
            byte[] data = null;
            IParamDefinition paramDef = null;

            // The PID must be present in the indices and defined in the module definition,
            // otherwise no default payload is produced.
            if (indicesList.ContainsKey(CALTABLE_INDEX.PARAM))
            {
                paramId = indicesList[CALTABLE_INDEX.PARAM];
                paramDef = moduleDefinition.ParamDefinitions.FirstOrDefault(X => X.ParamId == paramId);
                if (paramDef == null)
                    return false;
            }
            else return false;

            if (Model.Constants.PID_AUDIO_MULTICHAN_IIR_ENABLE == paramId || Model.Constants.PID_AUDIO_MULTICHAN_IIR_PREGAIN == paramId ||
               Model.Constants.PID_AUDIO_MULTICHAN_IIR_CONFIG_PARAM == paramId)
            {
                // Element 0 is taken as the channel count and element 1 as the per channel struct
                // array; both are filled from the device properties so the default payload matches
                // the device's channel layout.
                IConfigElement channelstotal = paramDef.ElementsList[0] as IConfigElement;
                if (channelstotal != null)
                {
                    channelstotal.SetDefaultValue(null, BitConverter.GetBytes(deviceProps.Channels));
                    channelstotal.SetValue(deviceProps.Channels);
                }

                IStructArray channels = paramDef.ElementsList[1] as IStructArray;
                if (channels != null)
                {
                    // Indexes ChannelTypes by struct position, so the device must report at least
                    // as many channel types as the array holds structs.
                    for (int countStructs = 0; countStructs < channels.StructsList.Count; countStructs++)
                    {
                        IConfigElement conf = channels.StructsList[countStructs].ChildrenList[0] as IConfigElement;
                        if (conf != null)
                        {
                            conf.SetDefaultValue(null, BitConverter.GetBytes(deviceProps.ChannelTypes[countStructs]));
                            conf.SetValue(deviceProps.ChannelTypes[countStructs]);
                        }
                    }
                }

                byte[] pIdData = null;
                // If payload generation fails, pIdDefaultData stays null but the method still
                // returns true.
                if (paramDef.GeneratePayload(out pIdData))
                {
                    // Copies the generated buffer so the returned array is separate from the one
                    // the parameter definition filled.
                    pIdDefaultData = Enumerable.ToArray(pIdData);
                }
            }
            else if (paramDef != null)
            {
                paramDef.GetDefaultPayload(null, out data);
            }
            else
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
