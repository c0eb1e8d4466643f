/*
 * Builds the view model behind the multi-codec real-time tuning view, with one
 * RealtimeTuningViewModel for each codec whose definition is found in the codec register XML,
 * exposed through a read-only observable collection. A first pass marks which codec IDs occur more
 * than once. A second pass looks up each codec's CODEC_DEF by ID and by major and minor revision.
 * It then names the codec from the node's name attribute and revision, adding an index suffix when
 * the codec's ID repeats.
 */
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace obviro.mm.avt.CodecPlugin.RealtimeTuning
{
    internal class MultiCodecRealtimeTuningViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Public and writable, unlike the read-only wrapper below, which reflects any change made
        /// here.
        /// </summary>
        public ObservableCollection<RealtimeTuningViewModel> m_realtimeTuningViewModelsList;
        private ReadOnlyObservableCollection<RealtimeTuningViewModel> m_readOnlyRealtimeTuningViewModelsList;

        public ReadOnlyObservableCollection<RealtimeTuningViewModel> RealtimeTuningViewModelsList
        {
            get { return m_readOnlyRealtimeTuningViewModelsList; }
        }
        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when something is subscribed; the constructor never calls
        /// it.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        public MultiCodecRealtimeTuningViewModel(List<ADIECodecInfo> adieCodecInfoList,
            XmlNode codecRegistersXmlDefinitions,
            obviro.mm.avt.CodecPluginHost.ICPH_RealtimeTuning realtimeTuning)
        {

            m_realtimeTuningViewModelsList = new ObservableCollection<RealtimeTuningViewModel>();
            m_readOnlyRealtimeTuningViewModelsList = new ReadOnlyObservableCollection<RealtimeTuningViewModel>(m_realtimeTuningViewModelsList);
            //Needed to generate suffix numbers when multiple codecs have same name. 
            Dictionary<uint, uint> codecIdToRepeatedCountMap = new Dictionary<uint, uint>();
            // Holds 0 for IDs seen once and 1 for repeated IDs. The counter map above starts with
            // the same values and is decremented as each suffixed name is made. Entries are keyed
            // by ID alone, so two revisions of the same ID also get suffixes.
            Dictionary<uint, uint> codecIdToOriginalRepeatedCountMap = new Dictionary<uint, uint>();
            foreach (ADIECodecInfo adieCodecInfo in adieCodecInfoList)
            {
                if (!codecIdToRepeatedCountMap.ContainsKey(adieCodecInfo.CodecId))
                {
                    codecIdToRepeatedCountMap.Add(adieCodecInfo.CodecId,0);
                    codecIdToOriginalRepeatedCountMap.Add(adieCodecInfo.CodecId, 0);
                }
                else
                {
                    codecIdToRepeatedCountMap[adieCodecInfo.CodecId] = 1;
                    codecIdToOriginalRepeatedCountMap[adieCodecInfo.CodecId] = 1;
                }
            }

            foreach (ADIECodecInfo adieCodecInfo in adieCodecInfoList)
            {
                string codecName;
                XmlNode codecXmlNode;
                // A definition not marked internal is preferred, and the fallback query accepts
                // any node with the same ID and revisions.
                codecXmlNode = codecRegistersXmlDefinitions.SelectSingleNode
                            ("DEFINITIONS/CODEC_DEF[@ID_V_1_2='" + adieCodecInfo.CodecId +
                                        "' and @MajorRevision='" + adieCodecInfo.CodecMajorRevision +
                                        "' and @MinorRevision='" + adieCodecInfo.CodecMinorRevision + "' and @internal='false']");


                if (codecXmlNode == null)
                {
                    codecXmlNode = codecRegistersXmlDefinitions.SelectSingleNode
                            ("DEFINITIONS/CODEC_DEF[@ID_V_1_2='" + adieCodecInfo.CodecId +
                                        "' and @MajorRevision='" + adieCodecInfo.CodecMajorRevision +
                                        "' and @MinorRevision='" + adieCodecInfo.CodecMinorRevision + "']");
                }
                var codecId = adieCodecInfo.CodecId;
                // A codec with no matching definition gets no view model and does not use up a
                // suffix.
                if (codecXmlNode != null)
                {
                    if (codecIdToOriginalRepeatedCountMap[codecId] ==0)
                    {
                        codecName = codecXmlNode.Attributes["name"].Value +
                            " v" + adieCodecInfo.CodecMajorRevision +
                            "." + adieCodecInfo.CodecMinorRevision;
                    }
                    else
                    {
                        // The suffix is the original count minus the remaining counter. For an ID
                        // listed twice with name X at revision 1.2, the entries become "X v1.2[0]"
                        // and then "X v1.2[1]".
                        codecName = codecXmlNode.Attributes["name"].Value +
                                        " v" + adieCodecInfo.CodecMajorRevision +
                                        "." + adieCodecInfo.CodecMinorRevision +
                                        "[" +(codecIdToOriginalRepeatedCountMap[codecId] - codecIdToRepeatedCountMap[codecId]).ToString() +"]";
                        codecIdToRepeatedCountMap[codecId]--;
                    }
                    m_realtimeTuningViewModelsList.Add(new RealtimeTuningViewModel(codecName, codecXmlNode, adieCodecInfo.CodecHandle, realtimeTuning));
                }
            }
        }
    }

    public partial class MultiCodecRealtimeTuningView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the control's XAML-defined content.
        /// </summary>
        public MultiCodecRealtimeTuningView()
        {
            InitializeComponent();
        }
    }
}
