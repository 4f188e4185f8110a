/*
 * Turns a list of StringPart tokens into an ExpressionTree, reading from a start index and
 * creating one node per token. Comparison tokens become leaves filled through ProcessStringPart,
 * while AND, OR and NOT become operator nodes that the tree links up. A '(' starts a nested
 * builder over the same list whose subtree root joins this tree as one node, and the nested call
 * reports through the ref index where its ')' was.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;

namespace Valrotia.Data.SqlStatementEvaluator
{
    internal class ExpressionTreeBuilder
    {
        /// <summary>
        /// Set only for builders started at '('; the top-level builder rejects ')'.
        /// </summary>
        private bool _expectClosingBracket;
        /// <summary>
        /// Each builder has its own tree, so a bracketed group is built separately and joined as
        /// one subtree.
        /// </summary>
        private ExpressionTree _expressionTree;
        private Collection<StringPart> _stringParts;

        public ExpressionTreeBuilder(Collection<StringPart> stringParts, bool expectClosingBracket)
        {
            if (stringParts == null)
            {
                throw new System.ArgumentNullException("stringParts");
            }

            _stringParts = stringParts;
            _expectClosingBracket = expectClosingBracket;
            _expressionTree = new ExpressionTree();
        }

        /// <summary>
        /// startIndex is read as the first token and, when ')' ends this builder, overwritten with
        /// that bracket's index so the caller resumes after it.
        /// </summary>
        public ExpressionTree BuildExpressionTree(ref int startIndex)
        {
            for (int i = startIndex; i < _stringParts.Count; i++)
            {
                StringPart part = _stringParts[i];
                switch (part.Type)
                {
                    // Operator tokens carry no field or value, so their nodes skip
                    // ProcessStringPart.
                    case StringPartType.And:
                        ExpressionTreeNode andNode = new AndNode();
                        _expressionTree.Append(andNode);
                        break;
                    case StringPartType.Equal:
                        EqualNode equalNode = new EqualNode();
                        // Comparison nodes copy the token's field name and value before being
                        // appended.
                        equalNode.ProcessStringPart(part);
                        _expressionTree.Append(equalNode);
                        break;
                    case StringPartType.Grater:
                        GraterNode graterNode = new GraterNode();
                        graterNode.ProcessStringPart(part);
                        _expressionTree.Append(graterNode);
                        break;
                    case StringPartType.GraterOrEqual:
                        GraterOrEqualNode graterOrEqualNode = new GraterOrEqualNode();
                        graterOrEqualNode.ProcessStringPart(part);
                        _expressionTree.Append(graterOrEqualNode);
                        break;
                    case StringPartType.LeftBracket:
                        // Step past '(' so the nested builder starts inside the group; for a, AND,
                        // (, b, OR, c, ) the inner builder starts at 3, stops at 6, and this loop
                        // continues at 7.
                        i++;
                        ExpressionTreeBuilder builder = new ExpressionTreeBuilder(_stringParts, true);
                        // The group's root is appended as a single node; an empty group yields a
                        // null root, which ExpressionTree.Append rejects.
                        _expressionTree.Append(builder.BuildExpressionTree(ref i).RootNode);
                        break;
                    case StringPartType.Less:
                        ExpressionTreeNode lessNode = new LessNode();
                        lessNode.ProcessStringPart(part);
                        _expressionTree.Append(lessNode);
                        break;
                    case StringPartType.LessOrEqual:
                        ExpressionTreeNode lessOrEqualNode = new LessOrEqualNode();
                        lessOrEqualNode.ProcessStringPart(part);
                        _expressionTree.Append(lessOrEqualNode);
                        break;
                    case StringPartType.Like:
                        // The '%' marks decide the node: '%x%' contains, '%x' ends with, 'x%'
                        // starts with, and anything else is an exact EqualNode match; a '%' inside
                        // the value stays literal.
                        if (part.Parameter.ToString().StartsWith("%", StringComparison.Ordinal))
                        {
                            if (part.Parameter.ToString().EndsWith("%", StringComparison.Ordinal))
                            {
                                var node = new ContainsNode();
                                node.ProcessStringPart(part);
                                _expressionTree.Append(node);
                            }
                            else
                            {
                                ExpressionTreeNode endsWithNode = new EndsWithNode();
                                endsWithNode.ProcessStringPart(part);
                                _expressionTree.Append(endsWithNode);
                            }
                        }
                        else if (part.Parameter.ToString().EndsWith("%", StringComparison.Ordinal))
                        {
                            var node = new StartsWithNode();
                            node.ProcessStringPart(part);
                            _expressionTree.Append(node);
                        }
                        else
                        {
                            var node = new EqualNode();
                            node.ProcessStringPart(part);
                            _expressionTree.Append(node);
                        }
                        break;
                    case StringPartType.Not:
                        // A NOT waits for its operand, which the tree hands to it from the next
                        // appended node.
                        ExpressionTreeNode notNode = new NotNode();
                        _expressionTree.Append(notNode);
                        break;
                    case StringPartType.Or:
                        ExpressionTreeNode orNode = new OrNode();
                        _expressionTree.Append(orNode);
                        break;
                    case StringPartType.RightBracket:
                        // A ')' only ends a nested builder; the index written to startIndex tells
                        // the caller where the group closed.
                        if (!_expectClosingBracket)
                        {
                            throw new InvalidOperationException("Unexpected right bracket");
                        }
                        startIndex = i;
                        return _expressionTree;
                    default:
                        throw new InvalidOperationException("Unrecognized string part type: " + part.Type.ToString());
                }
            }
            // The end of the list ends the build; startIndex is left unchanged on this path.
            return _expressionTree;
        }
    }
}
