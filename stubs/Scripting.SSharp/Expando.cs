// Stand-in for the S# script engine (Scripting.SSharp): Expando, the object to which scripts add
// fields by assigning them.
using System.Collections.Generic;

namespace Scripting.SSharp.Runtime.Promotion
{
    public class Expando
    {
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        /// <summary>
        /// The names of the fields assigned.
        /// </summary>
        public IEnumerable<string> Fields
        {
            get { return fields.Keys; }
        }

        /// <summary>
        /// A field not assigned yet reads as null.
        /// </summary>
        public object this[string name]
        {
            get
            {
                object value;
                return fields.TryGetValue(name, out value) ? value : null;
            }
            set { fields[name] = value; }
        }
    }
}
