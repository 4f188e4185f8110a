/*
 * Carries a view-model point with its previous and new parent for a hierarchy-change notification;
 * note the constructor takes the old parent before the new.
 */
namespace Valrotia.DataHubAPI {
  using System;

  public class ViewModelHierarchyChangedEventArgs : EventArgs {
    public DataPointViewModel Point = null;
    public DataPointViewModel Parent = null;
    public DataPointViewModel OldParent = null;
    public ViewModelHierarchyChangedEventArgs(DataPointViewModel point, DataPointViewModel oldParent, DataPointViewModel parent) {
      Point = point;
      OldParent = oldParent;
      Parent = parent;
    }
  }
}
