/*
 * Gathers string names for container properties: whether children can be ungrouped, selected,
 * added or removed, the child count, the child list, the selected child's name, and entries for
 * selecting or removing the selected child.
 */
namespace Valrotia.DataHubWebView.Literals.ControlClasses.IControlContainer {
  public static class Properties {
    public const string CanUngroup = @"CanUngroup";
    public const string CanSelectChild = @"CanSelectChild";
    public const string CanAddChild = @"CanAddChild";
    public const string CanRemoveChild = @"CanRemoveChild";
    public const string ChildCount = @"ChildCount";
    public const string PageElementChildren = @"PageElementChildren";
    public const string SelectedChildName = @"SelectedChildName";
    public const string SelectSelectedChild = @"SelectSelectedChild";
    public const string RemoveSelectedChild = @"RemoveSelectedChild";
  }
}
