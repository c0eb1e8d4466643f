/*
 * One-way WPF value converter that negates a bool for a binding.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace obviro.mm.avt.GraphEditorPlugin.View.Utility
{
    [ValueConversion(typeof(bool), typeof(bool))]
    internal class InverseBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only bool or bool? targets are accepted. The value must itself be a bool, since the
            // cast throws on null or any other type.
            if (targetType != typeof(bool) && targetType != typeof(bool?))
                throw new InvalidOperationException("The target must be a boolean");
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion back is not supported, so bindings using this must be one-way.
            throw new NotSupportedException();
        }

        #endregion
    }
}
