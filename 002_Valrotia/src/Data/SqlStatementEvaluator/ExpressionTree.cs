/*
 * Assembles nodes appended in token order into one tree and evaluates it for a DataRow through its
 * root. Nodes are combined strictly left to right, so AND does not bind tighter than OR.
 */
using System;
using System.Linq;
using System.Data;

namespace Valrotia.Data.SqlStatementEvaluator
{
    internal class ExpressionTree
    {
        private ExpressionTreeNode _rootNode;

        internal ExpressionTreeNode RootNode
        {
            get
            {
                return _rootNode;
            }
        }

        internal void Append(ExpressionTreeNode treeNode)
        {
            if (treeNode == null)
            {
                throw new System.ArgumentNullException("treeNode");
            }

            // A leaf becomes the root of an empty tree; otherwise the root must take it as an
            // operand, and a leaf root throws.
            if (treeNode is LeafNode)
            {
                if (_rootNode == null)
                {
                    _rootNode = treeNode;
                    return;
                }
                else
                {
                    _rootNode.Append(treeNode);
                    return;
                }
            }

            if (_rootNode == null)
            {
                _rootNode = treeNode;
                return;
            }

            // A complete root becomes the left operand of the new operator: for a OR b AND c,
            // OR(a,b) becomes the left child of AND.
            if (_rootNode.AllLeafsAreAppended)
            {
                var temp = _rootNode;
                _rootNode = treeNode;
                _rootNode.Append(temp);
                return;
            }
            else
            {
                // An unfinished root, such as an AND missing its right side or a NOT with no
                // operand, takes the operator as a child.
                _rootNode.Append(treeNode);
                return;
            }
        }

        internal bool Evaluate(DataRow dataRow)
        {
            return _rootNode.Evaluate(dataRow);
        }
    }
}
