/*
 * Keeps the design editor's selection views in step with the drawing surface. These are the mouse
 * readout, the position/size info bar and the property explorer. SetSelected records the new
 * selection in m_AllSelections and m_DrawingSurfaceSelectedControl, saves and clears the explorer,
 * and restarts a DispatcherTimer. The explorer grid is only refilled when that timer ticks,
 * through UpdatePropertyExplorerForSelection. SetElementSizes reads the same stored selection to
 * fill either the position bar or the background bar. The m_ExecutingSetSelected flag is shared by
 * SetSelected and the timer tick, so neither works while a selection change is still being
 * applied.
 */
namespace Valrotia.DataHubWebView
{
    using Microsoft.Win32;
    using Ninject;
    using Scripting.SSharp;
    using Scripting.SSharp.Runtime;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Net.Configuration;
    using System.Net.NetworkInformation;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Threading;
    using System.Xaml;
    using System.Xml.Serialization;
    using AvalonDock.Layout.Serialization;
    using Valrotia.Controls;
    using Valrotia.Helper;
    using Valrotia.DataHubWebView.Controls;
    using Valrotia.DataHubWebView.Literals;
    using Valrotia.DataHubWebView.PropertyEditors;
    using DataHubWebView;

    /// <summary>
    /// Interaction logic for DataHubWebViewMain.xaml
    /// </summary>
    public partial class DataHubWebViewMain
    {
        /// <summary>
        /// Shows the mouse position or the lasso size in the info bar when the mouse moves across the drawing surface.
        /// </summary>
        private void DrawingSurface_MousePositionChanged(object sender, MousePositionEventArgs e)
        {
            // The icon is resolved only once, from the first event's mode. Its key is the mode's
            // type name, "_" and the mode value, such as "MouseMoveMode_Hover", at size 16. Later
            // events keep that image even when the mode changes.
            if (this.MousePositionImage.Source == null)
            {
                Uri imageUri = new Uri(ResourceManagerHelper.GetIconPath(e.Mode.GetType().Name + "_" + e.Mode.ToString(), 16), UriKind.RelativeOrAbsolute);
                this.MousePositionImage.Source = ImageHelper.CreateBitmapImage(this.MousePositionImage, imageUri);
            }
            // Set visible on every move because DrawingSurface_MouseLeave hides it.
            this.MousePositionImage.Visibility = Visibility.Visible;

            // Hover and Unknown show the canvas-relative point, and Lasso shows the lasso width
            // and height. Any other mode leaves the previous text in place. "{0:0}" rounds to
            // whole numbers, so X=12.6 and Y=40.2 display as "13,40".
            switch (e.Mode)
            {
                case MouseMoveMode.Hover:
                case MouseMoveMode.Unknown:
                    this.MousePositionTextBlock.Text = string.Format("{0:0},{1:0}", e.RelativeToCanvas.X, e.RelativeToCanvas.Y);
                    break;
                case MouseMoveMode.Lasso:
                    this.MousePositionTextBlock.Text = string.Format("{0:0},{1:0}", e.LassoSize.Width, e.LassoSize.Height);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears the info bar when mouse has left the drawing surface.
        /// </summary>
        private void DrawingSurface_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hidden, unlike Collapsed, keeps the icon's layout space in the info bar.
            this.MousePositionImage.Visibility = Visibility.Hidden;
            this.MousePositionTextBlock.Text = String.Empty;
        }


        /// <summary>
        /// Handles the control canvas's MouseMove event.
        /// </summary>
        /// <remarks>If the mouse leaves the drawing control through the drawing background canvas, 
        /// the drawing surface may not notice it, so the code watches the mouse to see when it exits the 
        /// drawing surface.
        /// </remarks>
        private void DrawingBackground_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The position is measured against the drawing surface, so negative values or values
            // past its Width or Height mean the pointer is over background outside the surface.
            Point position = e.GetPosition(this.DrawingSurface);

            // The comparisons are strict, so a point exactly on an edge, such as X equal to Width,
            // still counts as inside and keeps the effects.
            if (position.X < 0 || position.X > this.DrawingSurface.Width || position.Y < 0 || position.Y > this.DrawingSurface.Height)
            {
                // The mouse event is passed on as a plain EventArgs; ClearDynamicElementEffects
                // uses neither argument.
                this.ClearDynamicElementEffects(sender, e);
            }
        }


        /// <summary>
        /// Event handler called when the mouse is scrolled.
        /// </summary>
        private void DrawingBackgroundOrDrawingSurface_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Queued on the dispatcher at Normal priority rather than called directly, so the
            // viewable-area event is raised after this wheel handler has returned.
            StaticDispatcher.BeginInvoke(new Action(this.FireViewableAreaChangedEvent), DispatcherPriority.Normal);
        }


        /// <summary>
        /// Removes hover highlighting and the dynamic-element tooltip. It has an EventHandler
        /// signature but ignores both arguments, which lets DrawingBackground_MouseMove call it
        /// with its own sender and event.
        /// </summary>
        private void ClearDynamicElementEffects(object sender, EventArgs e)
        {
            // clear the hover effects
            this.DrawingSurface.ClearHoverEffects();

            // clear the tool tip
            this.DrawingSurface.ClearDynamicElementToolTip();
        }


