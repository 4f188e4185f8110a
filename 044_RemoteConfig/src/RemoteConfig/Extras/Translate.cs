using System.Windows;

namespace RemoteConfig.Extras
{
    /// <summary>
    /// Attached translation tags of the XAML: Element names the element's text in the catalog,
    /// Domain the translation domain (catalog) it is looked up in.
    /// </summary>
    public static class Translate
    {
        public static readonly DependencyProperty ElementProperty =
            DependencyProperty.RegisterAttached("Element", typeof(string), typeof(Translate), new PropertyMetadata(null));

        public static readonly DependencyProperty DomainProperty =
            DependencyProperty.RegisterAttached("Domain", typeof(string), typeof(Translate), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static string GetElement(DependencyObject obj)
        {
            return (string)obj.GetValue(ElementProperty);
        }

        public static void SetElement(DependencyObject obj, string value)
        {
            obj.SetValue(ElementProperty, value);
        }

        public static string GetDomain(DependencyObject obj)
        {
            return (string)obj.GetValue(DomainProperty);
        }

        public static void SetDomain(DependencyObject obj, string value)
        {
            obj.SetValue(DomainProperty, value);
        }
    }
}
