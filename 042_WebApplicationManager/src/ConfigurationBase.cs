namespace WebApplicationManager
{
    using System;
    using System.CodeDom;
    using System.ComponentModel;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Reflection;

    using Valrotia.WebAppDownloadManager;
    using SecureFileValidation;

 
   /// <summary>
   /// Shared settings for hosts and groups. Setters raise PropertyChanged only when the value
   /// really changes, comparing strings ordinally. Only the [XmlElement] properties are serialized
   /// and copied by CopyFrom.
   /// </summary>
   [XmlRoot]
    public class ConfigurationBase : INotifyPropertyChanged
    {
        private string _name;
        private string _sourceUrl;
        private string _targetFolder;
        private string _targetExecutable;
        private string _parameters;
        private SecureFileProcessor _secureProcessor;
        private bool _acceptUntrustedCerts;
  

        // Group Support
        private ConfigurationGroup _parentGroup;
        private bool _isHost;
        private bool _isExpandedLocal;
        private bool _isSelectedLocal;

        /// <summary>
        ///     Name for this configuration.
        /// </summary>
        [XmlElement]
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                    return;

                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        ///     Source Url for the web content.
        ///     HostName is taken from here, too.
        /// </summary>
        [XmlElement]
        public string SourceUrl
        {
            get { return _sourceUrl; }
            set
            {
                if (string.Equals(_sourceUrl, value, StringComparison.Ordinal))
                    return;

                _sourceUrl = value;
                // HostName and IsLocalHost have no setters and are derived from SourceUrl, so
                // their change notices are raised here.
                OnPropertyChanged(nameof(HostName));
                OnPropertyChanged(nameof(IsLocalHost));
                OnPropertyChanged(nameof(SourceUrl));
            }
        }

        /// <summary>
        ///     Target folder to download files to. Drive or network
        ///     paths relative to the main content folder
        /// </summary>
        [XmlElement]
        public string TargetFolder
        {
            get { return _targetFolder; }
            set
            {
                if (string.Equals(_targetFolder, value, StringComparison.Ordinal))
                    return;

                _targetFolder = value;
                OnPropertyChanged(nameof(TargetFolder));
            }
        }

        /// <summary>
        ///     Target executable to run, relative to target folder.
        /// </summary>
        [XmlElement]
        public string TargetExecutable
        {
            get { return _targetExecutable; }
            set
            {
                if (string.Equals(_targetExecutable, value, StringComparison.Ordinal))
                    return;

                _targetExecutable = value;
                OnPropertyChanged(nameof(TargetExecutable));
            }
        }

        /// <summary>
        ///     Command Line arguments to pass when executing the executable
        /// </summary>
        [XmlElement]
        public string Parameters
        {
            get { return _parameters; }
            set
            {
                if (string.Equals(_parameters, value, StringComparison.Ordinal))
                    return;

                _parameters = value;
                OnPropertyChanged(nameof(Parameters));
            }
        }

        /// <summary>
        ///     Security Configuration for this Connection
        ///     Containing a file download signature, base url and certificate
        ///     used for the connection.
        /// </summary>
        [XmlElement]
        public SecureFileProcessor SecureProcessor
        {
            get { return _secureProcessor; }
            set
            {
                if (Equals(_secureProcessor, value))
                    return;

                _secureProcessor = value;
                OnPropertyChanged(nameof(SecureProcessor));
            }
        }

        /// <summary>
        ///     Accepts invalid or untrusted certificates. Add this
        ///     flag when self-signing certs.
        /// </summary>
        [XmlElement]
        public bool AcceptUntrustedCerts
        {
            get { return _acceptUntrustedCerts; }
            set
            {
                if (_acceptUntrustedCerts == value)
                    return;

                _acceptUntrustedCerts = value;
                OnPropertyChanged(nameof(AcceptUntrustedCerts));
            }
        }

        /// <summary>
        /// Property returns true if the Source Url's host is referencing
        /// the local machine - ie. running 'localhost'.
        /// </summary>
        [XmlIgnore]
        public bool IsLocalHost
        {
            get { 
                // The match is exact and case-sensitive against HostName, which keeps any port or
                // brackets. For example, "localhost:8080" and "[::1]" give false.
                return HostName == "localhost" || HostName == "127.0.0.1" || HostName=="::1";
                }
        }

        /// <summary>
        /// Containing Group 
        /// </summary>
        [XmlIgnore]
        public ConfigurationGroup ParentGroup
        {
            get { return _parentGroup; }
            set
            {
                if (Equals(_parentGroup, value))
                    return;

                _parentGroup = value;
                OnPropertyChanged(nameof(ParentGroup));
            }
        }

        /// <summary>
        ///     Turns this item into a host with its own target folder.
        /// </summary>
        [XmlIgnore]
        public bool IsHost
        {
            get { return _isHost; }
            set
            {
                if (_isHost == value)
                    return;

                _isHost = value;
                OnPropertyChanged(nameof(IsHost));
            }
        }

        /// <summary>
        /// Tracks the expanded state of the UI
        /// </summary>
        [XmlIgnore]
        public bool IsExpanded
        {
            get { return _isExpandedLocal; }
            set
            {
                if (_isExpandedLocal == value)
                    return;

                _isExpandedLocal = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        /// <summary>
        /// Tracks the selected status of the UI
        /// </summary>
        [XmlIgnore]
        public bool IsSelected
        {
            get { return _isSelectedLocal; }
            set
            {
                if (_isSelectedLocal == value)
                    return;

                _isSelectedLocal = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }


        /// <summary>
        /// Retrieves a hostname from the SourceUrl and
        /// otherwise returns localhost if not set.
        /// </summary>
        [XmlIgnore]
        public string HostName
        {
            get
            {
                if (!string.IsNullOrEmpty(SourceUrl))
                {
                    Match match = Regex.Match(SourceUrl, "[a-zA-Z]+://([^/]+)");
                    if (match != null && match.Success)
                        return match.Groups[1].Value;
                }
                return "localhost";
            }
        }

        public ConfigurationBase()
        {
            // IsHost is not serialized, so the constructor of the loaded type sets it. Groups stay
            // false, and ConnectionConfiguration sets it to true.
            IsHost = false;
        }

        /// <summary>
        /// Allows assigning a connection to another by explicitly
        /// copying all its values.
        /// </summary>
        /// <param name="other"></param>
        public void CopyFrom( ConfigurationBase other )
        {
            // Copies only properties marked [XmlElement] on ConfigurationBase. It goes through the
            // setters, so change notifications fire for each changed value. ParentGroup,
            // IsExpanded and IsSelected are left as they were. other must not be null.
            var properties = typeof(ConfigurationBase).GetProperties()
                .Where(prop => prop.IsDefined(typeof(XmlElementAttribute), false)).ToList();

            foreach (PropertyInfo prop in properties)
                prop.SetValue( this, prop.GetValue(other) );

            // IsHost has no [XmlElement], so the reflection loop skips it and it is copied here.
            IsHost = other.IsHost;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is read into a local so that an unsubscribe between the null check and the
        /// call cannot make it invoke null.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;     
            if (handler != null)
                handler.Invoke( this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
