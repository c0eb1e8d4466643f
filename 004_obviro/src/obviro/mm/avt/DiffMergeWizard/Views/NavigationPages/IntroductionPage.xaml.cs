using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.IO;
using obviro.mm.avt.GenericControls.Wizard;

namespace obviro.mm.avt.DiffMergeWizard.Views.NavigationPages
{
    /// <summary>
    /// This class represents the first wizard page.
    /// </summary>
    public partial class IntroductionPage : NavigationWizardPage
    {
        #region Properties
        /// <summary>
        /// Get full path on left side which is input in textbox on UI
        /// </summary>
        public String LeftAcdbFile
        {
            get
            {
                // Returns the raw text as typed, which is only checked when ValidateInput runs.
                return leftTextBox.Text;
            }
        }

        /// <summary>
        /// Get full path on right side which is input in textbox on UI
        /// </summary>
        public String RightAcdbFile
        {
            get
            {
                return rightTextBox.Text;
            }
        }
        #endregion Properties


        #region constructor
        /// <summary>
        /// Initializes a new instance of the IntroductionPage class.
        /// </summary>
        public IntroductionPage()
        {
            InitializeComponent();
            // Next is enabled from the start, so bad input is caught by ValidateInput rather than
            // by disabling the button.
            IsNextButtonEnabled = true;
        }
        #endregion constructor


        #region Interface methods
        /// <summary>
        /// Validates input information
        /// </summary>
        /// <param name="message">output parameter, error information</param>
        /// <returns>True or false</returns>
        internal bool ValidateInput(ref String message)
        {
            String leftFile = leftTextBox.Text;
            String rightFile = rightTextBox.Text;

            // Only the first failing check is reported. Text is appended, so any text the caller
            // already put in message is kept.
            if (String.IsNullOrEmpty(leftFile))
            {
                message += "Please input file to open on left side";
                return false;
            }
            if (String.IsNullOrEmpty(rightFile))
            {
                message += "Please input file to open on right side";
                return false;
            }

            // The existence checks run only after both paths are non-empty. A whitespace-only path
            // passes the empty check but fails File.Exists, so it gets the "no such file" message.
            if (!File.Exists(leftFile))
            {
                message += "There is no such file in this path: " + leftFile;
                return false;
            }

            if (!File.Exists(rightFile))
            {
                message += "There is no such file in this path: " + rightFile;
                return false;
            }

            return true;
        }
        #endregion Interface methods


        #region UI events handler
        /// <summary>
        /// Event handler when select path
        /// </summary>
        /// <param name="sender">Button</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                OpenFileDialog openFile = new OpenFileDialog();
                openFile.Filter = "Workspace files (*.qwsp)|*.qwsp";
                openFile.Title = "Open A File";

                // ShowDialog returns bool?, so comparing to true treats a null result the same as
                // cancel.
                if (openFile.ShowDialog() == true)
                {
                    Button btn = sender as Button;
                    // Both buttons share this handler and are told apart by their x:Name, so
                    // renaming either button in the XAML silently stops it filling a textbox.
                    if (btn.Name.Equals("leftButton"))
                        leftTextBox.Text = openFile.FileName;
                    else if (btn.Name.Equals("rightButton"))
                        rightTextBox.Text = openFile.FileName;
                }
            }
        }
        #endregion UI events handler
    }
}
