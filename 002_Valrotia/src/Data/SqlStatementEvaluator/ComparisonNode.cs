/*
 * Base for leaves that test one column against one value, keeping the field name and parameter
 * copied from a parsed StringPart.
 */
namespace Valrotia.Data.SqlStatementEvaluator
{
    internal class ComparisonNode: LeafNode
    {
        private string _fieldName;
        private object _parameter;

        public string FieldName
        {
            get
            {
                return _fieldName;
            }

            set
            {
                _fieldName = value;
            }
        }
        
        public object Parameter
        {
            get
            {
                return _parameter;
            }

            set
            {
                _parameter = value;
            }
        }
       
        /// <summary>
        /// EqualNode uses this verbatim copy; the LIKE nodes override it without calling base so
        /// they can strip their '%' marks.
        /// </summary>
        public override void ProcessStringPart(StringPart stringPart)
        {
            _fieldName = stringPart.FieldName;
            _parameter = stringPart.Parameter;
            base.ProcessStringPart(stringPart);
        }
    }
}
