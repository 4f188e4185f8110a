using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Loads the main layout (DataHubWebViewMain.xaml) into the main view: each element field of
    /// DataHubWebViewMain.LayoutElements.cs gets the layout element of its name, then the layout events are attached.
    /// </summary>
    public partial class DataHubWebViewMain
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;

            var layout = (FrameworkElement)Application.LoadComponent(new Uri("/DataHubWebView;component/src/valrotia/datahubwebview/datahubwebviewmain.xaml", UriKind.Relative));
            Content = layout;
            // The layout's key bindings are the main view's own (SetFullscreen looks for its gesture there).
            var inputBindings = new InputBinding[layout.InputBindings.Count];
            layout.InputBindings.CopyTo(inputBindings, 0);
            layout.InputBindings.Clear();
            InputBindings.AddRange(inputBindings);
            foreach (FieldInfo field in typeof(DataHubWebViewMain).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                object element = field.IsAssembly ? layout.FindName(field.Name) : null;
                if (element != null && field.FieldType.IsInstanceOfType(element))
                {
                    field.SetValue(this, element);
                }
            }
            ConnectLayoutEvents();
        }

        /// <summary>
        /// The layout's elements are found by name in InitializeComponent; it holds no connection ids.
        /// </summary>
        void IComponentConnector.Connect(int connectionId, object target)
        {
        }

        /// <summary>
        /// The layout's styles attach no events.
        /// </summary>
        void IStyleConnector.Connect(int connectionId, object target)
        {
        }
    }
}
