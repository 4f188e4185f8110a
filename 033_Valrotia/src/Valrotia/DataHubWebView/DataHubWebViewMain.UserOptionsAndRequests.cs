/*
 * Part of the main application class that manages user options, persisted settings and the
 * services the application offers to pages and scripts. Option values live in two shared
 * dictionaries: m_Options, keyed by member, and m_DynamicOptions, keyed by id, each holding an
 * OptionAttribute with a current and a default value. Resetting, saving and retrieving all walk
 * these dictionaries, so they must be populated first; Save and Retrieve return with a warning if
 * m_Options is still null. Settings are written under the prefixes "OPTION_", "COOKIE_",
 * "Is{name}Visible" and "CONTROL_TOOLBAR_VISIBILITY_", and RetrieveUserOptions reads the same keys
 * back. The promoted members delegate dialog, tooltip, focus, URI and mode requests to the rest of
 * the class.
 */
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Controls.Helpers;
using Valrotia.DataHubWebView.Literals;
using Valrotia.Helper;
using DataHubWebView;
using DataHubWebView.Core;
using Scripting.SSharp.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using Valrotia.DataHubWebView.Diagnostics;
using ToolTipEventArgs = Valrotia.DataHubWebView.Controls.ToolTipEventArgs;

namespace Valrotia.DataHubWebView
{
	public partial class DataHubWebViewMain: IApplication, IApplicationConnection, IApplicationUserSettings, IApplicationMappingServices, IApplicationOptions, IApplicationDiagnostics, IApplicationData
	{
		/// <summary>
		/// Runs when the reset confirmation dialog closes. The command that opened the options
		/// dialog travels in the dialog's callback AsyncState, so the same dialog can be reset and
		/// then reopened with default values.
		/// </summary>
		void ResetOptionsDialog_PopupDialogCompleted(object e)
		{
			MessageBoxDialogViewModel dialogVm = e as MessageBoxDialogViewModel;
			string title = string.Format(ResourceManagerHelper.GetResourceTextString("TITLE_Options"));
			string message;
			string originalCommandName = (dialogVm?.CallbackObject as PopupDialogProperties)?.AsyncState as string;

			// A null or unrecognised command name matches no case in the switch, so the filter
			// stays at All and every option is reset.
			ResetOptionValuesToDefault(originalCommandName);

			// Called after the values change, so the drawing surface reacts to the new defaults
			// before the confirmation message appears.
			DrawingSurface.OptionsChanged();
			message = string.Format(ResourceManagerHelper.GetResourceTextString("CAPTION_OptionsWereReset"));
			ShowMessageBox(title, message, null, DialogIconType.Information, DialogButtons.OK);

			//  Reopen the Options dialog using default values.
			WebViewCommand cmd = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands[originalCommandName];
			// The command is looked up again by the same name, and it runs only if CanExecute
			// allows it. Otherwise the reset still stands but the dialog does not reopen.
			if(cmd.CanExecute(null))
				cmd.Execute(false);
		}//	end of method

