// Stands in for the MaterialDesignThemes / MaterialDesignColors library: our own minimal code,
// written from the launcher's uses in src/MainWindow.xaml(.cs); the README names it.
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
        public static IDictionary<object, Color> Lookup { get; } = new Dictionary<object, Color>
        {
            { PrimaryColor.BlueGrey, Color.FromRgb(0x60, 0x7D, 0x8B) },
            { SecondaryColor.Blue, Color.FromRgb(0x44, 0x8A, 0xFF) },
        };
    }
}
