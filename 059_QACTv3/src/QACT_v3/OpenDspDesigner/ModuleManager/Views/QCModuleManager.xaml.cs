/*
 * Shows the module list held by ModuleManagerQCViewModel in a list view and narrows it with a
 * case-insensitive search over the name, ID display name and module type display name. Every row
 * edit goes back to the view model through UpdateQCModuleInfo. Importing an AVS XML file and
 * clearing all data both go through the view model and then refresh the list's default collection
 * view. The ListUpdating flag is shared between the clear handler and the Preload and ProcID
 * combo-box handlers, so selection changes raised during a refresh are not written back. Two value
 * converters strip embedded null characters from strings and show uint values as eight-digit
 * hexadecimal.
 */
namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Reflection;
    using QACT_v3.OpenDspDesigner.ModuleManager;
    using obviro.mm.avt.HelpWindowUtilsNS;

    /// <summary>
    /// Interaction logic for QCModuleManger.xaml
    /// </summary>
    public partial class QCModuleManager : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Placeholder shown in the search box while it is empty. UserFilter treats it as no
        /// filter, and the focus handlers swap it in and out.
        /// </summary>
        private const string DEFAULT_SEARCH_TEXT = "Search Module Name,ID or Module Type";
        ModuleManagerQCViewModel m_QCViewModel;
        /// <summary>
        /// Filled by reference by ParseAVSXmlFile when ProcID is supported, and the same field is
        /// passed on every import.
        /// </summary>
        uint m_procID; // QC import XML field

        public QCModuleManager()
        {
            InitializeComponent();

            // Now the View Model
            m_QCViewModel = new ModuleManagerQCViewModel();
            this.DataContext = m_QCViewModel;
            m_DataListView.ItemsSource = m_QCViewModel.ModConfigData;

            // check whether ProcID is supported
            m_isprocIDSupported = ModuleManager.GetInstance().IsProcIDSupported();

            // Initialize the default view
            if (m_QCViewModel.ModConfigData.Count > 0)
            {
                // The filter is attached here only when modules already exist at load.
                // txtFilter_TextChanged and Clear_bt_Click attach it again later, so a list that
                // starts empty still gets filtered once text is typed.
                CollectionView view = (CollectionView)(CollectionViewSource.GetDefaultView(m_DataListView.ItemsSource));
                if (view != null)
                { view.Filter = new Predicate<object>(UserFilter); }
            }
            m_DataListView.UpdateLayout();
        }

        /// <summary>
        /// Set from ModuleManager in the constructor and decides which ParseAVSXmlFile overload
        /// ImportXml_click calls.
        /// </summary>
        private bool m_isprocIDSupported = true;   // is ProcID Combo-box should be enabled
        /// <summary>
        /// True only while Clear_bt_Click rebinds the list, and the Preload and ProcID selection
        /// handlers ignore changes raised during that window.
        /// </summary>
        private bool ListUpdating;
        private bool UserFilter(object item)
        {
            // An empty box or the placeholder text lets every item through.
            if (String.IsNullOrEmpty(m_Search_tb.Text) || (m_Search_tb.Text == DEFAULT_SEARCH_TEXT))
                return true;
            else
            {
                // An item matches if the search text occurs anywhere in any of the three display
                // fields, ignoring case; for example "eq" matches a name "Equalizer".
                return ((((item as AMDBModuleInfo).m_Name).IndexOf(m_Search_tb.Text, StringComparison.OrdinalIgnoreCase) >= 0) ||
                        (((item as AMDBModuleInfo).m_ID1_DisplayName).IndexOf(m_Search_tb.Text, StringComparison.OrdinalIgnoreCase) >= 0) ||
                        (((item as AMDBModuleInfo).m_Moduletype_DisplayName).IndexOf(m_Search_tb.Text, StringComparison.OrdinalIgnoreCase) >= 0));
            }
        }

        private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            CollectionView view = (CollectionView)(CollectionViewSource.GetDefaultView(m_DataListView.ItemsSource));
            if (view != null)
            {
                // Reassigning the filter and then refreshing the view below runs UserFilter again
                // on every item with the new text.
                view.Filter = new Predicate<object>(UserFilter);
            }

            if (m_DataListView != null)
            {
                ICollectionView cv = CollectionViewSource.GetDefaultView(m_DataListView.ItemsSource);
                cv.Refresh();
            }

            ModuleManagerQCViewModel viewModel = this.DataContext as ModuleManagerQCViewModel;
            // Shows the visible row count against the view model's total, so 3 rows shown out of
            // 10 gives "3 Modules out of 10".
            QC_NoModules_lb.Content = m_DataListView.Items.Count.ToString() + " Modules out of " + viewModel.GetModulesCount().ToString(); 
        }

        private void ImportXml_click(object sender, RoutedEventArgs e)
        {
            AVSImport avsImport = null;
            List<AMDBModuleInfo> importSummery = new List<AMDBModuleInfo>();
            // AVSImport is told whether the list already holds modules, based on the view model's
            // count.
            int moduleNumber = m_QCViewModel.GetModulesCount();
            bool moduleExist = false;

            if (moduleNumber > 0)
            {
                moduleExist = true;
            }
            else
            {
                moduleExist = false;
            }

            avsImport = new AVSImport(moduleExist);
            bool showSummery = true;
            // ShowDialog returns a nullable bool and only a true result triggers parsing. When the
            // dialog is dismissed, showSummery stays true, so no summary window appears.
            if ((bool)avsImport.ShowDialog())
            {
                string xmlFile = avsImport.GetXmlFile();
                // The summary window below opens only when this option comes back false.
                showSummery = avsImport.GetUserOverwriteOption();
                // When ProcID is supported, the overload that also fills m_procID is used.
                if (!m_isprocIDSupported)
                {
                    m_QCViewModel.ParseAVSXmlFile(xmlFile, showSummery, ref importSummery);
                }
                else
                {
                    m_QCViewModel.ParseAVSXmlFile(xmlFile, showSummery, ref importSummery, ref m_procID);
                }
            }

            // Update view after all other modules are updated
            CollectionView view = (CollectionView)(CollectionViewSource.GetDefaultView(m_DataListView.ItemsSource));
            if (view != null)
            {
                // This refresh runs even when the import dialog was dismissed.
                view.Refresh();
            }
            m_DataListView.UpdateLayout();

            if (!showSummery)
            {
                // importSummery is the list that ParseAVSXmlFile filled by reference.
                SummaryWindow summeryWindow = new SummaryWindow(importSummery);
                summeryWindow.ShowDialog();
            }
              
        }

        private void Clear_bt_Click(object sender, RoutedEventArgs e)
        {
            ClearListMessageBox clearListMessageBox = new ClearListMessageBox();
            if ((bool)clearListMessageBox.ShowDialog())
            {
                // call ViewModel to clear all data - include DAL and all bindings.
                m_QCViewModel.DeleteAllData();

                // Update view after all other modules are updated
                ListUpdating = true;
                // ListUpdating is already true here, so selection events fired while rows rebind
                // are ignored by the Preload and ProcID handlers.
                m_DataListView.Items.Refresh();
                CollectionView view = (CollectionView)(CollectionViewSource.GetDefaultView(m_DataListView.ItemsSource));
                if (view != null)
                { view.Filter = new Predicate<object>(UserFilter); }
                m_DataListView.UpdateLayout();
                ListUpdating = false;

                // A second refresh after ListUpdating is cleared renders the rows again with those
                // handlers active.
                m_DataListView.Items.Refresh();
            }
        }

        private void Needed_checked(object sender, RoutedEventArgs e)
        {            
            CheckBox checkBox = (CheckBox)sender;
            // Each row's controls carry their AMDBModuleInfo as DataContext, which is how the
            // clicked module is found.
            AMDBModuleInfo AMDBInfo = (AMDBModuleInfo)(sender as FrameworkElement).DataContext;

            if ((bool)checkBox.IsChecked)
            {
                // Checking sets m_Needed to 1 without asking; only unchecking needs confirmation.
                AMDBInfo.m_Needed = 1;
            }
            else
            {
                ClearListMessageBox clearListMessageBox = new ClearListMessageBox("This action will prevent the module being loaded in DSP memory.",
                                                                                    "If this action is confirmed, the use case topology will by pass this device.",
                                                                                    "Disable Modules Confirmation",
                                                                                    "Confirm Disable");
                if ((bool)clearListMessageBox.ShowDialog())
                {
                    AMDBInfo.m_Needed = 0;
                }
                else
                {
                    // Declining the confirmation puts the box back to checked and leaves m_Needed
                    // unchanged.
                    checkBox.IsChecked = true;
                }
            }
            //- Update Bindings to the respective tables
            ModuleManagerQCViewModel viewModel = this.DataContext as ModuleManagerQCViewModel;
            // Reached in every branch, so the view model is updated even when the confirmation was
            // declined.
            viewModel.UpdateQCModuleInfo(AMDBInfo); 
        }

        private void Preload_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ListUpdating == false)
            {
                ComboBox comboBox = (ComboBox)sender;
                if (comboBox.Items.Count > 0)
                {
                    AMDBModuleInfo AMDBInfo = (AMDBModuleInfo)(sender as FrameworkElement).DataContext;
                    // The selected position is stored as the preload value, so the first item
                    // gives 0.
                    AMDBInfo.m_Preload = (ushort)comboBox.SelectedIndex;

                    ModuleManagerQCViewModel viewModel = this.DataContext as ModuleManagerQCViewModel;
                    viewModel.UpdateQCModuleInfo(AMDBInfo);
                }
            }
        }

        private void searchText_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_Search_tb.Text == DEFAULT_SEARCH_TEXT)
            {
                // The handler is detached while the placeholder is cleared, so the change neither
                // refreshes the filter nor rewrites the count label. It is attached again right
                // after.
                m_Search_tb.TextChanged -= txtFilter_TextChanged;
                m_Search_tb.Text = "";
                m_Search_tb.TextChanged += txtFilter_TextChanged;
            }
        }

        private void searchText_LostFocus(object sender, RoutedEventArgs e)
        {
            if (m_Search_tb.Text == "")
            {
                m_Search_tb.TextChanged -= txtFilter_TextChanged;
                // Restores the placeholder when focus leaves an empty box, again without firing
                // the filter handler.
                m_Search_tb.Text = DEFAULT_SEARCH_TEXT;
                m_Search_tb.TextChanged += txtFilter_TextChanged;

            }
        }

        private void UserGuid_Click(object sender, RoutedEventArgs e)
        {
            String documentName = "DSPModuleManager_BuiltIn";
            obviro.mm.avt.HelpWindowUtilsNS.HelpWindowUtils.GetInstance().ShowHelpWindow(documentName);
        }

        private void ModuleUsage_Click(object sender, RoutedEventArgs e)
        {
            AMDBModuleInfo AMDBInfo = (AMDBModuleInfo)(sender as Hyperlink).DataContext;
            String moduleName = AMDBInfo.m_Name;
            // Trailing null characters are trimmed from the name before it becomes the window
            // title.
            UseCaseWindow usecaseWindow = new UseCaseWindow(moduleName.TrimEnd('\0'), AMDBInfo.m_ModuleUsageContent);
            // Show rather than ShowDialog, so the usage window is modeless.
            usecaseWindow.Show();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void ProcID_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ListUpdating == false)
            {
                ComboBox comboBox = (ComboBox)sender;
                if (comboBox.Items.Count > 0)
                {
                    AMDBModuleInfo AMDBInfo = (AMDBModuleInfo)(sender as FrameworkElement).DataContext;
                    // Proc IDs are stored one-based: selecting the first item (index 0) stores 1,
                    // and the second stores 2.
                    AMDBInfo.m_procID = (uint)(comboBox.SelectedIndex + 1);

                    ModuleManagerQCViewModel viewModel = this.DataContext as ModuleManagerQCViewModel;
                    viewModel.UpdateQCModuleInfo(AMDBInfo);
                }
            }
        }
    }

    // convert string with special null inside to remove special char '\0' embedded inside
    [ValueConversion(typeof(string), typeof(string))]
    class StringConverter : IValueConverter
    {
        /// <summary>
        /// Only non-null values are checked against the string target type, and null passes through
        /// as null. Every null character is removed, not just trailing ones, so "ABC" followed by
        /// two null characters becomes "ABC".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                if (targetType != typeof(string))
                    throw new InvalidOperationException("The target must be a string");

                String strWithNull = (string)value;
                return(strWithNull.Replace("\0", ""));
            }

            return null;
        }

        /// <summary>
        /// Returns the incoming string unchanged; removed null characters are not restored.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (string)value;
        }
    }

    // convert uint to string with the display format of Hexdecial 0xXXXXXXXX
    [ValueConversion(typeof(uint), typeof(string))]
    class HexStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(string))
                throw new InvalidOperationException("The target must be a string");

            // Formats the value as 0x plus eight uppercase hex digits padded with zeros, so 255
            // becomes 0x000000FF.
            return "0x" + ((uint)value).ToString("X8"); 
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Base-16 parsing accepts the 0x prefix, so 0x000000FF reads back as 255.
            return System.Convert.ToUInt32((string)value, 16);  // convert hexadecimal formatted string to uint
        }
    }
}