        /// <summary>
        /// Refreshes the info bar only when NeedSizeUpdate is set and then clears the flag, so
        /// several size changes flagged between two calls lead to a single refresh.
        /// DebuggerStepThrough makes the debugger step over this method.
        /// </summary>
        [DebuggerStepThrough]
        private void Delayed_ShowObjectPosition(object sender, EventArgs e)
        {
            if (this.NeedSizeUpdate)
            {
                // Counts the refreshes actually performed.
                this.update_count++;
                // Display the infobar
                this.SetElementSizes();
                // The flag is cleared only after SetElementSizes returns, so a refresh that throws
                // leaves it set for the next call.
                this.NeedSizeUpdate = false;
            }
        }


        /// <summary>
        /// With an empty or null m_AllSelections it shows the background bar with surface size,
        /// grid size and zoom. Otherwise it shows the position bar with X, Y, W and H taken from
        /// the first selected element. A field is blanked when any selected element has an
        /// out-of-range value there.
        /// </summary>
        private void SetElementSizes()
        {
            if (this.m_AllSelections == null || this.m_AllSelections.Count == 0)
            {
                // Dropped here, so the next non-empty selection creates the collection again.
                this.m_DrawingSurfaceSelectedControlsForInfoBar = null;

                this.PositionBar.Visibility = Visibility.Hidden;
                this.BackgroundBar.Visibility = Visibility.Visible;

                // When either dimension is zero the size fields keep their previous text.
                if (DrawingSurface.Height != 0 && DrawingSurface.Width != 0)
                {
                    this.BackgroundW.Text = DrawingSurface.Width.ToString("0");
                    this.BackgroundH.Text = DrawingSurface.Height.ToString("0");
                }
                // The three background editors are editable only when a page is loaded and it is
                // not read-only. With no current page they are disabled.
                this.GridSize.IsEnabled = this.BackgroundW.IsEnabled = this.BackgroundH.IsEnabled = (this.ViewModel.CurrentPage != null && !this.ViewModel.CurrentPage.IsReadOnly);

                // Grid size is shown rounded to a whole number.
                this.GridSize.Text = this.DrawingSurface.GetGridSize().ToString("0");
                this.ApplyZoom();
            }
            else
            {
                // Created lazily, then cleared and refilled on each call so it mirrors the current
                // contents of m_AllSelections.
                if (this.m_DrawingSurfaceSelectedControlsForInfoBar == null)
                    this.m_DrawingSurfaceSelectedControlsForInfoBar = new Collection<DynamicElement>();

                this.m_DrawingSurfaceSelectedControlsForInfoBar.Clear();

                foreach (DynamicElement cc in this.m_AllSelections)
                {
                    this.m_DrawingSurfaceSelectedControlsForInfoBar.Add(cc);
                }

                // An element whose Canvas.Left is below minus DrawingSurfaceSize counts as
                // off-surface, and if any element is, X is blanked. Otherwise X shows only the
                // first element's Left, rounded; 123.4 displays as "123".
                if (this.m_DrawingSurfaceSelectedControlsForInfoBar.Any(cc => Canvas.GetLeft(cc) < -Literals.Configuration.UI.DrawingSurface.DrawingSurfaceSize))
                {
                    this.PositionX.Text = string.Empty;
                }
                else
                {
                    var left = Canvas.GetLeft(this.m_DrawingSurfaceSelectedControlsForInfoBar.First());
                    string NewPositionX = left.ToString("0");
                    // Written only when the rounded text differs from what is already shown; the
                    // same pattern is used for Y, W and H below.
                    if (this.PositionX.Text != NewPositionX) this.PositionX.Text = NewPositionX;
                }

                // Same off-surface test as for X, applied to Canvas.Top.
                if (this.m_DrawingSurfaceSelectedControlsForInfoBar.Any(cc => Canvas.GetTop(cc) < -Literals.Configuration.UI.DrawingSurface.DrawingSurfaceSize))
                {
                    this.PositionY.Text = string.Empty;
                }
                else
                {
                    var top = Canvas.GetTop(this.m_DrawingSurfaceSelectedControlsForInfoBar.First());
                    string NewPositionY = top.ToString("0");
                    if (this.PositionY.Text != NewPositionY) this.PositionY.Text = NewPositionY;
                }

                // A negative width on any selected element blanks W; otherwise W shows the first
                // element's width.
                if (this.m_DrawingSurfaceSelectedControlsForInfoBar.Any(cc => cc.Width < 0))
                {
                    this.PositionW.Text = string.Empty;
                }
                else
                {
                    var width = this.m_DrawingSurfaceSelectedControlsForInfoBar.First().Width;
                    string NewPositionW = width.ToString("0");
                    if (this.PositionW.Text != NewPositionW) this.PositionW.Text = NewPositionW;
                }

                // A negative height on any selected element blanks H; otherwise H shows the first
                // element's height.
                if (this.m_DrawingSurfaceSelectedControlsForInfoBar.Any(cc => cc.Height < 0))
                {
                    this.PositionH.Text = string.Empty;
                }
                else
                {
                    var height = this.m_DrawingSurfaceSelectedControlsForInfoBar.First().Height;
                    string NewPositionH = height.ToString("0");
                    if (this.PositionH.Text != NewPositionH) this.PositionH.Text = NewPositionH;
                }

                // All four editors are enabled first, and the checks below then only narrow them
                // down. Each check reads ControlContainer on every selected element.
                PositionW.IsEnabled = PositionH.IsEnabled = PositionY.IsEnabled = PositionX.IsEnabled = true;

                // disable specific editors if the current control is fit-to-page
                if (this.m_DrawingSurfaceSelectedControlsForInfoBar.Any(cc => cc.ControlContainer.FitPage))
                {
                    // Fit-to-page elements lose X and Y here; the next check disables W and H for
                    // them as well.
                    PositionY.IsEnabled = PositionX.IsEnabled = false;
                }
                // disable all info bar editors?
                if (this.m_DrawingSurfaceSelectedControlsForInfoBar.Any(cc => cc.ControlContainer.FitPage) || (this.ViewModel.CurrentPage != null && this.ViewModel.CurrentPage.IsReadOnly))
                {
                    // A fit-to-page element or a read-only page disables all four editors.
                    PositionY.IsEnabled = PositionX.IsEnabled = PositionW.IsEnabled = PositionH.IsEnabled = false;
                }
                else if (this.m_DrawingSurfaceSelectedControlsForInfoBar.Any(cc => cc.ControlContainer.SizeAndPositionAreLocked))
                {
                    // When nothing is fit-to-page and the page is editable, any
                    // size-and-position-locked element disables W and H but leaves X and Y
                    // editable.
                    PositionW.IsEnabled = PositionH.IsEnabled = false;
                }
                // Position bar and background bar are swapped, so exactly one of them is visible
                // after every call.
                this.PositionBar.Visibility = Visibility.Visible;
                this.BackgroundBar.Visibility = Visibility.Hidden;
            }
        }




