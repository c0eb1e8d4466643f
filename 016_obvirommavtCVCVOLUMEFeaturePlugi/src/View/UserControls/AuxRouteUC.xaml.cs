/*
 * Presents a channel's aux route settings for editing in a dialog window. Initialize builds the
 * model from the parameter definition and adds one ChannelListUC, then one PriorityListUC per
 * priority, to the stack panel. Every Channel object is registered with every priority column, so
 * all columns edit the same shared objects. OnAuxPriorityEnableModified keeps the chain of enabled
 * priorities in order. Send writes the model back and closes with IsDataModified true, while
 * Cancel closes without writing. Window must be set before either button is clicked.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.GenericControls.Windows;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System;
using obviro.mm.avt.CVC_VOLUME_FeaturePlugin.Model;
using obviro.mm.avt.CVC_VOLUME_FeaturePlugin.View;
  
namespace obviro.mm.avt.CVC_VOLUME_FeaturePlugin.View.UserControls
{
    /// <summary>
    /// Interaction logic for AuxRouteUC.xaml
    /// </summary>
    public partial class AuxRouteUC : System.Windows.Controls.UserControl
    {
        public QCStyleDesignerWindow Window { get; set; }

        private ObservableCollection<PriorityListUC> m_PriorityUCList;
        ChannelListUC m_ChannelListUC;
        AuxRouteModel m_AuxRouteModel;
        public bool IsDataModified { get; set; }

        public AuxRouteUC(IParamDefinition paramDef)
        {
            InitializeComponent();
            Initialize(paramDef);
        }

        public void Initialize(IParamDefinition paramDef, uint numChannels = 8, uint numPriorities = 4)
        {
            Thickness channelListMargin = new Thickness(2, 0, 2, 0);
            
            // Initialize the Aux Route model
            m_AuxRouteModel = new AuxRouteModel(paramDef, numChannels, numPriorities);
            
            // Create the ChannelList UC 
            m_ChannelListUC = new ChannelListUC();
            m_ChannelListUC.Margin = channelListMargin;

            // Create the priority list UC
            m_PriorityUCList = new ObservableCollection<PriorityListUC>();

            // Add the ChannelList UC to the Aux Route list
            m_ChannelListUC.ListSource(m_AuxRouteModel.ChannelList);
            m_AuxRouteStackPanel.Children.Add(m_ChannelListUC);
            
            // Instantiate the Priority list UCs
            for (int i = 1; i < numPriorities + 1; i++)
            {
                PriorityListUC priorityListUC = new PriorityListUC(i);
                priorityListUC.Margin = channelListMargin;
                priorityListUC.OnAuxPriorityEnableModified += OnAuxPriorityEnableModified;
                m_PriorityUCList.Add(priorityListUC);
                m_AuxRouteStackPanel.Children.Add(priorityListUC);
            }

            // Add Channels to the priority list (Channels are shared and the Model controls their values)
            
            foreach(Channel channel in m_AuxRouteModel.ChannelList)
            {
                for (int i = 1; i < numPriorities + 1; i++)
                {
                    // Column i-1 holds priority i, because columns were created with indices
                    // starting at 1.
                    m_PriorityUCList[i-1].Add(i, channel);
                }
            }
        }

        /// <summary>
        /// priorityIndex is treated as 1-based. Enabling priority p allows priority p+1, at
        /// zero-based index p, capped at 3. Disabling p clears the enable flag on p through 4 and
        /// the allowance on p+1 through 4; disabling 2 clears enable on 2, 3 and 4 and the
        /// allowance on 3 and 4. The hard-coded 3 and 4 assume four priorities.
        /// </summary>
        private void OnAuxPriorityEnableModified(int channelID, int priorityIndex, object value)
        {
            // Find returns null when no channel has this ID, and the next dereference would then
            // throw.
            Channel currentChannel = m_AuxRouteModel.ChannelList.Find((Channel ch) => { return ch.ChannelID == channelID;});
            
            if ((bool)value == true)
            {
                currentChannel.PriorityList[Math.Min(priorityIndex, 3)].EnableEnablePriority = (bool)value;
            }
            else
            {
                for (int i = priorityIndex - 1; i < 4; i++)
                {
                    currentChannel.PriorityList[i].EnablAuxPriority = (bool)value;
                    if (priorityIndex < 4)
                    {
                        currentChannel.PriorityList[Math.Min(i + 1, 3)].EnableEnablePriority = (bool)value;
                    }
                }
            }
        }

        private void OnSendClicked(object sender, RoutedEventArgs e)
        {
            m_AuxRouteModel.UpdateParamDefinition();
            IsDataModified = true;
            Window.Close();
        }

        private void OnCancelClicked(object sender, RoutedEventArgs e)
        {
            IsDataModified = false;
            Window.Close();
        }
    }
}
