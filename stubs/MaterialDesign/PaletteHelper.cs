// Stands in for the MaterialDesignThemes / MaterialDesignColors library: our own minimal code,
// written from the launcher's uses in src/MainWindow.xaml(.cs). See README.md.
using System;
using System.Windows;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public class PaletteHelper
    {
        internal const string PaperKey = "MaterialDesignPaper";
        internal const string BodyKey = "MaterialDesignBody";
        internal const string PrimaryHueDarkBrushKey = "PrimaryHueDarkBrush";

        /// <summary>
        /// Puts the theme's brushes into the current application's resources, replacing any
        /// earlier ones, so DynamicResource references to these keys follow.
        /// </summary>
        public void SetTheme(ITheme theme)
        {
            if (theme == null)
            {
                throw new ArgumentNullException(nameof(theme));
            }
            Application application = Application.Current;
            if (application == null)
            {
                throw new InvalidOperationException("SetTheme needs a running Application (Application.Current is null).");
            }
            ResourceDictionary resources = application.Resources;
            resources[PaperKey] = CreateBrush(theme.Paper);
            resources[BodyKey] = CreateBrush(theme.Body);
            resources[PrimaryHueDarkBrushKey] = CreateBrush(theme.PrimaryDark);
        }

        private static SolidColorBrush CreateBrush(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
    }
}
