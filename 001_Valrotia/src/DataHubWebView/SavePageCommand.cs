/*
 * Saves a page, either directly or through a dialog. ExecuteInternal saves a copy of the given or
 * current page rather than the page itself. The copy takes the original's InterfaceLayout. Unless
 * AutoAssignPageName is set, it also takes the name and description from that layout.
 * SavePageAsCommand reuses all of this but overrides ShowDialog, so every save goes through the
 * dialog.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using DataHubWebView.Core;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAllDataHubPermissions("WebView_DesignMode")]
    [RequiresAnyWebPermissions(new[] { "WebDesignMode_SavePage", "WebDesignMode_SaveOtherOwnerPage" })]
    [RequiresAnyContextWebPermissions(new[] { "WebDesignMode_SavePage", "WebDesignMode_SaveOtherOwnerPage" })]
    public class SavePageCommand : WebViewCommand
    {
        public override string Text    => _("Save Page");
        public override string Name    => "COMMAND_SavePage";
        public override string Tooltip => _("Save Page");
        // Subclasses override this to force the dialog path in ExecuteInternal.
        public virtual bool ShowDialog => false;

        private bool autoAssignPageName;
        public bool AutoAssignPageName
        {
            get { return autoAssignPageName; }
            set
            {
                if (autoAssignPageName == value) return;
                autoAssignPageName = value;
                // The notification is raised only when the value actually changes.
                this.OnPropertyChanged(nameof(AutoAssignPageName));
            }
        }

        // Every check looks at App.ViewModel.CurrentPage, even when ExecuteInternal is later given
        // a different page as parameter.
        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;          
            }

            if (App.ViewModel.CurrentPage == null)
            {
                return false;
            }

            if (App.IsNew)
            {
                return false;
            }

            if (App.ViewModel.CurrentPage.IsReadOnly)
            {
                return false;
            }

            if (App.ViewModel.CurrentPage.PendingFileOperationConfirmation != FileOperation.None)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // A PageConfig parameter wins; any other parameter, null included, falls back to the
            // current page.
            var currentPage = parameter is PageConfig ? parameter as PageConfig : App.ViewModel.CurrentPage;
            var pageToSave = currentPage.Copy();
            // The layout is assigned from the original after Copy, so the saved copy carries the
            // original's InterfaceLayout.
            pageToSave.InterfaceLayout = currentPage.InterfaceLayout;

            if (pageToSave != null)
            {
                if (!AutoAssignPageName)
                {
                    App.CopyPageNameAndDescriptionFromInterfaceLayoutToPageConfig(pageToSave);
                }

                // The dialog is used when the copy is read-only, when ShowDialog is true, or when
                // FileName is null or empty; for example, a page with an empty FileName always
                // opens the dialog, even from SavePageCommand.
                if (pageToSave.IsReadOnly || ShowDialog || string.IsNullOrEmpty(pageToSave.FileName))
                {
                    App.SavePageWithDialog(pageToSave);
                    return;
                }
                App.SavePage(pageToSave);  
                return;
            }
            Trace.TraceWarning($"Tried to execute command SavePage, but page is null.", true);
        }
    }

    /// <summary>
    /// Unlike SavePageCommand, this class has no RequiresAnyContextWebPermissions attribute.
    /// </summary>
    [WebViewCommand]
    [RequiresAllDataHubPermissions("WebView_DesignMode")]
    [RequiresAnyWebPermissions(new[] { "WebDesignMode_SavePage", "WebDesignMode_SaveOtherOwnerPage" })]
    public class SavePageAsCommand : SavePageCommand
    {
        public override string Text    => _("Save Page As...");
        public override string Tooltip => _("Save Page As...");
        public override string Name    => "COMMAND_SavePageAs";
        public override bool ShowDialog => true;
    }
}
