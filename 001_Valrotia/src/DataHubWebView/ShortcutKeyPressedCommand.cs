/*
 * Passes shortcut key events to App.ExecuteShortcutKeyScripts, and only while the editor is in run
 * or kiosk mode.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Controls;
using EditorModes = Valrotia.DataHubWebView.EditorModes;

namespace DataHubWebView
{
	[WebViewCommand()]
	public class ShortcutKeyPressedCommand : WebViewCommand
	{
		public override string Text
		{
			get { return _("Shortcut key pressed"); }
		}

		public override string Name
		{
			get { return "COMMAND_ShortcutKeyPressed"; }
		}

		#region
		public ShortcutKeyPressedCommand()
		{
		}
		#endregion

		public override bool CanExecuteInternal(object parameter)
		{
			// Only run and kiosk modes are acceptable for this command
			if (App.ViewModel.CurrentEditorMode != EditorModes.Run && App.ViewModel.CurrentEditorMode != EditorModes.Kiosk)
				return false;

			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			// The as-cast yields null for any parameter that is not a ShortcutKeyEventArgs, and
			// that null is passed on.
			App.ExecuteShortcutKeyScripts(parameter as ShortcutKeyEventArgs);
		}

		/// <summary>
		/// Replaces the base permission check so that only the mode check limits this command.
		/// </summary>
		protected override bool IsCommandPermitted()
		{
			return true;
		}
	}
}
