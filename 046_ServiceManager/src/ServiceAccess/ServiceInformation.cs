/*
 * Holds the settings and live status of one Windows service, reading them from WMI, the service
 * controller and the registry. The constructor only stores the name. Load sets defaults, then
 * calls ReloadConfiguration to overwrite them from the Win32_Service record, and records the
 * loaded user and config folder as the previous values that NeedPassword compares against.
 * UpdateState refreshes State and then reloads the configuration without touching Username, so a
 * user edited in the interface survives a refresh. Setting ConfigFolder rebuilds Path from
 * ExePath, which depends on the registry install directory and Name.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.ComponentModel;
using System.Management;
using System.ServiceProcess;



namespace ServiceAccess
{
    public class ServiceInformation
    {
        private string _ConfigFolder;

        public static string SystemUser = "LocalSystem";

        public string Name { set; get; }

        public string Path { private set; get; }

        public string Description { set; get; }

        public string StartupType { set; get; }

        public string ConfigFolder
        {
            get {
                return _ConfigFolder;
            }

            // Path is rebuilt on every assignment and reads ExePath, and so the registry, at that
            // moment. For example, ExePath C:\Apps\Svc\a.exe and folder D:\cfg give
            // "C:\Apps\Svc\a.exe" -H "D:\cfg".
            set {
                _ConfigFolder = value;
                Path = string.Format("\"{0}\" -H \"{1}\"", this.ExePath, this.ConfigFolder);
            }
        }

        public bool ConfigFolderIsExplicit { set; get; }

        /// <summary>
        /// True only when Username differs from the user last read from the service and a specific
        /// non-system account is requested, so keeping the existing account asks for no password.
        /// </summary>
        public bool NeedPassword
        {
            get {
                return this.Username.CompareTo(this.PreviousUser) != 0 && this.RunAsSpecifiedUser;
            }
        }

        public string Username { set; get; }

        public string EffectiveUsername
        {
            // Returns SystemUser whenever WantSpecificUser is false, whatever Username holds.
            get {
                if (this.WantSpecificUser) {
                    return this.Username;
                }
                else {
                    return SystemUser;
                }
            }
        }

        public string Password { set; get; }

        public bool AutomaticRestart { set; get; }

        public bool CanInteractWithDesktop { set; get; }

        public string ErrorMessage { private set; get; }

        public string ErrorControl { private set; get; }

        public string ServiceType { private set; get; }

        public string State { set; get; }

        public bool IsInstalled { set; get; }
        
        public string ExeDir {
            get {
                // InstallDir is read from a per-service subkey under HKLM; if that subkey is
                // missing the directory is empty and the result is just Name. No separator is
                // inserted, so InstallDir C:\Apps\ with name Svc gives C:\Apps\Svc.
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Valrotia"); 
                key = key.OpenSubKey(this.Name); 
                string exeDir = (key != null ? (string)key.GetValue("InstallDir") : ""); 
                return exeDir + this.Name; 
            }
        }

        public string ExeName {
            get 
            {
                // Three fixed service names map to fixed executable names. Any other name falls
                // back to the file name of the running application, taken after the last backslash
                // of AdminPath.
                if (Name == "Valrotia DataHub")
                    return "TalmeNixV7.exe";
                if (Name == "OPC DataHub")
                    return "OPCDataHub.exe";
                if (Name == "Cascade DataHub")
                    return "DataHub.exe";
                string s = this.AdminPath;
                string exeName = s.Substring(s.LastIndexOf('\\') + 1);
                return exeName;
            }
        }

        public string AdminPath {
            get {
                string s = System.Windows.Forms.Application.ExecutablePath;
                return s;
            }
        }

        public string ExePath {
            get {
                return this.ExeDir + "\\" + this.ExeName;
            }
        }

        public bool WantSpecificUser { get; set; }

        public string PreviousUser { get; set; }

        public string PreviousConfigFolder { get; set; }


        public bool IsRunning
        {
            get
            {
                // Substring test, because State may hold a ServiceController status name or an
                // error message, which matches neither.
                return !string.IsNullOrEmpty(State) && State.Contains("Running");
            }
        }

        public bool IsStopped
        {
            get
            {
                return !string.IsNullOrEmpty(State) && State.Contains("Stopped");
            }
        }

        public bool RunAsSpecifiedUser
        {
            get
            {
                // Requires a non-empty name other than LocalSystem as well as the WantSpecificUser
                // choice.
                return !string.IsNullOrEmpty(this.Username) && this.Username.CompareTo(SystemUser) != 0 && this.WantSpecificUser;
            }
        }

        public ServiceInformation(string name)
        {
            this.Name = name;
        }
        

        /// <summary>
        /// Returns false with ErrorMessage set when the service is not installed or any step
        /// throws. Defaults are assigned first so that a missing service still leaves usable
        /// values.
        /// </summary>
        public bool Load()
        {
            bool result = true;
            try {
                ManagementObject serviceObject = new ManagementObject("Win32_Service.Name='" + this.Name + "'");
                this.StartupType = "Automatic";
                this.CanInteractWithDesktop = true;
                this.Username = SystemUser;
                this.Password = "";
                try {
                    // Default config folder is the per-user application data folder plus the
                    // service name; a failure here is ignored and the folder stays unset.
                    this.ConfigFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + this.Name;
                } catch {
                    
                }
                this.Description = "Real-time data collection, aggregation, processing, storage and visualization for industrial and financial applications.\n\n(C) 1995-2011 Valrotia Real-Time Systems Inc. (www.vendor.example)";
                if (!this.ReloadConfiguration(true)) {
                    this.ErrorMessage = "No service found: " + this.Name;
                    result = false;
                }
                // Snapshot taken after loading, so NeedPassword reports only later changes.
                // WantSpecificUser becomes true whenever the loaded account is not LocalSystem.
                this.PreviousUser = this.Username;
                this.WantSpecificUser = this.Username != SystemUser;
                this.PreviousConfigFolder = this.ConfigFolder;
            } catch (Exception e) {
                string err = e.Message;
                if (e.InnerException != null)
                    err += ": " + e.InnerException.Message;
                this.ErrorMessage = err;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns whether the service is installed. It still returns true when reading the WMI
        /// record fails, with the error text placed in State. With getUsername false, Username
        /// keeps its edited value while PreviousUser is still refreshed.
        /// </summary>
        public bool ReloadConfiguration(bool getUsername)
        {
            this.IsInstalled = IsServiceInstalled(this.Name);
            ManagementObject serviceObject = new ManagementObject("Win32_Service.Name='" + this.Name + "'");
            if (this.IsInstalled) {
                try {
                    serviceObject.Get();
                    string pathName = serviceObject["PathName"].ToString();
                    // The greedy prefix makes the last -H win, and the capture runs to the next
                    // quote. For example, "C:\a.exe" -H "D:\cfg" yields D:\cfg. Without -H,
                    // ConfigFolder and ConfigFolderIsExplicit stay unchanged.
                    string match = @".*-H ""?([^""]*)""?";
                    Match m = Regex.Match(pathName, match);
                    if (m.Success) {
                        pathName = m.Groups[1].Captures[0].Value;
                        this.ConfigFolder = pathName;
                        this.ConfigFolderIsExplicit = true;
                    }
                    this.StartupType = serviceObject["StartMode"].ToString();
                    this.ErrorControl = serviceObject["ErrorControl"].ToString();
                    this.ServiceType = serviceObject["ServiceType"].ToString();
                    this.State = serviceObject["State"].ToString();
                    this.CanInteractWithDesktop = (bool)serviceObject["DesktopInteract"];
                    // WMI reports Auto; it is normalized to the Automatic spelling that Load uses
                    // as its default.
                    if (this.StartupType == "Auto")
                        this.StartupType = "Automatic";
                    this.AutomaticRestart = IsServiceAutoRestart(this.Name);
                    if (getUsername) {
                        this.Username = serviceObject["StartName"].ToString();
                    }
                    this.PreviousUser = serviceObject["StartName"].ToString();
                }
                catch (ManagementException mex) {
                    // A NotFound error is shown as Not installed; any other error message goes
                    // into State, which makes IsRunning and IsStopped false.
                    if (mex.ErrorCode == ManagementStatus.NotFound)
                        this.State = "Not installed";
                    else
                        this.State = mex.Message;
                }
                catch (Exception ex) {
                    this.State = ex.Message;
                }
                return true;
            }
            return false;
        }

        public void UpdateState()
        {
            // Locking on the instance keeps concurrent refreshes from interleaving their writes to
            // State and the configuration.
            lock (this) {
                this.IsInstalled = IsServiceInstalled(this.Name);
                ServiceController svcInfo = new ServiceController(this.Name);
                if (IsInstalled) {
                    try {
                        // The status enum name, such as Running or Stopped, becomes State. For an
                        // installed service, ReloadConfiguration below then overwrites it with the
                        // WMI State value.
                        State = Convert.ToString(svcInfo.Status);
                    }
                    catch (Exception) {
                        State = "Not available";
                    }
                } else
                    State = "Not installed";
                svcInfo.Close();
                ReloadConfiguration(false);
            }
        }

        public static bool IsServiceInstalled(string svcName)
        {
            ServiceController svc = null;
            ServiceController[] array = ServiceController.GetServices();
            foreach (ServiceController s in array) {
                // A match on either the service name or the display name counts as installed.
                if (s.ServiceName == svcName || s.DisplayName == svcName) {
                    svc = s;
                    break;
                }
            }
            return (svc != null);
        }


        /// <summary>
        /// True only when the service is installed and at least one of its configured failure
        /// actions is a restart.
        /// </summary>
        public static bool IsServiceAutoRestart(string svcName)
        {
            bool result = false;
            if (IsServiceInstalled(svcName))
            {
                ServiceController svcInfo = new ServiceController(svcName);
                ServiceConfigurator sconfig = new ServiceConfigurator(svcInfo);
                ServiceConfigurator.SC_ACTION[] actions = sconfig.GetFailureActions();

                foreach (ServiceConfigurator.SC_ACTION act in actions)
                {
                    if (act.type == ServiceConfigurator.RestartActionEnum.Restart_it)
                    {
                        result = true;
                        break;
                    }
                }
                svcInfo.Close();
            }
            return result;
        }

    }
}
