/*
 * Holds the single operand of a NOT node: the first appended node becomes the child and marks the
 * node complete, and any further node throws. While incomplete, the tree and binary nodes pass the
 * next node down to it.
 */
using System;

namespace Valrotia.Data.SqlStatementEvaluator
{
    internal class UnaryOperationNode: ExpressionTreeNode
    {
        private ExpressionTreeNode _child;

        public override bool AllLeafsAreAppended
        {
            get
            {
                return base.AllLeafsAreAppended;
            }
        }

        public ExpressionTreeNode Child
        {
            get
            {
                return _child;
            }
        }

        public override void Append(ExpressionTreeNode expressionTreeNode)
        {
            if (_child == null)
            {
                _child = expressionTreeNode;
                base.AllLeafsAreAppended = true;
                return;
            }

            throw new InvalidOperationException("Unary operation can have only one child node");
        }
    }
}
