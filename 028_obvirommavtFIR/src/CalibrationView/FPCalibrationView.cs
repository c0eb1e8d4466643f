/*
 * Builds the FIR calibration view by first running the base view construction and then adding a
 * "Spec View" tab driven by a SpecViewController. Before that, it requires a module index and
 * derives the module's MID version from the PID payloads. If the version cannot be parsed, it
 * returns the base view alone, without the spec tab. The MID version, module name and PID payload
 * map select the interface definitions handed to the controller, and the controller's first
 * payload update becomes the method's result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using System.Xml;

namespace obviro.mm.avt.FIR.CalibrationView
{
   internal class FPCalibrationView : BaseFPCalibrationView
   {
      #region Constants and Variables

      private const string SPEC_VIEW_TAB_HEADER = "Spec View";

      #endregion

      #region Constructor

      internal FPCalibrationView(ReadOnlyCollection<IModuleInfo> moduleInfoList)
         : base(moduleInfoList, Resources.InterfaceDefinitions)
      {         
         // This runs after the base constructor, so it replaces whatever list the base set with
         // this single PID.
         _checkBoxEnablePIds = new List<uint>() { 69120 };

      }

      #endregion

      #region Methods
      #region Protected

      protected override FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewsHolder calViewHolder)
      {
         #region Module MID Version validation

         // The version starts as null, so the HasValue check below always takes the parsing
         // branch.
         uint? moduleMIDVersion = default(uint?);
         if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
         {
            _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");

            // The out parameter must be assigned before returning, so the caller receives no view
            // holder with this error.
            calViewHolder = null;

            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_MID, "Could Not Find Index for Type Module in indices Dictionary");
         }

         Dictionary<uint, byte[]> PID_DataMap;
         moduleData.GetAllPIDData(out PID_DataMap);

         if (!moduleMIDVersion.HasValue)
         {
            uint parsedMIDVersion;

            bool retVal = GetMIDVersion(context.Mode, indices[CALTABLE_INDEX.MODULE], PID_DataMap, out parsedMIDVersion);
            if (retVal == true)
               moduleMIDVersion = parsedMIDVersion;
            else
            {
               _logger.Log(LogMsgTypes.Error, GetType().Name, "Unable to determine the Module Version from Payload", _mainLogControlId);
               // On a parse failure, the result is whatever the base produces, and no spec tab is
               // added.
               return base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
            }
         }
         #endregion
         FPResult retResult = base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);

         // A failed base view stops here, before any spec tab is built.
         if (retResult.Code != FPResult.ERROR_CODE.SUCCESS)
            return retResult;

         uint midForMerge = indices[CALTABLE_INDEX.MODULE];
         string moduleName = GetModuleName(midForMerge, null);
         // moduleMIDVersion is non-null at this point, because the parse-failure path has already
         // returned.
         Dictionary<uint, XmlNode> interfaceIdToXmlDefMap = GetInterfaceIdToXmlDefMap(context.Mode, midForMerge, moduleMIDVersion, PID_DataMap);

         //Added for the specview and Spec View view-model
         SpecViewController specController = new SpecViewController(_utilsInstance, interfaceIdToXmlDefMap, calViewHolder, moduleName, context.Mode, indices, PID_DataMap);
         // The controller's update result becomes the return value, but the tab is added below
         // even when that update failed.
         retResult = specController.UpdatePayloadToView(PID_DataMap);
         calViewHolder.AddView(specController, SPEC_VIEW_TAB_HEADER);

         return retResult;
      }
      #endregion

      #endregion
   }
}
