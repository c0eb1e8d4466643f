/*
 * One selectable index entry holding display text, its TABLE_INDEX kind and either one value or an
 * array of values. IsSelected raises change notification for bindings, and GenerateIds returns the
 * ids as an array in both cases.
 */
using System.ComponentModel;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;


namespace QACT_v3.Batchcopy.ViewModels
{
    class IndiceEntryViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool IsSelected 
        { 
            get 
            {
                return m_isSelected;
            }
            set
            {
                m_isSelected = value;
                // Raised on every set, even when the value is unchanged.
                RaisePropertyChanged("IsSelected");
            }
        }
        public string Text { get { return m_text; } }
        public TABLE_INDEX IndexType { get { return m_indexType; } }        
    
        private bool m_isSelected;
        private string m_text;
        private TABLE_INDEX m_indexType;
        private uint m_indiceValue;
        /// <summary>
        /// Set only by the array constructor; when not null it takes precedence over m_indiceValue
        /// in GenerateIds.
        /// </summary>
        private uint[] m_indiceValuesArr;

        public IndiceEntryViewModel(TABLE_INDEX indexType, string text, uint indiceValue)
        {
            m_text = text;
            m_indexType = indexType;
            m_indiceValue = indiceValue;
        }

        public IndiceEntryViewModel(TABLE_INDEX indexType, string text, uint[] indiceValuesArr)
        {
            m_text = text;
            m_indexType = indexType;
            m_indiceValuesArr = indiceValuesArr;
        }

        public uint[] GenerateIds ()
        {
            if (m_indiceValuesArr != null)
            {
                // The stored array itself is returned, so a caller that changes it changes this
                // entry.
                return m_indiceValuesArr;
            }
            else 
            {
                // The single value is wrapped in a new one-element array, e.g. 7 gives {7}.
                uint[] retArry = {m_indiceValue};
                return retArry;
            }
        }
    }
}
