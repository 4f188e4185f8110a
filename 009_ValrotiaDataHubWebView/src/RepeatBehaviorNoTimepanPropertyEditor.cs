/*
 * Registers an editor under the key "repeatbehaviornotimespan" that inherits all its behavior
 * unchanged from RepeatBehaviorPropertyEditor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;
namespace Valrotia.DataHubWebView
{
	[PropertyEditorType("repeatbehaviornotimespan")]
	public class RepeatBehaviorNoTimepanPropertyEditor : RepeatBehaviorPropertyEditor
	{
	}
}
