using System;
using System.ComponentModel;
using System.Collections.ObjectModel;

using obviro.mm.avt.UtilityLib.GraphDefinitionNS;

namespace OBPM.OBPMView.GraphEditorControls
{
    /// <summary>
    /// View data for one capability instance, combining module data, module info and change
    /// notification so bindings refresh.
    /// </summary>
    public interface ICapabilityData : IModuleData, IModuleInfo, INotifyPropertyChanged
    {
        /// <summary>
        /// The Unique Capability Identifier.
        /// </summary>
        uint UCID
        {
            get;
        }

        /// <summary>
        /// The license that this module is registered.
        /// </summary>
        string License
        {
            get;
        }

        /// <summary>
        /// The default sample rate.
        /// </summary>
        uint SampleRate
        {
            get;
        }

        /// <summary>
        /// The string representing MIPS/{Memory} utilization statistics.
        /// </summary>
        string MIPSMemory
        {
            get;
        }

        /// <summary>
        /// Provides an MCPS usage for this instance.
        /// </summary>
        IMCPS MCPS
        {
            // MCPS usage, updated from the online MCPS event values.
            get;
        }

        /// <summary>
        /// Provides a heap usage for this instance.
        /// </summary>
        IHeap Heap
        {
            // Heap and pool usage, updated from the online heap event values.
            get;
        }

        /// <summary>
        /// The number of input ports on the instance.
        /// </summary>
        uint InputPortCount
        {
            get;
        }

        /// <summary>
        /// The number of output ports on the instance.
        /// </summary>
        uint OutputPortCount
        {
            get;
        }

        /// <summary>
        /// The collection of runtime statistics on the instance.
        /// </summary>
        ObservableCollection<IStatistic> Statistics
        {
            get;
        }

        /// <summary>
        /// Update runtime statistics with given data.
        /// </summary>
        /// <param name="vals">The statistics data.</param>
        void UpdateStatistics(byte[] vals);
    }
}