		/// <summary>
		/// Returns each option that passes the category filter to its DefaultValue. Static options
		/// are filtered by category only. Dynamic options must also belong to a category with
		/// AllowResetToDefault set.
		/// </summary>
		void ResetOptionValuesToDefault(string originalCommandName)
		{
			OptionCategoryFilter resettingAll = OptionCategoryFilter.All;
			List<string> categoryKeys = new List<string>();
			// The main Options dialog resets every category except ScriptCookies. The trace and
			// cookie dialogs reset only their own category. Any other command name leaves the
			// filter at All, which resets every option, script cookies included.
			switch(originalCommandName) {
				case "COMMAND_ShowOptionsDialog":
					resettingAll = OptionCategoryFilter.NotTheseCategories;
					categoryKeys.Add("ScriptCookies");
					break;
				case "COMMAND_ShowOptionsDialog_TraceConfiguration":
					resettingAll = OptionCategoryFilter.TheseCategories;
					categoryKeys.Add("Diagnostics");
					break;
				case "COMMAND_ShowScriptCookiesDialog":
					resettingAll = OptionCategoryFilter.TheseCategories;
					categoryKeys.Add("ScriptCookies");
					break;
			}

			Trace.TraceInformation("Resetting Options to default values...");
			foreach(MemberInfo mi in m_Options.Keys) {
				OptionAttribute attr = m_Options[mi];
				// All means no filtering. TheseCategories resets only the listed categories.
				// NotTheseCategories resets everything but the listed categories.
				if(resettingAll == OptionCategoryFilter.All || (resettingAll == OptionCategoryFilter.TheseCategories && categoryKeys.Contains(attr.CategoryKey)) || (resettingAll == OptionCategoryFilter.NotTheseCategories && !categoryKeys.Contains(attr.CategoryKey))) {
					// Only values that differ from the default are assigned. Unchanged options are
					// not traced and their setters do not run.
					if (!attr.Value.Equals(attr.DefaultValue)) {
						Trace.TraceVerbose(string.Format("Resetting {0}:{1} ({3}) to {2}", attr.Category, attr.Label, attr.DefaultValue, mi.Name));
						attr.Value = attr.DefaultValue;
					}//	end of if
				}//	end of if
			}

			Trace.TraceInformation("Resetting Dynamic Options to default values...");
			foreach(string id in m_DynamicOptions.Keys) {
				OptionAttribute attr = m_DynamicOptions[id];
				// Every dynamic option's CategoryKey must exist in m_DynamicOptionCategories. The
				// lookup happens before the filter, so it applies even to options the filter
				// skips.
				OptionCategory category = m_DynamicOptionCategories[attr.CategoryKey];
				if(resettingAll == OptionCategoryFilter.All || (resettingAll == OptionCategoryFilter.TheseCategories && categoryKeys.Contains(attr.CategoryKey)) || (resettingAll == OptionCategoryFilter.NotTheseCategories && !categoryKeys.Contains(attr.CategoryKey))) {
					// A category that disallows reset keeps its values even when the filter is
					// All.
					if (category.AllowResetToDefault && !attr.Value.Equals(attr.DefaultValue)) {
						Trace.TraceVerbose(string.Format("Resetting {0}:{1} to {2}", attr.Category, attr.Label, attr.DefaultValue));
						attr.Value = attr.DefaultValue;
					}//	end of if
				}//	end of if
			}
		}//	end of method

		/// <summary>
		/// Writes every static option, the ScriptCookies dynamic options and, in Design mode, the
		/// toolbar visibility flags. CommitApplicationSettings is called once, after all the
		/// writes.
		/// </summary>
		public void SaveUserOptions()
		{
			if (m_Options == null) {
				Trace.TraceWarning("Options have not been populated yet!");
				return;
			}

			if (!ApplicationSettingsHelper.IsIsolatedStorageAvailable(true)) {
				Trace.TraceWarning("Options could not be saved to Isolated Storage.");
				return;
			}

			// Runs before the loop, so the values written are the ones this call leaves in
			// m_Options.
			UserOptions.PopulateOptionsDictionary(m_Options, refresh: false);

			Trace.TraceInformation("Saving Options...");
			foreach (OptionAttribute attr in m_Options.Values) {
				// The key is "OPTION_" plus the LabelKey. RetrieveUserOptions reads the same key,
				// so changing a LabelKey orphans any value already saved.
				ApplicationSettingsHelper.SaveApplicationSetting("OPTION_" + attr.LabelKey, attr.Value, false);
			}//	end of foreach

			Trace.TraceInformation("Saving Script Cookies...");
			foreach (OptionAttribute attr in  m_DynamicOptions.Values.Where(o => o.CategoryKey == "ScriptCookies")) {
				ApplicationSettingsHelper.SaveApplicationSetting("COOKIE_" + attr.LabelKey, attr.Value, false);
			}//	end of foreach

			// Toolbar visibility is saved only in Design mode, although RetrieveUserOptions
			// restores it in every mode.
			if (ViewModel.CurrentEditorMode == EditorModes.Design) { 
				Trace.TraceInformation("Saving Toolbar Visibility...");
				foreach (var item in ToolbarContainer.Children) {
					var child = item as UIElement;
					DockPanel dockPanel = ToolbarContainer.Children.Count>0 ? (DockPanel)ToolbarContainer.Children[0] : null;
					ToolBarTray toolBars = dockPanel!=null ? (ToolBarTray)(dockPanel.Children[0]) : null;
					foreach (ToolBar toolBar in toolBars.ToolBars) {
						// Only toolbars whose names end in "Toolbar" are saved. A toolbar named
						// "FormatToolbar" is stored as "IsFormatToolbarVisible", which is also the
						// ViewModel property name that RetrieveUserOptions sets by reflection.
						if (toolBar != null && toolBar.Name.EndsWith("Toolbar", StringComparison.Ordinal))
							ApplicationSettingsHelper.SaveApplicationSetting(string.Format("Is{0}Visible", toolBar.Name), toolBar.Visibility == Visibility.Visible, false);
					}
				}//	end of foreach
				foreach (var item in ControlToolbarContainer.Children) {
					var child = item as UIElement;
					DockPanel dockPanel = ControlToolbarContainer.Children.Count>0 ? (DockPanel)ControlToolbarContainer.Children[0] : null;
					ToolBarTray toolBars = dockPanel!=null ? (ToolBarTray)(dockPanel.Children[0]) : null;
					foreach (ToolBar toolBar in toolBars.ToolBars) {
						// The exact-type comparison keeps only items whose runtime type is ToolBar
						// itself, so subclasses of ToolBar are skipped.
						foreach (ToolBar controlToolBar in toolBar.Items.Cast<object>().Where(x => x.GetType() == typeof(ToolBar))) {
							// The key comes from the nested toolbar's Tag, not its Name, so Tag
							// must be set and unique for each control toolbar.
							if (controlToolBar != null && controlToolBar.Name.StartsWith("ControlToolbar_", StringComparison.Ordinal))
								ApplicationSettingsHelper.SaveApplicationSetting("CONTROL_TOOLBAR_VISIBILITY_" + controlToolBar.Tag.ToString(), controlToolBar.Visibility == Visibility.Visible, false);
						}
					}
				}//	end of foreach

			}

			ApplicationSettingsHelper.CommitApplicationSettings();
		}//	end of method

