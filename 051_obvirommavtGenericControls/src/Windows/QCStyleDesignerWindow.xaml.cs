#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;

#endregion // Using Directives

namespace obviro.mm.avt.GenericControls.Windows
{
    #region QCStyleDesignerWindow

    /// <summary>
    /// Generic WPF Window to use for editing a generic control.
    /// </summary>
    public partial class QCStyleDesignerWindow : QC.WPF.Controls.QWindow
    {
        /// <summary>
        /// Constructor : accepts a user control as a parameter
        /// Initializes the window
        /// </summary>
        public QCStyleDesignerWindow(string title, Control userControl, double width, double height)
            : this(title, userControl, false)
        {
            // Width and Height are set after the chained constructor has run, so they override
            // nothing there; SizeToContent stays at its default, so these fixed sizes apply.
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Constructor : accepts a user control as a parameter
        /// Initializes the window
        /// </summary>
        public QCStyleDesignerWindow(string title, Control userControl, double width, double height, bool isMenuVisible)
            : this(title, userControl, isMenuVisible)
        {
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Constructor : accepts a user control as a parameter
        /// Initializes the window
        /// </summary>
        public QCStyleDesignerWindow(string title, Control userControl)
            : this(title, userControl, false)
        {
            // Without fixed sizes the window fits itself to the hosted control and the menu.
            this.SizeToContent = SizeToContent.WidthAndHeight;
        }

        /// <summary>
        /// Constructor : accepts a user control as a parameter
        /// Initializes the window
        /// </summary>
        public QCStyleDesignerWindow(string title, Control userControl, bool isMenuVisible)
        {
            // Must run first: dockPanel and FileMenu are null until the XAML is loaded.
            InitializeComponent();
            this.Title = title;
            // A WPF element can have only one logical parent, so a control still hosted elsewhere
            // cannot be added here. A null control is not guarded against here, unlike in
            // DesignerWindow.
            this.dockPanel.Children.Add(userControl);
            // Collapsed rather than Hidden, so the hidden menu takes no space in the layout.
            FileMenu.Visibility = isMenuVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void CloseMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Closed Event
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            // Detaching the hosted control when the window closes leaves it without a parent, so
            // the same instance can be shown in a new window.
            this.dockPanel.Children.Clear();
        }
    }
    #endregion // QCStyleDesignerWindow
}
