/*
 * Shows text in a TextBlock and swaps in a TextBox when it is double-clicked. Enter keeps the
 * typed text and Escape restores the text from before the edit. Leaving the box commits its text
 * and raises OnTextModified with the old and new text. The Text dependency property keeps both
 * inner controls in step.
 */
using System;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace obviro.mm.avt.GenericControls.Editors
{
    public class EditableTextControl : ContentControl
    {
        private TextBlock textBlockControl;
        private TextBox textBoxControl;
        /// <summary>
        /// This CLR setter updates the inner controls, but bindings set the dependency property
        /// directly, which is why OnTextPropertyChanged repeats the copy.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
                textBlockControl.Text = value;
                textBoxControl.Text = value;
            }
        }

        /// <summary>
        /// Holds the text from the start of the current edit. Escape restores it, and
        /// OnTextModified reports it as the old value.
        /// </summary>
        private string _previousText = "";

        public EditableTextControl()
        {
            textBlockControl = new TextBlock();
            textBlockControl.TextWrapping = TextWrapping.Wrap;
            // Handled on MouseDown so that ClickCount can pick out the second click of a double
            // click.
            textBlockControl.MouseDown += new MouseButtonEventHandler(TextBlock_MouseDoubleClick);

            textBoxControl = new TextBox();
            textBoxControl.KeyDown += new KeyEventHandler(TextBox_KeyDown);
            textBoxControl.LostFocus += new RoutedEventHandler(TextBox_LostFocus);
            Content = textBlockControl;
            Loaded += EditableTextControl_Loaded;
        }

        void EditableTextControl_Loaded(object sender, RoutedEventArgs e)
        {
            textBlockControl.Text = Text;
            textBoxControl.Text = Text;
        }
        public void StartEditing()
        {
            Content = textBoxControl;
            _previousText = Text;
            textBoxControl.Focus();
            textBoxControl.SelectAll();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        
        {
            // Marking the key handled stops Enter and Escape from also reaching parent controls.
            if (e.Key == Key.Enter || e.Key == Key.Escape)
            {
                e.Handled = true;

                if (e.Key == Key.Escape)
                {
                    textBoxControl.Text = _previousText;
                }
                else
                {
                    Text = textBoxControl.Text;
                }

                Content = textBlockControl;
            }
        }

        /// <summary>
        /// Commits whatever the box holds and notifies listeners. That text then becomes the
        /// baseline for the next edit.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            textBlockControl.Text = textBoxControl.Text;
            
            Content = textBlockControl;

            Text = textBoxControl.Text;
            if (OnTextModified != null)
            {
                OnTextModified(this, new TextModifiedEventArgs(_previousText, Text)); 
            }
            _previousText = Text;
        }

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EditableTextControl), new PropertyMetadata(OnTextPropertyChanged));

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditableTextControl control = (EditableTextControl)d;
            control.textBlockControl.Text = (string)e.NewValue;
            control.textBoxControl.Text = (string)e.NewValue;
        }

        private void TextBlock_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                StartEditing();
            }
        }

        public static readonly DependencyProperty OnTextModifiedProperty = DependencyProperty.Register("OnTextModified", typeof(EventHandler), typeof(EditableTextControl), new PropertyMetadata());

        public event EventHandler<TextModifiedEventArgs> OnTextModified;
    }
}
