/*
 * Holds one CVD combination as numeric IDs paired with display names, for a data-bound designer
 * view. The constructor stores each ID and fills its matching name through the
 * CustomCVDCombination name lookups; the Tx and Rx pairs share one lookup each. The name setters
 * raise PropertyChanged so that bound views refresh, while most IDs cannot change after
 * construction. IsEqual compares two combinations on a subset of their IDs.
 */
using System.ComponentModel;

namespace ObteRa.Designers.DeviceDesigners
{
    public class CVDCombinationViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Each ID field is set once in the constructor, and the string field after it holds that
        /// ID's display name.
        /// </summary>
        private uint _networkID;
        private string _network;
        private uint _vocoderID;
        private string _vocoder;
        private uint _txVocOperatingModeID;
        private string _txVocOperatingMode;
        private uint _rxVocOperatingModeID;
        private string _rxVocOperatingMode;
        private uint _txVocSrID;
        private string _txVocSr;
        private uint _rxVocSrID;
        private string _rxVocSr;

        private uint _enableModeID;
        private string _enableMode;

        private uint _featureID;

        /// <summary>
        /// This ID is read-only, and setting Network changes only the name, so the ID and the name
        /// can stop matching.
        /// </summary>
        public uint NetworkID { get { return _networkID; } }

        /// <summary>
        /// The string passed to RaisePropertyChanged must match the property name exactly, or bound
        /// views will not refresh.
        /// </summary>
        public string Network            
        {
            get { return _network; }
            set
            {
                _network = value;
                RaisePropertyChanged("Network");
            }
        }

        public uint VocoderID { get { return _vocoderID; } }

        public string Vocoder
        {
            get { return _vocoder; }
            set
            {
                _vocoder = value;
                RaisePropertyChanged("Vocoder");
            }
        }

        public uint TxVocOperatingModeID{ get { return _txVocOperatingModeID;} }

        public string TxVocoderOperatingMode
        {
            get { return _txVocOperatingMode; }
            set
            {
                _txVocOperatingMode = value;
                RaisePropertyChanged("TxVocoderOperatingMode");
            }
        }

        public uint RxVocOperatingModeID { get { return _rxVocOperatingModeID; } }

        public string RxVocoderOperatingMode
        {
            get { return _rxVocOperatingMode; }
            set
            {
                _rxVocOperatingMode = value;
                RaisePropertyChanged("RxVocoderOperatingMode");
            }
        }

        public uint TxVocSrID { get { return _txVocSrID; } }

        public string TxVocSR
        {
            get { return _txVocSr; }
            set
            {
                _txVocSr = value;
                RaisePropertyChanged("TxVocSR");
            }
        }

        public uint RxVocSrID { get { return _rxVocSrID; } }

        public string RxVocSR
        {
            get { return _rxVocSr; }
            set
            {
                _rxVocSr = value;
                RaisePropertyChanged("RxVocSR");
            }
        }

        /// <summary>
        /// Unlike the name properties, this setter raises no PropertyChanged, so a bound view keeps
        /// the old value until some other change is notified. Setting it also leaves EnableMode
        /// unchanged.
        /// </summary>
        public uint EnableModeID
        {
            get { return _enableModeID; }
            set { _enableModeID = value; }
        }
        public string EnableMode
        {
            get { return _enableMode; }
            set
            {
                _enableMode = value;
                RaisePropertyChanged("EnableMode");
            }
        }

        /// <summary>
        /// This ID is also set without any notification, and no name is looked up for it.
        /// </summary>
        public uint FeatureID
        {
            get { return _featureID; }
            set { _featureID = value; }
        }

        /// <summary>
        /// Each raw ID is stored first and then passed to the lookup that writes its name field
        /// through an out argument. Because out writes the field directly, no setter runs and no
        /// PropertyChanged is raised during construction.
        /// </summary>
        public CVDCombinationViewModel(uint network, uint vocoder, 
                                uint txVocMode, uint rxVocMode,
                                uint txVocSr, uint rxVocSr,
                                uint featureID, uint enable)
        {
            _networkID = network;
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.CustomCVDCombination.GetNetworkName(network, out _network);

            _vocoderID = vocoder;
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.CustomCVDCombination.GetVocoderName(vocoder, out _vocoder);

            _txVocOperatingModeID = txVocMode;
            // Tx and Rx use the same lookup, so equal mode IDs give equal names.
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.CustomCVDCombination.GetVocoderOperatingModeName(txVocMode, out _txVocOperatingMode);

            _rxVocOperatingModeID = rxVocMode;
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.CustomCVDCombination.GetVocoderOperatingModeName(rxVocMode, out _rxVocOperatingMode);

            _txVocSrID = txVocSr;
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.CustomCVDCombination.GetVocSrName(txVocSr, out _txVocSr);

            _rxVocSrID = rxVocSr;
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.CustomCVDCombination.GetVocSrName(rxVocSr, out _rxVocSr);

            _featureID = featureID;

            _enableModeID = enable;
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.CustomCVDCombination.GetEnableModeName(enable, out _enableMode);
        }

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Subscribers are checked first, so raising a change with no listeners does nothing
        /// instead of invoking null.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Compares only the network, vocoder, and Tx and Rx operating mode IDs. Sample rates,
        /// feature and enable mode are not compared, so two combinations that differ only in
        /// TxVocSrID count as equal. A null argument throws NullReferenceException at the first
        /// comparison.
        /// </summary>
        internal bool IsEqual(CVDCombinationViewModel newCombination)
        {
            if (_networkID != newCombination.NetworkID)
                return false;

            if (_vocoderID != newCombination.VocoderID)
                return false;

            if (_txVocOperatingModeID != newCombination._txVocOperatingModeID)
                return false;

            if (_rxVocOperatingModeID != newCombination._rxVocOperatingModeID)
                return false;

            return true;
        }
    }
}
