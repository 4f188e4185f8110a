namespace Valrotia.DataHubWebView
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Resource which can be embedded in XAML files. Exposes all localized strings defined in the XLIFF file.
    /// </summary>
    /// <example>
    /// In your XAML file, you can use the following:
    /// <code>
    ///  &lt;UserControl
    ///    xmlns:src="clr-namespace:Valrotia.DataHubWebView"
    ///  &gt;
    ///  &lt;TextBlock Text="{src:Literal APP_TITLE}" /&gt;
    ///  
    ///  &lt;src:LocalizationResource UICulture="en-us"&gt;
    ///    &lt;!-- Defines which language XLIFF resources to fetch, rather than the browser's default language--&gt;
    ///  &lt;/src:LocalizationResource&gt;
    ///  </code>
    /// </example>
    // Note: Can't extend from FrameworkElement, because UICultureProperty would interfere with the element's UICulture property, which is
    // an attached property we can't override.
    public class LocalizationResource : DependencyObject
    {
        /// <summary>
        /// Culture to retrieve localized strings for - e.g. "en-us"
        /// </summary>
        public static readonly DependencyProperty UICultureProperty = DependencyProperty.Register("UICulture", typeof(string), typeof(LocalizationResource), null);
        /// <summary>
        /// Backed by a dependency property so markup can set or bind it. It reads null until
        /// assigned.
        /// </summary>
        public string UICulture
        {
            get { return (string)GetValue(UICultureProperty); }
            set { SetValue(UICultureProperty, value); }
        }

        /// <summary>
        /// Set of keys to fetch from localized XLIFF resources.
        /// </summary>
        public static readonly DependencyProperty LabelKeysProperty = DependencyProperty.Register("LabelKeys", typeof(ObservableCollection<LabelKey>), typeof(LocalizationResource), null);
        /// <summary>
        /// The property is registered without metadata; the constructor assigns an empty
        /// collection, so a new resource (a copy, a converted one) can be added to at once.
        /// </summary>
        public ObservableCollection<LabelKey> LabelKeys
        {
            get { return (ObservableCollection<LabelKey>)GetValue(LabelKeysProperty); }
            set { SetValue(LabelKeysProperty, value); }
        }

        public LocalizationResource()
        {
            LabelKeys = new ObservableCollection<LabelKey>();
        }

        /// <summary>
        /// Returns a copy of all collection elements. 
        /// </summary>
        public LocalizationResource Copy()
        {
            LocalizationResource retVal = new LocalizationResource();
            retVal.UICulture = this.UICulture;
            foreach (LabelKey lk in LabelKeys)
            {
                // Each pair is copied so that changing Key or Label on the copy leaves the
                // original's pairs untouched.
                retVal.LabelKeys.Add(lk.Copy());
            }
            return retVal;
        }


    }

    /// <summary>
    /// Object used to retrieve string values from XLIFF resources
    /// </summary>
    public class LabelKey : DependencyObject
    {
        public static readonly DependencyProperty KeyProperty = DependencyProperty.Register("Key", typeof(string), typeof(LabelKey), null);
        public string Key
        {
            get { return (string)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(LabelKey), null);
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// Returns a copy of all collection elements. 
        /// </summary>
        public LabelKey Copy()
        {
            // Only the current effective values are carried over, as local values; a binding on
            // the original's Key or Label is not copied. Strings are immutable, so sharing them
            // does not link the two objects.
            return new LabelKey { Key = this.Key, Label = this.Label };
        }
    }


}
