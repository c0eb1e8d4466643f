/*
 * Holds one subgraph row for a WPF list view: its name, id, include flag, text colour and whether
 * its checkbox is enabled. Each settable property raises PropertyChanged so bindings refresh.
 * Setting SGTIncluded recolours the row, notifies the view and then reports the change to the
 * modifier given to the constructor. A row starts not included, Gray and with its checkbox
 * enabled.
 */
using System.Windows;
using System.ComponentModel;

namespace WDSP_Configurator
{
    /// <summary> Simple wrapper for the item that displays all the subgraph information </summary>
    public class SGTListViewItemInfo : DependencyObject, INotifyPropertyChanged
    {
        /// <summary> Dependency object that updates only when the include status changes </summary>
        private ISgtListViewItemIncludeModifier m_itemIncludeDependencyObj;

        private string m_name;
        private uint m_id;
        private bool m_isIncluded;
        /// <summary>
        /// Gray matches the initial not-included state; the SGTIncluded setter switches between
        /// Gray and Blue.
        /// </summary>
        private string m_itemForeground = "Gray";
        private bool m_checkBoxEnable;


        public string NAME
        {
            get
            {
                return m_name;
            }
        }

        public string ID_str
        {
            get
            {
                // Formats the id as eight uppercase, zero-padded hex digits, so id 255 gives
                // "0x000000FF".
                return "0x" + m_id.ToString("X8");
            }
        }

        public uint ID_uint
        {
            get
            {
                return m_id;
            }
        }

        public bool SGTIncluded
        {
            get
            {
                return m_isIncluded;
            }
            // Every assignment, even of the current value, recolours the row, raises the
            // notification and calls IncludeChanged.
            set
            {
                //if the value is changed, then inform the list view control
                m_isIncluded = value;

                if (value == true)
                {
                    // Going through the ItemForeground property, not the field, raises its own
                    // notification so the bound colour updates.
                    ItemForeground = "Blue";
                }
                else
                {
                    ItemForeground = "Gray";
                }

                // The view is notified before the modifier is told, so the modifier sees the row
                // already updated.
                NotifyPropertyChanged("SGTIncluded");

                //inform the user (dependency object) that the include status changed.
                m_itemIncludeDependencyObj.IncludeChanged(this);
            }
        }

        public bool CheckBoxEnabled
        {
            get
            {
                return m_checkBoxEnable;
            }
            set
            {
                m_checkBoxEnable = value;
                NotifyPropertyChanged("CheckBoxEnabled");
            }
        }

        public string ItemForeground
        {
            get
            {
                return m_itemForeground;
            }
            set
            {
                m_itemForeground = value;
                NotifyPropertyChanged("ItemForeground");
            }
        }


        /// <summary>
        /// The modifier is stored without a null check, and the SGTIncluded setter calls it every
        /// time the flag is set.
        /// </summary>
        internal SGTListViewItemInfo(ISgtListViewItemIncludeModifier dependencyObj, string name, uint id)
        {
            m_itemIncludeDependencyObj = dependencyObj;
            m_name = name;
            m_id = id;
            m_checkBoxEnable = true;
        }


        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            // With no handler attached, nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
