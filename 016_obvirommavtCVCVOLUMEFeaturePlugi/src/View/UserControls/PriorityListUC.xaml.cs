using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using obviro.mm.avt.CVC_VOLUME_FeaturePlugin.Model;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;

namespace obviro.mm.avt.CVC_VOLUME_FeaturePlugin.View.UserControls
{
    /// <summary>
    /// Interaction logic for PriorityListUC.xaml
    /// </summary>
    public partial class PriorityListUC : UserControl, INotifyPropertyChanged
    {
        int m_PriorityIndex;
        ObservableCollection<Priority> m_PriorityCollection;
        private string m_PriorityIndexName = "";

        /// <summary>
        /// Event that will be fired when an Aux route is enabled/Disabled
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public event AuxRouteDelegate OnAuxPriorityEnableModified;

        /// <summary>
        /// Priority name
        /// </summary>
        public string PriorityIndexName
        {
            get { return m_PriorityIndexName; }
            set
            {
                m_PriorityIndexName = value;
                OnPropertyChanged("PriorityIndexName");
            }
        }

        /// <summary>
        /// List to display 
        /// </summary>
        /// <param name="priorityIndex"> Index of the priority that will be populated </param>
        public PriorityListUC(int priorityIndex)
        {
            InitializeComponent();

            m_PriorityIndex = priorityIndex;
            // The field is set directly, so no PropertyChanged is raised. The binding still reads
            // it because DataContext is assigned afterwards.
            m_PriorityIndexName = "Priority " + m_PriorityIndex;
            m_PriorityCollection = new ObservableCollection<Priority>();
            m_PriorityList.ItemsSource = m_PriorityCollection;

            this.DataContext = this;
        }

        /// <summary>
        /// Method to populate the priority list
        /// </summary>
        public bool Add(int priorityIndex, Channel channel)
        {
            bool result = false;
            // Returns false and adds nothing when the index is not this list's. Otherwise the
            // channel's entry with the matching PriorityIndex is appended, with no duplicate
            // check.
            if (m_PriorityIndex != priorityIndex)
            {
                return result;
            }

            Priority priority = channel.PriorityList.Find(p => p.PriorityIndex == m_PriorityIndex);
            m_PriorityCollection.Add(priority);
            return true;
        }

        /// <summary>
        /// Methos that is called when when an enable button is pressed
        /// </summary>
        private void OnValidTogglePressed(object sender, RoutedEventArgs e)
        {
            ToggleButton clickedButton = sender as ToggleButton;
            // Tag must hold a boxed int; the cast throws on null or any other type.
            int auxIndex = (int)clickedButton.Tag;

            // Raised for both Checked and Unchecked, passing IsChecked, which is nullable.
            if (OnAuxPriorityEnableModified != null)
            {
                OnAuxPriorityEnableModified(auxIndex, m_PriorityIndex, clickedButton.IsChecked);
            }
        }

        /// <summary>
        /// Methos that is called when when a mute button is pressed
        /// </summary>
        private void OnMuteTogglePressed(object sender, RoutedEventArgs e)
        {
        }

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate first keeps an unsubscribe between the check and the call from
            // leaving it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Drag over the channek button
        /// It results in selecting the channel buttons
        /// </summary>
        private void OnDragOverToggleButton(object sender, MouseEventArgs e)
        {
            ToggleButton clickedButton = sender as ToggleButton;
            // Dragging across buttons with the left button held flips each one entered. The flip
            // raises Checked or Unchecked, so for the enable button OnAuxPriorityEnableModified
            // fires just as on a click.
            if (clickedButton.IsMouseOver && e.LeftButton == MouseButtonState.Pressed)
            {
                clickedButton.IsChecked = !clickedButton.IsChecked;
            }
        }
    }
}
