/*
 * Edits a condition. The pane remembers the data point last picked in the point tree. When a
 * clause row's point button is pressed, it writes that point, as "$" plus the escaped full name,
 * into the clause's left or right side. It then makes the expression text box re-read its binding.
 */
using Valrotia.NancyApi.Model;
using Valrotia.DataHubAPI;
using RemoteConfig.Extras;
using RemoteConfig.Scripting;
using System;
using System.Windows.Controls;

namespace RemoteConfig.Logging
{
    public partial class ConditionSelector : SelectorPane
    {
        private DataPoint SelectedPoint;

        public ConditionSelector()
        {
            InitializeComponent();
        }

        private void ConditionLine_ConditionChanged(object sender, EventArgs e)
        {
            (this.TBExpression.GetBindingExpression(TextBox.TextProperty)).UpdateTarget();
        }

        private void DCPoints_BranchSelectionChanged(object sender, object e)
        {
            SelectedPoint = e as DataPoint;
        }

        private void ConditionLine_PointSelected(object sender, bool isLhs)
        {
            // Nothing happens until a point has been picked in the tree.
            if (sender is ConditionLine cLine && SelectedPoint is { })
            {
                var txtBox = isLhs ? cLine.TBLhs : cLine.TBRhs;
                var clause = cLine.DataContext as ConditionClause;
                var cVar = isLhs ? clause.Lhs : clause.Rhs;
                var txtBoxStartPos = txtBox.SelectionStart;
                var dHVar = "$" + Valrotia.DataHubAPI.LispString.EscapedString(SelectedPoint.FullName, false, false);
                var newStr = dHVar;
                if (!string.IsNullOrEmpty(cVar)) {
                    // The inserted name replaces the text box's current selection, or goes in at
                    // the caret when nothing is selected. Example: Lhs "a + b" with "b" selected
                    // (start 4, length 1) and point X gives "a + $X".
                    newStr = cVar.Remove(txtBoxStartPos, txtBox.SelectionLength).Insert(txtBoxStartPos, dHVar);
                }
                if (isLhs) clause.Lhs = newStr; else clause.Rhs = newStr;
                txtBox.Focus();
                // Selecting the inserted name lets the user see exactly what was added.
                txtBox.Select(txtBoxStartPos, dHVar.Length);
                ConditionLine_ConditionChanged(cLine, null);
            }
        }

        private void ConditionLine_LhsPointSelected(object sender, EventArgs e)
        {
            ConditionLine_PointSelected(sender, true);
        }

        private void ConditionLine_RhsPointSelected(object sender, EventArgs e)
        {
            ConditionLine_PointSelected(sender, false);
        }
    }
}
