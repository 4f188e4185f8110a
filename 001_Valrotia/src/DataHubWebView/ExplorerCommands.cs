/*
 * Defines the explorer commands of the web view: property filter toggles, grouping, paste-link,
 * refresh, reset-to-default and panel visibility. Each command exposes a Name plus display Text or
 * Tooltip, gates itself in CanExecuteInternal mostly on App.ViewModel's editor mode and current
 * selection, and in ExecuteInternal hands the work to a method on App. Class attributes declare
 * the data-hub and web permissions most commands require, and two commands override
 * IsCommandPermitted to return false. Two shared bases, FilterPropertiesCommand and
 * ToggleExplorerPanelVisibilityCommand, hold the gating and dispatch, so their subclasses only
 * supply names and settings.
 */
using System;
using System.Windows;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using System.Windows.Controls;

namespace DataHubWebView
{
    /// <summary>
    /// Base for the property explorer filter toggles; it has no command attribute or Name of its
    /// own. Its subclasses add only Name, Text and Tooltip, so all of them gate and execute the
    /// same way.
    /// </summary>
    public class FilterPropertiesCommand : WebViewCommand
    {
        /// <summary>
        /// The filters are offered only while the view model reports login or design mode; in any
        /// other mode every filter toggle is disabled.
        /// </summary>
        public override bool CanExecuteInternal(object parameter)
        {
            if (!App.ViewModel.IsLoginOrDesignMode)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // No flag is changed here: executing any filter toggle only calls
            // App.UpdatePropertyExplorerForSelection for the current selection.
            App.UpdatePropertyExplorerForSelection();
        }
    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class ToggleShowCommonPropertiesCommand : FilterPropertiesCommand
    {
        public override string Name { get { return "COMMAND_PropertyExplorer_ToggleShowCommonProperties"; } }

        public override string Text { get { return _("Common Properties"); } }

        public override string Tooltip { get { return _("Show properties common to most controls"); } }
    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class ToggleShowOnlyParametersWithErrorsCommand : FilterPropertiesCommand
    {
        public override string Name { get { return "COMMAND_PropertyExplorer_ToggleShowOnlyParametersWithErrors"; } }

        public override string Text { get { return _("Only Properties with Errors"); } }

        public override string Tooltip { get { return _("Show only properties with binding or value errors"); } }

    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class ToggleShowBindingColumnsCommand : FilterPropertiesCommand
    {
        public override string Name { get { return "COMMAND_PropertyExplorer_ToggleShowBindingColumns"; } }

        public override string Text { get { return _("Binding Columns"); } }

        public override string Tooltip { get { return _("Show details of current binding (Type and Expression)"); } }
    }

    /// <summary>
    /// Unlike the sibling toggles, this one carries no permission attributes and no Tooltip; it is
    /// denied through the IsCommandPermitted override instead.
    /// </summary>
    [WebViewCommand]
    public class ToggleShowScriptPropertiesCommand : FilterPropertiesCommand
    {
        public override string Name { get { return "COMMAND_PropertyExplorer_ToggleShowScriptProperties"; } }

        public override string Text { get { return _("Script Properties"); } }

        /// <summary>
        /// Returns false for every caller, so this command reports itself as not permitted in every
        /// state.
        /// </summary>
        protected override bool IsCommandPermitted()
        {
            return false;
        }
    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class PageExplorerGroupingCommand : WebViewCommand
    {
        public override string Text { get { return _("Group Pages"); } }

        public override string Name { get { return "COMMAND_PageExplorer_ApplyGrouping"; } }

        // Page grouping uses the same login-or-design-mode test as FilterPropertiesCommand.
        public override bool CanExecuteInternal(object parameter)
        {
            if (!App.ViewModel.IsLoginOrDesignMode)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // The grouping applied is whichever item is selected in the view model at execute
            // time; the command parameter is ignored.
            App.PageExplorerGroupPages(App.ViewModel.PageExplorerGroupingSelectedItem);
        }
    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class ControlExplorerGroupingCommand : WebViewCommand
    {
        public override string Text { get { return _("Group Controls"); } }

        public override string Name { get { return "COMMAND_ControlExplorer_ApplyGrouping"; } }

        // Unlike page grouping, control grouping applies no editor-mode test here.
        public override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // Reads the grouping choice from ControlExplorerGroupingSelectedItem; the command
            // parameter is not used.
            App.ControlExplorerGroupControls(App.ViewModel.ControlExplorerGroupingSelectedItem);
        }
    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class PropertyExplorerGroupingCommand : WebViewCommand
    {
        public override string Text { get { return _("Group Properties"); } }

        public override string Name { get { return "COMMAND_PropertyExplorer_ApplyGrouping"; } }

        public override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        // Applies the property grouping currently selected in the view model; the parameter is
        // ignored, as in the other grouping commands.
        public override void ExecuteInternal(object parameter)
        {
            App.PropertyExplorerGroupProperties(App.ViewModel.PropertyExplorerGroupingSelectedItem);
        }
    }

    /// <summary>
    /// Binds the parameter selected in the property explorer to another element's parameter by
    /// pasting a reference of the form source@parameter from the clipboard.
    /// </summary>
    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new string[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class PasteLinkCommand : WebViewCommand
    {
        public override string Text { get { return _("Paste Link"); } }

        public override string Name { get { return "COMMAND_PropertyExplorer_PasteLink"; } }

        // Four tests must all pass: design editor mode, a selected property with text on the
        // clipboard, a property that is not read-only, and a current page the user may edit; the
        // first failure disables the command.
        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }

            // Only property explorer items can be linked/paste-linked
            if (App.ViewModel.PropertyExplorerSelectedItem == null || !Clipboard.ContainsText())
            {
                return false;
            }

            // A property that is read-only, or whose editor starts read-only, cannot receive a
            // pasted binding.
            if (App.ViewModel.PropertyExplorerSelectedItem.IsReadOnly || App.ViewModel.PropertyExplorerSelectedItem.InitializeEditorToReadOnly)
            {
                return false;
            }

            if (!App.IsPageEditable(App.ViewModel.CurrentPage))
            {
                return false;
            }

            return true;
        }
        
        public override void ExecuteInternal(object parameter)
        {
            // Selection and clipboard are tested again here since either can change between the
            // CanExecute check and execution.
            if (App.ViewModel.PropertyExplorerSelectedItem != null && Clipboard.ContainsText())
            {
                try
                {
                    // The clipboard text is validated against the current canvas before anything
                    // is written; an invalid reference leaves the property untouched and only logs
                    // a warning.
                    if (IsValidParameterReference(this.CurrentCanvas, Clipboard.GetText()))
                    {
                        // On success the clipboard text itself, such as 'Pump1@Speed', becomes the
                        // simple binding expression, and the binding type is switched to Simple.
                        App.ViewModel.PropertyExplorerSelectedItem.SimpleBindingExpression = Clipboard.GetText();
                        App.ViewModel.PropertyExplorerSelectedItem.BindingType = ParameterBindingType.Simple;
                    }
                    else
                    {
                        Trace.TraceWarning(String.Format("Unable to execute PasteLink. Invalid Parameter reference '{0}'.", Clipboard.GetText()), true);
                    }
                }
                catch (System.Security.SecurityException ex)
                {
                    Trace.TraceWarning(String.Format("{0}: {1}. User has likely not authorized Clipboard access.",
                        ex.GetType().Name, ex.Message), true);
                }
            }
        }

        // Accepts exactly one '@' separator: 'Pump1@Speed' splits into source 'Pump1' and
        // parameter 'Speed', while 'Pump1' (one part) or 'a@b@c' (three parts) is rejected at
        // once. It then scans the canvas's dynamic elements for one whose UniqueName equals the
        // source with case-sensitive string equality and whose EditableObjectConfig returns a
        // parameter for that name; the first match returns true, and no match returns false.
        private bool IsValidParameterReference(EditCanvas canvas, string parameterReference)
        {
            var parts = parameterReference.Split('@');
            if (parts.Length != 2)
            {
                return false;
            }
            var sourceUniqueName = parts[0];
            var parameterName = parts[1];

            var dynamicElements = canvas.GetAllDynamicElements(false, false);
            foreach (var dynamicElement in dynamicElements)
            {
                // Null elements and elements without an EditableObjectConfig are skipped instead
                // of ending the scan.
                if (dynamicElement != null
                    && dynamicElement.UniqueName == sourceUniqueName
                    && dynamicElement.EditableObjectConfig != null
                    && dynamicElement.EditableObjectConfig.GetParameter(parameterName) != null)
                {
                    return true;
                }
            }
            return false;
        }
    }
    

    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class RefreshCommand : WebViewCommand
    {
        public override string Text { get { return _("Refresh"); } }

        public override string Name { get { return "COMMAND_Refresh"; } }

        // All three refresh commands are enabled only in design editor mode, even though their
        // attributes ask for run-mode permissions.
        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }
            return true;
        }

        // Performs both refreshes in sequence, application object lists first and language support
        // files second; RefreshPagesAndControlsCommand and RefreshLanguageSupportCommand each make
        // one of these calls alone.
        public override void ExecuteInternal(object parameter)
        {
            App.ReadApplicationObjectLists(true);
            App.ReadLanguageSupportFiles();
        }
    }
    
    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class RefreshPagesAndControlsCommand : WebViewCommand
    {
        public override string Text { get { return _("Refresh Application Objects"); } }

        public override string Name { get { return "COMMAND_RefreshPagesAndControls"; } }

        public override string Tooltip { get { return _("Refreshes the lists of Pages, Controls, Symbols, Images, Media files, etc."); } }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // Passes true, as RefreshCommand does, and leaves the language files alone.
            App.ReadApplicationObjectLists(true);
        }
    }
    
    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class RefreshLanguageSupportCommand : WebViewCommand
    {
        public override string Text { get { return _("Refresh Language"); } }

        public override string Name { get { return "COMMAND_RefreshLanguageSupport"; } }

        public override string Tooltip { get { return _("Refreshes the list of supported languages and current translations"); } }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // Reloads only the language support files; the application object lists are untouched.
            App.ReadLanguageSupportFiles();
        }
    }

