using System.ComponentModel;
using System.Windows;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

namespace obviro.mm.avt.ObteRa.DnDDesigners
{
    /// <summary>
    /// Row model for one topology in the topology list of the topology designer
    /// </summary>
    internal class TopologyInfoViewModel : INotifyPropertyChanged
    {
        #region Private Variables

        private ITopologyDefinition _topologyDefinition;
        private Visibility _visibility;

        #endregion

        #region public APIs

        /// <summary>
        /// Gets the topology definition shown by this row
        /// </summary>
        public ITopologyDefinition TopologyDefinition
        {
            get { return _topologyDefinition; }
        }

        /// <summary>
        /// Gets the topology Id
        /// </summary>
        public uint TopologyId
        {
            get { return _topologyDefinition.TopologyID; }
        }

        /// <summary>
        /// Gets the topology Id as shown in the list
        /// </summary>
        public string TopologyIdStr
        {
            get { return ConverterUtils.ConvertIDUInt32ToStr(_topologyDefinition.TopologyID); }
        }

        /// <summary>
        /// Gets the topology name
        /// </summary>
        public string TopologyName
        {
            get { return _topologyDefinition.TopologyName; }
        }

        /// <summary>
        /// Gets the topology direction
        /// </summary>
        public TOPOLOGY_DIRECTION TopologyDirection
        {
            get { return _topologyDefinition.TopologyDirection; }
        }

        /// <summary>
        /// Gets whether the topology is a custom topology
        /// </summary>
        public bool IsCustomTopology
        {
            get { return _topologyDefinition.IsCustomTopology; }
        }

        /// <summary>
        /// Gets or Sets the visibility of the row (used by the area filter and the search)
        /// </summary>
        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                RaisePropertyChanged("Visibility");
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public TopologyInfoViewModel(ITopologyDefinition topologyDefinition)
        {
            _topologyDefinition = topologyDefinition;
        }
    }
}
