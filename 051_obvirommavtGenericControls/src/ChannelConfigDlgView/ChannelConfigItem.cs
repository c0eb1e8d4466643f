/*
 * Holds one channel's id and name plus two flags the view binds to: IsSelected and IsEnabled. It
 * raises PropertyChanged with the property's name only when a flag's value actually changes.
 * ChannelConfigDlgViewModel listens for "IsSelected" to track checked items and sets IsEnabled
 * itself.
 */
using System;
using System.ComponentModel;

namespace obviro.mm.avt.GenericControls.ChannelConfigDlgView
{
    /// <summary>
    /// One channel of the channel configuration dialog.
    /// </summary>
    public class ChannelConfigItem : INotifyPropertyChanged
    {
        private bool _isSelected;
        private bool _isEnabled = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public ChannelConfigItem(UInt32 id, string name)
        {
            Id = id;
            Name = name;
        }

        public UInt32 Id { get; private set; }

        public string Name { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Raising only on a real change matters because the view model adds the item to
                // its selected list on each "IsSelected" event, so a repeated true would add it
                // twice.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// False while the channel is unchecked and no more channels may be checked.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Reading the handler into a local first means that a subscriber removed between the
            // null test and the call cannot turn it into a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
