using System;
using System.Windows;
using System.Windows.Media;
using WebView.Stubs.Maps.MapControl;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Holds no per-instance state that the properties use. All behaviour comes from the static
    /// attached properties registered in the static constructor.
    /// </summary>
    public class LocationHelper : DependencyObject
    {

        /// <summary>
        /// The shown code never assigns or reads this field.
        /// </summary>
        private FrameworkElement m_Owner;

        public static readonly DependencyProperty LatitudeProperty;
        public static readonly DependencyProperty LongitudeProperty;
        public static readonly DependencyProperty AltitudeProperty;

        /// <summary>
        /// Sets the Latitude property.
        /// </summary>
        /// <param name="element">The element whose Latitude property is to be set.</param>
        /// <param name="value">The property value to set.</param>
        /// <remarks>
        /// Provides a static setter, which is required by the WPF designer
        /// to enable setting the attached property from XAML.</remarks>
        public static void SetLatitude(DependencyObject element, double value)
        {
            element.SetValue(LatitudeProperty, value);
        }

        /// <summary>
        /// Gets the Latitude property.  This dependency property 
        /// indicates the Latitude .
        /// </summary>
        /// <param name="element">The element whose Latitude property is to be retrieved.</param>
        /// <returns>The element's Latitude property value.</returns>
        /// <remarks>
        /// Provides a static getter, which is required by the WPF designer
        /// to enable setting the attached property from XAML.</remarks>
        public static double GetLatitude(DependencyObject element)
        {
            return (double)element.GetValue(LatitudeProperty);
        }

        /// <summary>
        /// Sets the Longitude property.
        /// </summary>
        /// <param name="element">The element whose Longitude property is to be set.</param>
        /// <param name="value">The property value to set.</param>
        /// <remarks>
        /// Provides a static setter, which is required by the WPF designer
        /// to enable setting the attached property from XAML.</remarks>
        public static void SetLongitude(DependencyObject element, double value)
        {
            element.SetValue(LongitudeProperty, value);
        }

        /// <summary>
        /// Gets the Longitude property.  This dependency property 
        /// indicates the Longitude .
        /// </summary>
        /// <param name="element">The element whose Longitude property is to be retrieved.</param>
        /// <returns>The element's Longitude property value.</returns>
        /// <remarks>
        /// Provides a static getter, which is required by the WPF designer
        /// to enable setting the attached property from XAML.</remarks>
        public static double GetLongitude(DependencyObject element)
        {
            return (double)element.GetValue(LongitudeProperty);
        }

        /// <summary>
        /// Sets the Altitude property.
        /// </summary>
        /// <param name="element">The element whose Altitude property is to be set.</param>
        /// <param name="value">The property value to set.</param>
        /// <remarks>
        /// Provides a static setter, which is required by the WPF designer
        /// to enable setting the attached property from XAML.</remarks>
        public static void SetAltitude(DependencyObject element, double value)
        {
            element.SetValue(AltitudeProperty, value);
        }

        /// <summary>
        /// Gets the Altitude property.  This dependency property 
        /// indicates the Altitude .
        /// </summary>
        /// <param name="element">The element whose Altitude property is to be retrieved.</param>
        /// <returns>The element's Altitude property value.</returns>
        /// <remarks>
        /// Provides a static getter, which is required by the WPF designer
        /// to enable setting the attached property from XAML.</remarks>
        public static double GetAltitude(DependencyObject element)
        {
            return (double)element.GetValue(AltitudeProperty);
        }

        /// <summary>
        /// A change on an element that is not a FrameworkElement is ignored. The element is only
        /// repositioned when it has both a PageElement ancestor and a DHMap ancestor at the moment
        /// of the change. A value set before the element joins the visual tree finds neither
        /// ancestor, so that change does nothing.
        /// </summary>
        public static void LocationProperty_Changed(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            FrameworkElement el = dependencyObject as FrameworkElement;

            if (el != null)
            {
                // Each search returns the nearest matching ancestor and never the element itself.
                // The two searches are independent, so the DHMap found is not required to enclose
                // the PageElement found.
                PageElement pe = FindVisualParent(el, typeof(PageElement)) as PageElement;
                DHMap dh = FindVisualParent(el, typeof(DHMap)) as DHMap;
                if(pe != null)
                {
                    if(dh != null)
                    {
                        // The map receives the enclosing PageElement rather than the element whose
                        // coordinate changed.
                        dh.SetPageElementPosition(pe);
                    }
                }
            }
            
        }

        /// <summary>
        /// Walks up the visual tree one parent at a time and returns the first ancestor that is an
        /// instance of targettype, including subclasses. A null targettype returns the immediate
        /// parent. Returns null when the root is reached without a match. The walk recurses once
        /// per level, so its depth equals the depth of the tree.
        /// </summary>
        static DependencyObject FindVisualParent(DependencyObject obj, Type targettype)
        {
            var parent = VisualTreeHelper.GetParent(obj);
            if (parent != null)
            {
                if (targettype != null)
                {
                    if (targettype.IsInstanceOfType(parent))
                        return parent;
                }
                else
                    return parent;

                var parent1 = FindVisualParent(parent, targettype);
                if (parent1 != null)
                    return parent1;
            }

            return null;
        }

        static LocationHelper()
        {
            // The three attached properties share one change handler, so a change to any single
            // coordinate repositions the element. Each defaults to 0.0, and that default takes
            // effect without the handler running, so an element that never has a value set is
            // never repositioned.
            LatitudeProperty = DependencyProperty.RegisterAttached(
              "Latitude",
              typeof(double),
              typeof(LocationHelper),
              new PropertyMetadata(0.0, LocationProperty_Changed));
            LongitudeProperty = DependencyProperty.RegisterAttached(
              "Longitude",
              typeof(double),
              typeof(LocationHelper),
              new PropertyMetadata(0.0, LocationProperty_Changed));

            AltitudeProperty = DependencyProperty.RegisterAttached(
              "Altitude",
              typeof(double),
              typeof(LocationHelper),
              new PropertyMetadata(0.0, LocationProperty_Changed));

        }

    }
}
