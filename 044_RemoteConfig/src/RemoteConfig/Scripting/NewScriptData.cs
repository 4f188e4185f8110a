/*
 * Holds the inputs for creating a new script: target folder, class name, output file name,
 * template choice and a single-instance flag. Each setter raises PropertyChanged only when the
 * value actually changes. Setting DirName rebuilds FileName from the folder and the current
 * ClassName with a ".g" extension. Changing ClassName alone does not touch FileName.
 */
namespace RemoteConfig.Scripting
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Linq;
    using Valrotia.NancyApi.Model;

    public class NewScriptData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        string _DirName;
        public string DirName
        {
            get { return _DirName; }
            set
            {
                if (string.Equals(_DirName, value))
                    return;

                _DirName = value;
                OnPropertyChanged("DirName");

                // Uses the current ClassName. For example, "C:\Temp" with "MyApp" gives
                // "C:\Temp\MyApp.g".
                FileName = Path.Combine(_DirName, ClassName + ".g");
            }
        }

        string _TemplateDirName;
        public string TemplateDirName
        {
            get { return _TemplateDirName; }
            set
            {
                if (string.Equals(_TemplateDirName, value))
                    return;

                _TemplateDirName = value;
                OnPropertyChanged("TemplateDirName");
            }
        }
        
        string _FileName;
        public string FileName
        {
            get { return _FileName;  }
            set
            {
                if (string.Equals(_FileName, value))
                    return;

                _FileName = value;
                OnPropertyChanged("FileName");
            }
        }

        string _ClassName;
        public string ClassName
        {
            get { return _ClassName; }
            set
            {
                if (string.Equals(_ClassName, value))
                    return;

                _ClassName = value;
                OnPropertyChanged("ClassName");
            }
        }

        string _TemplateFile;
        public string TemplateFile
        {
            get { return _TemplateFile;  }
            set
            {
                if (string.Equals(_TemplateFile, value))
                    return;

                _TemplateFile = value;
                OnPropertyChanged("TemplateFile");
            }
        }

        bool _AllowOnlyOneInstance;
        public bool AllowOnlyOneInstance
        {
            get { return _AllowOnlyOneInstance;  }
            set
            {
                if (_AllowOnlyOneInstance == value)
                    return;

                _AllowOnlyOneInstance = value;
                OnPropertyChanged("AllowOnlyOneInstance");
            }
        }

        ObservableCollection<string> _CodeTemplateNames;
        public ObservableCollection<string> CodeTemplateNames
        {
            get { return _CodeTemplateNames; }
            set
            {
                if (object.Equals(_CodeTemplateNames, value))
                    return;

                _CodeTemplateNames = value;
                OnPropertyChanged("CodeTemplateNames");
            }
        }
        
        public NewScriptData(TemplateList templates)
        {
            // Lists the template names without their extensions. For example, a template named
            // "Basic.g" appears as "Basic".
            CodeTemplateNames = new ObservableCollection<string>(templates.Templates
                .Select(x => Path.GetFileNameWithoutExtension(x.TemplateName)));

            AllowOnlyOneInstance = true;
            // ClassName must be set before DirName, because the DirName setter reads it to build
            // FileName, giving "C:\Temp\MyApp.g". In the reverse order, FileName would be built
            // from a null class name.
            ClassName = "MyApp";
            DirName = "C:\\Temp";
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a call on null.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
