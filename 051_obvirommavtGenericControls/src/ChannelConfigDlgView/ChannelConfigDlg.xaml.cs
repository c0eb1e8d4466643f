using System;
using System.Collections.Generic;
using System.Windows;

namespace obviro.mm.avt.GenericControls.ChannelConfigDlgView
{
    /// <summary>
    /// Dialog that lets the user pick the channels of a device, at most a given number of them.
    /// </summary>
    public partial class ChannelConfigDlg : Window
    {
        private ChannelConfigDlgViewModel _channelConfigDlgViewModel;

        /// <summary>
        /// Channels selected by the user: those that were selected before in their given order,
        /// then the newly checked ones in the order they were checked.
        /// </summary>
        public IList<ChannelConfigItem> ChannelTypesList
        {
            get { return _channelConfigDlgViewModel.SelectedItems; }
        }

        public ChannelConfigDlg(Dictionary<UInt32, string> channelIdToNameMap, IList<UInt32> selectedChannelTypes, UInt32 maxChannels)
        {
            InitializeComponent();
            _channelConfigDlgViewModel = new ChannelConfigDlgViewModel(channelIdToNameMap, selectedChannelTypes, maxChannels);
            this.DataContext = _channelConfigDlgViewModel;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
