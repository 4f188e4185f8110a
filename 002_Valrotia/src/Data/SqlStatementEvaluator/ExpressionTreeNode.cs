/*
 * Base for every tree node, with defaults: Append ignores the node, Evaluate returns true,
 * ProcessStringPart does nothing. AllLeafsAreAppended is the completeness flag ExpressionTree
 * checks before placing an operator.
 */
using System.Data;

namespace Valrotia.Data.SqlStatementEvaluator
{
    internal class ExpressionTreeNode
    {
        private bool _allLeafsAreAppended;

        public virtual bool AllLeafsAreAppended
        {
            get
            {
                return _allLeafsAreAppended;
            }

            set
            {
                _allLeafsAreAppended = value;
            }
        }

        public virtual void Append(ExpressionTreeNode expressionTreeNode)
        {
            return;
        }

        public virtual bool Evaluate(DataRow dataRow)
        {
            return true;
        }

        public virtual void ProcessStringPart(StringPart stringPart)
        {
            return;
        }
    }
}
