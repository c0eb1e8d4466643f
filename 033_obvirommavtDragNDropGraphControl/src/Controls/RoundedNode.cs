using System;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.DragNDropGraphControl.Controls
{
    /// <summary>
    /// A drag and drop node drawn with rounded corners; otherwise it looks and behaves like
    /// DragNDropBaseNode.
    /// </summary>
    public class RoundedNode : DragNDropBaseNode
    {
        // Name of the node's outline in the BaseNode template (Themes/Generic.xaml)
        private const string NODE_BORDER_NAME = "NodeBorder";

        // Radius of the rounded corners
        private const double CORNER_RADIUS = 10;

        /// <summary>
        /// CTOR that takes an Guid. Used for state restore of existing nodes on load
        /// </summary>
        public RoundedNode(Guid nodeGuid) : base(nodeGuid)
        {
        }

        /// <summary>
        /// Rounds the corners of the template's outline
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Border nodeBorder = GetTemplateChild(NODE_BORDER_NAME) as Border;
            if (nodeBorder != null)
            {
                nodeBorder.CornerRadius = new CornerRadius(CORNER_RADIUS);
            }
        }
    }
}
