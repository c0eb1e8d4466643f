/*
 * Exposes one offline tuning tool to the plugin host through MEF. The constructor fills a
 * one-entry list with id OFFLINE_FLUENCE_TT, and GetTuningToolsList hands that list out.
 * GetTuningToolWindow looks the requested id up in the list and asks the host whether a phone is
 * connected. It builds an OfflineTuningToolWindow only for that id and only when no phone is
 * attached. Every failure sets the window to null and returns an error FPResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FP_FluenceV9;
using obviro.mm.avt.FP_FluenceV9.TuningTool;

namespace obviro.mm.avt.FP_FluenceV9.TuningTool
{
    /// <summary>
    /// The Export attribute lets MEF composition find this class as an IFP_TuningTool
    /// implementation.
    /// </summary>
    [Export(typeof(IFP_TuningTool))]
    public class FP_TuningTool : IFP_TuningTool
    {
        private ILogger _logger;

        private List<ITuningToolInfo> _tuningToolInfoList;

        /// <summary>
        /// This id appears both in the list entry built by the constructor and in the branch that
        /// chooses a window, so changing one needs the other changed too.
        /// </summary>
        private const uint OFFLINE_FLUENCE_TT = 1;

        #region SPF managed interface implementation

        /// <summary>
        /// The out value is the field itself, not a copy, so items a caller adds or removes change
        /// which ids GetTuningToolWindow accepts.
        /// </summary>
        public FPResult GetTuningToolsList(out IList<ITuningToolInfo> tuningToolsInfoList)
        {
            // List of tuning tools provided by this feature plugin
            tuningToolsInfoList = _tuningToolInfoList;

            return new FPResult();
        }

        public FPResult GetTuningToolWindow(uint tuningToolId, IFeaturePluginHost iFPHRefrence, out Window TTWindow)
        {
            // The id is checked against the list first, so an unknown id fails with INVALID_INPUT_DATA
            // without querying the phone.
            ITuningToolInfo requestedToolInfo = _tuningToolInfoList.Find(item => item.TuningToolId == tuningToolId);

            if (requestedToolInfo == null)
            {
                _logger.Log(LogMsgTypes.Error, "Fluence Tuning Tool", "Unable to find a Tuning Tool with Tuning Tool Id = " + tuningToolId);
                TTWindow = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Unexpected tuning tool ID: " + tuningToolId);
            }
            else
            {
                string phoneName = "";
                Boolean isPhoneConnected;
                // The connection query runs for any id found in the list. If its code is not
                // SUCCESS, the call fails with UNKOWN before the id is examined further.
                FPResult result = iFPHRefrence.IsPhoneConnected(out isPhoneConnected, out phoneName);

                if (result.Code != FPResult.ERROR_CODE.SUCCESS)
                {
                    TTWindow = null;
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to get Phone Connection Status");
                }

                if (tuningToolId == OFFLINE_FLUENCE_TT)
                {
                    // The offline tool opens only when no phone is connected; a connected phone
                    // gives UNKOWN, not INVALID_INPUT_DATA.
                    if (isPhoneConnected)
                    {
                        _logger.Log(LogMsgTypes.Warning, "Fluence Tuning Tool", "Offline Fluence Tuning Tool is only accessible in offline mode");
                        TTWindow = null;
                        return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Offline Fluence Tuning Tool is only accessible in offline mode");
                    }
                    else
                    {
                        // The window is given the host's definitions manager, which it passes on
                        // to its RTM_SpecView.
                        TTWindow = new OfflineTuningToolWindow(iFPHRefrence.hDefinitionsManager);
                    }
                }
                else
                {
                    // Reached when an id is in the list but has no window branch here, so a new
                    // list entry without a matching branch still ends with INVALID_INPUT_DATA.
                    _logger.Log(LogMsgTypes.Error, "Fluence Tuning Tool", "Unable to find a Tuning Tool with Tuning Tool Id = " + tuningToolId);
                    TTWindow = null;
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Unexpected tuning tool ID: " + tuningToolId);
                }

                return new FPResult();
            }
        }

        public FP_TuningTool()
        {
            _logger = Logger.Instance;
            _tuningToolInfoList = new List<ITuningToolInfo>() { new TuningToolInfo("Fluence V9 Offline Tuning Tool", OFFLINE_FLUENCE_TT) };
        }

        #endregion
    }

    /// <summary>
    /// Read-only pair of display name and id, fixed at construction and reported to the host
    /// through GetTuningToolsList.
    /// </summary>
    class TuningToolInfo : ITuningToolInfo
    {
        private string _displayText;
        private uint _tuningToolId;

        public string DisplayName
        {
            get
            {
                return _displayText;
            }
        }

        public uint TuningToolId
        {
            get
            {
                return _tuningToolId;
            }
        }

        public TuningToolInfo(string displayText, uint tuningToolId)
        {
            _displayText = displayText;
            _tuningToolId = tuningToolId;
        }
    }
}
