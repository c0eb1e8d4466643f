/*
 * Shows a window that steps through quick-tip pages stored inside QACT.chm, listed by filename in
 * QuickTipCategory.xml beside the executable. The constructor builds the page URLs, advances the
 * tip index kept on the shared HelpWindowUtils instance and shows that page, so each new window
 * opens one tip further on. The previous and next buttons move the same index with wrap-around.
 * The check box writes the show-at-startup flag back to the shared instance, whose setter notifies
 * subscribers.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Xml;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Forms;
using System.Windows.Controls;
using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.HelpWindowUtilsNS
{
    public partial class TipsViewer : System.Windows.Window
    {
        TipUri uri;
        int tipMax;
        string tipDir;
        List<string> tipFiles;
        HelpWindowUtils _helpWindowUtils;

        public TipsViewer()
        {
            uri = new TipUri();
            uri.TipRichTextFile = "";
            tipFiles = new List<string>();
            string exeDir = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            // mk:@MSITStore: addresses a page inside a compiled help file, giving
            // <exeDir>\QACT.chm::/Tips\<filename> for each tip.
            tipDir = "mk:@MSITStore:" + exeDir + "\\QACT.chm::/Tips\\";
            _helpWindowUtils = HelpWindowUtils.GetInstance();

            InitializeComponent();

            CheckBoxShowQuickTipsAfterOpeningQACT.IsChecked = HelpWindowUtils.GetInstance().ShowQuickTip;

            try
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, external DTDs or entities named in the file are not fetched.
                document.XmlResolver = null;
                // The category file is looked up in the executable's folder.
                document.Load(System.IO.Path.Combine(exeDir, "QuickTipCategory.xml"));

                XmlNode root = document.DocumentElement;
                if (root != null)
                {
                    // Only direct Tip children of the root count; a Tip with a missing or empty
                    // filename is skipped.
                    XmlNodeList nodeList = root.SelectNodes("Tip");
                    foreach (XmlNode item in nodeList)
                    {
                        XmlNode fileNameItem = item.Attributes.GetNamedItem("filename");
                        if (fileNameItem != null)
                        {
                            String fileName = fileNameItem.Value;
                            if (fileName != "")
                            {
                                tipFiles.Add(tipDir + fileName);
                            }
                        }
                    }
                }

                tipMax = tipFiles.Count;
                if (tipMax <= 0)
                {
                    // Caught just below and rethrown wrapped, so code that constructs the window
                    // gets an exception instead of an empty viewer.
                    throw new Exception("No tip files found.");
                }

                // display next index, if idx is initialized to below 0, then it will just 
                // start with 0.
                _helpWindowUtils.ShowQuickTipIdx = _helpWindowUtils.ShowQuickTipIdx + 1;

                // Example with 5 tips: a stored index of 2 becomes 3; a stored index of 4 becomes
                // 5, and the check below wraps it to 0.
                if (_helpWindowUtils.ShowQuickTipIdx < 0)
                {
                    _helpWindowUtils.ShowQuickTipIdx = 0;
                }

                if (tipMax <= _helpWindowUtils.ShowQuickTipIdx)
                {
                    _helpWindowUtils.ShowQuickTipIdx = 0;
                }

                showPage();
            }
            catch (Exception ex)
            {
                // Any failure, the empty-list case included, escapes the constructor, so no window
                // is created.
                throw new Exception("Cannot load QuickTip category file, will not show QuickTips.\n" + ex.Message + ex.StackTrace);
            }
        }

        public void ClearAll()
        {
            if (browser != null)
            {
                browser.Dispose();
            }
        }

        #region helper_function

        private void showPage()
        {
            if (browser != null)
            {
                // Index 0 is labelled with the count, so with 5 tips index 0 shows "5 of 5" and
                // index 1 shows "1 of 5".
                tip_number.Text = (_helpWindowUtils.ShowQuickTipIdx == 0 ? tipMax : _helpWindowUtils.ShowQuickTipIdx).ToString()
                                  + " of " + tipMax.ToString();

                uri.TipWebAddress = tipFiles[_helpWindowUtils.ShowQuickTipIdx];
                browser.Navigate(new Uri(uri.TipWebAddress));
            }
        }
        #endregion
        #region interface_handler

        private void previousTipButtonClickHandler(object sender, RoutedEventArgs e)
        {
            // Moving back from index 0 wraps to the last tip, tipMax - 1.
            _helpWindowUtils.ShowQuickTipIdx = _helpWindowUtils.ShowQuickTipIdx - 1;
            if (_helpWindowUtils.ShowQuickTipIdx <= -1)
            {
                _helpWindowUtils.ShowQuickTipIdx = tipMax - 1;
            }
            showPage();
        }

        private void nextTipButtonClickHandler(object sender, RoutedEventArgs e)
        {
            // Moving past the last tip wraps to index 0.
            _helpWindowUtils.ShowQuickTipIdx = _helpWindowUtils.ShowQuickTipIdx + 1;
            if (_helpWindowUtils.ShowQuickTipIdx >= tipMax)
            {
                _helpWindowUtils.ShowQuickTipIdx = 0;
            }
            showPage();
        }

        private void DoShowQuickTipsAfterOpeningQACT(object sender, RoutedEventArgs e)
        {
            // Setting the property raises OnShowQuickTipStatusChanged on the shared instance.
            if (!_helpWindowUtils.ShowQuickTip)
            {
                _helpWindowUtils.ShowQuickTip = true;
            }
        }

        private void DontShowQuickTipsAfterOpeningQACT(object sender, RoutedEventArgs e)
        {
            if (_helpWindowUtils.ShowQuickTip)
            {
                _helpWindowUtils.ShowQuickTip = false;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Disposes the hosted browser when the window closes.
            ClearAll();
        }

        private void closeButtonClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion 

    }

    /// <summary>
    /// Holds the address that showPage navigates to.
    /// </summary>
    public class TipUri
    {
        public string TipWebAddress;
        public string TipRichTextFile;
    }
}
