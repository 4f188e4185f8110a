namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// Defines an attribute for a block device or module.
    /// </summary>
    /// <example>
    /// '(" Message" 1000 8 "HI HH LL LO ROCs DVT ")'
    /// </example>
    public class AEAttribute
    {
        /// <summary>
        /// The example shows the expected layout: name, id, vartype, value.
        /// </summary>
        public string Name { get; set; }
        public int Id { get; set; }
        public int Vartype { get; set; }
        /// <summary>
        /// Holds the raw text from the point, or "" when the point gave no value; it is never
        /// converted by vartype.
        /// </summary>
        public object Value { get; set; }

        public AEAttribute(string name)
        {
            Name = name;
        }

        public void SetState(int id, int vartype, object value)
        {
            Id = id;
            Vartype = vartype;
            Value = value;
        }
    }
}
