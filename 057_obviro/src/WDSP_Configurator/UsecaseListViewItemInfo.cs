/*
 * Wraps one use case's name and numeric ID for display in a WPF list, and tracks whether the user
 * has included it. Changing the include flag notifies bindings, recolors the item text through
 * ItemForeground, and then reports the item to the modifier passed in at construction. The name
 * and ID are fixed once built; only the include flag, checkbox enablement and foreground change
 * later.
 */
using System;
using System.Windows;
using System.ComponentModel;

namespace WDSP_Configurator
{
    public class UsecaseListViewItemInfo : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Receives this item through IncludeChanged each time UsecaseIncluded is assigned.
        /// </summary>
        private IUsecaseListViewItemIncludeModifier m_itemIncludeDependencyObj;

        private String m_name;
        public string NAME
        {
            get { return m_name; }
        }

        private uint m_id;
        public string ID_str
        {
            // Formats the ID as eight uppercase hex digits with a 0x prefix; for example, 26
            // becomes "0x0000001A".
            get { return ("0x" + m_id.ToString("X8")); }
        }
        public uint ID_uint
        {
            get { return m_id; }
        }

        private bool m_isIncluded;
        public bool UsecaseIncluded
        {
            get { return m_isIncluded; }
            set
            {
                m_isIncluded = value;
                this.NotifyPropertyChanged("UsecaseIncluded");
                // The color strings are chosen here so that bindings get blue text for included
                // items and gray for excluded ones.
                if (value == true)
                {
                    ItemForeground = "Blue";
                }
                else
                {
                    ItemForeground = "Gray";
                }
                // Called after the flag and color are updated, so the modifier sees the new state,
                // and it is called even when the value did not change.
                m_itemIncludeDependencyObj.IncludeChanged(this);
            }
        }

        private bool m_checkBoxEnable;
        public bool CheckBoxEnabled
        {
            get { return m_checkBoxEnable; }
            set
            {
                m_checkBoxEnable = value;
                this.NotifyPropertyChanged("CheckBoxEnabled");
            }
        }

        /// <summary>
        /// Starts as Gray to match the initial include flag of false, which the constructor leaves
        /// unset.
        /// </summary>
        private string m_itemForeground = "Gray";
        public string ItemForeground
        {
            get
            {
                return m_itemForeground;
            }
            set
            {
                m_itemForeground = value;
                this.NotifyPropertyChanged("ItemForeground");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The checkbox starts enabled. The dependency object is not null-checked, and setting
        /// UsecaseIncluded calls it.
        /// </summary>
        internal UsecaseListViewItemInfo(IUsecaseListViewItemIncludeModifier dependencyObj, String name, uint id)
        {
            this.m_itemIncludeDependencyObj = dependencyObj;

            this.m_name = name;
            this.m_id = id;
            this.m_checkBoxEnable = true;
        }
    }
}
