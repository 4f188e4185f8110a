/*
 * Defines the editor's menu and toolbar commands: help and about navigation, isolated storage and
 * log upkeep, options dialogs, page defaults and grid settings, the parameter picker, redo, exit
 * and logout, and new-page creation. Each concrete class supplies display text, a command
 * identifier in Name and sometimes a tooltip. CanExecuteInternal gates the command on the editor
 * mode or on state read from App.ViewModel and CurrentCanvas, and ExecuteInternal hands the work
 * to App, Trace or the canvas. Attributes on each class declare the permissions it needs. Three
 * abstract bases hold the shared execute logic so that subclasses only supply values.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Controls;
using EditorModes = Valrotia.DataHubWebView.EditorModes;
using System.Windows.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using System.IO;
using DataHubWebView.Core;

namespace DataHubWebView
{
	#region Help Commands

	/// <summary>
	/// Opens help in the browser. Url uses the branding's OnlineHelpUrl when branding data is
	/// loaded and the value is non-empty; otherwise it uses a fixed help address.
	/// </summary>
	[DataHubWebView.WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_RunMode", "WebView_RunMode_BrowseInternet")]
	public class BrandedViewHelpCommand : NavigateCommand
	{
		public override string Text
		{
			get
			{
				return _("View Help");
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_HelpBrandedViewHelp";
			}
		}

		public override String Url
		{
			get
			{
				if (App.ViewModel.BrandingData != null && !string.IsNullOrEmpty(App.ViewModel.BrandingData.OnlineHelpUrl))
					return App.ViewModel.BrandingData.OnlineHelpUrl;
				else
					return "https://help.example/docs-v9/";
			}
		}
	}

	[DataHubWebView.WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_RunMode", "WebView_RunMode_BrowseInternet")]
	public class BrandedAboutCommand : NavigateCommand
	{
		public override string Text
		{
			get
			{
				// Null-conditional access makes the label null rather than throwing when the view
				// model or branding data is not loaded yet.
				return App.ViewModel?.BrandingData?.HelpAboutProduct;
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_HelpBrandedAbout";
			}
		}

		/// <summary>
		/// Replaces navigation with the about dialog, so no Url override is needed here.
		/// </summary>
		public override void ExecuteInternal(object parameter)
		{
			App.ShowAboutDialog(true);
		}
	}

	[DataHubWebView.WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_RunMode", "WebView_RunMode_BrowseInternet")]
	public class BrandedAboutCompanyCommand : NavigateCommand
	{
		public override string Text
		{
			get
			{
				return App.ViewModel?.BrandingData?.HelpAboutCompany;
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_HelpBrandedAboutCompany";
			}
		}

		public override String Url
		{
			get
			{
				// With no branding or no company URL this returns an empty string, not null.
				if (App.ViewModel.BrandingData != null && !string.IsNullOrEmpty(App.ViewModel.BrandingData.CompanyUrl))
					return App.ViewModel.BrandingData.CompanyUrl;
				else
					return string.Empty;
			}
		}
	}

	[DataHubWebView.WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_RunMode", "WebView_RunMode_BrowseInternet")]
	public class NavigateToControlHelpCommand : NavigateCommand
	{
		public override string Text
		{
			get
			{
				return _("View Control Help");
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_NavigateToControlHelp";
			}
		}

		/// <summary>
		/// Builds a help link for the selected control and returns null unless exactly one element
		/// is selected and that element has an editable config.
		/// </summary>
		public override Uri Uri
		{
			get
			{
				Uri result = null;
				
				if (CurrentCanvas.SelectedElements != null && CurrentCanvas.SelectedElements.Count == 1 && CurrentCanvas.SelectedElements[0].EditableObjectConfig != null)
				{
					var element = CurrentCanvas.SelectedElements[0].EditableObjectConfig;
					if (!string.IsNullOrEmpty(element.HelpFileName))
					{
						// RelativeOrAbsolute lets a relative help file name parse without
						// throwing; the check below then discards any relative result.
						result = new Uri(element.HelpFileName, UriKind.RelativeOrAbsolute);		
						if (!result.IsAbsoluteUri)
							result = null;
					}
					// Falls back to a help page keyed by control name, with spaces removed and the
					// whole string lowercased; a control named "Trend Chart" gives the fragment
					// "#re-wv-trendchart.html".
					if (result == null) //verify that result wasn't set to a bad (relative) URL
						result = new Uri(string.Format("{0}#re-wv-{1}.html", "https://help.example/docs/", element.ControlName.Replace(" ", string.Empty)).ToLower());
				}
				return result;
			}
		}

		/// <summary>
		/// Disabled outside Design mode, or when exactly one element is selected but it has no
		/// config. With zero or several elements selected the command stays enabled and Uri returns
		/// null.
		/// </summary>
		public override bool CanExecuteInternal(object parameter)
		{            
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design ||
					(CurrentCanvas.SelectedElements != null && CurrentCanvas.SelectedElements.Count == 1 && CurrentCanvas.SelectedElements[0].EditableObjectConfig == null))
				return false;
			else
				return true;
		}
	}
	#endregion

	#region Isolated Storage / Log Commands

	/// <summary>
	/// Lets the user approve more isolated storage quota. It is enabled only while Trace reports
	/// that an increase is required.
	/// </summary>
	[DataHubWebView.WebViewCommand]
	public class IncreaseIsolatedStorageCommand : WebViewCommand
	{
		public override string Text
		{
			get
			{
				return _("Approve Isolated Storage Increase...");
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_IncreaseIsolatedStorageQuota";
			}
		}

		public override string Tooltip
		{
			get
			{
				return _("Authorizes a quota increase to Isolated Storage");
			}
		}

        public override bool CanExecuteInternal(object parameter)
		{
			if (!Trace.IsolatedStorageQuotaIncreaseRequired)
				return false;

			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			Trace.CheckIsolatedStorageFreeSpace(true, true);
		}

        #region Overrides

        /// <summary>
        /// Overrides the base permission check to permit this command unconditionally; the class
        /// also carries no permission attributes.
        /// </summary>
        protected override bool IsCommandPermitted()
        {
            return true;
        }

        #endregion
	}

	/// <summary>
	/// Prompting variant: App asks the user to confirm before any log files are purged.
	/// </summary>
	[DataHubWebView.WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_DesignMode", "WebView_DesignMode_Troubleshoot")]
	public class PurgeOldLogFilesCommand : WebViewCommand
	{
		public override string Text
		{
			get
			{
				return _("Purge Old Log Files...");
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_PurgeOldLogFiles";
			}
		}

		public override string Tooltip
		{
			get
			{
				return _("Deletes old log files to free space in Isolated Storage");
			}
		}

		public override bool CanExecuteInternal(object parameter)
		{
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
				return false;

			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			App.PromptUserToConfirmLogFilePurge();
		}
	}

	[DataHubWebView.WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_DesignMode", "WebView_DesignMode_Troubleshoot")]
	public class PurgeOldLogFilesNoPromptCommand : WebViewCommand
	{
		public override string Text
		{
			get
			{
				return _("Purge Old Log Files");
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_PurgeOldLogFilesNoPrompt";
			}
		}

		public override bool CanExecuteInternal(object parameter)
		{
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
				return false;

			return true;
		}

		/// <summary>
		/// Purges without a prompt, then rechecks isolated storage space; the order puts the space
		/// check after the deletion.
		/// </summary>
		public override void ExecuteInternal(object parameter)
		{
			Trace.PurgeOldLogFiles(false);
			Trace.CheckIsolatedStorageFreeSpace(false, true);
		}
	}
	#endregion
	
	#region Options Commands

	/// <summary>
	/// Enabled in every editor mode; access is controlled only by the options permissions and the
	/// control-requestable attribute.
	/// </summary>
	[DataHubWebView.WebViewCommand]
	[RequiresControlRequestablePermission]	
	[RequiresAllDataHubPermissions("WebView_DesignMode", "WebView_DesignMode_ChangeOptions")]
	public class ChangeLanguageCommand : WebViewCommand
	{
		public override string Text
		{
			get
			{
				return _("Language");
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_ChangeLanguage";
			}
		}

		public override string Tooltip
		{
			get
			{
				return _("Changes the user interface language of the application");
			}
		}

		public override bool CanExecuteInternal(object parameter)
		{            
			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
		}
	}
	
	/// <summary>
	/// Shared base for options dialogs. Subclasses choose how the category list filters the dialog
	/// and which category gets focus, and ExecuteInternal passes these along with Name to
	/// App.ShowOptionsWithFilter.
	/// </summary>
	public abstract class ShowOptionsCommand : WebViewCommand
	{
		protected abstract OptionCategoryFilter CategoryFilter {get;}
		protected abstract List<String> Options { get; }
		protected abstract String FocusedCategory { get;}

		public override bool CanExecuteInternal(object parameter)
		{
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
				return false;

			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			// A bool parameter decides whether the dialog can be cancelled; any other argument,
			// including null, leaves it cancellable.
			bool cancellable = parameter is bool ? (bool)parameter : true;
			App.ShowOptionsWithFilter(Name, CategoryFilter, Options, FocusedCategory, cancellable);		
		}
	}

	[DataHubWebView.WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_DesignMode", "WebView_DesignMode_ChangeOptions")]
	public class ShowOptionsDialogCommand : ShowOptionsCommand
	{
		/// <summary>
		/// Shows every category except ScriptCookies, with no category focused; ScriptCookies has
		/// its own command below.
		/// </summary>
		protected override OptionCategoryFilter CategoryFilter{get{ return OptionCategoryFilter.NotTheseCategories;}}
		protected override string FocusedCategory {get{return null;}  }
		/// <summary>
		/// Each read builds a new list, so callers can't change a shared instance.
		/// </summary>
		protected override List<String> Options { get{ return new List<string>(){"ScriptCookies"}  ; }}

		public override string Text
		{
			get
			{
				return _("Options");
			}
		}

		/// <summary>
		/// This identifier is also what the base class passes to the options dialog as its first
		/// argument.
		/// </summary>
		public override string Name 
		{
			get 
			{
				return "COMMAND_ShowOptionsDialog";
			}
		}
	}

	/// <summary>
	/// Needs the Troubleshoot permission on top of ChangeOptions because it opens the diagnostics
	/// settings.
	/// </summary>
	[DataHubWebView.WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_DesignMode", "WebView_DesignMode_ChangeOptions", "WebView_DesignMode_Troubleshoot")]
	public class ShowOptionsDialogTraceConfigurationCommand : ShowOptionsCommand
	{
		protected override OptionCategoryFilter CategoryFilter{get{ return OptionCategoryFilter.TheseCategories;}}
		protected override List<String> Options { get{ return new List<string>(){"Diagnostics"}  ; }}
		/// <summary>
		/// Focuses the first (and only) filtered category, "Diagnostics"; Options builds a fresh
		/// list on every read.
		/// </summary>
		protected override String FocusedCategory {get{return Options [0];}  }

		public override string Text
		{
			get
			{
				return _("Trace Configuration");
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_ShowOptionsDialog_TraceConfiguration";
			}
		}

		public override string Tooltip
		{
			get
			{
				return _("Displays trace configuration options");
			}
		}
	}

	[DataHubWebView.WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_DesignMode", "WebView_DesignMode_ChangeOptions")]
	public class ShowOptionsDialogScriptCookiesCommand : ShowOptionsCommand
	{ 
		protected override OptionCategoryFilter CategoryFilter { get{ return OptionCategoryFilter.TheseCategories;}}			
		protected override List<String> Options { get { return new List<string>(){"ScriptCookies"}  ; } } 
		protected override String FocusedCategory { get{return Options [0];  } }

		public override string Text
		{
			get
			{
				return _("Script Cookies");
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_ShowScriptCookiesDialog";
			}
		}

		public override string Tooltip
		{
			get
			{
				return _("Displays session cookies used by the script environment");
			}
		}

		/// <summary>
		/// Widens the base gate so cookies can also be viewed in Run mode, not only Design.
		/// </summary>
		public override bool CanExecuteInternal(object parameter)
		{
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design && App.ViewModel.CurrentEditorMode != EditorModes.Run)
				return false;

			return true;
		}
	}
	#endregion
	
	#region Page / Layout Commands
	
	[DataHubWebView.WebViewCommand]
	[RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	public class ApplyUserDefaultPagePropertiesCommand : WebViewCommand
    {
        public override string Text
        {
            get
            {
                return _("Apply Default Page Properties");
            }
        }

        public override string Name 
        {
			get 
			{
				return "COMMAND_ApplyUserDefaultPageProperties";
			}
		}

		/// <summary>
		/// The null page check must come before IsReadOnly is read. Apply also needs defaults saved
		/// through SaveUserDefaultPagePropertiesCommandCommand or otherwise initialized.
		/// </summary>
		public override bool CanExecuteInternal(object parameter)
		{
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
				return false;

			if (App.ViewModel.CurrentPage == null)
				return false;

			if (!App.ViewModel.UserDefaultCanvasProperties.IsInitialized())
				return false;

			if (App.ViewModel.CurrentPage.IsReadOnly)
				return false;
			
			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			// Copies the stored default canvas properties into the current page's config, using
			// the current interface layout.
			CurrentCanvas.CopyCanvasPropertiesToPageConfig(App.ViewModel.UserDefaultCanvasProperties, App.ViewModel.CurrentInterfaceLayout);
		}
    }

	[DataHubWebView.WebViewCommand]
	[RequiresAnyWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	[RequiresAllDataHubPermissions("WebView_DesignMode")]
	public class SaveUserDefaultPagePropertiesCommandCommand : WebViewCommand
    {
        public override string Text
        {
            get
            {
                return _("Set User Default Page Properties");
            }
        }

        public override string Name 
        {
			get 
			{
				return "COMMAND_SaveUserDefaultPageProperties";
			}
		}

		public override bool CanExecuteInternal(object parameter)
		{
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
				return false;

			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			// Captures the current canvas properties as the new defaults in the view model first,
			// so the setting saved next serializes the new value.
			App.ViewModel.UserDefaultCanvasProperties = CurrentCanvas.GetCanvasProperties();
			// Persists the defaults as a string under the "Canvas Properties" application setting.
			ApplicationSettingsHelper.SaveApplicationSetting("Canvas Properties", App.ViewModel.UserDefaultCanvasProperties.ToString(), true);
		}
	}
	
	[DataHubWebView.WebViewCommand]
	[RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	public class SetGridLinesTypeCommand : WebViewCommand
    {  
		public override string Text
		{
			get
			{
				return _("Set Grid Lines Type");
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_SetGridlineType";
			}
		}

		/// <summary>
		/// Available in Login mode as well as Design mode, like the other grid commands.
		/// </summary>
		public override bool CanExecuteInternal(object parameter)
		{
			if (!App.ViewModel.IsLoginOrDesignMode)
				return false;

			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			// A bool parameter sets dot-style gridlines directly; with no bool the dot/line style
			// is toggled instead.
			if (parameter is bool)
			{
				CurrentCanvas.DrawGridlinesAsDots = (bool)parameter;
				return;
			}			
			CurrentCanvas.DrawGridlinesAsDots = !CurrentCanvas.DrawGridlinesAsDots;
		}
	}

	[DataHubWebView.WebViewCommand]
	[RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	public class ShowGridLinesCommand : WebViewCommand
    {  
		public override string Text
		{
			get
			{
				return _("Show Grid Lines");
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_ToggleGridlines";
			}
		}

		public override string Tooltip
		{
			get
			{
				return _("Show/Hide Gridlines");
			}
		}

		public override bool CanExecuteInternal(object parameter)
		{
			if (!App.ViewModel.IsLoginOrDesignMode)
				return false;

			return true;
		}

		/// <summary>
		/// A bool argument shows or hides the grid explicitly; any other argument toggles it.
		/// </summary>
		public override void ExecuteInternal(object parameter)
		{
			if (parameter is bool)
			{
				CurrentCanvas.DisplayGrid((bool)parameter);
				return;
			}			
			CurrentCanvas.ToggleGrid();
		}
	}

	[DataHubWebView.WebViewCommand]
	[RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	public class SnapToGridCommand : WebViewCommand
    {  
		public override string Text
		{
			get
			{
				return _("Snap To Grid");
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_ToggleSnapToGrid";
			}
		}

		public override string Tooltip
		{
			get
			{
				return _("Turn Snap to Grid On/Off");
			}
		}

		public override bool CanExecuteInternal(object parameter)
		{
			if (!App.ViewModel.IsLoginOrDesignMode)
				return false;

			return true;
		}

		/// <summary>
		/// Same pattern: a bool sets snapping on or off, and anything else toggles it.
		/// </summary>
		public override void ExecuteInternal(object parameter)
		{
			if (parameter is bool)
			{
				CurrentCanvas.ToggleSnap((bool)parameter);
				return;
			}			
			CurrentCanvas.ToggleSnap();
		}
	}
	#endregion
	
	#region Parameter Picker Commands
	
	/// <summary>
	/// First step of the parameter picker. It covers the work area and puts the canvas into
	/// target-capture mode; SubmitParameterPickerResultCommand later undoes both.
	/// </summary>
	[DataHubWebView.WebViewCommand]
	[RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	public class CaptureDynamicElementCommand : WebViewCommand
    {
        public override string Text
        {
            get
            {
                return _("Capture DynamicElement");
            }
        }

        public override string Name 
        {
			get 
			{
				return "COMMAND_CaptureDynamicElement";
			}
		}

		public override string Tooltip
		{
			get
			{
				return _("Select the target Control, and then the target Parameter");
			}
		}

		/// <summary>
		/// Requires Design mode, a selected Property Explorer item to bind, and an editable current
		/// page.
		/// </summary>
		public override bool CanExecuteInternal(object parameter)
		{
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
				return false;

			if (App.ViewModel.PropertyExplorerSelectedItem == null)
				return false;

			if (!App.IsPageEditable(App.ViewModel.CurrentPage))
				return false;
			
			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			// The cover is shown before capture starts, so the capture runs under the
			// drawing-surface cover.
			App.SetWorkAreaCoverVisibility(WorkAreaCoverVisibilityReason.DrawingSurfaceOperation);
			CurrentCanvas.CaptureTargetDynamicElement(true);
		}
    }

	[DataHubWebView.WebViewCommand]
	[RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	public class SubmitParameterPickerResultCommand : WebViewCommand
    {
        public override string Text
        {
            get
            {
                return _("Submit Parameter Picker Result");
            }
        }

        public override string Name 
        {
			get 
			{
				return "COMMAND_SubmitParameterPickerResult";
			}
		}

		public override bool CanExecuteInternal(object parameter)
		{
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
				return false;

			if (App.ViewModel.PropertyExplorerSelectedItem == null)
				return false;

			if (!App.IsPageEditable(App.ViewModel.CurrentPage))
				return false;

			return true;
		}

		/// <summary>
		/// Binds only when the argument is a Parameter. Any other argument still removes the cover
		/// and ends capture, so the picker is always closed.
		/// </summary>
		public override void ExecuteInternal(object parameter)
		{
			if (parameter is Parameter && App.ViewModel.PropertyExplorerSelectedItem != null)
			{
				// Stores the parameter's name reference as a simple binding expression and
				// switches the binding type to Simple to match.
				App.ViewModel.PropertyExplorerSelectedItem.SimpleBindingExpression = ((Parameter)parameter).GetParameterNameReference();
				App.ViewModel.PropertyExplorerSelectedItem.BindingType = ParameterBindingType.Simple;
			}			
			App.SetWorkAreaCoverVisibility(WorkAreaCoverVisibilityReason.None);
			CurrentCanvas.CaptureTargetDynamicElement(false);
		}
	}

	[DataHubWebView.WebViewCommand]
	[RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	public class ToggleParameterPickerFilterMatchingTypeCommand : WebViewCommand
    {
        public override string Text
        {
            get
            {
                return _("Filter By Matching Type");
            }
        }

        public override string Name 
        {
			get 
			{
				return "COMMAND_ToggleParameterPickerFilterMatchingType";
			}
		}

		/// <summary>
		/// Only the mode is checked; execution dereferences ParameterPickerTargetDynamicElement, so
		/// a picker target must already be set.
		/// </summary>
		public override bool CanExecuteInternal(object parameter)
		{
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
				return false;

			return true;
			}

		public override void ExecuteInternal(object parameter)
		{
			//We have just changed the FilterMatchingType property, so rebuild the list.
			App.BuildMenuItemsForParameterPicker(App.ViewModel.ParameterPickerTargetDynamicElement.EditableObjectConfig);
			// Reopens the context menu on the same target, using the mouse event arguments saved
			// when the picker first opened, so the rebuilt list appears in place.
			App.ShowContextMenu(App.ViewModel.ParameterPickerTargetDynamicElement, App.ViewModel.ParameterPickerContextMenuSavedMouseEventArgs);					
		}
    }

	[DataHubWebView.WebViewCommand]
	[RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	public class ToggleParameterPickerIncludeCommonPropertiesCommand : WebViewCommand
    {
        public override string Text
        {
            get
            {
                return _("Include Common Parameters");
            }
        }

        public override string Name 
        {
			get 
			{
				return "COMMAND_ToggleParameterPickerIncludeCommonProperties";
			}
		}

		public override bool CanExecuteInternal(object parameter)
		{
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
				return false;

			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			//We have just changed the IncludeCommonProperties property, so rebuild the list.
			App.BuildMenuItemsForParameterPicker(App.ViewModel.ParameterPickerTargetDynamicElement.EditableObjectConfig);
			// Reopens the rebuilt menu at the saved target and mouse position, as the filter
			// toggle does.
			App.ShowContextMenu(App.ViewModel.ParameterPickerTargetDynamicElement, App.ViewModel.ParameterPickerContextMenuSavedMouseEventArgs);					
		}
    }
    #endregion

	#region Login / Logout / Exit Commands

	[DataHubWebView.WebViewCommand]
	[RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	public class RedoCommand : WebViewCommand
	{
		public override string Text
		{
			get
			{
				return _("Redo");
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_Redo";
			}
		}

		public override string Tooltip
		{
			get
			{
				return _("Redo");
			}
		}

		/// <summary>
		/// An empty redo stack disables the command before the mode is checked.
		/// </summary>
		public override bool CanExecuteInternal(object parameter)
		{
			if (CurrentCanvas.CanvasViewModel.UndoService.RedoStack.Count == 0)
			{
				return false;
			}
			
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
				return false;

			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			CurrentCanvas.CanvasViewModel.UndoService.Redo();				
		}
	}

	
	/// <summary>
	/// Shared exit path. Subclasses only say whether to restart and whether to delete the saved
	/// layout; ExecuteInternal decides whether to ask the user first.
	/// </summary>
	public abstract class CloseApplicationCommand : WebViewCommand
	{
		protected abstract bool RestartApplication { get; }
		protected abstract bool ResetUI { get; }

		public override bool CanExecuteInternal(object parameter)
		{
			if (!App.ViewModel.IsDesignRunOrKioskMode)
				return false;

			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			// Prompt resolution example: an argument of true asks for Always. If
			// ShowExitConfirmation is UnsavedChanges, that becomes UnsavedChanges, and a clean
			// page then logs out with no dialog. If ShowExitConfirmation is Never, it never
			// prompts.
			LogoutConfirmationPrompt prompt = LogoutConfirmationPrompt.UnsavedChanges; //The default for this method
			
			//These will be overridden by syntax such as Exit true/prompt/check dirty
			if (parameter is bool)
				prompt = ((bool)parameter) ? LogoutConfirmationPrompt.Always : LogoutConfirmationPrompt.Never;
			else if (parameter is LogoutConfirmationPrompt)
				prompt = (LogoutConfirmationPrompt)parameter;

			//But administrators can force a consistent prompt behavior using trace settings				
			switch (InitParamSettings.ShowExitConfirmation)
			{
				case LogoutConfirmationPrompt.Never:  //Never prompt the user even if the page is dirty
					prompt = LogoutConfirmationPrompt.Never;
					break;
				case LogoutConfirmationPrompt.UnsavedChanges: //Only prompt the user when the page is dirty
					if (prompt == LogoutConfirmationPrompt.Always)
						prompt = LogoutConfirmationPrompt.UnsavedChanges;
					break;
			}

			// A dirty page prompts unless the resolved mode is Never. Logout then runs only
			// through the ExecuteLogout callback, and the return skips the direct call below.
			if (App.IsDirty)
			{
				if (prompt == LogoutConfirmationPrompt.Always || prompt == LogoutConfirmationPrompt.UnsavedChanges)
				{
					DataHubWebView.Core.Common.ConfirmCommand(args: new DataHubWebView.Core.CommandArguments("COMMAND_SecurityLogout", parameter, ConfirmationReasonFlags.IsDirty),
						reason: ConfirmationReasonFlags.IsDirty,
						buttons: DialogButtons.Yes | DialogButtons.No | DialogButtons.Cancel,
						callback: ExecuteLogout);
					return;
				}
			}
			else if (prompt == LogoutConfirmationPrompt.Always)		
			{
				DataHubWebView.Core.Common.ConfirmCommand(args: new DataHubWebView.Core.CommandArguments("COMMAND_SecurityLogout", parameter, ConfirmationReasonFlags.IsDirty),
						reason: ConfirmationReasonFlags.IsDirty,
						buttons: DialogButtons.Yes | DialogButtons.No | DialogButtons.Cancel,
						callback: ExecuteLogout);
				return;
			}
			
			// No confirmation is needed, so logout runs at once; the argument is null because
			// ExecuteLogout does not read it.
			ExecuteLogout(null);			
		}

		/// <summary>
		/// Deletes the saved layout before logging out when ResetUI is set, then passes the restart
		/// flag to App.SecurityLogout.
		/// </summary>
		private void ExecuteLogout(object parameters)
		{
			if (ResetUI)
				App.DeleteSavedLayout(true);

			App.SecurityLogout(RestartApplication);
		}
	}

	[DataHubWebView.WebViewCommand]
	[RequiresControlRequestablePermission]
	public class ExitCommand : CloseApplicationCommand
	{
		public override string Text
		{
			get
			{
				return _("Exit");
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_Exit";
			}
		}

		public override string Tooltip
		{
			get
			{
				return _("Ends the current user session and exits the application");
			}
		}

		/// <summary>
		/// Exit ends the session without restarting and keeps the saved layout.
		/// </summary>
		protected override bool RestartApplication { get { return false; } }
		protected override bool ResetUI { get { return false; } }

        #region Overrides

        protected override bool IsCommandPermitted()
        {
            return true;
        }

        #endregion
	}

	[DataHubWebView.WebViewCommand]
	[RequiresControlRequestablePermission]
	public class LogoutCommand : CloseApplicationCommand
	{
		public override string Text
		{
			get
			{
				return _("Logout and Restart");
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_SecurityLogout";
			}
		}

		public override string Tooltip
		{
			get
			{
				return _("Ends the current user session and restarts the application");
			}
		}

		/// <summary>
		/// Restarts after logout but keeps the saved layout.
		/// </summary>
		protected override bool RestartApplication { get { return true; } }
		protected override bool ResetUI { get { return false; } }

        #region Overrides

        protected override bool IsCommandPermitted()
        {
            return true;
        }

        #endregion
	}

	/// <summary>
	/// The only close command that deletes the saved layout. Unlike Exit and Logout, it has no
	/// control-requestable attribute.
	/// </summary>
	[DataHubWebView.WebViewCommand]
	public class ResetUICommand : CloseApplicationCommand
	{
		public override string Text
		{
			get
			{
				return _("Reset UI and restart");
			}
		}

		public override string Name 
		{
			get 
			{
				return "COMMAND_ResetUI";
			}
		}

		public override string Tooltip
		{
			get
			{
				return _("Ends the current user session, resets UI settings and restarts the application");
			}
		}

		protected override bool RestartApplication { get { return true; } }
		protected override bool ResetUI { get { return true; } }

        #region Overrides

        protected override bool IsCommandPermitted()
        {
            return true;
        }

        #endregion
	}
	#endregion

	#region File->New Commands

	/// <summary>
	/// Shared base for new-page commands; each subclass differs only by its supported platform
	/// string and its permissions.
	/// </summary>
	public abstract class CreatePageCommand : WebViewCommand
	{
		/// <summary>
		/// Pipe-separated platform list passed to App.FileNew, e.g. "Silverlight|WPF".
		/// </summary>
		protected abstract String SupportPlatforms { get;}
		
		public override bool CanExecuteInternal(object parameter)
		{
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
				return false;
			
			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			// The paste counter resets before the dirty check, so it is zero even if the user then
			// cancels the confirmation.
			CurrentCanvas.CanvasViewModel.PasteCount = 0;
			if (App.IsDirty)
			{
				// With unsaved changes, page creation is deferred to the ExecuteCreate callback of
				// the confirmation dialog.
				DataHubWebView.Core.Common.ConfirmCommand(args: new DataHubWebView.Core.CommandArguments("COMMAND_CreatePage", parameter, ConfirmationReasonFlags.IsDirty),
						reason: ConfirmationReasonFlags.IsDirty,
						buttons: DialogButtons.Yes | DialogButtons.No | DialogButtons.Cancel,
						callback: ExecuteCreate);
			}
			else
			{
				// CompleteCreatePage runs only when FileNew reports success; ExecuteCreate repeats
				// this step for the confirmed path.
				if (App.FileNew(true, SupportPlatforms, FileNewOverrideFlags.None))										
					App.CompleteCreatePage();
			}
		}

		private void ExecuteCreate(Object parameter)
		{
			if (App.FileNew(true, SupportPlatforms, FileNewOverrideFlags.None))										
				App.CompleteCreatePage();
		}
	}
	
	[DataHubWebView.WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_DesignMode")]
	[RequiresAllWebPermissions("WebDesignMode_CreatePage")]
	public class CreateDefaultPageCommand : CreatePageCommand
	{
		public override string Name 
		{
			get 
			{
				return "COMMAND_CreatePage";
			}
		}

		public override string Text
		{
			get
			{
				return _("New Page");
			}
		}		

		protected override String SupportPlatforms
		{
			get
			{
				// The default page supports both Silverlight and WPF.
				return "Silverlight|WPF";
			}
		}

	}


	[DataHubWebView.WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_DesignMode")]
	[RequiresAllWebPermissions("WebDesignMode_CreatePage")]
	public class CreateDesktopPageCommand : CreatePageCommand
	{
		public override string Name 
		{
			get 
			{
				return "COMMAND_CreateDesktopPage";
			}
		}

		public override string Text
		{
			get
			{
				return _("New Desktop Page");
			}
		}

		protected override String SupportPlatforms
		{
			get
			{
				return "WPF";
			}
		}
	}

	
	[DataHubWebView.WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_DesignMode")]
	[RequiresAllWebPermissions("WebDesignMode_CreatePage")]
	public class CreateSilverlightPageCommand : CreatePageCommand
	{
		public override string Name 
		{
			get 
			{
				return "COMMAND_CreateSilverlightPage";
			}
		}

		public override string Text
		{
			get
			{
				return _("New Silverlight Page");
			}
		}

		protected override String SupportPlatforms
		{
			get
			{
				return "Silverlight";
			}
		}
	}

	
	/// <summary>
	/// Also needs the HTML5 design permission, and its platform list adds HTML5 to Silverlight.
	/// </summary>
	[DataHubWebView.WebViewCommand]
	[RequiresAllDataHubPermissions("WebView_DesignMode", "WebView_DesignMode_HTML5")]
	[RequiresAllWebPermissions("WebDesignMode_CreatePage")]
	public class CreateMobilePageCommand : CreatePageCommand
	{
		public override string Name 
		{
			get 
			{
				return "COMMAND_CreateMobilePage";
			}
		}

		public override string Text
		{
			get
			{
				return _("New Mobile Page");
			}
		}

		protected override String SupportPlatforms
		{
			get
			{
				return "Silverlight|HTML5";
			}
		}
	}
	#endregion
}
