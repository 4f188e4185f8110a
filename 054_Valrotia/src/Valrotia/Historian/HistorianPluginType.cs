/*
 * Describes one discovered historian or connection class, its Type, display Name, Id, LicenseKey
 * and IsHidden flag, as built by Historian.GetHistorianTypes, which sorts the results by Name.
 * Each setter ignores a value equal to the current one, comparing strings ordinally, the Type with
 * Object.Equals and the flag with ==, and otherwise stores it and raises PropertyChanged with that
 * property's name, so views bound to these entries update.
 */
namespace Valrotia.Historian {
    #region Using Directives

    using System;
    using System.ComponentModel;

    #endregion

    public class HistorianPluginType: INotifyPropertyChanged {


        private String id;
        private String name;
        private String licenseKey;
        private Type type;
        private Boolean isHidden;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Historian.GetHistorianType matches a requested name against this Id with a
        /// case-sensitive == to find the class to create.
        /// </summary>
        public String Id {
            get {
                return id;
            }
            set {
                if (String.Equals(id, value, StringComparison.Ordinal)) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        public String Name {
            get {
                return name;
            }
            set {
                if (String.Equals(name, value, StringComparison.Ordinal)) return;
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public String LicenseKey {
            get {
                return licenseKey;
            }
            set {
                if (String.Equals(licenseKey, value, StringComparison.Ordinal)) return;
                licenseKey = value;
                OnPropertyChanged("LicenseKey");
            }
        }

        public Type Type {
            get {
                return type;
            }
            set {
                if (Object.Equals(type, value)) return;
                type = value;
                OnPropertyChanged("Type");
            }
        }

        /// <summary>
        /// Only filled from a HistorianAttribute; entries found through
        /// HistorianConnectionAttribute keep false.
        /// </summary>
        public Boolean IsHidden {
            get {
                return isHidden;
            }
            set {
                if (isHidden == value) return;
                isHidden = value;
                OnPropertyChanged("IsHidden");
            }
        }

        public virtual void OnPropertyChanged(String propertyName) {
            // Reading the delegate into a local first keeps the null check and the call on the
            // same value if a subscriber detaches in between.
            var handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
