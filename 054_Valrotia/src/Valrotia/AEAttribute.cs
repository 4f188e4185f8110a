/*
 * Holds one alarm attribute (name, numeric id, variant type, value) and renders it as a
 * four-element parenthesized record. A constructed instance has only a name until SetState fills
 * the other three fields.
 */
namespace Valrotia
{
    public class AEAttribute
    {
        public AEAttribute(string name)
        {
            this.Name = name;
        }

        public void SetState(int id, int vartype, object value)
        {
            this.Id = id;
            this.Vartype = vartype;
            this.Value = value;
        }

        /// <summary>
        /// A null value becomes an empty string and a bool becomes 1 or 0. Values the numeric check
        /// accepts are written bare, and everything else goes through LispString escaping.
        /// </summary>
        private string ValueString(object value)
        {
            if (value == null)
            {
                value = string.Empty;
            }
            else if (value is bool)
            {
                value = ((bool) value) ? 1 : 0;
            }
            string str = !Extensions.IsNumeric(value) ? LispString.EscapedString(value.ToString(), true, true) : value.ToString();

            return str;
        }

        public override string ToString()
        {
            string str = LispString.EscapedString(this.Name, true, true);
            string str2 = this.ValueString(this.Value);
            // Example: name x, Id 3, Vartype 8 and Value true give the escaped x, then 3 8 1,
            // inside parentheses.
            return string.Format("({0} {1} {2} {3})", new object[] { str, this.Id, this.Vartype, str2 });
        }
        public string Name { get; set; }

        public int Id { get; set; }
        public int Vartype { get; set; }
        public object Value { get; set; }
    }
}
