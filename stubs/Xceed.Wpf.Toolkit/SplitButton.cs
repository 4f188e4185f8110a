// Stand-in for the Extended WPF Toolkit's SplitButton (Xceed.Wpf.Toolkit): a button with an arrow that
// opens its DropDownContent in a popup while IsOpen.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Xceed.Wpf.Toolkit
{
    public class SplitButton : Button
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(SplitButton),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty DropDownContentProperty =
            DependencyProperty.Register("DropDownContent", typeof(object), typeof(SplitButton), new PropertyMetadata(null));

        static SplitButton()
        {
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            var arrow = new FrameworkElementFactory(typeof(ToggleButton));
            arrow.SetValue(ContentControl.ContentProperty, "\u25BE");
            arrow.SetValue(DockPanel.DockProperty, Dock.Right);
            arrow.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsOpen") { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            var popup = new FrameworkElementFactory(typeof(Popup));
            popup.SetBinding(Popup.IsOpenProperty, new Binding("IsOpen") { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            popup.SetValue(Popup.StaysOpenProperty, false);
            var dropDown = new FrameworkElementFactory(typeof(ContentPresenter));
            dropDown.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(DropDownContentProperty));
            popup.AppendChild(dropDown);
            var panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.AppendChild(arrow);
            panel.AppendChild(popup);
            panel.AppendChild(content);
            TemplateProperty.OverrideMetadata(typeof(SplitButton), new FrameworkPropertyMetadata(new ControlTemplate(typeof(SplitButton)) { VisualTree = panel }));
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public object DropDownContent
        {
            get { return GetValue(DropDownContentProperty); }
            set { SetValue(DropDownContentProperty, value); }
        }
    }
}
