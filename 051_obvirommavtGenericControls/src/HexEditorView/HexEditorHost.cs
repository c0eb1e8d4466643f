using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.GenericControls.HexEditorView
{
    /// <summary>
    /// Dialog in which the user edits raw bytes as hex text: two hex digits a byte, separated by
    /// blanks or line breaks. OK keeps the edit only when every entry is a valid byte;
    /// GetHexViewRawData then gives the edited bytes.
    /// </summary>
    public class HexEditorHost : Window
    {
        private readonly TextBox _hexTextBox;
        private List<byte> _rawData;

        public HexEditorHost(List<byte> rawData)
        {
            _rawData = new List<byte>(rawData);

            Title = "Hex Editor";
            Width = 520;
            Height = 360;

            _hexTextBox = new TextBox
            {
                AcceptsReturn = true,
                TextWrapping = TextWrapping.Wrap,
                FontFamily = new System.Windows.Media.FontFamily("Consolas"),
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Text = string.Join(" ", _rawData.Select(b => b.ToString("X2")))
            };

            Button okButton = new Button { Content = "OK", IsDefault = true, MinWidth = 70, Margin = new Thickness(4) };
            okButton.Click += OkButton_Click;
            Button cancelButton = new Button { Content = "Cancel", IsCancel = true, MinWidth = 70, Margin = new Thickness(4) };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);

            DockPanel root = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(_hexTextBox);
            Content = root;
        }

        /// <summary>
        /// The bytes as last accepted with OK (the original bytes until then).
        /// </summary>
        public List<byte> GetHexViewRawData()
        {
            return _rawData;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            List<byte> edited = new List<byte>();
            foreach (string entry in _hexTextBox.Text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                byte value;
                if (!byte.TryParse(entry, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                {
                    MessageBox.Show(this, "'" + entry + "' is not a byte in hex.", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                edited.Add(value);
            }
            _rawData = edited;
            DialogResult = true;
        }
    }
}