		/// <summary>
		/// Loads saved settings back into the UI. With controlToolbarsOnly set, it skips canvas
		/// properties, options and main toolbars, and restores only the control toolbar visibility.
		/// </summary>
		void RetrieveUserOptions(bool controlToolbarsOnly = false)
		{
			if (m_Options == null) {
				// A missing options dictionary is reported only in design, run or kiosk mode. In
				// other modes the method returns silently.
				if(ViewModel.IsDesignRunOrKioskMode) {
					Trace.TraceWarning("Options have not been populated yet!");
				}
				return;
			}

			if (!ApplicationSettingsHelper.IsIsolatedStorageAvailable(true)) {
				Trace.TraceWarning("Options could not be retrieved from Isolated Storage.");
				return;
			}

			if (!controlToolbarsOnly) {
				Trace.TraceInformation("Retrieving and applying non-Option settings...");
				object appSetting = ApplicationSettingsHelper.GetApplicationSetting("Canvas Properties");
				if (appSetting != null) {
					// The saved canvas properties are stored as a string and rebuilt through the
					// CanvasProperties string constructor.
					ViewModel.UserDefaultCanvasProperties = new EditCanvas.CanvasProperties(appSetting.ToString());
				}

				Trace.TraceInformation("Retrieving Options...");
				foreach (MemberInfo mi in m_Options.Keys) {
					OptionAttribute attr = m_Options[mi];
					object savedSetting = ApplicationSettingsHelper.GetApplicationSetting("OPTION_" + attr.LabelKey);
					// A null saved value means nothing was stored, so the current value is kept. A
					// saved value is assigned only when it differs.
					if (savedSetting != null && !attr.Value.Equals(savedSetting)) {
						Trace.TraceInformation(string.Format("Saved setting is different from current for '{0}' (saved={1}, current={2}).", attr.Label, savedSetting, attr.Value));
						attr.Value = savedSetting;
					}//	end of if
				}//	end of foreach

				Trace.TraceInformation("Applying Options...");
				// Options are applied once, after all saved values have been loaded, and the
				// dynamic options are passed along with them.
				UserOptions.ApplyOptionSettings(m_Options, m_DynamicOptions);

				Trace.TraceInformation("Retrieving Toolbar Visibility...");
				foreach (var item in ToolbarContainer.Children) {
					var child = item as UIElement;
					DockPanel dockPanel = ToolbarContainer.Children.Count>0 ? (DockPanel)(ToolbarContainer.Children[0]) : null;
					ToolBarTray toolBars = dockPanel!=null ? ((ToolBarTray)dockPanel.Children[0]) : null;
					foreach (ToolBar toolBar in toolBars.ToolBars) {
						if (toolBar != null && toolBar.Name.EndsWith("Toolbar", StringComparison.Ordinal)) {
							string settingName = string.Format("Is{0}Visible", toolBar.Name);
							object savedSetting = ApplicationSettingsHelper.GetApplicationSetting(settingName);

							// A missing setting defaults to visible. bool.TryParse sets the result
							// to false when it fails, so a stored value that is not a boolean
							// hides the toolbar.
							bool _visible = true;
							if (savedSetting != null)
								bool.TryParse(savedSetting.ToString(), out _visible);

							// The setting name doubles as a ViewModel property name. If no such
							// property exists, the null-conditional call does nothing.
							ViewModel.GetType().GetProperty(settingName)?.SetValue(ViewModel, _visible);
						}
					}
				}//	end of foreach
			}//	end of if

			foreach (var item in ControlToolbarContainer.Children) {
				var child = item as UIElement;
				DockPanel dockPanel = ControlToolbarContainer.Children.Count>0 ? (DockPanel)(ControlToolbarContainer.Children[0]) : null;
				ToolBarTray toolBars = dockPanel!=null ? ((ToolBarTray)dockPanel.Children[0]) : null;
				foreach (ToolBar toolBar in toolBars.ToolBars) {
					// Unlike the save path, every nested ToolBar item is restored here, keyed by
					// its Tag, whatever its name.
					foreach (ToolBar controlToolBar in toolBar.Items.Cast<object>().Where(x => x.GetType() == typeof(ToolBar))) {
						string settingName = "CONTROL_TOOLBAR_VISIBILITY_" + controlToolBar.Tag.ToString();
						object savedSetting = ApplicationSettingsHelper.GetApplicationSetting(settingName);

						bool _visible = true;
						if (savedSetting != null)
							bool.TryParse(savedSetting.ToString(), out _visible);

						// The setting is applied through ToggleToolbarVisibility rather than by
						// setting Visibility directly.
						ToggleToolbarVisibility(controlToolBar, _visible);
					}
				}
			}//	end of foreach

		}//	end of method

