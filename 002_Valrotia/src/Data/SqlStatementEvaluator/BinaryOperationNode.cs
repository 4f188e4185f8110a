/*
 * Holds the two operands of an AND or OR node and fills them in arrival order, left then right. A
 * NOT placed in either slot takes the next appended node before that slot counts as filled.
 */
using System;
using System.Linq;

namespace Valrotia.Data.SqlStatementEvaluator
{
    internal class BinaryOperationNode: ExpressionTreeNode
    {
        private ExpressionTreeNode _leftChild;
        private ExpressionTreeNode _rightChild;

        public override bool AllLeafsAreAppended
        {
            get
            {
                return base.AllLeafsAreAppended;
            }
        }

        public ExpressionTreeNode LeftChild
        {
            get
            {
                return _leftChild;
            }
        }

        public ExpressionTreeNode RightChild
        {
            get
            {
                return _rightChild;
            }
        }
         
        public override void Append(ExpressionTreeNode expressionTreeNode)
        {
            if (_leftChild == null)
            {
                _leftChild = expressionTreeNode;
                return;
            }

            // A NOT on the left that still lacks its operand receives this node instead of the
            // right slot.
            if (_leftChild is NotNode && !_leftChild.AllLeafsAreAppended)
            {
                _leftChild.Append(expressionTreeNode);
                return;
            }

            if (_rightChild == null)
            {
                _rightChild = expressionTreeNode;

                // A NOT on the right still needs its operand, so this node stays incomplete and
                // ExpressionTree keeps handing the next node down to it.
                if (!(_rightChild is NotNode))
                {
                    base.AllLeafsAreAppended = true;
                }

                return;
            }

            // For a, AND, NOT, b: the NOT sits on the right, b becomes its operand here, and only
            // then is this node complete.
            if (_rightChild is NotNode && !_rightChild.AllLeafsAreAppended)
            {
                _rightChild.Append(expressionTreeNode);
                base.AllLeafsAreAppended = true;
                return;
            }

            throw new InvalidOperationException("Binary operation can have only two child nodes");
        }
    }
}
