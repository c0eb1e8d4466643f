/*
 * Value converter between an int source and its text, parsing back with a fallback of 0.
 */
using System;
using System.Windows.Data;

namespace obviro.mm.avt.GenericControls.Spinner
{
   /// <summary>
   /// Converts to int to string and vise-versa.
   /// </summary>
   [ValueConversion(typeof(string), typeof(int))]
   public class StringtoIntConverter : IValueConverter
   {
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         // A null source value makes this throw, since ToString is called on it directly.
         return value.ToString();
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         int ret = 0;
         try
         {
            // Non-string, null, empty or unparsable input leaves ret at 0, because every parse
            // exception is caught.
            ret = int.Parse(value as string);
         }
         catch (Exception)
         {
         }
         return ret;
      }
   }
}
