/*
 * Mirrors a parameter definition's per-channel aux route settings in bindable objects and writes
 * them back. AuxRouteModel builds Channel objects, each holding Priority objects numbered from 1.
 * ParsePayload reads each channel's packed hex route word and each priority's gain, and
 * UpdateParamDefinition writes the same elements back. Channel packs and unpacks its NDVC and
 * boost-clipper bits and hands each 5-bit priority field to its Priority. Each Priority shifts its
 * mute, valid and channel bits by 5*(index-1). Property setters raise PropertyChanged for bound
 * views, but the Parse methods assign fields directly and raise nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.ComponentModel;

namespace obviro.mm.avt.CVC_VOLUME_FeaturePlugin.Model
{
    class AuxRouteModel
    {
        IParamDefinition m_ParametersPIDDef;
        List<Channel> m_ChannelList;
    
        /// <summary>
        /// Channels get IDs 0 to numChannels-1. The definition is read at once, so paramDef must
        /// already hold every element name the channels and priorities build.
        /// </summary>
        public AuxRouteModel(IParamDefinition paramDef, uint numChannels = 8, uint numPriorities = 4)
        {
            m_ParametersPIDDef = paramDef;
            m_ChannelList = new List<Channel>();

            // With numChannels of 0 the list stays empty, and both ParsePayload and
            // UpdateParamDefinition then do nothing.
            for (int i = 0; i < numChannels; i++)
            {
                m_ChannelList.Add(new Channel(i, numPriorities) { ChannelName = "Channel " + i });
            }

            ParsePayload();
        }

        public List<Channel> ChannelList
        {
            get { return m_ChannelList; }
            set { m_ChannelList = value; }
        }

        /// <summary>
        /// Updates the Model with values from parameter definitions 
        /// </summary>
        public void ParsePayload()
        {
            String configElemName = "";
            IConfigElement configElement = null;

            foreach (Channel channel in m_ChannelList)
            {
                configElemName = channel.AuxRouteConfigElementName;
                // First throws InvalidOperationException when no element has this name. The cast
                // inside the predicate throws InvalidCastException if it reaches an element that
                // is not an IConfigElement.
                configElement = (IConfigElement)m_ParametersPIDDef.ElementsList.First(elem => ((IConfigElement)elem).Name == configElemName);
                // The first two characters are skipped before hex parsing, so the value is read as
                // a prefixed hex string. For example, "0x00100018" sets NDVC, and priority 1 comes
                // out valid, muted and routed to channel 0.
                channel.ParseChannelValue(UInt32.Parse(configElement.GetValue().Substring(2), System.Globalization.NumberStyles.HexNumber));

                foreach (Priority priority in channel.PriorityList)
                {
                    configElemName = priority.GainConfigElementName;
                    configElement = (IConfigElement)m_ParametersPIDDef.ElementsList.First(elem => ((IConfigElement)elem).Name == configElemName);
                    priority.Gain = (int)configElement.GetDbValue(); 
                }
            }
        }

        /// <summary>
        /// Updates the Parameter Definition with values from the Model
        /// </summary>
        public void UpdateParamDefinition() 
        {
            String configElemName = "";
            IConfigElement configElement = null;

            foreach (Channel channel in m_ChannelList)
            {
                configElemName = channel.AuxRouteConfigElementName;
                configElement = (IConfigElement)m_ParametersPIDDef.ElementsList.First(elem => ((IConfigElement)elem).Name == configElemName);
                // The packed word ORs the channel flags and all four priority fields, so every
                // setting is rewritten each time, not only the ones that changed.
                configElement.SetValue(channel.GetChannelValue());

                foreach (Priority priority in channel.PriorityList)
                {
                    configElemName = priority.GainConfigElementName;
                    configElement = (IConfigElement)m_ParametersPIDDef.ElementsList.First(elem => ((IConfigElement)elem).Name == configElemName);
                    // Gain is written as a whole-number decimal string through the dB setter,
                    // matching how ParsePayload reads it with GetDbValue.
                    configElement.SetDbValue(priority.Gain.ToString());
                }
            }
        }
    }

    /// <summary>
    /// ChannelID is zero-based, while the parameter element names count channels from 1.
    /// </summary>
    public class Channel : INotifyPropertyChanged
    {
        int m_ChannelID;
        String m_ChannelName = "";
        bool m_EnableNDVC;
        bool m_EnableBoostClipper;
        List<Priority> m_PriorityList;

        /// <summary>
        /// Priorities are numbered 1..numPriorities. Each one carries the channel ID so it can
        /// build its own gain element name.
        /// </summary>
        public Channel(int channelID, uint numPriorities = 4)
        {
            this.m_ChannelID = channelID;
   
            m_PriorityList = new List<Priority>();

            for (uint i = 1; i < numPriorities+1; i++)
            {
                m_PriorityList.Add(new Priority() { PriorityIndex = i, ChannelIndex = channelID });
            }
        }

        public String AuxRouteConfigElementName
        {
            // Channel ID 0 maps to "CHAN1_AUX_ROUTE".
            get { return String.Format("CHAN{0}_AUX_ROUTE", m_ChannelID + 1); }
        }

        public String ChannelName
        {
            get
            {
                return m_ChannelName;
            }
            set
            {
                m_ChannelName = value;
                OnPropertyChanged("ChannelName");
            }
        }

        /// <summary>
        /// Changing ChannelID changes the route element name that is looked up. It does not update
        /// the ChannelIndex already stored in this channel's priorities.
        /// </summary>
        public int ChannelID
        {
            get
            {
                return m_ChannelID;
            }
            set
            {
                m_ChannelID = value;
                OnPropertyChanged("ChannelID");
            }
        }

        public bool EnableNDVC
        {
            get
            { 
                return m_EnableNDVC; 
            }
            set
            {
                m_EnableNDVC = value;
                OnPropertyChanged("EnableNDVC");
            }
        }

        public bool EnableBoostClipper
        {
            get
            {
                return m_EnableBoostClipper;
            }
            set
            {
                m_EnableBoostClipper = value;
                OnPropertyChanged("EnableBoostClipper");
            }
        }

        public List<Priority> PriorityList
        {
            get { return m_PriorityList; }
            set { m_PriorityList = value; }
        }

        // Create the OnPropertyChanged method to raise the event
        protected void OnPropertyChanged(String name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// The word is built from zero: bit 21 for the boost clipper, bit 20 for NDVC, then each
        /// priority's field. For example, NDVC on plus priority 2 valid and routing channel 3 gives
        /// 0x100000 | (0x13 &lt;&lt; 5) = 0x100260.
        /// </summary>
        public UInt32 GetChannelValue()
        {
            uint value = 0;

            if (m_EnableBoostClipper)
            {
                value |= Constants.VOL_CTRL_CHAN_BOOST_CLIP_ENABLE_BIT;
            }
            else
            {
                value &= ~Constants.VOL_CTRL_CHAN_BOOST_CLIP_ENABLE_BIT;
            }

            if (m_EnableNDVC)
            {
                value |= Constants.VOL_CTRL_CHAN_NDVC_ENABLE_BIT;
            }
            else
            {
                value &= ~Constants.VOL_CTRL_CHAN_NDVC_ENABLE_BIT;
            }

            // The fields only stay apart while every PriorityIndex is 1 to 4 and every Channel is
            // at most 7. A larger Channel spills into that priority's mute and valid bits.
            foreach (Priority p in m_PriorityList)
            {
                value |= p.GetPriorityValue();
            }

            return value;
        }

        /// <summary>
        /// Fields are set without OnPropertyChanged, so views bound to this channel are not told
        /// about the new flag values.
        /// </summary>
        public void ParseChannelValue(UInt32 value)
        {
 
            m_EnableBoostClipper = (value & Constants.VOL_CTRL_CHAN_BOOST_CLIP_ENABLE_BIT) > 0 ? true : false;
            m_EnableNDVC = (value & Constants.VOL_CTRL_CHAN_NDVC_ENABLE_BIT) > 0 ? true : false;

            foreach (Priority p in m_PriorityList)
            {
                p.ParsePriorityValue(value);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
 
    }   

    /// <summary>
    /// Represents one 5-bit priority slot of a channel's route word, plus its gain element.
    /// </summary>
    public class Priority : INotifyPropertyChanged
    {
        uint m_PriorityIndex;
        int m_ChannelIndex;
        uint m_Channel;
        bool m_MuteAuxPriority;
        bool m_EnablAuxPriority;
        /// <summary>
        /// True when the previous priority is valid, or when this is priority 1. The view uses it
        /// to decide whether this priority may be enabled.
        /// </summary>
        bool m_EnableEnablePriority;
        int m_Gain;

        public String GainConfigElementName
        {
            // Channel index 0 with priority 2 gives "CHAN1_PRIORITY2_PRIM_SCALE".
            get { return String.Format("CHAN{0}_PRIORITY{1}_PRIM_SCALE", m_ChannelIndex + 1, m_PriorityIndex); }
        }

        public UInt32 PriorityIndex
        {
            get { return m_PriorityIndex; }
            set { m_PriorityIndex = value; }
        }

        public int ChannelIndex
        {
            get
            {
                return m_ChannelIndex;
            }
            set
            {
                m_ChannelIndex = value;
                OnPropertyChanged("ChannelIndex");
            }
        }

        public UInt32 Channel
        {
            get
            {
                return m_Channel;
            }
            set
            {
                m_Channel = value;
                OnPropertyChanged("Channel");
            }
        }
        
        public bool MuteAuxPriority
        {
            get
            {
                return m_MuteAuxPriority;
            }
            set
            {
                m_MuteAuxPriority = value;
                OnPropertyChanged("MuteAuxPriority");
            }
        }

        public bool EnablAuxPriority
        {
            get
            {
                return m_EnablAuxPriority;
            }
            set
            {
                m_EnablAuxPriority = value;
                OnPropertyChanged("EnablAuxPriority");
            }
        }
        
        public bool EnableEnablePriority
        {
            get
            {
                return m_EnableEnablePriority;
            }
            set
            {
                m_EnableEnablePriority = value;
                OnPropertyChanged("EnableEnablePriority");
            }
        }

        public int Gain
        {
            get
            {
                return m_Gain;
            }
            set
            {
                m_Gain = value;
                OnPropertyChanged("Gain");
            }
        }

        // Create the OnPropertyChanged method to raise the event
        protected void OnPropertyChanged(String name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Priority()
        {}

        /// <summary>
        /// PriorityIndex must be at least 1. Priority 1 shifts by 0 and priority 4 shifts by 15.
        /// </summary>
        public uint GetPriorityValue()
        {
            int shiftBits = ((int)m_PriorityIndex - 1) * 5;

            uint enableMask = Constants.VOL_CTRL_AUX_PRIORITY_VALID_BIT << shiftBits;
            uint muteMask = Constants.VOL_CTRL_AUX_PRIORITY_MUTE_BIT << shiftBits;
          
            uint priorityValue = 0;

            if (m_EnablAuxPriority)
            {
                priorityValue |= enableMask;
            }
            else
            {
                priorityValue &= ~enableMask;
            }

            if (m_MuteAuxPriority)
            {
                priorityValue |= muteMask;
            }
            else
            {
                priorityValue &= ~muteMask;
            }

            // Channel is not masked to three bits before shifting.
            priorityValue |= m_Channel << shiftBits;
            return priorityValue; 
        }

        /// <summary>
        /// Example for priority 2 with value 0x270: the shift is 5, so valid (0x200) is set and
        /// mute (0x100) is clear. The channel is (0x270 &amp; 0xE0) &gt;&gt; 5 = 3, and the
        /// previous valid bit (0x10) is set, so EnableEnablePriority becomes true.
        /// </summary>
        public void ParsePriorityValue(uint value)
        {
            int shiftBits = ((int)m_PriorityIndex - 1) * 5;
            int prevEnableMaskShiftBits = ((int)m_PriorityIndex - 2) * 5;

            UInt32 enableMask = Constants.VOL_CTRL_AUX_PRIORITY_VALID_BIT << shiftBits;
            UInt32 enableMaskPrev;
            UInt32 muteMask = Constants.VOL_CTRL_AUX_PRIORITY_MUTE_BIT << shiftBits;
            UInt32 channelMask = Constants.VOL_CTRL_AUX_PRIORITY_CHANNEL_MASK << shiftBits;

            // Priority 1 has no predecessor: its shift of -5 leaves enableMaskPrev at 0, which
            // makes EnableEnablePriority true.
            if (prevEnableMaskShiftBits >= 0)
            {
                enableMaskPrev = Constants.VOL_CTRL_AUX_PRIORITY_VALID_BIT << prevEnableMaskShiftBits;
            }
            else
            {
                enableMaskPrev = 0;
            }

            m_MuteAuxPriority = (value & muteMask) > 0 ? true : false;
            m_EnablAuxPriority = (value & enableMask) > 0 ? true : false;
            m_EnableEnablePriority = (enableMaskPrev == 0 || (value & enableMaskPrev) > 0) ? true : false;

            m_Channel = ((value & channelMask) >>  shiftBits);
        }
    }
}
