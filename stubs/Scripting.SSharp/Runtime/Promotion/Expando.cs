// Stand-in for the S# script engine (Scripting.SSharp), which no registry serves: the object with
// named fields that scripts create. Only the members the project calls.
using System.Collections.Generic;

namespace Scripting.SSharp.Runtime.Promotion
{
    public class Expando
    {
        readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public IEnumerable<string> Fields
        {
            get { return fields.Keys; }
        }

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
