/*
 * Role a property editor serves: the value, expanded value, binding type or one binding
 * expression.
 */
namespace Valrotia.DataHubWebView
{
    public enum PropertyEditorPurposes
    {
        Value = 0,
        ValueExpanded = 1,
        BindingType = 2,
        PointBindingExpression = 3,
        SimpleBindingExpression = 4,
        ScriptBindingExpression = 5
    }
}
