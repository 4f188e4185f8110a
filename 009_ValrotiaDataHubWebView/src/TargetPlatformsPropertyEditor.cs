using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// A property editor for selecting a target platform.
    /// </summary>
    [PropertyEditorType( "targetplatforms" )]
    public class TargetPlatformsPropertyEditor : CheckBoxListPropertyEditor
    {
    }

    /// <summary>
    /// A normal non drop-down property editor for selecting a target platform.
    /// </summary>
    [PropertyEditorType( "targetplatforms" )]
    public class TargetPlatformsNormalPropertyEditor : ReadOnlyTextPropertyEditor
    {
    }
}