    [WebViewCommand]
    [RequiresAnyContextWebPermissions(new string[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class ResetValueToDefaultCommand : WebViewCommand
    {
        public override string Text { get { return _("Reset Value to Default"); } }

        public override string Name { get { return "COMMAND_PropertyExplorer_ResetValueToDefault"; } }

        // The parameter names the explorer to act on and must not be null, since ToString is
        // called on it. TryParse's result is ignored, so an unparseable string leaves eParameter
        // at the enum's zero value. Beyond design mode, PagePropertiesExplorer needs a selected
        // page property and PropertyExplorer needs a selected property with BindingType None; any
        // other explorer value only has to pass the design-mode and page-editable tests.
        public override bool CanExecuteInternal(object parameter)
        {
            Enum.TryParse(parameter.ToString(), out ExplorerComponent eParameter);
            
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }

            if (eParameter == ExplorerComponent.PagePropertiesExplorer && App.ViewModel.PagePropertiesSelectedItem == null)
            {
                return false;
            }

            if (eParameter == ExplorerComponent.PropertyExplorer)
            {
                // A property with any binding is excluded, so only a plain value can be reset to
                // its default.
                if (App.ViewModel.PropertyExplorerSelectedItem == null || App.ViewModel.PropertyExplorerSelectedItem.BindingType != ParameterBindingType.None)
                {
                    return false;
                }
            }

            // Checked last and for every explorer value: a page the user may not edit disables the
            // reset.
            if (!App.IsPageEditable(App.ViewModel.CurrentPage))
            {
                return false;
            }

            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // Parses the explorer the same way as CanExecuteInternal, and each branch below tests
            // its own selection again for null.
            Enum.TryParse(parameter.ToString(), out ExplorerComponent eParameter);
            if ((eParameter == ExplorerComponent.PagePropertiesExplorer) && App.ViewModel.PagePropertiesSelectedItem != null)
            {
                // Among page properties only BackgroundImageSource is handled: its editor backup
                // is cleared, the layout parent's image source becomes an empty string, and the
                // method returns. Any other page property name falls through to the test below,
                // which fails because eParameter is not PropertyExplorer, so nothing changes.
                if (App.ViewModel.PagePropertiesSelectedItem.PropertyName == "BackgroundImageSource")
                {
                    App.ViewModel.PagePropertiesSelectedItem.EditorBackupValue = null;
                    App.ViewModel.PagePropertiesSelectedItem.InterfaceLayoutParent.BackgroundImageSource = String.Empty;
                    return;
                }
            }

            if ((eParameter == ExplorerComponent.PropertyExplorer) && App.ViewModel.PropertyExplorerSelectedItem != null)
            {
                // The editor backup is cleared first, then Value takes the property's Default.
                App.ViewModel.PropertyExplorerSelectedItem.EditorBackupValue = null;
                App.ViewModel.PropertyExplorerSelectedItem.Value = App.ViewModel.PropertyExplorerSelectedItem.Default;
            }

        }
    }


    /// <summary>
    /// Base for the panel commands: each subclass picks an explorer in Cmp and a Toggle flag, and
    /// execution passes both unchanged to App.ToggleExplorerPanelVisibility. The Toggle subclasses
    /// return true and the Show subclasses return false for the same explorers; what each value
    /// does is decided inside that App method.
    /// </summary>
    public abstract class ToggleExplorerPanelVisibilityCommand : WebViewCommand
    {
        protected abstract ExplorerComponent Cmp { get; }

        protected abstract bool Toggle { get; }

        /// <summary>
        /// Every panel command, including those whose attributes ask for run-mode permissions, is
        /// enabled only in design editor mode.
        /// </summary>
        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            App.ToggleExplorerPanelVisibility(Cmp, Toggle);
        }
    }

    /// <summary>
    /// The only Toggle panel command without design-mode permission attributes; it is denied
    /// through IsCommandPermitted instead.
    /// </summary>
    [WebViewCommand]
    [RequiresControlRequestablePermission]
    public class TogglePropertiesPanelVisibility : ToggleExplorerPanelVisibilityCommand
    {
        public override string Text { get { return _("Properties tab"); } }

        protected override ExplorerComponent Cmp { get { return ExplorerComponent.PropertyExplorer; } }

        public override string Name { get { return "COMMAND_TogglePropertiesTabVisibility"; } }

        protected override bool Toggle { get { return true; } }

        /// <summary>
        /// Returns false in every state, so this command is never reported as permitted.
        /// </summary>
        protected override bool IsCommandPermitted()
        {
            return false;
        }
    }

    [WebViewCommand]
    [RequiresControlRequestablePermission]
    [RequiresAllDataHubPermissions(new string[] { "WebView_DesignMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class TogglePageExplorerPanelVisibility : ToggleExplorerPanelVisibilityCommand
    {
        public override string Text { get { return _("Pages tab"); } }

        protected override ExplorerComponent Cmp { get { return ExplorerComponent.PageExplorer; } }

        public override string Name { get { return "COMMAND_TogglePagesTabVisibility"; } }

        protected override bool Toggle { get { return true; } }

    }

    [WebViewCommand]
    [RequiresControlRequestablePermission]
    [RequiresAllDataHubPermissions(new string[] { "WebView_DesignMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class ToggleControlPanelVisibility : ToggleExplorerPanelVisibilityCommand
    {
        public override string Text { get { return _("Controls tab"); } }

        protected override ExplorerComponent Cmp { get { return ExplorerComponent.ControlExplorer; } }

        public override string Name { get { return "COMMAND_ToggleControlsTabVisibility"; } }

        protected override bool Toggle { get { return true; } }

    }

    [WebViewCommand]
    [RequiresControlRequestablePermission]
    [RequiresAllDataHubPermissions(new string[] { "WebView_DesignMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class ToggleScriptsPanelVisibility : ToggleExplorerPanelVisibilityCommand
    {
        public override string Text { get { return _("Scripts tab"); } }

        protected override ExplorerComponent Cmp { get { return ExplorerComponent.ScriptExplorer; } }

        public override string Name { get { return "COMMAND_ToggleScriptsTabVisibility"; } }

        protected override bool Toggle { get { return true; } }

    }

    [WebViewCommand]
    [RequiresControlRequestablePermission]
    [RequiresAllDataHubPermissions(new string[] { "WebView_DesignMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    public class ToggleMessagesPanelVisibility : ToggleExplorerPanelVisibilityCommand
    {
        public override string Text { get { return _("Messages tab"); } }

        protected override ExplorerComponent Cmp { get { return ExplorerComponent.MessageExplorer; } }

        public override string Name { get { return "COMMAND_ToggleMessagesTabVisibility"; } }

        protected override bool Toggle { get { return true; } }

    }

    /// <summary>
    /// Along with ShowPropertiesPanel, this is one of only two panel commands whose attributes ask
    /// for run-mode instead of design-mode permissions.
    /// </summary>
    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    [RequiresControlRequestablePermission]
    public class ShowPageExplorerPanel : ToggleExplorerPanelVisibilityCommand
    {
        public override string Text { get { return _("Pages"); } }

        protected override ExplorerComponent Cmp { get { return ExplorerComponent.PageExplorer; } }

        public override string Name { get { return "COMMAND_ViewPageExplorer"; } }

        // False here against true in TogglePageExplorerPanelVisibility is the only difference in
        // what the two page-explorer commands pass to App.
        protected override bool Toggle { get { return false; } }

    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_DesignMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    [RequiresControlRequestablePermission]
    public class ShowControlExplorerPanel : ToggleExplorerPanelVisibilityCommand
    {

        public override string Text { get { return _("Controls"); } }

        protected override ExplorerComponent Cmp { get { return ExplorerComponent.ControlExplorer; } }

        public override string Name { get { return "COMMAND_ViewControls"; } }

        protected override bool Toggle { get { return false; } }

    }

    /// <summary>
    /// The only panel command without RequiresControlRequestablePermission; like
    /// ShowPageExplorerPanel, it asks for run-mode permissions.
    /// </summary>
    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class ShowPropertiesPanel : ToggleExplorerPanelVisibilityCommand
    {
        public override string Text { get { return _("Properties"); } }

        protected override ExplorerComponent Cmp { get { return ExplorerComponent.PropertyExplorer; } }

        public override string Name { get { return "COMMAND_ViewProperties"; } }

        protected override bool Toggle { get { return false; } }

    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_DesignMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    [RequiresControlRequestablePermission]
    public class ShowScriptsPanel : ToggleExplorerPanelVisibilityCommand
    {
        public override string Text { get { return _("Scripts"); } }

        protected override ExplorerComponent Cmp { get { return ExplorerComponent.ScriptExplorer; } }

        public override string Name { get { return "COMMAND_ViewScripts"; } }

        protected override bool Toggle { get { return false; } }

    }

    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_DesignMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage" })]
    [RequiresControlRequestablePermission]
    public class ShowMessageExplorerPanel : ToggleExplorerPanelVisibilityCommand
    {
        public override string Text { get { return _("Messages"); } }

        protected override ExplorerComponent Cmp { get { return ExplorerComponent.MessageExplorer; } }

        public override string Name { get { return "COMMAND_ViewMessages"; } }

        protected override bool Toggle { get { return false; } }
    }
}
