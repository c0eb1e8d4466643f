/*
 * Shows a dialog window that edits the parameters of an advanced configuration module definition
 * through a GenericTreeView. On construction, each parameter definition generates its current
 * payload, and those payloads fill the tree. OK validates the tree's payloads, parses each one
 * back into its parameter definition and sets IsDataSet to true, while Cancel and the window's
 * close button set it to false. The window is hidden rather than closed, so one instance can be
 * shown again with its tree intact. GetBeamformerRange reads two values out of the module's
 * parameter definitions for callers.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.GenericControls.GenericTreeViewEx;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls
{
    /// <summary>
    /// Interaction logic for advancedOptionsUserControl.xaml
    /// </summary>
    public partial class AdvancedOptionsUserControl : Window
    {
        private GenericTreeView _genericTreeView = null;
        private IModuleDefinition _advancedConfigModuleDef = null;

        public bool IsDataSet { get; set; }

        public AdvancedOptionsUserControl(IModuleDefinition advModuleDef)
        {
            InitializeComponent();

            _advancedConfigModuleDef = advModuleDef;
            Initialize();
            this.DataContext = this;
        }
        
        private void Initialize()
        {
            // Depends on _advancedConfigModuleDef, so it must run after the constructor assigns
            // it.
            _genericTreeView = new GenericTreeView(_advancedConfigModuleDef, false, false);
            Dictionary<uint, byte[]> paramIdPayloadDic = new Dictionary<uint, byte[]>();
            foreach (IParamDefinition paramDef in _advancedConfigModuleDef.ParamDefinitions)
            {
                byte[] payload = null;
                paramDef.GeneratePayload(out payload);
                // Dictionary.Add throws if two parameter definitions share a ParamId.
                paramIdPayloadDic.Add(paramDef.ParamId, payload);
            }
            string error;
            _genericTreeView.UpdatePayloadToView(paramIdPayloadDic, out error);
            genericTreeViewContentControl.Content = _genericTreeView;
        }

        /// <summary>
        /// Refreshes the already built tree with payloads supplied by the caller, keyed by ParamId.
        /// </summary>
        public void UpdatePayloadToView(Dictionary<uint, byte[]> pidDataMap)
        {
            string error;
            _genericTreeView.UpdatePayloadToView(pidDataMap, out error);
        }

        void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            IsDataSet = false;
            // Hide instead of Close keeps the window and its tree for reuse.
            this.Hide();
        }

        void Button_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<uint, byte[]> pid_payload_dic_updated = null;

            bool isSucessful = _genericTreeView.GetPayloadFromView(out pid_payload_dic_updated);
            // A failed read, or a payload count that differs from the number of parameter
            // definitions, shows a message and leaves the dialog open for correction.
            if (!isSucessful || pid_payload_dic_updated.Count != _advancedConfigModuleDef.ParamDefinitions.Count)
            {
                MessageBox.Show("Invalid Data! Please fix it.");
                return;
            }

            string error = "";

            foreach (IParamDefinition paramDef in _advancedConfigModuleDef.ParamDefinitions)
            {
                // Writes each edited payload back into its parameter definition, so the module
                // definition object held by the caller now carries the new values.
                paramDef.ParsePayload(pid_payload_dic_updated[paramDef.ParamId], out error);
            }

            // Runs only after every payload has been parsed, and before IsDataSet is raised.
            _genericTreeView.SetDataComplete();
            IsDataSet = true;
            this.Hide();
        }

        internal void GetBeamformerRange(out uint min, out uint max)
        {
            min = 0; max = 0;
            // Looks for the parameter definition with ParamId 3; if none exists, or it has no
            // array named range_steering_directions, both outputs stay 0.
            IParamDefinition advSS_PDef = _advancedConfigModuleDef.ParamDefinitions.FirstOrDefault(X => X.ParamId == 3u);
            if (advSS_PDef != null)
            {
                foreach (IBaseElement ele in advSS_PDef.ElementsList)
                {
                    if (ele is IConfigElementArray)
                    {
                        IConfigElementArray range_steering_directions_ce = ele as IConfigElementArray;
                        if (range_steering_directions_ce.Name.Equals("range_steering_directions"))
                        {
                            // The first two array elements are taken as minimum and maximum; each
                            // text is parsed as a double and then cast, so 12.7 becomes 12.
                            min = (uint)double.Parse( range_steering_directions_ce.ConfigElementsList[0].GetValue());
                            max = (uint)double.Parse( range_steering_directions_ce.ConfigElementsList[1].GetValue());
                            break;
                        }
                    }
                }
            }


        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close and hiding instead makes the title-bar close act like Cancel
            // and keeps the window reusable.
            e.Cancel = true;
            IsDataSet = false;
            this.Hide();
        }
    }
}