        /// <summary>
        /// The entry point to select/inspect the binding tree operations executed when focus is set to a single control
        /// </summary>
        /// <param name="selected">The drawing surface's selected control.</param>
        /// <param name="updateIfUnchanged">Causes the updates even if unchanged and the selection has one item only</param>
        private void SetSelected(DynamicElement selected, ICollection<DynamicElement> all_selections, Rect? size, bool updateIfUnchanged = false)
        {
            #region Update element fit-to-page and locked states
            // The fit-to-page and locked flags are copied before the design-mode check, so they
            // follow the focused element in every editor mode.
            if (selected != null && selected.ControlContainer != null)
            {
                // save dock panel UI states
                this.ViewModel.IsElementFitToPage = selected.ControlContainer.FitPage;
                this.ViewModel.IsElementLocked = selected.ControlContainer.SizeAndPositionAreLocked;
            }
            #endregion

            // we only want to do this if we're in edit mode
            if (this.ViewModel.CurrentEditorMode != EditorModes.Design)
                return;


            // A call made while another SetSelected is still running returns at once, before
            // anything is saved or cleared.
            if (m_ExecutingSetSelected)
            {
                return;
            }
            else if (all_selections != null && all_selections.Count == 1 && !updateIfUnchanged 
                && selected != null && selected.EditableObjectConfig == this.m_PropertyExplorerCurrentObject 
                && this.PropertiesDataGrid.Visibility == Visibility.Visible && propertiesPanel.IsEnabled 
                && PropertyEditorHelper.ParameterPropertyEditorMappingContains("BackgroundImageSource"))
            {
                // Skips all work when the same single element is already shown, the grid is
                // visible and enabled, and the helper's parameter mapping contains
                // "BackgroundImageSource". Passing updateIfUnchanged as true forces the rebuild
                // anyway.
                return;
            }

            // Set before any side effects and cleared on the last line; while it is set, the timer
            // tick also refuses to refill the explorer.
            m_ExecutingSetSelected = true;
            // The outgoing grid's sorting, grouping and expanded groups are saved before
            // ClearPropertyExplorer, so UpdatePropertyExplorerForSelection can reapply them.
            this.SavePropertyExplorerSortingAndGrouping();

            this.ClearPropertyExplorer();

            // Stops the timer and restarts it only when the panel is enabled; the grid is refilled
            // on the tick, not here. Repeated calls within one interval keep pushing that refill
            // back.
            this.ResetPropertyExplorerUpdateTimer(propertiesPanel.IsEnabled);

            if (all_selections != null)
            {
                // A copy is taken through ToList. A null all_selections keeps the previous
                // m_AllSelections, while the focused element below is still replaced.
                m_AllSelections = new Collection<DynamicElement>(all_selections.ToList<DynamicElement>());
            }
            m_DrawingSurfaceSelectedControl = selected;

            // Retrieving, used below, also leaves the status hidden, so after this method the
            // status area is always hidden.
            SetPropertiesDataGridStatusMessage(PropertiesDataGridStatusType.Hide);
            if (propertiesPanel.IsEnabled)
            {
                // With nothing selected and a layout loaded, the header describes the page. With
                // no layout, it falls through to the final branch and is blanked.
                if ((selected == null || all_selections == null || all_selections.Count == 0) && this.ViewModel.CurrentInterfaceLayout != null)
                {
                    // nothing selected: show page properties
                    UpdatePropertyExplorerSelectedObjectTypeAndDescription(this.ViewModel.CurrentInterfaceLayout);
                    SetPropertiesDataGridStatusMessage(PropertiesDataGridStatusType.Retrieving);
                }
                else if (selected != null && all_selections != null && all_selections.Count == 1)
                {
                    UpdatePropertyExplorerSelectedObjectTypeAndDescription(selected);
                    SetPropertiesDataGridStatusMessage(PropertiesDataGridStatusType.Retrieving);
                }
                else if (selected != null && all_selections != null && all_selections.Count > 1)
                {
                    // The caller's collection is passed as is;
                    // UpdatePropertyExplorerSelectedObjectTypeAndDescription treats it as a
                    // multiple selection only when it is a Collection<DynamicElement>, and other
                    // collection types blank the header.
                    UpdatePropertyExplorerSelectedObjectTypeAndDescription(all_selections);
                }
                else
                {
                    // nothing to describe
                    UpdatePropertyExplorerSelectedObjectTypeAndDescription(null);
                }

                // display selected name
                if (selected != null && all_selections != null && all_selections.Count == 1)
                {
                    // The name editor is shown, bound to the element and enabled only for a single
                    // selection.
                    this.PropertyExplorerDynamicElementNameLabel.Visibility = Visibility.Visible;
                    this.PropertyExplorerDynamicElementName.Visibility = Visibility.Visible;
                    this.PropertyExplorerDynamicElementName.DataContext = selected;
                    this.PropertyExplorerDynamicElementName.IsEnabled = true;
                }
            }

            // Only whether a rect was passed matters; its value is not read.
            if (size != null)
            {
                // Display the infobar
                this.SetElementSizes();
            }

            if (this.ViewModel.CurrentEditorMode == EditorModes.Design)
            {
                if (this.m_AllSelections == null || this.m_AllSelections.Count == 0)
                {
                    // The status line is emptied for no selection. It shows the element's
                    // UniqueName for one selection, and the count for several.
                    this.SayMessage(string.Empty);
                }
                else if (this.m_AllSelections.Count == 1)
                {
                    string name = this.m_AllSelections.First().UniqueName;
                    this.SayMessage(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_SingleElementSelected"), name));
                }
                else
                {
                    this.SayMessage(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_MultipleElementsSelected"), this.m_AllSelections.Count));
                }
            }

            // Called after the selection fields have been updated.
            BuildSelectRelatedMenuItems();

            this.m_ExecutingSetSelected = false;
        }

        /// <summary>
        /// Saves the state of whichever grid has a PagedCollectionView as its source. For the page
        /// grid, the sort descriptions go into a field and the expanded groups onto the current
        /// page. For the control grid, the sort descriptions go into a field. When the shown object
        /// is an EditableObjectConfig with an element, the element also receives the grid, the
        /// grouping choice and the expanded groups.
        /// </summary>
        private void SavePropertyExplorerSortingAndGrouping()
        {
            // remember the currently applied data grid sorting and grouping
            if (PagePropertiesDataGrid.ItemsSource is PagedCollectionView view)
            {
                this.m_PropertyExplorerCurrentPageSortDescriptions = view.SortDescriptions;
                if (this.ViewModel.CurrentPage != null)
                {
                    this.ViewModel.CurrentPage.ExpandedPropertyGroups = this.GetExpandedDataGridGroups(this.PagePropertiesDataGrid);
                }
            }

            if (PropertiesDataGrid.ItemsSource is PagedCollectionView controlView)
            {
                this.m_PropertyExplorerCurrentControlSortDescriptions = controlView.SortDescriptions;
                if (this.m_PropertyExplorerCurrentObject is EditableObjectConfig currentEditableObjectConfig)
                {
                    DynamicElement element = currentEditableObjectConfig.DynamicElement;
                    if (element != null)
                    {
                        element.SavePropertyExplorerState(this.PropertiesDataGrid, this.ViewModel.PropertyExplorerGroupingSelectedItem, this.GetExpandedDataGridGroups(this.PropertiesDataGrid));
                    }
                }
            }
        }


        /// <summary>
        /// Sets the explorer header and the description. A page uses its name, or an "untitled"
        /// resource text when the name is empty. A control uses ControlName when it has a
        /// prototype, otherwise ControlID. A Collection&lt;DynamicElement&gt; gets the
        /// multiple-selection texts. Null and other types blank both. A DynamicElement without an
        /// EditableObjectConfig leaves both unchanged.
        /// </summary>
        private void UpdatePropertyExplorerSelectedObjectTypeAndDescription(object selectedObject)
        {
            InterfaceLayout interfaceLayout = selectedObject as InterfaceLayout;
            DynamicElement selectedControl = selectedObject as DynamicElement;

            if (interfaceLayout != null)
            {
                string name = string.IsNullOrEmpty(interfaceLayout.PageName)
                    ? ResourceManagerHelper.GetResourceTextString("PAGEPROPERTY_UntitledPageText")
                    : interfaceLayout.PageName;

                // Formatted from a resource pattern together with the localized "Page" keyword and
                // the page name.
                this.PropertyExplorerSelectedObjectType.Text = string.Format(
                    ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_SelectedObjectType"),
                    ResourceManagerHelper.GetResourceTextString("KEYWORD_Page"),
                    name);

                // The description comes from the view model's current layout, not from the
                // interfaceLayout argument.
                this.ViewModel.ControlDescription = this.ViewModel.CurrentInterfaceLayout.Description;
            }
            else if (selectedControl != null)
            {
                var config = selectedControl.EditableObjectConfig;
                if (config != null)
                {
                    this.PropertyExplorerSelectedObjectType.Text = string.Format(
                        ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_SelectedObjectType"),
                        ResourceManagerHelper.GetResourceTextString("KEYWORD_Control"),
                        config.HasConfigPrototype ? config.ControlName : config.ControlID
                        );

                    if (config.HasConfigPrototype)
                    {
                        // The description is shown only when the view model's
                        // ShowControlDescriptionsInPropertyExplorer is on. It comes from the
                        // config's localization label for DescriptionKey, given Description as
                        // well.
                        this.ViewModel.ControlDescription = this.ViewModel.ShowControlDescriptionsInPropertyExplorer ? config.GetLocalizationResourceLabel(config.DescriptionKey, config.Description) : String.Empty;
                    }
                    else
                    {
                        // Fixed text, not taken from the resources.
                        this.ViewModel.ControlDescription = "Configuration error: prototype is missing.";
                    }
                }
            }
            else if (selectedObject is Collection<DynamicElement>)
            {
                this.PropertyExplorerSelectedObjectType.Text = ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_MultipleElementsSelected");
                this.ViewModel.ControlDescription = ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_MultipleElementsSelected_Description");
            }
            else
            {
                this.PropertyExplorerSelectedObjectType.Text = string.Empty;
                this.ViewModel.ControlDescription = string.Empty;
            }
        }

        /// <summary>
        /// Only NoParameterErrors produces a visible status. Hide, Retrieving and any other value
        /// leave both locals null, which hides the container and clears its icon and text.
        /// </summary>
        private void SetPropertiesDataGridStatusMessage(PropertiesDataGridStatusType statusType)
        {
            string imageType = null;
            string statusMessage = null;

            switch (statusType)
            {
                case PropertiesDataGridStatusType.NoParameterErrors:
                    imageType = "Information";
                    // The message embeds the command text of the "show only parameters with
                    // errors" toggle command.
                    statusMessage = string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_NoParametersWithErrors"),
                    ResourceManagerHelper.GetResourceCommandText("COMMAND_PropertyExplorer_ToggleShowOnlyParametersWithErrors", false));
                    break;
                case PropertiesDataGridStatusType.Hide:
                    // leave imageType and statusMessage null to hide
                    break;
                case PropertiesDataGridStatusType.Retrieving:
                    // leave imageType and statusMessage null to hide
                    break;
                default:
                    break;
            }

            if (imageType == null && statusMessage == null)
            {
                this.PropertiesDataGrid_StatusContainer.Visibility = Visibility.Hidden;
                this.PropertiesDataGrid_StatusIcon.Source = null;
                this.PropertiesDataGrid_StatusMessage.Text = null;
            }
            else
            {
                this.PropertiesDataGrid_StatusContainer.Visibility = Visibility.Visible;
                // Loads a 24-pixel icon from a relative URI built from imageType.
                this.PropertiesDataGrid_StatusIcon.Source = ImageHelper.CreateBitmapImage(this.PropertiesDataGrid_StatusIcon, new Uri(ResourceManagerHelper.GetIconPath(imageType, 24), UriKind.Relative));
                this.PropertiesDataGrid_StatusMessage.Text = statusMessage;
            }
        }


        /// <summary>
        /// Creates the timer lazily with the configured interval and subscribes Tick only at
        /// creation, so the handler is attached once. Stop followed by Start restarts the
        /// countdown, and restart=false leaves the timer stopped.
        /// </summary>
        private void ResetPropertyExplorerUpdateTimer(bool restart)
        {
            if (this.m_PropertyExplorerUpdateForSelectionTimer == null)
            {
                this.m_PropertyExplorerUpdateForSelectionTimer = new DispatcherTimer();
                this.m_PropertyExplorerUpdateForSelectionTimer.Interval = TimeSpan.FromMilliseconds(Literals.Configuration.UI.DataHubWebViewMain.MillisecondsBeforeUpdatingPropertyExplorer);
                this.m_PropertyExplorerUpdateForSelectionTimer.Tick += this.PropertyExplorerUpdateForSelectionTimer_Tick;
            }

            // Reapplies the configured interval when the timer's Milliseconds value differs from
            // it.
            if (this.m_PropertyExplorerUpdateForSelectionTimer.Interval.Milliseconds != Literals.Configuration.UI.DataHubWebViewMain.MillisecondsBeforeUpdatingPropertyExplorer)
            {
                this.m_PropertyExplorerUpdateForSelectionTimer.Interval = TimeSpan.FromMilliseconds(Literals.Configuration.UI.DataHubWebViewMain.MillisecondsBeforeUpdatingPropertyExplorer);
            }

            this.m_PropertyExplorerUpdateForSelectionTimer.Stop();
            if (restart)
            {
                this.m_PropertyExplorerUpdateForSelectionTimer.Start();
            }
        }

        private void PropertyExplorerUpdateForSelectionTimer_Tick(object sender, EventArgs e)
        {
            // The three early returns leave the timer running, so it fires again after another
            // interval and retries. This happens while SetSelected runs, during a drag, or when
            // the selected element has no ControlContainer.
            if (this.m_ExecutingSetSelected)
                return;

            if (this.DrawingSurface.IsDragging())
                return;

            if (this.m_DrawingSurfaceSelectedControl != null && this.m_DrawingSurfaceSelectedControl.ControlContainer == null)
                return;

            // stop the timer
            this.m_PropertyExplorerUpdateForSelectionTimer.Stop();

            // update the property explorer to account for the selection
            this.UpdatePropertyExplorerForSelection(this.m_DrawingSurfaceSelectedControl, this.m_AllSelections);
        }


        /// <summary>
        /// Refills immediately from the stored selection, without waiting for the timer.
        /// </summary>
        public void UpdatePropertyExplorerForSelection()
        {
            this.UpdatePropertyExplorerForSelection(this.m_DrawingSurfaceSelectedControl, this.m_AllSelections);
        }

        /// <summary>
        /// Fills the property explorer with the properties of the current page or of the selected control.
        /// </summary>
        /// <param name="selected">The control selected on the drawing surface, or null to show the current page.</param>
        /// <param name="all_selections">All controls selected on the drawing surface.</param>
        private void UpdatePropertyExplorerForSelection(DynamicElement selected, ICollection<DynamicElement> all_selections)
        {
            // Stays null unless exactly one element is selected.
            PagedCollectionView bindableProperties = null;

            // With the panel disabled the explorer is left as it is.
            if (propertiesPanel.IsEnabled)
            {
                if ((selected == null || all_selections == null || all_selections.Count == 0) && this.ViewModel.CurrentInterfaceLayout != null)
                {
                    // nothing selected: show page properties                   
                    this.m_PropertyExplorerCurrentObject = this.ViewModel.CurrentInterfaceLayout;
                    // The helper's static current-control and current-page values are switched to
                    // the page, and its parameter mapping is built for null before the
                    // page-property mapping is built.
                    PropertyEditorHelper.PropertyExplorerCurrentControl = null;
                    PropertyEditorHelper.PropertyExplorerCurrentPage = this.ViewModel.CurrentInterfaceLayout;

                    this.SetPropertiesDataGridStatusMessage(PropertiesDataGridStatusType.Hide);

                    PropertyEditorHelper.BuildMappingOfParametersToPropertyEditors(null);

                    this.PagePropertiesDataGrid.Visibility = Visibility.Visible;
                    this.PropertiesDataGrid.Visibility = Visibility.Hidden;

                    // Page properties marked IsHidden are left out of the view.
                    PagedCollectionView pageProperties = new PagedCollectionView(this.ViewModel.CurrentInterfaceLayout.GetPageProperties().Where(pp => !pp.IsHidden));
                    this.ViewModel.PagePropertiesItemsSource = pageProperties;

                    PropertyEditorHelper.BuildMappingOfPagePropertiesToPropertyEditors(this.ViewModel.CurrentInterfaceLayout);

                    // put back any previously remembered sorting and grouping
                    if (this.m_PropertyExplorerCurrentPageSortDescriptions != null)
                    {
                        // Reapplies the page sort descriptions saved by
                        // SavePropertyExplorerSortingAndGrouping.
                        foreach (SortDescription sd in this.m_PropertyExplorerCurrentPageSortDescriptions)
                        {
                            pageProperties.SortDescriptions.Add(sd);
                        }
                    }

                    GroupPropertiesBy selectedItem = this.ViewModel.PropertyExplorerGroupingSelectedItem;

                    this.PropertyExplorerGroupProperties(selectedItem);

                    var currentPageView = this.PagePropertiesDataGrid.ItemsSource as PagedCollectionView;
                    // Group expansion runs only when a grouping is chosen and the grid's view
                    // actually has groups. Every group is collapsed first. Then either the
                    // "Identity" group is expanded through the command, when the page has no saved
                    // groups, or the saved groups are restored.
                    if (selectedItem != GroupPropertiesBy.None && currentPageView != null && currentPageView.Groups != null && currentPageView.Groups.Count > 0)
                    {
                        this.ExpandCollapseDataGridGroups(this.PagePropertiesDataGrid, false);
                        if (this.ViewModel.CurrentPage.ExpandedPropertyGroups == null || this.ViewModel.CurrentPage.ExpandedPropertyGroups.Count == 0)
                        {
                            // The command is looked up by name on the current edit canvas and runs
                            // only if CanExecute allows it.
                            global::DataHubWebView.WebViewCommand expandGroup = this.ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_PropertyExplorer_ExpandGroup"];
                            if (expandGroup.CanExecute(null))
                            {
                                expandGroup.Execute("Identity");
                            }
                        }
                        else if (this.ViewModel.CurrentPage.ExpandedPropertyGroups.Count > 0)
                        {
                            this.SetExpandedDataGridGroups(this.PagePropertiesDataGrid, this.ViewModel.CurrentPage.ExpandedPropertyGroups);
                        }
                    }
                }
                else if (all_selections != null && all_selections.Count == 1)
                {
                    // A single selection is assumed to come with a non-null selected element.
                    EditableObjectConfig config = selected.EditableObjectConfig;

                    this.m_PropertyExplorerCurrentObject = config;

                    PropertyEditorHelper.PropertyExplorerCurrentControl = config;
                    PropertyEditorHelper.PropertyExplorerCurrentPage = null;

                    // Prefers the element's own PagedView, then a new view over the config's
                    // parameters when a prototype exists. Failing both, it uses an empty view, so
                    // the grid is never given a null source here.
                    if (selected.PagedView != null)
                    {
                        bindableProperties = selected.PagedView;
                    }
                    else if (config.HasConfigPrototype)
                    {
                        bindableProperties = new PagedCollectionView(config.GetAllParameters());
                    }
                    else
                    {
                        bindableProperties = new PagedCollectionView(new ObservableCollection<Parameter>());
                    }

                    this.ViewModel.PropertiesItemsSource = bindableProperties;

                    this.PagePropertiesDataGrid.Visibility = Visibility.Hidden;
                    this.PropertiesDataGrid.Visibility = Visibility.Visible;
                    this.SetPropertiesDataGridStatusMessage(PropertiesDataGridStatusType.Hide);

                    PropertyEditorHelper.BuildMappingOfParametersToPropertyEditors(config);

                    bool showOnlyWithErrors = false;
                    // The filter is reset to null before the predicate is set again, so the view
                    // filters anew even if the same predicate was already in place.
                    // showOnlyWithErrors becomes true when the errors-only toggle is on and the
                    // filter left no rows.
                    if (bindableProperties.CanFilter)
                    {
                        bindableProperties.Filter = null;
                        bindableProperties.Filter = this.IsParameterIncludedInPropertyExplorer;
                        showOnlyWithErrors = this.ViewModel.ShowOnlyParametersWithErrors && bindableProperties.IsEmpty;
                    }

                    if (showOnlyWithErrors)
                    {
                        this.SetPropertiesDataGridStatusMessage(PropertiesDataGridStatusType.NoParameterErrors);
                    }

                    // put back any previously remembered sorting and grouping
                    if (selected.SortDescriptions != null && Literals.Configuration.UI.Explorer.MaintainSortingAndGroupingForEachDynamicElement)
                    {
                        // Sort descriptions saved on the element are used when the configuration
                        // keeps sorting per element. Otherwise the last shared control sort
                        // descriptions are used.
                        foreach (SortDescription sd in selected.SortDescriptions)
                        {
                            bindableProperties.SortDescriptions.Add(sd);
                        }
                    }
                    else if (this.m_PropertyExplorerCurrentControlSortDescriptions != null)
                    {
                        foreach (SortDescription sd in this.m_PropertyExplorerCurrentControlSortDescriptions)
                        {
                            bindableProperties.SortDescriptions.Add(sd);
                        }
                    }

                    // Grouping, expansion, current-row and scroll restoration run only when the
                    // grid's ItemsSource is a PagedCollectionView.
                    if (this.PropertiesDataGrid.ItemsSource != null && this.PropertiesDataGrid.ItemsSource is PagedCollectionView)
                    {
                        bool groupByNotSpecified = false;
                        // The element's own GroupBy is used only when per-element sorting and
                        // grouping is configured. Otherwise the view model's current grouping
                        // choice is used.
                        if (selected.GroupBy != null && Literals.Configuration.UI.Explorer.MaintainSortingAndGroupingForEachDynamicElement)
                            this.PropertyExplorerGroupProperties((GroupPropertiesBy)selected.GroupBy, out groupByNotSpecified);
                        else
                            this.PropertyExplorerGroupProperties(this.ViewModel.PropertyExplorerGroupingSelectedItem, out groupByNotSpecified);

                        // Groups are collapsed only when a grouping was specified, the errors-only
                        // empty case does not apply, and grouping is actually applied to the grid.
                        if (!groupByNotSpecified && !showOnlyWithErrors && IsPropertiesDataGridGroupingApplied())
                        {
                            this.ExpandCollapseDataGridGroups(this.PropertiesDataGrid, false);
                        }

                        // Forces a layout pass before the group lookups and expansions below.
                        this.PropertiesDataGrid.UpdateLayout();

                        // Set the details for the selected parameter
                        // Group by something must be applied
                        if (selected.ExpandedPropertyGroups == null)
                        {
                            // An element with no saved groups (null) gets its first parameter as
                            // current, and that parameter's group is expanded. An empty saved list
                            // leaves every group collapsed.
                            selected.CurrentParameter = selected.EditableObjectConfig.GetAllParameters().FirstOrDefault();
                            if (selected.CurrentParameter != null)
                            {
                                CollectionViewGroup group = GetGroupFromItem(this.PropertiesDataGrid, selected.CurrentParameter.Value) as CollectionViewGroup;
                                if (group != null)
                                {
                                    this.ExpandCollapseDataGridGroup(PropertiesDataGrid, group.Name.ToString(), true);
                                }
                            }
                        }
                        else if (selected.ExpandedPropertyGroups.Count > 0)
                        {
                            this.SetExpandedDataGridGroups(this.PropertiesDataGrid, selected.ExpandedPropertyGroups);
                        }

                        if (selected.CurrentParameter != null)
                        {
                            // The current parameter becomes the view's current item only if it
                            // passed the filter and its group is expanded.
                            if (bindableProperties.Contains(selected.CurrentParameter))
                            {
                                CollectionViewGroup parameterGroup = GetGroupFromItem(this.PropertiesDataGrid, selected.CurrentParameter.Value) as CollectionViewGroup;
                                if (parameterGroup != null && this.IsDataGridGroupExpanded(this.PropertiesDataGrid, parameterGroup))
                                {
                                    bindableProperties.MoveCurrentTo(selected.CurrentParameter);
                                }
                            }
                        }

                        // Restores the scroll position saved on the element.
                        this.AdjustScrollViewerOffset(this.PropertiesDataGrid, selected.ScrollViewerHorizontalOffset, selected.ScrollViewerVerticalOffset);
                    }
                }
                else
                {
                    // Several selected elements, or none with no layout loaded, leave the explorer
                    // empty.
                    this.m_PropertyExplorerCurrentObject = null;
                    this.ViewModel.PropertiesItemsSource = null;
                    this.SetPropertiesDataGridStatusMessage(PropertiesDataGridStatusType.Hide);
                }
            }
        }

        /// <summary>
        /// Puts the expander toggle in line with the row's details visibility, then applies that
        /// visibility to the row's data. Since the event can repeat for an item, both steps only
        /// copy the current visibility.
        /// </summary>
        private void PropertiesDataGrid_LoadingRowDetails(object sender, DataGridRowDetailsEventArgs e)
        {
            // NOTE: this event may be called more than once for an item

            ToggleButton expander = e.Row.FindVisualChild(typeof(ToggleButton), "PropertyEditorExpanderButton") as ToggleButton;
            if (expander != null)
            {
                expander.IsChecked = (e.Row.DetailsVisibility == Visibility.Visible);
            }

            ChangeRowDetailsVisibility(e.Row.DataContext, e.Row, e.Row.DetailsVisibility);
        }

        private void PropertyExplorerExpanderButton_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Checked and Unchecked both go through PropertyExplorerExpanderButton_CheckedChanged,
            // with the new state.
            this.PropertyExplorerExpanderButton_CheckedChanged(sender as FrameworkElement, true);
        }

