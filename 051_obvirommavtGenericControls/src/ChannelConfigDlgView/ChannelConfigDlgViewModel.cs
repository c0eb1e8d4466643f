/*
 * Builds one check-box item per channel in the map, then checks the pre-selected ids up to
 * MaxChannels. After that it follows each item's IsSelected changes to keep a list of checked
 * items in the order they were checked. After every change, UpdateEnabled disables the unchecked
 * items once the limit is reached, so the view cannot check more than MaxChannels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace obviro.mm.avt.GenericControls.ChannelConfigDlgView
{
    /// <summary>
    /// Lists the channels of a device with a check box each and keeps at most MaxChannels checked.
    /// </summary>
    public class ChannelConfigDlgViewModel
    {
        /// <summary>
        /// Checked items in the order they became checked: first the pre-selected ones in input
        /// order, then the user's checks.
        /// </summary>
        private readonly List<ChannelConfigItem> _selectedItems = new List<ChannelConfigItem>();

        public ChannelConfigDlgViewModel(Dictionary<UInt32, string> channelIdToNameMap, IList<UInt32> selectedChannelTypes, UInt32 maxChannels)
        {
            MaxChannels = maxChannels;
            Items = new ObservableCollection<ChannelConfigItem>();
            // Items keeps the map's enumeration order, and this lookup lets the pre-selected ids
            // find their items.
            Dictionary<UInt32, ChannelConfigItem> itemById = new Dictionary<UInt32, ChannelConfigItem>();
            foreach (KeyValuePair<UInt32, string> channel in channelIdToNameMap)
            {
                ChannelConfigItem item = new ChannelConfigItem(channel.Key, channel.Value);
                itemById[channel.Key] = item;
                Items.Add(item);
            }

            foreach (UInt32 id in selectedChannelTypes)
            {
                ChannelConfigItem item;
                // Ids not in the map and repeated ids are skipped, and so is everything once the
                // limit is reached. Example: with max 2 and ids {5, 5, 7, 9}, 5 is checked, the
                // second 5 is skipped, 7 is checked, and 9 is skipped because the count is 2.
                if (itemById.TryGetValue(id, out item) && !item.IsSelected && _selectedItems.Count < MaxChannels)
                {
                    item.IsSelected = true;
                    _selectedItems.Add(item);
                }
            }

            foreach (ChannelConfigItem item in Items)
            {
                item.PropertyChanged += OnItemPropertyChanged;
            }
            // Without this call, every item would keep its default IsEnabled of true even when the
            // pre-selection already fills the limit.
            UpdateEnabled();
        }

        public UInt32 MaxChannels { get; private set; }

        public ObservableCollection<ChannelConfigItem> Items { get; private set; }

        public IList<ChannelConfigItem> SelectedItems
        {
            get { return _selectedItems; }
        }

        /// <summary>
        /// Adds or removes without testing the limit; the limit is kept by the IsEnabled states
        /// that UpdateEnabled sets.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "IsSelected")
            {
                return;
            }

            ChannelConfigItem item = (ChannelConfigItem)sender;
            if (item.IsSelected)
            {
                _selectedItems.Add(item);
            }
            else
            {
                _selectedItems.Remove(item);
            }
            UpdateEnabled();
        }

        private void UpdateEnabled()
        {
            // Example with max 2: once 2 items are checked, the checked ones stay enabled so they
            // can be unchecked, and the rest are disabled. Unchecking one leaves a count of 1 and
            // enables all of them again.
            bool canCheckMore = _selectedItems.Count < MaxChannels;
            foreach (ChannelConfigItem item in Items)
            {
                item.IsEnabled = item.IsSelected || canCheckMore;
            }
        }
    }
}
