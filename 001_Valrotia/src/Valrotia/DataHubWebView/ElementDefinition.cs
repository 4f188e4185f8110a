using System.Collections.Generic;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// One control type known to the page: its configuration prototype, where its markup is read
    /// from, the markup once read, and the elements that wait for it.
    /// </summary>
    public class ElementDefinition
    {
        public EditableObjectConfig Config;
        public string Url;
        public string XamlCache;
        public bool XamlRequested;
        public Dictionary<string, DynamicElement> WaitingList = new Dictionary<string, DynamicElement>();

        public ElementDefinition(EditableObjectConfig config, string url)
        {
            Config = config;
            Url = url;
        }
    }
}
