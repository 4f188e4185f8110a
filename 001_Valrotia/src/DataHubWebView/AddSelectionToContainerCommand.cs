/*
 * Design-mode command that moves the selected canvas controls into a container control.
 * CanExecuteInternal requires a non-empty selection in which no element already has a parent, plus
 * at least one unselected element whose IControlContainer reports CanAddChild. ExecuteInternal
 * takes the target container by name from the command parameter or, failing that, picks the first
 * qualifying container. It then checks the container's EditableObjectConfig and hands the
 * selection to CurrentCanvas.AddSelectedElementsToContainer. The derived command only changes the
 * name.
 */
namespace DataHubWebView
{
    using System;
    using System.Linq;
    using Valrotia.DataHubWebView;
    using Valrotia.DataHubWebView.Controls;
    using EditorModes = Valrotia.DataHubWebView.EditorModes;

    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class AddSelectionToContainerCommand : WebViewCommand
    {
        public override string Text
        {
            get { return _("Add selection to container"); }
        }

        public override string Name
        {
            get { return "COMMAND_AddSelectionToContainer"; }
        }

        public override string Tooltip
        {
            get { return _("Adds the selected controls to a container"); }
        }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }

            if (CurrentCanvas.SelectedElements == null || CurrentCanvas.SelectedElements.Count == 0)
            {
                return false;
            }

            // if any of the SelectedElements is currently a child of another control, we can't add it to a new container
            if (CurrentCanvas.SelectedElements.Any(de => de.ParentDynamicElement != null))
            {
                return false;
            }

            // can only add if there are existing containers that can accept children
            if (CurrentCanvas.GetAllDynamicElements().Where(de 
                => (CurrentCanvas.SelectedElements == null || !CurrentCanvas.SelectedElements.Contains(de)))
                .Where(de => de.GetInterface(typeof(IControlContainer), false, false) != null && (de.GetInterface(typeof(IControlContainer), false, false) as IControlContainer).CanAddChild).ToList().Count == 0)
            {
                return false;
            }

            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // default targetContainerName to what's passed into the parameter, or the first found container
            string targetContainerName = parameter as string;
            // The parameter names the target container, compared ignoring case; without a
            // name, the first unselected container that can accept children is used.
            DynamicElement targetContainer = targetContainerName != null
                ? CurrentCanvas.GetAllDynamicElements(false).FirstOrDefault(de => de.PageElementName.Equals(targetContainerName, StringComparison.InvariantCultureIgnoreCase))
                : CurrentCanvas.GetAllDynamicElements(false).FirstOrDefault(de =>
                    {
                        if (CurrentCanvas.SelectedElements != null && CurrentCanvas.SelectedElements.Contains(de))
                        {
                            return false;
                        }
                        IControlContainer container = de.GetInterface(typeof(IControlContainer), false, false) as IControlContainer;
                        return container != null && container.CanAddChild;
                    });
            // When the container was found by search rather than by name, its name is recorded so
            // the messages below can quote it. If the parameter named no existing element, the
            // name stays as given and the first message reports it.
            if (targetContainerName == null && targetContainer != null)
            {
                targetContainerName = targetContainer.PageElementName;
            }
            
            // A null parameter with no qualifying container leaves both the name and the container
            // null, so the concatenated message quotes an empty name.
            if (targetContainer == null)
            {
                DataHubWebView.Core.Common.ShowMessage("Target container '" + targetContainerName + "' does not exist.");
                return;
            }
            if (targetContainer.EditableObjectConfig == null)
            {
                DataHubWebView.Core.Common.ShowMessage("Target container '" + targetContainerName + "' does is missing its embedded EditableObjectConfig.");
                return;
            }
            // A container named explicitly through the parameter is not filtered by CanAddChild,
            // so this config check is what rejects a named control that cannot hold children.
            if (!targetContainer.EditableObjectConfig.IsContainer)
            {
                DataHubWebView.Core.Common.ShowMessage("Target container '" + targetContainerName + "' is a " + targetContainer.EditableObjectConfig.ControlName + " control, which can not be used as a container.");
                return;
            }

            // Example: with two selected labels and 'Panel1' passed as the parameter, both labels
            // go to Panel1. The string and false arguments are passed through unchanged.
            if (CurrentCanvas.SelectedElements.Count > 0)
            {
                CurrentCanvas.AddSelectedElementsToContainer(targetContainer, "Valrotia:GroupContainer:1", false);
            }
        }
    }

    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class AddSelectionToThisContainerCommand : AddSelectionToContainerCommand
    {
        /// <summary>
        /// Shares every check and the whole execution path with its base; only the command name
        /// differs.
        /// </summary>
        public override string Name
        {
            get { return "COMMAND_AddSelectionToThisContainer"; }
        }
    }
}
