/*
 * Shows a terminal view control in a scrolling window centred on screen and shrinks the window to
 * fit a shorter control. It closes when the control signals or the Close button is clicked,
 * unhooking and closing the control first.
 */
using System;

using System.Windows.Controls;
using System.Windows;

using System.ComponentModel.Composition;

namespace OBPM.OBPMView.StatisticsViewControls
{
    /// <summary>
    /// Interaction logic for UserControlHolder.xaml
    /// </summary>
    public partial class UserControlHolder : Window
    {
        #region Constants

        const int BUFFER_HEIGHT = 35;

        #endregion

        #region Private Variables        

        TerminalViewControl m_TerminalViewControl = null;

        #endregion

        #region Constructor
        public UserControlHolder(UserControl userctrl)
        {
            InitializeComponent();

            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            // A direct cast, so a user control of another type throws here; a null one skips all
            // setup.
            m_TerminalViewControl = (TerminalViewControl)userctrl;

            if (m_TerminalViewControl != null)
            {
                m_TerminalViewControl.eventNotifyUserctrlClose += new Action(On_CloseForm);
                m_userCtlScrlViewer.Content = userctrl;
                // To Change Window Height
                if (userctrl.Height < this.Height)
                {
                    // A control 200 high in a 400-high window gives a first row of 200 and a
                    // window height of 270.
                    m_gridMain.RowDefinitions[0].Height = new System.Windows.GridLength(userctrl.Height);
                    this.Height = userctrl.Height + 70;
                }
            }
        }

        #endregion

        #region UI Events

        /// <summary>
        /// To Close Form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            On_CloseForm();
        }

        private void On_CloseForm()
        {
            {
                if (m_TerminalViewControl != null)
                {
                    // A new delegate for the same method and target equals the one added, so this
                    // removal works.
                    m_TerminalViewControl.eventNotifyUserctrlClose -= new Action(On_CloseForm);
                    m_TerminalViewControl.Close();
                }
                this.Close();
            }
        }

        #endregion
    }
}
