/*
 * Declares the internal fields that hold the WPF, AvalonDock and Xceed toolkit elements of the
 * main DataHub web view, grouped by area: root layout, docking model, the page, property, control,
 * script and message explorers, work area, status bar, toolbars and menu. ConnectLayoutEvents then
 * subscribes handlers of this class to events on many of those fields. The fields have no
 * initializers here, so they must already hold their elements before ConnectLayoutEvents runs.
 * Several handlers are shared by more than one element, so the handler must use its sender or
 * event arguments to tell which element raised the event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using AvalonDock;
using Xceed.Wpf.Toolkit;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The main web view that contains all of the panels, controls, status bars, overlays and interfaces for presenting a web view of the DataHub data model.
    /// </summary>
    public partial class DataHubWebViewMain : UserControl, IApplication, IApplicationConnection, IApplicationUserSettings, IApplicationMappingServices, IApplicationOptions, IApplicationDiagnostics, IApplicationData, global::DataHubWebView.IWebViewMain
    {
        #region Root layout
        /// <summary>
        /// None of the fields in this and the following regions is initialized at its declaration,
        /// so each stays null until something assigns it. ConnectLayoutEvents dereferences many of
        /// them directly.
        /// </summary>
        internal Border LayoutBorder;
        internal BusyIndicator loadingIndicator;
        internal Grid LayoutRoot;
        internal Border InitializationWallpaper;
        internal Grid VertGrid;
        /// <summary>
        /// These ColumnDefinition fields, and the RowDefinition fields in the work area, hold grid
        /// track definitions rather than visual elements. Setting their Width or Height resizes the
        /// matching column or row of the owning Grid.
        /// </summary>
        internal ColumnDefinition PropertyContainerGridColumn;
        internal ColumnDefinition DrawingSurfaceGridColumn;
        internal Grid LoginConnectGrid;
        internal TabControl LoginConnectTabControl;
        internal TabItem ConnectTab;
        internal ContentControl PlaceholderForLoginPage;
        #endregion

        #region Docking layout
        /// <summary>
        /// dockManager is the AvalonDock DockingManager control. The AvalonDock.Layout fields are
        /// layout-model objects rather than controls, and each explorer panel below is a
        /// LayoutAnchorable in that model.
        /// </summary>
        internal DockingManager dockManager;
        /// <summary>
        /// The Layout types are written with the full AvalonDock.Layout prefix because only the
        /// AvalonDock namespace is imported. _layoutRoot is the docking model's root, and it is a
        /// separate field from LayoutRoot, the Grid that receives the root mouse handlers.
        /// </summary>
        internal AvalonDock.Layout.LayoutRoot _layoutRoot;
        internal AvalonDock.Layout.LayoutAnchorGroup debugWindowGroup;
        internal AvalonDock.Layout.LayoutAnchorable debugPanel;
        internal ScriptLogControl ScriptDebugWindow;
        internal AvalonDock.Layout.LayoutAnchorablePane tabbedPane;
        #endregion

        #region Page explorer
        /// <summary>
        /// The page and control explorers share one layout: an anchorable panel, a toolbar with a
        /// filter TextBox, a columns expander made of a ToggleButton, a TextBlock label and a
        /// StackPanel, a DataGrid, and a covering Canvas.
        /// </summary>
        internal AvalonDock.Layout.LayoutAnchorable pageExplorerPanel;
        internal Grid PageExplorerToolbar;
        internal TextBox PageExplorerFilterTextBox;
        internal ToggleButton PageExplorerColumnsExpanderButton;
        internal TextBlock PageExplorerColumnsExpanderLabel;
        internal StackPanel PageExplorerColumnsStackPanel;
        internal DataGrid PagesDataGrid;
        /// <summary>
        /// A ListView that sits alongside PagesDataGrid. ConnectLayoutEvents gives it the same
        /// right-button down and up handlers as the grid, so a right-click reaches the same code
        /// from either one.
        /// </summary>
        internal ListView PagesDataGridLV;
        /// <summary>
        /// Each explorer's AreaCover Canvas sends both left and right button down to the single
        /// WorkAreaCover_Clicked handler.
        /// </summary>
        internal Canvas PageExplorerAreaCover;
        #endregion

        #region Property explorer
        internal AvalonDock.Layout.LayoutAnchorable propertiesPanel;
        internal Grid PropertyExplorerToolbar;
        internal ComboBox PropertyExplorerToolbarOptionsComboBox;
        internal CheckBox PropertyExplorerToolbarOptions_ShowOnlyParametersWithErrors;
        internal Grid PropertyExplorerID;
        internal TextBlock PropertyExplorerSelectedObjectType;
        internal TextBlock PropertyExplorerDynamicElementNameLabel;
        internal TextBox PropertyExplorerDynamicElementName;
        internal StackPanel PropertiesDataGrid_StatusContainer;
        internal Image PropertiesDataGrid_StatusIcon;
        internal TextBlock PropertiesDataGrid_StatusMessage;
        /// <summary>
        /// There are two property grids, one for page properties and one for other properties. Each
        /// has its own pair of right-button handlers, and only PropertiesDataGrid also handles edit
        /// start and row-details loading.
        /// </summary>
        internal DataGrid PagePropertiesDataGrid;
        internal DataGrid PropertiesDataGrid;
        internal Canvas PropertyExplorerAreaCover;
        internal PropertyEditorContainer PropertyEditorPointPicker;
        #endregion

        #region Control explorer
        internal AvalonDock.Layout.LayoutAnchorable controlsPanel;
        internal Grid ControlExplorerToolbar;
        internal TextBox ControlExplorerFilterTextBox;
        internal ToggleButton ControlExplorerColumnsExpanderButton;
        internal TextBlock ControlExplorerColumnsExpanderLabel;
        internal StackPanel ControlExplorerColumnsStackPanel;
        internal DataGrid ControlsDataGrid;
        internal Canvas ControlExplorerAreaCover;
        #endregion

        #region Script explorer
        internal AvalonDock.Layout.LayoutAnchorable scriptsPanel;
        internal Grid ScriptExplorer;
        internal ComboBox ScriptExplorerScriptExpressions;
        internal Canvas ScriptExplorerAreaCover;
        #endregion

        #region Message explorer
        internal AvalonDock.Layout.LayoutAnchorable messagesPanel;
        /// <summary>
        /// The message explorer has two expandable sections, send-message and history. Each section
        /// has its own StackPanel, ToggleButton and TextBlock label, and the history section has a
        /// third expander for its columns.
        /// </summary>
        internal StackPanel MessageExplorerSendMessageExpanderStackPanel;
        internal ToggleButton MessageExplorerSendMessageExpanderButton;
        internal TextBlock MessageExplorerSendMessageExpanderLabel;
        internal Grid MessageExplorerSendMessageGrid;
        internal ComboBox MessageExplorerSendMessageTarget;
        internal TextBox MessageExplorerSendMessageUser;
        internal TextBox MessageExplorerSendMessageText;
        internal TextBlock MessageExplorerSendMessageTextWatermark;
        internal StackPanel MessageExplorerHistoryExpanderStackPanel;
        internal ToggleButton MessageExplorerHistoryExpanderButton;
        internal TextBlock MessageExplorerHistoryExpanderLabel;
        internal Grid MessageExplorerHistoryGrid;
        internal Grid MessageExplorerHistoryToolbarGrid;
        internal ComboBox MessageExplorerFilterToolbarButton;
        internal ToggleButton MessageExplorerHistoryColumnsExpanderButton;
        internal TextBlock MessageExplorerHistoryColumnsExpanderLabel;
        internal StackPanel MessageExplorerColumnsStackPanel;
        internal DataGrid MessagesDataGrid;
        internal Canvas MessageExplorerAreaCover;
        #endregion

        #region Work area
        /// <summary>
        /// The work area is hosted in a LayoutDocument inside a LayoutDocumentPane of the docking
        /// model, not in an anchorable panel.
        /// </summary>
        internal AvalonDock.Layout.LayoutDocumentPane layoutDocumentPage;
        internal AvalonDock.Layout.LayoutDocument pageDocument;
        internal Grid WorkAreaGrid;
        internal RowDefinition WorkAreaDrawingBackgroundRowDefinition;
        internal RowDefinition WorkAreaScriptDebugWindowRowDefinition;
        internal Border DrawingBackgroundBorder;
        internal ScrollViewer DrawingBackground;
        internal ContentControl FocusSurface;
        internal Border DrawingSurfaceBorder;
        internal EditCanvas DrawingSurface;
        internal Image DrawingSurfaceOverlayImage;
        internal Image DrawingBackgroundOverlayImage;
        internal Canvas DrawingBackgroundOverlayCanvas;
        internal StackPanel DrawingSurfaceInformationPanel;
        internal Border DrawingSurfaceInformationBubble;
        internal Grid DrawingSurfaceInformationBubbleGrid;
        internal TextBlock InformationBubblePageName;
        internal TextBlock InformationBubbleFolderAndFile;
        internal TextBlock InformationBubbleLastEditedInfo;
        internal TextBlock InformationBubbleDescription;
        internal GridSplitter ResizeSplitter;
        #endregion

        #region Status bar
        internal Grid StatusContainer;
        internal Grid StatusIndicators;
        /// <summary>
        /// The status bar has four StatusIndicator controls. ConnectLayoutEvents attaches no
        /// handlers to them.
        /// </summary>
        internal StatusIndicator ConnectionStatusIndicator;
        internal StatusIndicator UserProfileStatusIndicator;
        internal StatusIndicator PageStatusIndicator;
        internal StatusIndicator TroubleshootingStatusIndicator;
        internal Grid ApplicationStatusBarContainer;
        internal TextBlock ApplicationStatusBar;
        internal Grid ConnectionStatusBarContainer;
        /// <summary>
        /// The connection status bar has its own ContextMenu field. Its container shares the
        /// StatusBar_* handlers with the application status bar container.
        /// </summary>
        internal ContextMenu cmConnectionStatus;
        internal TextBlock ConnectionStatusBar;
        internal Grid MousePositionBar;
        internal Image MousePositionImage;
        internal TextBlock MousePositionTextBlock;
        internal Grid InfoBar;
        internal Grid PositionBar;
        /// <summary>
        /// These seven TextBoxes (position X, Y, W and H, background W and H, and grid size) all
        /// share one Loaded handler.
        /// </summary>
        internal TextBox PositionX;
        internal TextBox PositionY;
        internal TextBox PositionW;
        internal TextBox PositionH;
        internal Grid BackgroundBar;
        internal TextBox BackgroundW;
        internal TextBox BackgroundH;
        internal TextBox GridSize;
        #endregion

        #region Toolbars
        internal Border ToolbarBackground;
        internal WrapPanel ToolbarContainer;
        /// <summary>
        /// There are two toolbar containers, each with its own visibility ContextMenu. Both
        /// containers send right-button up to the same Toolbar_MouseRightButtonUp handler.
        /// </summary>
        internal ContextMenu cmToolbarVisibility;
        internal ToolBar StandardToolbar;
        internal ToolBar UndoRedoToolbar;
        /// <summary>
        /// The undo and redo actions are Xceed SplitButtons, each paired with a ListBox of entries
        /// whose mouse-move and selection events are handled.
        /// </summary>
        internal SplitButton UndoSplitButton;
        internal ListBox UndoList;
        internal SplitButton RedoSplitButton;
        internal ListBox RedoList;
        internal ToolBar LanguageToolbar;
        internal ComboBox LanguageToolbarButton;
        internal ToolBar FormattingToolbar;
        internal ToolBar DrawingToolbar;
        internal ToolBar ArrangingToolbar;
        internal ToolBar ZoomToolbar;
        internal ToolBar DataToolbar;
        internal ToolBar ToolsToolbar;
        internal ToolBar PageToolbar;
        internal Border ControlToolbarBackground;
        internal WrapPanel ControlToolbarContainer;
        internal ContextMenu cmControlToolbarVisibility;
        #endregion

        #region Menu
        internal Border MenuBackground;
        internal Grid MenuBar;
        /// <summary>
        /// The GardeBex prefix is written out because that namespace is not imported in this file.
        /// </summary>
        internal GardeBex.HyperlinkButton LogoHyperlinkButton;
        internal Menu EditorMenu;
        internal MenuItem SelectByControlIdMenuContainer;
        internal MenuItem SelectByTagMenuContainer;
        internal MenuItem RemoveTagsMenuContainer;
        internal MenuItem ControlToolbarVisibilityMenuContainer;
        internal MenuItem AddSelectionToContainerMenuContainer;
        internal Canvas ContextMenuCanvas;
        internal Canvas LayoutRootCover;
        #endregion

        /// <summary>
        /// Attaches the event handlers of the layout elements.
        /// </summary>
        private void ConnectLayoutEvents()
        {
            // The steps run in order with no null checks. If a referenced field is still null,
            // that line throws NullReferenceException and every handler after it stays unattached.
            // The method only adds handlers and never removes them, so a second call subscribes
            // each handler again, and it would then run twice per event.
            LayoutRoot.MouseLeftButtonDown += LayoutRoot_MouseLeftButtonDown;
            LayoutRoot.MouseRightButtonDown += LayoutRoot_MouseRightButtonDown;

            // Page explorer
            pageExplorerPanel.IsVisibleChanged += PageExplorerPanel_IsVisibleChanged;
            // TextChanged is raised on every change to the text, including each keystroke, so the
            // filter handler runs once per edit.
            PageExplorerFilterTextBox.TextChanged += PageExplorerFilterTextBox_TextChanged;
            PageExplorerFilterTextBox.GotFocus += PageExplorerFilterTextBox_GotFocus;
            // The toggle's Checked and Unchecked states go to separate handlers. A TextBlock has
            // no Click event, so the label beside the toggle is hooked through MouseLeftButtonUp
            // to its own TextBlockClicked handler.
            PageExplorerColumnsExpanderButton.Checked += PageExplorerColumnsExpanderButton_Checked;
            PageExplorerColumnsExpanderButton.Unchecked += PageExplorerColumnsExpanderButton_Unchecked;
            PageExplorerColumnsExpanderLabel.MouseLeftButtonUp += PageExplorerColumnsExpanderButton_TextBlockClicked;
            // Both the down and up phases of the right button are hooked on each grid, so the
            // handlers can act on the press and on the release.
            PagesDataGrid.MouseRightButtonDown += PagesDataGrid_MouseRightButtonDown;
            PagesDataGrid.MouseRightButtonUp += PagesDataGrid_MouseRightButtonUp;
            // The ListView reuses PagesDataGrid's handlers, so anything they do with the sender
            // must work for a ListView as well as a DataGrid.
            PagesDataGridLV.MouseRightButtonDown += PagesDataGrid_MouseRightButtonDown;
            PagesDataGridLV.MouseRightButtonUp += PagesDataGrid_MouseRightButtonUp;
            // Left and right button down on the cover both go to WorkAreaCover_Clicked, which the
            // other explorers' covers share, so it responds to either button in the same way.
            PageExplorerAreaCover.MouseLeftButtonDown += WorkAreaCover_Clicked;
            PageExplorerAreaCover.MouseRightButtonDown += WorkAreaCover_Clicked;

            // Property explorer
            PropertyExplorerDynamicElementName.GotFocus += GenericTextBox_GotFocus;
            // LostFocus and KeyDown are both hooked on the name box, so its handlers see each key
            // pressed while editing and also the moment focus leaves the box.
            PropertyExplorerDynamicElementName.LostFocus += PropertyExplorerDynamicElementUniqueName_LostFocus;
            PropertyExplorerDynamicElementName.KeyDown += PropertyExplorerDynamicElementUniqueName_KeyDown;
            PagePropertiesDataGrid.MouseRightButtonDown += PagePropertiesDataGrid_MouseRightButtonDown;
            PagePropertiesDataGrid.MouseRightButtonUp += PagePropertiesDataGrid_MouseRightButtonUp;
            PropertiesDataGrid.MouseRightButtonDown += PropertiesDataGrid_MouseRightButtonDown;
            PropertiesDataGrid.MouseRightButtonUp += PropertiesDataGrid_MouseRightButtonUp;
            // BeginningEdit is raised before a cell enters edit mode, and its arguments carry a
            // Cancel flag that can stop the edit. LoadingRowDetails is raised when a row's details
            // content is being prepared.
            PropertiesDataGrid.BeginningEdit += PropertiesDataGrid_BeginningEdit;
            PropertiesDataGrid.LoadingRowDetails += PropertiesDataGrid_LoadingRowDetails;
            PropertyExplorerAreaCover.MouseLeftButtonDown += WorkAreaCover_Clicked;
            PropertyExplorerAreaCover.MouseRightButtonDown += WorkAreaCover_Clicked;

            // Control explorer
            controlsPanel.IsVisibleChanged += ControlsPanel_IsVisibleChanged;
            ControlExplorerFilterTextBox.TextChanged += ControlExplorerFilterTextBox_TextChanged;
            ControlExplorerFilterTextBox.GotFocus += ControlExplorerFilterTextBox_GotFocus;
            ControlExplorerColumnsExpanderButton.Checked += ControlExplorerColumnsExpanderButton_Checked;
            ControlExplorerColumnsExpanderButton.Unchecked += ControlExplorerColumnsExpanderButton_Unchecked;
            ControlExplorerColumnsExpanderLabel.MouseLeftButtonUp += ControlExplorerColumnsExpanderButton_TextBlockClicked;
            ControlsDataGrid.MouseRightButtonDown += ControlsDataGrid_MouseRightButtonDown;
            ControlsDataGrid.MouseRightButtonUp += ControlsDataGrid_MouseRightButtonUp;
            ControlExplorerAreaCover.MouseLeftButtonDown += WorkAreaCover_Clicked;
            ControlExplorerAreaCover.MouseRightButtonDown += WorkAreaCover_Clicked;

            // Script explorer
            scriptsPanel.IsVisibleChanged += ScriptsPanel_IsVisibleChanged;
            ScriptExplorerAreaCover.MouseLeftButtonDown += WorkAreaCover_Clicked;
            ScriptExplorerAreaCover.MouseRightButtonDown += WorkAreaCover_Clicked;

            // Message explorer
            messagesPanel.IsVisibleChanged += MessagesPanel_IsVisibleChanged;
            // The send-message section uses the same expander pattern as the explorer columns:
            // separate Checked and Unchecked handlers, plus a label click handler.
            MessageExplorerSendMessageExpanderButton.Checked += MessageExplorerSendMessageExpanderButton_Checked;
            MessageExplorerSendMessageExpanderButton.Unchecked += MessageExplorerSendMessageExpanderButton_Unchecked;
            MessageExplorerSendMessageExpanderLabel.MouseLeftButtonUp += MessageExplorerSendMessageExpanderButton_TextBlockClicked;
            // Loaded is raised each time the element enters the element tree, so this handler can
            // run more than once during the view's lifetime.
            MessageExplorerSendMessageTarget.Loaded += MessageExplorerSendMessageTarget_Loaded;
            MessageExplorerSendMessageTarget.SelectionChanged += MessageExplorerSendMessageTarget_SelectionChanged;
            // The message text box hooks TextChanged, GotFocus and LostFocus. The watermark
            // TextBlock declared beside it has no handler of its own.
            MessageExplorerSendMessageText.TextChanged += MessageExplorerSendMessageText_TextChanged;
            MessageExplorerSendMessageText.GotFocus += MessageExplorerSendMessageText_GotFocus;
            MessageExplorerSendMessageText.LostFocus += MessageExplorerSendMessageText_LostFocus;
            MessageExplorerHistoryExpanderButton.Checked += MessageExplorerHistoryExpanderButton_Checked;
            MessageExplorerHistoryExpanderButton.Unchecked += MessageExplorerHistoryExpanderButton_Unchecked;
            MessageExplorerHistoryExpanderLabel.MouseLeftButtonUp += MessageExplorerHistoryExpanderButton_TextBlockClicked;
            // SelectionChanged on the filter ComboBox is raised whenever the selected item
            // changes, including when the selection is set from code.
            MessageExplorerFilterToolbarButton.SelectionChanged += MessageExplorerFilterToolbarButton_SelectionChanged;
            MessageExplorerHistoryColumnsExpanderButton.Checked += MessageExplorerHistoryColumnsExpanderButton_Checked;
            MessageExplorerHistoryColumnsExpanderButton.Unchecked += MessageExplorerHistoryColumnsExpanderButton_Unchecked;
            MessageExplorerHistoryColumnsExpanderLabel.MouseLeftButtonUp += MessageExplorerHistoryColumnsExpanderButton_TextBlockClicked;
            MessagesDataGrid.MouseRightButtonDown += MessagesDataGrid_MouseRightButtonDown;
            MessagesDataGrid.MouseRightButtonUp += MessagesDataGrid_MouseRightButtonUp;
            MessageExplorerAreaCover.MouseLeftButtonDown += WorkAreaCover_Clicked;
            MessageExplorerAreaCover.MouseRightButtonDown += WorkAreaCover_Clicked;

            // Status bar
            ApplicationStatusBarContainer.MouseLeftButtonDown += StatusBar_MouseLeftButtonDown;
            ApplicationStatusBarContainer.MouseRightButtonUp += StatusBar_MouseRightButtonUp;
            ConnectionStatusBarContainer.MouseLeftButtonDown += StatusBar_MouseLeftButtonDown;
            ConnectionStatusBarContainer.MouseRightButtonUp += StatusBar_MouseRightButtonUp;
            // All seven info bar boxes share InfoBarElement_Loaded, so the handler has to use its
            // sender to act on a particular box. Loaded may also fire again if a box re-enters the
            // element tree.
            PositionX.Loaded += InfoBarElement_Loaded;
            PositionY.Loaded += InfoBarElement_Loaded;
            PositionW.Loaded += InfoBarElement_Loaded;
            PositionH.Loaded += InfoBarElement_Loaded;
            BackgroundW.Loaded += InfoBarElement_Loaded;
            BackgroundH.Loaded += InfoBarElement_Loaded;
            GridSize.Loaded += InfoBarElement_Loaded;

            // Toolbars
            ToolbarContainer.MouseRightButtonUp += Toolbar_MouseRightButtonUp;
            // MouseMove on the undo list is raised continuously while the pointer moves over it.
            // SelectionChanged is raised separately when the chosen entry changes. The redo list
            // mirrors this.
            UndoList.MouseMove += UndoList_MouseMove;
            UndoList.SelectionChanged += UndoList_SelectionChanged;
            RedoList.MouseMove += RedoList_MouseMove;
            RedoList.SelectionChanged += RedoList_SelectionChanged;
            // The control toolbar container reuses the standard container's right-button handler,
            // so the handler has to tell the two containers apart through its sender.
            ControlToolbarContainer.MouseRightButtonUp += Toolbar_MouseRightButtonUp;

            // Menu
            ((FrameworkElement)LogoHyperlinkButton).Loaded += LogoHyperlinkButton_Loaded;
            // The context menu canvas handles left button down only. Right-clicks on it reach no
            // handler attached here.
            ContextMenuCanvas.MouseLeftButtonDown += ContextMenuCanvas_MouseLeftButtonDown;
        }
    }
}