		/// <summary>
		/// Registers the WV.* variables that scripts read. Values taken from the user profile fall
		/// back to an empty string when the profile or the field is null.
		/// </summary>
		void EnsureScriptEnvironmentVariablesAreInitialized()
		{
			string organizationShortName = PermissionManagement.UserProfile != null && PermissionManagement.UserProfile.Organization != null ? PermissionManagement.UserProfile.Organization.Value : string.Empty;
			string organization = PermissionManagement.UserProfile != null && PermissionManagement.UserProfile.OrganizationShortName != null ? PermissionManagement.UserProfile.OrganizationShortName.Value : string.Empty;
			string username = PermissionManagement.UserProfile != null && PermissionManagement.UserProfile.UserName != null ? PermissionManagement.UserProfile.UserName.Value : string.Empty;
			string fullUsername = PermissionManagement.UserProfile != null ? PermissionManagement.UserProfile.Identity : string.Empty;
			// Every mode except Design counts as Run. For example, Kiosk maps to Run, so isRunMode
			// is true, while Design gives false.
			bool isRunMode = (ViewModel.CurrentEditorMode == EditorModes.Design ? EditorModes.Design : EditorModes.Run) == EditorModes.Run;
			// True only in Kiosk mode, which always implies isRunMode.
			bool isKioskView = isRunMode && ViewModel.CurrentEditorMode == EditorModes.Kiosk;
			ScriptHelper.CreateDynamicVariable("WV.ApplicationTitle", GetApplicationTitle(), true);
			ScriptHelper.CreateDynamicVariable("WV.OrganizationName", organizationShortName, true);
			ScriptHelper.CreateDynamicVariable("WV.OrganizationShortName", organization, true);
			ScriptHelper.CreateDynamicVariable("WV.UserName", username, true);
			ScriptHelper.CreateDynamicVariable("WV.FullUserName", fullUsername, true);
			// The page name and description start out empty here.
			ScriptHelper.CreateDynamicVariable("WV.PageName", string.Empty, true);
			ScriptHelper.CreateDynamicVariable("WV.PageDescription", string.Empty, true);
			ScriptHelper.CreateDynamicVariable("WV.IsRunMode", isRunMode, true);
			ScriptHelper.CreateDynamicVariable("WV.IsKioskView", isKioskView, true);
            ScriptHelper.CreateDynamicVariable("WV.DefaultPageName", InitParamSettings.DefaultPageName, true);
            ScriptHelper.CreateDynamicVariable("WV.CultureEnglishName", Thread.CurrentThread.CurrentUICulture.EnglishName, true);
			ScriptHelper.CreateDynamicVariable("WV.CultureNativeName", Thread.CurrentThread.CurrentUICulture.NativeName, true);
			ScriptHelper.CreateDynamicVariable("WV.Language", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, true);
			ScriptHelper.CreateDynamicVariable("WV.AllowZoomInKioskView", false, false);
            ScriptHelper.CreateDynamicVariable("WV.Zoom", string.Empty, false);
            ScriptHelper.CreateDynamicVariable("WV.HostingBrowser", HostingBrowser, true);
			ScriptHelper.CreateDynamicVariable("WV.IsMobileDevice", IsMobileDevice, true);
			ScriptHelper.CreateDynamicVariable("WV.ScriptingLanguage", ScriptingLanguage, true);
			ScriptHelper.CreateDynamicVariable("WV.ClientPlatform", "WPF", true);
			ScriptHelper.CreateDynamicVariable("WV.IsConnected", DataHubConnectionController.Instance.IsConnected, true);
			ScriptHelper.CreateDynamicVariable("WV.IsCloudConfiguration", DataHubConnectionController.Instance.IsAppRunningCloudConfiguration, true);
		}//	end of method

