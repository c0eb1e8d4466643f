/*
 * Builds and runs a dialog where the user picks RTM parameters to plot, shown as a checkbox tree
 * of blocks, sub-groups and parameters read from per-interface XML definitions. The constructor
 * builds the tree through InitializeView, restores earlier selections with their colors, and then
 * applies the basic/advanced filter. Checking or unchecking a parameter raises PropertyChanged.
 * child_PropertyChanged turns that into a color taken from or returned to m_availableColors and a
 * change to one of three category counters in m_rtmPlotCount. CheckBox_Checked rejects a check
 * once a counter passes five. The search box and advanced checkbox both rewrite IsCtrlVisible
 * across the tree, and GetSelectedParams gathers the checked nodes.
 */
using obviro.mm.avt.FluenceCustomControls.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.FluenceCustomControls.Views
{
    /// <summary>
    /// Interaction logic for RTM_SettingsWindow.xaml
    /// </summary>
    public partial class RTM_SettingsWindow : Window
    {
        /// <summary>
        /// Placeholder shown in the search box while it is empty and unfocused; the focus handlers
        /// swap it in and out without running the filter.
        /// </summary>
        const string DEFAULT_SEARCH_TEXT = "Search Parameters";
        /// <summary>
        /// Root of the whole tree, with display text "RTM Groups"; FilterData recognises it by that
        /// text and never collapses it.
        /// </summary>
        CheckBoxTreeViewModel m_treeRoot;
        SettingsWindowParams _settingsWindowParam;
        /// <summary>
        /// Fixed palette of twenty colors, used only to seed m_availableColors.
        /// </summary>
        List<Color> m_basicColors;
        /// <summary>
        /// Colors not yet given to a checked parameter, used as a queue: checking takes the front
        /// entry, and unchecking appends the color back at the end.
        /// </summary>
        List<Color> m_availableColors;
        /// <summary>
        /// Decides whether a newly built node matches one of the previously selected nodes, so
        /// earlier selections carry over into the rebuilt tree.
        /// </summary>
        IEqualityComparer<CheckBoxTreeViewModel> _checkBoxTreeViewModelComparer;
        /// <summary>
        /// rtm plot counter
        /// </summary>
        UInt32[] m_rtmPlotCount = new UInt32[3];
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="selectedBlocks">Previously Selected rtm blocks while coming to the plot configuration settings form.</param>
        /// <param name="selectedParams">Previously Selected rtm parameters while coming to the plot configuration settings form.</param>
        /// <param name="interfaceIdToDefMap"> Mapping of rtm interface ID to its xml definition </param>
        public RTM_SettingsWindow(List<string> selectedBlocks, List<CheckBoxTreeViewModel> selectedParams, Dictionary<uint, XmlNode> interfaceIdToDefMap, SettingsWindowParams settingsWindowParam)
        {
            // Must run first so the named controls, m_showAdvParam and m_settingsTreeView among
            // them, exist before InitializeView and the code below read them.
            InitializeComponent();
            _checkBoxTreeViewModelComparer = new CheckBoxTreeViewModelComparer();
            m_basicColors = new List<Color>()
            {
                Colors.DarkViolet, Colors.HotPink, Colors.Brown, Colors.Green,
                Colors.DarkOrange,
                Colors.Magenta, Colors.DarkRed, Colors.Purple,
                Colors.ForestGreen, 
                Colors.Cyan, Colors.Teal, Colors.Violet, Colors.Red,
                Colors.BlueViolet, Colors.DarkCyan, Colors.DeepPink, Colors.DarkGreen, 
                Colors.DarkMagenta,
                Colors.Navy, Colors.SeaGreen
            };
            // A separate copy, so handing out and returning colors never alters the basic palette.
            m_availableColors = new List<Color>(m_basicColors); 

            // Created before InitializeView, which appends one child per active block to it.
            m_treeRoot = new CheckBoxTreeViewModel("RTM Groups");
            InitializeView(selectedBlocks, selectedParams, interfaceIdToDefMap);
            m_settingsTreeView.Items.Add(m_treeRoot);
            // Assigned before the checkbox is changed below; if m_showAdvParam_Checked runs as a
            // result, it writes ShowAdvanced into this object.
            _settingsWindowParam = settingsWindowParam;
            this.Width = _settingsWindowParam.Width;
            this.Height = _settingsWindowParam.Height;
            // Setting the checkbox records advanced mode. The else branch applies the basic-only
            // visibility to the freshly built tree directly, which also collapses groups left with
            // no visible parameter.
            if (_settingsWindowParam.ShowAdvanced)
            {
                m_showAdvParam.IsChecked = true;
            }
            else
            {
                AdvCheckBoxUpdateTreeView(m_treeRoot, m_showAdvParam.IsChecked ?? false);
            }
        }

        /// <summary>
        /// Handler for the checkbox event from Basic and Advanced parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_showAdvParam_Checked(object sender, RoutedEventArgs e)
        {
           // Reads the checkbox itself rather than the event, so the outcome depends only on its
           // current state; a null state counts as basic-only.
           bool showAdvanced = m_showAdvParam.IsChecked ?? false;
            _settingsWindowParam.ShowAdvanced = showAdvanced;
           AdvCheckBoxUpdateTreeView(m_treeRoot, showAdvanced);

        }
        
        /// <summary>
        /// Updates the UI based on show advanced checkbox's selection
        /// </summary>
        /// <param name="t"></param>
        /// <param name="showAdvanced"></param>
        void AdvCheckBoxUpdateTreeView(CheckBoxTreeViewModel t, bool showAdvanced)
        {
            // Sets the node's own visibility first. In basic-only mode a node stays visible only
            // if IsBasic; in advanced mode every node is shown.
            if (!showAdvanced)
            {
                if (t.IsBasic)
                {
                    t.IsCtrlVisible = Visibility.Visible;
                }
                else if (!t.IsBasic)
                {
                    t.IsCtrlVisible = Visibility.Collapsed;
                }
            }
            else
            {
                t.IsCtrlVisible = Visibility.Visible;
            }

            // Stays true until some child comes out visible; while it is true, the node is a
            // candidate for collapsing below.
            bool isVisible = true;
            foreach (var item in t.Children)
            {
                // Each child is updated before its visibility is read, so the decision runs
                // bottom-up: leaf parameters settle first, then sub-groups, blocks and the root.
                this.AdvCheckBoxUpdateTreeView(item, showAdvanced);
                if (item.IsCtrlVisible == Visibility.Visible)
                {
                    isVisible = false;
                }
            }
            // In basic-only mode, a group whose children are all collapsed is itself collapsed.
            // For example, a sub-group holding only two advanced parameters disappears, and a
            // block whose sub-groups all disappear follows. Childless nodes keep their
            // IsBasic-based visibility, and in advanced mode nothing is collapsed here.
            if (!showAdvanced && t.Children.Count > 0)
            {
                if (isVisible)
                {
                    t.IsCtrlVisible = Visibility.Collapsed;
                }
            }
        }
                
        /// <summary>
        /// Initializes the tree representing available parameters on this configuration page.
        /// </summary>
        /// <param name="activeBlocks">Active blocks selected.</param>
        /// <param name="interfaceIdToDefMap">Mapping of rtm interface ID to its xml definition </param>
        private void InitializeView(List<string> activeBlocks, List<CheckBoxTreeViewModel> selectedParams, Dictionary<uint, XmlNode> interfaceIdToDefMap)
        {
            // Builds one node per active block under the root by scanning every interface
            // definition for that block. A block with no matching parameters still gets an empty
            // node.
            foreach (var activeBlock in activeBlocks)
            {
                CheckBoxTreeViewModel blockLevel = new CheckBoxTreeViewModel(activeBlock);

                foreach (var interfaceId in interfaceIdToDefMap.Keys)
                {
                    XmlNode rtmBlock = interfaceIdToDefMap[interfaceId];

                    //Find all individual parameters as well as array elements under this group.
                    XmlNodeList friendlyGroupSubSet = rtmBlock.SelectNodes("*[contains(@group,'" + activeBlock + "')]");
                    // Array elements carry their own group attribute and sit inside
                    // CONFIG_ELEMENT_ARRAY, so they are selected separately from the direct
                    // children.
                    XmlNodeList arrayGroupSubSet = rtmBlock.SelectNodes("CONFIG_ELEMENT_ARRAY/GROUP_ELEMENT[contains(@group,'" + activeBlock + "')]");
                    
                    if (friendlyGroupSubSet.Count >= 0 || arrayGroupSubSet.Count >= 0)
                    {
                        // Every child node of the interface definition in document order, comment
                        // nodes included. A parameter's position in this list becomes its
                        // blockIdx, so any node placed before it shifts that index.
                        var siblings = new List<XmlNode>();
                        foreach (var sibling in rtmBlock.ChildNodes)
                        {
                            var xmlChildNode = sibling as XmlNode;
                            if (xmlChildNode != null)
                            {
                                siblings.Add(xmlChildNode);
                            }
                        }
                        if (friendlyGroupSubSet.Count > 0)
                        {
                            foreach (XmlNode param in friendlyGroupSubSet)
                            {
                                //NOTE: Typically we'd prefer to look at subGroup element but the attribute group is a multi-value attribute
                                //Speicifically the the group attribute is a semi-colon seperated values that dictactes the all the groups this
                                //particular parameter belongs to.  Typically this manifests it self as a parameter belonging to more than one
                             
                                if (param.Attributes["subGroup"] != null)
                                {
                                    // group, subGroup and rtmPlotType are parallel semicolon
                                    // lists, and the position of the active block in group picks
                                    // the entry from the other two. Example: group="A;B",
                                    // subGroup="X;Y" and rtmPlotType="RTM_PLOT;FAR_END" with block
                                    // B give index 1, sub-group Y and plot type FAR_END.
                                    var groupIndices = new List<string>(param.Attributes["group"].Value.Split(';'));
                                    // IndexOf needs an exact entry. This rejects nodes the XPath
                                    // contains() test picked up only because the block name is a
                                    // substring of another group name; -1 skips the parameter.
                                    var blockIndex = groupIndices.IndexOf(activeBlock);
                                    if (blockIndex != -1)
                                    {
                                        var subBlocksList = param.Attributes["subGroup"].Value.Split(';');
                                        // If subGroup has no entry at this block's position, the
                                        // parameter is skipped instead of being indexed out of
                                        // range.
                                        if (blockIndex < subBlocksList.Length)
                                        {
                                            string subBlock = subBlocksList[blockIndex];

                                            // Sub-group nodes are shared within a block by display
                                            // text, so parameters from different interfaces with
                                            // the same sub-group name land under one node.
                                            var subBlockLevel = blockLevel.Children.FirstOrDefault(item => item.DisplayText == subBlock);
                                            if (subBlockLevel == null)
                                            {
                                                subBlockLevel = new CheckBoxTreeViewModel(subBlock);
                                                blockLevel.Children.Add(subBlockLevel);
                                            }
                                            // Passed to the node together with interfaceId; scalar
                                            // parameters use -1 as their array index.
                                            int blockIdx = siblings.IndexOf(param);
                                            string tuningName = param.Attributes["name"].Value;
                                            string rtmPlotType = param.Attributes["rtmPlotType"].Value.Split(';')[blockIndex];
                                            obviro.mm.avt.FluenceCustomControls.Utility.FLUENCE_RTM_PLOT_TYPE plotType;
                                            // Plot type text that does not parse becomes NONE,
                                            // which AddToRtmPlotCount ignores, so such a parameter
                                            // neither counts toward a limit nor consumes a color.
                                            bool isConverted = Enum.TryParse<obviro.mm.avt.FluenceCustomControls.Utility.FLUENCE_RTM_PLOT_TYPE>(rtmPlotType, out plotType);
                                            if (!isConverted)
                                                plotType = FLUENCE_RTM_PLOT_TYPE.NONE;
                                            // Only the exact value "true" marks a parameter as
                                            // basic; a missing attribute or any other value means
                                            // advanced.
                                            bool isBasic = param.Attributes["isBasicRTMParam"] != null && param.Attributes["isBasicRTMParam"].Value == "true";
                                            Visibility isVisible = Visibility.Visible;
                                            // Initial visibility follows the checkbox as it stands
                                            // while the tree is built; only an explicit false
                                            // hides advanced parameters.
                                            if (m_showAdvParam.IsChecked == false && m_showAdvParam.IsChecked.HasValue && !isBasic)
                                            {
                                                isVisible = Visibility.Collapsed;
                                            }

                                            if (param.Name == "CONFIG_ELEMENT")
                                            {
                                                CheckBoxTreeViewModel paramViewModel = new CheckBoxTreeViewModel(activeBlock, blockIdx, -1, tuningName, interfaceId, plotType, isBasic, false, isVisible, Colors.WhiteSmoke);//newly added parameters are unchecked
                                                // A restored selection gets its saved color and is
                                                // counted, which removes that color from the free
                                                // list. This happens before the PropertyChanged
                                                // handler is attached, so child_PropertyChanged does
                                                // not also pick a new color for it.
                                                var selectedParam = selectedParams.Find(item => _checkBoxTreeViewModelComparer.Equals(item, paramViewModel));
                                                if(selectedParam != null)
                                                {
                                                    paramViewModel.IsChecked = true;
                                                    paramViewModel.RectColor = selectedParam.RectColor;
                                                    paramViewModel.RectVisibility = Visibility.Visible;
                                                    AddToRtmPlotCount(paramViewModel.PlotType, paramViewModel.RectColor);
                                                }

                                                // Only parameter and array-element nodes get this
                                                // handler, so group nodes never take colors or
                                                // change counters.
                                                paramViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(child_PropertyChanged);
                                                subBlockLevel.Children.Add(paramViewModel);
                                            }
                                            else if (param.Name == "CONFIG_ELEMENT_ARRAY")
                                            {
                                                // An array found among the direct children becomes a
                                                // group node with one child per element, named
                                                // name[0], name[1] and so on. Each element shares
                                                // the array's blockIdx, plot type and basic flag.
                                                CheckBoxTreeViewModel arrayViewModel = new CheckBoxTreeViewModel(tuningName);
                                                // A length of zero or less yields an empty array
                                                // group.
                                                int arrayLength = ConverterUtils.ConvertStringToI32(param.Attributes["length"].Value);
                                                for (int arrayIndex = 0; arrayIndex < arrayLength; arrayIndex++)
                                                {
                                                    CheckBoxTreeViewModel arrayElementViewModel = new CheckBoxTreeViewModel(activeBlock, blockIdx, arrayIndex, tuningName + "[" + arrayIndex.ToString() + "]", interfaceId, plotType, isBasic, false, isVisible, Colors.WhiteSmoke);//newly added parameters are unchecked
                                                    arrayViewModel.Children.Add(arrayElementViewModel);
                                                    var selectedParam = selectedParams.Find(item => _checkBoxTreeViewModelComparer.Equals(item, arrayElementViewModel));
                                                    if (selectedParam != null)
                                                    {
                                                        arrayElementViewModel.IsChecked = true;
                                                        arrayElementViewModel.RectColor = selectedParam.RectColor;
                                                        arrayElementViewModel.RectVisibility = Visibility.Visible;
                                                        AddToRtmPlotCount(arrayElementViewModel.PlotType, arrayElementViewModel.RectColor);
                                                    }

                                                    arrayElementViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(child_PropertyChanged);
                                                }
                                                subBlockLevel.Children.Add(arrayViewModel);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (arrayGroupSubSet.Count > 0)
                        {

                            foreach (XmlNode param in arrayGroupSubSet)
                            {
                                //NOTE: Typically we'd prefer to look at subGroup element but the attribute group is a multi-value attribute
                                //Speicifically the the group attribute is a semi-colon seperated values that dictactes the all the groups this
                                //particular parameter belongs to.  Typically this manifests it self as a parameter belonging to more than one
                                if (param.Attributes["subGroup"] != null)
                                {
                                    // Same parallel-list lookup as above, but the attributes come
                                    // from the GROUP_ELEMENT itself while the name and position
                                    // come from its parent array.
                                    var groupIndices = new List<string>(param.Attributes["group"].Value.Split(';'));
                                    var blockIndex = groupIndices.IndexOf(activeBlock);
                                    if (blockIndex != -1)
                                    {
                                        var subBlocksList = param.Attributes["subGroup"].Value.Split(';');
                                        if (blockIndex < subBlocksList.Length)
                                        {
                                            string subBlock = subBlocksList[blockIndex];

                                            var subBlockLevel = blockLevel.Children.FirstOrDefault(item => item.DisplayText == subBlock);
                                            if (subBlockLevel == null)
                                            {
                                                subBlockLevel = new CheckBoxTreeViewModel(subBlock);
                                                blockLevel.Children.Add(subBlockLevel);
                                            }
                                            // The element index comes from its own index
                                            // attribute, and the position is that of the parent
                                            // array. Each element becomes a direct leaf under the
                                            // sub-group rather than under an array group node.
                                            int blockIdx = siblings.IndexOf(param.ParentNode);
                                            int arrayIdx = ConverterUtils.ConvertStringToI32(param.Attributes["index"].Value);
                                            string tuningName = param.ParentNode.Attributes["name"].Value;
                                            string rtmPlotType = param.Attributes["rtmPlotType"].Value.Split(';')[blockIndex];
                                            obviro.mm.avt.FluenceCustomControls.Utility.FLUENCE_RTM_PLOT_TYPE plotType;
                                            bool isConverted = Enum.TryParse<obviro.mm.avt.FluenceCustomControls.Utility.FLUENCE_RTM_PLOT_TYPE>(rtmPlotType, out plotType);
                                            if (!isConverted)
                                                plotType = FLUENCE_RTM_PLOT_TYPE.NONE;
                                            bool isBasic = param.Attributes["isBasicRTMParam"] != null && param.Attributes["isBasicRTMParam"].Value == "true";
                                            Visibility isVisible = Visibility.Visible;
                                            if (m_showAdvParam.IsChecked == false && m_showAdvParam.IsChecked.HasValue && !isBasic)
                                            {
                                                isVisible = Visibility.Collapsed;
                                            }

                                            CheckBoxTreeViewModel arrayViewModel = new CheckBoxTreeViewModel(activeBlock, blockIdx, arrayIdx, tuningName + "[" + arrayIdx.ToString() + "]", interfaceId, plotType, isBasic, false, isVisible, Colors.WhiteSmoke);//newly added parameters are unchecked
                                            var selectedParam = selectedParams.Find(item => _checkBoxTreeViewModelComparer.Equals(item, arrayViewModel));
                                            if (selectedParam != null)
                                            {
                                                arrayViewModel.IsChecked = true;
                                                arrayViewModel.RectColor = selectedParam.RectColor;
                                                arrayViewModel.RectVisibility = Visibility.Visible;
                                                AddToRtmPlotCount(arrayViewModel.PlotType, arrayViewModel.RectColor);
                                            }
                                            
                                            arrayViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(child_PropertyChanged);
                                            subBlockLevel.Children.Add(arrayViewModel);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Added even when no interface contributed parameters to this block.
                m_treeRoot.Children.Add(blockLevel);
            }
        }

        /// <summary>
        /// rtm plot counter
        /// </summary>
        /// <param name="rtmPlotType">plot type of the added plot or rtm parameter.</param>
        private void AddToRtmPlotCount(obviro.mm.avt.FluenceCustomControls.Utility.FLUENCE_RTM_PLOT_TYPE rtmPlotType, Color rectColor)
        {
            // m_rtmPlotCount holds one counter per category: index 0 for near-end microphone
            // plots, 1 for RTM state plots and 2 for far-end plots, matching the messages in
            // CheckBox_Checked.
            switch (rtmPlotType)
            {
                case FLUENCE_RTM_PLOT_TYPE.NEAR_END_ON_MIC1:
                case FLUENCE_RTM_PLOT_TYPE.NEAR_END_ON_MIC2:
                case FLUENCE_RTM_PLOT_TYPE.NEAR_END_ON_MIC3:
                case FLUENCE_RTM_PLOT_TYPE.NEAR_END_ON_MIC4:
                    ++m_rtmPlotCount[0];
                    break;
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_Q13:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_Q15:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_Q24:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_10LOG10:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_10LOG10_Q8:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_10LOG10_Q24:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_10LOG10_Q30:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_10LOG10_Q31:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_20LOG10:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_20LOG10_Q13:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_20LOG10_Q31:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_DIVIDE_2VAR:
                    ++m_rtmPlotCount[1];
                    break;
                case FLUENCE_RTM_PLOT_TYPE.FAR_END:
                    ++m_rtmPlotCount[2];
                    break;
                default:
                    // Any other type, NONE included, leaves both the counters and the colors
                    // untouched.
                    return;
            }
            // Removes the first matching entry. If the color is no longer in the list, for example
            // a restored color shared by two selections, nothing changes.
            m_availableColors.Remove(rectColor);
        }

        /// <summary>
        /// rtm counter
        /// </summary>
        /// <param name="rtmPlotType">plot type of the added plot or rtm parameter.</param>
        private void RemoveFromRtmPlotCount(obviro.mm.avt.FluenceCustomControls.Utility.FLUENCE_RTM_PLOT_TYPE rtmPlotType, Color rectColor)
        {
            // Mirror of AddToRtmPlotCount: the same category's counter is decremented and, for the
            // same set of types, the color is returned.
            switch (rtmPlotType)
            {
                case FLUENCE_RTM_PLOT_TYPE.NEAR_END_ON_MIC1:
                case FLUENCE_RTM_PLOT_TYPE.NEAR_END_ON_MIC2:
                case FLUENCE_RTM_PLOT_TYPE.NEAR_END_ON_MIC3:
                case FLUENCE_RTM_PLOT_TYPE.NEAR_END_ON_MIC4:
                    --m_rtmPlotCount[0];
                    break;
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_Q13:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_Q15:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_Q24:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_10LOG10:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_10LOG10_Q8:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_10LOG10_Q24:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_10LOG10_Q30:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_10LOG10_Q31:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_20LOG10:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_20LOG10_Q13:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_20LOG10_Q31:
                case FLUENCE_RTM_PLOT_TYPE.RTM_PLOT_DIVIDE_2VAR:
                    --m_rtmPlotCount[1];
                    break;
                case FLUENCE_RTM_PLOT_TYPE.FAR_END:
                    --m_rtmPlotCount[2];
                    break;
                default:
                    return;
            }
            // The returned color goes to the back of the list, so it is reused only after the
            // other free colors. Example: checking one parameter gives it DarkViolet; unchecking
            // moves DarkViolet behind SeaGreen, so the next check gets HotPink.
            m_availableColors.Add(rectColor);
        }

        void child_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsChecked is handled. Other property changes, including the RectColor and
            // RectVisibility set here, pass through.
            if (e.PropertyName == "IsChecked")
            {
                CheckBoxTreeViewModel treViewElem = (CheckBoxTreeViewModel)sender;
                if (treViewElem.IsChecked ?? false)
                {
                    // Takes the front free color; indexing an empty list throws. For plot types
                    // outside the three categories the color is shown but not removed, so the next
                    // checked parameter gets the same one.
                    Color color = m_availableColors[0];
                    treViewElem.RectColor = color;
                    treViewElem.RectVisibility = Visibility.Visible;
                    AddToRtmPlotCount(treViewElem.PlotType, color);
                }
                else
                {
                    // Gives back the node's current color and decrements its category. The swatch
                    // is hidden, but RectColor keeps the old value.
                    RemoveFromRtmPlotCount(treViewElem.PlotType, treViewElem.RectColor);
                    treViewElem.RectVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Submit functionality. This function is invoked when a user clicks on the 'submit'
        /// button on the form
        /// </summary>
        /// <param name="sender">Button that the user clicked.</param>
        /// <param name="e">Event descriptor.</param>
        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }

        /// <summary>
        /// Cancel functionality. This function is invoked when a user clicks on the 'Cancel' button on the form
        /// </summary>
        /// <param name="sender">Control that initiated the event.</param>
        /// <param name="e">Event descriptor.</param>
        private void Button_Click_Cancel(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false.
            this.Close();
        }

        /// <summary>
        /// Generic event hadler for all the checkboxes.
        /// </summary>
        /// <param name="sender">Control that raised this event.</param>
        /// <param name="e">Event descriptor.</param>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Rejects the check whenever any category counter exceeds five. When more than one has
            // been exceeded, only the first in this order is named in the message.
            if (m_rtmPlotCount[0] > 5 || m_rtmPlotCount[1] > 5 || m_rtmPlotCount[2] > 5)
            {
                string error = "";
                if (m_rtmPlotCount[0] > 5)
                {
                    error = "Limit reached for number of RTM plots on Near End PCM Data.";
                }
                else if (m_rtmPlotCount[1] > 5)
                {
                    error = "Limit reached for number of RTM plots on RTM State Data.";
                }
                else if (m_rtmPlotCount[2] > 5)
                {
                    error = "Limit reached for number of RTM plots on Far End PCM Data.";
                }
                MessageBox.Show(error, "Error!");
                CheckBox c = (CheckBox)sender;
                c.IsChecked = false;
            }
        }

        /// <summary>
        /// Handles the click event of the clear all button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void m_clearAllBtn_Click(object sender, RoutedEventArgs e)
        {
            // Breadth-first walk over the whole tree. Each checked node is unchecked, which raises
            // PropertyChanged so parameter nodes return their colors and decrement their counters
            // through child_PropertyChanged. Nodes with a null state are left as they are.
            var treeViewItems = new Queue<CheckBoxTreeViewModel>();
            treeViewItems.Enqueue(m_treeRoot);
            while (treeViewItems.Count > 0)
            {
                var item = treeViewItems.Dequeue();
                if (item.IsChecked ?? false)
                {
                    item.IsChecked = false;
                }
                foreach (var child in item.Children)
                {
                    treeViewItems.Enqueue(child);
                }
            }
        }

        /// <summary>
        /// Collects every node whose IsChecked is true, in breadth-first order from the root, and
        /// returns the tree's own node objects. Group nodes are included if they themselves report
        /// checked. The result has the same element type the constructor accepts as selectedParams.
        /// </summary>
        public List<CheckBoxTreeViewModel> GetSelectedParams()
        {
            var selectedParams = new List<CheckBoxTreeViewModel>();

            var treeViewItems = new Queue<CheckBoxTreeViewModel>();
            treeViewItems.Enqueue(m_treeRoot);
            while (treeViewItems.Count > 0)
            {
                var item = treeViewItems.Dequeue();
                if (item.IsChecked ?? false)
                {
                    selectedParams.Add(item);
                }
                foreach (var child in item.Children)
                {
                    treeViewItems.Enqueue(child);
                }
            }
            return selectedParams;
        }

        private void searchText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can arrive before the constructor has created the tree, so it is ignored
            // until then.
            if (m_treeRoot == null)
                return;

            // Both sides are lowercased, so the search ignores case; an empty string matches every
            // eligible parameter.
            string searchTextVal = m_searchParamsTxtBox.Text.ToLower();
            FilterData(m_treeRoot, searchTextVal);            
        }

        /// <summary>
        /// Returns true when the node ends up hidden or unmatched and false when it is shown, so a
        /// parent can collapse when every child returns true.
        /// </summary>
        private bool FilterData(CheckBoxTreeViewModel t, string searchTextVal)
        {
            bool isMatchClause = true;
            // Nodes with a nonzero InterfaceId are treated as parameters and matched on their own
            // text. Other nodes are decided only from their children below.
            if (t.InterfaceId != 0)
            {
                bool showItem = false;
                if (t.IsBasic && m_showAdvParam.IsChecked == false)
                {
                    showItem = true;
                }
                if (m_showAdvParam.IsChecked == true)
                {
                    showItem = true;
                }
                // Advanced parameters in basic-only mode keep their current visibility and count
                // as unmatched, so a search never reveals them.
                if (showItem)
                {
                    if (t.DisplayText.ToLower().Contains(searchTextVal))
                    {
                        t.IsCtrlVisible = Visibility.Visible;
                        isMatchClause = false;
                    }
                    else
                    {
                        t.IsCtrlVisible = Visibility.Collapsed;
                        isMatchClause = true;
                    }
                }
            }

            if (t.Children.Count > 0)
            {
                bool childVisibility = true;
                foreach (var item in t.Children)
                {
                    bool match = FilterData(item, searchTextVal);
                    if (!match)
                    {
                        childVisibility = false;
                    }
                }
                // The root is exempt, so FilterData never collapses it. Searching for text no
                // parameter contains hides every block but leaves "RTM Groups". A group whose own
                // name matches is still hidden when none of its children match.
                if (t.DisplayText != "RTM Groups")
                {
                    if (childVisibility)
                    {
                        t.IsCtrlVisible = Visibility.Collapsed;
                        isMatchClause = true;
                    }
                    else
                    {
                        t.IsCtrlVisible = Visibility.Visible;
                        isMatchClause = false;
                    }
                }
            }
            return isMatchClause;
        }

        private void searchText_GotFocus(object sender, RoutedEventArgs e)
        {
            // The handler is detached while the placeholder is cleared, so the empty text does not
            // run a filter that would re-show every eligible parameter.
            if (m_searchParamsTxtBox.Text == DEFAULT_SEARCH_TEXT)
            {
                m_searchParamsTxtBox.TextChanged -= searchText_TextChanged;
                m_searchParamsTxtBox.Text = "";
                m_searchParamsTxtBox.TextChanged += searchText_TextChanged;
            }
        }

        private void searchText_LostFocus(object sender, RoutedEventArgs e)
        {
            if (m_searchParamsTxtBox.Text == "")
            {
                // Restoring the placeholder with the handler detached keeps the tree from being
                // filtered against the placeholder text.
                m_searchParamsTxtBox.TextChanged -= searchText_TextChanged;
                m_searchParamsTxtBox.Text = DEFAULT_SEARCH_TEXT;
                m_searchParamsTxtBox.TextChanged += searchText_TextChanged;
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the settings object in step with the current size, which the constructor
            // applies when a window is built from it.
            _settingsWindowParam.Height = this.Height;
            _settingsWindowParam.Width = this.Width;
        }
    }
}
