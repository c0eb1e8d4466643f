/*
 * Displays the channels in the m_ChannelList items control. ListSource copies the given sequence
 * into a new ObservableCollection. Later changes to the original list's membership do not show,
 * but edits to the shared Channel objects still reach the view through PropertyChanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.CVC_VOLUME_FeaturePlugin.Model;
using System.Windows.Markup;

namespace obviro.mm.avt.CVC_VOLUME_FeaturePlugin.View.UserControls
{
    /// <summary>
    /// Interaction logic for ChannelListUC.xaml
    /// </summary>
    public partial class ChannelListUC : System.Windows.Controls.UserControl
    {
        private ObservableCollection<Channel> m_ChannelCollection;
       
        public ChannelListUC()
        {
            InitializeComponent(); 
            // Nothing is shown until ListSource supplies the channels.
            m_ChannelList.ItemsSource = null;
        }

        public void Add(Channel channel)
        {

        }

        public void ListSource(IEnumerable<Channel> channelList)
        {
            m_ChannelCollection = new ObservableCollection<Channel>(channelList);
            m_ChannelList.ItemsSource = m_ChannelCollection;
        }
    }
}
