/*
 * Builds and starts the main designer control: InitializeViewModel fills and binds the view model,
 * and the first Loaded event wires surface, keyboard and trace events before starting
 * server-dependent initialization. That initialization is a state machine that a 50 ms
 * DispatcherTimer advances one step per tick. A step that waits on the server parks in a Testing
 * or Loading state until other code sets the next state; for the availability test that is
 * EndServerAvailabilityTest. The availability test polls the server every 100 ms until it
 * succeeds, times out or is cancelled from the wait dialog. Undo and redo stacks are mirrored into
 * list items: hovering marks a prefix of them, and a click undoes or redoes that many commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Device.Location;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;

using Valrotia.DataHubWebView;

using Valrotia.DataHubWebView.PropertyEditors;


using DataHubWebView;
using DataHubWebView.Core;
using Scripting.SSharp.Runtime;

using Ninject;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Interaction logic for DataHubWebView.xaml
    /// </summary>
    public partial class DataHubWebViewMain : UserControl,
                                  IApplication,
                                  IApplicationConnection,
                                  IApplicationUserSettings,
                                  IApplicationMappingServices,
                                  IApplicationOptions,
                                  IApplicationDiagnostics,
                                  IApplicationData,
                                  IWebViewMain
    {
        /// <summary>
        /// Fills the view model with defaults and choice lists, then hooks the undo and redo stacks
        /// of the drawing surface. DataContext is assigned last, so the control's bindings first
        /// see a fully populated view model.
        /// </summary>
        private void InitializeViewModel()
        {
            ViewModel = new global::DataHubWebView.MainViewModel();
            ViewModel.PageInfo = new PageInformation();
            ViewModel.WaitDialogViewModel = new WaitDialogViewModel<ContentControl>();
            DrawingSurfaceInformationBubble.DataContext = ViewModel;
            loadingIndicator.DataContext = ViewModel;
            // The designer starts in initialization mode: leaving it for the first mode (the Loaded
            // handler's SetEditorMode) captures no settings of a mode never entered.
            ViewModel.CurrentEditorMode = EditorModes.Initialization;
            // Banner visibility follows the init parameter EnableBannerFeatures.
            ViewModel.ShowBanners = InitParamSettings.EnableBannerFeatures;
            ViewModel.ShowPageInformationButtonInRunMode = false;
            ViewModel.ZoomOnSelectedControl = true;
            ViewModel.BrandingData = null;
            ViewModel.IncludeControlHelpOnDynamicElementContextMenu = true;
            ViewModel.IncludeDrawingSurfaceCommandsOnDynamicElementContextMenu = true;

            ViewModel.PageExplorerGroupingSelectedItem = GroupPagesBy.None;
            ViewModel.ControlExplorerGroupingSelectedItem = GroupControlsBy.None;
            ViewModel.PropertyExplorerGroupingSelectedItem = GroupPropertiesBy.Category;

            ViewModel.PageExplorerGroupingList = new List<GroupPagesBy>();
            // Inverted: the kiosk-view option is enabled only when the init parameters do not
            // already turn kiosk view on.
            ViewModel.IsUseKioskViewEnabled = !InitParamSettings.UseKioskView;

            // Each grouping list holds every value of its enum, in the order EnumHelper yields
            // them.
            foreach (GroupPagesBy enumValue in EnumHelper.GetEnumValues<GroupPagesBy>())
            {
                ViewModel.PageExplorerGroupingList.Add(enumValue);
            }

            ViewModel.ControlExplorerGroupingList = new List<GroupControlsBy>();

            foreach (GroupControlsBy enumValue in EnumHelper.GetEnumValues<GroupControlsBy>())
            {
                ViewModel.ControlExplorerGroupingList.Add(enumValue);
            }

            ViewModel.PropertyExplorerGroupingList = new List<GroupPropertiesBy>();

            foreach (GroupPropertiesBy enumValue in EnumHelper.GetEnumValues<GroupPropertiesBy>())
            {
                ViewModel.PropertyExplorerGroupingList.Add(enumValue);
            }

            // Each ZoomInOutPercent value is read as a whole percent. For example, a value of 150
            // gives the title "150%" and the scale 1.5.
            ViewModel.ZoomPercentList = new List<ZoomPercentModel>();
            foreach (var value in EnumHelper.GetEnumValues<ZoomInOutPercent>())
            {
                var zoom = (int) value;
                ViewModel.ZoomPercentList.Add(new ZoomPercentModel { ZoomPercentTitle = string.Format("{0}%", zoom), ZoomPercentValue = zoom / 100.0 });
            }
            // The best-fit entry comes last and carries -1.0 in place of a scale factor derived
            // from a percentage.
            ViewModel.ZoomPercentList.Add(new ZoomPercentModel { ZoomPercentTitle = ResourceManagerHelper.GetResourceTextString("LABEL_ZoomPercentComboBoxBestFit"), ZoomPercentValue = -1.0 });
            ViewModel.IsWorkAreaCoverVisible = Visibility.Collapsed;

            // The undo service belongs to the canvas set here, so CurrentEditCanvas must be
            // assigned before the two subscriptions below.
            ViewModel.CurrentEditCanvas = DrawingSurface;
            // Every change to either stack rebuilds the matching list of menu items through the
            // handlers below.
            ViewModel.CurrentEditCanvas.CanvasViewModel.UndoService.UndoStack.CollectionChanged += UndoStack_CollectionChanged;
            ViewModel.CurrentEditCanvas.CanvasViewModel.UndoService.RedoStack.CollectionChanged += RedoStack_CollectionChanged;
            DataContext = ViewModel;
        }

        #region Diagnostics

        /// <summary>
        /// Initialize the Trace methods to log trace messages to a debug file in isolated storage
        /// </summary>
        private void InitializeTraceLog()
        {
            // The handlers are attached before Initialize runs, so any message raised during
            // initialization already reaches them.
            Trace.TraceMessageAdded += new EventHandler<Trace.TraceMessageEventArgs>(Trace_TraceMessageAdded);
            Trace.UnloggableTraceMessage += new EventHandler<Trace.TraceMessageEventArgs>(Trace_UnloggableTraceMessage);
            try
            {
                var version = AssemblyHelper.GetFormattedVersionAndBuildDate(false);
                Trace.Initialize(version);
            }
            catch (Exception ex)
            {
                // A failure is reported in a message box with the exception type and message, and
                // startup continues without rethrowing.
                var message = string.Format(ResourceManagerHelper.GetResourceTextString("EX_ExceptionTypeAndMessage"), ex.GetType().ToString(), ex.Message);
                ShowMessageBox(ResourceManagerHelper.GetResourceTextString("TITLE_IsolatedStorage"), message, null, DialogIconType.Error);
            }
        }

        #endregion

        #region undo/redo List Item Methods

        /// <summary>
        /// Discards the old list and builds a new collection with one item per redo command, in the
        /// stack's enumeration order. Each item shows the command's Text and keeps the command
        /// itself. A new collection also means no item stays virtually selected.
        /// </summary>
        private void RedoStack_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ViewModel.RedoListItems = new ObservableCollection<CustomListBoxItem>();
            foreach (UndoableWebViewCommand command in ViewModel.CurrentEditCanvas.CanvasViewModel.UndoService.RedoStack)
            {
                var listBoxItem = new CustomListBoxItem();
                listBoxItem.Content = command.Text;
                listBoxItem.Command = command;
                ViewModel.RedoListItems.Add(listBoxItem);
            }
        }

        /// <summary>
        /// Same rebuild as for the redo list. Each item keeps its UndoableWebViewCommand, and the
        /// whole list is replaced on every change to the stack.
        /// </summary>
        private void UndoStack_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ViewModel.UndoListItems = new ObservableCollection<CustomListBoxItem>();
            foreach (UndoableWebViewCommand command in ViewModel.CurrentEditCanvas.CanvasViewModel.UndoService.UndoStack)
            {
                var listBoxItem = new CustomListBoxItem();
                listBoxItem.Content = command.Text;
                listBoxItem.Command = command;
                ViewModel.UndoListItems.Add(listBoxItem);
            }
        }

        /// <summary>
        /// Ignores the list's real selection and acts on the items that the mouse-move handler
        /// marked as virtually selected. Undo runs once per marked item. Because marks always cover
        /// indices 0..k, hovering the third item gives three Undo calls.
        /// </summary>
        private void UndoList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ToList takes a snapshot, so the loop below is not affected if the undo calls change
            // the stack. The result is never null, so only the empty check matters.
            var selectedItemList = ViewModel.UndoListItems.Cast<CustomListBoxItem>().Where(x => x.IsVirtuallySelected).ToList();
            if (selectedItemList == null || !selectedItemList.Any()) return;

            foreach (var item in selectedItemList)
            {
                ViewModel.CurrentEditCanvas.CanvasViewModel.UndoService.Undo();
            }

            // After the undos, every mark is cleared and the split button's drop-down is closed.
            ViewModel.UndoListItems.Cast<CustomListBoxItem>().ToList().ForEach(x => x.IsVirtuallySelected = false);
            UndoSplitButton.IsOpen = false;
        }

        /// <summary>
        /// Highlights every item from the top of the undo list down to the item under the mouse and
        /// updates the label to that count. If the mouse is over no item, all marks are cleared.
        /// </summary>
        private void UndoList_MouseMove(object sender, MouseEventArgs e)
        {
            var itemFoundVirtuallySelected = false;
            for (int i = 0; i < ViewModel.UndoListItems.Count; i++)
            {
                // ContainerFromIndex returns null for an item whose container has not been
                // generated, so such items are skipped.
                var item = UndoList.ItemContainerGenerator.ContainerFromIndex(i) as CustomListBoxItem;
                if (item != null && global::DataHubWebView.Core.Common.IsMouseOverItem(item, e.GetPosition(item)))
                {
                    // All marks are cleared first, so moving the mouse upward shrinks the marked
                    // range instead of leaving stale marks below.
                    ViewModel.UndoListItems.Cast<CustomListBoxItem>().ToList().ForEach(x => x.IsVirtuallySelected = false);

                    for (int j = 0; j <= ViewModel.UndoListItems.IndexOf(item); j++)
                    {
                        ViewModel.UndoListItems[j].IsVirtuallySelected = true;
                    }

                    // The count is the index plus one. Index 0 gives "Undo 1 action" and index 2
                    // gives "Undo 3 actions", with the plural "s" only when the count is above 1.
                    ViewModel.UndoActionsLabel = string.Format("Undo {0} action{1}", ViewModel.UndoListItems.IndexOf(item) + 1, ViewModel.UndoListItems.IndexOf(item) + 1 > 1 ? "s" : "");
                    itemFoundVirtuallySelected = true;
                    // Only the first item found under the mouse is used.
                    break;
                }
            }

            if (!itemFoundVirtuallySelected)
            {
                ViewModel.UndoListItems.Cast<CustomListBoxItem>().ToList().ForEach(x => x.IsVirtuallySelected = false);
            }
        }

        /// <summary>
        /// Mirror of the undo handler: Redo runs once for each virtually selected item, then the
        /// marks are cleared and the drop-down is closed.
        /// </summary>
        private void RedoList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var virtuallySelectedItemList = ViewModel.RedoListItems.Cast<CustomListBoxItem>().Where(x => x.IsVirtuallySelected).ToList();
            if (virtuallySelectedItemList == null || !virtuallySelectedItemList.Any()) return;

            foreach (var item in virtuallySelectedItemList)
            {
                ViewModel.CurrentEditCanvas.CanvasViewModel.UndoService.Redo();
            }

            ViewModel.RedoListItems.Cast<CustomListBoxItem>().ToList().ForEach(x => x.IsVirtuallySelected = false);
            RedoSplitButton.IsOpen = false;
        }

        /// <summary>
        /// Mirror of the undo hover logic. Items 0..k are marked for the hovered index k, and the
        /// label reads "Redo k+1 action(s)".
        /// </summary>
        private void RedoList_MouseMove(object sender, MouseEventArgs e)
        {
            var itemFoundVirtuallySelected = false;
            for (int i = 0; i < ViewModel.RedoListItems.Count; i++)
            {
                var item = RedoList.ItemContainerGenerator.ContainerFromIndex(i) as CustomListBoxItem;
                if (item != null && global::DataHubWebView.Core.Common.IsMouseOverItem(item, e.GetPosition(item)))
                {

                    ViewModel.RedoListItems.Cast<CustomListBoxItem>().ToList().ForEach(x => x.IsVirtuallySelected = false);

                    for (int j = 0; j <= ViewModel.RedoListItems.IndexOf(item); j++)
                    {
                        ViewModel.RedoListItems[j].IsVirtuallySelected = true;
                    }

                    ViewModel.RedoActionsLabel = string.Format("Redo {0} action{1}", ViewModel.RedoListItems.IndexOf(item) + 1, ViewModel.RedoListItems.IndexOf(item) + 1 > 1 ? "s" : "");

                    itemFoundVirtuallySelected = true;
                    break;
                }
            }

            if (!itemFoundVirtuallySelected)
            {
                ViewModel.RedoListItems.Cast<CustomListBoxItem>().ToList().ForEach(x => x.IsVirtuallySelected = false);
            }
        }

        #endregion

        #region Late initialization
        /// <summary>
        /// Runs on Loaded and removes itself first, so the wiring below happens only once for this
        /// control even if Loaded fires again.
        /// </summary>
        private void DataHubWebViewMain_LateInitialization(object sender, RoutedEventArgs e)
        {
            Loaded -= new RoutedEventHandler(DataHubWebViewMain_LateInitialization);
            // The saved dock layout is restored before the first editor mode is set. Leaving the
            // Initialization mode set in InitializeViewModel happens here.
            UserOptions.LoadDockLayout();

            // Default Mode
            SetEditorMode(EditorModes.Design);

            DrawingSurface.ElementSelected += new EventHandler<DynamicElementEventArgs>(DrawingSurface_ElementSelected);
            DrawingSurface.NewElementSelected += new EventHandler(DrawingSurface_NewElementSelected);
            DrawingSurface.ElementDeleted += new EventHandler<DynamicElementEventArgs>(DrawingSurface_ElementDeleted);
            DrawingSurface.ElementDoubleClicked += new EventHandler<DynamicElementEventArgs>(DrawingSurface_ElementDoubleClicked);
            DrawingSurface.ElementSized += new EventHandler<DynamicElementEventArgs>(DrawingSurface_ElementSized);
            DrawingSurface.WantsFocus += new EventHandler(DrawingSurface_WantsFocus);
            DrawingSurface.NewControlPlaced += new EventHandler<MouseCaptureEventArgs>(DrawingSurface_NewControlPlaced);
            DrawingSurface.ZoomFocalPointCaptured += new EventHandler<MouseCaptureEventArgs>(DrawingSurface_ZoomFocalPointCaptured);
            DrawingSurface.TargetDynamicElementCaptured += new MouseEventHandler(DrawingSurface_TargetDynamicElementCaptured);
            DrawingSurface.MouseRightButtonUp += new MouseButtonEventHandler(DrawingSurface_MouseRightButtonUp);

            DrawingSurface.SelectedElementsStartedMoving += new EventHandler(DrawingSurface_SelectedElementsStartedMoving);
            DrawingSurface.SelectedElementsFinishedMoving += new EventHandler(DrawingSurface_SelectedElementsFinishedMoving);

            DrawingSurface.SelectedElementsStartedResizing += new EventHandler(DrawingSurface_SelectedElementsStartedResizing);
            DrawingSurface.SelectedElementsFinishedResizing += new EventHandler(DrawingSurface_SelectedElementsFinishedResizing);

            DrawingSurface.ShowDynamicElementToolTipRequested += new EventHandler<DynamicElementToolTipEventArgs>(DynamicElement_ToolTipRequested);
            DrawingSurface.PlatformSupportChanged += new EventHandler(DrawingSurface_PlatformSupportChanged);
            DrawingSurface.PagePropertiesChanged += new EventHandler(DrawingSurface_PagePropertiesChanged);
            DrawingSurface.CommandStateChanged += new EventHandler<CommandEventArgs>(DrawingSurface_CommandStateChanged);
            DrawingSurface.MousePositionChanged += new EventHandler<MousePositionEventArgs>(DrawingSurface_MousePositionChanged);
            DrawingSurface.MouseLeave += new MouseEventHandler(DrawingSurface_MouseLeave);
            DrawingSurface.PageLoadStarted += new EventHandler(DrawingSurface_PageLoadStarted);
            DrawingSurface.PageLoadReadyToBind += new EventHandler(DrawingSurface_PageLoadReadyToBind);
            DrawingSurface.PageLoadComplete += new EventHandler(DrawingSurface_PageLoadComplete);

            DrawingSurface.CommandRequested += new EventHandler<CommandRequestedEventArgs>(DrawingSurface_CommandRequested);

            DrawingBackground.SizeChanged += new SizeChangedEventHandler(DrawingBackground_SizeChanged);
            DrawingSurface.SizeChanged += new SizeChangedEventHandler(DrawingSurface_SizeChanged);
            DrawingBackground.MouseMove += new MouseEventHandler(DrawingBackground_MouseMove);
            // Mouse movement over the toolbars or the login grid clears any hover effects left on
            // dynamic elements.
            ToolbarBackground.MouseMove += new MouseEventHandler(ClearDynamicElementEffects);
            LoginConnectGrid.MouseMove += new MouseEventHandler(ClearDynamicElementEffects);
            ControlToolbarBackground.MouseMove += new MouseEventHandler(ClearDynamicElementEffects);
            // The background and the surface share one wheel handler.
            DrawingBackground.MouseWheel += new MouseWheelEventHandler(DrawingBackgroundOrDrawingSurface_MouseWheel);
            DrawingSurface.MouseWheel += new MouseWheelEventHandler(DrawingBackgroundOrDrawingSurface_MouseWheel);

            DrawingSurface.IsRunModeRequested += new EventHandler<IsRunModeEventArgs>(DrawingSurface_IsRunModeRequested);

            KeyDown += new KeyEventHandler(DataHubWebViewMain_KeyDown);
            // KeyUp is also attached to FocusSurface and DrawingBackground, so key releases
            // handled there still reach the main key-up handler.
            KeyUp += new KeyEventHandler(DataHubWebViewMain_KeyUp);
            FocusSurface.KeyUp += new KeyEventHandler(DataHubWebViewMain_KeyUp);
            DrawingBackground.KeyUp += new KeyEventHandler(DataHubWebViewMain_KeyUp);

            Trace.IsolatedStorageQuotaIncreaseRequiredChanged += new Trace.IsolatedStorageQuotaIncreaseEventHandler(Trace_IsolatedStorageQuotaIncreaseRequiredChanged);
            Trace.IsolatedStorageQuotaWasIncreased += new Trace.IsolatedStorageQuotaIncreaseEventHandler(Trace_IsolatedStorageQuotaWasIncreased);
            PermissionManagement.PermissionsChanged += new EventHandler<PermissionManagement.PermissionsEventArgs>(PermissionManagement_PermissionsChanged);

            // Our initialization at startup is start/stop driven by a server availability test. This is in place
            // so that the application doesn't appear to hang when the server doesn't repsond, which is the case if
            // you enter the "wrong" IP address (for example). We also use the initialization as the entry point
            // for network change events.

            // Faster animations
            Timeline.DesiredFrameRateProperty.OverrideMetadata(typeof(Timeline), new FrameworkPropertyMetadata { DefaultValue = 20 });

            // A System.Threading.Timer calls back on a thread-pool thread, not the UI thread,
            // every RefreshTimerMilliseconds after an initial delay of the same length.
            m_UpdateDelayTimer = new Timer(UpdateDelayTimerEventHandler, null, RefreshTimerMilliseconds, RefreshTimerMilliseconds);
            UpdateDelayTimerEvent += new EventHandler(Delayed_ShowObjectPosition);
            m_FocusRect = new Rect();
            NeedSizeUpdate = false;

            // Dynamic options are registered before DynamicElement's class-level initialization.
            RegisterAllDynamicOptions();
            DynamicElement.InitializeClass();

            // This code is here in case the browser doesn't have an Accept-Languages that is acceptable
            ResourceManagerHelper.ChangeUICulture(System.Threading.Thread.CurrentThread.CurrentUICulture);

            // Ignore is only the value until the first tick of the state machine, which sets
            // Normal. The reset below then starts the 50 ms timer.
            DataHubConnectionController.Instance.ResetConnectionTreatment = DataHubConnectionController.ResetConnectionTreatmentType.Ignore;
            ResetServerDependentInitialization();
        }

        /// <summary>
        /// Handles the wait dialog closing. A server-availability request is cancelled only while
        /// its client is still busy, and nothing happens when no request is outstanding.
        /// </summary>
        private void CriticalWaitDialogClosed(object waitObject)
        {
            // If the user cancels the wait dialog, cancel any ongoing server transaction, and restore the connection settings to the previous values.
            if (m_ServerAvailabilityReadRequest != null && m_ServerAvailabilityReadRequest.Client.IsBusy)
            {
                m_ServerAvailabilityReadRequest.Client.CancelAsync();
            }
        }

        // We're overriding the certificate check, to get around issues associated with self-signed certificates and local connections
        private bool AlwaysAcceptServerCertificates(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }

        /// <summary>
        /// Sets up the connection, its keys and its event hooks before the saved and startup
        /// connection parameters are applied. ResetConnectionTreatment is Delay while those
        /// parameters are loaded and processed.
        /// </summary>
        private void InitializeDataHubConnection()
        {
            // The controller is the read queue's connection: each request carries its session headers.
            AsyncReadQueue.SetConnection(DataHubConnectionController.CreateInstance());
            // The client's RSA key pair for the key exchange (SecureHandshake waits for it).
            DataHubConnectionController.SecureHandshake.GenerateWebViewRsaKeys();
            // Hook up the events that handle network changes, so that we can properly deal with intermittent connections
            HookDataHubConnectionEvents(false);
            HookNetworkChangeEvents();

            // Delay is in effect during the two calls below. The state machine switches it back to
            // Normal or Ignore on its next tick.
            DataHubConnectionController.Instance.ResetConnectionTreatment = DataHubConnectionController.ResetConnectionTreatmentType.Delay;
            LoadSavedConnectionParameters();
            ProcessStartupParameters(true, null);
        }

        #region Server Dependent Initialization

        /// <summary>
        /// Call this method any time we want to start the initialization process again
        /// </summary>
        private void ResetServerDependentInitialization()
        {
            // Clearing the completion flag also changes the availability test: its wait dialog
            // then appears at once, with the "Trying to establish a connection" text.
            m_InitializationIsComplete = false;
            m_ServerDependentInitializationState = ServerDependentInitializationState.Restarting;
            // The callback stays null unless the controller allows untrusted certificates.
            // Assigning null makes ServicePointManager fall back to default certificate
            // validation, so switching AcceptUntrustedCert off takes effect on the next reset.
            RemoteCertificateValidationCallback serverCertificateValidationCallback = null;
            // Accept the server certificate (such as self-signed certificate, or .test domain name)
            if (DataHubConnectionController.Instance.AcceptUntrustedCert)
            {
                serverCertificateValidationCallback = (o, a, b, c) => true;
            }
            ServicePointManager.ServerCertificateValidationCallback = serverCertificateValidationCallback;

            // The timer and its Tick handler are created only once, so repeated resets restart the
            // same timer and never stack extra handlers.
            if (m_ServerDependentInitializationTimer == null)
            {
                m_ServerDependentInitializationTimer = new System.Windows.Threading.DispatcherTimer();
                m_ServerDependentInitializationTimer.Tick += ContinueServerDependentInitialization;
                m_ServerDependentInitializationTimer.Interval = TimeSpan.FromMilliseconds(50);
            }
            m_ServerDependentInitializationTimer.Start();
        }

        /// <summary>
        /// One step of the startup state machine, called on each 50 ms tick. Most states just move
        /// to the next one. A StartLoad state moves to its waiting state and then begins the server
        /// request. The Testing state and the StartupParameters and Branding Loading states have no
        /// case here, so ticks leave them unchanged until other code sets the next state.
        /// </summary>
        private void ContinueServerDependentInitialization(object sender, EventArgs e)
        {
            // Atomically takes the guard. A tick that arrives while an earlier one is still
            // running returns at once instead of running the step twice, and the finally block
            // always releases the guard.
            if (Interlocked.Exchange(ref m_ServerDependentInitializationInterlock, 1) != 0) return;

            try
            {
                // Outside Complete, every tick sets the treatment to Normal. Once Complete is
                // reached it stays Ignore.
                if (m_ServerDependentInitializationState == ServerDependentInitializationState.Complete)
                {
                    // End of the line. Subsequent invocations of this method come from network change events, so the connection parameters are not new
                    DataHubConnectionController.Instance.ResetConnectionTreatment = DataHubConnectionController.ResetConnectionTreatmentType.Ignore;
                }
                else
                {
                    DataHubConnectionController.Instance.ResetConnectionTreatment = DataHubConnectionController.ResetConnectionTreatmentType.Normal;
                }

                // NOTE: Do NOT set m_ServerDependentInitializationState again in the Case for Complete. By the time the DataHubPublicKey
                // read operation completes, we are already in the Complete state, and this case will change the state back to NotStarted (causing an infinite loop)
                switch (m_ServerDependentInitializationState)
                {
                    // A new or restarted run goes straight to the availability test. The test
                    // itself starts on the next tick.
                    case ServerDependentInitializationState.Restarting:
                    case ServerDependentInitializationState.NotStarted:
                        m_ServerDependentInitializationState = ServerDependentInitializationState.ServerAvailability_StartTest;
                        DataHubConnectionController.Instance.ResetConnectionTreatment = DataHubConnectionController.ResetConnectionTreatmentType.Normal;
                        break;

                    case ServerDependentInitializationState.ServerAvailability_StartTest:
                        // The state moves on to ServerAvailability_Tested when the server availability test completes
                        m_ServerDependentInitializationState = ServerDependentInitializationState.ServerAvailability_Testing;
                        StartServerAvailabilityTest();
                        break;

                    // The test passed (EndServerAvailabilityTest only sets Tested when it did not
                    // abort), so any wait dialog is closed before the startup parameters are read.
                    case ServerDependentInitializationState.ServerAvailability_Tested:
                        CloseWaitDialog();
                        m_ServerDependentInitializationState = ServerDependentInitializationState.StartupParameters_StartLoad;
                        break;

                    case ServerDependentInitializationState.StartupParameters_StartLoad:
                        m_ServerDependentInitializationState = ServerDependentInitializationState.StartupParameters_Loading;
                        ReadStartupParameters();
                        break;

                    case ServerDependentInitializationState.StartupParameters_Loaded:
                        m_ServerDependentInitializationState = ServerDependentInitializationState.DataHubPublicKey_StartLoad;
                        break;

                    case ServerDependentInitializationState.DataHubPublicKey_StartLoad:
                        m_ServerDependentInitializationState = ServerDependentInitializationState.DataHubPublicKey_Loading;
                        DataHubConnectionController.SecureHandshake.RequestDataHubPublicKey();
                        break;

                    // This state moves to Loaded on the next tick without checking the key request
                    // it started. The key request is therefore not awaited here.
                    case ServerDependentInitializationState.DataHubPublicKey_Loading:
                        m_ServerDependentInitializationState = ServerDependentInitializationState.DataHubPublicKey_Loaded;
                        break;

                    case ServerDependentInitializationState.DataHubPublicKey_Loaded:
                        m_ServerDependentInitializationState = ServerDependentInitializationState.Miscellaneous_StartLoad;
                        break;

                    case ServerDependentInitializationState.Miscellaneous_StartLoad:
                        m_ServerDependentInitializationState = ServerDependentInitializationState.Miscellaneous_Loading;
                        LoadMiscellaneousStuff();
                        break;

                    // Likewise, the Miscellaneous step spends only one tick in its Loading state
                    // after LoadMiscellaneousStuff starts.
                    case ServerDependentInitializationState.Miscellaneous_Loading:
                        m_ServerDependentInitializationState = ServerDependentInitializationState.Miscellaneous_Loaded;
                        break;

                    case ServerDependentInitializationState.Miscellaneous_Loaded:
                        m_ServerDependentInitializationState = ServerDependentInitializationState.Branding_StartLoad;
                        break;

                    case ServerDependentInitializationState.Branding_StartLoad:
                        m_ServerDependentInitializationState = ServerDependentInitializationState.Branding_Loading;
                        ReadBrandingData();
                        break;

                    case ServerDependentInitializationState.Branding_Loaded:
                        m_ServerDependentInitializationState = ServerDependentInitializationState.Complete;
                        break;

                    // An Error result from the connection settings is kept. Anything else becomes
                    // OK before the timer stops and initialization is marked complete.
                    case ServerDependentInitializationState.Complete:
                        if (DataHubConnectionController.Instance.ConnectionSettingsResult != DataHubConnectionController.ConnectionResult.Error)
                            DataHubConnectionController.Instance.ConnectionSettingsResult = DataHubConnectionController.ConnectionResult.OK;
                        m_ServerDependentInitializationTimer.Stop();

                        m_InitializationIsComplete = true;

                        // The done state and login dialog state are separate. Sometimes the login dialog needs to be delayed so that
                        // more dialogs can be shown before we want the login dialog to appear.
                        // This method also checks if the LoginDialog state is waiting, and brings it up if ready
                        SwitchToLoginModeWhenReady();
                  
                        break;

                    // Reached when the user cancels the wait dialog. Branding data is cleared and
                    // the branding callback is called as if the read had returned NotFound. The
                    // machine then waits in Branding_Loading for whatever that callback sets.
                    case ServerDependentInitializationState.Aborted:
                        m_ServerDependentInitializationState = ServerDependentInitializationState.Branding_Loading;
                        ViewModel.BrandingData = null;
                        ReadBrandingData_Callback(this, null, HttpStatusCode.NotFound, null);
                        break;
                }
            }
            finally
            {
                Interlocked.Exchange(ref m_ServerDependentInitializationInterlock, 0);
            }
        }

         /// <summary>
         /// Starts polling only when a test is not already running. While the result is Testing, a
         /// repeated call does not reset the failure count, the start time or the timer.
         /// </summary>
         private void StartServerAvailabilityTest()
        {
            if (DataHubConnectionController.Instance.ConnectionSettingsResult != DataHubConnectionController.ConnectionResult.Testing)
            {
                DataHubConnectionController.Instance.ConnectionSettingsResult = DataHubConnectionController.ConnectionResult.Testing;

                if (m_ServerAvailabilityTestTimer == null)
                {
                    m_ServerAvailabilityTestTimer = new System.Windows.Threading.DispatcherTimer();
                    m_ServerAvailabilityTestTimer.Tick += ServerAvailabilityTest_Tick;
                    m_ServerAvailabilityTestTimer.Interval = TimeSpan.FromMilliseconds(100);
                }

                // The failure count and start time define the timeout window that the tick handler
                // checks.
                m_ServerAvailabilityTestFailedCount = 0;
                m_ServerAvailabilityTestStartTime = DateTime.Now;
                m_ServerAvailabilityTestTimer.Start();
            }
        }

        /// <summary>
        /// One availability probe per 100 ms tick. The guard taken here is released only in the
        /// request's callback, so at most one request is in flight and later ticks return early
        /// until it answers.
        /// </summary>
        private void ServerAvailabilityTest_Tick(object sender, EventArgs e)
        {
            if (Interlocked.Exchange(ref m_ServerAvailabilityTestInterlock, 1) != 0) return;

            DataHubConnectionController.XMLReadDelegate callback = null;
            callback = delegate (object o, string result, HttpStatusCode statusCode, object o2)
            {
                m_ServerAvailabilityReadRequest = null;
                try
                {
                    // A 200 reply ends the test as passed, and the returned text is handed on as
                    // the IP address.
                    if (statusCode == HttpStatusCode.OK)
                    {
                        string ipAddress = result;
                        DataHubConnectionController.Instance.InfoMessage = string.Empty;
                        EndServerAvailabilityTest(true, ipAddress);
                    }
                    else
                    {
                        // Any other status counts as a failure and shows the reply text as the
                        // info message. Polling continues until the time since the start exceeds
                        // m_ServerAvailabilityTestMaximumTimeSpan.
                        m_ServerAvailabilityTestFailedCount++;
                        DataHubConnectionController.Instance.InfoMessage = result;
                        if (DateTime.Now.Subtract(m_ServerAvailabilityTestStartTime) > m_ServerAvailabilityTestMaximumTimeSpan)
                        {
                            // We've reached the timeout. Give up and inform the user.
                            EndServerAvailabilityTest(false);
                        }
                    }
                }
                finally
                {
                    Interlocked.Exchange(ref m_ServerAvailabilityTestInterlock, 0);
                }
            };

            // Display the wait dialog if first access has failed, or we're trying to reconnect, or some other circumstance why we don't have it up already.
            if (!m_ServerAvailabilityTestDialogIsDisplayed && (!m_InitializationIsComplete || m_ServerAvailabilityTestFailedCount > 0))
            {
                string waitMessage = m_InitializationIsComplete ? string.Format("Network change detected. Confirming connection with {0}.", DataHubConnectionController.Instance.Host) :
                                                                  string.Format("Trying to establish a connection to {0}. Click Cancel to change the connection settings.", DataHubConnectionController.Instance.Host);
                m_ServerAvailabilityTestDialogIsDisplayed = true;
                // Cancelling the dialog cancels the in-flight request and ends the test as failed
                // and aborted. That moves the state machine to Aborted.
                ShowCriticalWaitDialog(this.GetApplicationTitle(), waitMessage, null, true, (object waitObject) =>
                {
                    CriticalWaitDialogClosed(waitObject);
                    EndServerAvailabilityTest(false, true);
                });
            }
            // The returned request is kept so that CriticalWaitDialogClosed can cancel it. The
            // callback sets it back to null when the reply arrives.
            m_ServerAvailabilityReadRequest = DataHubConnectionController.ReadXMLFromURL("Security/IsServerAvailable.dhreq", null, callback, null, true);
        }

        /// <summary>
        /// Overload without an address. It forwards null as the IP address.
        /// </summary>
        private void EndServerAvailabilityTest(bool endedOkay, bool aborted = false)
        {
            EndServerAvailabilityTest(endedOkay, null, aborted);
        }

        /// <summary>
        /// Stops polling and records OK or Error on the controller. Aborted takes precedence and
        /// sends the machine to Aborted. Otherwise the state moves to Tested only if the machine is
        /// still in ServerAvailability_Testing, so a test run from any other state leaves the state
        /// unchanged.
        /// </summary>
        private void EndServerAvailabilityTest(bool endedOkay, string ipAddress, bool aborted = false)
        {
            m_ServerAvailabilityTestTimer?.Stop();

            if (endedOkay)
            {
                DataHubConnectionController.Instance.ConnectionSettingsResult = DataHubConnectionController.ConnectionResult.OK;
            }
            else
            {
                DataHubConnectionController.Instance.ConnectionSettingsResult = DataHubConnectionController.ConnectionResult.Error;
            }

            if (aborted)
            {
                m_ServerDependentInitializationState = ServerDependentInitializationState.Aborted;
            }
            else if (m_ServerDependentInitializationState == ServerDependentInitializationState.ServerAvailability_Testing)
            {
                m_ServerDependentInitializationState = ServerDependentInitializationState.ServerAvailability_Tested;
            }
        }

        #endregion

        #endregion

    }
}
