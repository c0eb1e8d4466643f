using obviro.mm.avt.MBDRCFeaturePlugin.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    /// <summary>
    /// Interaction logic for channelconfigdlg.xaml
    /// </summary>
    public partial class ChannelConfigDlg : Window
    {
        private ChannelConfigDlgViewModel _channelConfigDlgViewModel;

        #region Accessors and Mutators

        /// <summary>
        /// Accessor to Channel types added by user
        /// </summary>
        public IList<ChannelConfigItem> ChannelTypesList
        {
            // The view model is created in the constructor, so this never reads a null field.
            get { return _channelConfigDlgViewModel.ChannelConfigItems; }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public ChannelConfigDlg(Dictionary<UInt32, string> channelIdToNameMap, IList<UInt32> selectedChannelTypes)
        {
            // Builds the XAML element tree first, so the window handed to the view model already
            // has its named elements.
            InitializeComponent();

            // Initialize our ViewModel for this view
            InitializeViewModel(channelIdToNameMap, selectedChannelTypes);
        }
        #endregion

        /// <summary>
        /// Initialize ViewModel
        /// </summary>
        private void InitializeViewModel(Dictionary<UInt32, string> channelIdToNameMap, IList<UInt32> selectedChannelTypes)
        {
            _channelConfigDlgViewModel = new ChannelConfigDlgViewModel(this, channelIdToNameMap, selectedChannelTypes);
            // XAML bindings resolve against this view model; until this line they have no source.
            this.DataContext = _channelConfigDlgViewModel;
        }
    }
}
