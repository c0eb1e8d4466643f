/*
 * Keeps the checkbox and graph collections that the coefficient view binds to, and fills them from
 * parsed payloads. UpdateRTMDataToView picks this view's payload out of a dictionary by interface
 * ID and hands it to AFCoeffs.Parse. It then makes sure one checkbox and one graph exist for each
 * coefficient name, and plots each coefficient list into the graph carrying that name. The name
 * links all three steps, and SelectGraphs also uses it to show or hide a graph.
 */
using obviro.mm.avt.FluenceCustomControls.Views.AFCoeff;
using obviro.mm.avt.GenericControls.GraphViewV2;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;


namespace obviro.mm.avt.FluenceCustomControls.Views.AFCoeff
{
    internal class AFCoeffsViewModel
    {
        //// AF_COEFF
        public const uint PARAM_ID_FLUENCE_CMN_LEC_AF_COEFF_MONITOR = 0x10EBD;

        #region Private member variables

        /// <summary>
        /// Interface ID of RTM logging parameter
        /// </summary>
        private uint _interfaceId;
        /// <summary>
        /// list of checkbox to display in view
        /// </summary>
        private ObservableCollection<CheckBoxViewModel> _checkBoxList;
        /// <summary>
        /// List of Graphs to display in view
        /// </summary>
        private ObservableCollection<SignalGraphCtlV2> _signalGraphList;

        /// <summary>
        /// instance of all coefficient class
        /// </summary>
        private AFCoeffs _afCoeffInstance = new AFCoeffs();
        #endregion Private member variables

        #region Public Properties
        public ObservableCollection<CheckBoxViewModel> CheckBoxList
        {
            get
            {
                return _checkBoxList;
            }
            set
            {
                _checkBoxList = value;
            }
        }

        public ObservableCollection<SignalGraphCtlV2> SignalGraphList
        {
            get
            {
                return _signalGraphList;
            }
            set
            {
                _signalGraphList = value;
            }
        }
        #endregion Public Properties

        #region Constructor
        /// <summary>
        /// Both collections start empty, so the first update creates every checkbox and graph.
        /// </summary>
        public AFCoeffsViewModel(uint intId)
        {
            _interfaceId = intId;
            _checkBoxList = new ObservableCollection<CheckBoxViewModel>();
            _signalGraphList = new ObservableCollection<SignalGraphCtlV2>();
        }
        #endregion Constructor

        /// <summary>
        /// Parses the obtained RTM data and populate the graph controls
        /// </summary>
        /// <param name="pid_payload_dic"></param>
        internal void UpdateRTMDataToView(Dictionary<uint, byte[]> pid_payload_dic)
        {
            byte[] payLoad = null;
            // When the dictionary has no entry for the interface ID, nothing is parsed and the
            // graphs keep their earlier data.
            if (pid_payload_dic.TryGetValue(_interfaceId, out payLoad))
            {
                string err = "";
                if (!_afCoeffInstance.Parse(payLoad, ref err))
                {
                    // A parse failure is rethrown with the parser's message, so the caller sees
                    // the exception and the UI is not refreshed.
                    throw new Exception(err);
                }
                // Must come before UpdateGraphsWithAFData, which uses the looked-up graph without
                // a null check and relies on a graph existing for every name.
                InitializeUI();
                UpdateGraphsWithAFData();
            }
        }

        /// <summary>
        /// Intialize the UI with checkbox and graphs
        /// </summary>
        private void InitializeUI()
        {
            if (_afCoeffInstance != null)
            {
                // Items are only added when no item with the same name exists, so repeated updates
                // reuse controls. Names from an earlier, larger payload are never removed.
                foreach (string coeffsName in _afCoeffInstance.mCoeffNames)
                {
                    var cBox = _checkBoxList.FirstOrDefault(x => x.CheckBoxText == coeffsName);
                    if (cBox == null)
                    {
                        var newCbox = new CheckBoxViewModel(true, coeffsName);
                        _checkBoxList.Add(newCbox);
                    }
                    var sgControl = _signalGraphList.FirstOrDefault(x => x.Name == coeffsName);
                    if (sgControl == null)
                    {
                        var nGraph = new SignalGraphCtlV2();
                        // The graph's Name is the key that UpdateGraphsWithAFData and SelectGraphs
                        // use to find it.
                        nGraph.Name = nGraph.Description = coeffsName;
                        nGraph.ShouldPan = false;
                        nGraph.YAxisLabel = " ";
                        nGraph.DisableToolBar();
                        _signalGraphList.Add(nGraph);
                    }
                }
            }
        }
        
        /// <summary>
        /// Updates the AF coefficients data into corresponding graphs
        /// </summary>
        private void UpdateGraphsWithAFData()
        {
            SignalGraphCtlV2 graphCtl;
            int i = 0;
            // The counter i pairs each coefficient list with the name at the same index, because
            // the two lists are filled in step by Parse.
            foreach (var coeffs in _afCoeffInstance.mCoefficients)
            {
                graphCtl = _signalGraphList.FirstOrDefault(
                    x => x.Name == _afCoeffInstance.mCoeffNames[i]);
                // The graph is cleared before the new list is added, so each update replaces the
                // plot rather than stacking on it.
                graphCtl.ClearAllLines(0);
                graphCtl.AddLineGraphData(graphCtl.Name, graphCtl.Name, coeffs,
                 0, Colors.Blue, null);
                i++;
            }
        }

        /// <summary>
        /// Provides the functionality to select and unselect checkboxes
        /// </summary>
        /// <param name="cBox"></param>
        internal void SelectGraphs(CheckBoxViewModel cBox)
        {
            // A checkbox whose text matches no graph changes nothing; a match is collapsed rather
            // than removed, so its data stays for later.
            var graphCtl = _signalGraphList.FirstOrDefault(x => x.Name == cBox.CheckBoxText);
            if (graphCtl != null)
            {
                graphCtl.Visibility = cBox.IsChecked ?
                    System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }
    }
}
