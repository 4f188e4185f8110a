using System.Collections.Generic;

namespace Valrotia.DataHubWebView
{

    /// <summary>
    /// Pairs an enum value with its localized display text.
    /// </summary>
    /// <typeparam name="T">The enum type.</typeparam>
    public class LocalizedEnumValue<T>
    {
        private KeyValuePair<T, string> kvp;

        public LocalizedEnumValue(T key, string value)
        {
            this.kvp = new KeyValuePair<T, string>(key, value);
        }

        public T Key
        {
            get
            {
                return kvp.Key;
            }
        }

        public string Value
        {
            get
            {
                return kvp.Value;
            }
        }

        public override string ToString()
        {
            // Returning the localized text lets controls that call ToString, such as list items,
            // display it directly.
            return this.Value;
        }
    }
}
