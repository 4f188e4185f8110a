/*
 * Builds and maintains the layered surface of an editing canvas: transparent child canvases for
 * the grid, adorners, connection-failure notices and a cover, each stacked by its own z-index.
 * CreateGridLines fills the grid layer with solid or dotted lines spaced by the grid size, first
 * removing the lines it drew on the previous call. InternalAdd sets up a dynamic element for a
 * configuration: it positions and sizes it, links the two to each other, hooks its events, gives
 * it a unique name and optionally adds it as a child. Symbol configurations with the two older
 * control IDs are rebuilt on the cached current symbol configuration before the element is set up.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Valrotia.DataHubWebView
{
    public partial class EditCanvas
    {
        #region Events

        /// <summary>
        /// Backing delegate for the event; the explicit accessors below combine handlers into it
        /// and remove them from it.
        /// </summary>
        private EventHandler<DynamicElementToolTipEventArgs> m_ShowDynamicElementToolTipRequested;
        public event EventHandler<DynamicElementToolTipEventArgs> ShowDynamicElementToolTipRequested
        {
            add { m_ShowDynamicElementToolTipRequested += value; }
            remove { m_ShowDynamicElementToolTipRequested -= value; }
        }

        #endregion

        #region Initializers

        private void EditCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes itself, so this setup runs only on the first Loaded event even if the
            // control is unloaded and loaded again.
            Loaded -= new RoutedEventHandler(EditCanvas_Loaded);

            // Only a canvas whose Name is exactly "DrawingSurface" is recorded in DrawingSurface;
            // any other instance leaves it unchanged.
            if (Name == "DrawingSurface") DrawingSurface = this;
        }

        /// <summary>
        /// Each layer is created only when its field is still null and then added to Children, so
        /// existing layer objects are reused. All layers are pinned at (0,0) and stacked only by
        /// their ZINDEX constants.
        /// </summary>
        private void AddEditCanvasBaseChildren()
        {
            // Grid container

            if (m_GridContainer == null)
            {
                m_GridContainer = new Canvas();
                m_GridContainer.Name = "m_GridContainer";
                // A transparent brush, unlike a null background, makes a WPF panel hit-testable
                // over its whole area, so IsHitTestVisible on the next line decides whether the
                // layer catches input.
                m_GridContainer.Background = new SolidColorBrush(Colors.Transparent);
                m_GridContainer.IsHitTestVisible = false; // Allows clicks to pass through
            }

            Children.Add(m_GridContainer);
            Canvas.SetTop(m_GridContainer, 0.0);
            Canvas.SetLeft(m_GridContainer, 0.0);
            Canvas.SetZIndex(m_GridContainer, ZINDEX_GridContainer);

            // Adorning canvas

            if (m_AdorningCanvas == null)
            {
                m_AdorningCanvas = new Canvas();
                m_AdorningCanvas.Name = "m_AdorningCanvas";
                m_AdorningCanvas.Background = new SolidColorBrush(Colors.Transparent);
                m_AdorningCanvas.IsHitTestVisible = false; // Allows clicks to pass through
            }

            Children.Add(m_AdorningCanvas);
            Canvas.SetTop(m_AdorningCanvas, 0.0);
            Canvas.SetLeft(m_AdorningCanvas, 0.0);
            Canvas.SetZIndex(m_AdorningCanvas, ZINDEX_AdorningCanvas);

            // Connection failure notification canvas

            if (m_ConnectionFailureNotificationCanvas == null)
            {
                m_ConnectionFailureNotificationCanvas = new Canvas();
                m_ConnectionFailureNotificationCanvas.Name = "m_ConnectionFailureNotificationCanvas";
                m_ConnectionFailureNotificationCanvas.Background = new SolidColorBrush(Colors.Transparent);
                m_ConnectionFailureNotificationCanvas.IsHitTestVisible = false; // Allows clicks to pass through
            }

            Children.Add(m_ConnectionFailureNotificationCanvas);
            Canvas.SetTop(m_ConnectionFailureNotificationCanvas, 0.0);
            Canvas.SetLeft(m_ConnectionFailureNotificationCanvas, 0.0);
            Canvas.SetZIndex(m_ConnectionFailureNotificationCanvas, ZINDEX_ConnectionFailureNotificationCanvas);

            // Cover

            if (m_Cover == null)
            {
                m_Cover = new Canvas();
                m_Cover.Name = "m_Cover";
                // The cover is the only layer that keeps hit testing enabled, so with its
                // transparent background it catches mouse input across its area for anything
                // stacked beneath it.
                m_Cover.Background = new SolidColorBrush(Colors.Transparent);
            }

            Children.Add(m_Cover);
            Canvas.SetTop(m_Cover, 0.0);
            Canvas.SetLeft(m_Cover, 0.0);
            Canvas.SetZIndex(m_Cover, ZINDEX_Cover);
        }

        #endregion

        #region Grid Line methods

        /// <summary>
        /// Rebuilds the grid lines shown in the grid container.
        /// </summary>
        /// <remarks>
        /// Depends upon the following fields:
        /// 
        /// m_GridSize
        /// m_GridLineColor
        /// m_DrawGridlinesAsDots
        /// </remarks>
        private void CreateGridLines()
        {
            Brush gridLineBrush;
            int gridSize;
            double actualGridSize;
            double drawingSurfaceActualWidth;
            double drawingSurfaceActualHeight;
            double gridLineThickness;


            // Uses Width and Height rather than the rendered size. If either is unset (NaN), every
            // `<` test against it is false and no lines are drawn in that direction.
            drawingSurfaceActualWidth = Width;
            drawingSurfaceActualHeight = Height;


            // Store references to colors, sizes, etc. 

            gridSize = m_GridSize>0 ? m_GridSize : Valrotia.DataHubWebView.Literals.Configuration.UI.DrawingSurface.DefaultGridSize;
            // A zero or negative step would never advance the loops below, which is why
            // non-positive sizes fall back to the configured default.
            actualGridSize = gridSize;

            gridLineBrush = new SolidColorBrush(m_GridLineColor);


            // Obtains the grid line thickness from the theme.

            gridLineThickness = (double) Application.Current.Resources["ThemeGridLineThicknessAsDouble"];


            UIElementCollection dgLines = m_GridContainer.Children;
            
            // First, remove any pre-existing grid lines.

            foreach (Line l in m_GridLines) {
                dgLines.Remove(l);
            }
            m_GridLines.Clear();
          

            // Now add new grid lines.

            if (m_DrawGridlinesAsDots)
            {
                // Dotted vertical lines from left to right
                double currentX = actualGridSize;
                // Lines start one cell in from the edge and stop before the far edge. For example,
                // width 100 and grid 20 give vertical lines at x = 20, 40, 60 and 80.
                while (currentX < drawingSurfaceActualWidth)
                {
                    Line lineToAdd = new Line();
                    lineToAdd.X2 = lineToAdd.X1 = currentX;
                    // The line spans from the first to the last grid row, extended by half the
                    // stroke thickness at each end so the end dots are centred on those rows.
                    lineToAdd.Y1 = actualGridSize - 0.5 * gridLineThickness;
                    lineToAdd.Y2 = drawingSurfaceActualHeight - actualGridSize + 0.5 * gridLineThickness;
                    lineToAdd.Stroke = gridLineBrush;
                    lineToAdd.StrokeThickness = gridLineThickness;
                    // WPF scales dash array entries by StrokeThickness. With a thickness of 1 and
                    // a grid of 20, the pattern is a 1-unit dot followed by a 19-unit gap, which
                    // gives one dot per grid cell where the rows cross.
                    lineToAdd.StrokeDashArray = new DoubleCollection() { 1.0, actualGridSize - 1.0 };

                    m_GridLines.Add(lineToAdd);
                    dgLines.Add(lineToAdd);

                    currentX += actualGridSize;
                }

                // Dotted horizontal lines from top to bottom
                double currentY = actualGridSize;
                while (currentY < drawingSurfaceActualHeight)
                {
                    Line lineToAdd = new Line();
                    lineToAdd.Y2 = lineToAdd.Y1 = currentY;
                    // The horizontal dotted lines are the mirror of the vertical ones, running
                    // from the first to the last grid column with the same half-thickness
                    // extension.
                    lineToAdd.X1 = actualGridSize - 0.5 * gridLineThickness;
                    lineToAdd.X2 = drawingSurfaceActualWidth - actualGridSize + 0.5 * gridLineThickness;
                    lineToAdd.Stroke = gridLineBrush;
                    lineToAdd.StrokeThickness = gridLineThickness;
                    lineToAdd.StrokeDashArray = new DoubleCollection() { 1.0, actualGridSize - 1.0 };

                    m_GridLines.Add(lineToAdd);
                    dgLines.Add(lineToAdd);

                    currentY += actualGridSize;
                }
            }
            else
            {
                // Vertical lines from left to right
                double currentX = actualGridSize;
                // Solid lines run edge to edge across the full height or width, unlike the dotted
                // lines, which stop one cell short of the edges.
                while (currentX < drawingSurfaceActualWidth)
                {
                    Line newLine = new Line();
                    newLine.X2 = newLine.X1 = currentX;
                    newLine.Y1 = 0;
                    newLine.Y2 = drawingSurfaceActualHeight;
                    newLine.Stroke = gridLineBrush;
                    newLine.StrokeThickness = gridLineThickness;

                    m_GridLines.Add(newLine);
                    dgLines.Add(newLine);

                    currentX += actualGridSize;
                }

                // Horizontal lines from top to bottom
                double currentY = actualGridSize;
                while (currentY < drawingSurfaceActualHeight)
                {
                    Line newLine = new Line();
                    newLine.Y2 = newLine.Y1 = currentY;
                    newLine.X1 = 0;
                    newLine.X2 = drawingSurfaceActualWidth;
                    newLine.Stroke = gridLineBrush;
                    newLine.StrokeThickness = gridLineThickness;

                    m_GridLines.Add(newLine);
                    dgLines.Add(newLine);

                    currentY += actualGridSize;
                }
            }
        }

        #endregion

        #region InternalAdd (EditCanvas.Add innards)

        /// <summary>
        /// Returns null when ec is null. Otherwise it returns de, or a newly created element when
        /// de is null, bound to the possibly upgraded configuration.
        /// </summary>
        private DynamicElement InternalAdd(
            DynamicElement de, 
            EditableObjectConfig ec, 
            double x, 
            double y, 
            int z, 
            double w, 
            double h,
            bool ignoreUniqueName, 
            bool addToEditCanvas)
        {
            bool standalone;
            String controlId;

            // A null configuration returns null before anything is created, hooked or added.
            if (ec == null) return null;

            // Works on a copy of the configuration.

            ec = ec.Copy(false, false);

            standalone = false;

            // ignoreUniqueName marks the element as standalone. Combining it with addToEditCanvas
            // throws, so a standalone element never reaches AddChildElement.
            if (ignoreUniqueName)
            {
                if (addToEditCanvas)
                {
                    throw new Exception("Unexpected arguments: forceUniqueName is false but addToEditCanvas it true.");
                }
                standalone = true;
            }

            if (de == null)
            {
                // Initializes dynamic element.

                if (ec.HasConfigPrototype && string.IsNullOrEmpty(ec.ControlFileName)) throw new Exception(string.Format("ControlFileName is null (ControlID='{0}', Hosting DynamicElement='{1}'.", ec.ControlID, ec.HostingDynamicElementName));

                de = new DynamicElement();

                // Standalone elements skip the symbol upgrade and keep their configuration as
                // given.
                if (!standalone)
                {
                    controlId = ec.ControlID;

                    if (controlId == "Valrotia:Symbol:1" || controlId == "Valrotia:Symbol:2")
                    { // If this is a symbol, convert its configuration to the current symbol configuration
                        EditableObjectConfig symbolConfig;
                        Parameter targetSymbolIdParam, newSymbolIdParam, targetXamlFilenameParam, targetXamlStyleParam;
                        Parameter newXamlFilenameParam, newXamlStyleParam, instructionParam;

                        // Starts from a copy of the cached "Valrotia:Symbol:3" configuration, then
                        // takes the user-modifiable settings and parameters from the old
                        // configuration.
                        symbolConfig = DynamicElement.LookupCachedElement("Valrotia:Symbol:3").Copy(false, false);
                        symbolConfig.CopyUserModifiableFrom(ec);
                        symbolConfig.CopyParametersFrom(ec, true);

                        targetSymbolIdParam = ec.GetParameter("SymbolID");
                        newSymbolIdParam = symbolConfig.GetParameter("SymbolID");
                        targetXamlFilenameParam = ec.GetParameter("XamlFilename");
                        targetXamlStyleParam = ec.GetParameter("XamlStyle");
                        newXamlFilenameParam = symbolConfig.GetParameter("XamlFilename");
                        newXamlStyleParam = symbolConfig.GetParameter("XamlStyle");
                        instructionParam = symbolConfig.GetParameter("UpgradeInstructions");

                        // A SymbolID that is null or "0" counts as no symbol. Any other value,
                        // such as "42", is carried over and marked for InitializeUsingSymbolID.
                        if (targetSymbolIdParam.Value != null && targetSymbolIdParam.Value.ToString() != "0")
                        { // A symbol id is given: initialize from it
                            newSymbolIdParam.Value = targetSymbolIdParam.Value;
                            instructionParam.Value = "InitializeUsingSymbolID";
                        }
                        else
                        { // No symbol id: remember the old filename and style and initialize from the style
                            symbolConfig.GetParameter("UpgradeFromXamlFilename").Value = targetXamlFilenameParam.Value;
                            symbolConfig.GetParameter("UpgradeFromXamlStyle").Value = targetXamlStyleParam.Value;
                            // With no usable ID, SymbolID becomes "-1" with
                            // InitializeFromTargetPath set, and the old filename and style are
                            // kept in the UpgradeFrom parameters for InitializeUsingXamlStyle.
                            newSymbolIdParam.Value = "-1";
                            newSymbolIdParam.InitializeFromTargetPath = true;
                            instructionParam.Value = "InitializeUsingXamlStyle";
                        }

                        // The upgraded configuration's own XamlFilename and XamlStyle are cleared,
                        // so the values recorded by the branch above are what the upgrade
                        // instructions work from.
                        newXamlFilenameParam.Value = null;
                        newXamlStyleParam.Value = null;

                        // From here on, the method works with the upgraded configuration, so the
                        // element is linked to it rather than to the old one.
                        ec = symbolConfig;
                    }
                }

                // The name is set only for an element created here; a passed-in element keeps its
                // current ElementName.
                de.ElementName = ec.ControlID;
            }

            de.IsStandalone = standalone;

            // Assigns canvas position.

            Canvas.SetLeft(de, x);
            Canvas.SetTop(de, y);

            // Sets initial z-index.

            ec.Z = z;

            // The z value is stored on the configuration first and then read back, so the
            // configuration and the canvas z-index agree.
            Canvas.SetZIndex(de, ec.Z);

            // Assigns size.

            de.Width = w;
            de.Height = h;

            // Associates the new dynamic element with the configuration element

            ec.DynamicElement = de;

            // Links configuration and element in both directions, which must happen before the
            // event hooks and the naming step that follow.
            de.EditableObjectConfig = ec;

            // Associates event handlers with the dynamic element

            HookDynamicElementEvents(de);

            // Forces unique name

            SetDynamicElementUniqueName(de, ec.HostingDynamicElementName);

            if (addToEditCanvas)
            {
                // The element joins the canvas only when asked; otherwise it is returned
                // unattached and the caller decides where it goes.
                AddChildElement(de);
            }

            // Returns the dynamic element that was created.

            return de;
        }

        #endregion

    }
}
