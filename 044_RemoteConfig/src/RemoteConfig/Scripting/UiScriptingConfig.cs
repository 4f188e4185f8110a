/*
 * Adds the scripting page's two list selections, the selected script and the selected config file,
 * to the scripting feature config. Both are Script objects. Both setters return early on an equal
 * value, so the inherited OnPropertyChanged fires only on real changes.
 */
namespace RemoteConfig.Scripting
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Valrotia.NancyApi.Model;

    public class UiScriptingConfig : UiFeatureConfig<ScriptingConfig>, INotifyPropertyChanged
    {
        Script _SelectedScript;
        public Script SelectedScript
        {
            get { return _SelectedScript; }
            set
            {
                if (object.Equals(_SelectedScript, value))
                    return;

                _SelectedScript = value;
                OnPropertyChanged("SelectedScript");
            }
        }
        
        Script _SelectedConfigFile;
        public Script SelectedConfigFile
        {
            get { return _SelectedConfigFile; }
            set
            {
                if (object.Equals(_SelectedConfigFile, value))
                    return;

                _SelectedConfigFile = value;
                OnPropertyChanged("SelectedConfigFile");
            }
        }
    }
}
