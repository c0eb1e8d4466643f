using System;
using System.ComponentModel;

namespace obviro.mm.avt.CodecPlugin.RealtimeTuning.ViewModels
{
    /// <summary>
    /// One bit field of a codec register, given by its mask. The field shows its own value (the
    /// register bits under the mask, shifted down); when the value is edited the owning register is
    /// told the field's bits before and after, at their register position.
    /// </summary>
    public class BaseElementViewModel : INotifyPropertyChanged
    {
        private string m_name;
        private uint m_bitMask;
        private uint m_elementValue;
        private Action<uint, uint> m_onElementChanged;

        public string Name
        {
            get { return m_name; }
        }

        public uint BitMask
        {
            get { return m_bitMask; }
        }

        /// <summary>
        /// Highest bit of the field, counted from 1: mask 0x70 gives 7.
        /// </summary>
        public int StartBitPosition
        {
            get
            {
                int position = 31;
                while (position > 0 && ((m_bitMask >> position) & 1) == 0)
                {
                    position--;
                }
                return position + 1;
            }
        }

        /// <summary>
        /// Width of the field from its highest to its lowest bit: mask 0x70 gives 3.
        /// </summary>
        public int NumberOfBits
        {
            get { return StartBitPosition - LowestBitPosition; }
        }

        private int LowestBitPosition
        {
            get
            {
                int position = 0;
                while (position < 31 && ((m_bitMask >> position) & 1) == 0)
                {
                    position++;
                }
                return position;
            }
        }

        /// <summary>
        /// The field's value. Setting it reports the change to the register.
        /// </summary>
        public uint ElementValue
        {
            get { return m_elementValue; }
            set
            {
                uint previousValue = m_elementValue;
                m_elementValue = value;
                RaisePropertyChanged("ElementValue");
                if (m_onElementChanged != null)
                {
                    m_onElementChanged((previousValue << LowestBitPosition) & m_bitMask, (value << LowestBitPosition) & m_bitMask);
                }
            }
        }

        public BaseElementViewModel(string name, uint bitMask, Action<uint, uint> onElementChanged)
        {
            m_name = name;
            m_bitMask = bitMask;
            m_onElementChanged = onElementChanged;
        }

        /// <summary>
        /// Shows the field's part of the register value, without reporting a change.
        /// </summary>
        public virtual void UpdateViewWithData(uint registerValue)
        {
            m_elementValue = (registerValue & m_bitMask) >> LowestBitPosition;
            RaisePropertyChanged("ElementValue");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
