// Stand-in for the Extended WPF Toolkit's BusyIndicator (Xceed.Wpf.Toolkit): while IsBusy, the content
// is disabled and BusyContent shows over it.
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class BusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy", typeof(bool), typeof(BusyIndicator), new PropertyMetadata(false));

        public static readonly DependencyProperty BusyContentProperty =
            DependencyProperty.Register("BusyContent", typeof(object), typeof(BusyIndicator), new PropertyMetadata(null));

        static BusyIndicator()
        {
            var content = new FrameworkElementFactory(typeof(ContentPresenter), "PART_Content");
            var busy = new FrameworkElementFactory(typeof(ContentPresenter), "PART_Busy");
            busy.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(BusyContentProperty));
            busy.SetValue(VisibilityProperty, Visibility.Collapsed);
            busy.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            busy.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            var grid = new FrameworkElementFactory(typeof(Grid));
            grid.AppendChild(content);
            grid.AppendChild(busy);

            var template = new ControlTemplate(typeof(BusyIndicator)) { VisualTree = grid };
            var whileBusy = new Trigger { Property = IsBusyProperty, Value = true };
            whileBusy.Setters.Add(new Setter(IsEnabledProperty, false, "PART_Content"));
            whileBusy.Setters.Add(new Setter(VisibilityProperty, Visibility.Visible, "PART_Busy"));
            template.Triggers.Add(whileBusy);
            TemplateProperty.OverrideMetadata(typeof(BusyIndicator), new FrameworkPropertyMetadata(template));
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public object BusyContent
        {
            get { return GetValue(BusyContentProperty); }
            set { SetValue(BusyContentProperty, value); }
        }
    }
}
