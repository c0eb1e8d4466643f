/*
 * Hosts a topology editor in a window and picks the designer generation from
 * topologyDesignerVersion: 0 uses the Version1 editor and 1 uses the Version2 editor. Any other
 * value leaves the window empty. The chosen editor gets the controller and is loaded with the
 * definition and area through RefreshContent. The window closes when the editor reports either a
 * modification or a cancellation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.ObteRa.DnDDesigners;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using QC.WPF.Controls;

namespace QACT.QACTView.DnDTopologyViewControls
{
    /// <summary>
    /// Interaction logic for EditTopologyWindow.xaml
    /// </summary>
    public partial class EditTopologyWindow : QWindow
    {
        public EditTopologyWindow(ITopologyDesignerController topologyDesignerController, AREA area,
            ITopologyDefinition tdef, uint topologyDesignerVersion)
        {
            InitializeComponent();

            if (topologyDesignerVersion == 0)
            {
                // Both branches wire the editor the same way, so a change to one editor's setup
                // must be repeated in the other.
                obviro.mm.avt.ObteRa.DnDDesigners.Version1.TopologyEditorControl ctrl = new obviro.mm.avt.ObteRa.DnDDesigners.Version1.TopologyEditorControl(topologyDesignerController);
                ctrl.OnTopologyModified += new EventHandler<TopologyModifiedEventArgs>(m_ctrl_OnTopologyModified);
                ctrl.OnTopologyModificationCancelled += new EventHandler(m_ctrl_OnTopologyModificationCancelled);
                ctrl.RefreshContent(tdef, area);
                ContentControl.Content = ctrl;
            }
            else if(topologyDesignerVersion == 1)
            {
                obviro.mm.avt.ObteRa.DnDDesigners.Version2.TopologyEditorControl ctrl = new obviro.mm.avt.ObteRa.DnDDesigners.Version2.TopologyEditorControl(topologyDesignerController);
                ctrl.OnTopologyModified += new EventHandler<TopologyModifiedEventArgs>(m_ctrl_OnTopologyModified);
                ctrl.OnTopologyModificationCancelled += new EventHandler(m_ctrl_OnTopologyModificationCancelled);
                ctrl.RefreshContent(tdef, area);
                ContentControl.Content = ctrl;
            }
        }

        private void m_ctrl_OnTopologyModificationCancelled(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The event arguments are not read, so a modification and a cancellation both just close
        /// the window.
        /// </summary>
        private void m_ctrl_OnTopologyModified(object sender, TopologyModifiedEventArgs e)
        {
            Close();
        }
    }
}
