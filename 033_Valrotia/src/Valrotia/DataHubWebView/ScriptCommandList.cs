/*
 * Holds an observable list of ScriptCommand objects as a dependency property, so the list can be
 * set and bound from XAML.
 */
namespace Valrotia.DataHubWebView
{
    #region ScriptCommandList

    public class ScriptCommandList : System.Windows.DependencyObject
    {
        /// <summary>
        /// The property is registered without metadata, so its default is null and callers must
        /// assign a collection before adding commands.
        /// </summary>
        public static readonly System.Windows.DependencyProperty CommandsProperty =
            System.Windows.DependencyProperty.Register("Commands",
                                                            typeof(System.Collections.ObjectModel.ObservableCollection<ScriptCommand>),
                                                            typeof(ScriptCommandList),
                                                            null);

        public System.Collections.ObjectModel.ObservableCollection<ScriptCommand> Commands
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<ScriptCommand>)GetValue(CommandsProperty); }
            set { SetValue(CommandsProperty, value); }
        }
    }

    #endregion /ScriptCommandList
}
