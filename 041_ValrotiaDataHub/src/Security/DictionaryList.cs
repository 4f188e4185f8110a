using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows.Forms;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Multimap where each key holds a list of every value added under it. The list is created on
    /// the first Add for that key.
    /// </summary>
    public class DictionaryList<TKey, TValue> : Dictionary<TKey, List<TValue>>
    {
        public DictionaryList()
            : base()
        { }

        public void Add(TKey key, TValue value)
        {
            List<TValue> list;
            if (!ContainsKey(key)) {
                list = new List<TValue>();
                // Binds to the inherited Dictionary.Add(key, list), not this overload, because the
                // argument is a list, not a TValue.
                this.Add(key, list);
            } else {
                list = this[key];
            }
            list.Add(value);
        }

        /// <summary>
        /// Builds a new flattened list on every read, in key enumeration order. Duplicates are
        /// kept.
        /// </summary>
        public List<TValue> AllValues {
            get {
                List<TValue> values = new List<TValue>();
                foreach (TKey key in Keys) {
                    List<TValue> list = this[key];
                    values.AddRange(list);
                }
                return values;
            }
        }

        /// <summary>
        /// Return the first value in the dictionary associated for the key.
        /// </summary>
        /// <param name="key">Dictionary key</param>
        /// <returns>First value in the list if it exists, or the default value if it doesn't.</returns>
        public TValue GetOne(TKey key)
        {
            if (ContainsKey(key)) {
                return this[key].FirstOrDefault();
            }
            return default(TValue);
        }

        /// <summary>
        /// Return the list of entries correpsonding to te given key.
        /// </summary>
        /// <param name="key">Dictionary key</param>
        /// <returns>List of values in the list if it exists, or an empty list if it doesn't.</returns>
        public List<TValue> GetAll(TKey key)
        {
            if (!ContainsKey(key)) {
                return new List<TValue>();
            }
            // Returns the stored list itself, so changes to it alter the dictionary. The empty
            // list for a missing key is not stored.
            return this[key];
        }
    }
}
