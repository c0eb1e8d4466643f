/*
 * Hosts a three-screen topology workflow in one window by swapping which control fills
 * CurrentContentControl. The designer control is the home screen. Its add, edit and edit-unused
 * requests first refresh the adder or editor control with the chosen definition, then show that
 * control. When the adder or editor reports a result or a cancel, the window shows the designer
 * again and, if the event carries the needed definitions, hands them to the designer to add,
 * replace or update. All three controls share the one controller passed to the constructor and
 * live as long as the window, so Dispose detaches every handler before disposing each control.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version2
{
    /// <summary>
    /// Interaction logic for TopologyDesignerWindow.xaml
    /// </summary>
    public partial class TopologyDesignerWindow : QC.WPF.Controls.QWindow, IDisposable
    {
        /// <summary>
        /// Created once in the constructor and reused on every switch, so each screen keeps one
        /// instance between visits; RefreshContent is what resets the adder and editor before they
        /// are shown again.
        /// </summary>
        private TopologyDesignerControl _topologyDesignerControl;
        private TopologyAdderControl _topologyAdderControl;
        private TopologyEditorControl _topologyEditorControl;

        /// <summary>
        /// Each control gets the same controller, and the designer control is shown first; the
        /// events wired here are the only way the other screens hand control back to the designer.
        /// </summary>
        public TopologyDesignerWindow(ITopologyDesignerController topologyDesignerController)
        {
            InitializeComponent();

            #region TopologyDesignerControl
            _topologyDesignerControl = new TopologyDesignerControl(topologyDesignerController);
            _topologyDesignerControl.OnAddTopologyRequested += new EventHandler(TopologyDesignerControl_OnAddTopologyRequested);
            _topologyDesignerControl.OnEditTopologyRequested += new EventHandler<TopologyModifiedEventArgs>(TopologyDesignerControl_OnEditTopologyRequested);
            _topologyDesignerControl.OnEditUnusedTopologyRequested += new EventHandler<TopologyModifiedEventArgs>(TopologyDesignerControl_OnEditUnusedTopologyRequested);
            #endregion

            #region TopologyAdderControl
            _topologyAdderControl = new TopologyAdderControl(topologyDesignerController);
            _topologyAdderControl.OnTopologyAdded += new EventHandler<TopologyAddedEventArgs>(TopologyAdderControl_OnTopologyAdded);
            _topologyAdderControl.OnUnusedTopologyModified += new EventHandler<UnusedTopologyModifiedEventArgs>(TopologyAdderControl_OnUnusedTopologyModified);
            _topologyAdderControl.OnTopologyAdditionCancelled += new EventHandler(TopologyAdderControl_OnTopologyAdditionCancelled);
            #endregion

            #region TopologyEditorControl
            _topologyEditorControl = new TopologyEditorControl(topologyDesignerController);
            _topologyEditorControl.OnTopologyModified += new EventHandler<TopologyModifiedEventArgs>(TopologyEditorControl_OnTopologyModified);
            _topologyEditorControl.OnTopologyModificationCancelled += new EventHandler(TopologyEditorControl_OnTopologyModificationCancelled);
            #endregion

            CurrentContentControl.Content = _topologyDesignerControl;
        }

        #region UI Event Handlers

        #region TopologyDesignerControl event handlers

        private void TopologyDesignerControl_OnAddTopologyRequested(object sender, EventArgs e)
        {
            // Passing null asks the adder for a fresh entry, while the unused-topology handler
            // below passes an existing definition to the same control, so one adder instance
            // serves both flows.
            _topologyAdderControl.RefreshContent(null);
            CurrentContentControl.Content = _topologyAdderControl;
        }

        private void TopologyDesignerControl_OnEditTopologyRequested(object sender, TopologyModifiedEventArgs e)
        {
            // The area type travels with the definition so the editor and, later,
            // EditTopologyDefinition work on the same area.
            _topologyEditorControl.RefreshContent(e.TopologyDefinition, e.AreaType);
            CurrentContentControl.Content = _topologyEditorControl;
        }

        private void TopologyDesignerControl_OnEditUnusedTopologyRequested(object sender, TopologyModifiedEventArgs e)
        {
            _topologyAdderControl.RefreshContent(e.TopologyDefinition);
            CurrentContentControl.Content = _topologyAdderControl;
        }

        #endregion

        #region TopologyAdderControl event handlers

        private void TopologyAdderControl_OnTopologyAdded(object sender, TopologyAddedEventArgs e)
        {
            // The designer is shown again before the result is applied; a null definition returns
            // to the designer without adding anything.
            CurrentContentControl.Content = _topologyDesignerControl;
            if (e.TopologyDefinition != null)
            {
                _topologyDesignerControl.AddTopologyToDefinitions(e.TopologyDefinition);
            }
        }

        private void TopologyAdderControl_OnUnusedTopologyModified(object sender, UnusedTopologyModifiedEventArgs e)
        {
            CurrentContentControl.Content = _topologyDesignerControl;
            // A replacement needs both definitions: if either is null the designer is still shown,
            // but its definitions are left unchanged.
            if (e.OldTopologyDefinition != null && e.NewTopologyDefinition != null)
            {
                _topologyDesignerControl.ReplaceTopologyDefinition(e.OldTopologyDefinition, e.NewTopologyDefinition);
            }
        }

        private void TopologyAdderControl_OnTopologyAdditionCancelled(object sender, EventArgs e)
        {
            CurrentContentControl.Content = _topologyDesignerControl;
        }
        #endregion

        #region TopologyEditorControl event handlers

        private void TopologyEditorControl_OnTopologyModified(object sender, TopologyModifiedEventArgs e)
        {
            // As with an addition, a null definition just returns to the designer without changing
            // it.
            CurrentContentControl.Content = _topologyDesignerControl;

            if (e.TopologyDefinition != null)
            {
                _topologyDesignerControl.EditTopologyDefinition(e.TopologyDefinition, e.AreaType);
            }
        }

        private void TopologyEditorControl_OnTopologyModificationCancelled(object sender, EventArgs e)
        {
            CurrentContentControl.Content = _topologyDesignerControl;
        }

        #endregion

        /// <summary>
        /// Only closes the window; this handler does not call Dispose, so the controls stay
        /// subscribed until Dispose is called separately.
        /// </summary>
        private void CloseMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Removing handlers with newly created delegates works because delegates compare equal
            // when target and method match; each control is unhooked before it is disposed.
            _topologyDesignerControl.OnAddTopologyRequested -= new EventHandler(TopologyDesignerControl_OnAddTopologyRequested);
            _topologyDesignerControl.OnEditTopologyRequested -= new EventHandler<TopologyModifiedEventArgs>(TopologyDesignerControl_OnEditTopologyRequested);
            _topologyDesignerControl.OnEditUnusedTopologyRequested -= new EventHandler<TopologyModifiedEventArgs>(TopologyDesignerControl_OnEditUnusedTopologyRequested);
            _topologyDesignerControl.Dispose();

            _topologyAdderControl.OnTopologyAdded -= new EventHandler<TopologyAddedEventArgs>(TopologyAdderControl_OnTopologyAdded);
            _topologyAdderControl.OnUnusedTopologyModified -= new EventHandler<UnusedTopologyModifiedEventArgs>(TopologyAdderControl_OnUnusedTopologyModified);
            _topologyAdderControl.OnTopologyAdditionCancelled -= new EventHandler(TopologyAdderControl_OnTopologyAdditionCancelled);
            _topologyAdderControl.Dispose();

            _topologyEditorControl.OnTopologyModified -= new EventHandler<TopologyModifiedEventArgs>(TopologyEditorControl_OnTopologyModified);
            _topologyEditorControl.OnTopologyModificationCancelled -= new EventHandler(TopologyEditorControl_OnTopologyModificationCancelled);
            _topologyEditorControl.Dispose();
        }

        #endregion
    }
}