		/// <summary>
		/// Loads each stored script cookie and hands it to SetCookie. Nothing is loaded when
		/// isolated storage is unavailable.
		/// </summary>
		void InitializeScriptCookies()
		{
			if(!ApplicationSettingsHelper.IsIsolatedStorageAvailable(true)) { 
				Trace.TraceWarning("Script cookies could not be retrieved because Isolated Storage is not available.");
				return;
			}
			
			Trace.TraceInformation("Retrieving Script Cookies...");

			IList<string> cookieNames = UserOptions.RetrieveScriptCookieList();
			foreach(string item in cookieNames) {
				object val = UserOptions.RetrieveScriptCookie(item);
				SetCookie(item, val, true);
			}
			
		}//	end of method

		/// <summary>
		/// Passes each ScriptCookies dynamic option to SetCookie, using its LabelKey as the cookie
		/// name. Unlike SaveUserOptions, it does not check storage availability and does not
		/// commit.
		/// </summary>
		public void SaveScriptCookies()
		{
			Trace.TraceInformation("Saving Script Cookies...");

			// Save any options that hold cookie info.
			foreach (OptionAttribute attr in m_DynamicOptions.Values.Where(o => o.CategoryKey == "ScriptCookies")) {
				string label = attr.LabelKey;
				object val = attr.Value;
				SetCookie(label, val, true);
			}//	end of foreach

		}//	end of method

		private void ShowExpandedEditorDialog(Parameter parameter, bool isResizable)
		{
			// The dialog title is the parameter's localised label, looked up on the parameter's
			// grandparent.
			string title = parameter.Parent.Parent.GetLocalizationResourceLabel(parameter.ParameterName, parameter.Label);
			string message = "Select data points";
			bool showResizeHandle = !isResizable;

			// The parameter is passed along so that ShowExpandedEditorDialogCallback can recover
			// it from the dialog's AsyncState.
			ShowPopupDialogAsync(title, message, null, DialogIconType.PropertyEditor, DialogContentType.PropertyEditor, parameter, DialogButtons.OK | DialogButtons.Cancel, null, showResizeHandle, true, parameter, false, false, ShowExpandedEditorDialogCallback, false, null, null, ResourceManagerHelper.GetResourceTextString("BUTTONTEXT_Apply"), null, null, null, null, null);
		}//	end of method

		private void ShowExpandedEditorDialogCallback(object e)
		{
			PropertyEditorDialogViewModel dialogVm = e as PropertyEditorDialogViewModel;
			PopupDialogProperties props = dialogVm?.CallbackObject as PopupDialogProperties;
			Parameter parameter = props?.AsyncState as Parameter;

			// The callback throws if the dialog view model, its callback properties or the
			// parameter are missing.
			if(parameter == null) throw new Exception("Unable to apply changes. Parameter is null.");

			// The dialog's editor has written the edited value to the parameter's Value; it is
			// kept and applied to the bound point and target, as a change of Value is.
			parameter.SetBindings(false, false, false);
		}//	end of method

		/// <summary>
		/// Turns data hub updates on or off for a mode. A null argument falls back to the current
		/// mode.
		/// </summary>
		public void EnableOrDisableDataPointUpdatesBasedOnEditorMode(EditorModes? editorMode = null)
		{
			if (!editorMode.HasValue) editorMode = ViewModel.CurrentEditorMode;
			bool enabled = false;
			if (editorMode.HasValue) {
				switch (editorMode.Value) {
					// Login and Initialization always disable updates. Any mode not listed here
					// also leaves enabled false.
					case EditorModes.Login:
					case EditorModes.Initialization:
						enabled = false;
						break;
					case EditorModes.Design:
						// In Design mode, updates are on unless the view model has suspended them.
						enabled = !ViewModel.DataHubSuspendDesignModeUpdates;
						break;
					case EditorModes.Run:
					case EditorModes.Kiosk:
						enabled = true;
						break;
				}
			}
			DataHubConnectionController.Instance.EnableUpdates(enabled);
		}//	end of method

		/// <summary>
		/// A new command is created on each call and bound to the current canvas. The control is
		/// added only if CanExecute allows it.
		/// </summary>
		void CreateAndExecuteAddControlCommand(EditableObjectConfig control)
		{
			AddSelectedControlToPageCommand cmd = new AddSelectedControlToPageCommand() {
				CurrentCanvas = this.ViewModel.CurrentEditCanvas
			};

			if (cmd.CanExecute(null))
				cmd.Execute(control);

		}//	end of method

