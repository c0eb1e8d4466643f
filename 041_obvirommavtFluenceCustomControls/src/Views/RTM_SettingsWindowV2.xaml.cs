/*
 * Builds and runs a settings panel in which the user picks which parameters to plot in real time.
 * Initialize parses each parameter definition against its payload bytes, walks the parsed element
 * tree to make one check box model per element in an active block, and groups them under container
 * nodes by group and sub-group. Checking a box takes a colour from a pool ("PCM" for near/far end,
 * "RTMState" for the rest) and bumps a per-stream counter; unchecking gives both back. Search text
 * and the advanced toggle filter node visibility through the tree, and most user actions raise
 * SelectedParametersChangedEvent so the owner can re-read the choice via GetSelectedParams.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using obviro.mm.avt.GenericControls.GraphViewV3;
using obviro.mm.avt.FluenceCustomControls.Utility;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.ComponentModel;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.GenericControls.Editors;

namespace obviro.mm.avt.FluenceCustomControls.Views
{
    /// <summary>
    /// Interaction logic for RTM_SettingsWindowV2.xaml
    /// </summary>
    public partial class RTM_SettingsWindowV2 : UserControl
    {
        /// <summary>
        /// Root container shown in the tree view; replaced on each Initialize and null until the
        /// first call.
        /// </summary>
        private BaseTreeViewModel m_treeRoot;
        private SettingsWindowParams _settingsWindowParam;
        private IEqualityComparer<CheckBoxTreeViewModelV2> _checkBoxTreeViewModelComparer;
        /// <summary>
        /// Number of plotted parameters per stream: index 0 near end, 1 RTM state (also any
        /// unlisted plot type), 2 far end.
        /// </summary>
        private uint[] m_rtmPlotCount;

        /// <summary>
        /// Payload bytes keyed by parameter id; Initialize replaces it with the caller's
        /// dictionary.
        /// </summary>
        private Dictionary<uint, byte[]> m_pid_payload_dic = new Dictionary<uint, byte[]>();
        private const uint PARAM_ID_SMECNS_V2_LEC_MONITOR = 0x10EC3;
        private const uint PARAM_ID_FLUENCE_CMN_LEC_MONITOR = 0x10ED4;
        /// <summary>
        /// Event handler associated with selected parameters changed event.
        /// </summary>
        public event EventHandler SelectedParametersChangedEvent;

        /// <summary>
        /// Constructor.
        /// </summary>
        public RTM_SettingsWindowV2()
        {
            // The comparer decides which tree models match the caller's earlier selection, so it
            // must exist before Initialize runs.
            InitializeComponent();
            this._checkBoxTreeViewModelComparer = new CheckBoxTreeViewModelV2Comparer();
          
        }

        public void Initialize(List<String> selectedBlocks, List<CheckBoxTreeViewModelV2> selectedParams, List<IParamDefinition> paramDefList, SettingsWindowParams settingsWindowParam,Dictionary<uint,byte[]> pid_payload_dic) 
        {
            // Counters restart at zero because the whole tree is rebuilt; restoring earlier
            // selections below adds them back.
            this.m_rtmPlotCount = new uint[]{0,0,0};

            // On a repeat call the previous root is taken out of the view first, so only one root
            // is ever shown.
            if (this.m_settingsTreeView.Items.Contains(this.m_treeRoot))
            {
                this.m_settingsTreeView.Items.Remove(this.m_treeRoot);
            }

            this.m_treeRoot = new ContainerTreeViewModel("Real Time Monitoring(RTM) Paramaters");
            this.m_settingsTreeView.Items.Add(this.m_treeRoot);

            // The payload map must be stored before the tree is built, since InitializeRTMTree
            // reads it from this field.
            m_pid_payload_dic = pid_payload_dic;
            InitializeRTMTree(selectedBlocks, selectedParams, paramDefList);

            this._settingsWindowParam = settingsWindowParam;
            // Only ever sets the toggle to checked; if ShowAdvanced is false the toggle keeps
            // whatever state it had.
            if (this._settingsWindowParam.ShowAdvanced)
            {
                this.m_showAdvParam.IsChecked = true;
            }

            // Applies the current search text and advanced toggle to the freshly built tree.
            UpdateVisibilityBasedOnFilterParams();
        }

        private void OnTreePropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Raised for any property change on a restored selection model, whatever the property
            // name.
            if (SelectedParametersChangedEvent != null)
            {
                SelectedParametersChangedEvent(this, EventArgs.Empty);
            }
        }


        private void InitializeRTMTree(List<String> activeBlocks, List<CheckBoxTreeViewModelV2> selectedParams, List<IParamDefinition> paramDefinitions)
        {
            InitializeRTMTreeViewV2(activeBlocks, selectedParams,paramDefinitions, m_pid_payload_dic );
        }

        private void InitializeRTMTreeViewV2(List<String> activeBlocks, List<CheckBoxTreeViewModelV2> selectedParams, List<IParamDefinition> paramDefinitions, Dictionary<uint, byte[]> interfaceToPayloadMap)
        {
            Dictionary<String, Dictionary<String, List<CheckBoxTreeViewModelV2>>> groupToSubGroupToCheckBoxTreeViewModelsMap = new Dictionary<String, Dictionary<String, List<CheckBoxTreeViewModelV2>>>();
            String payloadVersion;
            foreach(var paramDef in paramDefinitions)
            {
                // A parameter with no payload, or whose payload fails to parse, adds nothing to
                // the tree.
                if (!interfaceToPayloadMap.ContainsKey(paramDef.ParamId) || !paramDef.ParsePayload(interfaceToPayloadMap[paramDef.ParamId], out payloadVersion))
                {
                    continue;
                }
                // The offset restarts at zero per parameter, so each model's offset is a position
                // inside that parameter's own payload.
                int currentDataOffset = 0;
                foreach (IBaseElement baseElement in paramDef.ElementsList)
                {
                    AddCheckBoxTreeViewModels(activeBlocks, baseElement, paramDef.ParamId, string.Empty, ref currentDataOffset, ref groupToSubGroupToCheckBoxTreeViewModelsMap);
                }
            }

            //Add the models to the root.
            foreach (String group in groupToSubGroupToCheckBoxTreeViewModelsMap.Keys)
            {
                ContainerTreeViewModel groupTreeViewModel = new ContainerTreeViewModel(group);

                foreach (String subGroup in groupToSubGroupToCheckBoxTreeViewModelsMap[group].Keys)
                {
                    ContainerTreeViewModel currentGroupTreeViewModel = null;
                    // Elements with no sub-group hang directly under the group node rather than
                    // under an extra empty container.
                    if (String.IsNullOrEmpty(subGroup))
                    {
                        currentGroupTreeViewModel = groupTreeViewModel;
                    }
                    else
                    {
                        currentGroupTreeViewModel = new ContainerTreeViewModel(subGroup);
                        groupTreeViewModel.Children.Add(currentGroupTreeViewModel);
                    }

                    foreach (CheckBoxTreeViewModelV2 configElementTreeViewModel in groupToSubGroupToCheckBoxTreeViewModelsMap[group][subGroup])
                    {
                        // Looks for this element in the caller's earlier selection; Find yields
                        // the first match or null.
                        Predicate<CheckBoxTreeViewModelV2> predicate = (item) => (this._checkBoxTreeViewModelComparer.Equals(item, configElementTreeViewModel));
                        CheckBoxTreeViewModelV2 selectedParam = selectedParams.Find(predicate);
                        if (selectedParam != null)
                        {
                            // A restored selection keeps its earlier colour and is counted, but no
                            // new colour is drawn from the pool here.
                            configElementTreeViewModel.IsChecked = true;
                            configElementTreeViewModel.RectColor = selectedParam.RectColor;
                            configElementTreeViewModel.RectVisibility = Visibility.Visible;
                            AddToRtmPlotCount(configElementTreeViewModel.PlotType, configElementTreeViewModel.RectColor);
                         
                            // The handler is attached to the caller's model, not the new one, so
                            // later changes to that earlier object still raise
                            // SelectedParametersChangedEvent.
                            selectedParam.PropertyChanged += this.OnTreePropertyChanged;
                        }

                        currentGroupTreeViewModel.Children.Add(configElementTreeViewModel);
                        // Attached after any IsChecked restore above, so restoring a selection
                        // does not draw a second colour from the pool.
                        configElementTreeViewModel.PropertyChanged += child_PropertyChanged;
                    }
                }

                this.m_treeRoot.Children.Add(groupTreeViewModel);
            }
        }
     

        private void AddCheckBoxTreeViewModels(List<String> activeBlocks, IBaseElement baseElement, uint paramId, string configElementPrefix, ref int currentDataOffset,
            ref Dictionary<String, Dictionary<String, List<CheckBoxTreeViewModelV2>>> groupToSubGroupToCheckBoxTreeViewModelsMap)
        {            
            // Dispatches on the element kind: plain elements become models, arrays and structs
            // recurse into their children with the same map and offset.
            if (baseElement is IConfigElement)
            {
                IConfigElement configEle = baseElement as IConfigElement;

                int size = 0;
                // Size is taken even for elements outside the active blocks so the running offset
                // still advances past them.
                Type type = GetConfigElementType(configEle, out size);

                // Only elements whose group is in the active block list get a tree model.
                if (activeBlocks.Contains(configEle.Group))
                {
                    String groupName = configEle.Group;
                    String subGroupName = configEle.SubGroup;
                    // Null and empty sub-groups share the empty-string key, as a dictionary key
                    // cannot be null.
                    if (string.IsNullOrEmpty(subGroupName)) subGroupName = string.Empty;

                    if (!groupToSubGroupToCheckBoxTreeViewModelsMap.ContainsKey(groupName))
                    {
                        groupToSubGroupToCheckBoxTreeViewModelsMap.Add(groupName, new Dictionary<String, List<CheckBoxTreeViewModelV2>>());
                    }

                    if (!groupToSubGroupToCheckBoxTreeViewModelsMap[groupName].ContainsKey(subGroupName))
                    {
                        groupToSubGroupToCheckBoxTreeViewModelsMap[groupName].Add(subGroupName, new List<CheckBoxTreeViewModelV2>());
                    }
                               
                    uint qFormatValue = 0;
                    // With no Q-format string the value stays 0.
                    if (!string.IsNullOrEmpty(configEle.QFormatValue))
                    {
                        qFormatValue = ConverterUtils.ConvertStringToUI32(configEle.QFormatValue);
                    }

                    bool isWidget = configEle.Policy == ELEMENT_POLICY.BASIC;
                    FLUENCE_RTM_PLOT_TYPE plotType = FLUENCE_RTM_PLOT_TYPE.NONE;

                    // On a failed parse TryParse leaves the enum's default value, so NONE is set
                    // explicitly below.
                    var plotTypeConverted = Enum.TryParse(configEle.RTMPlotType, out plotType);
                    if(!plotTypeConverted)
                    {
                        plotType = FLUENCE_RTM_PLOT_TYPE.NONE;
                    }

                    // The prefix comes from enclosing structs: an element x inside struct B inside
                    // struct A is named "A.B.x".
                    string name = configEle.Name;
                    if(!string.IsNullOrEmpty(configElementPrefix))
                    {
                        name = configElementPrefix + "." + configEle.Name;
                    }

                    //Create the view model.
                    CheckBoxTreeViewModelV2 configurableElementTreeViewModel = new CheckBoxTreeViewModelV2(configEle.Group, configEle.Description,
                        (uint)currentDataOffset, name, paramId, qFormatValue, configEle.Channel, plotType, isWidget, false, Colors.Red, type);

                    groupToSubGroupToCheckBoxTreeViewModelsMap[groupName][subGroupName].Add(configurableElementTreeViewModel);    
                }

                // Advances by this element's byte size; size is 0 when the element is not an
                // IConfigurableElement, so such elements take no space.
                currentDataOffset += size;    
            }
            else if(baseElement is IConfigElementArray)
            {
                IConfigElementArray configEleArray = baseElement as IConfigElementArray;

                // Array members share the current prefix, so every member gets the same dotted
                // name and only their offsets differ.
                foreach(IConfigElement ele in configEleArray.ConfigElementsList)
                {
                    AddCheckBoxTreeViewModels(activeBlocks, ele, paramId, configElementPrefix, ref currentDataOffset, ref groupToSubGroupToCheckBoxTreeViewModelsMap);
                }
            }
            else if(baseElement is IStruct)
            {
                IStruct structEle = baseElement as IStruct;
                // Reassigning the parameter affects only this call, so siblings of the struct keep
                // the outer prefix.
                if (!string.IsNullOrEmpty(configElementPrefix))
                {
                    configElementPrefix = configElementPrefix + "." + structEle.Name;
                }
                else
                {
                    configElementPrefix = structEle.Name;
                }

                foreach(IBaseElement ele in structEle.ChildrenList)
                {
                    AddCheckBoxTreeViewModels(activeBlocks, ele, paramId, configElementPrefix, ref currentDataOffset, ref groupToSubGroupToCheckBoxTreeViewModelsMap);
                }
            }
            else if(baseElement is IStructArray)
            {
                IStructArray structEleArray = baseElement as IStructArray;

                // Each struct in the array goes through the IStruct branch, which appends the
                // struct's name with no index.
                foreach(IStruct ele in structEleArray.StructsList)
                {
                    AddCheckBoxTreeViewModels(activeBlocks, ele, paramId, configElementPrefix, ref currentDataOffset, ref groupToSubGroupToCheckBoxTreeViewModelsMap);
                }
            }
        }

        /// <summary>
        /// Returns the element's CLR type and its byte length from the parser utility; for anything
        /// that is not an IConfigurableElement the result is a null type and size 0.
        /// </summary>
        private static Type GetConfigElementType(IBaseElement configEle, out int size)
        {
            Type type = null;
            size = 0;

            if (configEle is IConfigurableElement)
            {
                size = GenericControls.Utility.XmlParser.Utils.GetTypeLengthFromString((configEle as IConfigurableElement).ElementType.ToString(), out type);
            }

            return type;
        }


        private void AddToRtmPlotCount(FLUENCE_RTM_PLOT_TYPE rtmPlotType, Color rectColor)
        {
            // Near and far end share the "PCM" colour pool but are counted separately; every other
            // plot type, including NONE, counts as RTM state.
            switch(rtmPlotType)
            {
                case FLUENCE_RTM_PLOT_TYPE.NEAR_END:
                    this.m_rtmPlotCount[0]++;
                    break;
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_10LOG10:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_20LOG10:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_DIVIDE_2VAR:
                    this.m_rtmPlotCount[1] += 1;
                    break;
                case FLUENCE_RTM_PLOT_TYPE.FAR_END:
                    this.m_rtmPlotCount[2]++;
                    break;
                default:
                    this.m_rtmPlotCount[1] += 1;
                    break;
            }               
        }

        /// <summary>
        /// Mirrors AddToRtmPlotCount and also hands the colour back to the pool matching the
        /// stream, so a later check can reuse it.
        /// </summary>
        private void RemoveFromRtmPlotCount(FLUENCE_RTM_PLOT_TYPE rtmPlotType, Color rectColor)
        {
            switch (rtmPlotType)
            {
                case FLUENCE_RTM_PLOT_TYPE.NEAR_END:
                    this.m_rtmPlotCount[0]--;
                    ColorsProvider.Instance.ReleaseColor("PCM", rectColor);
                    break;
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_10LOG10:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_20LOG10:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_DIVIDE_2VAR:
                    this.m_rtmPlotCount[1] -= 1;
                    ColorsProvider.Instance.ReleaseColor("RTMState", rectColor);
                    break;
                case FLUENCE_RTM_PLOT_TYPE.FAR_END:
                    this.m_rtmPlotCount[2]--;
                    ColorsProvider.Instance.ReleaseColor("PCM", rectColor);
                    break;
                default:
                    this.m_rtmPlotCount[1] -= 1;
                    ColorsProvider.Instance.ReleaseColor("RTMState", rectColor);
                    break;
            }           
        }

        /// <summary>
        /// Showing or hiding advanced parameters only changes visibility; selections are untouched.
        /// </summary>
        private void m_showAdvParam_Checked(object sender, RoutedEventArgs e)
        {
            UpdateVisibilityBasedOnFilterParams();
        }

        /// <summary>
        /// On check, takes a colour from the stream's pool; a null colour means the pool is
        /// exhausted, so the box is unchecked again. That uncheck is made with this handler
        /// detached, so nothing is released.
        /// </summary>
        private void child_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked")
            {
                CheckBoxTreeViewModelV2 item = (CheckBoxTreeViewModelV2)sender;

                // IsChecked is nullable; null falls through to the release branch like an ordinary
                // uncheck.
                if ((item.IsChecked != null) && (bool)item.IsChecked == true)
                {
                    Color? rectColor = null;
                    // The pool is chosen by stream: near and far end draw from "PCM", everything
                    // else from "RTMState".
                    if(item.PlotType == FLUENCE_RTM_PLOT_TYPE.FAR_END || item.PlotType == FLUENCE_RTM_PLOT_TYPE.NEAR_END)
                    {
                        rectColor = ColorsProvider.Instance.GetColorForGraph("PCM");
                    }
                    else
                    {
                        rectColor = ColorsProvider.Instance.GetColorForGraph("RTMState");
                    }
                    
                    if (rectColor == null)
                    {
                        MessageBox.Show("Maximum number of parameters that can be plotted simultaneously has been reached", "Warning");
                        item.PropertyChanged -= child_PropertyChanged;
                        item.IsChecked = false;
                        item.PropertyChanged += child_PropertyChanged;
                    }
                    else
                    {
                        item.RectColor = (Color)rectColor;
                        item.RectVisibility = Visibility.Visible;
                        AddToRtmPlotCount(item.PlotType, item.RectColor);
                    }
                }
                else
                {
                    // Releases using the colour stored on the model when it was checked or
                    // restored.
                    this.RemoveFromRtmPlotCount(item.PlotType, item.RectColor);
                    item.RectVisibility = Visibility.Collapsed;
                }
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Any counter above 5 counts as over the limit; e.g. counts {6,0,0} show the near end
            // message, and when several exceed 5 the first in near, RTM state, far order is named.
            if (this.m_rtmPlotCount[0] > 5 || this.m_rtmPlotCount[1] > 5 || this.m_rtmPlotCount[2] > 5)
            {
                string message = "";

                if (this.m_rtmPlotCount[0] > 5)
                {
                    message = "Limit reached for number of RTM plots on Near End PCM Data.";
                }
                else if (this.m_rtmPlotCount[1] > 5)
                {
                    message = "Limit reached for number of RTM plots on RTM State Data.";
                }
                else if (this.m_rtmPlotCount[2] > 5)
                {
                    message = "Limit reached for number of RTM plots on Far End PCM Data.";
                }

                MessageBox.Show(message, "Warning");
                CheckBox cb = (CheckBox)sender;               
                // Unchecking the control rather than the model; no change event is raised on this
                // path.
                cb.IsChecked = false;
            }
            else
            {
                // Within the limit, the owner is told the selection changed.
                if (SelectedParametersChangedEvent != null)
                {
                    this.SelectedParametersChangedEvent(this, EventArgs.Empty);
                }
            }
        }

        private void m_clearAllBtn_Click(object sender, RoutedEventArgs e)
        {
           // The clear walks the whole tree through each node's ClearAllSelection.
           this.m_treeRoot.ClearAllSelection();
        }


      
        /// <summary>
        /// Get the selected params.
        /// </summary>
        /// <returns>Selected params.</returns>
        public List<CheckBoxTreeViewModelV2> GetSelectedParams()
        {
            // A fresh list is filled on each call by a depth-first walk of the tree, so callers
            // get a new list every time.
            List<CheckBoxTreeViewModelV2> checkBoxTreeViewModelList = new List<CheckBoxTreeViewModelV2>();
            this.m_treeRoot.AddSelectedCheckBoxTreeViewModels(ref checkBoxTreeViewModelList);
            return checkBoxTreeViewModelList;
        }

        private void searchText_TextChanged(object sender, RoutedEventArgs e)
        {
            UpdateVisibilityBasedOnFilterParams();
        }


        private void UpdateVisibilityBasedOnFilterParams()
        {
            // Handlers can run before Initialize has built a root; with no tree there is nothing
            // to filter.
            if (this.m_treeRoot == null)
            {
                return;
            }

            // Search text is lowercased here once and passed unchanged down the tree.
            string searchText = this.m_searchParamsTxtBox.Text.ToLower();
            // showOnlyBasic is the negated toggle: checked gives false, unchecked gives true, and
            // an indeterminate (null) toggle gives false through the ?? fallback.
            this.m_treeRoot.UpdateVisibilityBasedOnFilterParams((!this.m_showAdvParam.IsChecked ?? false) ,searchText, string.Empty);
        }      
        #region "General Control events"
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (SelectedParametersChangedEvent != null)
            {
                this.SelectedParametersChangedEvent(this, EventArgs.Empty);
            }
        }

        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedParametersChangedEvent != null)
            {
                this.SelectedParametersChangedEvent(this, EventArgs.Empty);
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Return commits the edit: focus moves to the next control, the owner is notified, and
            // the key is marked handled.
            if (e.Key == Key.Return)
            {
                TextBox tb = sender as TextBox;
                tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                if (this.SelectedParametersChangedEvent != null)
                {
                    this.SelectedParametersChangedEvent(this, EventArgs.Empty);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Leaving the text box notifies the owner the same way as pressing Return.
        /// </summary>
        private void QFactorTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.SelectedParametersChangedEvent != null)
            {
                this.SelectedParametersChangedEvent(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
