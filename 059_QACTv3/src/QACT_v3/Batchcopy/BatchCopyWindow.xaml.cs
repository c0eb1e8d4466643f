/*
 * Dialog code-behind that creates a view model, binds it as DataContext, passes batch-copy inputs
 * to it and checks the user's choice when OK is pressed. Callers supply data through
 * SetInputIndices and SetInputIndicesDef, Window_Loaded asks the view model to refresh, and
 * GetSelectedTargetIndices returns the selection built by the view model. Fine mode needs at least
 * one selected or partly selected node. Coarse mode needs at least one table whose every index
 * group has a selection, then warns about invalid combinations. Handlers save, overwrite or delete
 * named profiles, and the closing handler writes profiles to disk.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.GenericControls.Windows;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using obviro.mm.avt;
using System.Windows.Markup;


namespace QACT_v3.Batchcopy
{
    /// <summary>
    /// Interaction logic for BatchCopyWindow.xaml
    /// </summary>
    public partial class BatchCopyWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Created in the constructor; every public method and handler here forwards to it or reads
        /// from it.
        /// </summary>
        ViewModels.BatchCopyViewModel m_BatchCopyViewModel;

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public BatchCopyWindow()
        {
            InitializeComponent();
            m_BatchCopyViewModel = new ViewModels.BatchCopyViewModel();
            // XAML bindings resolve against this object, so it has to exist before the bindings
            // are evaluated.
            this.DataContext = m_BatchCopyViewModel;
        }

        public void SetInputIndices (List<string> srcTreeNodeNameList, Dictionary<uint, string> PID_NameMap, IList<ITableDefinition> tableDefList,
            IList<BatchCopyIndices> targetIndices, bool isVolumeMod )
        {
            // Window_Loaded calls UpdateViewModel, so data passed here before the window is shown
            // is already in place for that refresh.
            m_BatchCopyViewModel.SetInputIndices(srcTreeNodeNameList, PID_NameMap, tableDefList, targetIndices, isVolumeMod);
        }

        public void SetInputIndicesDef(Dictionary<TABLE_INDEX, Dictionary<uint, string>> indicesMap, Dictionary<uint, string> PIDDefMap, Dictionary<uint, string> MIDDefMap)
        {
            m_BatchCopyViewModel.SetInputIndicesDef(indicesMap, PIDDefMap, MIDDefMap);
        }

        public IList<BatchCopyIndices> GetSelectedTargetIndices()
        {
            return m_BatchCopyViewModel.GetSelectedTargetIndices();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Fine and coarse modes are checked separately; if neither flag is true, OK does
            // nothing and the dialog stays open.
            if (m_BatchCopyViewModel.FineModeSelected == true)
            {
                bool itemsSelected = false;
                foreach (ViewModels.IndiceNodeViewModel viewModel in m_BatchCopyViewModel.BatchCopyFineModeVMInstance.IndiceViewModelsList)
                {
                    // IsSelected is nullable: null, the three-state middle value, also counts as a
                    // selection, so only an all-false list blocks the copy.
                    if (viewModel.IsSelected == true || viewModel.IsSelected == null)
                        itemsSelected = true;
                }

                if (!itemsSelected)
                {
                    // No items are selected in FineMode.
                    string msg = "No items selected for batchcopy. Nothing will be copied";
                    string strCaption = "Batch Copy";
                    MessageBoxButton oMsgBoxBtn = MessageBoxButton.OK;
                    MessageBoxImage oMsgImg = MessageBoxImage.Exclamation;
                    System.Windows.MessageBox.Show(msg, strCaption, oMsgBoxBtn, oMsgImg);
                    return;
                }

                // Setting DialogResult closes the modal dialog and makes ShowDialog return true.
                DialogResult = true;
                return;
            }
            else if (m_BatchCopyViewModel.CoarseModeSelected == true)
            {
                // The default profile is saved before any check below, so it is written even when
                // validation then cancels the OK.
                m_BatchCopyViewModel.SaveDefaultProfile(m_BatchCopyViewModel.ProfileText);
                bool batchCopyAllowed = false;
                StringBuilder invalidTableIndexStrList = new StringBuilder();
                invalidTableIndexStrList.AppendLine("No items selected for these indices :");
                // A table passes only if all its index groups have at least one selected entry,
                // and the copy is allowed if any single table passes. Example: table A with group
                // X selected and group Y empty, plus table B with every group selected, gives
                // batchCopyAllowed true; A's Y is still added to the message text, which is then
                // not shown.
                foreach (ViewModels.TableCoarseModeViewModel viewModel in m_BatchCopyViewModel.BatchCopyCoarseModeVMInstance.TableViewModelsList)
                {
                    bool invalidIndexSelected = false;
                    string tableName = viewModel.SourceTableDefiniton.TableName;
                    foreach (ViewModels.IndiceGroupViewModel indiceViewModel in viewModel.IndiceGroupsList)
                    {
                        if (indiceViewModel.GetSelectedIndiceEntries().Count == 0)
                        {
                            invalidIndexSelected = true;
                            // The table name is written once, before its first empty group, then
                            // blanked so later empty groups of the same table add only their
                            // header.
                            if (tableName != "")
                            {
                                invalidTableIndexStrList.AppendLine("  " + tableName);
                                tableName = "";
                            }
                            invalidTableIndexStrList.AppendLine("    " + indiceViewModel.HeaderText);
                        }
                    }

                    if (!invalidIndexSelected)
                        batchCopyAllowed = true;
                }

                // The list of empty groups is shown only when no table passed.
                if (!batchCopyAllowed)
                {
                    // No items are selected in CoarseMode.
                    string msg = invalidTableIndexStrList.ToString();
                    string strCaption = "Batch Copy";
                    MessageBoxButton oMsgBoxBtn = MessageBoxButton.OK;
                    MessageBoxImage oMsgImg = MessageBoxImage.Exclamation;
                    System.Windows.MessageBox.Show(msg, strCaption, oMsgBoxBtn, oMsgImg);
                    return;
                }

                uint invalidCount;
                bool validTblAndCombinationFound;
                StringBuilder invalidCombinations;
                // Out values: the number of invalid combinations, whether any valid table and
                // combination exists, and the text describing the invalid ones.
                m_BatchCopyViewModel.GetInvalidCombinationsInfo(out invalidCount, out validTblAndCombinationFound, out invalidCombinations);
                if (validTblAndCombinationFound == false)
                {
                    System.Windows.MessageBox.Show("No Valid Indice Comibnation found for BatchCopy. Cannot Perform BatchCopy.", "Batch Copy", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                if (invalidCount > 0)
                {
                    WarningWindow warnWindow;
                    // Below 5000 the text is presented as the full list; at 5000 or more the count
                    // is stated and the text is described as only a few of them.
                    if (invalidCount < 5000)
                    {
                        warnWindow = new WarningWindow("BatchCopy will be done only for Valid Indice Combinations.\n\n" +
                                           "List of Invalid Combinations are as follows:\n" + invalidCombinations.ToString());
                    }
                    else
                    {
                        warnWindow = new WarningWindow("BatchCopy will be done only for Valid Indice Combinations.\n\n" +
                                           "There are " + invalidCount + " invalid Indice Combinations.\nList of few Invalid Combinations are as follows:\n" + invalidCombinations.ToString());
                    }
                    // Owner lets the warning centre over this dialog. ShowDialog blocks until it
                    // is dismissed, after which OK still succeeds for the valid combinations.
                    warnWindow.Owner = this;
                    warnWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    warnWindow.ShowDialog();
                }
                DialogResult = true;
            }
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            // DialogResult is not set, so ShowDialog returns false to the caller.
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_BatchCopyViewModel.UpdateViewModel();
        }

        private void SaveSelection_Click(object sender, RoutedEventArgs e)
        {
            string profileName = m_BatchCopyViewModel.ProfileText;

            // Null, empty or whitespace-only names are rejected; Handled stops the click from
            // routing further.
            if (m_BatchCopyViewModel.ProfileText == null || m_BatchCopyViewModel.ProfileText.Trim().Length == 0)
            {
                MessageBox.Show("Enter Profile name!", "Batch Copy");
                e.Handled = true;
                return;
            }

            // An existing name asks before overwriting, and No leaves the stored profile
            // unchanged.
            if (m_BatchCopyViewModel.ProfilesList.Contains(profileName))
            {

                string msg = "A profile already exists by the name : " + profileName + "\r\n" + "Save changes to the existing profile?";
                string caption = "Batch Copy";
                MessageBoxButton btn = MessageBoxButton.YesNo;
                MessageBoxImage icon = MessageBoxImage.Exclamation;

                MessageBoxResult oResult = MessageBox.Show(msg, caption, btn, icon);
                if (oResult == MessageBoxResult.No)
                {
                    e.Handled = true;
                    return;
                }
            }
            // The untrimmed text is passed, so leading or trailing spaces stay part of the profile
            // name.
            m_BatchCopyViewModel.SaveSelection(m_BatchCopyViewModel.ProfileText);
        }

        /// <summary>
        /// PreviewKeyDown runs before the ComboBox handles the key, so marking it handled stops
        /// Delete from editing the text. Only text matching an existing profile triggers the
        /// prompt; any other text gets a normal Delete.
        /// </summary>
        private void ComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                string profileName = m_BatchCopyViewModel.ProfileText;

                if (m_BatchCopyViewModel.ProfilesList.Contains(profileName))
                {
                    string msg = "Do you want to delete the profile :" + profileName + "?";
                    string caption = "Batch Copy";
                    MessageBoxButton btn = MessageBoxButton.YesNoCancel;
                    MessageBoxImage icon = MessageBoxImage.Exclamation;

                    MessageBoxResult oResult = MessageBox.Show(msg, caption, btn, icon);
                    if (oResult == MessageBoxResult.Yes)
                    {
                        // A false return means the view model did not delete the profile.
                        if (!m_BatchCopyViewModel.DeleteProfile(profileName))
                        {
                            msg = "Failed to delete the profile :" + profileName + "\r\n" + "Note: 'DefaultProfile' can not be deleted!!";
                            caption = "Batch Copy";
                            btn = MessageBoxButton.OK;
                            icon = MessageBoxImage.Error;
                            System.Windows.MessageBox.Show(msg, caption, btn, icon);
                        }
                        // Yes and Cancel consume the key; No lets Delete reach the ComboBox as an
                        // ordinary text edit.
                        e.Handled = true;
                    }
                    else if (oResult == MessageBoxResult.Cancel)
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        // Keeps the batch copy index selections across sessions.
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            m_BatchCopyViewModel.SaveProfilesToDisk();
        }

        private void ClearSelection_Click(object sender, RoutedEventArgs e)
        {
            m_BatchCopyViewModel.ClearSelection();
        }
    }
}
