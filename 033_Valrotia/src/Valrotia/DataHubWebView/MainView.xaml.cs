/*
 * Runs the main window's hidden test commands and its new-page and file-upload routines. A
 * finished input dialog returns text such as "5;30", which is split on semicolons. A numeric first
 * part selects a TestCommandType case and the second part is its parameter; any other first part
 * is matched, in lowercase, against the text commands. Several tests run on DispatcherTimers whose
 * counters and running flags live in fields between calls. FileNew fills a fresh InterfaceLayout
 * and PageConfig and then applies the layout to the drawing surface. Uploads choose a file filter
 * by content type and send each chosen file as text or binary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;
using AvalonDock.Layout.Serialization;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using static Valrotia.Helper.Extensions;
using DataHubWebView;
using DataHubWebView.Core;
using DataHubWebViewApplicationInfrastructure.Commands.Core;
using Microsoft.Win32;
using Scripting.SSharp;
using Scripting.SSharp.Runtime;
using RelayCommand = DataHubWebView.Core.RelayCommand;
using Application = System.Windows.Application;
using FontFamily = System.Windows.Media.FontFamily;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;
using Window = System.Windows.Window;

namespace Valrotia.DataHubWebView
{
    public partial class DataHubWebViewMain : IApplication, IApplicationConnection, IApplicationUserSettings, IApplicationMappingServices, IApplicationOptions, IApplicationDiagnostics, IApplicationData
    {
        //--------------------------------------------------------------------------------------------------------------
        // Functions dealing with testing and diagnostics

        #region Testing and Diagnostics

        private void TestCommand_PopupDialogCompleted(object e)
        {
            // Only an InputDialogViewModel carries ResultText; for any other argument parts stays
            // null and the method returns below without acting.
            InputDialogViewModel inputDialogViewModel = e as InputDialogViewModel;
            SelectCommandDialogViewModel selectCommandDialogViewModel = e as SelectCommandDialogViewModel;
            SelectCommandDialogViewModel.SelectCommandResult callbackObjectResult = (selectCommandDialogViewModel != null) ? selectCommandDialogViewModel.CallbackObject as SelectCommandDialogViewModel.SelectCommandResult : null;

            // Splitting on ';' with empty entries removed turns "5;30" into {"5","30"} and ";;"
            // into an empty array; only the first two parts are ever read, so "5;30;7" behaves
            // like "5;30".
            string[] parts = (inputDialogViewModel != null) ? inputDialogViewModel.ResultText.Split(new [] { ";" }, StringSplitOptions.RemoveEmptyEntries) : null;
            if (parts == null || parts.Length == 0)
            {
                return;
            }

            int commandNumber = -1; 
            // A numeric first part is compared with the TestCommandType values; anything else,
            // such as "getobk", goes to the text commands in the else branch.
            if (int.TryParse(parts[0], out commandNumber))
            {
                // A missing second part becomes an empty string, which the cases that parse a
                // parameter read as no value.
                string parameter = (parts.Length >= 2) ? parts[1] : string.Empty;
                switch (commandNumber)
                {
                    case (int)TestCommandType.TestClearCollectionsForMemoryLeakTest:
                        TestClearCollectionsForMemoryLeakTest();
                        break;
                    case (int)TestCommandType.SerializeTestObjects:
                        SerializeTestObjects();
                        break;
                    case (int)TestCommandType.RuntimeException:
                        // The exception leaves this method; nothing here catches it.
                        var ex = new Exception("This is a test exception.", new ArgumentNullException());
                        throw ex;
                    case (int)TestCommandType.PerformanceOfUpdateAllFrameworkElementsForCommandState:
                        TestPerformanceOfUpdateAllFrameworkElementsForCommandState(parameter);
                        break;
                    case (int)TestCommandType.TestEnumerateFontFamily:
                        TestEnumerateFontFamily();
                        break;
                    case (int)TestCommandType.UpdatePropertyExplorerForSelection:
                        TestUpdatePropertyExplorerForSelection(parameter);
                        break;
                    case (int)TestCommandType.ForceGarbageCollection:
                        GC.Collect();
                        break;
                    case (int)TestCommandType.TestLogAutoPurge:
                        TestLogAutoPurge();
                        break;
                    case (int)TestCommandType.ShowTroubleshootingStatusIndicator:
                        TroubleshootingStatusIndicator.Visibility = Visibility.Visible;
                        break;
                    case (int)TestCommandType.HideTroubleshootingStatusIndicator:
                        TroubleshootingStatusIndicator.Visibility = Visibility.Collapsed;
                        break;
                    case (int)TestCommandType.XXX_ClickMeToUpgradeControlsThatDontExistInV45:
                    {
                        // Walks every dynamic element, nested ones included (topLevelOnly false).
                        // Only elements whose ControlID is the V1 id and whose UpgradeInstructions
                        // parameter text equals InitializeUsingSymbolID are passed to the upgrade.
                        // They are then rebound so each element reads its updated parameters.
                        foreach (var de in DrawingSurface.GetAllDynamicElements(topLevelOnly: false, reverseList: false))
                        {
                            if (de.EditableObjectConfig.ControlID == Literals.Symbol.VersionSupport.ControlIDs.V1)
                            {
                                if (de.EditableObjectConfig.GetParameter(Literals.Symbol.Properties.UpgradeInstructions).Value.ToString() == Literals.Symbol.VersionSupport.UpgradeInstructions.InitializeUsingSymbolID)
                                {
                                    // This doesn't do anything for us now, but leaving it here for future upgrades.
                                    PerformDynamicControlsUpgrade(de.EditableObjectConfig, false);

                                    // Rebind the de after upgrading the EditableObjectConfig.
                                    de.EditableObjectConfig.BindParameters();
                                }
                            }
                        }
                        break;
                    }
                    case (int)TestCommandType.LoadTestBegin:
                        // Any running load test is stopped first; the replaced timer keeps its
                        // Tick subscription but no longer fires once stopped.
                        if (m_PageSwitchTestTimer != null)
                        {
                            m_PageSwitchTestTimer.Stop();
                        }

                        // The page list is rebuilt on every start, so pages added to the folder
                        // since the last run are picked up; when none match, no timer is created.
                        if (SetPageSwitchList())
                        {
                            var interval = 0;
                            if (!string.IsNullOrWhiteSpace(parameter))
                            {
                                // A failed parse leaves interval at 0, and a zero or negative
                                // value becomes the 60-second default below; "15" gives a tick
                                // every 15 seconds.
                                int.TryParse(parameter, out interval);
                            }

                            if (interval <= 0)
                            {
                                interval = 60;
                            }

                            m_PageSwitchTestTimer = new DispatcherTimer();
                            m_PageSwitchTestTimer.Tick += PageSwitchTestTimer_Tick;
                            m_PageSwitchTestTimer.Interval = TimeSpan.FromSeconds(interval);
                            // With this set, each full pass over the list ends with a default page
                            // and a forced garbage collection in PageSwitchTestTimer_Tick.
                            m_PageSwitchTestShowNewPageAfterEachCycle = true;

                            m_PageSwitchTestTimer.Start();
                            string loadTestBegin = string.Format("Load test started. Page list includes {0} pages. A new page will load every {1} seconds.", m_PageSwitchTestPageNames.Count, interval);
                            ShowMessageBox("Load Testing", loadTestBegin);

                            // Pump one now.
                            PageSwitchTestTimer_Tick(null, EventArgs.Empty);
                        }
                        else
                        {
                            ShowMessageBox("Load Testing", "There are no test pages in the 'Load Testing' folder.");
                        }
                        break;
                    case (int)TestCommandType.LoadTestStop:
                        // Stopping also drops the timer, but m_PageSwitchTestIndex is kept, so the
                        // next LoadTestBegin resumes at that position unless it is past the end of
                        // the rebuilt list.
                        if (m_PageSwitchTestTimer != null)
                        {
                            m_PageSwitchTestTimer.Stop();
                            m_PageSwitchTestTimer = null;
                            ShowMessageBox("Load Testing", "Load test stopped.");
                        }
                        break;
                    case (int)TestCommandType.TestDynamicResource:
                        {
                            // Each run merges another copy of TestRD.xaml into the application
                            // resources; the string is then looked up by key through the merged
                            // dictionaries.
                            var dictionary = new ResourceDictionary();
                            var uri = new Uri("/DataHubWebViewXamlStyles;component/TestRD.xaml", UriKind.Relative);
                            dictionary.Source = uri;
                            Application.Current.Resources.MergedDictionaries.Add(dictionary);
                            ShowPopupDialog((string)Application.Current.Resources["TestRDString"]);
                            break;
                        }
                    case (int)TestCommandType.PerformanceOfRebindAllControls:
                        TestPerformanceOfRebindAllControls(parameter);
                        break;
                    case (int)TestCommandType.TestDuplicateSymbolIDs:
                        {
                            string makerName = "Symbol Factory";
                            // The float literal 1.0F widens to the double 1.0, which the title
                            // formats with F1 as "1.0".
                            double version = 1.0F;
                            var sb = new StringBuilder();
                            // For each duplicated id the report gives the id on one line, then one
                            // tab-indented line per symbol that shares it, with its name and
                            // category; a null or empty list gives the 'No duplicates found.'
                            // text.
                            var list = SymbolMapHelper.GetDuplicateSymbolIDs(makerName, version);
                            if (list != null && list.Count > 0)
                            {
                                foreach (var id in list)
                                {
                                    sb.AppendFormat("SymbolID: {0}\n", id);
                                    var symbols = SymbolMapHelper.GetSymbolsByID(makerName, id);
                                    foreach (var symbol in symbols)
                                    {
                                        sb.AppendFormat("\t• '{0}' in category '{1}'\n", symbol.Name, symbol.Category);
                                    }
                                }
                            }
                            else
                            {
                                sb.Append("No duplicates found.");
                            }

                            ShowMessageBox(string.Format("Duplicate Symbols in {0} Version {1:F1}", makerName, version), sb.ToString());
                        }
                        break;
                    case (int)TestCommandType.TestCspDomainInHttpHeader:
                        {
                            DataHubConnectionController.SecureHandshake.CheckSessionAndSecurityHttpHeaders();
                            break;
                        }
                    case (int)TestCommandType.ChangeUICulture:
                        {
                            // The parameter is a culture name such as "de-DE". An empty parameter
                            // yields the invariant culture, and an unknown name makes the
                            // CultureInfo constructor throw CultureNotFoundException out of this
                            // handler.
                            ResourceManagerHelper.ChangeUICulture(new CultureInfo(parameter));
                        }
                        break;
                    case (int)TestCommandType.SetSessionProperties:
                    {
                        int sessionTestId;
                        // SetSessionProperties is only called when the parameter parses as an
                        // integer; otherwise this case does nothing.
                        if (int.TryParse(parameter, out sessionTestId))
                        {
                            DataHubConnectionController.Instance.SetSessionProperties(sessionTestId);
                        }
                    }
                        break;
                    case (int)TestCommandType.CheckHttpSessionIntegrity:
                    {
                        // Defaults to checking all properties. An empty parameter keeps true, but
                        // a non-empty value other than "true" or "false" makes TryParse write
                        // false, so "x" passes false.
                        var checkAllSessionProperties = true;
                        if (!string.IsNullOrEmpty(parameter))
                        {
                            bool.TryParse(parameter, out checkAllSessionProperties);
                        }
                        DataHubConnectionController.Instance.CheckHttpSessionIntegrity(checkAllSessionProperties);
                    }
                        break;
                    case (int)TestCommandType.TestResetSessionCommand:
                        {
                            var interval = 0;
                            if (!string.IsNullOrWhiteSpace(parameter))
                            {
                                int.TryParse(parameter, out interval);
                            }

                            // An empty, unparsable, zero or negative parameter gives a 10-second
                            // interval. The value only matters when StartStopResetSessionTest
                            // first creates its timer, and issuing this command again stops the
                            // running test.
                            if (interval <= 0)
                            {
                                interval = 10;
                            }

                            StartStopResetSessionTest(interval);
                        }
                        break;
                    case (int)TestCommandType.TestReopenCurrentPageCommand:
                        {
                            var interval = 0;
                            if (!string.IsNullOrWhiteSpace(parameter))
                            {
                                int.TryParse(parameter, out interval);
                            }

                            // Same parameter handling as the reset-session case, with a 30-second
                            // default for the reopen timer.
                            if (interval <= 0)
                            {
                                interval = 30;
                            }

                            StartStopReopenCurrentPageTest(interval);
                        }
                        break;
                    case (int)TestCommandType.ShowCurrentPagePageDataProperty:
                    {
                        // When there is no current page, an empty string is shown after the label.
                        ShowMessageBox("PageData for ViewModel.CurrentPage: " + (ViewModel.CurrentPage == null ? String.Empty : ViewModel.CurrentPage.PageData));
                        break;
                    }
                    case (int)TestCommandType.IdentifyAllParametersWithNullTargetPathMemberType:
                        // Flattens the elements as ConfirmAllParametersInitiallyBound does: every
                        // element, nested ones included, to its config, its categories and their
                        // parameters. Here the counts are shown in a message instead of traced.
                        var allElements = DrawingSurface.GetAllDynamicElements(false, false);
                        var allParameters = allElements
                            .Select(de => de.EditableObjectConfig)
                            .SelectMany(ec => ec.ParameterCategories)
                            .SelectMany(pc => pc.Parameters)
                            .ToList();
                        var allParametersWithNullTargetPathMemberType = allParameters
                            .Where(p => p.TargetPathMemberType == null)
                            .ToList();
                        string message = string.Format("Total Elements: {0}\nTotal Parameters: {1}\nParameters with null TargetPathMemberType: {2}",
                            allElements.Count, allParameters.Count, allParametersWithNullTargetPathMemberType.Count);
                        ShowMessageBox(message);
                        break;
                    case (int)TestCommandType.TestMainThreadUnhandledException:
                        TestMainThreadUnhandledException();
                        break;
                    case (int)TestCommandType.TestBackgroundThreadUnhandledException:
                        TestBackgroundThreadUnhandledException();
                        break;


                    // Numbers with no matching case are reported in a message rather than ignored.
                    default:
                        ShowMessageBox(string.Format("Unexpected commandNumber ({0})", commandNumber));
                        break;
                }
            }
            else
            {
                // Text commands are matched in lowercase, so "GetOBK" and "getobk" both run; any
                // second part is ignored here.
                switch (parts[0].ToLower())
                {
                    case "getobk":
                        {
                            // The key is derived from the current branding data and shown in a
                            // text-box dialog.
                            string oemBrandingKey = Branding.GetOemKeyFromBranding(ViewModel.BrandingData);
                            ShowPopupDialog("OEM Branding Key", "Use this hash for the OemKey property in the Branding.xml file.",
                                null, DialogIconType.Information, DialogContentType.TextBox, oemBrandingKey, DialogButtons.OK, true);
                            break;
                        }

                    case "showsessioninfo":
                        {
                            string fullname = null;
                            // A name suffix is built only when a first or last name is set. Trim
                            // drops the joining space when one of them is empty, so a first name
                            // alone gives " (First)". With both empty, fullname stays null and the
                            // concatenation below adds nothing after Identity.
                            if (!string.IsNullOrEmpty(PermissionManagement.UserProfile.FirstName.Value) || !string.IsNullOrEmpty(PermissionManagement.UserProfile.LastName.Value))
                            {
                                fullname = " (" + (PermissionManagement.UserProfile.FirstName.Value + " " + PermissionManagement.UserProfile.LastName.Value).Trim() + ")";
                            }

                            string line1 = string.Format("{0}: \t{1}", ResourceManagerHelper.GetResourceTextString(DataHubConnectionController.Instance.IsConnected ? "KEYWORD_Connected" : "KEYWORD_Disconnected"), DataHubConnectionController.CreateDynamicURL(string.Empty));
                            // Both SIDs print "null" whenever HttpSession is null, even though
                            // OriginalHttpSessionId is read from the controller itself.
                            string line2 = string.Format("Current SID: \t{0}\nOriginal SID: \t{1}", DataHubConnectionController.Instance.HttpSession != null ? DataHubConnectionController.Instance.HttpSession.SessionId.ToString() : "null", DataHubConnectionController.Instance.HttpSession != null ? DataHubConnectionController.Instance.OriginalHttpSessionId.ToString() : "null");
                            string line3 = string.Format("IP Address: \t{0}", DataHubConnectionController.Instance.HttpSession != null ? DataHubConnectionController.Instance.HttpSession.IPAddress : "null");

                            var sb = new StringBuilder();
                            sb.AppendLine(PermissionManagement.UserProfile.Identity + fullname);
                            sb.AppendLine(line1);
                            sb.AppendLine(line2);
                            sb.AppendLine(line3);

                            ShowPopupDialog("Session Information", "Properties of the current session:",
                                null, DialogIconType.Information, DialogContentType.TextBlock, sb.ToString(), DialogButtons.OK, true);
                            break;
                        }

                    default:
                        // Unknown text is echoed back in its lowercased form.
                        ShowMessageBox(string.Format("Unexpected commandText ({0})", parts[0].ToLower()));
                        break;
                }
            }
        }

        /// <summary>
        /// Fills m_PageSwitchTestPageNames with the full names of the load-test pages and returns
        /// whether at least one was found.
        /// </summary>
        private bool SetPageSwitchList()
        {
            m_PageSwitchTestPageNames = new List<string>();

            // The pattern is unanchored and case-insensitive, so any folder whose path contains
            // "/Load Testing" matches, subfolders such as "/Load Testing/Sub" included.
            m_PageSwitchTestPageNames.AddRange(m_AllPages.Where(x => Regex.IsMatch(x.Folder, "/Load Testing(/)?", RegexOptions.IgnoreCase)).Select(x => x.FullName));

            return m_PageSwitchTestPageNames.Count > 0;
        }

        /// <summary>
        /// Opens the next page in m_PageSwitchTestPageNames on each tick and advances the index.
        /// With three pages, ticks open pages 0, 1 and 2. The fourth tick finds the index at 3 and
        /// resets it to 0; while m_PageSwitchTestShowNewPageAfterEachCycle is set, it creates a
        /// default page, forces a full collection and returns without opening a page. The fifth
        /// tick opens page 0 again.
        /// </summary>
        private void PageSwitchTestTimer_Tick(object sender, EventArgs e)
        {
            // Sanity
            if (m_PageSwitchTestIndex < 0)
            {
                // LoadTestBegin does not reset the index, so these checks bring a carried-over
                // value back inside the current list.
                m_PageSwitchTestIndex = 0;
            }

            if (m_PageSwitchTestIndex >= m_PageSwitchTestPageNames.Count)
            {
                m_PageSwitchTestIndex = 0;

                if (m_PageSwitchTestShowNewPageAfterEachCycle)
                {
                    var createPageCommand = new CreateDefaultPageCommand();
                    createPageCommand.Execute(null);

                    SayMessage("PageSwitchTest: GC.Collect started");

                    // This is the only way we (as of yet) can test the memory usage of the program. By forcing the GC to run, and if applicable, force finalizers to run
                    // too, we can see if a growing amount of memory is being leaked.
                    GC.Collect(2, GCCollectionMode.Forced, blocking: true);
                    // Collecting, waiting for finalizers, then collecting again also frees objects
                    // that were only kept alive until their finalizers ran.
                    GC.WaitForPendingFinalizers();
                    GC.Collect(2, GCCollectionMode.Forced, blocking: true);

                    SayMessage("PageSwitchTest: GC.Collect completed");
                    return;
                }
            }

            var openPageCommand = new OpenPageCommand();
            // Relies on a non-empty list; LoadTestBegin only starts the timer after
            // SetPageSwitchList returned true.
            openPageCommand.Execute(m_PageSwitchTestPageNames[m_PageSwitchTestIndex]);
            m_PageSwitchTestIndex++;
        }
        /// <summary>
        /// Traces an error only when some parameter of any element, nested ones included, has a
        /// null TargetPathMemberType. The counts are the same as in the
        /// IdentifyAllParametersWithNullTargetPathMemberType command; when every parameter has a
        /// type, nothing is written.
        /// </summary>
        private void ConfirmAllParametersInitiallyBound()
        {
            var allElements = DrawingSurface.GetAllDynamicElements(false, false);
            var allParameters = allElements
                .Select(de => de.EditableObjectConfig)
                .SelectMany(ec => ec.ParameterCategories)
                .SelectMany(pc => pc.Parameters)
                .ToList();
            var allParametersWithNullTargetPathMemberType = allParameters
                .Where(p => p.TargetPathMemberType == null)
                .ToList();
            if (allParametersWithNullTargetPathMemberType.Count > 0)
            {
                Trace.TraceError(string.Format("Total Elements: {0}\nTotal Parameters: {1}\nParameters with null TargetPathMemberType: {2}",
                    allElements.Count, allParameters.Count, allParametersWithNullTargetPathMemberType.Count));
            }

        }

        private void TestClearCollectionsForMemoryLeakTest()
        {
            // This test function will go through all your collections, and if they are new created for every iteration of a process used in a loop, you'll see the memory grow out of control.
            // These collections are cleared in the functions that create them right now.

            m_MessageLog.Clear();

            Trace.ClearTraceLogListItems();

            ScriptHelper.ClearDebugLog();

            DynamicElement.ClearElementDefinitionCache();

            // The element definition cache is cleared before the control list is read again, so
            // m_AllControls and the refreshed list come from a new GetControls call.
            m_AllControls = DynamicElement.GetControls();
            RefreshControlList();
        }

        /// <summary>
        /// Runs both serializers on sample data and discards every result, so an exception from
        /// either one leaves this method. As a side effect, PropertyEditorHelper.ListOfImages is
        /// replaced with the three sample paths.
        /// </summary>
        private void SerializeTestObjects()
        {
            // Brush
            Brush brush = MenuBar.Background;
            brush.XMLSerialize<Brush>();

            // string[]
            string[] images = { "Images/Car1.png", "Images/Wind_Turbine4.png", "Images/Silverlight.jpg" };
            PropertyEditorHelper.ListOfImages = images;

            var mySerializer = new XmlSerializer(typeof(string[]));
            var myWriter = new StringWriter(new StringBuilder());
            try
            {
                mySerializer.Serialize(myWriter, images);
            }
            finally
            {
                // Disposal sits in finally so the writer is released even when Serialize throws.
                myWriter.Dispose();
            }
        }

        private void TestPerformanceOfUpdateAllFrameworkElementsForCommandState(string count)
        {
            string functionName = "UpdateAllFrameworkElementsForCommandState";
            int iterations = 10;
            int.TryParse(count, out iterations);
            var start = DateTime.Now;
            var end = DateTime.Now;

            string message = string.Format("Called function:\n\t{0}\n\t{1} times\n\t{2}", functionName, iterations, end.Subtract(start).ToString());

            ShowMessageBox("Performance Test", message);
        }

        private void TestPerformanceOfRebindAllControls(string count)
        {
            string functionName = nameof(EditCanvas.RebindAllControls);
            int iterations = 10;
            // If count does not parse, TryParse sets iterations to 0 and replaces the 10. An empty
            // parameter therefore runs the loop zero times and reports 0 calls.
            int.TryParse(count, out iterations);
            var start = DateTime.Now;
            for (int k = 0; k < iterations; k++)
            {
                DrawingSurface.RebindAllControls();
            }
            // Elapsed time is the difference of two DateTime.Now readings, printed as a TimeSpan
            // such as 00:00:01.2345678.
            var end = DateTime.Now;

            string message = string.Format("Called function:\n\t{0}\n\t{1} times\n\t{2}", functionName, iterations, end.Subtract(start).ToString());

            ShowMessageBox("Performance Test", message);
        }

        /// <summary>
        /// Brings a control configuration up to its control's current version. No control needs it at
        /// present (symbols of the earlier versions are upgraded as the drawing surface places them),
        /// so the configuration stays as it is; the step is kept for later upgrades.
        /// </summary>
        private void PerformDynamicControlsUpgrade(EditableObjectConfig config, bool force)
        {
            Trace.TraceVerbose(string.Format("No configuration upgrade is defined for {0}.", config.ControlID));
        }

        private void TestEnumerateFontFamily()
        {
            // Builds a FontFamily by name and discards it.
            var fontFamily = new FontFamily("Georgia");
        }
        
        /// <summary>
        /// Times repeated property-explorer updates for the current selection
        /// (m_DrawingSurfaceSelectedControl and m_AllSelections). Parameter handling and the report
        /// format are the same as in TestPerformanceOfRebindAllControls, including zero iterations
        /// when the count does not parse.
        /// </summary>
        private void TestUpdatePropertyExplorerForSelection(string count)
        {
            string functionName = nameof(UpdatePropertyExplorerForSelection);
            int iterations = 10;
            int.TryParse(count, out iterations);
            var start = DateTime.Now;
            for (int k = 0; k < iterations; k++)
            {
                UpdatePropertyExplorerForSelection(m_DrawingSurfaceSelectedControl, m_AllSelections);
            }
            var end = DateTime.Now;

            string message = string.Format("Called function:\n\t{0}\n\t{1} times\n\t{2}", functionName, iterations, end.Subtract(start).ToString());

            ShowMessageBox("Performance Test", message);
        }

        /// <summary>
        /// Toggles testing the SID reset counter. A timer is started, and when the timer ticks the SessionId is checked
        /// to make sure it has changed. If not, a counter is incremented for each tick the SessionId has not changed
        /// </summary>
        /// <param name="interval">The interval of the timer in seconds</param>
        private void StartStopResetSessionTest(int interval = 10 /* seconds*/)
        {
            // m_ResetSessionTestIsRunning is flipped at the end, so calls alternate between
            // stopping and starting; stopping writes back the ShowConnectionStatusText value saved
            // at start.
            if (m_ResetSessionTestIsRunning)
            {
                Valrotia.DataHubWebView.Literals.Configuration.UI.DataHubWebViewMain.ShowConnectionStatusText = m_SavedShowConnectionStatusText;
                m_ResetSessionTestTimer?.Stop();
            }
            else
            {
                // The setting is saved before being forced to true, and the stop branch restores
                // the saved value.
                m_SavedShowConnectionStatusText = Valrotia.DataHubWebView.Literals.Configuration.UI.DataHubWebViewMain.ShowConnectionStatusText;
                Valrotia.DataHubWebView.Literals.Configuration.UI.DataHubWebViewMain.ShowConnectionStatusText = true;

                // The timer and its handler are created only once. Later starts reuse them, so the
                // interval given on the first start stays in effect and the counters keep
                // accumulating across runs.
                if (m_ResetSessionTestTimer == null)
                {
                    m_ResetSessionTestTimer = new DispatcherTimer();
                    m_ResetSessionTestTimer.Interval = TimeSpan.FromSeconds(interval);
                    m_ResetSessionTestTimer.Tick += (o, e) =>
                        {
                            m_ResetSessionTestTimerTicks++;
                            // The check runs before this tick's reset, so it sees the session left
                            // by the previous tick's request; a null session or an empty Guid is
                            // not counted. After three ticks with two observed changes, the
                            // message reads '3 ticks, 3 reset requests, 2 new SessionIds'.
                            if (DataHubConnectionController.Instance.HttpSession != null && DataHubConnectionController.Instance.HttpSession.SessionId != Guid.Empty && DataHubConnectionController.Instance.HttpSession.SessionId != m_ResetSessionTestPreviousSessionId)
                            {
                                m_ResetSessionTestSessionIdCount++;
                            }

                            // Reset the session
                            ResetSessionCommand resetSessionCommand = new ResetSessionCommand();
                            // Every tick requests one reset, whether or not the SID changed.
                            resetSessionCommand.Execute(true);

                            m_ResetSessionTestRequestsToResetSessionCommand++;

                            string message = string.Format("Reset Session Test: {0} ticks, {1} reset requests, {2} new SessionIds", m_ResetSessionTestTimerTicks, m_ResetSessionTestRequestsToResetSessionCommand, m_ResetSessionTestSessionIdCount);
                            SayMessage(message);
                        };
                }

                m_ResetSessionTestTimer.Start();
            }

            m_ResetSessionTestIsRunning = !m_ResetSessionTestIsRunning;
        }

        /// <summary>
        /// Toggles testing the page reloader. This can be used to determine if there are memory leaks caused by reloading the same page over and over again.
        /// </summary>
        /// <param name="interval">The interval of the timer in seconds</param>
        private void StartStopReopenCurrentPageTest(int interval = 30 /* seconds*/)
        {
            // Toggles like StartStopResetSessionTest: the flag flipped at the end decides whether
            // the next call stops or starts the timer.
            if (m_ReopenCurrentPageTestIsRunning)
            {
                m_ReopenCurrentPageTestTimer?.Stop();
            }
            else
            {
                // Only the loaded-page counter is reset on start; the tick and request counters
                // carry over from earlier runs.
                m_ReopenCurrentPageTestPagesLoaded = 0;

                // The timer, its interval and both handlers are set up once; later starts reuse
                // them with the first interval.
                if (m_ReopenCurrentPageTestTimer == null)
                {
                    m_ReopenCurrentPageTestTimer = new DispatcherTimer();
                    m_ReopenCurrentPageTestTimer.Interval = TimeSpan.FromSeconds(interval);
                    // This PageLoadComplete handler is never removed, so loads that happen while
                    // the test is stopped are counted too, until the next start resets the
                    // counter. Comparing pages loaded with reopen requests in the message shows
                    // how many requests ended in a completed load.
                    DrawingSurface.PageLoadComplete += (o, e) =>
                        {
                            m_ReopenCurrentPageTestPagesLoaded++;
                        };
                    m_ReopenCurrentPageTestTimer.Tick += (o, e) =>
                        {
                            m_ReopenCurrentPageTestTimerTicks++;
                            var reopenCurrentPageCommand = new ReopenCurrentPageCommand();
                            reopenCurrentPageCommand.Execute(null);

                            m_ReopenCurrentPageTestRequestsToReopenCurrentPageCommand++;

                            string message = string.Format("Reopen Current Page Test: {0} ticks, {1} requests to reopen, {2} pages loaded", m_ReopenCurrentPageTestTimerTicks, m_ReopenCurrentPageTestRequestsToReopenCurrentPageCommand, m_ReopenCurrentPageTestPagesLoaded);
                            SayMessage(message);
                        };
                }

                m_ReopenCurrentPageTestTimer.Start();
            }

            m_ReopenCurrentPageTestIsRunning = !m_ReopenCurrentPageTestIsRunning;
        }

        private void TestLogAutoPurge()
        {
            // Create a dispatch timer to keep add something to the log file
            m_TestLogAutoPurgeTimer = new DispatcherTimer();
            // Each call creates and starts a new timer and overwrites m_TestLogAutoPurgeTimer
            // without stopping the earlier one, so two calls write two pairs of lines every 10
            // seconds.
            m_TestLogAutoPurgeTimer.Interval = TimeSpan.FromSeconds(10);
            m_TestLogAutoPurgeTimer.Tick += TestLogAutoPurgeTimer_Tick;
            m_TestLogAutoPurgeTimer.Start();
        }

        private void TestLogAutoPurgeTimer_Tick(object sender, EventArgs e)
        {
            // Two information lines are traced per tick, so the log keeps growing while the timer
            // runs.
            Trace.TraceInformation("Testing Log AutoPurge: *** UpdateAllFrameworkElementsForCommandState()");
            Trace.TraceInformation("Testing Log AutoPurge: *** End");
        }

        private void TestMainThreadUnhandledException()
        {
            string caption = "This tests the Application_UnhandledException event handler and WebView's ability to gracefully handle unexpected errors. You should see a dialog notification for an unhandled exception on the main UI thread.";
            string title = "TEST: Unhandled Exceptions";
            // Only shows the explanatory dialog; this method itself raises no exception.
            ShowPopupDialogAsync(title, caption);
        }

        private void TestBackgroundThreadUnhandledException()
        {
            string caption = "This tests the Application_UnhandledException event handler and WebView's ability to gracefully handle unexpected errors. About 5 seconds after clicking OK, you should see a dialog notification for an unhandled exception on a background thread.";
            string title = "TEST: Unhandled Exceptions";
            // Same as the main-thread test apart from the caption; no exception is raised here.
            ShowPopupDialogAsync(title, caption);
        }
        #endregion

        //--------------------------------------------------------------------------------------------------------------
        // Functions dealing with files

        #region File Functions

        private bool FileNew(bool checkPermission = true, FileNewOverrideFlags overrideFlags = FileNewOverrideFlags.None)
        {
            // Passing null for the platforms makes the full overload fall back to
            // "Silverlight|WPF".
            return FileNew(checkPermission, null, overrideFlags);
        }

        /// <summary>
        /// Empties all the collections on the page, and sets the page back to default values. If a user isn't logged in, it warns the user that the log in status will change.
        /// </summary>
        public bool FileNew(bool checkPermission, string mustSupportPlatforms, FileNewOverrideFlags overrideFlags = FileNewOverrideFlags.None)
        {
            // The gate needs EditPage together with CreateControl or CreatePage on any path;
            // passing checkPermission as false skips it. When the gate fails, nothing changes and
            // false is returned. Skipping it does not skip the EditPage check further down.
            if ((PermissionManagement.HasWebPermissionForAnyPath(Literals.Security.Permissions.Web.DesignMode.EditPage) &&
                (PermissionManagement.HasWebPermissionForAnyPath(Literals.Security.Permissions.Web.DesignMode.CreateControl) ||
                PermissionManagement.HasWebPermissionForAnyPath(Literals.Security.Permissions.Web.DesignMode.CreatePage))) ||
                !checkPermission)
            {
                // Create a new InterfaceLayout
                ViewModel.CurrentInterfaceLayout = new InterfaceLayout();
                // The new layout is owned by the connected user and starts at the drawing
                // surface's current zoom.
                ViewModel.CurrentInterfaceLayout.Owner = DataHubConnectionController.Instance.FullUsername;
                ViewModel.CurrentInterfaceLayout.Zoom = DrawingSurface.GetCurrentZoomScale();
                if (String.IsNullOrEmpty(mustSupportPlatforms))
                {
                    mustSupportPlatforms = "Silverlight|WPF";
                }

                // The pipe-separated list is parsed into platform entries, and each one is added
                // to the layout's PlatformSupport.
                InterfaceLayoutPlatform.StringToPlatformSupport(mustSupportPlatforms).ToList().ForEach(p => { ViewModel.CurrentInterfaceLayout.PlatformSupport.Add(p); });

                // With UseCurrentPagePropertiesForNewPage on, the new page copies the open page's
                // canvas properties unless they are uninitialized or
                // UseUserDefaultCanvasProperties is passed; every other path uses the user
                // defaults.
                if (Valrotia.DataHubWebView.Literals.Configuration.UI.DrawingSurface.UseCurrentPagePropertiesForNewPage)
                {
                    if (ViewModel.CurrentCanvasProperties.IsInitialized() && !overrideFlags.HasFlag(FileNewOverrideFlags.UseUserDefaultCanvasProperties))
                    {
                        DrawingSurface.CopyCanvasPropertiesToPageConfig(ViewModel.CurrentCanvasProperties, ViewModel.CurrentInterfaceLayout);
                    }
                    else
                    {
                        // User defaults are read lazily from the drawing surface the first time
                        // they are needed and kept on the ViewModel for later new pages.
                        if (!ViewModel.UserDefaultCanvasProperties.IsInitialized())
                        {
                            ViewModel.UserDefaultCanvasProperties = DrawingSurface.GetCanvasProperties();
                        }

                        DrawingSurface.CopyCanvasPropertiesToPageConfig(ViewModel.UserDefaultCanvasProperties, ViewModel.CurrentInterfaceLayout);
                    }
                }
                else
                {
                    if (!ViewModel.UserDefaultCanvasProperties.IsInitialized())
                    {
                        ViewModel.UserDefaultCanvasProperties = DrawingSurface.GetCanvasProperties();
                    }

                    DrawingSurface.CopyCanvasPropertiesToPageConfig(ViewModel.UserDefaultCanvasProperties, ViewModel.CurrentInterfaceLayout);
                }

                bool allowEditInMyFolder = PermissionManagement.HasWebPermission(Literals.Security.Permissions.Context.My, Literals.Security.Permissions.Web.DesignMode.EditPage)
                    && PermissionManagement.HasWebPermission(Literals.Security.Permissions.Context.My, Literals.Security.Permissions.Web.DesignMode.SavePage);      // if newly created page cannot be saved to the configured share (Retransmit), it should be saved to 'My' folder. 

                // The context switches to My when the current context lacks edit or save
                // permission, and also whenever My allows both, so a user with edit and save
                // rights in My always starts new pages there.
                if (!(PermissionManagement.HasWebPermission(Literals.Security.Permissions.Web.DesignMode.EditPage) && PermissionManagement.HasWebPermission(Literals.Security.Permissions.Web.DesignMode.SavePage)) || allowEditInMyFolder)
                {
                    SetPermissionContext(Literals.Security.Permissions.Context.My);
                }

                // Create the PageConfig (much like the old document). This will have to change for multi-doc support.
                ViewModel.CurrentPage = new PageConfig { InterfaceLayout = ViewModel.CurrentInterfaceLayout, Owner = ViewModel.CurrentInterfaceLayout.Owner };

                SetApplicationTitle();

                // Called only after CurrentPage is assigned, so the page info describes the new
                // page.
                ViewModel.PageInfo.UpdatePageInfo(ViewModel.CurrentPage, true);

                // An empty or null PageName shows the localized untitled text as the document
                // title.
                pageDocument.Title = string.IsNullOrEmpty(ViewModel.CurrentPage.PageName) ? ResourceManagerHelper.GetResourceTextString("PAGEPROPERTY_UntitledPageText") : ViewModel.CurrentPage.PageName;

                if (overrideFlags.HasFlag(FileNewOverrideFlags.SelectPageExplorer))
                {
                    // The COMMAND_ViewPageExplorer command held in savePageCommand runs only when
                    // its CanExecute allows it.
                    var savePageCommand = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ViewPageExplorer"] as WebViewCommand;
                    if (savePageCommand.CanExecute(null))
                    {
                        savePageCommand.Execute(null);
                    }
                }

                if (overrideFlags.HasFlag(FileNewOverrideFlags.UseHtmlBackground))
                {
                    // Set before ApplyInterfaceLayoutToDrawingSurface, so the applied layout
                    // already carries the HTML background.
                    ViewModel.CurrentInterfaceLayout.RunModeBackground = RunModeBackground.UseHtmlBackground;
                }

                // Load the interface in the drawing canvas
                ApplyInterfaceLayoutToDrawingSurface(ViewModel.CurrentInterfaceLayout, DrawingSurface);

                SetBannerPages();

                // reset control selection.
                if (m_AllSelections != null)
                {
                    // The previous page's selection is dropped so no elements from it stay
                    // selected on the new page.
                    m_AllSelections.Clear();
                }

                // Certain EditorModes have UpdateDataPoints disabled
                EnableOrDisableDataPointUpdatesBasedOnEditorMode();

                // Reached even when checkPermission was false. The new page is still created and
                // true is returned, but without EditPage the user is told (unless running silently
                // in run or kiosk mode) and design mode drops to run mode.
                if (!PermissionManagement.HasWebPermission(Literals.Security.Permissions.Web.DesignMode.EditPage))
                {
                    // The permission-denied message is not shown in run or kiosk mode when the
                    // application is set to run silently. In design mode it is always shown.
                    if (!((ViewModel.CurrentEditorMode == EditorModes.Run || ViewModel.CurrentEditorMode == EditorModes.Kiosk) && IsConfiguredToRunSilently))
                    {
                        ShowMessageBox(ResourceManagerHelper.GetResourceTextString("TITLE_PermissionDenied"),
                            ResourceManagerHelper.GetResourceTextString("CAPTION_NoEditPagePermission"), icon: DialogIconType.Error);
                    }

                    // Without edit permission, design mode falls back to run mode.
                    if (ViewModel.CurrentEditorMode == EditorModes.Design)
                    {
                        SetEditorMode(EditorModes.Run);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Open a dialog for the user to select a file to upload.
        /// </summary>
        /// <param name="contentFolder">The type of the content being uploaded.</param>
        /// <param name="contentItemType">The type of the content being uploaded.</param>
        public void PromptUserToSelectFileForUpload(ContentFolder contentFolder, ContentItemType contentItemType)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            // Create filter by contentItemType
            bool isBinaryFile = false;

            // Page and Script files are read as text, Image and Media files as binary. Control
            // throws NotImplementedException before the dialog opens; the throw is outside the try
            // below, so it reaches the caller. Any other ContentItemType leaves the filter unset
            // and uploads as text.
            switch (contentItemType)
            {
                case ContentItemType.Page:
                    openFileDialog.Filter = "Page Files (*.xml)|*.xml";
                    isBinaryFile = false;
                    break;
                case ContentItemType.Control:
                    openFileDialog.Filter = "Control Files (*.xml, *.xaml)|*.xml;*.xaml";
                    isBinaryFile = false;
                    throw new NotImplementedException("Currently, only Image and Media files can be uploaded.");
                case ContentItemType.Image:
                    openFileDialog.Filter = "Image Files (*.jpg, *.jpeg, *.png)|*.jpg;*.jpeg;*.png";
                    isBinaryFile = true;
                    break;
                case ContentItemType.Media:
                    openFileDialog.Filter = "Media Files (*.mpg, *.mpeg, *.mp3, *.mp4, *.wma, *.wmv, *.asx, *.aac)|*.mpg;*.mpeg;*.mp3;*.mp4;*.wma;*.wmv;*.asx;*.aac";
                    isBinaryFile = true;
                    break;
                case ContentItemType.Script:
                    openFileDialog.Filter = "S# Script Files (*.ss)|*.ss";
                    isBinaryFile = false;
                    break;
            }

            openFileDialog.FilterIndex = 1;
            // Several files can be chosen; they are uploaded one after another in the order the
            // dialog returns them.
            openFileDialog.Multiselect = true;

            try
            {
                // Open the dialog and process the results
                if (openFileDialog.ShowDialog() == true && openFileDialog.FileName != null)
                {
                    // Upload
                    foreach (string fileName in openFileDialog.FileNames)
                    {
                        // UploadFileAsText catches and reports its own errors, so a failed text
                        // file does not stop the remaining ones.
                        FileInfo fileInfo = new FileInfo(fileName);
                        if (isBinaryFile)
                        {
                            UploadFileAsBinary(contentItemType, contentFolder, fileInfo);
                        }
                        else
                        {
                            UploadFileAsText(contentItemType, contentFolder, fileInfo);
                        }
                    }
                }
            }
            catch (SecurityException)
            {
                // Any exception from the dialog or a binary upload ends the loop silently; files
                // after the failing one are not uploaded and no message is shown.
                return;
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Reads the whole file into a string and sends it with UploadContentItem under the file's
        /// name. StreamReader(Stream) detects the encoding from a byte-order mark and otherwise
        /// reads UTF-8.
        /// </summary>
        private void UploadFileAsText(ContentItemType contentItemType, ContentFolder contentFolder, FileInfo fileInfo)
        {
            Stream fileStream;
            StreamReader reader;
            string content = null;

            try
            {
                fileStream = fileInfo.OpenRead();
                using (reader = new StreamReader(fileStream))
                {
                    // A file longer than int.MaxValue bytes is reported and not read, so content
                    // stays null and nothing is uploaded.
                    if (fileInfo.Length > int.MaxValue)
                    {
                        // This should never happen (unless the read is somehow initialized wrong)
                        string caption = string.Format("Upload {0}", contentItemType.ToString());
                        string message = string.Format("File '{0}' is too large to upload.", fileInfo.Name);
                        ShowMessageBox(caption, message, icon: DialogIconType.Warning);
                    }
                    else
                    {
                        content = reader.ReadToEnd();
                    }

                    // An empty file yields an empty string and is skipped without a message.
                    if (content != null && content.Length > 0)
                    {
                        DataHubConnectionController.Instance.UploadContentItem(contentItemType, contentFolder, null, fileInfo.Name, content);
                    }
                }

                // Disposing the reader at the end of the using block already closes the stream, so
                // this Close acts on a stream that is already closed.
                fileStream.Close();
            }
            catch (Exception e)
            {
                // Open, read and upload errors are traced and shown under the localized error
                // title; the caller sees no exception.
                Trace.TraceError(e.Message);
                ShowMessageBox(ResourceManagerHelper.GetResourceTextString("LABEL_MessageSeverityError"), e.Message, icon: DialogIconType.Error);
            }
        }
        #endregion
    }
}
