/*
 * Dialog that edits the properties of one or more selected config element nodes in one pass. The
 * constructor wraps the given nodes in a ConfigElementPropertiesWindowViewModel and binds it as
 * DataContext. OkButton_Click then writes the dialog's values back to each node in
 * CurrentConfigElementTreeViewModelsList: policy, hidden, read-only, QFormat, display type, min
 * and max limits, and child elements. The dialog result is set to true only when no child element
 * list failed to build. Otherwise a warning is shown and the window stays open.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using QC.WPF.Controls;

using obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;

using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.Views
{
    /// <summary>
    /// Interaction logic for ConfigElementPropertiesWindow.xaml
    /// </summary>
    internal partial class ConfigElementPropertiesWindow : QWindow
    {
        /// <summary>
        /// Holds the dialog's state; created once in the constructor and read by OkButton_Click.
        /// </summary>
        private ConfigElementPropertiesWindowViewModel _configElementPropertiesViewModel;

        public ConfigElementPropertiesWindow( IList<ConfigElementTreeViewModel> configElementTreeViewModelsList )
        {
            InitializeComponent();
            _configElementPropertiesViewModel = new ConfigElementPropertiesWindowViewModel( configElementTreeViewModelsList );
            this.DataContext = _configElementPropertiesViewModel;
        }

        private void OkButton_Click( object sender, RoutedEventArgs e )
        {
            // Starts as true and becomes null when any element's child list fails to build. The
            // loop does not stop there and keeps applying settings to the remaining elements.
            bool? dialogResult = true;
            foreach( var configElementTreeViewModel in _configElementPropertiesViewModel.CurrentConfigElementTreeViewModelsList )
            {
                //Basic or Advanced
                if( _configElementPropertiesViewModel.AreAllParametersBasic == true )
                {
                    // These are tri-state values. True sets BASIC, false sets ADVANCED, and null
                    // leaves each element's current policy in place. SetElementPolicy also
                    // refreshes the node's font weight.
                    configElementTreeViewModel.SetElementPolicy( ELEMENT_POLICY.BASIC );
                }
                else if( _configElementPropertiesViewModel.AreAllParametersBasic == false )
                {
                    configElementTreeViewModel.SetElementPolicy( ELEMENT_POLICY.ADVANCED );
                }

                //Hide
                if( _configElementPropertiesViewModel.AreAllParametersHidden == true )
                {
                    // As with the policy, a null value leaves each element's IsHidden flag
                    // untouched.
                    configElementTreeViewModel.ConfigurableElement.IsHidden = true;
                }
                else if( _configElementPropertiesViewModel.AreAllParametersHidden == false )
                {
                    configElementTreeViewModel.ConfigurableElement.IsHidden = false;
                }

                //IsReadOnly
                if( _configElementPropertiesViewModel.AreAllParametersReadOnly == true )
                {
                    // A null value likewise leaves each element's IsReadOnly flag as it was.
                    configElementTreeViewModel.ConfigurableElement.IsReadOnly = true;
                }
                else if( _configElementPropertiesViewModel.AreAllParametersReadOnly == false )
                {
                    configElementTreeViewModel.ConfigurableElement.IsReadOnly = false;
                }


                //QFormat
                if( _configElementPropertiesViewModel.CurrentConfigElementTreeViewModelsList.Count <= 1 ||
                    !string.IsNullOrEmpty( _configElementPropertiesViewModel.QFormat ) )
                {
                    // A single element always takes the box value, even when empty; several
                    // elements keep their own format when the box is empty.
                    configElementTreeViewModel.ConfigurableElement.QFormatValue = _configElementPropertiesViewModel.QFormat;
                }


                //Display Type
                if( _configElementPropertiesViewModel.DisplayTypeComboBoxVisibility == Visibility.Visible )
                {
                    // The combo box holds readable text. A value found in
                    // DisplayTypeToReadableTextMap is mapped back to its enum key, and any other
                    // text is parsed as an enum member name; Enum.Parse throws if no member
                    // matches.
                    DISPLAY_TYPE displayType;
                    if( Constants.DisplayTypeToReadableTextMap.ContainsValue( _configElementPropertiesViewModel.SelectedDisplayTypeReadableName ) )
                    {
                        displayType = Constants.DisplayTypeToReadableTextMap.FirstOrDefault( item => item.Value == _configElementPropertiesViewModel.SelectedDisplayTypeReadableName ).Key;
                    }
                    else
                    {
                        displayType = (DISPLAY_TYPE)( System.Enum.Parse( typeof( DISPLAY_TYPE ), _configElementPropertiesViewModel.SelectedDisplayTypeReadableName ) );
                    }
                    string error;
                    // A failed display type change only shows a warning. Unlike a child list
                    // failure, it leaves dialogResult unchanged, so the dialog can still close.
                    if( !_configElementPropertiesViewModel.CurrentConfigElementTreeViewModelsList.FirstOrDefault().SetDisplayType( displayType, out error ) )
                    {
                        MessageBox.Show( Window.GetWindow( this ), error, "Unable to Set the Display Policy", MessageBoxButton.OK, MessageBoxImage.Warning );
                    }
                }

                // Limits and child elements are written only when the dialog has an advanced
                // properties model.
                if( _configElementPropertiesViewModel.AdvancedPropertiesViewModel != null )
                {
                    var advancedConfigParam = configElementTreeViewModel.ConfigurableElement;
                    if( advancedConfigParam != null )
                    {
                        // When both limits are given, they are set together through
                        // SetMinMaxValue; otherwise only the limit that is present is set. For
                        // example, Min "0" with Max "" calls SetMinValue("0"), and two empty
                        // strings leave the limits unchanged.
                        if( !string.IsNullOrEmpty( _configElementPropertiesViewModel.AdvancedPropertiesViewModel.MinValueStr )
                                        &&
                            !string.IsNullOrEmpty( _configElementPropertiesViewModel.AdvancedPropertiesViewModel.MaxValueStr ) )
                        {
                            advancedConfigParam.SetMinMaxValue( _configElementPropertiesViewModel.AdvancedPropertiesViewModel.MinValueStr, _configElementPropertiesViewModel.AdvancedPropertiesViewModel.MaxValueStr );
                        }
                        else if( !string.IsNullOrEmpty( _configElementPropertiesViewModel.AdvancedPropertiesViewModel.MinValueStr ) )
                        {
                            advancedConfigParam.SetMinValue( _configElementPropertiesViewModel.AdvancedPropertiesViewModel.MinValueStr );
                        }
                        else if( !string.IsNullOrEmpty( _configElementPropertiesViewModel.AdvancedPropertiesViewModel.MaxValueStr ) )
                        {
                            advancedConfigParam.SetMaxValue( _configElementPropertiesViewModel.AdvancedPropertiesViewModel.MaxValueStr );
                        }
                    }

                    IList<System.Xml.Linq.XElement> childElementsList;
                    string errorMessage;
                    // The child XElements are fetched from the advanced model once per element. On
                    // failure the warning includes the error message and dialogResult becomes
                    // null, so that element's children are not replaced.
                    if( !_configElementPropertiesViewModel.AdvancedPropertiesViewModel.GetChildElementsList( out childElementsList, out errorMessage ) )
                    {
                        MessageBox.Show( Window.GetWindow( this ), "Unable to Save the Configuration to the Module Definition due to Error :" + errorMessage, "Configurable Generic Tree View", MessageBoxButton.OK, MessageBoxImage.Warning );
                        dialogResult = null;
                    }
                    else
                    {
                        configElementTreeViewModel.ConfigurableElement.SetChildrenList( childElementsList );
                    }
                }
            }
            // Assigning DialogResult closes a dialog opened with ShowDialog. Skipping the
            // assignment after an error keeps the window open so the values can be corrected.
            if( dialogResult == true )
            {
                this.DialogResult = dialogResult;
            }
        }
    }
}