		#region Options Dialog
		/// <summary>
		/// Registers the two built-in dynamic option categories and the options in the container
		/// category.
		/// </summary>
		void RegisterAllDynamicOptions()
		{
			var dataHubWebViewMain = this;
			string key = null;

			// Any caller may use the container options: the container controls read them.
			key = "ControlsContainers";
			((IApplicationOptions)dataHubWebViewMain).RegisterOptionCategory(key, ResourceManagerHelper.GetResourceTextString("KNOWNOPTIONCATEGORY_" + key), OptionAccessibility.Public, true);
			((IApplicationOptions)dataHubWebViewMain).RegisterOption(key, "Scaling", ResourceManagerHelper.GetResourceTextString("KNOWNOPTION_Scaling"), typeof(Scaling), Scaling.Uniform);
			((IApplicationOptions)dataHubWebViewMain).RegisterOption(key, "CanUngroup", ResourceManagerHelper.GetResourceTextString("KNOWNOPTION_CanUngroup"), typeof(bool), true);
			((IApplicationOptions)dataHubWebViewMain).RegisterOption(key, "CanSelectChild", ResourceManagerHelper.GetResourceTextString("KNOWNOPTION_CanSelectChild"), typeof(bool), true);
			((IApplicationOptions)dataHubWebViewMain).RegisterOption(key, "ShowDesignTimeBorder", ResourceManagerHelper.GetResourceTextString("KNOWNOPTION_ShowDesignTimeBorder"), typeof(bool), true);

			// ScriptCookies is registered without options. The options added to it later are the
			// ones SaveUserOptions writes under "COOKIE_" and SaveScriptCookies passes to
			// SetCookie.
			key = "ScriptCookies";
			((IApplicationOptions)dataHubWebViewMain).RegisterOptionCategory(key, ResourceManagerHelper.GetResourceTextString("KNOWNOPTIONCATEGORY_" + key), OptionAccessibility.Public, false);
		}//  end of method
		#endregion

		#region IApplication
		/// <summary>
		/// These events are raised through the Fire methods below and elsewhere in the class.
		/// </summary>
		public event EventHandler<EditorModeChangedEventArgs> EditorModeChanged;
		public event EventHandler<CultureEventArgs> UICultureChanged; 
		public event EventHandler<ZoomEventArgs> ZoomChanged;
		public event EventHandler PageSizeChanged;
		public event EventHandler ViewableAreaChanged;
		public event EventHandler ApplicationDataRefreshing;
		public event EventHandler ApplicationDataRefreshed;
		public event EventHandler PageLoading;
		public event EventHandler<PageEventArgs> PageLoaded;

		[Promote(true)]
		public string ApplicationTitle => GetApplicationTitle();

		[Promote(true)]
		public string HostingBrowser => string.Empty;

		[Promote(true)]
		public bool IsMobileDevice => false;
		
		[Promote(true)]
		public string ScriptingLanguage => "S#";

		[Promote(true)]
		public string Organization => DataHubConnectionController.Instance.Organization;

		[Promote(true)]
		public string UserName => DataHubConnectionController.Instance.Username;

		[Promote(true)]
		public string FullUserName => DataHubConnectionController.Instance.FullUsername;

		/// <summary>
		/// Maps every mode except Design, including Kiosk, to Controls.EditorModes.Run.
		/// </summary>
		[Promote(true)]
		public Controls.EditorModes EditorMode => ViewModel.CurrentEditorMode == EditorModes.Design ? Controls.EditorModes.Design : Controls.EditorModes.Run;

		/// <summary>
		/// Each read creates a new read-only wrapper around the helper's culture collection.
		/// </summary>
		[Promote(true)]
		public ReadOnlyObservableCollection<CultureInfo> AvailableCultures => new ReadOnlyObservableCollection<CultureInfo>(ResourceManagerHelper.AvailableCultures);

		[Promote(true)]
		public CultureInfo CurrentUICulture => Thread.CurrentThread.CurrentUICulture;

		[Promote(true)]
		public IList<string> AvailablePages => PropertyEditorHelper.ListOfPages;


		/// <summary>
		/// The zoom title is an empty string when no zoom percent is selected.
		/// </summary>
		[Promote(true)]
		public ZoomEventArgs CurrentZoom => new ZoomEventArgs(ViewModel.SelectedZoomPercent != null ? ViewModel.SelectedZoomPercent.ZoomPercentTitle : "", DrawingSurface.GetCurrentZoomScale(), m_CurrentZoomIsBestFit);

