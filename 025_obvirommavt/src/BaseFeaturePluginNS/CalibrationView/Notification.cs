/*
 * Pairs a notification name and message with a small icon image built once at construction. The
 * image is 18 by 18, uses the message as its tooltip, and picks a bundled icon for the error and
 * deprecation names.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
    //Class for notifications
    public class Notification
    {
        public string Message { get; set; }
        public string Name { get; set; }
        private Image m_NotificationImage;
        public Image NotificationImage
        {
            get
            {
                return this.m_NotificationImage;
            }
        }
        public Notification(string notificationName, string msg)
        {
            Message = msg;
            Name = notificationName;
            // The image is built only here, so later changes to Message or Name do not reach its
            // tooltip or icon.
            CreateNotificationImg(notificationName, msg);
        }

        private void CreateNotificationImg(string notificationName, string notificationMsg)
        {
            BitmapImage bi3 = new BitmapImage();
            Image img = new Image();
            img.Name = notificationName;
            img.Width = 18;
            img.Height = 18;
            img.VerticalAlignment = VerticalAlignment.Center;
            img.Visibility = Visibility.Visible;
            img.Margin = new Thickness(4, 0, 0, 0);
            img.ToolTip = notificationMsg;
            switch (notificationName)
            {
                case "N_ERROR":
                    {
                        // BitmapImage properties must be set between BeginInit and EndInit; the
                        // relative pack URI points into the FP_Framework assembly's resources.
                        bi3.BeginInit();
                        bi3.UriSource = new Uri(@"/FP_Framework;component/Resources/error_ee3124_24x24.png", UriKind.Relative);
                        bi3.EndInit();
                    }
                    break;
                case "N_DEPRECATED":
                    {
                        bi3.BeginInit();
                        bi3.UriSource = new Uri(@"/FP_Framework;component/Resources/deprecation_24x24.png", UriKind.Relative);
                        bi3.EndInit();
                    }
                    break;
            }
            // UriSource stays null only when the name matched neither case, so any other name gets
            // an image with a tooltip but no picture.
            img.Source = bi3.UriSource != null ? bi3 : null;
            m_NotificationImage = img;
        }

    }
}
