/*
 * Shows the custom modules from the view model's ModConfigData collection in a list view, with a
 * text search filter, add, edit, delete and ACDB import, and per-row edits of the Needed flag,
 * preload and proc ID. Every change goes through m_CustomViewModel (AddModule, DeleteModule,
 * UpdateModuleInfo), and the list view is bound to that same collection. Filtering is done by
 * attaching UserFilter as the Filter of the collection's default view; most actions assign it
 * again afterwards. Deletion works in two steps: the row checkboxes collect modules in
 * m_DeleteModuleList, and the delete button removes them after confirmation. Proc ID support is
 * read once in the constructor and decides whether the proc ID column is shown and what the add
 * and edit dialogs offer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    /// <summary>
    /// Interaction logic for CustomModuleManager.xaml
    /// </summary>
    /// 
    public partial class CustomModuleManager : UserControl
    {
        /// <summary>
        /// Placeholder shown in the empty search box; UserFilter treats it like empty text, and the
        /// focus handlers swap it in and out.
        /// </summary>
        public const String DEFAULT_SEARCH_TEXT = "Search Module Name,ID or Interface";

        private ModuleManagerCustomViewModel m_CustomViewModel;
        /// <summary>
        /// Modules whose delete checkbox is currently checked; the list is cleared only after a
        /// confirmed deletion.
        /// </summary>
        private List<AMDBModuleInfo> m_DeleteModuleList = new List<AMDBModuleInfo>();


        private bool m_procIDSupported = false;  //flag set to check if this is supported or not.

        public CustomModuleManager()
        {
            InitializeComponent();

           m_CustomViewModel = new ModuleManagerCustomViewModel();
            this.DataContext = m_CustomViewModel;

            // Read once here; later changes in target support are not picked up by this control.
            m_procIDSupported = ModuleManager.GetInstance().IsProcIDSupported();
            //bind observe collection to list view
            m_DataListView.ItemsSource = m_CustomViewModel.ModConfigData;

            //listview userfilter
            if (m_CustomViewModel.ModConfigData.Count > 0)
            {
                // The filter is attached here only if the collection already has items; otherwise
                // it is first attached by a text change, add, edit or import.
                CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(m_DataListView.ItemsSource);
                if (null != view)
                    view.Filter = UserFilter;
            }

            // Relies on the proc ID column sitting at index 11 of m_gridView.Columns; if the
            // columns in the XAML are reordered, a different column would be removed.
            if (!(m_procIDSupported))
            {
                //remove the proc ID column if the target doesnt support it
                m_gridView.Columns.RemoveAt(11);
            }
        }

        #region ModuleManager

        /*Summary : Function to fetch the filtered values of the
         * list of modules in the DB*/
        private bool UserFilter(object item)
        {
            // Empty search text or the placeholder lets every row through.
            if ((String.IsNullOrEmpty(m_Search_tb.Text))
                || (m_Search_tb.Text == DEFAULT_SEARCH_TEXT))
            {
                return true;
            }
            // Case-insensitive substring match on any of four fields: name, ID1 display name,
            // module type or interface type. For example, "eq" keeps a module named "EQ_Band" even
            // if no other field matches.
            return (((item as AMDBModuleInfo).m_Name.IndexOf(m_Search_tb.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                || ((item as AMDBModuleInfo).m_ID1_DisplayName.IndexOf(m_Search_tb.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                || ((item as AMDBModuleInfo).m_Moduletype_DisplayName.IndexOf(m_Search_tb.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                || ((item as AMDBModuleInfo).m_Interfacetype_DisplayName.IndexOf(m_Search_tb.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                );


           
        }
        /*Summary :Event Function that is triggered when the text changes in
         * the  editbox. This function resets the filter as per the current value 
         * in editbox*/
        /// <summary>
        ///   Event Function that is triggered when the text changes in the  editbox. 
        ///   This function resets the filter as per the current value in editbox
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">object</param>
        void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting the filter again and then calling Refresh re-runs UserFilter on every item
            // with the new text.
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(m_DataListView.ItemsSource);
            if (null != view)
                view.Filter = UserFilter;
            if (null != m_DataListView)
                CollectionViewSource.GetDefaultView(m_DataListView.ItemsSource).Refresh();

            // Compares the filtered row count with the view model's total, e.g. "3 Modules out of
            // 20".
            QC_NoModules_lb.Content = m_DataListView.Items.Count.ToString() + " Modules" + " out of " +
                                                   m_CustomViewModel.GetModulesCount().ToString();
        }



        
        private void DeleteCustomModuleInfo(AMDBModuleInfo Modcontent)
        {
           m_CustomViewModel.DeleteModule(Modcontent);

            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(m_DataListView.ItemsSource);
            if (null != view)
                view.Filter = UserFilter;

        }

        void DeleteModule_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            ClearListMessageBox msgBox = null;
            
            if (m_DeleteModuleList.Count > 0)
            {
                // The count only picks singular or plural wording; both branches delete every
                // module in m_DeleteModuleList.
                if (m_DeleteModuleList.Count > 1)
                {
                    msgBox = new ClearListMessageBox("Are you sure want to delete selected modules?",String.Empty,"Confirm Module Deletion", "Delete Modules");
                }
                else if (m_DeleteModuleList.Count == 1)
                {
                    msgBox = new ClearListMessageBox("Are you sure want to delete selected module?", String.Empty, "Confirm Module Deletion", "Delete Module");
                    
                }

                // ShowDialog returns a nullable bool, and GetValueOrDefault treats null as a
                // refusal.
                if (msgBox.ShowDialog().GetValueOrDefault())
                {
                    foreach (AMDBModuleInfo Modcontent in m_DeleteModuleList)            

                        DeleteCustomModuleInfo(Modcontent);

                    // Cleared only on confirmation; a refused deletion keeps the checked rows
                    // selected.
                    m_DeleteModuleList.Clear();
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Please select the module/s to delete", "Delete Modules Confirmation");
            }
          
        }

        void AddModule_click(object sender, System.Windows.RoutedEventArgs e)
        {
             // The proc ID support flag is passed on so the dialog can offer the proc ID setting
             // accordingly.
             AddModule_Dlg moddlg  = new AddModule_Dlg(m_procIDSupported);

             if (true == (Boolean)moddlg.ShowDialog())
             {
                 AMDBModuleInfo moduleInfo = moddlg.GetModuleInfo();

                 // A duplicate is rejected and the method returns early, skipping the filter
                 // reassignment below.
                 if (m_CustomViewModel.ModuleAlreadyExists(moduleInfo))
                 {
                     System.Windows.MessageBox.Show("This Module already exists, please use ID1/ID2/Type differently", "Add Custom Module");
                     return;
                 }

               m_CustomViewModel.AddModule(moduleInfo);
             }

            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(m_DataListView.ItemsSource);
            if (null != view)
                view.Filter = UserFilter;
            

        }

        private void UpdateCustomModuleInfo()
        {
          m_CustomViewModel.UpdateModuleInfo();
        }

        /// <summary>
        /// Saves the edit through the view model; views are refreshed only if the proc ID changed,
        /// since other edits do not change that.
        /// </summary>
        private void UpdateCustomModuleInfo( AMDBModuleInfo oldMod, AMDBModuleInfo newMod)
        {
            m_CustomViewModel.UpdateModuleInfo(oldMod, newMod);

            //update all the ascription of the current views if the proc ID changed.
            if (oldMod.m_procID != newMod.m_procID)
            {
                m_CustomViewModel.OnModelChangedRefresh();

            }
        }

        void Edit_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // Each row button's DataContext is the AMDBModuleInfo shown in that row, so the
            // handler edits that instance.
            AMDBModuleInfo Mod = (AMDBModuleInfo)(sender as FrameworkElement).DataContext;

            AddModule_Dlg moddlg = new AddModule_Dlg(Mod,m_procIDSupported);

            if (true == (Boolean)moddlg.ShowDialog())
            {
                AMDBModuleInfo newModule = moddlg.GetModuleInfo();

                // If the edited module matches an existing one, nothing is saved and the original
                // row keeps its values.
                if (m_CustomViewModel.ModuleAlreadyExists(newModule))
                {
                    System.Windows.MessageBox.Show("This Module already exists, please use ID1/ID2/Type differently","Add Custom Module");
                    return;
                }


                UpdateCustomModuleInfo(Mod, newModule);
            }

            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(m_DataListView.ItemsSource);
            if (null != view)
                view.Filter = UserFilter;
        }

        /// <summary>
        /// Keeps m_DeleteModuleList in step with the row checkbox: checking adds the row's module
        /// and unchecking removes it.
        /// </summary>
        private void checked_changed(System.Object sender, System.Windows.RoutedEventArgs e)
        {
           AMDBModuleInfo Mod = (AMDBModuleInfo)(sender as FrameworkElement).DataContext;

            bool deleteItem = (sender as CheckBox).IsChecked.Value;

            //accomodate the selected items for deletion
            if (deleteItem)
            {
                m_DeleteModuleList.Add(Mod);
            }
            else
            {
                if (m_DeleteModuleList.Count > 0)
                {
                    m_DeleteModuleList.Remove(Mod);
                }
            }
        }

        void Needed_checked(object sender, RoutedEventArgs e)
        {
            CheckBox senderBox = (CheckBox)sender;
            AMDBModuleInfo Mod = (AMDBModuleInfo)(sender as FrameworkElement).DataContext;
            ClearListMessageBox msgBox;

            // Enabling needs no confirmation; disabling asks first because it keeps the module out
            // of DSP memory.
            if (senderBox.IsChecked == true)
            {
                Mod.m_Needed = 1;
            }
            else
            {

               msgBox = new ClearListMessageBox("This action will prevent the module being loaded in DSP memory.", 
                   "If this action is confirmed, the use case topology will by pass this device.", "Disable Modules Confirmation", "Confirm Disable");

                if (msgBox.ShowDialog().GetValueOrDefault())
                {
                    Mod.m_Needed = 0;
                }
                else
                {
                    // On refusal the checkbox is ticked again so it matches m_Needed, which stays
                    // unchanged.
                    senderBox.IsChecked = true;
                    
                }
            }
            // Called on every path, including a refused disable, so the view model saves whatever
            // m_Needed now holds.
            UpdateCustomModuleInfo();
        }

        private void searchText_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_Search_tb.Text == DEFAULT_SEARCH_TEXT)
            {
                // The handler is detached while the placeholder is cleared, so clearing it does
                // not run the filter or rewrite the count label.
                m_Search_tb.TextChanged -= txtFilter_TextChanged;
                m_Search_tb.Text = "";
                m_Search_tb.TextChanged += txtFilter_TextChanged;
            }
        }

        private void searchText_LostFocus(object sender, RoutedEventArgs e)
        {
            // Puts the placeholder back when the box is left empty, again without firing the
            // filter.
            if (m_Search_tb.Text == "")
            {
                m_Search_tb.TextChanged -= txtFilter_TextChanged;
                m_Search_tb.Text = DEFAULT_SEARCH_TEXT;
                m_Search_tb.TextChanged += txtFilter_TextChanged;
            }

        }


        #endregion

        /// <summary>
        /// This functions launches the User Guide Popup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserGuid_Click(object sender, RoutedEventArgs e)
        {
            String userGuideTopic = "DSPModuleManager_Custom";
            obviro.mm.avt.HelpWindowUtilsNS.HelpWindowUtils.GetInstance().ShowHelpWindow(userGuideTopic);

        }


        void ModuleUsage_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            AMDBModuleInfo Mod = (AMDBModuleInfo)(sender as Hyperlink).DataContext;
            // Strips trailing null characters, which fixed-length name fields can carry, before
            // the name is passed to the window.
            String trimmedModName = Mod.m_Name.TrimEnd('\0').ToString();

            var Ucwindow = new UseCaseWindow(trimmedModName, Mod.m_ModuleUsageContent);
            Ucwindow.Show();
        }

        void Preload_SelectionChanged(System.Object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ComboBox thissender = (ComboBox)sender;

            // The Items.Count guard skips selection changes that arrive while the combo box has no
            // items.
            if (thissender.Items.Count > 0)
            {
                AMDBModuleInfo Mod = (AMDBModuleInfo)(sender as FrameworkElement).DataContext;
                // The selected index is stored as the preload value; a SelectedIndex of -1 (no
                // selection) would wrap to 65535 under the default unchecked cast.
                Mod.m_Preload = (UInt16)(thissender.SelectedIndex);

                UpdateCustomModuleInfo();
            }
        }

        void ProcID_SelectionChanged(System.Object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ComboBox thissender = (ComboBox)sender;

            if (thissender.Items.Count > 0)
            {
                AMDBModuleInfo Mod = (AMDBModuleInfo)(sender as FrameworkElement).DataContext;
                // Proc IDs are numbered from 1, so combo index 0 stores proc ID 1.
                Mod.m_procID = (uint)(thissender.SelectedIndex + 1);

                UpdateCustomModuleInfo();
            }
        }

        private void ImportModule_bt_Click(object sender, RoutedEventArgs e)
        {
            var OpenDlg = new System.Windows.Forms.OpenFileDialog();
            OpenDlg.Filter = "ACDB files (*.acdb;*.acdb)|*.acdb;*.acdb ";
            System.Windows.Forms.DialogResult result = OpenDlg.ShowDialog();
            List<AMDBModuleInfo> moduleInfoList;
            if (result == System.Windows.Forms.DialogResult.OK && !(String.IsNullOrEmpty(OpenDlg.FileName)))
            {
                ModuleManager modMgr = ModuleManager.GetInstance();
                byte[] AMDBContent = null;
                // The controller returns the raw custom-module content of the chosen ACDB file,
                // and ModuleManager parses it into module records.
                modMgr.m_controller.GetAmdbCustomModuleContent(OpenDlg.FileName, out AMDBContent);
                moduleInfoList = modMgr.ParseModuleInfoContent(AMDBContent);
                // Proc IDs are set from the file name only where the target supports them; the
                // parsed modules are imported either way.
                if (modMgr.IsProcIDSupported())
                {
                    modMgr.UpdateProcID(OpenDlg.FileName, moduleInfoList);
                }
                Boolean modIsExist = false;
                // Modules that already exist are skipped, the rest are added, and one message
                // after the loop reports any that were skipped.
                foreach (AMDBModuleInfo moduleInfo in moduleInfoList)
                {
                    if (!m_CustomViewModel.ModuleAlreadyExists(moduleInfo))
                    {
                        m_CustomViewModel.AddModule(moduleInfo);
                    }
                    else
                    {
                        modIsExist = true;
                    }
                }
                if (modIsExist)
                {
                     System.Windows.MessageBox.Show("Some modules already exists, So not importing them.", "Import Custom Module");
              }
                // The filter is reattached only when a file was chosen; a cancelled dialog leaves
                // the view untouched.
                CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(m_DataListView.ItemsSource);
                if (null != view)
                {
                    view.Filter = UserFilter;
                }
                
            }
           
        }

    }
}
