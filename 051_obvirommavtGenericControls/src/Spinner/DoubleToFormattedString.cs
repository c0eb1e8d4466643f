/*
 * Multi-binding converter that turns a double into fixed-point text with a bound number of
 * decimals, and parses text back into a one-element array.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace obviro.mm.avt.GenericControls.Spinner
{
   /// <summary>
   /// Converts a double to a formatted string and vise-versa.
   /// </summary>
   public class DoubleToFormattedString : IMultiValueConverter
   {
      public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         try
         {
            int precision = 1;
            double dVal = (double)values[0];
            if (values.Length > 1)
            {
               precision = (int)values[1];
            }

            // Precision defaults to 1; with values[1] = 2, 3.14159 becomes "3.14". The current
            // thread culture is used, not the culture argument, and a bad cast yields
            // "ConvertError".
            string pStr = string.Format("F{0:D}", precision);
            return dVal.ToString(pStr);
         }
         catch (Exception)
         {
            return "ConvertError";
         }
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
      {
         object[] ret = new object[1];
         double uVal = 0;

         try
         {
            // On a parse failure ret[0] stays null, not 0, because it is assigned only after
            // double.Parse succeeds.
            uVal = double.Parse(value as string);
            ret[0] = uVal;
         }
         catch (Exception)
         {
         }
         return ret;
      }
   }
}
