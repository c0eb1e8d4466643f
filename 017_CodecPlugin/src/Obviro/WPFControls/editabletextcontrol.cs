/*
 * Provides a label that switches to a text box for in-place editing. Double-clicking the label, or
 * calling StartEditing, hides the label, shows the text box and records the current Text as
 * _previousText. Pressing Enter, or focus leaving the box, copies the box's text into Text, the
 * label and the box, then raises OnTextModified with the old and new values. Pressing Escape
 * restores _previousText everywhere and raises no event. The Loaded handler sets up the initial
 * non-edit display from Text.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Obviro.WPFControls
{
    public partial class EditableTextControl : UserControl, INotifyPropertyChanged
    {
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Backing store for Text. It is registered with default metadata and no change callback,
        /// so setting Text by itself does not refresh the label or the box.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(EditableTextControl), new PropertyMetadata());


        public static readonly DependencyProperty OnTextModifiedProperty =
            DependencyProperty.Register("OnTextModified", typeof(EventHandler), typeof(EditableTextControl), new PropertyMetadata());



        public event EventHandler<TextModifiedEventArgs> OnTextModified;

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Holds the value shown before the current edit began. StartEditing and every commit
        /// refresh it, so it serves both as the fallback for Escape and as PreviousText in the next
        /// event.
        /// </summary>
        private string _previousText = "";

        public EditableTextControl()
        {
            InitializeComponent();
        }

        public void StartEditing()
        {
            this.labelControl.Visibility = Visibility.Hidden;
            this.textBoxControl.Visibility = Visibility.Visible;
            //Save the text that is currently displayed in text box as previous text
            _previousText = Text;
            this.textBoxControl.Focus();
            // Selecting all the text lets the first keystroke replace the whole value.
            this.textBoxControl.SelectAll();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox txtControl = sender as TextBox;
            // Only Enter and Escape end editing; other keys pass through unhandled. Marking the
            // event handled stops the key from routing any further.
            if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                this.labelControl.Visibility = Visibility.Visible;
                this.textBoxControl.Visibility = Visibility.Hidden;
                e.Handled = true;

                //If Escape key is pressed text box should render with previous text
                if (e.Key == Key.Escape)
                {
                    Text = _previousText;
                    labelControl.Content = _previousText;
                    textBoxControl.Text = _previousText;

                }
                else
                {
                    Text = txtControl.Text;
                    labelControl.Content = txtControl.Text;
                    textBoxControl.Text = txtControl.Text;

                    // Example: the previous text is "Gain" and the box holds "Gain2". Pressing
                    // Enter raises the event with ("Gain", "Gain2"), and "Gain2" then becomes the
                    // previous text.
                    if (OnTextModified != null)
                        OnTextModified(this, new TextModifiedEventArgs(_previousText, Text));
                    _previousText = Text;
                }
            }
        }

        /// <summary>
        /// Commits the same way Enter does, but raises OnTextModified every time focus leaves, even
        /// when the text is unchanged.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.labelControl.Visibility = Visibility.Visible;
            this.textBoxControl.Visibility = Visibility.Hidden;

            TextBox txtControl = sender as TextBox;
            Text = txtControl.Text;
            labelControl.Content = txtControl.Text;
            textBoxControl.Text = txtControl.Text;

            if (OnTextModified != null)
                OnTextModified(this, new TextModifiedEventArgs(_previousText, Text));
            _previousText = Text;
        }
        private void Label_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            StartEditing();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //Show Text in Label(Non-Edit Mode) on load
            textBoxControl.Text = Text;
            labelControl.Content = Text;
            labelControl.Visibility = Visibility.Visible;
            textBoxControl.Visibility = Visibility.Hidden;
        }

    }

    /// <summary>
    /// Carries the old and new text to OnTextModified handlers. It is read-only once constructed.
    /// </summary>
    public class TextModifiedEventArgs : EventArgs
    {
        private string _previousText;
        private string _newText;

        public string PreviousText
        {
            get { return _previousText; }
        }

        public string NewText
        {
            get { return _newText; }
        }

        public TextModifiedEventArgs(string previousText, string newText)
        {
            _previousText = previousText;
            _newText = newText;
        }
    }
}
