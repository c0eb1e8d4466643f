/*
 * Two overloads return a path visualizer control, built either from codec name, ID and version
 * strings or from an ADIECodecInfo list, and each returns a bool.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin
{
    public interface IPathVisualizerController
    {
        bool GetPathVisualizerControl(string externalCodecName, string codecId, string codecVersion, out UserControl pathVisualizerControl);
        bool GetPathVisualizerControl(List<ADIECodecInfo> adieCodecInfoList, out UserControl pathVisualizerControl);
    }
}
