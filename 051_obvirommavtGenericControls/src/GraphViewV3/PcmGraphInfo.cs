/*
 * Describes one graph drawn from a PCM file: graph type, file name, sampling rate, lookup key and
 * line colour come from the constructor. TempFileName, GraphIndex, Visual and PointSeries keep
 * their defaults, null or 0, until a caller sets them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using obviro.mm.avt.GenericControls.GraphView;

namespace obviro.mm.avt.GenericControls.GraphViewV3
{
    public class PcmGraphInfo
    {
        public LINE_GRAPH_TYPE Type { get; set; }
        public string PcmFileName { get; set; }
        public uint SamplingRate { get; set; }
        public string TempFileName { get; set; }
        public int GraphIndex { get; set; }
        public string Key { get; set; }
        public Visual Visual { get; set; }
        public System.Windows.Media.Color LineGraphColor { get; set; }
        public IList<Point> PointSeries { get; set; }

        public PcmGraphInfo(LINE_GRAPH_TYPE type, string pcmFilename, uint samplingRate, string key, System.Windows.Media.Color lineGraphColor)
        {
            Type = type;
            PcmFileName = pcmFilename;
            SamplingRate = samplingRate;
            Key = key;
            LineGraphColor = lineGraphColor;
        }
    }
}
