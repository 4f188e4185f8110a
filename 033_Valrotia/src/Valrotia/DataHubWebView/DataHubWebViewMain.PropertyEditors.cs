/*
 * Handles property explorer, drawing-surface and info-bar events for the DataHubWebViewMain editor
 * control. Edits from property editors, the position and size boxes and the element name box are
 * turned into commands taken from the current edit canvas's command table, so they follow the same
 * path as other edits. A delayed timer check decides whether focus leaving a property editor
 * container went into the overlaid point picker. If it did, handlers are swapped until the picker
 * loses focus or a click lands outside the container. Tooltip requests from dynamic elements
 * become localized status messages, and most of them are also announced.
 */
namespace Valrotia.DataHubWebView
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Resources;
    using System.Windows.Threading;
    using Valrotia.Helper;
    using global::DataHubWebView;
    using Scripting.SSharp.Runtime;

    public partial class DataHubWebViewMain : UserControl, Valrotia.DataHubWebView.Controls.IApplication, Valrotia.DataHubWebView.Controls.IApplicationConnection, Valrotia.DataHubWebView.Controls.IApplicationUserSettings, Valrotia.DataHubWebView.Controls.IApplicationMappingServices, Valrotia.DataHubWebView.Controls.IApplicationOptions, Valrotia.DataHubWebView.Controls.IApplicationDiagnostics, Valrotia.DataHubWebView.Controls.IApplicationData, global::DataHubWebView.IWebViewMain
    {
        /// <summary>
        /// Finds the DataGridRow that hosts an editor element and stores it on the object in the
        /// element's Tag, which may be a page config, a parameter or a page property, so that
        /// object can reach its explorer row later. A null element returns null. If no row ancestor
        /// exists, null is still stored on the Tag object.
        /// </summary>
        private DataGridRow GetBoundItemDataGridRowParent(global::System.Windows.FrameworkElement element)
        {
            DataGridRow row = null;
            if (element != null)
            {
                row = element.FindVisualParent(typeof(DataGridRow)) as DataGridRow;
                if (element.Tag is PageConfig)
                {
                    (element.Tag as PageConfig).PageExplorerDataGridRow = row;
                }
                else if (element.Tag is Parameter)
                {
                    (element.Tag as Parameter).PropertyExplorerDataGridRow = row;
                }
                else if (element.Tag is PageProperty)
                {
                    (element.Tag as PageProperty).PropertyExplorerDataGridRow = row;
                }
            }
            return row;
        }

        private void BindingTypeIconToolTip_Opened(object sender, EventArgs e)
        {
            // The sender's Tag carries the Parameter whose binding the icon shows; a sender
            // without a Parameter tag leaves parameter null.
            var iconControl = sender as FrameworkElement;
            if (iconControl != null)
            {
                var parameter = iconControl.Tag as Parameter;
                // HighlightSimpleBindingSourceElement ignores a null parameter and non-simple
                // bindings, so this does nothing in those cases. The Closed handler below removes
                // the outline again, so the two handlers stay paired.
                this.HighlightSimpleBindingSourceElement(parameter, AdornmentStyle.Selected);
                var toolTip = sender as ToolTip;
                (sender as ToolTip).Content = toolTip != null && parameter != null ? (toolTip.Content = BindingToolTipConverter.GetToolTipFromBindingInfo(parameter.BindingInfo)) as string : null;

                if (toolTip.Background is SolidColorBrush)
                {
                    // The default brush is saved once, from the first tooltip that opens with a
                    // solid background. It is reused for every later tooltip so the normal look
                    // can be restored after the bad-quality brush was shown.
                    if (m_DefaultToolTipBackgroundBrush == null)
                    {
                        m_DefaultToolTipBackgroundBrush = (toolTip.Background is SolidColorBrush) ? toolTip.Background as SolidColorBrush : new SolidColorBrush(ColorHelper.GetColorDetail("WhiteSmoke").Color);
                    }
                    // A parameter whose bound data point has a quality value below 192 gets the
                    // bad-quality brush. Every other case gets the saved default, including a
                    // parameter with no data point or no parameter at all.
                    toolTip.Background = parameter != null && parameter.BindingInfo.DataPoint != null && parameter.BindingInfo.DataPoint.Quality < 192 ? m_DataPointBadQualityBrush : m_DefaultToolTipBackgroundBrush;
                }
            }
        }
        private void BindingTypeIconToolTip_Closed(object sender, EventArgs e)
        {
            var iconControl = sender as FrameworkElement;
            if (iconControl != null)
            {
                var parameter = iconControl.Tag as Parameter;
                this.HighlightSimpleBindingSourceElement(parameter, AdornmentStyle.None);
            }
        }

        /// <summary>
        /// Only a simple binding names a single source element. Its name is parsed out of the
        /// binding expression and looked up on the drawing surface, and if no element has that name
        /// nothing is adorned.
        /// </summary>
        private void HighlightSimpleBindingSourceElement(Parameter parameter, AdornmentStyle style)
        {
            if (parameter != null && parameter.BindingType == ParameterBindingType.Simple)
            {
                string simpleSourceName = parameter.GetReferencedElementNameFromBindingExpression(ParameterBindingType.Simple);
                DynamicElement simpleSource = this.DrawingSurface.GetNamedDynamicElement(simpleSourceName);
                if (simpleSource != null)
                {
                    simpleSource.SetAdorningRectangle(style);
                }
            }
        }

        /// <summary>
        /// Resets the explorer header. Passing null clears the shown type and description, and the
        /// name box is hidden, unbound and disabled so a rename cannot reach a stale element.
        /// </summary>
        private void ClearPropertyExplorer()
        {
            UpdatePropertyExplorerSelectedObjectTypeAndDescription(null);

            this.PropertyExplorerDynamicElementNameLabel.Visibility = Visibility.Collapsed;
            this.PropertyExplorerDynamicElementName.Visibility = Visibility.Collapsed;
            this.PropertyExplorerDynamicElementName.DataContext = null;
            this.PropertyExplorerDynamicElementName.IsEnabled = false;
        }

        /// <summary>
        /// Filter predicate for the explorer's parameter list. Hidden and common parameters are
        /// dropped unless the view model's matching flag is set. When only-errors is on, the
        /// remaining parameters are kept only if they have an error. Anything that is not a
        /// Parameter is traced as a warning and kept.
        /// </summary>
        private bool IsParameterIncludedInPropertyExplorer(object parameter)
        {
            Parameter parameterAsParameter = parameter as Parameter;
            if (parameterAsParameter != null)
            {
                if (parameterAsParameter.HideParameter && !this.ViewModel.ShowHiddenParameters)
                {
                    return false;
                }

                if (parameterAsParameter.IsCommonParameter && !this.ViewModel.ShowCommonParameters)
                {
                    return false;
                }
                // The error filter is checked last. For example, a hidden parameter with errors
                // still stays out while ShowHiddenParameters is false.
                if (this.ViewModel.ShowOnlyParametersWithErrors)
                {
                    return parameterAsParameter.HasAnyError();
                }
            }
            else
            {
                Diagnostics.Trace.TraceWarning(String.Format("Unable to filter out certain Parameters. Invalid argument '{0}'.", parameter == null ? "<none>" : parameter.ToString()), true);
            }
            return true;
        }

        /// <summary>
        /// In run mode, focus is moved within the surface rather than taken,
        /// so the editor keeps its place. Otherwise focus is posted at Background priority so it
        /// runs after the current input handling has settled.
        /// </summary>
        private void DrawingSurface_WantsFocus(object sender, EventArgs e)
        {
            if (this.ViewModel.CurrentEditorMode == EditorModes.Run)
            {
                this.FocusSurface.MoveFocus(new TraversalRequest(FocusNavigationDirection.Last));
                return;
            }
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => this.FocusSurface.Focus()));
        }
        private void DrawingSurface_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The click position is stored in surface coordinates before the menu opens, so
            // placing a control from the context menu can use it through
            // GetCenterOfViewableDrawingSurface(true).
            this.ViewModel.DrawingSurfaceLastMousePosition = e.GetPosition(this.DrawingSurface);
            ShowContextMenu(sender, e);
        }

        /// <summary>
        /// Where a control is placed, in drawing-surface coordinates: the last position clicked on the
        /// surface when asked for and known, else the middle of the part of the surface in view.
        /// </summary>
        public Point GetCenterOfViewableDrawingSurface(bool useMousePosition)
        {
            if (useMousePosition && this.ViewModel.DrawingSurfaceLastMousePosition.HasValue)
            {
                return this.ViewModel.DrawingSurfaceLastMousePosition.Value;
            }
            // The viewport centre is measured in the background's coordinates and then mapped into
            // the surface's. Example: an 800 by 600 viewport gives (400, 300), which becomes the
            // surface point lying under the middle of the view.
            return this.DrawingBackground.TranslatePoint(new Point(this.DrawingBackground.ViewportWidth / 2, this.DrawingBackground.ViewportHeight / 2), this.DrawingSurface);
        }
        /// <summary>
        /// Ends a placement that started with a drag from the control explorer. The control is
        /// added at the captured point only if the surface is still capturing a placement point. In
        /// every case the drag image is dropped and the work-area cover hidden, so normal input
        /// resumes.
        /// </summary>
        private void DrawingSurface_NewControlPlaced(object sender, MouseCaptureEventArgs e)
        {
            bool isCapturingNewControlPlacementPoint = DrawingSurface.IsCapturingNewControlPlacementPoint();

            if (isCapturingNewControlPlacementPoint)
            {
                AddSelectedControlToPositionCommand placeControl = new AddSelectedControlToPositionCommand
                {
                    CurrentCanvas = this.DrawingSurface,
                    Point = e.point,
                    Size = GetDefaultControlSize(m_ControlExplorerDragImageControl),
                };
                placeControl.Execute(m_ControlExplorerDragImageControl);
            }
            m_ControlExplorerDragImageControl = null;
            SetWorkAreaCoverVisibility(WorkAreaCoverVisibilityReason.None);
        }
        /// <summary>
        /// Turns a dynamic element's tooltip request into status text. Each named reason picks a
        /// localized format filled with the element's unique name. The two multiple-selection
        /// reasons also insert the current selection count, and platform errors use the control
        /// name together with the unsupported platforms.
        /// </summary>
        void DynamicElement_ToolTipRequested(object sender, DynamicElementToolTipEventArgs e)
        {
            // kind of a hack, but we don't want an old tooltip that was sitting around for a long time,
            // caused by the user mousing slowly over a control, to suddenly appear long after the mouse has moved off it.
            if (e.Reason == DynamicElementToolTipReasons.None)
            {
                SayMessage(null);
                // we don't show any tooltip here because of poor timing. The TooltipService or whatever it is that creates the tooltip is notified
                // about the mouse leaving after the tooltip is already on screen so we end up with an empty tooltip appearing out of nowhere
                // after the mouse has left the control. So in this case we don't reset the TooltipText to null/empty, instead we present
                // what the tooltip was to begin with.
                return;
            }
            if (e.DynamicElement != null)
            {
                string message;
                var uniqueName = e.DynamicElement.UniqueName;
                // Used only by the platform-support message; "unknown" is used when the element
                // has no editable config.
                string displayName = e.DynamicElement.EditableObjectConfig != null ?
                    e.DynamicElement.EditableObjectConfig.ControlName
                    : "unknown";

                bool announceViaScreenReader = false;
                switch (e.Reason)
                {
                    case DynamicElementToolTipReasons.Hover:
                        message = uniqueName;
                        announceViaScreenReader = true;
                        break;
                    case DynamicElementToolTipReasons.Selected:
                        message = String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ElementSelected"), uniqueName);
                        announceViaScreenReader = true;
                        break;
                    case DynamicElementToolTipReasons.Locked:
                        message = String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ElementLocked"), uniqueName);
                        announceViaScreenReader = true;
                        break;
                    case DynamicElementToolTipReasons.IncludedInMultipleSelection:
                        message = String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ElementIncludedInMultipleSelection"), m_AllSelections.Count, uniqueName);
                        announceViaScreenReader = true;
                        break;
                    case DynamicElementToolTipReasons.IncludedInMultipleSelectionAndLocked:
                        message = String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ElementIncludedInMultipleSelectionAndLocked"), m_AllSelections.Count, uniqueName);
                        announceViaScreenReader = true;
                        break;
                    case DynamicElementToolTipReasons.IncludedInSelectedGroup:
                        message = String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ElementIncludedInSelectedGroup"), uniqueName);
                        announceViaScreenReader = true;
                        break;
                    case DynamicElementToolTipReasons.ParameterBindingError:
                        message = String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ElementHasParameterBindingErrors"), uniqueName);
                        announceViaScreenReader = true;
                        break;
                    case DynamicElementToolTipReasons.ConfigurationError:
                        message = String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ElementHasConfigurationErrors"), uniqueName);
                        announceViaScreenReader = true;
                        break;
                    case DynamicElementToolTipReasons.XamlError:
                        message = String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ElementHasXamlErrors"), uniqueName);
                        announceViaScreenReader = true;
                        break;
                    case DynamicElementToolTipReasons.DynamicElementCapture:
                        message = String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ParameterPickerTargetElement"), uniqueName);
                        announceViaScreenReader = true;
                        break;
                    case DynamicElementToolTipReasons.CommandExecutionFailure:
                        message = e.ToolTipText;
                        announceViaScreenReader = true;
                        break;
                    case DynamicElementToolTipReasons.PlatformSupportError:
                        // The unsupported platforms are worked out against the target platforms of
                        // the page that hosts the element.
                        string unsupportedPlatforms = e.DynamicElement.EditableObjectConfig.GetUnsupportedPlatforms(e.DynamicElement.HostingPage.TargetPlatforms);
                        message = String.Format(ResourceManagerHelper.GetResourceTextString("STATUS_ElementHasPlatformSupportErrors"), displayName, unsupportedPlatforms);
                        announceViaScreenReader = true;
                        break;
                    // Reasons not listed keep the text the element supplied and are not spoken,
                    // unlike every named case.
                    default:
                        message = e.ToolTipText;
                        announceViaScreenReader = false;
                        break;
                }
                // either go with the original description or an unmodified, original tooltip.
                e.ToolTipText = message;
                // Only messages from named reasons reach the status bar, and they are sent with
                // the tooltip status type.
                if (announceViaScreenReader)
                {
                    SayMessage(message, StatusType.ToolTip);
                }
            }
        }

        /// <summary>
        /// Completes a zoom-to-point pick. The captured point becomes the focal point, then capture
        /// mode is switched off and the selection cleared before the animation runs. The cover is
        /// hidden even when the surface was no longer capturing.
        /// </summary>
        private void DrawingSurface_ZoomFocalPointCaptured(object sender, MouseCaptureEventArgs e)
        {
            bool isCapturingZoomFocalPoint = DrawingSurface.IsCapturingZoomFocalPoint();
            if (isCapturingZoomFocalPoint)
            {
                this.ViewModel.ZoomFocalPoint = e.point;
                DrawingSurface.CaptureZoomFocalPoint(false);
                DrawingSurface.ClearSelection();
                RunZoomFocalPointAnimation();
            }
            SetWorkAreaCoverVisibility(WorkAreaCoverVisibilityReason.None);
        }

        /// <summary>
        /// Completes a parameter-picker pick, where the sender is the clicked dynamic element. The
        /// element is stored as the picker target and menu items are built from its config. The
        /// context menu then opens at the mouse position relative to the main window, and that
        /// position is also saved on the view model. An element without a config is stored but gets
        /// no menu.
        /// </summary>
        void DrawingSurface_TargetDynamicElementCaptured(object sender, MouseEventArgs e)
        {
            bool isCapturingTargetDynamicElement = DrawingSurface.IsCapturingTargetDynamicElement();
            if (isCapturingTargetDynamicElement)
            {
                DynamicElement pickedElement = sender as DynamicElement;
                if (pickedElement != null)
                {
                    this.ViewModel.ParameterPickerTargetDynamicElement = pickedElement;
                    var editorConfig = pickedElement.EditableObjectConfig;
                    if (editorConfig != null)
                    {
                        this.BuildMenuItemsForParameterPicker(editorConfig);
                        var dynamicElement = this.ViewModel.ParameterPickerTargetDynamicElement;
                        this.ViewModel.ParameterPickerContextMenuSavedMouseEventArgs = e.GetPosition(Application.Current.MainWindow);
                        this.ShowContextMenu(dynamicElement, this.ViewModel.ParameterPickerContextMenuSavedMouseEventArgs);
                    }
                }
            }
            SetWorkAreaCoverVisibility(WorkAreaCoverVisibilityReason.None);
        }

        /// <summary>
        /// Focus and key handlers are attached in code as each info-bar position or size box loads,
        /// rather than declared per box.
        /// </summary>
        private void InfoBarElement_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox posOrSizeTextBox = sender as TextBox;
            if (posOrSizeTextBox == null)
            {
                return;
            }
            posOrSizeTextBox.GotFocus += InfoBarElement_GotFocus;
            posOrSizeTextBox.LostFocus += InfoBarElement_LostFocus;
            posOrSizeTextBox.KeyDown += InfoBarElement_KeyDown;
        }

        private void InfoBarElement_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox posOrSizeTextBox = sender as TextBox;
            if (posOrSizeTextBox == null)
            {
                return;
            }
            posOrSizeTextBox.SelectAll();
        }

        /// <summary>
        /// Leaving a box commits an integer typed into it. Text that Int32.TryParse rejects under
        /// the current culture is ignored and left as typed. For example, "12.5" is ignored on
        /// focus loss, while Enter turns it into 12.
        /// </summary>
        private void InfoBarElement_LostFocus(object sender, RoutedEventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox == null)
            {
                return;
            }
            int value;
            if (Int32.TryParse(textbox.Text, out value))
            {
                ApplyPositionSizeChangeToDrawingSurface(textbox, value);
            }
        }

        private void InfoBarElement_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox == null)
            {
                return;
            }
            // GetValueIfEnterPressed returns a boxed int only for Enter with numeric text. The
            // is-int check therefore also filters out every other key.
            var value = GetValueIfEnterPressed(textbox, e);
            if (value != null && value is int)
            {
                ApplyPositionSizeChangeToDrawingSurface(textbox, (int)value);
            }
        }

        /// <summary>
        /// Parses with the invariant culture, so "12.5" works in every locale. Convert.ToInt32
        /// rounds to even, so 12.5 becomes 12 and 13.5 becomes 14; values outside the Int32 range
        /// give null.
        /// </summary>
        private object GetValueIfEnterPressed(TextBox textbox, KeyEventArgs e)
        {
            double newValue;
            if (e.Key == Key.Return && Double.TryParse(textbox.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out newValue))
            {
                // The document is marked dirty as soon as Enter carries a parsable number, even if
                // the conversion then overflows.
                IsDirty = true;
                try
                {
                    return Convert.ToInt32(newValue);
                }
                catch (OverflowException)
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Applies a committed info-bar number to the page (background width, height or grid size)
        /// or to every selected element (X, Y, width or height). A page edit runs only if the value
        /// differs from the current one. It is sent through a page-property command carrying the
        /// old and new value, and then the layout is set directly. Element edits are wrapped in the
        /// surface's started and finished resizing or moving handlers so they are recorded like
        /// mouse drags.
        /// </summary>
        private void ApplyPositionSizeChangeToDrawingSurface(TextBox textbox, int value)
        {
            IsDirty = true;

            //== the background element
            if (textbox == BackgroundW && ViewModel.CurrentInterfaceLayout.Width != value ||
                textbox == BackgroundH && ViewModel.CurrentInterfaceLayout.Height != value ||
                textbox == GridSize && ViewModel.CurrentInterfaceLayout.GridSize != value)
            {
                PagePropertyCommand command = new PagePropertyCommand
                {
                    CurrentCanvas = ViewModel.CurrentEditCanvas,
                    Page = ViewModel.CurrentInterfaceLayout,
                };
                if (textbox == BackgroundW)
                {
                    command.Property = ViewModel.CurrentInterfaceLayout.GetPageProperty("Width");
                    command.Execute(new PropertyEditorPropertyChangedEventArgs(null, command.Property, "Width", new ValueUpdatedEventArgs(ViewModel.CurrentInterfaceLayout.Width, value, false, null)));
                    // The command is built with the layout's current width as its old value, so
                    // this assignment must come after Execute.
                    ViewModel.CurrentInterfaceLayout.Width = value;
                }
                if (textbox == BackgroundH)
                {
                    command.Property = ViewModel.CurrentInterfaceLayout.GetPageProperty("Height");
                    command.Execute(new PropertyEditorPropertyChangedEventArgs(null, command.Property, "Height", new ValueUpdatedEventArgs(ViewModel.CurrentInterfaceLayout.Height, value, false, null)));
                    ViewModel.CurrentInterfaceLayout.Height = value;
                }
                if (textbox == GridSize)
                {
                    command.Property = ViewModel.CurrentInterfaceLayout.GetPageProperty("GridSize");
                    command.Execute(new PropertyEditorPropertyChangedEventArgs(null, command.Property, "GridSize", new ValueUpdatedEventArgs(ViewModel.CurrentInterfaceLayout.GridSize, value, false, null)));
                    ViewModel.CurrentInterfaceLayout.GridSize = value;
                }
            }
            else if (m_DrawingSurfaceSelectedControlsForInfoBar != null && m_DrawingSurfaceSelectedControlsForInfoBar.Count > 0)
            {
                // A change counts only if at least one selected element differs from the new
                // value; Where(...).FirstOrDefault() != null acts as a non-empty test. Example:
                // two elements at X 10 and 20 with a new value of 10. The second element differs,
                // so the edit is wrapped as a move.
                bool positionChanged =
                    (textbox == PositionX && m_DrawingSurfaceSelectedControlsForInfoBar.Where(x => x.PageElementPosition.X != value).FirstOrDefault() != null) ||
                    (textbox == PositionY && m_DrawingSurfaceSelectedControlsForInfoBar.Where(x => x.PageElementPosition.Y != value).FirstOrDefault() != null);
                bool sizeChanged =
                    (textbox == PositionW && m_DrawingSurfaceSelectedControlsForInfoBar.Where(x => x.Width != value).FirstOrDefault() != null) ||
                    (textbox == PositionH && m_DrawingSurfaceSelectedControlsForInfoBar.Where(x => x.Height != value).FirstOrDefault() != null);

                // The start notifications run before any element is changed and the finish
                // notifications run after, so the surface sees the state before and after the
                // edit.
                if (sizeChanged)
                {
                    DrawingSurface_SelectedElementsStartedResizing(textbox, null);
                }
                if (positionChanged)
                {
                    DrawingSurface_SelectedElementsStartedMoving(textbox, null);
                }
                foreach (DynamicElement dynamicElement in m_DrawingSurfaceSelectedControlsForInfoBar)
                {
                    if (textbox == PositionX)
                    {
                        Canvas.SetLeft(dynamicElement, value);
                    }
                    if (textbox == PositionY)
                    {
                        Canvas.SetTop(dynamicElement, value);
                    }
                    if (textbox == PositionW)
                    {
                        dynamicElement.Width = value;
                    }
                    if (textbox == PositionH)
                    {
                        dynamicElement.Height = value;
                    }
                }
                bool moved = textbox == PositionX || textbox == PositionY;
                // Only the first selected element is reported to the surface, together with a flag
                // saying whether the edit was a move rather than a resize.
                DrawingSurface.DoSizeChanged(m_DrawingSurfaceSelectedControlsForInfoBar.First(), moved);

                if (sizeChanged)
                {
                    DrawingSurface_SelectedElementsFinishedResizing(textbox, null);
                }
                if (positionChanged)
                {
                    DrawingSurface_SelectedElementsFinishedMoving(textbox, null);
                }
            }

            //== reset the value
            textbox.Text = value.ToString("0");
            textbox.SelectAll();
        }

        void GenericTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }
            textBox.SelectAll();
        }
        /// <summary>
        /// Committing a rename when focus leaves goes through the canvas's rename command instead
        /// of renaming directly. It runs only if the trimmed text differs case-sensitively from the
        /// current name. The target is the element bound to the name box.
        /// </summary>
        private void PropertyExplorerDynamicElementUniqueName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }
            string newName = textBox.Text.Trim();

            DynamicElement de = this.PropertyExplorerDynamicElementName.DataContext as DynamicElement;
            if (de != null)
            {
                if (newName != de.UniqueName)
                {
                    WebViewCommand command = (WebViewCommand)ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_DrawingSurface_RenameSelectedElement"];
                    if (command.CanExecute(null))
                    {
                        command.Execute(newName);
                    }
                }
            }
        }
        /// <summary>
        /// Enter performs the same rename as losing focus, then selects the text so that further
        /// typing replaces it.
        /// </summary>
        private void PropertyExplorerDynamicElementUniqueName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                string newName = this.PropertyExplorerDynamicElementName.Text.Trim();
                DynamicElement de = this.PropertyExplorerDynamicElementName.DataContext as DynamicElement;
                if (de != null)
                {
                    if (newName != de.UniqueName)
                    {
                        WebViewCommand command = (WebViewCommand)ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_DrawingSurface_RenameSelectedElement"];
                        if (command.CanExecute(null))
                        {
                            command.Execute(newName);
                        }
                    }
                }
                this.PropertyExplorerDynamicElementName.SelectAll();
            }
        }
        /// <summary>
        /// Renames an element after trimming the new name. The comparison here ignores case, so a
        /// change that alters only letter case is skipped, while the handlers above compare
        /// case-sensitively. A name already used on the surface is rejected. With
        /// showMessageIfError, the user is told, the box is reset to the old name and refocused;
        /// otherwise the request ends quietly.
        /// </summary>
        public void RenameDynamicElement(DynamicElement de, string newName, bool showMessageIfError)
        {
            if (de == null || String.IsNullOrEmpty(newName))
            {
                return;
            }
            newName = newName.Trim();
            if (de.UniqueName.ToLower() != newName.ToLower())
            {
                if (this.DrawingSurface.IsDynamicElementNameInUse(newName))
                {
                    if (showMessageIfError)
                    {
                        ShowMessageBox(String.Format(ResourceManagerHelper.GetResourceTextString("CAPTION_DynamicElementNameAlreadyInUse"), newName));
                        this.PropertyExplorerDynamicElementName.Text = de.UniqueName;
                        this.PropertyExplorerDynamicElementName.Focus();
                    }
                }
                else
                {
                    de.UniqueName = newName;
                    // The explorer name box is refreshed only when it is showing this element.
                    if (this.PropertyExplorerDynamicElementName.DataContext == de)
                    {
                        this.PropertyExplorerDynamicElementName.Text = de.UniqueName;
                        this.PropertyExplorerDynamicElementName.SelectAll();
                    }
                }
            }
        }

        /// <summary>
        /// State for the point-picker focus check: the timer that runs the delayed check, when the
        /// container last gained focus, the check delay, and the picker's position at the moment
        /// the container gained focus.
        /// </summary>
        DispatcherTimer m_PecTimer;
        DateTime m_PecFocusedAt = DateTime.MinValue;
        /// <summary>
        /// The check runs 350 ms after focus is lost, which gives the point picker time to appear
        /// and move before its position is compared.
        /// </summary>
        TimeSpan m_PecFocusDetectDelay = TimeSpan.FromMilliseconds(350);
        Point m_PecPointPickerTopLocation;

        /// <summary>
        /// Regaining focus within the delay cancels the pending check, so focus moving between
        /// parts of the same container does not unbind the picker. The picker position is saved
        /// here as the baseline that the tick handler compares against.
        /// </summary>
        private void PropertyEditorContainer_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.m_PecTimer != null && this.m_PecTimer.IsEnabled)
            {
                // If we got a got focus, stop the LostFocus timer.
                this.m_PecTimer.IsEnabled = false;
                this.m_PecTimer.Stop();
            }
            this.m_PecFocusedAt = DateTime.Now;
            this.m_PecPointPickerTopLocation = this.PropertyEditorPointPicker.GetTopLeftPositionInPixels();
        }
        /// <summary>
        /// The timer is created once, lazily, at Background priority and then reused. Each loss of
        /// focus restarts it and stores the container that lost focus in its Tag for the tick
        /// handler.
        /// </summary>
        private void PropertyEditorContainer_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.m_PecTimer == null)
            {
                this.m_PecTimer = new DispatcherTimer(DispatcherPriority.Background, this.Dispatcher);
                this.m_PecTimer.Interval = this.m_PecFocusDetectDelay;
                this.m_PecTimer.Tick += new EventHandler(this.TimerTickHandler);
            }
            this.m_PecTimer.IsEnabled = true;
            this.m_PecTimer.Tag = sender;
            this.m_PecTimer.Start();
        }
       /// <summary>
       /// Runs once per loss of focus. If the picker moved since the container gained focus, it is
       /// taken to be showing for this container. The container's LostFocus handling is then
       /// suspended, and the picker's LostFocus and the container's outside-click event are watched
       /// instead. Otherwise the picker is unbound. In both cases the timer is stopped and its Tag
       /// cleared so it does not fire again.
       /// </summary>
       private void TimerTickHandler(object sender, EventArgs e)
        {
            // If we get a LostFocus, try to detect a transition to the value's  overlaid point
            // picker editor based on where the point picker is. If the overlaid editor was shown, it is likely
            // that keyboard focus has transitioned to it and we don't want to close it.
            DispatcherTimer timer = (DispatcherTimer)sender;
            if (timer != null)
            {
                PropertyEditorContainer pec = timer.Tag as PropertyEditorContainer;
                #region If it landed on an overlaid point picker, remove LostFocus handler and watch for LostFocus and restore the editor after the overlaid widget has gone.
                Point pickerPosition = this.PropertyEditorPointPicker.GetTopLeftPositionInPixels();
                if (pickerPosition != this.m_PecPointPickerTopLocation)
                {
                    // Keyboard focus has probably moved to the overlaid widget. Remove the LostFocus
                    // hander. Add a LostFocus handler to hide the PointPicker control. Add a PreviewMouseDownOutsideCapturedElement
                    // handler to hide or restore the original control, depending on where the user clicked.
                    pec.LostFocus -= new RoutedEventHandler(PropertyEditorContainer_LostFocus);
                    // These subscriptions are undone later: the picker's in
                    // PropertyEditorPointPicker_LostFocus, and the container's outside-click one
                    // in its own handler, which also restores LostFocus.
                    PropertyEditorPointPicker.LostFocus += new RoutedEventHandler(PropertyEditorPointPicker_LostFocus);
                    pec.PreviewMouseDownOutsideCapturedElement += new MouseButtonEventHandler(PropertyEditorContainer_PreviewMouseDownOutsideCapturedElement);
                }
                #endregion If it landed on an overlaid point picker, remove LostFocus handler and watch for LostFocus and restore the editor after the overlaid widget has gone.
                else
                {
                    //== We assume the user transitioned away from the property editor, and isn't interacting with a PointPicker overlaid, so clear the point picker data binding
                    if (pec != null)
                    {
                        // Unbinds the picker only if it is still bound to this container's
                        // property.
                        RemovePerferredSizedOverlaidPropertyEditor(pec.Property);
                    }
                    PropertyEditorPointPicker.DataContext = null;
                }
                timer.IsEnabled = false;
                timer.Stop();
                timer.Tag = null;
            }
        }

        /// <summary>
        /// The overlaid point picker edits one property at a time at its preferred size, bound to
        /// it; this takes it off that property (a parameter or a list item).
        /// </summary>
        private void RemovePerferredSizedOverlaidPropertyEditor(object property)
        {
            // The check compares references, so the picker is unbound only when it is bound to
            // this exact property object.
            if (property != null && this.PropertyEditorPointPicker.DataContext == property)
            {
                this.PropertyEditorPointPicker.DataContext = null;
            }
        }

        /// <summary>
        /// Focus left the overlaid point picker: it is taken off its property.
        /// </summary>
        private void PropertyEditorPointPicker_LostFocus(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so it fires once for each time the picker is overlaid.
            this.PropertyEditorPointPicker.LostFocus -= new RoutedEventHandler(PropertyEditorPointPicker_LostFocus);
            this.PropertyEditorPointPicker.DataContext = null;
        }

        /// <summary>
        /// A click outside the editor while the point picker was overlaid: the editor gets its
        /// LostFocus handling back, and the picker is taken off its property unless the click was
        /// on it.
        /// </summary>
        private void PropertyEditorContainer_PreviewMouseDownOutsideCapturedElement(object sender, MouseButtonEventArgs e)
        {
            PropertyEditorContainer pec = (PropertyEditorContainer)sender;
            pec.PreviewMouseDownOutsideCapturedElement -= new MouseButtonEventHandler(PropertyEditorContainer_PreviewMouseDownOutsideCapturedElement);
            pec.LostFocus += new RoutedEventHandler(PropertyEditorContainer_LostFocus);
            // InputHitTest at the click position, taken relative to the picker, returns null when
            // the click missed the picker. Only then is the picker unbound, so a click on the
            // picker keeps it open.
            if (this.PropertyEditorPointPicker.InputHitTest(e.GetPosition(this.PropertyEditorPointPicker)) == null)
            {
                this.PropertyEditorPointPicker.DataContext = null;
            }
        }

        #region PropertyEditorContainer Event handlers

        /// <summary>
        /// Routes an edit from any property editor container. Page properties and parameters are
        /// applied only when their canvas exists, is neither in run mode nor dragging, and the
        /// change is final rather than a preview. A parameter also needs a hosting element that has
        /// finished loading, and a Value edit is skipped while the parameter is bound. Every call
        /// marks the document dirty, including previews and skipped edits.
        /// </summary>
        private void PropertyEditorContainer_PropertyChanged(object sender, PropertyEditorPropertyChangedEventArgs e)
        {
            this.IsDirty = true;
            if (e.Property != null && e.ValueUpdatedEventArgs != null)
            {
                var pageProperty = e.Property as PageProperty;
                if (pageProperty != null)
                {
                    EditCanvas canvas = pageProperty?.InterfaceLayoutParent?.HostingEditCanvas as EditCanvas;
                    if (canvas != null && !canvas.IsRunMode() && !e.ValueUpdatedEventArgs.IsPreview && !canvas.IsDragging())
                    {
                        this.PagePropertyChangedByUser(pageProperty, canvas, e);
                    }
                }
                var parameter = e.Property as Parameter;
                if (parameter != null)
                {
                    var de = parameter?.GetHostingDynamicElement();
                    EditCanvas canvas = ((de != null ? de.HostingPage : null) as EditCanvas);
                    bool performUpdate = true;
                    performUpdate &= canvas != null;
                    performUpdate &= canvas != null && !canvas.IsRunMode();
                    performUpdate &= !e.ValueUpdatedEventArgs.IsPreview;
                    performUpdate &= canvas != null && !canvas.IsDragging();
                    if (parameter != null)
                    {
                        performUpdate &= de != null;
                        performUpdate &= (de?.HasLoadCompleted ?? false);
                        // Example: editing Value on a parameter with a simple binding sets
                        // performUpdate to false, while changing that parameter's BindingType
                        // still goes through.
                        performUpdate &= (e.PropertyPath != "Value" || parameter.BindingType == ParameterBindingType.None);
                    }
                    // When a parameter switches from no binding to some binding, its current
                    // literal value is recorded on the event args. This happens even when the
                    // update itself is skipped.
                    if (e.PropertyPath == "BindingType"
                        && Object.Equals(e.ValueUpdatedEventArgs.OldValue, ParameterBindingType.None)
                        && !Object.Equals(e.ValueUpdatedEventArgs.NewValue, ParameterBindingType.None))
                    {
                        e.BindingTypeNoneOriginalValue = parameter.Value;
                    }
                    if (performUpdate)
                    {
                        this.ParameterChangedByUser(parameter, de, canvas, e);
                    }
                }
            }
        }

        /// <summary>
        /// Page property edits go through the canvas's shared PagePropertyCommand. Unlike
        /// ParameterChangedByUser, which uses Object.Equals, this compares the two object
        /// references.
        /// </summary>
        private void PagePropertyChangedByUser(PageProperty pageProperty, EditCanvas canvas, PropertyEditorPropertyChangedEventArgs e)
        {
            ValueUpdatedEventArgs args = e.ValueUpdatedEventArgs;
            if (args.OldValue != args.NewValue)
            {
                // The command instance comes from the canvas's command table and is changed in
                // place, so its Page and Property must be set right before each Execute.
                PagePropertyCommand updateProperty = (PagePropertyCommand)this.ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["PagePropertyCommand"];
                updateProperty.Page = this.ViewModel.CurrentInterfaceLayout;
                updateProperty.Property = pageProperty;
                updateProperty.Execute(e);
            }
        }

        /// <summary>
        /// Parameter edits go through the canvas's shared PropertyCommand, which is given the
        /// parameter, its hosting element and the full event args. Values equal by Object.Equals
        /// are skipped, so two boxed equal numbers issue no command.
        /// </summary>
        private void ParameterChangedByUser(Parameter parameter, DynamicElement de, EditCanvas canvas, PropertyEditorPropertyChangedEventArgs e)
        {
            ValueUpdatedEventArgs args = e.ValueUpdatedEventArgs;
            if (!Object.Equals(args.OldValue, args.NewValue))
            {
                PropertyCommand updateProperty = (PropertyCommand)this.ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["PropertyCommand"];
                updateProperty.Parameter = parameter;
                updateProperty.Element = de;
                updateProperty.PropertyEditorValues = e;
                updateProperty.Execute(e);
            }
        }

        private void PropertyEditorContainer_PointPickerRequested(object sender, EventArgs e)
        {
        }
        private void PropertyEditorContainer_PointPickerDismissed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Announces the capture instruction in the status bar and starts target-element capture
        /// through the canvas command. The pick then completes in
        /// DrawingSurface_TargetDynamicElementCaptured.
        /// </summary>
        private void PropertyEditorContainer_ParameterPickerRequested(object sender, EventArgs e)
        {
            string instruction = ParseLocalizedString(ResourceManagerHelper.GetResourceCommandToolTip("COMMAND_CaptureDynamicElement"), true);
            SayMessage(instruction, StatusType.ToolTip);
            var cmd = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_CaptureDynamicElement"];
            if (cmd.CanExecute(null))
            {
                cmd.Execute(null);
            }
        }
        /// <summary>
        /// Cancelling the picker hides the cover and switches target capture off, so a later click
        /// on the surface is no longer taken as a pick.
        /// </summary>
        private void PropertyEditorContainer_ParameterPickerDismissed(object sender, EventArgs e)
        {
            this.SetWorkAreaCoverVisibility(WorkAreaCoverVisibilityReason.None);
            this.DrawingSurface.CaptureTargetDynamicElement(false);
        }

        private void PropertyEditorContainer_ScriptBuilderRequested(object sender, EventArgs e)
        {
        }
        private void PropertyEditorContainer_ScriptBuilderDismissed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens or closes an editor's expanded part according to the editor's host type. With no
        /// host type, or no editor, the grid row's details are toggled. Dialog and overlay hosts
        /// are allowed only for parameters and can only be opened here, because closing them is
        /// left to the user. Any other sender, event args type or host type throws.
        /// </summary>
        private void PropertyEditorContainer_VisibilityChangeRequested(object sender, EventArgs e)
        {
            PropertyEditorContainer pec = sender as PropertyEditorContainer;
            if (pec != null && e is VisibilityChangedEventArgs)
            {
                PropertyEditor editor = pec.GetEditor();
                // A container with no editor is treated as having no expanded host, so it falls to
                // the row-details path.
                var overlayMode = editor == null ? ExpandedEditorHostTypes.None : editor.ExpandedEditorHostType;
                Parameter parameter = pec.Property as Parameter;
                if (overlayMode == ExpandedEditorHostTypes.Dialog || overlayMode == ExpandedEditorHostTypes.Overlay)
                {
                    if (parameter == null)
                    {
                        throw new Exception("Dialog-type ExpandedPropertyEditors are only supported for Parameters.");
                    }
                }
                if (overlayMode == ExpandedEditorHostTypes.None)
                {
                    DataGridRow dataGridRow = pec.FindVisualParent(typeof(DataGridRow)) as DataGridRow;
                    ChangeRowDetailsVisibility(pec.Property, dataGridRow, ((VisibilityChangedEventArgs)e).Visibility);
                }
                else if (overlayMode == ExpandedEditorHostTypes.Dialog || overlayMode == ExpandedEditorHostTypes.Overlay)
                {
                    if (((VisibilityChangedEventArgs)e).Visibility == Visibility.Visible)
                    {
                        // The same method shows both kinds; the flag chooses a modal dialog over
                        // an overlay.
                        bool useDialog = overlayMode == ExpandedEditorHostTypes.Dialog;
                        this.ShowExpandedEditorDialog(parameter, useDialog);
                    }
                    else
                    {
                        throw new Exception(String.Format("Unexpected call to dismiss an ExpandedEditor dialog. Since dialogs are modal, the user should trigger the dismiss."));
                    }
                }
                else
                {
                    throw new Exception(String.Format("Unexpected ExpandedEditorHostType ({0}).", editor.ExpandedEditorHostType));
                }
            }
            else
            {
                throw new Exception(String.Format("Unexpected sender type ({0}).", sender.GetType().ToString()));
            }
        }
        /// <summary>
        /// Shows or hides a row's details and brings the editors and the expander toggle into line.
        /// For a parameter, the editor for each purpose is told of the change, and the expanded
        /// value editor is reloaded from the parameter when shown. Page properties notify only
        /// their binding-type and expanded value editors. Nothing happens when the property or the
        /// row is null.
        /// </summary>
        private void ChangeRowDetailsVisibility(object property, DataGridRow row, Visibility visibility)
        {
            if (property != null && row != null)
            {
                row.DetailsVisibility = visibility;
                PageProperty pageProperty = property as PageProperty;
                Parameter parameter = property as Parameter;
                if (parameter != null)
                {
                    //== The PEC might have multiple PropertyEditors, with one of them hosted in an expanded editor. Here we notify all of them about the expanded editor visibility
                    var purposes = EnumHelper.GetNames(typeof(PropertyEditorPurposes));
                    foreach (PropertyEditorPurposes purpose in purposes)
                    {
                        PropertyEditor editor = PropertyEditorHelper.GetPropertyEditor(parameter, purpose);
                        if (editor != null)
                        {
                            editor.ExpandedEditorVisibilityChanged(visibility);
                            if (purpose == PropertyEditorPurposes.ValueExpanded && visibility == Visibility.Visible)
                            {
                                // The parameter's value is assigned before Value_Changed, so the
                                // expanded editor opens showing the current value.
                                editor.Value = parameter.Value;
                                editor.Value_Changed();
                            }
                        }
                    }
                    if (visibility == Visibility.Visible)
                    {
                        this.SetExpandedPropertyEditorVisibility(parameter, row);
                    }
                    // The BindingTypeChanged handler is always removed first and added again only
                    // when the details are shown. Repeated calls therefore keep at most one
                    // subscription, and hiding the details leaves none.
                    parameter.BindingTypeChanged -= new BindingTypeChangedEventHandler(this.BindingType_Changed);
                    if (visibility == Visibility.Visible)
                    {
                        parameter.BindingTypeChanged += new BindingTypeChangedEventHandler(this.BindingType_Changed);
                    }
                }
                else if (pageProperty != null)
                {
                    //== PecBindingType is optionally hosted alongside other PropertyEditors, e.g. the Code.ButtonConfig OnClick, which might have an expanded binding editor and a value editor.
                    PropertyEditor BindingTypeEditor = PropertyEditorHelper.GetPropertyEditor(pageProperty, PropertyEditorPurposes.BindingType);
                    if (BindingTypeEditor != null)
                    {
                        BindingTypeEditor.ExpandedEditorVisibilityChanged(visibility);
                    }
                    PropertyEditor valueEditor = PropertyEditorHelper.GetPropertyEditor(pageProperty, PropertyEditorPurposes.ValueExpanded);
                    if (valueEditor != null)
                    {
                        valueEditor.ExpandedEditorVisibilityChanged(visibility);
                        if (visibility == Visibility.Visible)
                        {
                            // As for parameters, the expanded value editor is given the page
                            // property's current value before it is notified.
                            valueEditor.Value = pageProperty.Value;
                            valueEditor.Value_Changed();
                        }
                    }
                }
                else
                {
                    Diagnostics.Trace.TraceError(String.Format("Unexpected Property type {0}.", property.GetType().Name), true);
                }

                // Update check state
                string buttonName = (parameter != null) ? "PropertyEditorExpanderButton" : "PagePropertyEditorExpanderButton";
                ToggleButton expanderButton = row.FindVisualChild(typeof(ToggleButton), buttonName) as ToggleButton;
                if (expanderButton != null)
                {
                    // The toggle's check state is written only when it differs from the new
                    // visibility, which keeps the toggle in step when visibility changes from
                    // code.
                    if (expanderButton.IsChecked.Value != (visibility == Visibility.Visible))
                    {
                        expanderButton.IsChecked = (visibility == Visibility.Visible);
                    }
                }
            }
        }

        private void RowDetailsPecBindingType_BindingValidationError(object sender, ValidationErrorEventArgs e)
        {
        }
        /// <summary>
        /// Subscribed only while a parameter's details are visible. The event args carry the row,
        /// so the expanded editor's visibility can be recomputed for the new binding type.
        /// </summary>
        private void BindingType_Changed(object sender, BindingTypeChangedEventArgs e)
        {
            DataGridRow row = (e.FrameworkElement as DataGridRow);
            this.SetExpandedPropertyEditorVisibility(sender as Parameter, row);
        }
        #endregion PropertyEditorContainer Event handlers
    }
}
