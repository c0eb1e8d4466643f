/*
 * A WPF control that shows one module definition as a tree and lets the user change each config
 * element's policy (basic or advanced), its display type, and its properties through a dialog. The
 * constructor wraps the definition in a ModuleTreeViewModel, which becomes the only root item of
 * MainTreeView. A right-click on a tree item whose header is a ConfigElementTreeViewModel builds a
 * new context menu. Each menu item stores the model, or the display type, in its Tag so the click
 * handlers know what to change. Changes go through view-model methods, and any failure is shown in
 * a message box. The Save and Ignore handlers only raise events that carry the root view model's
 * module definition.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels;
using System.Windows.Media;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews
{
    internal static class Constants
    {
        /// <summary>
        /// Gives the menu text for each display type. The "Display As" submenu uses the enum name
        /// for any type that is not in this map.
        /// </summary>
        public static Dictionary<DISPLAY_TYPE, string> DisplayTypeToReadableTextMap = new Dictionary<DISPLAY_TYPE, string>() { 
            { DISPLAY_TYPE.BITFIELD, "Bit Field" } ,
            { DISPLAY_TYPE.QFORMATTED_VALUE, "QFormatted Value" },
            { DISPLAY_TYPE.CHECKBOX, "CheckBox" }, 
            { DISPLAY_TYPE.DB_TEXTBOX, "DB TextBox" }, 
            { DISPLAY_TYPE.DROPDOWN, "DropDown" },
            { DISPLAY_TYPE.DUMP, "Raw Dump" },
            { DISPLAY_TYPE.FILE, "Binary File" },
            { DISPLAY_TYPE.SLIDER, "Slider" },
            { DISPLAY_TYPE.TEXTBOX, "TextBox" },
            { DISPLAY_TYPE.FORMULA, "Formula TextBox" },
        };
    }
}

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.Views
{
    /// <summary>
    /// Interaction logic for ConfigurableGenericTreeView.xaml
    /// </summary>
    public partial class ConfigurableGenericTreeView : UserControl
    {
        #region Data Members

        private const String LOG_TAG = "Configurable Generic Tree View";
        
        /// <summary>
        /// The root of the tree, set once in the constructor. The ModuleDefintion property, the
        /// Edit Selected search and the Save and Ignore events all read it.
        /// </summary>
        ModuleTreeViewModel _moduleTreeViewModel = null;

        #endregion //Data Members

        #region Public Properties

        /// <summary>
        /// Returns the Module Definition that this control owns.
        /// </summary>
        public IModuleDefinition ModuleDefintion
        {
            get
            {
                return _moduleTreeViewModel.ModuleDefinition;
            }
        }
        #endregion //Public Properties

        #region Events
        /// <summary>
        /// Private backing delegates behind the public events. The add and remove accessors forward
        /// to them, so the handlers at the end of the class call the backing field directly and
        /// must check it for null.
        /// </summary>
        private event ModuleDisplayConfigModifiedDelegate _OnModuleDisplayConfigModified = null;

        public event ModuleDisplayConfigModifiedDelegate OnModuleDisplayConfigModified
        {
            add { _OnModuleDisplayConfigModified += value; }
            remove { _OnModuleDisplayConfigModified -= value; }
        }

        private event ModuleDisplayConfigModifiedDelegate _OnModuleDisplayConfigIgnored = null;
        
        public event ModuleDisplayConfigModifiedDelegate OnModuleDisplayConfigIgnored
        {
            add { _OnModuleDisplayConfigIgnored += value; }
            remove { _OnModuleDisplayConfigIgnored -= value; }
        }

        #endregion //Events

        #region Public Methods

        /// <summary>
        /// Constructor. Creates ConfigurableGenericTreeView.
        /// </summary>
        /// <param name="moduleDefinition">Module Definition of Module whose DisplayConfig Needs Modification.</param>
        public ConfigurableGenericTreeView(IModuleDefinition moduleDefinition)
        {
            InitializeComponent();

            _moduleTreeViewModel = new ModuleTreeViewModel(null, moduleDefinition);

            // The view model is added directly as an item, so WPF makes it the Header of the
            // generated TreeViewItem. The right-click handler depends on this when it reads
            // tvi.Header.
            MainTreeView.Items.Add(_moduleTreeViewModel);
        }

        #endregion //Public Methods
        
        #region Event Handlers

        /// <summary>
        /// Climbs the visual tree from the element under the pointer to the nearest TreeViewItem.
        /// It returns null when the source is null or when no ancestor is a TreeViewItem, for
        /// example after a click on empty space.
        /// </summary>
        private TreeViewItem FindTreeViewParent(DependencyObject source)
        {
            while (source != null && !(source is TreeViewItem))
                source = VisualTreeHelper.GetParent(source);

            return source as TreeViewItem;
        }


        /// <summary>
        /// Tree View PreviewMouseRightButtonDown EventHandler.
        /// Gives focus to the Element on which the Right Button is Pressed. 
        /// </summary>
        /// <param name="sender">Obj.With the Right button has been pressed.</param>
        /// <param name="e">Event Argument.</param>
        private void TreeViewPreviewMouseRightButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            // Focuses the item under the pointer on the tunnelling button-down, before the menu is
            // built on button-up. Marking the event handled stops further processing of the press.
            TreeViewItem tvi = this.FindTreeViewParent(e.OriginalSource as DependencyObject);

            if (tvi != null)
            {
                tvi.Focus();
                e.Handled = true;
            }
        }

        private void TreeViewPreviewMouseRightButtonUpHandler(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem tvi = this.FindTreeViewParent(e.OriginalSource as DependencyObject);

            if (tvi == null)
                return;

            // Only config element nodes get a menu. A right-click on a module node or any other
            // node type does nothing.
            ConfigElementTreeViewModel model = tvi.Header as ConfigElementTreeViewModel;

            if (model == null)
                return;

            // FindResource throws if the "QMenuItem" or "MenuContextMenu" style is not found in
            // the resource lookup chain.
            Style menuItemStyle = (Style)this.FindResource("QMenuItem");

            ContextMenu contextMenu = new ContextMenu();
            contextMenu.Style = (Style)this.FindResource("MenuContextMenu");

            //Is Basic Item
            MenuItem isBasicItem = new MenuItem()
            {
                Header = "Is Basic",
                IsCheckable = true,
                IsChecked = (model.ConfigurableElement.Policy == ELEMENT_POLICY.BASIC),
                Tag = model,
                Style = menuItemStyle
            };

            // Because the item is checkable, WPF toggles IsChecked before Click is raised. The
            // handler therefore sees the new state, not the state the menu opened with.
            isBasicItem.Click += IsBasicMenuItem_Click;
            contextMenu.Items.Add(isBasicItem);

            //Display As Item
            MenuItem displayAsItem = new MenuItem()
            {
                Header = "Display As",
                IsCheckable = false,
                Tag = model,
                Style = menuItemStyle
            };
            
            // Adds one checkable sub-item per valid display type, with the enum value in its Tag.
            // Only the current type is checked: an element showing as SLIDER opens with "Slider"
            // ticked. The parent "Display As" item holds the model in its Tag, and
            // DisplayTypeMenuItem_Click reaches it through Parent.
            foreach (DISPLAY_TYPE type in model.ConfigurableElement.ValidDisplayTypes)
            {
                MenuItem displayTypeItem = new MenuItem();
                displayTypeItem.IsCheckable = true;
                displayTypeItem.Tag = type;
                displayTypeItem.Style = menuItemStyle;

                if (Constants.DisplayTypeToReadableTextMap.ContainsKey(type))
                {
                    displayTypeItem.Header = Constants.DisplayTypeToReadableTextMap[type];
                }
                else
                {
                    displayTypeItem.Header = type.ToString();
                }
                if (type == model.ConfigurableElement.DisplayType)
                {
                    displayTypeItem.IsChecked = true;
                }
                else
                {
                    displayTypeItem.IsChecked = false;
                }

                displayTypeItem.Click += DisplayTypeMenuItem_Click;
                displayAsItem.Items.Add(displayTypeItem);
            }
            contextMenu.Items.Add(displayAsItem);

            //Properties Item
            MenuItem propertiesItem = new MenuItem()
            {
                Header = "Properties..",
                IsCheckable = false,
                Tag = model,
                Style = menuItemStyle
            };

            propertiesItem.Click += PropertiesMenuItem_Click;
            contextMenu.Items.Add(propertiesItem);

            // The menu is rebuilt on every right-click, so its check marks follow the current
            // model. Setting IsOpen shows it at once, placed relative to the item, and Handled
            // keeps the event from going further.
            tvi.ContextMenu = contextMenu;
            tvi.ContextMenu.PlacementTarget = tvi;
            tvi.ContextMenu.IsOpen = true;
            
            e.Handled = true;
        }

        private void IsBasicMenuItem_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            MenuItem menuItem = sender as MenuItem;

            if (menuItem == null)
                return;

            ConfigElementTreeViewModel model = (ConfigElementTreeViewModel)menuItem.Tag;

            if (model == null)
                return;

            // Checked means the user just turned "Is Basic" on, so the policy becomes BASIC.
            // Unchecked sets ADVANCED. If SetElementPolicy returns false, a message box is shown
            // over the owning window.
            if (menuItem.IsChecked == true)
            {
                if (false == model.SetElementPolicy(ELEMENT_POLICY.BASIC))
                {
                    Window window = Window.GetWindow(this);
                    MessageBox.Show(window, "Unable to Set the Element Policy", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            else
            {
                if (false == model.SetElementPolicy(ELEMENT_POLICY.ADVANCED))
                {
                    Window window = Window.GetWindow(this);
                    MessageBox.Show(window, "Unable to Set the Element Policy", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }

        private void DisplayTypeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            MenuItem menuItem = sender as MenuItem;

            if (menuItem == null)
                return;

            // Unboxes the enum that was stored in Tag when the submenu was built. The model is not
            // on this item but on its parent "Display As" item.
            DISPLAY_TYPE displayType = (DISPLAY_TYPE)menuItem.Tag;

            MenuItem parentMenuItem = menuItem.Parent as MenuItem;

            if (parentMenuItem == null)
                return;

            ConfigElementTreeViewModel model = (ConfigElementTreeViewModel)parentMenuItem.Tag;

            String error;
            // SetDisplayType returns false on failure and gives its own error text, which becomes
            // the message body.
            if (false == model.SetDisplayType(displayType, out error))
            {
                Window window = Window.GetWindow(this);
                MessageBox.Show(window, error, "Unable to Set the Display Policy", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void PropertiesMenuItem_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            MenuItem menuItem = sender as MenuItem;

            if (menuItem == null)
                return;

            ConfigElementTreeViewModel model = (ConfigElementTreeViewModel)menuItem.Tag;

            if (model == null)
                return;

            // Wraps the single model in a list, so single-item editing and Edit Selected share
            // StartEditingConfigElementTreeViewModels.
            List<ConfigElementTreeViewModel> modelsList = new List<ConfigElementTreeViewModel>() { model };

            StartEditingConfigElementTreeViewModels(modelsList);
        }

        private void PropertiesButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            Button button = sender as Button;

            if (button == null)
                return;

            // The button lives inside a tree item, so its DataContext is that item's view model.
            // Any other DataContext is ignored.
            ConfigElementTreeViewModel model = button.DataContext as ConfigElementTreeViewModel;

            if (model == null)
                return;

            List<ConfigElementTreeViewModel> modelsList = new List<ConfigElementTreeViewModel>() { model };

            StartEditingConfigElementTreeViewModels(modelsList);
        }

        private void EditSelectedButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            // Collects every checked config element in the whole tree. A null or empty result
            // means nothing to edit, and the user is told to select at least one.
            List<ConfigElementTreeViewModel> configElementTreeViewModels = GetSelectedConfigElementTreeViewModels(_moduleTreeViewModel);

            if ((configElementTreeViewModels == null) || (configElementTreeViewModels.Count == 0))
            {
                MessageBox.Show("Please Select atleast One Config Element to start Editing", LOG_TAG, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            StartEditingConfigElementTreeViewModels(configElementTreeViewModels);
        }

        private void StartEditingConfigElementTreeViewModels(IList<ConfigElementTreeViewModel> configElementTreeViewModelsList)
        {
            // Opens the properties dialog as a modal child of the window that contains this
            // control, centred on it. ShowDialog blocks until the dialog closes.
            ConfigElementPropertiesWindow window = new ConfigElementPropertiesWindow(configElementTreeViewModelsList);

            window.Owner = Window.GetWindow(this);
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            window.ShowDialog();
        }

        /// <summary>
        /// Depth-first, in tree order. A node whose IsChecked is false returns null, which drops
        /// its entire subtree. Any other node is searched, but it is added only when it is a config
        /// element whose IsChecked is true. Example: a group that is not false, with children A
        /// (true) and B (false), returns [A].
        /// </summary>
        private static List<ConfigElementTreeViewModel> GetSelectedConfigElementTreeViewModels(BaseTreeViewModel baseTreeViewModel)
        {
            //if the node is not checked, return.
            if (baseTreeViewModel.IsChecked == false)
                return null;

            List<ConfigElementTreeViewModel> configElementTreeViewModels = new List<ConfigElementTreeViewModel>();

            ConfigElementTreeViewModel model = baseTreeViewModel as ConfigElementTreeViewModel;

            //if its a config Element and its selected add it to the list
            if (model != null && model.IsChecked == true)
            {
                configElementTreeViewModels.Add(model);
            }

            //Recursively Go through the List.
            if (baseTreeViewModel.ChildNodes != null)
            {
                foreach (BaseTreeViewModel childNode in baseTreeViewModel.ChildNodes)
                {
                    List<ConfigElementTreeViewModel> childList = GetSelectedConfigElementTreeViewModels(childNode);

                    if (childList != null)
                        configElementTreeViewModels.AddRange(childList);
                }
            }

            return configElementTreeViewModels;
        }

        private void SaveChangesButton_Click(object sender, RoutedEventArgs e)
        {
            // Passes the root view model's module definition to subscribers. With no subscribers
            // this does nothing, and the control itself saves nothing here.
            if (_OnModuleDisplayConfigModified != null)
                _OnModuleDisplayConfigModified(_moduleTreeViewModel.ModuleDefinition);
        }

        private void IgnoreChangesButton_Click(object sender, RoutedEventArgs e)
        {
            // Raises the ignore event with the same module definition. Whatever is done with it is
            // up to the subscriber.
            if (_OnModuleDisplayConfigIgnored != null)
                _OnModuleDisplayConfigIgnored(_moduleTreeViewModel.ModuleDefinition);
        }

        #endregion //Event Handlers


    }
}
