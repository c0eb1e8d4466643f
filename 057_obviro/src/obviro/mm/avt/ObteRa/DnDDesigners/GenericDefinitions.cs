/*
 * Defines small data carriers for the drag-and-drop designers. Event arguments report an instance
 * id change, an added or modified topology definition, or an unused topology being swapped for
 * another. Two pair classes bind a display name to a numeric id or to a vocoder module type. Each
 * value is fixed in its constructor and exposed only through a getter, except the validity flag on
 * the instance id change.
 */
using System;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

namespace obviro.mm.avt.ObteRa.DnDDesigners
{
    /// <summary>
    /// Carries the old and new instance id of one edit, plus a flag that a receiver can set to mark
    /// the new id as valid.
    /// </summary>
    internal class InstanceIdModifiedEventArgs
    {
        private ushort _oldInstanceId;
        public ushort OldInstanceId
        {
            get
            {
                return _oldInstanceId;
            }
        }

        private ushort _newInstanceId;
        public ushort NewInstanceId
        {
            get
            {
                return _newInstanceId;
            }
        }

        /// <summary>
        /// The only writable member of these classes; the constructor clears it to false, so it
        /// reads false until someone sets it.
        /// </summary>
        private bool _isValidInstanceId;
        public bool IsValidInstanceId
        {
            get
            {
                return _isValidInstanceId;
            }
            set
            {
                _isValidInstanceId = value;
            }
        }

        public InstanceIdModifiedEventArgs(ushort oldInstanceId, ushort newInstanceId)
        {
            _oldInstanceId = oldInstanceId;
            _newInstanceId = newInstanceId;
            _isValidInstanceId = false;
        }
    }

    /// <summary>
    /// Pairs a display text with a numeric id; neither value can change after construction.
    /// </summary>
    public class NameIdPair
    {
        private string _displayName;
        public string DisplayName
        {
            get
            {
                return _displayName;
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

        public NameIdPair(string displayName, uint id)
        {
            _displayName = displayName;
            _id = id;
        }
    }

    /// <summary>
    /// Pairs a display text with a vocoder module type, fixed at construction.
    /// </summary>
    public class NameModuleTypePair
    {
        private string _displayName;
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
        }

        private VOCODER_MODULE_TYPE _vocoderModuleType;
        public VOCODER_MODULE_TYPE VocoderModuleType
        {
            get
            {
                return _vocoderModuleType;
            }
        }

        public NameModuleTypePair(string displayName, VOCODER_MODULE_TYPE vocoderModuleType)
        {
            _displayName = displayName;
            _vocoderModuleType = vocoderModuleType;
        }
    }

    /// <summary>
    /// Raised with the topology definition that was added.
    /// </summary>
    public class TopologyAddedEventArgs : EventArgs
    {
        private ITopologyDefinition _topologyDefinition;
        public ITopologyDefinition TopologyDefinition
        {
            get
            {
                return _topologyDefinition;
            }
        }

        public TopologyAddedEventArgs(ITopologyDefinition topologyDefinition)
        {
            _topologyDefinition = topologyDefinition;
        }
    }

    /// <summary>
    /// Tells which area a modified topology definition belongs to, along with the definition
    /// itself.
    /// </summary>
    public class TopologyModifiedEventArgs : EventArgs
    {
        private ITopologyDefinition _topologyDefinition;
        public ITopologyDefinition TopologyDefinition
        {
            get
            {
                return _topologyDefinition;
            }
        }

        private AREA _areaType;
        public AREA AreaType
        {
            get
            {
                return _areaType;
            }
        }

        /// <summary>
        /// The area comes first and the topology second, the reverse of the property order above.
        /// </summary>
        public TopologyModifiedEventArgs(AREA areaType, ITopologyDefinition topologyDefinition)
        {
            _areaType = areaType;
            _topologyDefinition = topologyDefinition;
        }
    }

    /// <summary>
    /// Holds both the topology definition being replaced and the one replacing it.
    /// </summary>
    public class UnusedTopologyModifiedEventArgs : EventArgs
    {
        private ITopologyDefinition _oldTopologyDefinition;
        public ITopologyDefinition OldTopologyDefinition
        {
            get
            {
                return _oldTopologyDefinition;
            }
        }

        private ITopologyDefinition _newTopologyDefinition;
        public ITopologyDefinition NewTopologyDefinition
        {
            get
            {
                return _newTopologyDefinition;
            }
        }

        public UnusedTopologyModifiedEventArgs(ITopologyDefinition oldtopologyDefinition, ITopologyDefinition newTopologyDefinition)
        {
            _oldTopologyDefinition = oldtopologyDefinition;
            _newTopologyDefinition = newTopologyDefinition;
        }
    }
}
