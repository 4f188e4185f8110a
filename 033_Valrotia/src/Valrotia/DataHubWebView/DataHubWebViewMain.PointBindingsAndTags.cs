/*
 * Implements the editor's troubleshooting tooltip refresh, point-binding remapping, tag commands,
 * and the dynamic Select, Remove-tags and Add-to-container menus for the drawing surface, plus
 * completion handling for asynchronous XML reads. Commands that need user input follow an
 * input-box or dialog route: called with no usable argument, they open a popup whose completion
 * callback calls the same command again with the entered values, routed by an async-state command
 * string. Tag edits and the menu builder share the selection list m_AllSelections, so each
 * successful add or remove marks the document dirty and rebuilds the menus. XML read completions
 * turn success and failure into a result string and an HTTP status, then call the delegate carried
 * in the request's user state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Serialization;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Helpers;
using DataHubWebView;
using DataHubWebView.Core;

namespace Valrotia.DataHubWebView
{
    public partial class DataHubWebViewMain : UserControl, IWebViewMain, IApplication, IApplicationData
    {
        /// <summary>
        /// Rebuilds the troubleshooting indicator's icon and tooltip on each call; only the header,
        /// row 2 and row 3 get content, and rows 1, 4, 5 and 6 are collapsed.
        /// </summary>
        private void RefreshTroubleshootingStatusIndicator()
        {
            Uri iconSource = null;
            TextBlock text = null;

            Image statusIcon = TroubleshootingStatusIndicator.StatusIndicatorImage;
            // The same icon resource is loaded at 16 pixels for the status icon and at 48 pixels
            // for the tooltip header.
            iconSource = new Uri(ResourceManagerHelper.GetIconPath(@"Troubleshooting", 16), UriKind.RelativeOrAbsolute);
            statusIcon.Source = ImageHelper.CreateBitmapImage(statusIcon, iconSource);

            // Is the code a DEBUG or RELEASE build?
            bool buildType = false;

            Image toolTipHeaderImage = TroubleshootingStatusIndicator.ToolTipHeaderImage;
            text = TroubleshootingStatusIndicator.ToolTipHeaderTextBlock;
            iconSource = new Uri(ResourceManagerHelper.GetIconPath(@"Troubleshooting", 48), UriKind.RelativeOrAbsolute);
            toolTipHeaderImage.Source = ImageHelper.CreateBitmapImage(toolTipHeaderImage, iconSource);
            // With buildType false as declared above, the first placeholder reads RELEASE; the
            // second inserts "not " unless a debugger is attached, giving for example "Build:
            // RELEASE | Debugger is not attached".
            text.Text =
                string.Format("Build: {0} | Debugger is {1}attached",
                    ((buildType == true) ? "DEBUG" : "RELEASE"),
                    ((System.Diagnostics.Debugger.IsAttached == true) ? "" : "not "));

            TroubleshootingStatusIndicator.ToolTipRow1StackPanel.Visibility = Visibility.Collapsed;

            Image toolTipRow2Image = TroubleshootingStatusIndicator.ToolTipRow2Image;
            text = TroubleshootingStatusIndicator.ToolTipRow2TextBlock;
            iconSource = new Uri(ResourceManagerHelper.GetIconPath(@"NetworkQueue", 16), UriKind.RelativeOrAbsolute);
            toolTipRow2Image.Source = ImageHelper.CreateBitmapImage(toolTipRow2Image, iconSource);
            // Row 2 shows the asynchronous read queue's status text as it stands at the moment of
            // this refresh.
            text.Text = AsyncReadQueue.GetStatus();

            Image toolTipRow3Image = TroubleshootingStatusIndicator.ToolTipRow3Image;
            text = TroubleshootingStatusIndicator.ToolTipRow3TextBlock;
            iconSource = new Uri(ResourceManagerHelper.GetIconPath(@"Flag", 16), UriKind.RelativeOrAbsolute);
            toolTipRow3Image.Source = ImageHelper.CreateBitmapImage(toolTipRow3Image, iconSource);
            // Row 3 shows construction and disposal counts of DynamicElement and
            // DHControlContainer instances; for example DE↑:10, DE↓:7 means three elements were
            // constructed and not yet disposed, and a gap that keeps growing between refreshes
            // shows instances that are never disposed.
            text.Text =
                string.Format("Memory-leak testing: DE↑:{0}, DE↓:{1} | CC↑:{2}, CC↓:{3}",
                    DynamicElement.DynamicElementConstructed,
                    DynamicElement.DynamicElementDisposed,
                    DHControlContainer.DHControlContainerConstructed,
                    DHControlContainer.DHControlContainerDisposed);

            TroubleshootingStatusIndicator.ToolTipRow4StackPanel.Visibility = Visibility.Collapsed;
            TroubleshootingStatusIndicator.ToolTipRow5StackPanel.Visibility = Visibility.Collapsed;
            TroubleshootingStatusIndicator.ToolTipRow6StackPanel.Visibility = Visibility.Collapsed;
        }

        #region Point Bindings

        /// <summary>
        /// Entry point for the remap command. When the selection is non-empty and either argument
        /// is null, empty or whitespace, it opens the remap dialog, whose callback calls this
        /// method again with the dialog's values.
        /// </summary>
        public void RemapPointBindingsForSelectedElements(string fromExpression, string replacement, bool useRegEx)
        {
            // User can execute this command from the Edit menu, so test first so we don't show an empty and invalid popup
            if (m_AllSelections != null && m_AllSelections.Count > 0)
            {
                // Got to do this so dialog will not clear inputs during async callback
                if (string.IsNullOrWhiteSpace(fromExpression) || string.IsNullOrWhiteSpace(replacement))
                {
                    ShowRemapPointBindingsDialog();
                }
            }
        }

        /// <summary>
        /// Convenience overload that starts both change counters at zero, so the result covers this
        /// element and every descendant reached by the recursion.
        /// </summary>
        private bool RemapPointBindingExpression(DynamicElement de, string fromExpression, string replacement, bool useRegEx)
        {
            int requiredChanges = 0;
            int appliedChanges = 0;
            return RemapPointBindingExpression(de, fromExpression, replacement, useRegEx, ref requiredChanges, ref appliedChanges);
        }

        /// <summary>
        /// Rewrites the Point binding expression of every parameter of de, then of each container
        /// child, sharing requiredChanges and appliedChanges by ref across the recursion. It
        /// returns true when every matching expression read back exactly as set; the recursive
        /// calls' own results are ignored because the shared counters already carry their totals to
        /// the outermost comparison.
        /// </summary>
        private bool RemapPointBindingExpression(DynamicElement de, string fromExpression, string replacement, bool useRegEx, ref int requiredChanges, ref int appliedChanges)
        {
            // The Regex is built once per call, including once per recursive call; Singleline lets
            // "." match newlines. An invalid pattern throws here, before any parameter is touched.
            System.Text.RegularExpressions.Regex expression = useRegEx ? new System.Text.RegularExpressions.Regex(fromExpression, System.Text.RegularExpressions.RegexOptions.Singleline) : null;

            // Prepare to update the bindings in this DynamicElement
            foreach (IPageElementParameter ppp in de.GetAllParameters())
            {
                // Get the current binding expression
                string bindingExpression = ppp.GetBindingExpression(BindingType.Point);

                // Prepare to store a new expression if the string is updated
                string newBindingExpression = null;

                // Apply update
                if (useRegEx == true)
                {
                    // In regex mode, a match anywhere in the expression counts, and Replace
                    // rewrites every match, not only the first.
                    if (expression.IsMatch(bindingExpression) == true)
                    {
                        requiredChanges += 1;
                        newBindingExpression = expression.Replace(bindingExpression, replacement);
                    }
                }
                else
                {
                    // In plain mode, the expression must begin with fromExpression, but
                    // string.Replace then replaces every occurrence: with "Tank1." to "Tank2.",
                    // "Tank1.Tank1.Level" becomes "Tank2.Tank2.Level".
                    if (bindingExpression.StartsWith(fromExpression) == true)
                    {
                        requiredChanges += 1;
                        newBindingExpression = bindingExpression.Replace(fromExpression, replacement);
                    }
                }

                // Did we find something to change
                if (newBindingExpression != null)
                {
                    // Store the new binding expression
                    ppp.SetBindingExpression(BindingType.Point, newBindingExpression);

                    // Confirm that it stuck
                    if (newBindingExpression == ppp.GetBindingExpression(BindingType.Point))
                    {
                        // A change counts as applied only if reading the binding back returns
                        // exactly the string that was set, so a setter that rejects or alters the
                        // value leaves appliedChanges below requiredChanges and makes the result
                        // false.
                        appliedChanges += 1;
                    }
                }
            }

            // Do children too
            if (de.EditableObjectConfig.IsContainer == true)
            {
                // Only children whose EditableObjectConfig has a DynamicElement are visited, and
                // the same counters keep accumulating through every nesting level.
                foreach (EditableObjectConfig eoc in de.EditableObjectConfig.Children)
                {
                    if (eoc.DynamicElement != null)
                    {
                        RemapPointBindingExpression(eoc.DynamicElement, fromExpression, replacement, useRegEx, ref requiredChanges, ref appliedChanges);
                    }
                }
            }

            // Test requested changes with actual changes
            return (requiredChanges == appliedChanges);
        }

        /// <summary>
        /// Entry point for the edit command: when the selection is non-empty and either array is
        /// null, it takes the dialog route.
        /// </summary>
        public void EditPointBindingsForSelectedElements(string[] fromPointNames, string[] toPointNames)
        {
            // User can execute this command from the Edit menu, so test first so we don't show an empty and invalid popup
            if (m_AllSelections != null && m_AllSelections.Count > 0)
            {
                // Got to do this so dialog will not clear inputs during async callback
                if (fromPointNames == null || toPointNames == null)
                {
                    ShowEditPointBindingsDialog();
                }
            }
        }

        /// <summary>
        /// Opens an OK/Cancel remap dialog with title, caption and message texts from resources; on
        /// completion, ShowRemapPointBindingsDialog_Callback receives the dialog's view model.
        /// </summary>
        private void ShowRemapPointBindingsDialog()
        {
            string titleText = ResourceManagerHelper.GetResourceTextString("TITLE_PointBindings_Remap");
            string captionText = ResourceManagerHelper.GetResourceTextString("CAPTION_PointBindings_Remap");
            string messageText = ResourceManagerHelper.GetResourceTextString("TEXT_PointBindings_Remap");
            DialogButtons buttonTypes = (DialogButtons.OK | DialogButtons.Cancel);

            ShowPopupDialogAsync(titleText, captionText, messageText,
                                 DialogIconType.PropertyEditor, DialogContentType.RemapPointBindings, null, buttonTypes, null, true, true, null, false, false, ShowRemapPointBindingsDialog_Callback);
        }

        /// <summary>
        /// Loads the title, caption and message texts for the edit-point-bindings dialog from
        /// resources, with OK and Cancel buttons.
        /// </summary>
        private void ShowEditPointBindingsDialog()
        {
            string titleText = ResourceManagerHelper.GetResourceTextString("TITLE_PointBindings_Edit");
            string captionText = ResourceManagerHelper.GetResourceTextString("CAPTION_PointBindings_Edit");
            string messageText = ResourceManagerHelper.GetResourceTextString("TEXT_PointBindings_Edit");
            DialogButtons buttonTypes = (DialogButtons.OK | DialogButtons.Cancel);

            object contentSource = null;
            throw new Exception("set contentSource");
        }

        /// <summary>
        /// Passes the remap dialog view model's FromExpression, Replacement and UseRegEx back into
        /// RemapPointBindingsForSelectedElements.
        /// </summary>
        private void ShowRemapPointBindingsDialog_Callback(object userControl)
        {
            RemapPointBindingsDialogViewModel content = userControl as RemapPointBindingsDialogViewModel;
            RemapPointBindingsForSelectedElements(content?.FromExpression, content?.Replacement, content.UseRegEx);
        }

        /// <summary>
        /// Passes the edit dialog's FromPointNames and ToPointNames back into
        /// EditPointBindingsForSelectedElements; a control that is not an
        /// EditPointBindingsDialogViewModel yields two nulls, which take the dialog route again.
        /// </summary>
        private void ShowEditPointBindingsDialog_Callback(object control)
        {
            EditPointBindingsDialogViewModel content = control as EditPointBindingsDialogViewModel;
            EditPointBindingsForSelectedElements(content?.FromPointNames, content?.ToPointNames);
        }

        #endregion Point Bindings

        #region Tags

        /// <summary>
        /// Shows a message box listing the tags that every selected element has in common, compared
        /// case-insensitively.
        /// </summary>
        public void ShowCommonTagsForSelectedElements()
        {
            // User can execute this command from the Edit menu, so test first so we don't show an empty and invalid popup
            if (m_AllSelections != null && m_AllSelections.Count > 0)
            {
                // Seeding from the first element and intersecting with each element in turn, the
                // first included, leaves only tags present on all of them; Intersect also drops
                // duplicates and keeps the casing of the seed list.
                IList<string> commonTags = new List<string>(m_AllSelections.First().GetAllTags());
                foreach (DynamicElement de in m_AllSelections)
                {
                    commonTags = commonTags.Intersect(de.GetAllTags(), StringComparer.OrdinalIgnoreCase).ToList();
                    // Once the intersection is empty, no later element can add to it, so the loop
                    // stops early.
                    if (commonTags.Count == 0)
                    {
                        break;
                    }
                }
                string titleText = ResourceManagerHelper.GetResourceTextString("TITLE_Tags_CommonTags");
                // The message uses the "none" caption when nothing is shared; otherwise each tag
                // is appended as a tab-indented bullet on its own line, so tags Pump and Valve add
                // "\n\t• Pump\n\t• Valve" after the caption.
                string messageText =
                    (commonTags.Count == 0) ?
                      ResourceManagerHelper.GetResourceTextString("CAPTION_Tags_CommonTags_None") :
                      ResourceManagerHelper.GetResourceTextString("CAPTION_Tags_CommonTags");
                foreach (string tag in commonTags)
                {
                    messageText += string.Format("\n{0}{1}", "\t• ", tag);
                }

                ShowMessageBox(titleText, messageText);
            }
        }

        /// <summary>
        /// Selects elements that have the given control id, searching the whole drawing surface, or
        /// only the current selection when withinSelection is true; a null or empty id does
        /// nothing.
        /// </summary>
        public void SelectElementsByControlId(string controlId, bool withinSelection)
        {
            if (string.IsNullOrEmpty(controlId) == false)
            {
                // The whole-surface result is cast and copied to a list so that both branches
                // yield an ICollection<DynamicElement>.
                ICollection<DynamicElement> selections =
                    (withinSelection == false) ?
                    DrawingSurface.GetElementsWithControlId(controlId).Cast<DynamicElement>().ToList() :
                    DrawingSurface.GetElementsWithControlId(m_AllSelections, controlId);

                DrawingSurface.SelectElements(selections);

                // When result notification is on, the caption is the "none" text for a null or
                // empty result, the element's UniqueName for a single hit, and the count
                // otherwise.
                if (m_NotifyResultOfSelectElements == true)
                {
                    string titleText = ResourceManagerHelper.GetResourceTextString("TITLE_Tags_SelectTaggedElements");
                    string captionText =
                        (selections == null || selections.Count == 0) ?
                        ResourceManagerHelper.GetResourceTextString("CAPTION_ElementsSelected_None") :
                        (selections.Count == 1) ?
                          string.Format(ResourceManagerHelper.GetResourceTextString("CAPTION_ElementsSelected_Multiple"), selections.First().UniqueName) :
                          string.Format(ResourceManagerHelper.GetResourceTextString("CAPTION_ElementsSelected_Multiple"), selections.Count);

                    ShowMessageBox(titleText, captionText);
                }
            }
        }

        /// <summary>
        /// Only a non-empty string selects anything; any other value, including null or a
        /// non-string object, opens an input box instead.
        /// </summary>
        public void SelectElementsWithTags(object tags, bool withinSelection)
        {
            if (tags != null && tags is string && string.IsNullOrEmpty(tags as string) == false)
            {
                // TagQueryOptions.Any is passed in both scopes; the within-selection query
                // searches m_AllSelections instead of the whole surface.
                ICollection<DynamicElement> selections =
                    (withinSelection == false) ?
                      DrawingSurface.GetElementsWithTags(tags as string, TagQueryOptions.Any).Cast<DynamicElement>().ToList() :
                      DrawingSurface.GetElementsWithTags(m_AllSelections, tags as string, TagQueryOptions.Any);

                DrawingSurface.SelectElements(selections);

                if (m_NotifyResultOfSelectElements == true)
                {
                    string titleText = ResourceManagerHelper.GetResourceTextString("TITLE_Tags_SelectTaggedElements");
                    string captionText =
                        (selections == null || selections.Count == 0) ?
                          ResourceManagerHelper.GetResourceTextString("CAPTION_ElementsSelected_None") :
                        (selections.Count == 1) ?
                          string.Format(ResourceManagerHelper.GetResourceTextString("CAPTION_ElementsSelected_Multiple"), selections.First().UniqueName) :
                        string.Format(ResourceManagerHelper.GetResourceTextString("CAPTION_ElementsSelected_Multiple"), selections.Count);

                    ShowMessageBox(titleText, captionText);
                }
            }
            else
            {
                // The async state "COMMAND_SelectElementsWithTags" lets
                // InputTags_PopupDialogCompleted route the entered text back here, always with
                // withinSelection false.
                ShowPopupDialogAsync(ResourceManagerHelper.GetResourceTextString("TITLE_Tags_SelectTaggedElements"), ResourceManagerHelper.GetResourceTextString("CAPTION_Tags_InputTagsForSelect"),
                                               null, DialogIconType.Input, DialogContentType.InputBox, null, (DialogButtons.OK | DialogButtons.Cancel), null, true, true, "COMMAND_SelectElementsWithTags", false, false, InputTags_PopupDialogCompleted);
            }
        }

        /// <summary>
        /// Adds the given tags to every selected element. With no selection nothing happens; with a
        /// selection but no usable tag string, an input box opens and its text comes back through
        /// InputTags_PopupDialogCompleted.
        /// </summary>
        public void AddTagsToSelectedElements(object tags)
        {
            // User can execute this command from the Edit menu, so test first so we don't show an empty and invalid popup
            if (m_AllSelections != null && m_AllSelections.Count > 0)
            {
                if (tags != null && tags is string && string.IsNullOrEmpty(tags as string) == false)
                {
                    // The title is shared by the success message and the invalid-input popup. Undo
                    // recording is skipped while the undo service is executing, so replaying an
                    // undo does not push a new entry.
                    string titleText = ResourceManagerHelper.GetResourceTextString("TITLE_Tags_AddTags");

                    // Push this action onto the UndoStack
                    if (ViewModel.CurrentEditCanvas.CanvasViewModel.UndoService.IsUndoExecuting == false)
                    {
                        // Push this action onto the UndoStack
                        ViewModel.CurrentEditCanvas.CanvasViewModel.UndoService.UndoStack.Push(new AddTagsCommand { CurrentCanvas = DrawingSurface, PreExecuteTags = tags });
                    }

                    // DynamicElement.IsTagsValid checks the whole tag string once; if it fails, no
                    // element is changed and a popup explains the valid syntax.
                    if (DynamicElement.IsTagsValid(tags as string) == true)
                    {
                        foreach (DynamicElement de in m_AllSelections)
                        {
                            de.AddTags(tags as string);
                        }

                        // Marking the document dirty and rebuilding the menus keeps the
                        // Select-by-tag and Remove-tags lists in step with the elements just
                        // changed.
                        IsDirty = true;
                        BuildSelectRelatedMenuItems();

                        if (m_NotifyResultOfAddAndRemoveTags == true)
                        {
                            string messageText = ResourceManagerHelper.GetResourceTextString("CAPTION_Tags_TagsAdded");

                            ShowMessageBox(titleText, messageText, null);
                        }
                    }
                    else
                    {
                        string messageText = ResourceManagerHelper.GetResourceTextString("CAPTION_Tags_InputTagsAreInvalid");
                        string captionText = ResourceManagerHelper.GetResourceTextString("CAPTION_Tags_ValidTagSyntaxExplanation");

                        // This informational popup has only OK and no completion callback, so the
                        // user must run the command again with corrected tags.
                        ShowPopupDialogAsync(titleText, messageText,
                                         null, DialogIconType.Information, DialogContentType.TextBlock, captionText, DialogButtons.OK, null, true, false);
                    }
                }
                else
                {
                    // The async state "COMMAND_AddTagsToSelectedElements" routes the entered text
                    // back to this method.
                    ShowPopupDialogAsync(ResourceManagerHelper.GetResourceTextString("TITLE_Tags_AddTags"), ResourceManagerHelper.GetResourceTextString("CAPTION_Tags_InputTagsForAdd"),
                                                   null, DialogIconType.Input, DialogContentType.InputBox, null, (DialogButtons.OK | DialogButtons.Cancel), null, true, true, "COMMAND_AddTagsToSelectedElements", false, false, InputTags_PopupDialogCompleted);
                }
            }
        }

        /// <summary>
        /// Counterpart of AddTagsToSelectedElements: removes the given tags from every selected
        /// element using TagQueryOptions.Any, with the same undo, validation, dirty-flag,
        /// menu-rebuild and input-box routes.
        /// </summary>
        public void RemoveTagsFromSelectedElements(object tags)
        {
            // User can execute this command from the Edit menu, so test first so we don't show an empty and invalid popup
            if (m_AllSelections != null && m_AllSelections.Count > 0)
            {
                if (tags != null && tags is string && string.IsNullOrEmpty(tags as string) == false)
                {
                    string titleText = ResourceManagerHelper.GetResourceTextString("TITLE_Tags_RemoveTags");

                    // Push this action onto the UndoStack
                    if (ViewModel.CurrentEditCanvas.CanvasViewModel.UndoService.IsUndoExecuting == false)
                    {
                        // Push this action onto the UndoStack
                        ViewModel.CurrentEditCanvas.CanvasViewModel.UndoService.UndoStack.Push(new RemoveTagsCommand { CurrentCanvas = DrawingSurface, PreExecuteTags = tags });
                    }

                    // Removal uses the same syntax check as adding, so a tag string refused for
                    // adding is also refused here.
                    if (DynamicElement.IsTagsValid(tags as string) == true)
                    {
                        foreach (DynamicElement de in m_AllSelections)
                        {
                            de.RemoveTags(tags as string, TagQueryOptions.Any);
                        }

                        // The rebuild makes removed tags disappear from the Select-by-tag and
                        // Remove-tags menus.
                        IsDirty = true;
                        BuildSelectRelatedMenuItems();

                        if (m_NotifyResultOfAddAndRemoveTags == true)
                        {
                            string messageText = ResourceManagerHelper.GetResourceTextString("CAPTION_Tags_TagsRemoved");

                            ShowMessageBox(titleText, messageText, null);
                        }
                    }
                    else
                    {
                        string messageText = ResourceManagerHelper.GetResourceTextString("CAPTION_Tags_InputTagsAreInvalid");
                        string captionText = ResourceManagerHelper.GetResourceTextString("CAPTION_Tags_ValidTagSyntaxExplanation");

                        ShowPopupDialogAsync(titleText, messageText,
                                         null, DialogIconType.Information, DialogContentType.TextBlock, captionText, DialogButtons.OK, null, true, false);
                    }
                }
                else
                {
                    // The async state "COMMAND_RemoveTagsFromSelectedElements" routes the entered
                    // text back to this method.
                    ShowPopupDialogAsync(ResourceManagerHelper.GetResourceTextString("TITLE_Tags_RemoveTags"), ResourceManagerHelper.GetResourceTextString("CAPTION_Tags_InputTagsForRemove"),
                                                   null, DialogIconType.Input, DialogContentType.InputBox, null, (DialogButtons.OK | DialogButtons.Cancel), null, true, true, "COMMAND_RemoveTagsFromSelectedElements", false, false, InputTags_PopupDialogCompleted);
                }
            }
        }

        /// <summary>
        /// Completion handler shared by the three tag input boxes: it reads the entered text and
        /// the command string, then calls the matching command with that text. Empty text enters
        /// that command's input-box branch again, so the box reopens; an unknown or missing state
        /// does nothing.
        /// </summary>
        void InputTags_PopupDialogCompleted(object control)
        {
            InputDialogViewModel inputControl = control as InputDialogViewModel;
            // The command string comes from the AsyncState of the PopupDialogProperties held in
            // the dialog's CallbackObject.
            PopupDialogProperties popupDialogAppData = inputControl.CallbackObject as PopupDialogProperties;
            string tags = inputControl.ResultText;
            object asyncState = popupDialogAppData.AsyncState;
            switch (asyncState as string)
            {
                case "COMMAND_SelectElementsWithTags":
                    SelectElementsWithTags(tags, false);
                    break;

                case "COMMAND_AddTagsToSelectedElements":
                    // Pass on to AddTagsToSelectedElements
                    AddTagsToSelectedElements(tags);
                    break;

                case "COMMAND_RemoveTagsFromSelectedElements":
                    // Pass on to RemoveTagsFromSelectedElements
                    RemoveTagsFromSelectedElements(tags);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds eight dynamic menus: the main-menu copy and the drawing-surface context-menu
        /// copy of each of four kinds.
        /// </summary>
        private void BuildSelectRelatedMenuItems()
        {
            // The select-by-id and select-by-tag menus list only the selection's values when at
            // least two elements are selected; with zero or one selected, they list values from
            // the whole surface.
            bool withinSelection = ((m_AllSelections != null) && (2 <= m_AllSelections.Count));

            // Build Select_By_TM_Id
            BuildSelectRelatedMenuItems(SelectByControlIdMenuContainer, DynamicMenuContentTypes.SelectByControlId, withinSelection);

            // Build Select_By_Tag
            BuildSelectRelatedMenuItems(SelectByTagMenuContainer, DynamicMenuContentTypes.SelectByTag, withinSelection);

            // Build Select_By_TM_Id
            BuildSelectRelatedMenuItems(cmDrawingSurfaceSelectByControlIdMenuContainer, DynamicMenuContentTypes.SelectByControlId, withinSelection);

            // Build Select_By_Tag
            BuildSelectRelatedMenuItems(cmDrawingSurfaceSelectByTagMenuContainer, DynamicMenuContentTypes.SelectByTag, withinSelection);

            // Build Add_To_TM_Container
            BuildSelectRelatedMenuItems(AddSelectionToContainerMenuContainer, DynamicMenuContentTypes.ControlContainerPageElements, true);

            // Build Add_To_TM_Container
            BuildSelectRelatedMenuItems(cmDrawingSurfaceAddSelectionToContainerMenuContainer, DynamicMenuContentTypes.ControlContainerPageElements, true);

            // Remove Tags
            BuildSelectRelatedMenuItems(RemoveTagsMenuContainer, DynamicMenuContentTypes.RemoveTags, true);

            // Remove Tags
            BuildSelectRelatedMenuItems(cmDrawingSurfaceRemoveTagsMenuContainer, DynamicMenuContentTypes.RemoveTags, true);
        }

        /// <summary>
        /// Clears menuContainer and refills it for one menu kind, skipping a null container. The
        /// source elements are the whole surface when withinSelection is false and m_AllSelections
        /// otherwise, with a null source treated as empty.
        /// </summary>
        private void BuildSelectRelatedMenuItems(MenuItem menuContainer, DynamicMenuContentTypes menuType, bool withinSelection = false)
        {
            if (menuContainer == null)
            {
                return;
            }

            menuContainer.Items.Clear();

            ICollection<DynamicElement> dynamicElements = (withinSelection == false) ? DrawingSurface.GetAllDynamicElements(false, false) : m_AllSelections;

            if (dynamicElements == null)
            {
                dynamicElements = new Collection<DynamicElement>(); ;
            }

            // Each control id is resolved to its cached EditableObjectConfig, ids with no cached
            // entry are dropped, and the rest are ordered by Category, then ControlName, so items
            // group by category and sort by name within each group.
            if (menuType == DynamicMenuContentTypes.SelectByControlId)
            {
                string command = "COMMAND_SelectByThisControlId";
                var controlIds = DrawingSurface.GetAllControlIds(dynamicElements);
                var eocs = from cid in controlIds select DynamicElement.LookupCachedElement(cid);
                var selectedEditableObjectConfigs = from selectedElement in eocs where selectedElement != null select selectedElement;
                var orderedEditableObjectConfigs = from selectedElement in selectedEditableObjectConfigs
                                                   orderby selectedElement.Category,
                                                   selectedElement.ControlName
                                                   select selectedElement;
                var remappedElements = orderedEditableObjectConfigs.Select(_ => _.ControlID).ToList();
                foreach (string controlId in remappedElements)
                {
                    // The id is looked up again here because the ordered query kept only the
                    // ControlID values.
                    EditableObjectConfig de = DynamicElement.LookupCachedElement(controlId);
                    MenuItem mi = new MenuItem();
                    mi.Header = de.ControlName;
                    ToolTipService.SetToolTip(mi, string.Format("ControlId: {0}", de.ControlID));
                    // The command and its parameter are attached only when the canvas has
                    // registered that command key; otherwise the item shows without an action.
                    if (ViewModel.CurrentEditCanvas.CanvasViewModel.Commands.Keys.FirstOrDefault(x => x == command) != null)
                    {
                        mi.Command = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands[command];
                        mi.CommandParameter = de.ControlID;
                    }
                    menuContainer.Items.Add(mi);
                }
            }
            else if (menuType == DynamicMenuContentTypes.SelectByTag || menuType == DynamicMenuContentTypes.RemoveTags)
            {
                string itemCommand = null;
                string moreCommand = null;
                if (menuType == DynamicMenuContentTypes.SelectByTag)
                {
                    itemCommand = "COMMAND_SelectElementsWithThisTag";
                    moreCommand = "COMMAND_SelectElementsWithTags";
                }
                else if (menuType == DynamicMenuContentTypes.RemoveTags)
                {
                    itemCommand = "COMMAND_RemoveThisTagFromSelectedElements";
                    moreCommand = "COMMAND_RemoveTagsFromSelectedElements";
                }

                IList<string> allTags = DrawingSurface.GetAllTags(dynamicElements);
                // Common tags are computed as in ShowCommonTagsForSelectedElements, starting from
                // an empty list when there are no elements, so First is never called on an empty
                // collection.
                IList<string> commonTags = (dynamicElements.Count == 0) ? new List<string>() : new List<string>(dynamicElements.First().GetAllTags());
                foreach (DynamicElement de in dynamicElements)
                {
                    commonTags = commonTags.Intersect(de.GetAllTags(), StringComparer.OrdinalIgnoreCase).ToList();
                    if (commonTags.Count == 0)
                    {
                        break;
                    }
                }

                // Every tag found is listed in sorted order, and tags shared by all source
                // elements are bold; for example, with elements tagged {A,B} and {B,C}, items A, B
                // and C appear, with only B bold.
                foreach (string tag in allTags.OrderBy(t => t))
                {
                    MenuItem mi = new MenuItem();
                    mi.Header = tag;
                    mi.FontWeight = (commonTags.Contains(tag) == true) ? FontWeights.Bold : FontWeights.Normal;
                    if (ViewModel.CurrentEditCanvas.CanvasViewModel.Commands.Keys.FirstOrDefault(x => x == itemCommand) != null)
                    {
                        mi.Command = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands[itemCommand];
                        mi.CommandParameter = tag;
                    }
                    menuContainer.Items.Add(mi);
                }

                // A separator is added only when at least one tag item comes before it; the
                // trailing item is added either way.
                if (allTags.Count > 0)
                {
                    menuContainer.Items.Add(new Separator());
                }

                {
                    // The trailing item binds to the multi-tag command, whose input box lets the
                    // user type tags by text.
                    MenuItem mi = new MenuItem();
                    if (ViewModel.CurrentEditCanvas.CanvasViewModel.Commands.Keys.FirstOrDefault(x => x == itemCommand) != null)
                    {
                        mi.Command = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands[moreCommand];
                        mi.Header = "Tags...";
                    }
                    menuContainer.Items.Add(mi);
                }
            }
            else if (menuType == DynamicMenuContentTypes.ControlContainerPageElements)
            {
                // Targets are the surface's elements outside the current selection, or all of them
                // when m_AllSelections is null, whose IControlContainer reports CanAddChild. Each
                // item is keyed by PageElementName, and this branch uses neither withinSelection
                // nor dynamicElements.
                string command = "COMMAND_AddSelectionToThisContainer";
                var postSelectionElements = DrawingSurface.GetAllDynamicElements(false, false).Where(de => m_AllSelections == null || m_AllSelections.Contains(de) == false).ToList();
                var containerElementsOfPostSelectionElements = postSelectionElements.Where(de => de.GetInterface(typeof(IControlContainer), false, false) is IControlContainer && (de.GetInterface(typeof(IControlContainer), false, false) as IControlContainer).CanAddChild == true).ToList();
                foreach (var de in containerElementsOfPostSelectionElements)
                {
                    MenuItem mi = new MenuItem();
                    mi.Header = de.PageElementName;
                    mi.Command = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands[command];
                    mi.CommandParameter = de.PageElementName;
                    menuContainer.Items.Add(mi);
                }
            }
        }
        #endregion Tags

        #region Image Library

        /// <summary>
        /// Completion handler for reads where a 404 is an accepted outcome: it calls the common
        /// handler with NotFound warnings turned off.
        /// </summary>
        private void ReadXMLFromURLCompleted_NotFoundIsOkay(object sender, AsyncReadRequestEventArgs e)
        {
            ReadXMLFromURLCompleted_Common(sender, e, reportNotFoundErrors: false);
        }

        /// <summary>
        /// Completion handler that warns on every failed read, a 404 included.
        /// </summary>
        private void ReadXMLFromURLCompleted(object sender, AsyncReadRequestEventArgs e)
        {
            ReadXMLFromURLCompleted_Common(sender, e, reportNotFoundErrors: true);
        }

        /// <summary>
        /// Unpacks a finished asynchronous read and forwards it to the XMLReadDelegate carried in
        /// e.UserState, as sender, result text, HTTP status and XML object.
        /// </summary>
        private void ReadXMLFromURLCompleted_Common(object sender, AsyncReadRequestEventArgs e, bool reportNotFoundErrors)
        {
            // Check the user state - holds a callback for these results
            Delegate callback = e.UserState as DataHubConnectionController.XMLReadDelegate;

            // UI may go away, so check callback before anything else
            if (callback == null)
            {
                // With no usable callback there is nothing to forward, so the unexpected state is
                // traced by type name and the result dropped.
                Trace.TraceError(string.Format("Unexpected UserState: {0}", e.UserState?.GetType().Name), true);
                return;
            }

            // Reset to null unless vales are supplied here
            object resultXML = null;
            bool clearCursor = false;

            // Error defaults to okay
            string resultCode = null;
            // Status starts as MultipleChoices, so a failure without an HttpWebResponse, such as a
            // connection error, is reported with that status instead of OK or NotFound.
            HttpStatusCode status = HttpStatusCode.MultipleChoices;

            if (e.Error == null)
            {
                // On success, ZipHelper decodes the result stream to a string that becomes
                // resultCode, and status is set to OK because the success path carries no HTTP
                // status of its own.
                resultCode = ZipHelper.GetStringFromEncodedStream(e.Result);

                // Calling code doesn't get status for positive responses, so fake it here
                status = HttpStatusCode.OK;
            }
            else
            {
                // On failure, resultCode carries the exception message, and the real HTTP status
                // is used when the error is a WebException with an HttpWebResponse.
                resultCode = e.Error.Message;
                WebException webex = e.Error as WebException;
                HttpWebResponse wr = null;
                if (webex != null)
                {
                    wr = webex.Response as HttpWebResponse;
                    if (wr != null)
                    {
                        status = wr.StatusCode;
                    }
                }
                // The warning is suppressed only for a 404 in the NotFoundIsOkay handler; any
                // other failure shows STATUS_XmlReadFailed with status and message, so a 500
                // response warns from either handler.
                if ((status != HttpStatusCode.NotFound) || (reportNotFoundErrors == true))
                {
                    SayWarning(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_XmlReadFailed"), status, resultCode), StatusType.FileIO);
                }
                if (clearCursor == true)
                {
                    SetApplicationCursor(null);
                }
            }

            if (callback is DataHubConnectionController.XMLReadDelegate)
            {
                // DynamicInvoke passes the four values by position, so their order must match the
                // XMLReadDelegate signature; resultXML is null on both paths here.
                callback.DynamicInvoke(sender, resultCode, status, resultXML);
            }
            else
            {
                throw new Exception(string.Format("Unexpected callback type ({0})", callback.GetType().Name));
            }
        }

        #endregion Image Library
    }
}
