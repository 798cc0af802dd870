// Stands in for the MaterialDesignThemes / MaterialDesignColors library: our own minimal code,
// written from the launcher's uses in src/MainWindow.xaml(.cs); the README names it.
using System.Windows;
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    public enum ColorZoneMode
    {
        /// <summary>No colour of its own: Background is left as set.</summary>
        Standard,

        /// <summary>Painted with the "PrimaryHueDarkBrush" resource.</summary>
        PrimaryDark,
    }

    /// <summary>
    /// A content control that paints its Background (inside which Padding applies) and, for
    /// <see cref="ColorZoneMode.PrimaryDark"/>, takes that Background from the
    /// "PrimaryHueDarkBrush" resource.
    /// </summary>
    public class ColorZone : ContentControl
    {
        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register(
            nameof(Mode), typeof(ColorZoneMode), typeof(ColorZone),
            new PropertyMetadata(ColorZoneMode.Standard, OnModeChanged));

        private static readonly ControlTemplate ZoneTemplate = CreateTemplate();

        public ColorZone()
        {
            // A local value, so the theme's ContentControl style (a bare ContentPresenter that
            // draws neither Background nor Padding) cannot replace it.
            Template = ZoneTemplate;
        }

        public ColorZoneMode Mode
        {
            get { return (ColorZoneMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        private static void OnModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var zone = (ColorZone)d;
            if ((ColorZoneMode)e.NewValue == ColorZoneMode.PrimaryDark)
            {
                zone.SetResourceReference(BackgroundProperty, PaletteHelper.PrimaryHueDarkBrushKey);
            }
            else
            {
                zone.ClearValue(BackgroundProperty);
            }
        }

        private static ControlTemplate CreateTemplate()
        {
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(ContentProperty));
            presenter.SetValue(ContentPresenter.ContentTemplateProperty, new TemplateBindingExtension(ContentTemplateProperty));

            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            border.SetValue(Border.PaddingProperty, new TemplateBindingExtension(PaddingProperty));
            border.AppendChild(presenter);

            var template = new ControlTemplate(typeof(ColorZone)) { VisualTree = border };
            template.Seal();
            return template;
        }
    }
}
