// Stands in for the MaterialDesignThemes / MaterialDesignColors library: our own minimal code,
// written from the launcher's uses in src/MainWindow.xaml(.cs); the README names it.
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
            ResourceDictionary resources = Application.Current.Resources;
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
