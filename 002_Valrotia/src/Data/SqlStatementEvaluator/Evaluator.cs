using System.Linq;

namespace Valrotia.Data.SqlStatementEvaluator
{
    /// <summary>
    ///     Represents an evaluator.
    /// </summary>
    internal static class Evaluator
    {
        #region Methods

        /// <summary>
        ///     Evaluates the specified data row.
        /// </summary>
        /// <param name="dataRow">The data row.</param>
        /// <param name="expressionTree">The expression tree.</param>
        /// <returns>
        ///     <c>true</c> if the data row meets the expression tree; <c>false</c> otherwise.
        /// </returns>
        private static bool Evaluate(DataRow dataRow, ExpressionTree expressionTree)
        {
            return expressionTree.Evaluate(dataRow);
        }

        /// <summary>
        ///     Wheres the specified data view.
        /// </summary>
        /// <param name="dataView">The data view.</param>
        /// <param name="whereClosure">The where closure.</param>
        /// <param name="parameters">The parameters.</param>
        public static void Where(DataView dataView, string whereClosure, params object[] parameters)
        {
            // The text is parsed once, and the resulting tree is tested against each row.
            var stringAnalizer = new StringAnalizer(whereClosure, SqlStatementPartEnum.Where, parameters);
            var stringParts = stringAnalizer.Analize();
            var index = 0;

            var expressionTreeBuilder = new ExpressionTreeBuilder(stringParts, false);
            var expressionTree = expressionTreeBuilder.BuildExpressionTree(ref index);
            for (var rowIndex = 0; rowIndex < dataView.Table.Rows.Count; rowIndex++)
            {
                // Only rows marked by DataView.From are tested. Matches are appended in table
                // order without clearing, so the view's rows must be cleared beforehand.
                if (dataView.Table.Rows[rowIndex].IsChildRow)
                {
                    if (Evaluate(dataView.Table.Rows[rowIndex], expressionTree))
                    {
                        dataView.Rows.Add(dataView.Table.Rows[rowIndex]);
                    }
                }
            }
        }

        #endregion
    }
}
