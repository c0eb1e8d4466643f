/*
 * Code-behind for a decimal spinner that mirrors Spinner in doubles and adds Precision, the number
 * of decimals shown. Dependency properties carry value, step, bounds, units and precision. Up and
 * Down keys run the increment and decrement buttons in the SliderCtrl template. Losing focus
 * clamps the parsed number between dLowerBound and dUpperBound and rewrites it with Precision
 * decimals.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace obviro.mm.avt.GenericControls.Spinner
{
   /// <summary>
   /// Interaction logic for dSpinner.xaml
   /// </summary>
   public partial class dSpinner : UserControl
   {
      #region Dependancy Properties
      /// <summary>
      /// Units and bounds are registered as attached properties but are used through the instance
      /// properties and the static helpers taking a dSpinner.
      /// </summary>
      private static readonly DependencyProperty dUnitsProperty =
         DependencyProperty.RegisterAttached("dUnits", typeof(string), typeof(dSpinner),
         new PropertyMetadata(""));

      private static readonly DependencyProperty dUpperBoundProperty =
         DependencyProperty.RegisterAttached("dUpperBound", typeof(double), typeof(dSpinner),
                                     new PropertyMetadata(double.MaxValue));

      /// <summary>
      /// double.MinValue is the most negative double, not the smallest positive one, so with both
      /// defaults any finite value passes the clamp.
      /// </summary>
      private static readonly DependencyProperty dLowerBoundProperty =
         DependencyProperty.RegisterAttached("dLowerBound", typeof(double), typeof(dSpinner),
                                     new PropertyMetadata(double.MinValue));

      /// <summary>
      /// dValue and dIncrement bind two-way by default and update their source on each change; the
      /// default step is 1.0.
      /// </summary>
      public static readonly DependencyProperty dValueProperty =
                    DependencyProperty.Register("dValue", typeof(double), typeof(dSpinner),
                    new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                       null, null, false, UpdateSourceTrigger.PropertyChanged));

      public static readonly DependencyProperty dIncrementProperty =
         DependencyProperty.Register("dIncrement", typeof(double), typeof(dSpinner),
         new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                       null, null, false, UpdateSourceTrigger.PropertyChanged));

      /// <summary>
      /// Precision is the digit count put after "F" in the format string used when the text is
      /// rewritten on focus loss; default 1.
      /// </summary>
      public static readonly DependencyProperty PrecisionProperty =
         DependencyProperty.Register("Precision", typeof(int), typeof(dSpinner),
         new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                       null, null, false, UpdateSourceTrigger.PropertyChanged));

      #endregion
      public string dUnits
      {
         get { return (string)GetValue(dUnitsProperty); }
         set { SetValue(dUnitsProperty, value); }
      }

      public static void SetdUnits(dSpinner element, string value)
      {
         element.SetValue(dUnitsProperty, value);
      }

      public static string GedtUnits(dSpinner element, string value)
      {
         return (string)element.GetValue(dUnitsProperty);
      }

      public double dUpperBound
      {
         get { return (double)GetValue(dUpperBoundProperty); }
         set { SetValue(dUpperBoundProperty, value); }
      }

      public static void SetUpperBound(dSpinner element, double value)
      {
         element.SetValue(dUpperBoundProperty, value);
      }

      public static double GetUpperBound(dSpinner element, double value)
      {
         return (double)element.GetValue(dUpperBoundProperty);
      }

      public double dLowerBound
      {
         get { return (double)GetValue(dLowerBoundProperty); }
         set { SetValue(dLowerBoundProperty, value); }
      }

      public static void SetLowerBound(dSpinner element, double value)
      {
         element.SetValue(dLowerBoundProperty, value);
      }

      public static double GetLowerBound(dSpinner element, double value)
      {
         return (double)element.GetValue(dLowerBoundProperty);
      }

      public double dValue
      {
         get { return (double)GetValue(dValueProperty); }
         set { SetValue(dValueProperty, value); }
      }

      public static void SetSpinnerValue(dSpinner element, double value)
      {
         element.SetValue(dValueProperty, value);
      }

      public static double GetSpinnerValue(dSpinner element, double value)
      {
         return (double)element.GetValue(dValueProperty);
      }

      public double dIncrement
      {
         get { return (double)GetValue(dIncrementProperty); }
         set { SetValue(dIncrementProperty, value); }
      }

      public static void SetSpinnerIncrement(dSpinner element, double value)
      {
         element.SetValue(dIncrementProperty, value);
      }

      public static double GetSpinnerIncrement(dSpinner element, double value)
      {
         return (double)element.GetValue(dIncrementProperty);
      }

      public int Precision
      {
         get { return (int)GetValue(PrecisionProperty); }
         set { SetValue(PrecisionProperty, value); }
      }

      public static void SetSpinnerPrecision(dSpinner element, int value)
      {
         element.SetValue(PrecisionProperty, value);
      }

      public static int GetSpinnerPrecision(dSpinner element, int value)
      {
         return (int)element.GetValue(PrecisionProperty);
      }

      public dSpinner()
      {
         // Loads the XAML, creating SliderCtrl used by the key handler.
         InitializeComponent();
      }

      /// <summary>
      /// Same forwarding as in Spinner: the named RepeatButton's command runs once per key press,
      /// and Up or Down is marked handled whether or not the button was found.
      /// </summary>
      private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         if (e.Key == Key.Up)
         {
            RepeatButton repeatButton = SliderCtrl.Template.FindName("IncrementButton",
               SliderCtrl) as RepeatButton;
            if (repeatButton != null)
            {
               repeatButton.Command.Execute(null);
            }

            e.Handled = true;
         }
         else if (e.Key == Key.Down)
         {
            RepeatButton repeatButton = SliderCtrl.Template.FindName("DecrementButton",
               SliderCtrl) as RepeatButton;
            if (repeatButton != null)
            {
               repeatButton.Command.Execute(null);
            }

            e.Handled = true;
         }
      }

      /// <summary>
      /// Example: bounds 0 and 5, Precision 2, text "7.456" gives "5.00"; text "3.14159" gives
      /// "3.14". Parsing and formatting use the current culture, and text that fails to parse is
      /// left unchanged because every exception is caught.
      /// </summary>
      private void TextBox_LostFocus(object sender, RoutedEventArgs e)
      {
         TextBox textBox = sender as TextBox;
         if (textBox == null)
            return;

         string str = textBox.Text.Trim();
         try
         {
            double iVal = double.Parse(str);

            // The lower bound is checked first, so with dLowerBound above dUpperBound every value
            // ends at dUpperBound.
            if (iVal < dLowerBound)
               iVal = dLowerBound;
            if (iVal > dUpperBound)
               iVal = dUpperBound;

            string pStr = string.Format("F{0:D}", Precision);
            textBox.Text = iVal.ToString(pStr);
         }
         catch (Exception)
         {
         }
      }
   }
}
