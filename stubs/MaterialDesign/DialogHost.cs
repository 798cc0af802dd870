// Stands in for the MaterialDesignThemes / MaterialDesignColors library: our own minimal code,
// written from the launcher's uses in src/MainWindow.xaml(.cs); the README names it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// A content control that, while <see cref="IsOpen"/> is true, shows
    /// <see cref="DialogContent"/> centred above its content, over a dimmed layer that blocks
    /// mouse input to the content. With <see cref="CloseOnClickAway"/>, a click on that layer
    /// closes the dialog.
    /// </summary>
    public class DialogHost : ContentControl
    {
        public static readonly DependencyProperty DialogContentProperty = DependencyProperty.Register(
            nameof(DialogContent), typeof(object), typeof(DialogHost), new PropertyMetadata(null));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(DialogHost),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty CloseOnClickAwayProperty = DependencyProperty.Register(
            nameof(CloseOnClickAway), typeof(bool), typeof(DialogHost), new PropertyMetadata(false));

        private static readonly ControlTemplate HostTemplate = CreateTemplate();

        public DialogHost()
        {
            // A local value, so the theme's ContentControl style cannot replace it.
            Template = HostTemplate;
        }

        public object DialogContent
        {
            get { return GetValue(DialogContentProperty); }
            set { SetValue(DialogContentProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public bool CloseOnClickAway
        {
            get { return (bool)GetValue(CloseOnClickAwayProperty); }
            set { SetValue(CloseOnClickAwayProperty, value); }
        }

        private static ControlTemplate CreateTemplate()
        {
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(ContentProperty));

            var shadeBrush = new SolidColorBrush(Color.FromArgb(0x80, 0x00, 0x00, 0x00));
            shadeBrush.Freeze();
            var shade = new FrameworkElementFactory(typeof(Border));
            shade.SetValue(Border.BackgroundProperty, shadeBrush);
            shade.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnShadeMouseLeftButtonDown));

            var dialog = new FrameworkElementFactory(typeof(ContentPresenter));
            dialog.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(DialogContentProperty));
            dialog.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            dialog.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);

            // The dialog layer stays in the visual tree while closed (only collapsed), so the
            // dialog's elements keep resolving resources and can be changed before opening.
            var overlay = new FrameworkElementFactory(typeof(Grid));
            overlay.SetValue(VisibilityProperty, new TemplateBindingExtension(IsOpenProperty)
            {
                Converter = new BooleanToVisibilityConverter()
            });
            overlay.AppendChild(shade);
            overlay.AppendChild(dialog);

            var root = new FrameworkElementFactory(typeof(Grid));
            root.AppendChild(content);
            root.AppendChild(overlay);

            var template = new ControlTemplate(typeof(DialogHost)) { VisualTree = root };
            template.Seal();
            return template;
        }

        private static void OnShadeMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var host = (sender as FrameworkElement)?.TemplatedParent as DialogHost;
            if (host != null && host.CloseOnClickAway)
            {
                host.SetCurrentValue(IsOpenProperty, false);
                e.Handled = true;
            }
        }
    }
}
