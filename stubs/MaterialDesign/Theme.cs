// Stands in for the MaterialDesignThemes / MaterialDesignColors library: our own minimal code,
// written from the launcher's uses in src/MainWindow.xaml(.cs); the README names it.
using System;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>The colours that <see cref="PaletteHelper.SetTheme"/> puts into resources.</summary>
    public interface ITheme
    {
        /// <summary>Window background ("MaterialDesignPaper").</summary>
        Color Paper { get; }

        /// <summary>Text colour ("MaterialDesignBody").</summary>
        Color Body { get; }

        /// <summary>Dark shade of the primary colour ("PrimaryHueDarkBrush").</summary>
        Color PrimaryDark { get; }
    }

    /// <summary>A light or dark base: the paper and body colours.</summary>
    public sealed class BaseTheme
    {
        internal BaseTheme(Color paper, Color body)
        {
            Paper = paper;
            Body = body;
        }

        public Color Paper { get; }

        public Color Body { get; }
    }

    public sealed class Theme : ITheme
    {
        // How much of each channel the dark primary shade keeps.
        private const double DarkShadeFactor = 0.72;

        private Theme(Color paper, Color body, Color primaryDark)
        {
            Paper = paper;
            Body = body;
            PrimaryDark = primaryDark;
        }

        /// <summary>Dark base: dark grey paper, white text at 87% opacity.</summary>
        public static BaseTheme Dark { get; } = new BaseTheme(
            Color.FromRgb(0x30, 0x30, 0x30),
            Color.FromArgb(0xDD, 0xFF, 0xFF, 0xFF));

        public Color Paper { get; }

        public Color Body { get; }

        public Color PrimaryDark { get; }

        /// <summary>
        /// Builds a theme from a base and a primary colour. The secondary colour is accepted for
        /// the caller's shape; none of the resources this stand-in sets uses it.
        /// </summary>
        public static ITheme Create(BaseTheme baseTheme, Color primary, Color secondary)
        {
            return new Theme(baseTheme.Paper, baseTheme.Body, Darken(primary));
        }

        private static Color Darken(Color color)
        {
            return Color.FromArgb(
                color.A,
                (byte)Math.Round(color.R * DarkShadeFactor),
                (byte)Math.Round(color.G * DarkShadeFactor),
                (byte)Math.Round(color.B * DarkShadeFactor));
        }
    }
}
