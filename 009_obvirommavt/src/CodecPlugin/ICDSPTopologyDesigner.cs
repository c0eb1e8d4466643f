/*
 * Exposed through ICodecPlugin.CDSPTopologyDesignerHandle, this contract returns a topology
 * designer control for a CodecBlocks value and returns topology definitions as strings through out
 * parameters.
 */
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin
{
    public interface ICDSPTopologyDesigner
    {
        void GetTopologyDesignerWindow(CodecBlocks codecBlock, out UserControl ucTopologyDesigner);
        void GetTopologyDefinition(out string xmlTopoDefinition);
        void GetCustomTopologyDefinition(out string xmlCustomTopoDefinition);
    }
}
