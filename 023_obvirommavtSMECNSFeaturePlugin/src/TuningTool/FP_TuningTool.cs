/*
 * Offers the host a single offline SMECNS V2 tuning tool through MEF. The constructor fills a list
 * of tool descriptors, and GetTuningToolsList hands that list out. GetTuningToolWindow first looks
 * the requested ID up in the list, then asks the host whether a phone is connected, and opens the
 * offline window only when no phone is connected. Every failure returns an error FPResult with a
 * null window, and an unknown ID or a connected phone is also logged.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using System.Windows;
using obviro.mm.avt.SMECNSFeaturePlugin;
using obviro.mm.avt.SMECNSFeaturePlugin.TuningTool;

namespace obviro.mm.avt.SMECNSFeaturePlugin.TuningTool
{
    [Export(typeof(IFP_TuningTool))]
    public class FP_TuningTool : IFP_TuningTool
    {
        // TuningToolIds of tuning tools supported by this plugin
        private const uint OFFLINE_SMECNS_TT = 0x0001;

        private ILogger _logger;
        private List<ITuningToolInfo> _tuningToolInfoList;

        #region IFP_TuningTool implementation
        public FPResult GetTuningToolsList(out IList<ITuningToolInfo> tuningToolsInfoList)
        {
            // Hands out the same list instance that the lookups use, not a copy, so anything the
            // caller adds or removes changes what GetTuningToolWindow can find.
            tuningToolsInfoList = _tuningToolInfoList;
            return new FPResult();
        }

        public FPResult GetTuningToolWindow(uint tuningToolId, IFeaturePluginHost iFPHRefrence, out Window TTWindow)
        {
            // List.Find returns null when no entry matches. For example, an ID of 2 takes the
            // INVALID_INPUT_DATA path below.
            ITuningToolInfo ttInfo = _tuningToolInfoList.Find(interator => interator.TuningToolId == tuningToolId);
            if (null == ttInfo)
            {
                string message = "Unable to find a Tuning Tool with Tuning Tool Id = " + tuningToolId;
                _logger.Log(LogMsgTypes.Error, "SMECNS V2 Tuning Tool", message);
                TTWindow = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Unexpected tuning tool ID: " + tuningToolId);// Error: Tuning Tool id not found
            }

            string featureModuleString;
            bool isPhoneConnected;
            // A failed status query returns an UNKOWN error without logging, and the switch is
            // never reached.
            FPResult fpResult = iFPHRefrence.IsPhoneConnected(out isPhoneConnected, out featureModuleString);
            if(fpResult.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                TTWindow = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to get Phone Connection Status");
            }

            // Each ID in the list needs its own case here. An ID that passes the lookup but has no
            // case falls through to default and is rejected like an unknown one.
            switch (tuningToolId)
            {
                case OFFLINE_SMECNS_TT:
                    {
                        // A connected phone means online mode, so the offline tool is refused and
                        // the refusal is logged as information, not as an error.
                        if (isPhoneConnected == true)
                        {
                            _logger.Log(LogMsgTypes.Information, "SMECNS V2 Tuning Tool", "Offline SMECNS V2 Tuning Tool is only accessible in offline mode");
                            TTWindow = null;
                            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Offline SMECNS V2 Tuning Tool is only accessible in offline mode");
                        }
                        // A new window is created on each successful call, and nothing here keeps
                        // a reference to it.
                        TTWindow = new OfflineTuningToolWindow();
                        return new FPResult();
                    }
                default:
                    {
                        string message = "Unable to find a Tuning Tool with Tuning Tool Id = " + tuningToolId;
                        _logger.Log(LogMsgTypes.Error, "SMECNS V2 Tuning Tool", message);
                        TTWindow = null;
                        return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Unexpected tuning tool ID: " + tuningToolId);
                    }
            }
        }

        #endregion
        #region Constructors
        /// <summary>
        /// MEF uses this constructor for the export, so the logger and the one-entry list are ready
        /// before any interface call.
        /// </summary>
        public FP_TuningTool()
        {
            _logger = Logger.Instance;
            _tuningToolInfoList = new List<ITuningToolInfo>()
                                  {
                                      new TuningToolInfo("SMECNS_V2 Offline Tuning Tool",
                                                     OFFLINE_SMECNS_TT) 
                                  };
        }
        #endregion
    }

    #region Class TuningToolInfo implementation

    /// <summary>
    /// Immutable pair of display name and ID, set once in the constructor and only read through the
    /// properties.
    /// </summary>
    internal class TuningToolInfo : ITuningToolInfo
    {
        string _displayText;
        uint _tuningToolId;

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
    #endregion
}
