using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;

namespace OBPM.OBPMView.GraphEditorControls
{
    /// <summary>
    /// A module of the online graph: an operator of a capability, or an endpoint. It carries the
    /// figures that the online events update and raises PropertyChanged with the property's name
    /// when one changes.
    /// </summary>
    public class Capability : ModuleData, ICapabilityData
    {
        private string m_license = "";
        private string m_mipsMemory = "";
        private IMCPS m_mcps;
        private IHeap m_heap;
        private ObservableCollection<IStatistic> m_statistics;

        /// <summary>
        /// An operator: instance id opID of the capability in modInfo, with its use case id.
        /// </summary>
        public Capability(IModuleInfo modInfo, ushort opID, ushort metaData, ushort ucid, ObservableCollection<IStatistic> statistics)
            : base(modInfo.ModuleId, opID, modInfo.ModuleName, metaData, modInfo.InputPorts.ToList(), modInfo.OutputPorts.ToList())
        {
            UCID = ucid;
            m_statistics = statistics ?? new ObservableCollection<IStatistic>();
        }

        /// <summary>
        /// An endpoint, shown by its terminal name, with its metadata (endpoint type).
        /// </summary>
        public Capability(uint mid, ushort iid, uint ucid, string name, ushort metaData, List<IPort> inputPorts, List<IPort> outputPorts, ObservableCollection<IStatistic> statistics)
            : base(mid, iid, name, metaData, inputPorts, outputPorts)
        {
            UCID = ucid;
            m_statistics = statistics ?? new ObservableCollection<IStatistic>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public uint UCID { get; private set; }

        public string License
        {
            get { return m_license; }
            set { m_license = value; RaisePropertyChanged("License"); }
        }

        public uint SampleRate { get; set; }

        public string MIPSMemory
        {
            get { return m_mipsMemory; }
            set { m_mipsMemory = value; RaisePropertyChanged("MIPSMemory"); }
        }

        public IMCPS MCPS
        {
            get { return m_mcps; }
            set { m_mcps = value; RaisePropertyChanged("MCPS"); }
        }

        public IHeap Heap
        {
            get { return m_heap; }
            set { m_heap = value; RaisePropertyChanged("Heap"); }
        }

        public uint InputPortCount
        {
            get { return (uint)InputPorts.Count; }
        }

        public uint OutputPortCount
        {
            get { return (uint)OutputPorts.Count; }
        }

        public ObservableCollection<IStatistic> Statistics
        {
            get { return m_statistics; }
        }

        /// <summary>
        /// vals holds one 32-bit value per statistic, in the order of Statistics; statistics
        /// beyond the end of vals keep their value.
        /// </summary>
        public void UpdateStatistics(byte[] vals)
        {
            for (int i = 0; i < m_statistics.Count && (i + 1) * 4 <= vals.Length; i++)
            {
                m_statistics[i].Value = BitConverter.ToUInt32(vals, i * 4).ToString();
            }
            RaisePropertyChanged("Statistics");
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
