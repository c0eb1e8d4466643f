/*
 * A WPF dialog for entering or editing one DSP module record (an AMDBModuleInfo), and for turning
 * the entries into a new record when the user confirms. The one-argument constructor opens a blank
 * form with hint text, while the two-argument constructor fills the form from an existing record
 * and renames the window and button to "Save Module". That title string is later compared by the
 * focus and checkbox handlers to tell edit mode from add mode. Selection handlers refill the type
 * list and rewrite tag and ID hints whenever the interface or type changes, and lost-focus
 * handlers put a hint back into any box left empty. Button_Click validates the fields, maps the
 * combo texts to numeric codes, stores the result in m_module and sets DialogResult; callers then
 * read it through GetModuleInfo.
 */
namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    /// <summary>
    /// Interaction logic for AddModule_Dlg.xaml
    /// </summary>
    public partial class AddModule_Dlg : Window
    {
        /// <summary>
        /// Null until Button_Click passes every check; GetModuleInfo returns this field as is.
        /// </summary>
        public AMDBModuleInfo m_module;
        public AMDBFileVerInfo m_verInfo;
        /// <summary>
        /// When true, the processor label and combo are shown, and the processor index is passed
        /// into the AMDBModuleInfo constructor.
        /// </summary>
        private bool m_procIDSupported;
        /// <summary>
        /// Stays empty for a new module; in edit mode it holds the stored record's usage, and
        /// Button_Click passes it through unchanged.
        /// </summary>
        private String moduleUsage = "";
        /// <summary>
        /// Add mode: the combos get default selections and the name and file boxes start with hint
        /// text, which searchText_GotFocus clears and the lost-focus handlers restore.
        /// </summary>
        public AddModule_Dlg(bool procIDSupported)
        {
            InitializeComponent();
            this.m_procIDSupported = procIDSupported;
            this.m_verInfo = ModuleManager.GetAMDBVerInfo();
            List<string> interfaceList = ModuleManager.GetAMDBInfo("INTERFACE_LIST");
            foreach (string interfaceItem in interfaceList)
            {
                m_Interface.Items.Add(interfaceItem);
            }
            m_Interface.SelectedIndex = 0;
            m_Preload.Items.Add("On Demand");
            m_Preload.Items.Add("At Boot-up");
            m_Preload.SelectedIndex = 0;
            m_Type.SelectedIndex = 0;
            m_EnableTuning.IsChecked = true;
            m_ModuleName.Text = "<Enter module name>";
            m_FileName.Text = "<Enter .so file name>";

            // Proc ID Part
            if (m_procIDSupported == true)
            {
                this.Tag1_lb_Copy.Visibility = System.Windows.Visibility.Visible;
                this.m_Processor_cb.Visibility = System.Windows.Visibility.Visible;

                // Processor IDs are listed in order, so list position plus one is the processor
                // number that Button_Click stores.
                List<string> m_ProcIDList = ModuleManager.GetInstance().GetProcIDList();
                foreach (string procID in m_ProcIDList)
                {
                    m_Processor_cb.Items.Add(procID);
                }
                m_Processor_cb.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Edit mode: the fields are filled from item, and the title becomes "Save Module", which
        /// the other handlers use as the edit-mode flag.
        /// </summary>
        public AddModule_Dlg(AMDBModuleInfo item, bool procIDSupported)
        {
            InitializeComponent();
            this.m_procIDSupported = procIDSupported;
            this.m_verInfo = ModuleManager.GetAMDBVerInfo();
            this.m_verInfo = ModuleManager.GetAMDBVerInfo();
            List<string> interfaceList = ModuleManager.GetAMDBInfo("INTERFACE_LIST");
            foreach (string interfaceItem in interfaceList)
            {
                m_Interface.Items.Add(interfaceItem);
            }
            // m_Type is seeded with "Generic" before the stored type text is assigned.
            m_Type.Items.Add("Generic");
            m_Preload.Items.Add("On Demand");
            m_Preload.Items.Add("At Boot-up");

            this.m_AddModuleBt.Content = "Save Module";
            this.Title = "Save Module";
            // The interface and type texts are set before the tag, ID and name boxes. If the
            // selection handlers run on these changes, the hints they write are then replaced by
            // the stored values below.
            m_Interface.Text = Enum.GetName(typeof(InterafaceType), item.m_Interfacetype);
            m_Type.Text = Enum.GetName(typeof(ModuleType), item.m_Moduletype);
            m_Preload.Text = ModuleManager.GetPreloadName(item.m_Preload);
            // IDs are shown as eight uppercase hex digits with a 0x prefix, e.g. 4660 becomes
            // "0x00001234".
            m_ID1.Text = "0x" + item.m_ID1.ToString("X8");
            m_ID2.Text = "0x" + item.m_ID2.ToString("X8");
            // The stored strings can carry trailing NUL padding, which is stripped for display,
            // e.g. "abc\0\0" becomes "abc".
            m_Tag1.Text = item.m_Tag1.TrimEnd(new char[] { '\0' });
            m_Tag2.Text = item.m_Tag2.TrimEnd(new char[] { '\0' });
            m_ModuleName.Text = item.m_Name.TrimEnd(new char[] { '\0' });
            // Only a stored value of exactly 1 counts as enabled; any other value leaves the box
            // unchecked.
            if (item.m_Needed == 1)
            {
                m_EnableTuning.IsChecked = true;
            }
            else
            {
                m_EnableTuning.IsChecked = false;
            }

            m_FileName.Text = item.m_FileName.TrimEnd(new char[] { '\0' });

            // Proc ID Part
            this.moduleUsage = item.m_ModuleUsage;
            if (m_procIDSupported == true)
            {
                this.Tag1_lb_Copy.Visibility = System.Windows.Visibility.Visible;
                this.m_Processor_cb.Visibility = System.Windows.Visibility.Visible;

                List<string> m_ProcIDList = ModuleManager.GetInstance().GetProcIDList();
                foreach (string procID in m_ProcIDList)
                {
                    m_Processor_cb.Items.Add(procID);
                }
                // The stored processor number is 1-based while the combo index is 0-based, so
                // procID 1 selects index 0. A stored 0 gives -1, which leaves nothing selected.
                m_Processor_cb.SelectedIndex = (int)item.m_procID - 1;
            }
        }
        /// <summary>
        /// Runs only in edit mode. Unchecking asks for confirmation, and if the prompt returns
        /// false the box is checked again, so the module stays enabled.
        /// </summary>
        private void Needed_checked(object sender, RoutedEventArgs e)
        {
            if (this.Title == "Save Module")
            {
                CheckBox cb = (CheckBox)sender;
                if (cb.IsChecked == !true)
                {
                    // message prompt if disabled module
                    ClearListMessageBox MessageBox = new ClearListMessageBox("This action will prevent the module being loaded in DSP memory.", "If this action is confirmed, the use case topology will by pass this device.", "Disable Modules Confirmation", "Confirm Disable");
                    if (MessageBox.ShowDialog().Value == false)
                        cb.IsChecked = true;
                }
            }
        }
        /// <summary>
        /// Validates in a fixed order: ID1, ID2, name, file name, Tag1, Tag2. The first failure
        /// shows a message, focuses the offending box and returns without setting DialogResult, so
        /// the dialog stays open.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            uint InterfaceType = GetInterfaceType(m_Interface.Text);
            uint ModuleType = GetModuleType(m_Type.Text);
            uint ID1 = 0;
            uint ID2 = 0;
            try
            {
                // ID text that cannot be converted, including leftover hint text such as "<Enter
                // module ID>", throws and is reported as an invalid ID.
                ID1 = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertStringToUI32(m_ID1.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("Please Enter Valid ID1", "DSP Add module");
                m_ID1.Focus();
                return;
            }
            try
            {
                ID2 = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertStringToUI32(m_ID2.Text);
            }
            catch (Exception)
            {
                MessageBox.Show("Please Enter Valid ID2 ", "DSP Add module");
                m_ID2.Focus();
                return;
            }
            string ModuleName = m_ModuleName.Text;
            ushort Preload = GetPreloadType(m_Preload.Text);
            ushort Needed = 0;
            if (m_EnableTuning.IsChecked.Value == true)
            {
                Needed = 1;
            }
            else
            {
                Needed = 0;
            }
            string ToolMessage = "";
            string FileName = m_FileName.Text;
            // Rejects an empty name or one that still holds the hint text.
            if (ModuleName == "" || ModuleName.Contains("<Enter module name>"))
            {
                MessageBox.Show("Please input valid Module Name", "DSP Add module");
                m_ModuleName.Focus();
                return;
            }
            // The file name must contain at least one '.', e.g. "foo" is rejected while "foo.so"
            // passes.
            if (FileName == "" || !FileName.Contains(".") || FileName.Contains("<Enter .so file name>"))
            {
                MessageBox.Show("Please input valid .so file name", "DSP Add module");
                m_FileName.Focus();
                return;
            }

            // Tag1 validation
            string tag1 = m_Tag1.Text;
            // Any text holding both '<' and '>' is treated as unedited hint text, so a tag such as
            // "<Enter Tag>" is refused.
            if ((tag1 == "") || ((tag1.Contains("<")) && (tag1.Contains(">"))))
            {
                MessageBox.Show("Please input valid Tag1", "DSP Add module");
                m_Tag1.Focus();
                return;
            }

            // Tag2 validation
            string tag2 = m_Tag2.Text;
            // An empty or hint-like Tag2 is accepted only for interface code 2 (CAPI_V2), whose
            // Tag2 box is hidden.
            if ((tag2 == "") || ((tag2.Contains("<")) && (tag2.Contains(">"))))
            {
                if (InterfaceType != 2)
                {
                    MessageBox.Show("Please input valid Tag2", "DSP Add module");
                    m_Tag2.Focus();
                    return;
                }
            }
            // For CAPI_V2, Tag2 is always stored as empty, whatever the box holds.
            if (InterfaceType == 2) // version 2 doesn't have any Tag2
            {
                tag2 = "";
            }

            //adding proc id
            uint procID = (uint)m_Processor_cb.SelectedIndex + 1;
            // The constructor overload that takes procID is used only when processor IDs are
            // supported; otherwise the processor value is left out.
            if (this.m_procIDSupported == true)
            {
                m_module = new AMDBModuleInfo(InterfaceType, FileName, tag1, tag2, ModuleType, ID1, ID2, ModuleName, Preload, ToolMessage, Needed, this.moduleUsage, procID);
            }
            else
            {
                m_module = new AMDBModuleInfo(InterfaceType, FileName, tag1, tag2, ModuleType, ID1, ID2, ModuleName, Preload, ToolMessage, Needed, this.moduleUsage);
            }
            // Setting DialogResult closes a window shown with ShowDialog and makes that call
            // return true.
            this.DialogResult = true;
        }

        /// <summary>
        /// Matches by substring in a fixed order, and the first enum name found wins. The numeric
        /// codes are written out here rather than taken from the enum values. Text that matches no
        /// name gives 0, the same code as Generic.
        /// </summary>
        private uint GetModuleType(string moduleType)
        {
            uint moduleTypeID = 0;

            if (moduleType.Contains(Enum.GetName(typeof(ModuleType), ModuleType.Generic)))
                moduleTypeID = 0;
            else if (moduleType.Contains(Enum.GetName(typeof(ModuleType), ModuleType.Decoder)))
                moduleTypeID = 1;
            else if (moduleType.Contains(Enum.GetName(typeof(ModuleType), ModuleType.Encoder)))
                moduleTypeID = 2;
            else if (moduleType.Contains(Enum.GetName(typeof(ModuleType), ModuleType.Converter)))
                moduleTypeID = 3;
            else if (moduleType.Contains(Enum.GetName(typeof(ModuleType), ModuleType.Packetizer)))
                moduleTypeID = 4;
            else if (moduleType.Contains(Enum.GetName(typeof(ModuleType), ModuleType.Depacketizer)))
                moduleTypeID = 5;

            return moduleTypeID;
        }

        /// <summary>
        /// "CAPI_V2" must be tested before "CAPI" because it contains "CAPI": "CAPI_V2" gives 2,
        /// "CAPI" gives 1, and "APPI" or unknown text gives 0.
        /// </summary>
        private uint GetInterfaceType(string moduleType)
        {
            uint interfaceTypeID = 0;
            if (moduleType.Contains("APPI"))
                interfaceTypeID = 0;
            else if (moduleType.Contains("CAPI_V2"))
                interfaceTypeID = 2;
            else if (moduleType.Contains("CAPI"))
                interfaceTypeID = 1;
            return interfaceTypeID;
        }

        /// <summary>
        /// Accepts both the code-style names and the display labels shown in m_Preload, e.g. "At
        /// Boot-up" and "IMMEDIATE" both give 1. Unmatched text falls back to 0.
        /// </summary>
        private ushort GetPreloadType(string moduleType)
        {
            ushort preloadTypeID = 0;
            if (moduleType.Contains("ON_USE") || moduleType.Contains("On Demand"))
                preloadTypeID = 0;
            else if (moduleType.Contains("IMMEDIATE") || moduleType.Contains("At Boot-up"))
                preloadTypeID = 1;
            else if (moduleType.Contains("USE_FROM_BUILD") || moduleType.Contains("Default"))
                preloadTypeID = 2;
            return preloadTypeID;
        }

        public AMDBModuleInfo GetModuleInfo()
        {
            return m_module;
        }

        /// <summary>
        /// Rebuilds the type list for the chosen interface and resets the tag hints. Tag2 is shown
        /// again for APPI and CAPI because a CAPI_V2 selection hides it.
        /// </summary>
        private void Interace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            string tempText;

            // To identify the type of toolset
            tempText = (string)cmb.SelectedValue;
            // Clearing the items empties the current type selection before the list is refilled.
            m_Type.Items.Clear();

            if (tempText == "APPI")
            {
                m_Type.Items.Add("Generic");
                //tag1 is getsize
                m_Tag1.Text = "<Get Size function name>";
                //tag2 is init
                m_Tag2.Text = "<Init function name>";
                m_Tag2.IsReadOnly = false;
                this.Tag2_lb.Visibility = System.Windows.Visibility.Visible;
                m_Tag2.Visibility = System.Windows.Visibility.Visible;
            }
            else if (tempText == "CAPI")
            {
                m_Type.Items.Add(Enum.GetName(typeof(ModuleType), ModuleType.Encoder));
                m_Type.Items.Add(Enum.GetName(typeof(ModuleType), ModuleType.Decoder));
                //tag1 is getsize
                m_Tag1.Text = "<Get Size function name>";
                //tag2 is constructor
                m_Tag2.Text = "<Constructor function name>";
                m_Tag2.IsReadOnly = false;
                this.Tag2_lb.Visibility = System.Windows.Visibility.Visible;
                m_Tag2.Visibility = System.Windows.Visibility.Visible;
            }
            else if (tempText == "CAPI_V2")
            {
                // For CAPI_V2, the type choices come from the MODULE_LIST entry instead of the
                // fixed names used above.
                List<string> moduleList = ModuleManager.GetAMDBInfo("MODULE_LIST");
                foreach (string moduleType in moduleList)
                {
                    m_Type.Items.Add(moduleType);
                }

                //Text1 is Tag
                m_Tag1.Text = "<Enter Tag>";
                //tag2 is unused
                this.Tag2_lb.Visibility = System.Windows.Visibility.Hidden;
                m_Tag2.Visibility = System.Windows.Visibility.Hidden;
            }
            // Selects the first type of the new list, so the ID hints follow the interface change.
            m_Type.SelectedIndex = 0;
        }
        /// <summary>
        /// ID2 can be edited only for Converter, which needs a source and a destination format.
        /// Other types get 0 as ID2. A null selection, as while the type list is being cleared,
        /// falls into the last branch.
        /// </summary>
        private void Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string tempText = (string)((sender as ComboBox).SelectedValue);
            if (tempText == "Converter")
                m_ID2.IsEnabled = true;
            else
                m_ID2.IsEnabled = false;

            if (tempText == ModuleType.Generic.ToString())
            {
                m_ID1.Text = "<Enter module ID>";
                m_ID2.Text = "0";
            }
            else if (tempText == ModuleType.Converter.ToString())
            {
                m_ID1.Text = "<Enter source format ID>";
                m_ID2.Text = "<Enter destination format ID>";
            }
            else
            {
                m_ID1.Text = "<Enter format ID>";
                m_ID2.Text = "0";
            }
        }
        /// <summary>
        /// Puts the ID1 hint for the current type back when the box is left empty, using the same
        /// texts as Type_SelectionChanged.
        /// </summary>
        private void m_ID1_LostFocus(object sender, RoutedEventArgs e)
        {
            string tempText = m_Type.Text;

            TextBox c_Id1 = (TextBox)sender;
            if (c_Id1.Text == "")
            {
                if (tempText == ModuleType.Generic.ToString())
                {
                    m_ID1.Text = "<Enter module ID>";
                }
                else if (tempText == ModuleType.Converter.ToString())
                {
                    m_ID1.Text = "<Enter source format ID>";
                }
                else
                {
                    m_ID1.Text = "<Enter format ID>";
                }
            }
        }
        /// <summary>
        /// Restores "0" for every type except Converter, which gets the destination-format hint
        /// instead.
        /// </summary>
        private void m_ID2_LostFocus(object sender, RoutedEventArgs e)
        {
            string tempText = m_Type.Text;

            TextBox c_Id2 = (TextBox)sender;
            if (c_Id2.Text == "")
            {
                if (tempText == ModuleType.Generic.ToString())
                {
                    m_ID2.Text = "0";
                }
                else if (tempText == ModuleType.Converter.ToString())
                {
                    m_ID2.Text = "<Enter destination format ID>";
                }
                else
                {
                    m_ID2.Text = "0";
                }
            }
        }
        /// <summary>
        /// In add mode, every focus empties the box, including text typed earlier. In edit mode,
        /// the loaded values are kept.
        /// </summary>
        private void searchText_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox oTextBox = (TextBox)sender;
            if (this.Title != "Save Module")
            {
                oTextBox.Text = "";
            }
        }
        /// <summary>
        /// Puts the hint back when the name box is left empty; Button_Click later rejects that hint
        /// as a name.
        /// </summary>
        private void ModuleName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbModuleName = (TextBox)sender;
            if (tbModuleName.Text == "")
            {
                tbModuleName.Text = "<Enter module name>";
            }
        }
        /// <summary>
        /// Puts the hint back when the file box is left empty; Button_Click rejects it because it
        /// contains the hint text.
        /// </summary>
        private void soFileName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbFileName = (TextBox)sender;
            if (tbFileName.Text == "")
            {
                tbFileName.Text = "<Enter .so file name>";
            }
        }
        /// <summary>
        /// Chooses the Tag1 hint from the selected interface; an unrecognised interface leaves the
        /// box empty.
        /// </summary>
        private void Tag1_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbTag1 = (TextBox)sender;
            if (tbTag1.Text == "")
            {
                string tempText = (string)m_Interface.SelectedValue;
                if (tempText == "APPI")
                    m_Tag1.Text = "<Get Size function name>";
                else if (tempText == "CAPI")
                    m_Tag1.Text = "<Get size function name>";
                else if (tempText == "CAPI_V2")
                    m_Tag1.Text = "<Enter Tag>";
            }
        }
        /// <summary>
        /// For CAPI_V2 an empty Tag2 stays empty, since Button_Click ignores Tag2 for that
        /// interface.
        /// </summary>
        private void Tag2_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbTag2 = (TextBox)sender;
            string tempText = (string)m_Interface.SelectedValue;
            if (tbTag2.Text == "")
            {
                if (tempText == "APPI")
                    m_Tag2.Text = "<Init function name>";
                else if (tempText == "CAPI")
                    m_Tag2.Text = "<Constructor function name>";
                else if (tempText == "CAPI_V2")
                    m_Tag2.Text = ""; // version 2 doesn't have any Tag2
            }
        }
    }
}
