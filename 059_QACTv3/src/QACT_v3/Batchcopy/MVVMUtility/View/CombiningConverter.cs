/*
 * Chains two value converters for one-way bindings: the value goes through Converter1, which is
 * always asked for a bool, and that result goes through Converter2 for the binding's real target
 * type.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace QACT_v3.Batchcopy.MVVMUtility.View
{
    internal class CombiningConverter : IValueConverter
    {

        public IValueConverter Converter1
        {
            get;
            set;
        }

        public IValueConverter Converter2
        {
            get;
            set;
        }

        /// <summary>
        /// Both converters must be set before the binding runs, since a null one throws here;
        /// ConvertBack throws, so two-way bindings cannot use this converter.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
             object tempValue = Converter1.Convert(value, typeof(bool), parameter, culture);

            return Converter2.Convert(tempValue, targetType, parameter, culture);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
