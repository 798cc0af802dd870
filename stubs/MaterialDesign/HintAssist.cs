// Stands in for the MaterialDesignThemes / MaterialDesignColors library: our own minimal code,
// written from the launcher's uses in src/MainWindow.xaml(.cs); the README names it.
using System.Windows;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Holds the attached Hint for an input control. The value is only stored: no template here
    /// draws it.
    /// </summary>
    public static class HintAssist
    {
        public static readonly DependencyProperty HintProperty = DependencyProperty.RegisterAttached(
            "Hint", typeof(object), typeof(HintAssist), new PropertyMetadata(null));

        public static object GetHint(DependencyObject element)
        {
            return element.GetValue(HintProperty);
        }

        public static void SetHint(DependencyObject element, object value)
        {
            element.SetValue(HintProperty, value);
        }
    }
}
