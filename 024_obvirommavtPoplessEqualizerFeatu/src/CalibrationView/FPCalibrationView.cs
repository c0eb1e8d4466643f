using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.PoplessEqualizerFeaturePlugin.Properties;
using System.Xml;

namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView
{
    internal class FPCalibrationView : BaseFPCalibrationView
    {
        /// <summary>
        /// constant for the header text of the tab
        /// </summary>
        private const string SPEC_VIEW_TAB_HEADER = "Spec View";
        internal FPCalibrationView(ReadOnlyCollection<IModuleInfo> moduleInfoList)
            : base(moduleInfoList,Resources.InterfaceDefinitions)
        {

        }

        /// <summary>
        /// Gets the calibration view.
        /// The Calibration View component will have two Views - DataView  and a Special View 
        /// </summary>
        /// <param name="context">Context providence.</param>
        /// <param name="featurePluginHost">Feature plugin host, given access to call various FPH APIs</param>
        /// <param name="indices">A dictionary that contains component type (module) -&gt; index mappings</param>
        /// <param name="moduleData">Read only access to fetch data.</param>
        /// <param name="calViewHolder">The calibration view holder for the requested modules.</param>
        /// <returns>
        /// FPResult, the plug-in's result while attempting to retrieve the calibration view
        /// </returns>
        protected override FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewsHolder calViewHolder)
        {
            // Set to null so the version is always read from the payload below.
            uint? midVersion = null ;

           if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
           {
                _logger.Log(LogMsgTypes.Error, this.GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                calViewHolder = null;
                return new FPResult( FPResult.RESULT_TYPE.ERROR,FPResult.ERROR_CODE.INVALID_INPUT_DATA,"Could Not Find Index for Type Module in indices Dictionary");
           }


            Dictionary<UInt32,Byte[]> pidAndPayloadDict=null;
            moduleData.GetAllPIDData(out pidAndPayloadDict);
            if (midVersion == null)
            {
                uint version;

                // The MID version is read from the payload of the module definition index; without
                // it the base view is returned instead of the spec view.
                if (GetMIDVersion(context.Mode, indices[CALTABLE_INDEX.MODULE], pidAndPayloadDict, out version))
                {
                    midVersion = version;
                }
                else
                {
                    _logger.Log(LogMsgTypes.Warning, this.GetType().Name, "Unable to determine the Module Version from Payload", _mainLogControlId);
                    return base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);       
                }
            }

           uint moduleDefId = indices[CALTABLE_INDEX.MODULE];
           List<uint> interfaceIdList;
           // Builds the map from interface id to its XML definition for this version, and returns
           // the interface id list used by the holder.
           Dictionary<uint, XmlNode> interfaceIdToInterfaceXmlMap = GetInterfaceIdToXmlDefMap(context.Mode, moduleDefId, midVersion, pidAndPayloadDict, out interfaceIdList);

           calViewHolder = new CalViewsHolder(GetModuleName(moduleDefId),interfaceIdList, GetBatchCopyFunctionPointer(context.Mode, moduleDefId));

           SpecViewController specViewController = new  SpecViewController(interfaceIdToInterfaceXmlMap,GetModuleName(moduleDefId),_utilsInstance);
           calViewHolder.AddView(specViewController, SPEC_VIEW_TAB_HEADER);
           // The holder is already assigned, so the caller still gets the view even when loading
           // the payload fails.
           FPResult result= specViewController.UpdatePayloadToView(pidAndPayloadDict);
           return result;
        }
    }
}
