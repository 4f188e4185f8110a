/*
 * Builds display text for a Condition from its active clauses. Runs of clauses whose Combine is
 * "and" are joined with && and wrapped in parentheses, and the runs are joined with ||. Only
 * Convert is usable, so any binding that uses this converter must be one-way.
 */
using Valrotia.NancyApi.Model;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace RemoteConfig.Logging
{
    public class ConditionExpressionConverter : IValueConverter
    {
        private string ConditionExpr(ConditionClause clause)
        {
            return clause.Lhs + " " + clause.Compare + " " + clause.Rhs;
        }

        private bool IsAnd(ConditionClause clause)
        {
            return clause.Combine.Equals("and", StringComparison.InvariantCultureIgnoreCase);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var conditionExpression = new StringBuilder();
            if (value is Condition condition)
            {
                // Inactive clauses are dropped before grouping, so each clause's Combine is judged
                // only against its active neighbours.
                var clauses = condition.ConditionClauses.Where(x => x.Active.Value).ToArray();
                for (var i = 0; i < clauses.Length; i++)
                {
                    if (i > 0)
                        conditionExpression.Append(" || ");
                    var skip = 0;
                    // A clause's Combine links it to the clause before it, so the first clause's
                    // Combine is never read. The loop counts how many following clauses say "and".
                    // Example: A, B, C with Combine or, and, or gives skip 1 at i=0 and a final
                    // result of "(A && B) || C".
                    while (i + skip + 1 < clauses.Length && IsAnd(clauses[i + skip + 1]))
                        skip++;
                    if (skip > 0)
                    {
                        // Parentheses are left out only when the run covers every active clause,
                        // which can happen only at i=0. Example: A, B, C all joined by "and" gives
                        // "A && B && C".
                        if (skip < clauses.Length-1)
                            conditionExpression.Append("(");
                        conditionExpression.Append(string.Join(" && ",
                            clauses.Skip(i).Take(skip + 1).Select(x => ConditionExpr(x))));
                        if (skip < clauses.Length-1)
                            conditionExpression.Append(")");
                        // This steps past the run. The for loop's increment then moves to the
                        // first clause after it.
                        i += skip;
                    }
                    else
                        conditionExpression.Append(ConditionExpr(clauses[i]) ?? "");
                }
            }

            return conditionExpression.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
