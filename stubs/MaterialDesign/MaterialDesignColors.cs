// Stands in for the MaterialDesignThemes / MaterialDesignColors library: our own minimal code,
// written from the launcher's uses in src/MainWindow.xaml(.cs). See README.md.
using System.Collections.Generic;
using System.Windows.Media;

namespace MaterialDesignColors
{
    public enum PrimaryColor
    {
        BlueGrey,
    }

    public enum SecondaryColor
    {
        Blue,
    }

    public static class SwatchHelper
    {
        /// <summary>One lookup for both primary and secondary colour names.</summary>
        public static SwatchLookup Lookup { get; } = new SwatchLookup();
    }

    public sealed class SwatchLookup
    {
        internal SwatchLookup()
        {
        }

        public Color this[PrimaryColor color]
        {
            get
            {
                switch (color)
                {
                    case PrimaryColor.BlueGrey:
                        return Color.FromRgb(0x60, 0x7D, 0x8B);
                    default:
                        throw new KeyNotFoundException("No swatch for primary colour " + color + ".");
                }
            }
        }

        public Color this[SecondaryColor color]
        {
            get
            {
                switch (color)
                {
                    case SecondaryColor.Blue:
                        return Color.FromRgb(0x44, 0x8A, 0xFF);
                    default:
                        throw new KeyNotFoundException("No swatch for secondary colour " + color + ".");
                }
            }
        }
    }
}
