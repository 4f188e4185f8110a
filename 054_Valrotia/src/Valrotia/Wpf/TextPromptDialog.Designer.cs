using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows.Controls;

namespace Valrotia.Wpf
{
    /// <summary>
    /// Interaction logic for TextPromptDialog.xaml
    /// </summary>
    public partial class TextPromptDialog : INotifyPropertyChanged
    {
    }
}
