using System;
using Valrotia;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Runtime.Remoting.Messaging;

namespace Plugin_AspHost
{
    /// <summary>
    /// Only Urls is read from and written to the file; InternalUrls is registered at runtime.
    /// </summary>
    [XmlRoot("AspHostConfig")]
    public class AspHostConfig
    {
        [XmlElement("AspUrls")]
        public List<AspUrl> Urls { get; set; }
        [XmlAttribute("ShowInternalUrls")]
        public bool ShowInternalUrls { get; set; }

        [XmlIgnore]
        public List<AspUrl> InternalUrls { get; set; }

        public AspHostConfig()
        {
            Urls = new List<AspUrl>();
            InternalUrls = new List<AspUrl>();
        }

        // Editing functions
        // Add new url to the config file. If exists url it is first removed and then added back
        public AspUrl AddUrl(string url, string filename, string classname, bool active, bool isInternal)
        {
            var previous_url = FindUrl(url);
            // Only entries with an identical Url are dropped; entries that match url by
            // prefix or wildcard stay.
            Urls.RemoveAll(x => x.Url == url);
            InternalUrls.RemoveAll(x => x.Url == url);
            return this.AddUrl(new AspUrl(url, filename, classname, active, isInternal));
        }

        // Remove url to the config file. if there is no previous url nothing happens
        public AspUrl RemoveUrl(string url)
        {
            var assigned_url = FindUrl(url);
            if (assigned_url != null)
            {
                Urls.Remove(assigned_url);
                // Both lists are tried because FindUrl searches both.
                InternalUrls.Remove(assigned_url);
                return assigned_url;
            }
            return null;
        }

        public AspUrl AddUrl(AspUrl url)
        {
            // IsInternal alone decides which list the entry joins, and so whether it is saved.
            if (url.IsInternal)
                InternalUrls.Add(url);
            else
                Urls.Add(url);
            return url;
        }

        // Main functions
        private bool UrlMatches(AspUrl url, string requestedUrl)
        {
            // Case-sensitive prefix bounded at '/'. For example, "/app" matches "/app" and
            // "/app/x" but not "/apple".
            if (requestedUrl.StartsWith(url.Url))
            {
                if (url.Url.Length == requestedUrl.Length
                    || requestedUrl[url.Url.Length] == '/')
                {
                    return true;
                }
            }
            // A leading '*' makes a suffix match. For example, "*.asp" matches "/a/b.asp".
            if (url.Url[0] == '*' && requestedUrl.EndsWith(url.Url.Substring(1)))
                return true;
            
            return false;
        }
        public AspUrl FindUrl(string requestedUrl)
        {
            AspUrl result = null;

            if (result == null)
            {
                // The loop keeps the last matching entry, and user Urls are searched before
                // InternalUrls, so a user entry shadows an internal one.
                foreach (var x in Urls)
                if (UrlMatches(x, requestedUrl))
                    result = x;
            }

            if (result == null)
            {
                foreach (var x in InternalUrls)
                if (UrlMatches(x, requestedUrl))
                    result = x;
            }
            return result;
        }

    }

    [XmlRoot("AspUrl")]
    public class AspUrl
    {
        // Store the loaded url's assembly. This let us load it just once and save it in memory.
        private Assembly _LoadedAssembly;

        //##########
        // Now we define the properties we are going to save to the XML file

        // The subpath that comes after the host name, e.g. "*.asp"
        [XmlAttribute("Url")]
        public String Url { get; set; }

        // Filely Class/assembly to be executed.
        // AutoClassname and SelectedClassname are ALWAYS a complete classname (namespace.classname)
        // Classname CAN be a file or a classname, so that other plugin can specify an already loaded assembly

        [XmlAttribute("Filename")]
        public String Filename { get; set; }

        // Define the type of plugin execution
        [XmlAttribute("Classname")]
        public String Classname { get; set; }

        // Define if configuration is active
        [XmlAttribute("Active")]
        public bool Active { get; set; }


        //##########
        // Now we define the auto/temporal properties, which are not loaded or saved,
        // but TEMPORALLY stored in memory while the plugin is running.

        // Stored assembly associated to Classname
        [XmlIgnore]
        public Assembly LoadedAssembly
        {
            get
            {
                return _LoadedAssembly;
            }
            set
            {
                // Assigning also recomputes AutoClassname.
                SetLoadedAssembly(value);
            }
        }

        // Store the current filetime to keep track if the file has changed
        [XmlIgnore]
        public DateTime Filetime { get; set; }

        // Classname detected when Classname is not defined (empty) by the user
        [XmlIgnore]
        public String AutoClassname { get; set; }

        // Then use this property to get the final classname. 
        // if Classname is not empty, then it use as the defined classname
        // If Classname is empty, then use the AutoClassname
        [XmlIgnore]
        public String SelectedClassname
        {
            get
            {
                if (String.IsNullOrEmpty(Classname))
                    return AutoClassname;
                else
                    return Classname;
            }
        }

        // Check if the url is an internal (reserved) configured url (or it comes from the user config file)
        [XmlIgnore]
        public bool IsInternal { get; set; }

        // Check if the url configuration details has been sent
        [XmlIgnore]
        public bool IsSent { get; set; }

        // ############
        // Constructors
        public AspUrl() { }

        public AspUrl(string url, string filename, string classname, bool active, bool isinternal)
        {
            this.Url = url;
            this.Filename = filename;
            this.Classname = classname;
            this.Active = active;
            this.IsInternal = isinternal;
            this.IsSent = false;
        }

        // This function simply brings all executable classes detected in the assembly that we are going to execute
        private List<Type> GetLoadedTypes(Assembly assembly, Predicate<Type> predicate)
        {
            List<Type> types = new List<Type>();
            try
            {
                // Only types defined in this assembly are kept.
                types = assembly.GetTypes().Where(i => i != null && predicate(i) &&
                        i.Assembly == assembly).ToList();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // When some types fail to load, ex.Types holds null in their place; the ones that
                // did load are still collected.
                foreach (var e in ex.Types)
                {
                    try
                    {
                        if (e != null && predicate(e) &&
                      e.Assembly == assembly)
                        {
                            types.Add(e);
                        }
                    }
                    catch (BadImageFormatException) { }
                }
            }
            return types;
        }

        // Store the assembly and detect the first class in it that can be executed
        private void SetLoadedAssembly(Assembly assembly)
        {
            _LoadedAssembly = assembly;
            if (assembly != null)
            {
                // Reset so that a name from an earlier assembly does not survive when no suitable
                // class is found; a null assembly leaves it untouched.
                AutoClassname = null;

                var aspClasses = GetLoadedTypes(assembly, x => x.IsSubclassOf(typeof(ThreadClass)));
                if (aspClasses.Count > 0)
                {
                    // GetTypes returns types in no defined order, so with several ThreadClass
                    // subclasses the choice is not fixed; set Classname to choose one.
                    AutoClassname = aspClasses[0].FullName;
                }
            }
        }
    }
}
