/*
 * Hosts a caller-supplied control in the window's dock panel, titled and sized by whichever
 * constructor is used. Every constructor ends up in the (title, control, isMenuVisible) one, which
 * loads the XAML, sets the title, adds the control and shows or collapses the file menu. The sized
 * overloads then set an explicit width and height, while the two-argument overload sizes the
 * window to its content. After construction, callers can add, remove, locate or swap controls in
 * the same panel.
 */
#region Using Directives

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

#endregion // Using Directives

namespace obviro.mm.avt.GenericControls.Windows
{
    #region DesignerWindow

    /// <summary>
    /// Interaction logic for DesignerWindow.xaml
    /// </summary>
    public partial class DesignerWindow : Window
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public DesignerWindow(string title, Control userControl, double width, double height)
            : this(title, userControl, false)
        {
            // Runs after the chained constructor has loaded the XAML, so these sizes replace any
            // set in markup.
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DesignerWindow(string title, Control userControl, double width, double height, bool isMenuVisible)
            : this(title, userControl, isMenuVisible)
        {
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DesignerWindow(string title, Control userControl)
            : this(title, userControl, false)
        {
            // With no size given, the window grows to fit the hosted control in both directions.
            this.SizeToContent = SizeToContent.WidthAndHeight;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DesignerWindow(string title, Control userControl, bool isMenuVisible)
        {
            // Must come first, because dockPanel and FileMenu are only created here.
            InitializeComponent();
            this.Title = title;
            // A null control leaves the panel empty; AddUserControl can fill it later.
            if (userControl != null)
                this.dockPanel.Children.Add(userControl);
            // Collapsed, unlike Hidden, frees the menu's layout space.
            FileMenu.Visibility = isMenuVisible ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        /// <summary>
        /// Add user control
        /// </summary>
        /// <param name="userControl"></param>
        public void AddUserControl(UIElement userControl)
        {
            this.dockPanel.Children.Add(userControl);
        }

        /// <summary>
        /// remove user control
        /// </summary>
        /// <param name="userControl"></param>
        public void RemoveUserControl(UIElement userControl)
        {
            this.dockPanel.Children.Remove(userControl);
        }

        private void CloseMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Get contorl index
        /// </summary>
        /// <param name="userControl"></param>
        /// <returns></returns>
        public int GetControlIndex(Control userControl)
        {
            // Returns -1 when the control is not a child of the panel.
            return this.dockPanel.Children.IndexOf(userControl);
        }

        /// <summary>
        /// Remove the Control from the dockpanel and add the new control
        /// </summary>
        /// <param name="oldToNewUCMap"></param>
        public void RefreshControl(KeyValuePair<Control, Control> oldToNewUCMap)
        {
            // If the old control is not in the panel, nothing is removed but the new one is still
            // added, always at the end of the children rather than the old position.
            this.dockPanel.Children.Remove(oldToNewUCMap.Key);
            this.dockPanel.Children.Add(oldToNewUCMap.Value);
        }
    }
    #endregion
}
