/*
 * Describes a selectable translation language as a code and a display name. It raises
 * PropertyChanged only when either value really changes, so bound lists and selectors update.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RemoteConfig
{
    public class TranslationLanguage : INotifyPropertyChanged
    {
        private string _languageCode;
        public string LanguageCode
        {
            get { return _languageCode; }
            set
            {
                // string.Equals is ordinal here and treats two nulls as equal, so assigning the
                // same value again announces nothing.
                if (string.Equals(_languageCode, value)) return;
                _languageCode = value;
                OnPropertyChanged("LanguageCode");
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value)) return;
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// The values go through the property setters, but no listener can exist yet, so nothing is
        /// announced.
        /// </summary>
        public TranslationLanguage(string code, string name)
        {
            LanguageCode = code;
            Name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

    }

}
