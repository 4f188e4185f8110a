/*
 * Defines two boolean attached properties, CanResizeWidth and CanResizeHeight, that any UIElement
 * can carry, read and written through the static Get and Set pairs from XAML or code.
 */
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig.Extras
{
    public partial class Attached : UserControl
    {
        /// <summary>
        /// AffectsRender makes a change invalidate the element's rendering, and the default value
        /// is false.
        /// </summary>
        public static readonly DependencyProperty CanResizeWidthProperty = DependencyProperty.RegisterAttached("CanResizeWidth", typeof(bool), typeof(Attached), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty CanResizeHeightProperty = DependencyProperty.RegisterAttached("CanResizeHeight", typeof(bool), typeof(Attached), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Loads the control's XAML markup.
        /// </summary>
        public Attached()
        {
            InitializeComponent();
        }

        public static void SetCanResizeWidth(UIElement element, bool value)
        {
            element.SetValue(CanResizeWidthProperty, value);
        }

        public static bool GetCanResizeWidth(UIElement element)
        {
            // The cast holds because the property is registered as bool, so an element that was
            // never set returns the false default.
            return (bool)element.GetValue(CanResizeWidthProperty);
        }

        public static void SetCanResizeHeight(UIElement element, bool value)
        {
            element.SetValue(CanResizeHeightProperty, value);
        }

        public static bool GetCanResizeHeight(UIElement element)
        {
            return (bool)element.GetValue(CanResizeHeightProperty);
        }
    }
}
