/*
 * Collects the settings for a new script through a NewScriptData instance bound as the window's
 * DataContext. The folder comes from a browse prompt, which leaves DirName unchanged if it returns
 * nothing. Typing a class name rewrites FileName. OK closes the dialog with a true result only
 * when FileName ends in ".g".
 */
#pragma warning disable 1591

namespace RemoteConfig.Scripting
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using Valrotia;
    using Valrotia.NancyApi.Model;
    using Newtonsoft.Json;
    using PersistentWindow = RemoteConfig.PersistentWindow;

    public partial class ScriptNewDialog : PersistentWindow
	{
		public override string TranslationDomain
		{
			get { return "datahubgui";  }
		}

        NewScriptData _Config;
	    public NewScriptData Config
	    {
	        get { return _Config; }
            set
            {
                if (object.Equals(_Config, value))
                    return;

                _Config = value;
                OnPropertyChanged("Config");
            }
	    }

	    public ScriptNewDialog(TemplateList templates)
	    {
			InitializeComponent();

	        // Config is created before it is assigned as DataContext, so the bindings attach to
	        // the populated instance.
	        Config = new NewScriptData(templates);
            DataContext = Config;
			
			SetWindowConfiguration("ScriptNewDialogPosition");
        }

		void BBrowseDir_Click(object sender, RoutedEventArgs e)
		{
            var result = Utilities.PromptForFileOrFolder("Browse for folder", Config.DirName, "", "", true, true);

            if (!string.IsNullOrEmpty(result))
            {
                Config.DirName = result;
            }
        }

		void BOk_Click(object sender, RoutedEventArgs e)
		{
		    var extension = System.IO.Path.GetExtension(Config.FileName);

            // The comparison is ordinal, so it is case-sensitive: "App.g" passes, while "App.G" or
            // "App.gs" show the message and keep the dialog open.
            if (string.Equals(extension, ".g", StringComparison.Ordinal))
		    {
                DialogResult = true;
                return;
            }

            MessageBox.Show("Invalid file name.\n\nScript files must have a '.g' extension", "Save Script"
                            , MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }


	    private void ClassName_TextChanged(object sender, TextChangedEventArgs e)
	    {
	        var text = (sender as TextBox).Text;
	        // Sets FileName to the typed text plus ".g" with no folder. For example, "Pump" gives
	        // "Pump.g".
	        Config.FileName = text + ".g";
	    }
	}
}
