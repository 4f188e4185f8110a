// skeleton
namespace Aga.Controls.Tree {
public interface ITreeModel { }
public class TreeModel : ITreeModel { }
public class Node { }
public class TreeViewAdv : System.Windows.Forms.Control { }
public class TreeNodeAdv { }
public enum TreeSelectionMode { }
public class TreeViewAdvEventArgs : System.EventArgs { }
}
namespace Aga.Controls.Tree.NodeControls {
public class NodeControl { }
public class BindableControl : NodeControl { }
public class NodeCheckBox : BindableControl { }
public class NodeTextBox : BindableControl { }
}
