/*
 * Caches localized strings by key and raises change notifications whenever a value is stored, so
 * anything bound to the indexer refreshes. Each subclass decides whether a key's value is loaded
 * from command resources or from text resources.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.ComponentModel;
using System.Reflection;

namespace Valrotia.DataHubWebView.Resources
{
    public abstract class DynamicResourceStrings : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected readonly IDictionary<string, string> propertyBag = new Dictionary<string, string>();

        /// <summary>
        /// A key that was never registered reads as null, because TryGetValue leaves the value at
        /// its default.
        /// </summary>
        public string this[string index]
        {
            get { string value; propertyBag.TryGetValue(index, out value); return value; }
            set { propertyBag[index] = value; this.RaisePropertyChanged(index); }
        }
        public abstract void RegisterKey(string key);

        void RaisePropertyChanged(string propertyName)
        {
            if (null == this.PropertyChanged)
                return;
            // When the key names no public property, the event carries a null name, which tells
            // listeners that all properties changed.
            if (null == this.GetType().GetProperty(propertyName, BindingFlags.Public))
                this.PropertyChanged(this, new PropertyChangedEventArgs(null));
            else
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        void ResourceManagerHelper_UICultureChanged(object sender, EventArgs e)
        {
            // The keys are copied before Clear because RegisterKey skips keys that are already
            // cached; clearing first makes every key reload in the new culture.
            List<string> keys = new List<string>();
            keys.AddRange(this.propertyBag.Keys);
            this.propertyBag.Clear();
            foreach (string k in keys)
                this.RegisterKey(k);
        }
    }

    public class DynamicCommandStrings : DynamicResourceStrings
    {
        /// <summary>
        /// Duplicate registrations are ignored, so a cached value is never looked up again.
        /// </summary>
        public override void RegisterKey(string key)
        {
            if (!this.propertyBag.ContainsKey(key))
                this[key] = ResourceManagerHelper.GetCommandResourceString(key);
        }
    }

    public class DynamicTextStrings : DynamicResourceStrings
    {
        public override void RegisterKey(string key)
        {
            if (!this.propertyBag.ContainsKey(key))
                this[key] = ResourceManagerHelper.GetResourceTextString(key);
        }
    }
}