		/// <summary>
		/// Each Fire method checks for subscribers before raising its event.
		/// </summary>
		void FireApplicationDataRefreshingEvent()
		{
			if(ApplicationDataRefreshing != null) ApplicationDataRefreshing(this, EventArgs.Empty);
		}//	end of method

		void FireViewableAreaChangedEvent()
		{
			if(ViewableAreaChanged != null) ViewableAreaChanged(this, EventArgs.Empty);
		}//	end of method

		void FireApplicationDataRefreshedEvent()
		{
			if(ApplicationDataRefreshed != null) ApplicationDataRefreshed(this, EventArgs.Empty);
		}//	end of method

		/// <summary>
		/// The script variables and the layout are updated before the event is raised, so handlers
		/// and scripts see the new mode.
		/// </summary>
		void FireEditorModeChangeEvent()
		{
			Controls.EditorModes editorMode = ViewModel.CurrentEditorMode == EditorModes.Design ? Controls.EditorModes.Design : Controls.EditorModes.Run;
			bool isRunMode = editorMode == Controls.EditorModes.Run;
			bool isKioskView = isRunMode && ViewModel.CurrentEditorMode == EditorModes.Kiosk;
			ScriptHelper.SetDynamicVariable("WV.IsRunMode", isRunMode, true);
			ScriptHelper.SetDynamicVariable("WV.IsKioskView", isKioskView, true);

            // Force root visual to update layout to keep it consistent with drawing surface
            ((UIElement)Valrotia.Helper.Extensions.RootVisual).UpdateLayout();

			if(EditorModeChanged != null) {
				EditorModeChanged(this, new EditorModeChangedEventArgs(editorMode, isKioskView));
			}

		}//	end of method

		/// <summary>
		/// Runs the command pipeline in check-only mode. The result is true only if the pipeline
		/// leaves e.State at Handled, and e is changed as a side effect.
		/// </summary>
		[Promote(true)]
		public bool IsCommandPermitted(object sender, CommandRequestedEventArgs e)
		{
			ProcessRequestedCommand(sender, e, DataHubWebViewMain.CommandExecutionType.CheckPermissionAndApplicationState);
			return e.State == CommandExecutionState.Handled;
		}//	end of method

		[Promote(true)]
		public void RequestCommand(object sender, CommandRequestedEventArgs e)
		{
			ProcessRequestedCommand(sender, e);
		}//	end of method

		/// <summary>
		/// Delegates to the four-argument overload with a null title, so the title comes from the
		/// severity.
		/// </summary>
		[Promote(true)]
		public void RequestMessageDialog(object sender, string message, Severity severity)
		{
			((IApplication)this).RequestMessageDialog(sender, message, null, severity);
		}

		[Promote(true)]
		public void RequestMessageDialog(object sender, string message, string title, Severity severity)
		{
			// Each conversion matches by member name. If the Severity name also exists in the
			// target enum, that member is used; otherwise TryParse leaves the enum's zero value.
			StatusSeverity severityVal = StatusSeverity.Information;
			Enum.TryParse(severity.ToString(), out severityVal);

			DialogIconType iconType = DialogIconType.Information;
			Enum.TryParse(severity.ToString(), out iconType);

			// A WV sender marks the message as coming from a script. Any other sender, including
			// null, counts as an external component.
			StatusType type = sender is WV ? StatusType.Script : StatusType.ExternalComponent;

			if(string.IsNullOrEmpty(title)) {
				title = GetMessageBoxTitleForErrorMessage(type, severityVal);
			}//	end of if

			// The sender's type name is appended. For example, a WV sender adds "\n\nSource: WV"
			// to the message.
			if(sender != null) {
				// append source in case of custom error
				message += string.Format("\n\nSource: {0}", sender.GetType().Name);
			}//	end of if

			ShowMessageBoxAsync_OverrideRunSilently(title, message, null, iconType, DialogButtons.OK, null, true, null);
		}//	end of method

		[Promote(true)]
		public void RequestWaitDialog(object sender, string message)
		{
			((IApplication)this).RequestWaitDialog(sender, message, null);
		}//	end of method
		
		/// <summary>
		/// An empty title is replaced with one chosen by the sender's type, as in
		/// RequestMessageDialog.
		/// </summary>
		[Promote(true)]
		public void RequestWaitDialog(object sender, string message, string title)
		{
			StatusType type = sender is WV ? StatusType.Script : StatusType.ExternalComponent;

			if(string.IsNullOrEmpty(title)) {
				title = GetMessageBoxTitleForWaitMessage(type);
			}//	end of if

			ShowWaitDialog(title, message);
		}//	end of method
 
