using System;

namespace Valrotia.Data.SqlStatementEvaluator
{
    /// <summary>
    /// Complete as soon as it is created, and it can never take children.
    /// </summary>
    internal class LeafNode:ExpressionTreeNode
    {
        public override bool AllLeafsAreAppended
        {
            get
            {
                return true;
            }
        }

        public override void Append(ExpressionTreeNode expressionTreeNode)
        {
            throw new InvalidOperationException("Leaf node can't have child nodes");
        }
    }
}
