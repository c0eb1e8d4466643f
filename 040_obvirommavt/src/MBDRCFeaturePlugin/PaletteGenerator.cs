using System.Windows.Media;

namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    /// <summary>
    /// The colour of each band, shared by the band panels, the frequency tuner and the DRC graph
    /// so that one band has one colour everywhere. Band numbers past the palette wrap around.
    /// </summary>
    internal static class PaletteGenerator
    {
        private static readonly Color[] s_palette = new Color[]
        {
            Color.FromRgb(0x1F, 0x77, 0xB4),
            Color.FromRgb(0xFF, 0x7F, 0x0E),
            Color.FromRgb(0x2C, 0xA0, 0x2C),
            Color.FromRgb(0xD6, 0x27, 0x28),
            Color.FromRgb(0x94, 0x67, 0xBD),
            Color.FromRgb(0x8C, 0x56, 0x4B),
            Color.FromRgb(0xE3, 0x77, 0xC2),
            Color.FromRgb(0x7F, 0x7F, 0x7F),
        };

        public static Color GetPalette(int index)
        {
            int count = s_palette.Length;
            return s_palette[((index % count) + count) % count];
        }
    }
}