		[Promote(true)]
		public void RequestWaitDialog(object sender, string message, string title, bool showCancelButton, Action<object> cancelCallback=null)
		{
			StatusType type = sender is WV ? StatusType.Script : StatusType.ExternalComponent;

			if(string.IsNullOrEmpty(title)) {
				title = GetMessageBoxTitleForWaitMessage(type);
			}//	end of if

			ShowWaitDialog(title, message, showCancelButton:showCancelButton, cancelCallback: cancelCallback);
		}//	end of method

		/// <summary>
		/// The sender is ignored, so any caller closes whatever wait dialog is open.
		/// </summary>
		[Promote(true)]
		public void DismissWaitDialog(object sender)
		{
			CloseWaitDialog();
		}//	end of method

		/// <summary>
		/// A reason of None clears the spoken message. Otherwise the text is kept and is spoken
		/// only for a command execution failure. Nothing happens without a hosting element.
		/// </summary>
		[Promote(true)]
		public void RequestToolTip(object sender, ToolTipEventArgs e)
		{
			if(e.Reason == ToolTipReasons.None) {
				SayMessage(null);
				return;
			}//	end of if

			if(e.HostingElement != null) {
				string name = e.HostingElement.PageElementName;

				string newTextToSet = string.Empty;
				bool sendMessageToReader = false;
				if(e.Reason == ToolTipReasons.CommandExecutionFailure) {
					newTextToSet = e.ToolTipText;
					sendMessageToReader = true;
				}//	end of if
				else {
					newTextToSet = e.ToolTipText;
					sendMessageToReader = false;
				}//	end of else
				e.ToolTipText = newTextToSet;
				if(sendMessageToReader) { 
					SayMessage(newTextToSet);
				}//	end of if
			}//	end of if
		}//	end of method

		[Promote(true)]
		public IPage CurrentPage => DrawingSurface;

		/// <summary>
		/// Tries the registered hosting element first, then falls back to the nearest IPageElement
		/// found in the visual tree.
		/// </summary>
		[Promote(true)]
		public IPageElement GetHostingElement(DependencyObject control)
		{
			IPageElement element = DynamicElement.GetHostingElement(control);

			if(element == null && control != null) {
				element = control.FindVisualParent(typeof(IPageElement)) as IPageElement;
			}//	end of if
			
			return element;
		}//	end of method

		/// <summary>
		/// Finds the focused element in the root visual's focus scope, then its nearest ancestor of
		/// the requesting control's type. The result is true only if that ancestor is the
		/// requesting control.
		/// </summary>
		[Promote(true)]
		bool IApplication.DoesOneOfMyChildrenHaveTheFocus(FrameworkElement requestingControl)
		{
			if(requestingControl == null) return false;
			
			FrameworkElement focusedElement = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(GetRootVisual())) as FrameworkElement;
			DependencyObject ourParent = focusedElement == null ? null : VisualTreeHelperExt.TryFindParent(focusedElement, requestingControl.GetType());

			return (ourParent == requestingControl);
		}//	end of method

		[Promote(true)]
		public Uri GetWebServerRootUri()
		{
			// The three URIs are built from the paths "/", "/Silverlight/" and "Content/", each
			// passed to CreateDynamicURL.
			return new Uri(DataHubConnectionController.CreateDynamicURL("/"));
		}//	end of method

		[Promote(true)]
		public Uri GetInstallUri()
		{
			return new Uri(DataHubConnectionController.CreateDynamicURL("/Silverlight/"));
		}//	end of method

		[Promote(true)]
		public Uri GetContentUri()
		{
			return new Uri(DataHubConnectionController.CreateDynamicURL("Content/"));
		}//	end of method

		/// <summary>
		/// Both the global drawing surface setting and the current layout must allow
		/// auto-resolving. With no current layout, only the global setting counts.
		/// </summary>
		public bool IsAutoResolveUrisEnabled()
		{
			bool enabled = true;

			enabled &= Literals.Configuration.UI.DrawingSurface.AutoResolveUris;
			if (ViewModel.CurrentInterfaceLayout != null) {
				enabled &= ViewModel.CurrentInterfaceLayout.AutoResolveUris;
			}

			return enabled;
		}//	end of method
		#endregion

		#region IApplicationMappingServices
		/// <summary>
		/// The credential is stored in InitParamSettings.MappingCredential.
		/// </summary>
		[Promote(true)]
		public void SetMappingCredential(string credential)
		{
			InitParamSettings.MappingCredential = credential;
		}//	end of method
		#endregion
	}//	end of class

}//	end of namespace
