// skeleton
namespace Opc.Ua.Client.Controls {
public class BaseListCtrl : System.Windows.Forms.UserControl { }
public class ListItemActionEventArgs : System.EventArgs { }
public class CertificateListFilter { }
public class GuiUtils { }
}
