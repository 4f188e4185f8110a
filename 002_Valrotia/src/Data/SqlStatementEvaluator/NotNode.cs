/*
 * Returns the opposite of its single child's result for the row.
 */
using System.Data;

namespace Valrotia.Data.SqlStatementEvaluator
{
    internal class NotNode : UnaryOperationNode
    {
        public override bool Evaluate(DataRow dataRow)
        {
            bool childNodeEvaluation = Child.Evaluate(dataRow);
            return !childNodeEvaluation;
        }
    }
}
