/*
 * Controller-side counterpart of ICDSPTopologyDesigner. The window getter gains an overload that
 * also takes a topology definition string, and an OpenDSP definition getter takes the place of the
 * custom one.
 */
using System.Windows.Controls;
using System.Windows;
namespace obviro.mm.avt.CodecPlugin
{
    public interface ICodecTopologyDesignerController
    {
        void GetTopologyDesignerWindow(CodecBlocks codecBlockType, out UserControl ucTopologyDesigner);
        void GetTopologyDesignerWindow(CodecBlocks codecBlockType, out UserControl ucTopologyDesigner, string xmlTopoDefinition);
        void GetTopologyDefinition(out string xmlTopoDefinition);
        void GetOpenDSPTopologyDefinition(out string xmlTopoDefinition);
    }
}
