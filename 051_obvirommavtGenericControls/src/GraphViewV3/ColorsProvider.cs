/*
 * Hands out distinct colors per graph name from a fixed palette. Each name lazily gets its own
 * copy of the palette; colors are taken from the front and released ones go to the back. A reset
 * restores the full palette for a name. One shared instance is reached through Instance, and every
 * operation locks one object so concurrent callers see consistent lists.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace obviro.mm.avt.GenericControls.GraphViewV3
{
    public class ColorsProvider
    {
        /// <summary>
        /// All available colors for each graph.
        /// </summary>
        public Dictionary<string, List<Color>> _availableColorsForGraph = new Dictionary<string, List<Color>>();

        /// <summary>
        /// Palette order decides handout order: a new graph's first request gets DarkKhaki, the
        /// second DarkViolet.
        /// </summary>
        private List<Color> _basicColors = new List<Color> { Colors.DarkKhaki,
                Colors.DarkViolet,
                Colors.HotPink,
                Colors.Brown,
                Colors.Green,
                Colors.DarkOrange,
                Colors.Magenta,
                Colors.DarkRed,
                Colors.Purple,
                Colors.ForestGreen,
                Colors.Cyan,
                Colors.Teal,
                Colors.Violet,
                Colors.Red,
                Colors.BlueViolet,
                Colors.DarkCyan,
                Colors.DeepPink,
                Colors.DarkGreen,
                Colors.DarkMagenta,
                Colors.Navy,
                Colors.SeaGreen,
                Colors.DarkGoldenrod
            };

        private object _lock = new object();

        private ColorsProvider()
        {
        }

        public Color? GetColorForGraph(string graphName)
        {
            lock (_lock)
            {
                List<Color> list;
                _availableColorsForGraph.TryGetValue(graphName, out list);
                // An unseen name gets its own copy of the palette, so taking colors for one graph
                // leaves the others untouched.
                if (list == null)
                {
                    list = _availableColorsForGraph[graphName] = new List<Color>(_basicColors);
                }

                // Null comes back once all 22 palette colors are taken and none have been
                // released.
                if (list.Count == 0)
                {
                    return null;
                }

                var result = list[0];
                list.Remove(result);
                return result;
            }
        }

        public void ReleaseColor(string graphName, Color color)
        {
            lock (_lock)
            {
                List<Color> list;
                _availableColorsForGraph.TryGetValue(graphName, out list);
                // A name that has never requested a color is ignored.
                if (list == null)
                {
                    return;
                }

                // Appending puts the color behind those still available, so it is handed out again
                // only after them.
                list.Add(color);
            }
        }

        public void ResetColorsForGraph(string graphName)
        {
            lock (_lock)
            {
                // Overwriting the list drops every taken or released state for this name.
                _availableColorsForGraph[graphName] = new List<Color>(_basicColors);
            }
        }

        public static ColorsProvider Instance = new ColorsProvider();
    }
}
