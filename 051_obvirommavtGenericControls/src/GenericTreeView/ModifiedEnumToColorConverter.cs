using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{

    /// <summary>
    /// Converter to obtain a MODIFIED_STATUS from the corresponding color or vice versa
    /// </summary>
    [ValueConversion(typeof(Utility.XmlParser.MODIFIED_STATUS), typeof(System.Windows.Media.Color))]
    public class ModifiedEnumToColorConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// MODIFIED converts to Orange and SAVED converts to Green
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or a value of another type yields Transparent instead of throwing, so an unset
            // binding shows no highlight.
            if (!(value is Utility.XmlParser.MODIFIED_STATUS))
            {
                return Colors.Transparent;
            }
            Utility.XmlParser.MODIFIED_STATUS status = (Utility.XmlParser.MODIFIED_STATUS)value;
            // Starts transparent, so NOT_MODIFIED and any status without a case leave no
            // highlight.
            System.Windows.Media.Color color = Colors.Transparent;
            switch (status)
            {
                case Utility.XmlParser.MODIFIED_STATUS.MODIFIED:
                    color = Colors.Orange;
                    break;
                case Utility.XmlParser.MODIFIED_STATUS.SAVED:
                    color = Colors.Green;
                    break;
            }
            return color;
        }

        /// <summary>
        /// Orange converts to MODIFIED and Green converts to SAVED
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value must be a boxed Color; null or any other type, such as a brush, makes this
            // cast throw.
            System.Windows.Media.Color color = (System.Windows.Media.Color)value;
            Utility.XmlParser.MODIFIED_STATUS status = Utility.XmlParser.MODIFIED_STATUS.NOT_MODIFIED;
            // Only an exact match with these two colours gives back a status; Transparent maps to
            // NOT_MODIFIED, matching Convert.
            if (color == Colors.Orange)
            {
                status = Utility.XmlParser.MODIFIED_STATUS.MODIFIED;
            }
            else if (color == Colors.Green)
            {
                status = Utility.XmlParser.MODIFIED_STATUS.SAVED;
            }
            else
            {//this is the default for all other colors
                status = Utility.XmlParser.MODIFIED_STATUS.NOT_MODIFIED;
            }
            return status;
        }
    }
}
