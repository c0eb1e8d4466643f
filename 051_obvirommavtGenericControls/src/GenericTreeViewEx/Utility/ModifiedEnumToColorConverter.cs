/*
 * Converts a MODIFIED_STATUS value into a highlight colour for WPF bindings, and converts that
 * colour back. MODIFIED is orange, SAVED is green, and every other status is transparent.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;


namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility
{
    public class ModifiedEnumToColorConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Any input that is not a MODIFIED_STATUS, including null, comes back transparent
            // instead of throwing.
            if (!(value is MODIFIED_STATUS))
            {
                return Colors.Transparent;
            }

            MODIFIED_STATUS modifiedStatus = (MODIFIED_STATUS)value;
            Color color = Colors.Transparent;

            // UNMODIFIED, and any status with no case here, falls through the switch and stays
            // Transparent.
            switch (modifiedStatus)
            {
                case MODIFIED_STATUS.MODIFIED:
                    color = Colors.Orange;
                    break;
                case MODIFIED_STATUS.SAVED:
                    color = Colors.Green;
                    break;
            }

            return color;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a Color. Any colour other than orange or green, including
            // transparent, maps back to UNMODIFIED.
            Color color = (Color)value;

            MODIFIED_STATUS modifiedStatus = MODIFIED_STATUS.UNMODIFIED;

            if (color == Colors.Orange)
            {
                modifiedStatus = MODIFIED_STATUS.MODIFIED;
            }
            else if (color == Colors.Green)
            {
                modifiedStatus = MODIFIED_STATUS.SAVED;
            }
            else
            {
                modifiedStatus = MODIFIED_STATUS.UNMODIFIED;
            }

            return modifiedStatus;
        }
    }
}
