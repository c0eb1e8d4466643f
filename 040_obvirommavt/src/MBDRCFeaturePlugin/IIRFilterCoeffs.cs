using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.GenericControls.ChannelConfigDlgView;

namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    /// <summary>
    /// Crossover IIR filter coefficients of the MBDRC module, one set per channel type. They are
    /// not shown in the view; they carry the coefficients computed for the crossover frequencies
    /// into the payload.
    /// </summary>
    public class IIRFilterCoeffs
    {
        private IModuleDefinition _moduleDefinition;
        private Dictionary<uint, PerChannelIIRCoeffs> m_ChanneNumIIRCoeffsMap = new Dictionary<uint, PerChannelIIRCoeffs>();
        private List<ChannelConfigItem> m_ChannelTypeList;
        private ChannelConfigItem m_selectedChannelType;
        private uint _numOfBand;

        //key channelId.
        public Dictionary<uint, PerChannelIIRCoeffs> ChanneNumIIRCoeffsMap
        {
            get { return m_ChanneNumIIRCoeffsMap; }
        }

        public List<ChannelConfigItem> ChannelTypeList
        {
            get { return m_ChannelTypeList; }
            set
            {
                m_ChannelTypeList = value;
                OnChannelInfoChanged(value);
            }
        }

        public ChannelConfigItem SelectedChannelType
        {
            get { return m_selectedChannelType; }
            set { m_selectedChannelType = value; }
        }

        public PerChannelIIRCoeffs CurrentChannelData
        {
            get
            {
                if (m_selectedChannelType == null || !m_ChanneNumIIRCoeffsMap.ContainsKey(m_selectedChannelType.Id))
                {
                    return null;
                }
                return m_ChanneNumIIRCoeffsMap[m_selectedChannelType.Id];
            }
        }

        /// <summary>
        /// Band count; every channel keeps one coefficient set per crossover, that is one less
        /// than the band count.
        /// </summary>
        public uint NumOfBand
        {
            get { return _numOfBand; }
            set
            {
                _numOfBand = value;
                foreach (PerChannelIIRCoeffs perChannelIIRCoeffs in m_ChanneNumIIRCoeffsMap.Values)
                {
                    perChannelIIRCoeffs.UpdateNumOfBand(_moduleDefinition, value);
                }
            }
        }

        public void UpdateCachedModuleDefinition(IModuleDefinition moduleDefinition)
        {
            _moduleDefinition = moduleDefinition;
        }

        private void OnChannelInfoChanged(List<ChannelConfigItem> channelTypeList)
        {
            Dictionary<uint, PerChannelIIRCoeffs> newMap = new Dictionary<uint, PerChannelIIRCoeffs>();
            foreach (ChannelConfigItem channelType in channelTypeList)
            {
                if (m_ChanneNumIIRCoeffsMap.ContainsKey(channelType.Id))
                {
                    newMap.Add(channelType.Id, m_ChanneNumIIRCoeffsMap[channelType.Id]);
                    continue;
                }
                PerChannelIIRCoeffs perChannelIIRCoeffs = new PerChannelIIRCoeffs(channelType.Id);
                if (perChannelIIRCoeffs.UpdateNumOfBand(_moduleDefinition, _numOfBand))
                {
                    newMap.Add(channelType.Id, perChannelIIRCoeffs);
                }
            }
            m_ChanneNumIIRCoeffsMap = newMap;
        }
    }

    /// <summary>
    /// The coefficient sets of one channel type, one per crossover.
    /// </summary>
    public class PerChannelIIRCoeffs
    {
        private readonly List<PerBandIIRCoeffs> m_IIRCoeffs = new List<PerBandIIRCoeffs>();

        public PerChannelIIRCoeffs(uint channelType)
        {
            ChannelType = channelType;
        }

        public uint ChannelType { get; private set; }

        public List<PerBandIIRCoeffs> IIRCoeffs
        {
            get { return m_IIRCoeffs; }
        }

        /// <summary>
        /// Resizes to one set per crossover; a new set starts from the module's defaults when a
        /// module definition is known.
        /// </summary>
        public bool UpdateNumOfBand(IModuleDefinition moduleDefinition, uint numOfBand)
        {
            int count = numOfBand > 0 ? (int)numOfBand - 1 : 0;
            while (m_IIRCoeffs.Count > count)
            {
                m_IIRCoeffs.RemoveAt(m_IIRCoeffs.Count - 1);
            }
            while (m_IIRCoeffs.Count < count)
            {
                PerBandIIRCoeffs perBandIIRCoeffs = new PerBandIIRCoeffs();
                if (moduleDefinition != null && !ViewModelToModelConverter.UpdateViewModelWithDefaultData(moduleDefinition, perBandIIRCoeffs))
                {
                    return false;
                }
                m_IIRCoeffs.Add(perBandIIRCoeffs);
            }
            return true;
        }
    }

    /// <summary>
    /// Coefficients of one crossover filter: the numbers of even and odd stages and the
    /// coefficient words.
    /// </summary>
    public class PerBandIIRCoeffs
    {
        public const int NUM_IIR_COEFFS = 10;

        /// <summary>
        /// Children of one IIR filter struct of the config parameter.
        /// </summary>
        public enum IIR_FILTER_COEFFS_INDEX
        {
            IIR_EVEN_STAGE_INDEX = 0,
            IIR_ODD_STAGE_INDEX = 1,
            IIR_COEFFS_INDEX = 2,
        }

        private readonly int[] m_IIRCoeffs = new int[NUM_IIR_COEFFS];

        public uint Num_even_stages { get; set; }
        public uint Num_odd_stages { get; set; }

        public int[] IIRCoeffs
        {
            get { return m_IIRCoeffs; }
        }
    }
}
