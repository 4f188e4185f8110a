/*
 * Holds a name and a value as a pair; both can be changed after construction.
 */
namespace Valrotia
{
    public class ScriptVariable
    {
        public string Name { get; set; }
        public object Value { get; set; }

        public ScriptVariable(string name, object value)
        {
            Name = name; ;
            Value = value;
        }
    }
}
