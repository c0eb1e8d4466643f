/*
 * Supplies a calibration view that draws modules whose ID equals MID_WIDE_VOICE or
 * MID_WIDE_VOICE_V2 as a plain text topology block and passes every other case to the base class.
 * The constructor hands the module list and interface definitions to the base, then sets the
 * inherited checkbox ID list. For a matching module, GetTopologyViewBlock takes the name from the
 * host's definitions manager, can add the instance index, and adds a deprecation notice when that
 * state is known.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;

namespace obviro.mm.avt.GenericFeaturePlugin.CalibrationView
{
    class FPCalibrationView : BaseFPCalibrationView
    {
        #region Private Data
        /// <summary>
        /// Either of these two module IDs sends the call down the text block path instead of the
        /// base rendering.
        /// </summary>
        private const UInt32 MID_WIDE_VOICE = 0x10EE2;
        private const UInt32 MID_WIDE_VOICE_V2 = 0x10F1A;
        #endregion
        #region Constructor
        internal FPCalibrationView(ReadOnlyCollection<IModuleInfo> moduleInfoList) : base(moduleInfoList, Resources.InterfaceDefinitions)
        {
            // Assigns a new list of five IDs to the inherited _checkBoxEnablePIds field after the
            // base constructor has run.
            _checkBoxEnablePIds = new List<UInt32>() {
                    0x10E00,
                    0x10C4B,
                    0x10717,
                    0x12A08,
                    0x1270F,
                };
        }
        #endregion

        public override FPResult GetTopologyViewBlock(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, UInt32> indices, bool showInstanceId, obviro.mm.avt.FeaturePlugin.IModuleData moduleData, out TopologyBlockControl TPViewBlockControl)
        {
            // With no MODULE index there is nothing to match, so control falls through to the base
            // implementation.
            if (indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                if ((indices[CALTABLE_INDEX.MODULE] == MID_WIDE_VOICE) || (indices[CALTABLE_INDEX.MODULE] == MID_WIDE_VOICE_V2))
                {
                    UInt32 mid = indices[CALTABLE_INDEX.MODULE];
                    string moduleName = GetModuleName(mid, featurePluginHost.hDefinitionsManager);
                    // The suffix is added only when showInstanceId is true and an INSTANCE index
                    // exists; for example, name X with instance 2 becomes X_2.
                    if (true == showInstanceId)
                    {
                        if (indices.ContainsKey(CALTABLE_INDEX.INSTANCE))
                        {
                            moduleName = moduleName + "_" + indices[CALTABLE_INDEX.INSTANCE];
                        }
                    }
                    // A null result adds no deprecation notice, while true or false is passed on
                    // as is.
                    bool? IsDeprecated = IsModuleDeprecated(mid, featurePluginHost.hDefinitionsManager);
                    TextBlockTopologyControl tbTPViewBlockControl = new TextBlockTopologyControl(context.Mode, indices, moduleData, moduleName);
                    if (IsDeprecated.HasValue)
                    {
                        tbTPViewBlockControl.ShowDeprecationNotification(IsDeprecated.Value);
                    }
                    TPViewBlockControl = tbTPViewBlockControl;
                    // Returns a default FPResult and skips the base rendering for these two
                    // modules.
                    return new FPResult();
                }
            }
            return base.GetTopologyViewBlock(context, featurePluginHost, indices, showInstanceId, moduleData, out TPViewBlockControl);
        }
    }
}
