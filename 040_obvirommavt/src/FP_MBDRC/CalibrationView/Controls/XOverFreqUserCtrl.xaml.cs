/*
 * A user control for one crossover frequency that is its own binding source. Its properties raise
 * PropertyChanged for the XAML bindings, and setting XOverFreq also reports the control's index
 * and new value through OnFrequencyChanged. The constructor fills the backing fields directly, so
 * no event fires during construction.
 */
using System.Windows.Controls;
using System.ComponentModel;

namespace obviro.mm.avt.FP_MBDRC.CalibrationView.Controls
{
    /// <summary>
    /// Interaction logic for XOverFreqUserCtrl.xaml
    /// </summary>
    public partial class XOverFreqUserCtrl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised on every XOverFreq set, even when the value is unchanged, carrying the index
        /// given to the constructor.
        /// </summary>
        public event OnPropertyChangedDelegate OnFrequencyChanged;
        int m_index;
        string m_xOverFreqName;
        public string XOverFreqName 
        {
            get { return m_xOverFreqName; }
            set { m_xOverFreqName = value; } 
        }
        private uint m_xOverFreq;
        public uint XOverFreq 
        {
            get { return m_xOverFreq; }
            set 
            { 
                m_xOverFreq = value;
                RaisePropertyChanged("XOverFreq");
                if (OnFrequencyChanged != null)
                {
                    OnFrequencyChanged(m_index,value);
                }
            }
        }

        private uint m_maxFreq;
        public uint MaxXOverFreq 
        {
            get { return m_maxFreq; }
            set 
            { 
                m_maxFreq = value;
                RaisePropertyChanged("MaxXOverFreq");
            }
        }

        public XOverFreqUserCtrl(int i, uint freqVal, uint maxFreqVal)
        {
            InitializeComponent();
            m_index = i;
            // The display name is just the index as text, so 2 becomes "2".
            m_xOverFreqName = i.ToString();
            m_maxFreq = maxFreqVal;
            m_xOverFreq = freqVal;
            // Bindings in the XAML resolve against this control's own properties.
            this.DataContext = this;
            
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
