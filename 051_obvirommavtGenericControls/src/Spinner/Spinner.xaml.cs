/*
 * Code-behind for an integer spinner: dependency properties hold the value, step, bounds and unit
 * text, and two TextBox handlers add keyboard stepping and range clamping. Up and Down keys are
 * forwarded to the increment and decrement buttons inside the SliderCtrl template. Losing focus
 * clamps the typed number to LowerBound..UpperBound and writes it back to the text box.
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
   /// Interaction logic for Spinner.xaml
   /// </summary>
   public partial class Spinner : UserControl
   {
      #region Dependancy Properties
      /// <summary>
      /// Units and both bounds are registered as attached properties, but are reached only through
      /// the instance properties and the static helpers taking a Spinner.
      /// </summary>
      private static readonly DependencyProperty UnitsProperty =
         DependencyProperty.RegisterAttached("Units", typeof(string), typeof(Spinner),
         new PropertyMetadata(""));

      /// <summary>
      /// Defaults of int.MaxValue and int.MinValue mean no clamping happens until a bound is set.
      /// </summary>
      private static readonly DependencyProperty UpperBoundProperty =
         DependencyProperty.RegisterAttached("UpperBound", typeof(int), typeof(Spinner),
                                     new PropertyMetadata(int.MaxValue));

      private static readonly DependencyProperty LowerBoundProperty =
         DependencyProperty.RegisterAttached("LowerBound", typeof(int), typeof(Spinner),
                                     new PropertyMetadata(int.MinValue));

      /// <summary>
      /// Value binds two-way by default and pushes to its source on every change rather than on
      /// focus loss.
      /// </summary>
      public static readonly DependencyProperty ValueProperty =
                    DependencyProperty.Register("Value", typeof(int), typeof(Spinner),
                    new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                       null, null, false, UpdateSourceTrigger.PropertyChanged));

      /// <summary>
      /// Increment uses the same two-way, per-change binding as Value; the default step is 1.
      /// </summary>
      public static readonly DependencyProperty IncrementProperty =
         DependencyProperty.Register("Increment", typeof(int), typeof(Spinner),
         new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                       null, null, false, UpdateSourceTrigger.PropertyChanged));


      #endregion
      public string Units
      {
         get { return (string)GetValue(UnitsProperty); }
         set { SetValue(UnitsProperty, value); }
      }

      public static void SetUnits(Spinner element, string value)
      {
         element.SetValue(UnitsProperty, value);
      }

      public static string GetUnits(Spinner element, string value)
      {
         return (string)element.GetValue(UnitsProperty);
      }

      public int UpperBound
      {
         get { return (int)GetValue(UpperBoundProperty); }
         set { SetValue(UpperBoundProperty, value); }
      }

      public static void SetUpperBound(Spinner element, int value)
      {
         element.SetValue(UpperBoundProperty, value);
      }

      public static int GetUpperBound(Spinner element, int value)
      {
         return (int)element.GetValue(UpperBoundProperty);
      }

      public int LowerBound
      {
         get { return (int)GetValue(LowerBoundProperty); }
         set { SetValue(LowerBoundProperty, value); }
      }

      public static void SetLowerBound(Spinner element, int value)
      {
         element.SetValue(LowerBoundProperty, value);
      }

      public static int GetLowerBound(Spinner element, int value)
      {
         return (int)element.GetValue(LowerBoundProperty);
      }

      public int Value
      {
         get { return (int)GetValue(ValueProperty); }
         set { SetValue(ValueProperty, value); }
      }

      public static void SetSpinnerValue(Spinner element, int value)
      {
         element.SetValue(ValueProperty, value);
      }

      public static int GetSpinnerValue(Spinner element, int value)
      {
         return (int)element.GetValue(ValueProperty);
      }

      public int Increment
      {
         get { return (int)GetValue(IncrementProperty); }
         set { SetValue(IncrementProperty, value); }
      }

      public static void SetSpinnerIncrement(Spinner element, int value)
      {
         element.SetValue(IncrementProperty, value);
      }

      public static int GetSpinnerIncrement(Spinner element, int value)
      {
         return (int)element.GetValue(IncrementProperty);
      }

      /*Constructor*/
      public Spinner()
      {
         // Loads the XAML, which creates SliderCtrl used by the key handler.
         InitializeComponent();
      }

      /// <summary>
      /// Up and Down run the same command a click on the template's RepeatButton runs. The key is
      /// marked handled even when the button is not found, so the TextBox itself never acts on it.
      /// </summary>
      private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         if (e.Key == Key.Up)
         {
            // FindName searches the applied template, so this needs parts named IncrementButton
            // and DecrementButton; a missing or non-RepeatButton part gives null.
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
      /// Example: LowerBound 0, UpperBound 10 and text " 15 " becomes "10". Text that int.Parse
      /// rejects, such as empty or out-of-range input, is left unchanged because the exception is
      /// swallowed.
      /// </summary>
      private void TextBox_LostFocus(object sender, RoutedEventArgs e)
      {
         TextBox textBox = sender as TextBox;
         if (textBox == null)
            return;

         string str = textBox.Text.Trim();
         try
         {
            int iVal = int.Parse(str);
            // The lower bound is applied first, so if LowerBound exceeds UpperBound every value
            // ends at UpperBound.
            if (iVal < LowerBound)
               iVal = LowerBound;
            if (iVal > UpperBound)
               iVal = UpperBound;

            textBox.Text = iVal.ToString();
         }
         catch (Exception)
         {
         }
      }
   }
}
