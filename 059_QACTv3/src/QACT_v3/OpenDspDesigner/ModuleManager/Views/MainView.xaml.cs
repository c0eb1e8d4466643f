/*
 * Runs a module manager dialog. The constructor fetches module content from the controller, then
 * either restores state from cache or loads that content, and shows the generate-files button and
 * proc ID list only when proc IDs are supported. The dialog and GetAMDBSessionData share state
 * through the ModuleManager singleton, so session data reflects what the dialog left there. OK
 * sets a true dialog result and, when proc IDs are supported, writes the data back to cache.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using Microsoft.Win32;
using QACT_v3.OpenDspDesigner.ModuleManager;
using obviro.mm.avt.Diagnostics.Logging;
using System.Xml.Serialization;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.Serialization.Json;
using QACT_v3.OpenDspDesigner;
using obviro.mm.avt.QACT.Controller;
using System.Windows.Forms;
using obviro.mm.avt.HelpWindowUtilsNS;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : Window
    {
        ModuleManager ModuleObject; 

        public MainView(obviro.mm.avt.QACT.Controller.IAMDBManager amdbController, Boolean offline, UInt32 major, UInt32 minor, XmlNode dspDesignerInfoNode, string filepath)
        {
            Byte[] contents;
            amdbController.GetAmdbObviroModuleContent(out contents);
            Byte[] contents_custom;
            amdbController.GetAmdbCustomModuleContent(out contents_custom);

            // Version info and the controller are set on the singleton before IsProcIDSupported is
            // queried.
            ModuleObject = ModuleManager.GetInstance();
            ModuleObject.InitAMDBVersionInfo(major, minor, dspDesignerInfoNode);
            ModuleObject.SetController(amdbController, offline);
            // Cached data is used only when proc IDs are supported and cached data exists.
            // Otherwise the controller content is loaded and, with proc IDs, updated from
            // filepath.
            if (ModuleObject.IsProcIDSupported() && ModuleManager.DataCached())
            {
                    ModuleObject.Updatefromcache(filepath);
            }
            else
            {
                ModuleObject.SetQCModuleContent(contents);
                ModuleObject.SetCustomModuleContent(contents_custom);
                if (ModuleObject.IsProcIDSupported())
                {
                    ModuleObject.UpdateProcID(filepath);
                }
            }

            // InitializeComponent must run before Ok_but, GenFiles_but or ProcId_cmb is touched,
            // because it creates those controls.
            this.InitializeComponent();
            // OK is enabled only in offline mode.
            this.Ok_but.IsEnabled = offline;
            if (ModuleObject.IsProcIDSupported())
            {
                this.GenFiles_but.Visibility = System.Windows.Visibility.Visible;
                this.ProcId_cmb.Visibility = System.Windows.Visibility.Visible;

                List<string> proclist = ModuleObject.GetProcIDList();

                foreach (string procname in proclist)
                {
                    ProcId_cmb.Items.Add(procname);
                }
                ProcId_cmb.SelectedIndex = 0;
            }
            else
            {
                this.GenFiles_but.Visibility = System.Windows.Visibility.Hidden;
                this.ProcId_cmb.Visibility = System.Windows.Visibility.Hidden;
            }
            
             

        }

        /// <summary>
        /// When the window is shown as a dialog, setting DialogResult closes it; the cache update
        /// still runs afterwards when proc IDs are supported.
        /// </summary>
        private void On_OK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            if (ModuleObject.IsProcIDSupported())
            {
                ModuleObject.UpdatedataToCache();
            }
        }
        private void On_Cancel(object sender, RoutedEventArgs e)
        {
        }
        void OnClose(object sender, System.EventArgs e)
        {
           

        }
        private void UserGuid_Click(object sender, RoutedEventArgs e)
        {
            string content = "DSPModuleManager_Global";
            HelpWindowUtils.GetInstance().ShowHelpWindow(content);
        }
        #region API

        /// <summary>
        /// Fetches the singleton again, then returns the default proc's content when proc IDs are
        /// supported, or the whole session content otherwise.
        /// </summary>
        internal void GetAMDBSessionData(out List<byte> qcContent, out List<byte> custContent)
        {
            ModuleObject = ModuleManager.GetInstance();
            if (ModuleObject.IsProcIDSupported())
            {
                uint default_ProcID = ModuleObject.GetDefaultProcID();
                ModuleObject.GetAMDBSessionDataforProcID(default_ProcID, out qcContent, out custContent);
            }
            else
            { 
                ModuleObject.GetAMDBSessionData(out qcContent, out custContent);
            }
        }

        #endregion API

        protected void AMDB_Help_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            string content = "DSPModuleManager_Global";
            HelpWindowUtils.GetInstance().ShowHelpWindow(content);
        }

        private void On_GenerateFiles(object sender, RoutedEventArgs e)
        {
            // The proc is looked up by the name shown as the combo box's text.
            uint procID = ModuleObject.ProcIDfromName(ProcId_cmb.Text);
            ModuleObject.GenerateProcDepFile(procID);
        }

    }
}