        private void PropertyExplorerExpanderButton_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.PropertyExplorerExpanderButton_CheckedChanged(sender as FrameworkElement, false);
        }

        /// <summary>
        /// Clicking the image does not flip the toggle. It finds the "PropertyEditorExpanderButton"
        /// under the image's parent and reapplies that button's current state, and only when the
        /// button is enabled.
        /// </summary>
        private void PropertyExplorerExpanderImage_MouseLeftButtonUp(object sender, System.Windows.RoutedEventArgs e)
        {
            // find associated ToggleButton
            ToggleButton button = (sender as FrameworkElement).Parent.FindVisualChild(typeof(ToggleButton), "PropertyEditorExpanderButton") as ToggleButton;
            if (button != null && button.IsEnabled)
            {
                this.PropertyExplorerExpanderButton_CheckedChanged(button, button.IsChecked == true);
            }
        }

        /// <summary>
        /// The item whose details change is taken from the element's Tag. The row comes from
        /// GetBoundItemDataGridRowParent, and unchecking collapses the details instead of hiding
        /// them.
        /// </summary>
        private void PropertyExplorerExpanderButton_CheckedChanged(FrameworkElement element, bool isChecked)
        {
            if (element != null)
            {
                // find the parent DataGridRow
                DataGridRow dataGridRow = GetBoundItemDataGridRowParent(element);
                ChangeRowDetailsVisibility(element.Tag, dataGridRow, isChecked ? Visibility.Visible : Visibility.Collapsed);
            }
        }
    }
}
