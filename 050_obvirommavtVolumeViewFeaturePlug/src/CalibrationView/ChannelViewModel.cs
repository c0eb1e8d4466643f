/*
 * Immutable pairing of a numeric channel id with a channel name; both are set once by the
 * constructor and exposed only through read-only properties.
 */
namespace obviro.mm.avt.VolumeViewFeaturePlugin.CalibrationView
{
    class ChannelViewModel
    {
        private string _channelName;
        public string ChannelName
        {
            get
            {
                return _channelName;
            }
        }

        private uint _id;
        public uint Id
        {
            get
            {
                return _id;
            }
        }

        public ChannelViewModel(uint id, string channelName) 
        {
            _id = id;
            _channelName = channelName;
        }
    }
}
