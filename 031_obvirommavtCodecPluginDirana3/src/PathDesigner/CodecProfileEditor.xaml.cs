/*
 * Code-behind for the codec profile editor control. The constructor loads the control's XAML, the
 * two connection-type selection handlers have empty bodies, and RaisePropertyChanged notifies
 * listeners only when a handler is attached. The file also holds a converter that negates a bool
 * and works in one direction only.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner.ViewModels;

namespace obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner
{
    /// <summary>
    /// Interaction logic for CodecProfileEditor.xaml
    /// </summary>
    public partial class CodecProfileEditor : UserControl, INotifyPropertyChanged
    {
        public CodecProfileEditor()
        {
            InitializeComponent();
        }

        private void InputConnectionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void OutputConnectionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        //
        // event
        //
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }


    /// <summary>
    /// Convert returns the negation of a bool, and ConvertBack always throws, so the converter
    /// suits one-way bindings only.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(bool))]
    class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Only a bool target is accepted, so binding it to a property of any other type throws
            // when the value is converted.
            if (targetType != typeof(bool))
                throw new InvalidOperationException("The target must be a boolean");

            // The unboxing cast needs a boxed bool as input; for example, true becomes false.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Any binding that writes back through this converter fails here.
            throw new NotSupportedException();
        }
    }
}
