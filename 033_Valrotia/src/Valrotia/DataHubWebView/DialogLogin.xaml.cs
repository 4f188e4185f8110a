/*
 * Closes the login dialog with a result: OK sets DialogResult to true and Cancel sets it to false,
 * for the caller to read afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;

namespace Valrotia.DataHubWebView
{
	public partial class DialogLogin : ChildWindow
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
	}
}
