/*
 * Exposes the plugin's GraphEditorControl through IGraphControl. The constructor only stores the
 * device id, calibration mode and host. The control is created on the first GetWPFControl call and
 * reused after that. Its OnGraphModified events are re-raised with this object as sender until
 * Dispose unhooks and disposes the control.
 */
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GraphEditor;
using obviro.mm.avt.GraphEditor.Interfaces;
using System;
using System.Windows.Controls;

namespace obviro.mm.avt.GraphEditorPlugin.View
{
    internal class GraphControl : IGraphControl, IDisposable
    {
        private IGraphEditorHost _graphEditorHost = null;
        private GraphEditorPlugin.View.Controls.GraphEditorControl _graphEditorControl;
        private CALIBRATION_MODE _calMode;
        private uint _deviceId;

        public GEResult GetWPFControl(out Control graphControl)
        {
            if (_graphEditorControl == null)
            {
                // Built lazily, so a GraphControl that is never asked for its control never
                // creates one.
                _graphEditorControl = new GraphEditorPlugin.View.Controls.GraphEditorControl(_deviceId, _calMode, _graphEditorHost, null);
                //hook up events
                _graphEditorControl.OnGraphModified += _graphEditorControl_OnGraphModified;
            }

            graphControl = _graphEditorControl;

            // A new default GEResult is returned on every call; no failure result is produced
            // here.
            return new GEResult();
        }

        public event EventHandler<BaseGraphModifiedEventArgs> OnGraphModified;

        public void Dispose()
        {
            // Does nothing when the control was never created.
            if (_graphEditorControl != null)
            {
                //unhook the events
                _graphEditorControl.OnGraphModified -= _graphEditorControl_OnGraphModified;
                _graphEditorControl.Dispose();
            }
        }
        #region Constructor

        public GraphControl(uint deviceId, CALIBRATION_MODE calMode, IGraphEditorHost graphEditorHost)
        {
            _deviceId = deviceId;
            _calMode = calMode;
            _graphEditorHost = graphEditorHost;
        }

        #endregion

        #region Events
        /// <summary>
        /// Re-raises the inner control's event with this wrapper as sender and the original
        /// arguments.
        /// </summary>
        private void _graphEditorControl_OnGraphModified(object sender, BaseGraphModifiedEventArgs e)
        {
            if (OnGraphModified != null)
                OnGraphModified(this, e);
        }

        #endregion
    }
}
