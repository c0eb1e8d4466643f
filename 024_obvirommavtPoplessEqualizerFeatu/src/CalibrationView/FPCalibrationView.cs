using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.CalibrationView.DataViewController;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.PoplessEqualizerFeaturePlugin.Properties;
using System.Xml;
using obviro.mm.avt.PoplessEqualizerFeaturePlugin.Utils;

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

           if (!indices.ContainsKey(CALTABLE_INDEX.MODULE_DEFS))
           {
                _logger.Log(LogMsgTypes.Error, this.GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                calViewHolder = null;
                return new FPResult( FPResult.RESULT_TYPE.FAILURE,FPResult.ERROR_CODE.WRONG_PARAM,"Could Not Find Index for Type Module in indices Dictionary");
           }


            Dictionary<UInt32,Byte[]> pidAndPayloadDict=null;
            moduleData.GetAllPIDData(out pidAndPayloadDict);
            if (midVersion == null)
            {
                uint version;

                // The MID version is read from the payload of the module definition index; without
                // it the base view is returned instead of the spec view.
                if (GetMIDVersion((ModeType)context.Mode, indices[CALTABLE_INDEX.MODULE_DEFS], pidAndPayloadDict, out version))
                {
                    midVersion = version;
                }
                else
                {
                    _logger.Log(LogMsgTypes.Warn, this.GetType().Name, "Unable to determine the Module Version from Payload", _mainLogControlId);
                    return base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);       
                }
            }

           uint moduleDefId = indices[CALTABLE_INDEX.MODULE_DEFS];
           List<uint> interfaceIdList;
           // Builds the map from interface id to its XML definition for this version, and returns
           // the interface id list used by the holder.
           Dictionary<uint, XmlNode> interfaceIdToInterfaceXmlMap = GetInterfaceIdToXmlDefMap((ModeType)context.Mode, moduleDefId, midVersion, pidAndPayloadDict, out interfaceIdList);

           calViewHolder = new CalViewsHolder(GetModuleName(moduleDefId),interfaceIdList);

           SpecViewController specViewController = new  SpecViewController(interfaceIdToInterfaceXmlMap,GetModuleName(moduleDefId),_utilsInstance);
           calViewHolder.AddView(specViewController, SPEC_VIEW_TAB_HEADER);
           // The holder is already assigned, so the caller still gets the view even when loading
           // the payload fails.
           FPResult result= specViewController.UpdatePayloadToView(pidAndPayloadDict);
           return result;
        }
    }
}
