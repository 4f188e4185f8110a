/*
 * ANDs two child conditions for one DataRow; both children are evaluated first, so a false left
 * side does not short-circuit.
 */
using System.Data;

namespace Valrotia.Data.SqlStatementEvaluator
{
    internal class AndNode: BinaryOperationNode
    {
        public override bool Evaluate(DataRow dataRow)
        {
            bool leftNodeEvaluation = LeftChild.Evaluate(dataRow);
            bool rightNodeEvaluation = RightChild.Evaluate(dataRow);

            return leftNodeEvaluation && rightNodeEvaluation;
        }
    }
}
