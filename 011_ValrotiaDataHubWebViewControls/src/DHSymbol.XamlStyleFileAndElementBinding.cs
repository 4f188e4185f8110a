/*
 * Parses XAML style text on demand and pulls named styles out of it, and also defines a dependency
 * object that carries a property path and a bound value. A nested holder keeps the raw XAML text
 * and its filename. It turns the text into a UserControl the first time a style or the object is
 * requested, and keeps that control until Reset supplies new text and notifies listeners. Two
 * helper methods compare a symbol's parent map version with the control's selected or preferred
 * version.
 */
namespace Valrotia.DataHubWebView.Controls
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using Valrotia.DataHubWebView;
    using System.Windows.Markup;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Symbol.
    /// </summary>
    public partial class DHSymbol : ToggleButton, IControlInitialization, IControlSupportedBehavior, IHostAware, IDisposable
    {
        /// <summary>
        /// Pairs one XAML text with its filename and caches the parsed UserControl; after a parse
        /// yields a UserControl, later requests reuse it until Reset clears the cache.
        /// </summary>
        private class XamlStyleFile
        {
            /// <summary>
            /// Stays null until a parse yields a UserControl. If the root element is some other
            /// type, the as cast leaves it null, and every later access parses the text again.
            /// </summary>
            private UserControl _XamlObject;

            public string RawXaml { [SuppressIldasm]  get; [SuppressIldasm]  private set; }

            public string Filename { [SuppressIldasm]  get; [SuppressIldasm]  private set; }

            public event EventHandler XamlStylesChanged;

            /// <summary>
            /// Holds the exception from the latest parse attempt and is cleared before each
            /// attempt. It stays null when parsing succeeds, even if the root was not a
            /// UserControl.
            /// </summary>
            public Exception LoadError;

            public XamlStyleFile(string filename, string xaml)
            {
                this.Filename = filename;
                this.RawXaml = xaml;
            }

            public void AddXamlStylesChanged(EventHandler handler)
            {
                this.XamlStylesChanged += handler;
            }

            public void RemoveXamlStylesChanged(EventHandler handler)
            {
                this.XamlStylesChanged -= handler;
            }

            /// <summary>
            /// Each read can trigger a parse, and it returns null if the text is null, fails to
            /// parse, or has a non-UserControl root.
            /// </summary>
            public object XamlObject
            {
                [SuppressIldasm]
                get
                {
                    return this.CreateXamlObject();
                }
            }

            [SuppressIldasm]
            private object CreateXamlObject()
            {
                // Parsing is skipped when a control is already cached or there is no text; with
                // null text the result is null and LoadError keeps its earlier value.
                if (this._XamlObject == null && this.RawXaml != null)
                {
                    try
                    {
                        this.LoadError = null;
                        this._XamlObject = XamlReader.Parse(this.RawXaml) as UserControl;
                    }
                    catch (Exception exc)
                    {
                        // Parse errors are swallowed here and show up only through LoadError and a
                        // null result.
                        this.LoadError = exc;
                        this._XamlObject = null;
                    }
                }

                return this._XamlObject;
            }

            [SuppressIldasm]
            public Style GetStyle(string stylename)
            {
                Style result = null;

                // Makes sure the cached control exists before its resources are searched.
                this.CreateXamlObject();

                // Checking Contains first makes a missing key return null; a resource under that
                // key that is not a Style also returns null through the as cast.
                if (this._XamlObject != null && this._XamlObject.Resources.Contains(stylename))
                {
                    result = this._XamlObject.Resources[stylename] as Style;
                }

                return result;
            }

            /// <summary>
            /// Replaces the text and drops the cached control so the next access parses the new
            /// XAML. LoadError is not cleared here but is reset on that next parse.
            /// </summary>
            [SuppressIldasm]
            public void Reset(string xaml)
            {
                this.RawXaml = xaml;
                this._XamlObject = null;

                // Listeners are not told when the text is set to null, although the cache is still
                // cleared.
                if (this.XamlStylesChanged != null && this.RawXaml != null)
                {
                    this.XamlStylesChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// True when the symbol's parent map reports the same symbol set version as the Value of
        /// the selected version; the method below does the same against the preferred version.
        /// </summary>
        [SuppressIldasm]
        private bool MatchesSelectedVersion(DataHubWebView.Symbol s)
        {
            return s.ParentSymbolMap.SymbolSetVersion == this.SelectedSymbolVersion.Value;
        }

        [SuppressIldasm]
        private bool MatchesPreferredVersion(DataHubWebView.Symbol s)
        {
            return s.ParentSymbolMap.SymbolSetVersion == this.PreferredSymbolVersion.Value;
        }
    }

    /// <summary>
    /// Xaml element binding.
    /// </summary>
    public class XamlElementBinding : DependencyObject
    {
        /// <summary>
        /// Identifies the PropertyPath dependency property.
        /// </summary>
        public static readonly DependencyProperty PropertyPathProperty;

        /// <summary>
        /// Identifies the BoundValue dependency property.
        /// </summary>
        public static readonly DependencyProperty BoundValueProperty;

        /// <summary>
        /// Plain field, not a dependency property, so it takes no part in WPF binding or change
        /// notification on this object.
        /// </summary>
        private BindingExpressionBase m_BindingExpression;


        /// <summary>
        /// Initializes a new instance of the <see cref="Valrotia.DataHubWebView.Controls.XamlElementBinding"/> class.
        /// </summary>
        public XamlElementBinding()
        {
        }

        /// <summary>
        /// Gets or sets the property path for the binding.
        /// </summary>
        /// <value>
        /// The property path.
        /// </value>
        public PropertyPath PropertyPath
        {
            [SuppressIldasm]
            get
            {
                return (PropertyPath)base.GetValue(XamlElementBinding.PropertyPathProperty);
            }

            [SuppressIldasm]
            set
            {
                base.SetValue(XamlElementBinding.PropertyPathProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the bound value.
        /// </summary>
        /// <value>
        /// The bound value.
        /// </value>
        public object BoundValue
        {
            [SuppressIldasm]
            get
            {
                return base.GetValue(XamlElementBinding.BoundValueProperty);
            }

            [SuppressIldasm]
            set
            {
                base.SetValue(XamlElementBinding.BoundValueProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the binding expression.
        /// </summary>
        /// <value>
        /// The binding expression.
        /// </value>
        public BindingExpressionBase BindingExpression
        {
            [SuppressIldasm]
            get
            {
                return this.m_BindingExpression;
            }

            [SuppressIldasm]
            set
            {
                this.m_BindingExpression = value;
            }
        }

        /// <summary>
        /// Registers both dependency properties once for the type. BoundValue defaults to
        /// DependencyProperty.UnsetValue rather than null, so an unset value can be told apart from
        /// an explicit null. PropertyPath is registered with null metadata, so its default is null.
        /// </summary>
        [SuppressIldasm]
        static XamlElementBinding()
        { 
            // Register the PropertyPath dependency property.
            XamlElementBinding.PropertyPathProperty = DependencyProperty.Register("PropertyPath", typeof(PropertyPath), typeof(XamlElementBinding), null);

            // Register the BoundValue dependency property. 
            XamlElementBinding.BoundValueProperty = DependencyProperty.Register("BoundValue", typeof(object), typeof(XamlElementBinding), new PropertyMetadata(DependencyProperty.UnsetValue));
        }
    }
}
