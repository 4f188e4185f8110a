/*
 * Hosts the Silverlight application: the constructor subscribes the startup, exit and
 * unhandled-exception handlers. Startup generates keys and sets the invariant culture. It then
 * takes default host and port from the hosting page's URI and parses each init parameter into
 * static DataHubConnection and InitParamSettings values. Warnings and errors found while parsing
 * are only collected at first. They are traced and shown as dialogs after the root visual exists,
 * because the dialogs need the main window. Unhandled and binding-validation errors are moved onto
 * the UI dispatcher, traced, and then shown in a dialog, or thrown into the browser page as a
 * script error when there is no main window yet. Exit saves user settings and resets the HTTP
 * session.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Resources;

using Scripting.SSharp.Runtime;

using Trace = Valrotia.DataHubWebView.Diagnostics.Trace;

namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// Application main class controlling the overall application
	/// and acting as a host for all other functional classes.
	/// </summary>
	[Promote(false)]
	public partial class App : Application
	{
		#region Public Fields

		public string TraceLogFilenamePrefix;

		#endregion

		#region Private Fields

		/// <summary>
		/// Startup messages are collected here while parsing and drained at the end of
		/// Application_Startup. Entries in this list are only traced; the next two lists are also
		/// shown as Warning and Error dialogs.
		/// </summary>
		private List<string> m_StartupParameterWarningsNoDialog = new List<string>();
		private List<string> m_StartupParameterWarnings = new List<string>();
		private List<string> m_StartupParameterErrors = new List<string>();

		#endregion

		/// <summary>
		/// Application constructor.
		/// </summary>
		public App()
		{
			this.Startup += this.Application_Startup;
			this.Exit += this.Application_Exit;

			this.UnhandledException += this.Application_UnhandledException;

			InitializeComponent();
		}

		/// <summary>
		/// Asynchronously handles a Binding Validation error by displaying a message dialog.
		/// </summary>
		private void App_BindingValidationError(object sender, ValidationErrorEventArgs e)
		{
			// Handled is set before any re-dispatch, so the error counts as handled on the raising
			// thread even though processing is deferred.
			e.Handled = true;

			// When called off the dispatcher's thread, the handler queues itself onto that thread
			// with the same arguments and returns at once.
			if (!StaticDispatcher.CheckAccess())
			{
				StaticDispatcher.BeginInvoke(() => this.App_BindingValidationError(sender, e));
				return;
			}

			Trace.TraceError(e.Error.ToString(), true);

			// Get a reference to the main WebView application.
			DataHubWebViewMain mainWindow = DataHubWebViewMain.GetRootVisual();

			// Binding errors before the root visual exists cannot use a dialog, so they are thrown
			// into the browser page instead.
			if (mainWindow == null)
			{
				System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() => this.ReportErrorToDOM(e.Error.Exception));
				return;
			}

			if (mainWindow.IsTraceLoggingEnabled())
				return;    // No need to show pop-up if the error will be posted to the Trace.

			string caption = String.Format(ResourceManagerHelper.GetResourceTextString("TITLE_UnhandledException"), mainWindow.GetApplicationTitle());
			// Unlike the unhandled-exception path, the message uses the validation ErrorContent
			// rather than the exception's Message.
			string message = String.Format(ResourceManagerHelper.GetResourceTextString("TEXT_UnhandledException_NotLogged"), e.Error.Exception.GetType(), e.Error.ErrorContent);

			mainWindow.ShowMessageBox(message, caption, DialogIconType.Error, DialogButtons.OK);
		}

		/// <summary>
		/// Handles the startup event of the application.
		/// </summary>
		private void Application_Startup(object sender, StartupEventArgs e)
		{
			DataHubConnection.SecureHandshake.GenerateWebViewRsaKeys();

			// The thread culture is set before any parsing, so ToLower, Int32.TryParse and
			// String.Format below behave the same regardless of the user's locale.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

			MyCommands sharedCommands = new MyCommands();
			MyTextStrings sharedTextStrings = new MyTextStrings();

			Uri source = DataHubConnection.GetApplicationHostSource();

			// Uri.Port is -1 when the scheme has no known port, so the defaults stay unchanged
			// then. A page served on port 8080 sets DefaultWebPort to 8080 and DefaultHost to that
			// URI's host. Explicit host and webport parameters below override these values.
			if (source != null && source.Port > 0)
			{
				DataHubConnection.DefaultWebPort = source.Port;
				DataHubConnection.DefaultHost = source.Host;
			}

			if (!DataHubConnection.Current.IsCloudConfiguration)
			{
				// Always set to "Local" for local host. Will be overridden if different organization it specified in init params.
				DataHubConnection.DefaultOrganization = "Local";
			}

			// An empty set records an error that is only shown once the main window exists. The
			// loop below then has nothing to do.
			if (e.InitParams == null || e.InitParams.Count == 0)
			{
				string message = ResourceManagerHelper.GetResourceTextString("EX_InvalidOrEmptyInitParams");
				m_StartupParameterErrors.Add(message);
			}

			foreach (string startupParam in e.InitParams.Keys)
			{
				try
				{
					// Keys are lowercased and trimmed so matching ignores case and spacing: "
					// Web_Port" becomes "web_port" and is then handled by the deprecation step.
					string key = startupParam.ToLower().Trim();
					string value = e.InitParams[startupParam].Trim();
					int valueAsInt = 0;

					// Silverlight init params separate pairs with commas, so a comma inside a
					// value arrives escaped as %2C (either case). No other escape is decoded.
					value = Regex.Replace(value, "%2C", ",");
					value = Regex.Replace(value, "%2c", ",");

					// Deprecated parameter names containing underscores are reported and then handled by their current name.
					switch (key)
					{
						case "bottom_banner":
						case "branding_folder":
						case "data_protocol":
						case "disable_design_mode":
						case "disable_heartbeat_timer":
						case "disable_page_information_button":
						case "enable_banners":
						case "enable_browser_scripts":
						case "force_noninteractive_dialogs":
						case "freeze_screen_while_loading_page":
						case "full_login":
						case "hide_initialization_elements":
						case "hide_loading_page_message":
						case "left_banner":
						case "make_data_points_read_only":
						case "mapping_credential":
						case "organization_login":
						case "page_data":
						case "right_banner":
						case "run_silently":
						case "show_exit_confirmation":
						case "show_hidden_controls":
						case "start_in_run_mode":
						case "tcp_port":
						case "top_banner":
						case "use_full_screen_mode":
						case "use_https":
						case "use_kiosk_view":
						case "use_ssl":
						case "web_port":
						{
							// A deprecated name adds a warning dialog and loses its underscores
							// ("web_port" becomes "webport"). It then falls through to the second
							// switch, so it still takes effect.
							string errorMessage = String.Format(ResourceManagerHelper.GetResourceTextString("EX_DeprecatedStartupParameter"), key, value);
							m_StartupParameterWarnings.Add(errorMessage);
							key = key.Replace("_", null);
							break;
						}
					}

					// Boolean options are true only for "true" in any letter case. Any other text,
					// such as "yes", "1" or an empty value, gives false without a warning.
					switch (key)
					{
						case "disableheartbeattimer":
							// The parameter disables the timer, so the stored flag is inverted:
							// "true" turns the heartbeat off, and any other value leaves it on.
							DataHubConnection.EnableHeartbeatTimer = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) != 0;
							break;

						case "organizationlogin":
							InitParamSettings.ShowOrganizationLogin = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
							break;

						case "hideloadingpagemessage":
							InitParamSettings.HideLoadingPageMessageInRunMode = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
							break;

						case "startinrunmode":
							InitParamSettings.StartInRunMode = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
							break;

						case "host":
							DataHubConnection.DefaultHost = value;
							break;

						case "username":
							DataHubConnection.DefaultUsername = value;
							break;

						case "password":
							DataHubConnection.DefaultPassword = value;
							break;

						case "organization":
							// Outside a cloud configuration the organization stays "Local", and
							// this parameter is silently ignored.
							if (DataHubConnection.Current.IsCloudConfiguration)
								DataHubConnection.DefaultOrganization = value;
							break;

						case "dataprotocol":
							DataProtocols protocol;
							// Enum parsing ignores case. An unrecognized protocol or non-numeric
							// port leaves the previous default in place and adds no warning.
							if (Enum.TryParse(value, true, out protocol))
								DataHubConnection.DefaultDataProtocol = protocol;
							break;

						case "tcpport":
							if (Int32.TryParse(value, out valueAsInt))
								DataHubConnection.DefaultTcpPort = valueAsInt;
							break;

						case "webport":
							if (Int32.TryParse(value, out valueAsInt))
								DataHubConnection.DefaultWebPort = valueAsInt;
							break;

						// These recognized keys set nothing. Listing them keeps them from
						// triggering the unexpected-parameter warning.
						case "usessl":
							break;

						case "usehttps":
							break;

						case "disablepageinformationbutton":
							InitParamSettings.DisablePageInformationButton = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
							break;

						case "domains":
							// Empty segments are kept: "a;;b" yields three entries, the middle one
							// empty.
							InitParamSettings.DefaultDomains = value.Split(';');    // This will create a 1-element enumerable even if there are no semicolons.
							break;

						case "brandingfolder":
							InitParamSettings.BrandingFolder = value;
							break;

						case "enablebanners":
							InitParamSettings.EnableBannerFeatures = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
							break;

						case "enablebrowserscripts":
							InitParamSettings.EnableBrowserScripts = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
							break;

						case "freezescreenwhileloadingpage":
						{
							InitParamSettings.FreezeScreenWhileLoadingPageInRunMode = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
							break;
						}

						case "runsilently":
							InitParamSettings.RunSilentlyInRunMode = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
							break;

						case "showexitconfirmation":
							// Default is Automatic.
							LogoutConfirmationPrompt exitConfirmationSetting = LogoutConfirmationPrompt.Automatic;
							if (!Enum.TryParse(value, true, out exitConfirmationSetting))
							{
								string errorMessage = String.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedStartupParameterValue"), key, value);
								m_StartupParameterWarnings.Add(errorMessage);

								// Default to Automatic in this case.
								exitConfirmationSetting = LogoutConfirmationPrompt.Automatic;
							}
							InitParamSettings.ShowExitConfirmation = exitConfirmationSetting;
							break;

						case "usekioskview":
							InitParamSettings.UseKioskView = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
							break;

						case "usefullscreenmode":
							break;

						case "fulllogin":
							InitParamSettings.ShowFullLogin = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
							break;

						case "hideinitializationelements":
							InitParamSettings.HideInitializationElements = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
							break;

						case "pagedata":
							InitParamSettings.PageData = value;
							break;

						case "showhiddencontrols":
							InitParamSettings.ShowHiddenControlsInControlExplorer = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
							break;

						case "topbanner":
							InitParamSettings.DefaultTopBannerPageName = value;
							break;

						case "leftbanner":
							InitParamSettings.DefaultLeftBannerPageName = value;
							break;

						case "bottombanner":
							InitParamSettings.DefaultBottomBannerPageName = value;
							break;

						case "rightbanner":
							InitParamSettings.DefaultRightBannerPageName = value;
							break;

						case "page":
							InitParamSettings.DefaultPageName = value;
							break;

						case "mappingcredential":
							InitParamSettings.MappingCredential = value;
							break;

						case "disabledesignmode":
							InitParamSettings.DisableDesignMode = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
							break;

						case "forcenoninteractivedialogs":
							InitParamSettings.ForceNonInteractiveDialogsInRunMode = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
							break;

						case "makedatapointsreadonly":
							InitParamSettings.MakeDataPointsReadOnly = String.Compare(value, "true", StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
							break;

						// Warn against unexpected startup parameter.
						default:
						{
							// The warning reports the lowercased, trimmed key, with underscores
							// already removed if the key was deprecated.
							m_StartupParameterWarnings.Add(string.Format(ResourceManagerHelper.GetResourceTextString("EX_UnexpectedStartupParameter"), key, value));
							break;
						}
					}
				}
				catch (Exception xcp)
				{
					// A failure in one pair is recorded as an error, and the loop continues with
					// the next key.
					string message = String.Format("{0}: {1}", xcp.GetType().Name, xcp.Message);
					m_StartupParameterErrors.Add(message);
				}
			}

			// Instantiate the main window object and assign it to the root visual of this Application object.
			DataHubWebViewMain.SetRootVisual();

			// Binding validation errors are only routed to the handler once the root visual
			// exists, so errors raised earlier are not seen by it.
			DataHubWebViewMain.GetRootVisual().BindingValidationError += new EventHandler<ValidationErrorEventArgs>(App_BindingValidationError);

			foreach (string message in m_StartupParameterWarningsNoDialog)
				Trace.TraceWarning(message, true);

			// Warnings are traced and shown before errors. Each message gets its own dialog
			// request.
			foreach (string message in m_StartupParameterWarnings)
			{
				Trace.TraceWarning(message, true);
				AppHelper.GetApplication().RequestMessageDialog(this, message, Severity.Warning);
			}

			foreach (string message in m_StartupParameterErrors)
			{
				Trace.TraceError(message, true);
				AppHelper.GetApplication().RequestMessageDialog(this, message, Severity.Error);
			}
		}

		/// <summary>
		/// Handles the exit event of the application.
		/// </summary>
		private void Application_Exit(object sender, EventArgs e)
		{
			// Save user settings here.
			UserOptions.SaveUserSettings();

			DataHubConnection.Current.ResetHttpSession(false, true);
		}

		/// <summary>
		/// Unhandled exception handler for the Application class.
		/// </summary>
		private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
		{
			// Same deferral pattern as the binding handler. Handled is set first, so the runtime
			// does not treat the exception as fatal while the report waits on the dispatcher.
			e.Handled = true;

			if (!StaticDispatcher.CheckAccess())
			{
				StaticDispatcher.BeginInvoke(() => this.Application_UnhandledException(sender, e));
				return;
			}

			Exception xcpToReport = e.ExceptionObject;
			bool showDialog = true;

			// No dialog is shown for wrapped (XAML) exceptions.
			if (e.ExceptionObject.GetType().FullName.Contains("MS.Internal.WrappedException"))
			{
				showDialog = false;
				// For a wrapped exception the inner exception is traced and reported, and the
				// outcome becomes the "unrecoverable" path with no dialog.
				xcpToReport = e.ExceptionObject.InnerException;
			}

			// A layout cycle is still traced, but it takes the no-dialog path.
			if (e.ExceptionObject is LayoutCycleException)
				showDialog = false;

			// Reflection-invoked failures are unwrapped one level, so the trace and dialog show
			// the real cause, and the dialog is still shown.
			if ((e.ExceptionObject is TargetInvocationException) && (e.ExceptionObject.InnerException != null))
				xcpToReport = e.ExceptionObject.InnerException;

			// XAML exceptions raised while creating XAML objects or loading XAML styles are not reported here.
			if (xcpToReport is XamlParseException)
			{
				// Stack frames are searched only in Valrotia namespaces; a XAML parse error raised
				// under CreateXamlObject or LoadXamlStyle is dropped without a trace or dialog.
				System.Diagnostics.StackTrace stackTrace = new StackTrace();

				// Frames are walked from this handler outward, and the first matching method ends
				// the handler. The stack is captured here, so those methods are found only when
				// this handler runs on their call stack rather than after a dispatcher re-queue.
				for (int frameIndex = 0; frameIndex < stackTrace.FrameCount; frameIndex++)
				{
					MethodBase method = stackTrace.GetFrame(frameIndex).GetMethod();

					if (!method.DeclaringType.Namespace.StartsWith("Valrotia"))
						continue;

					if (method.Name.Contains("CreateXamlObject"))
						return;

					if (method.Name.Contains("LoadXamlStyle"))
						return;
				}
			}

			// Every exception that gets past the XAML filter is traced before any decision about a
			// dialog.
			Trace.TraceError(xcpToReport.ToString(), true);

			DataHubWebViewMain mainWindow = DataHubWebViewMain.GetRootVisual();	// Note: Null during Application_Startup().

			if (mainWindow == null)
			{
				// Without a main window there is no dialog to show, so the failure is also traced
				// and then raised as a browser script error.
				Trace.TraceError("Unable to get a handle to DataHubWebViewMain!", true);

				// Console error display alerts user that something unexpected happened.
				System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() => this.ReportErrorToDOM(xcpToReport));
				return;
			}

			string messageTitle = String.Format(ResourceManagerHelper.GetResourceTextString("TITLE_UnhandledException"), mainWindow.GetApplicationTitle());
			string messageText;
			DialogIconType iconType;

			// Three outcomes: no-dialog cases get the unrecoverable text with a Stop icon. Cases
			// with trace logging enabled get the logged text with an Error icon. All others get
			// the not-logged text with a Stop icon.
			if (!showDialog)
			{
				messageText = String.Format(ResourceManagerHelper.GetResourceTextString("TEXT_UnhandledException_Unrecoverable"), xcpToReport.GetType(), xcpToReport.Message);
				iconType = DialogIconType.Stop;
			}
			else if (mainWindow.IsTraceLoggingEnabled())
			{
				messageText = String.Format(ResourceManagerHelper.GetResourceTextString("TEXT_UnhandledException_Logged"), xcpToReport.GetType(), xcpToReport.Message);
				iconType = DialogIconType.Error;
			}
			else
			{
				messageText = String.Format(ResourceManagerHelper.GetResourceTextString("TEXT_UnhandledException_NotLogged"), xcpToReport.GetType(), xcpToReport.Message);
				iconType = DialogIconType.Stop;
			}

			if (!showDialog)
			{
				// Disable the exit confirmation to prevent unregistering of the site by the exception handler.
				mainWindow.DisableExitConfirmationBecauseOfException = true;
				return;
			}

			mainWindow.ShowMessageBoxAsync_OverrideRunSilently(messageText, messageTitle, iconType, DialogButtons.OK, null);
		}

		/// <summary>
		/// Informs the user that the application is closing and saves the user settings.
		/// </summary>
		private void MainWindow_Closing(object sender, ClosingEventArgs e)
		{
			// The closing notice is shown only out-of-browser and only when the close can still be
			// cancelled. Settings are saved in every case.
			if (Application.Current.IsRunningOutOfBrowser && e.IsCancelable)
			{
				DataHubWebViewMain mainWindow = DataHubWebViewMain.GetRootVisual();
				mainWindow.ShowMessageBox(ResourceManagerHelper.GetResourceTextString("CAPTION_ApplicationClosing"), mainWindow.GetApplicationTitle(), DialogIconType.Information, DialogButtons.OK);
			}

			UserOptions.SaveUserSettings();
		}

		/// <summary>
		/// Use window.eval to write an exception into the browser DOM.
		/// </summary>
		/// <param name="xcp"></param>
		private void ReportErrorToDOM(Exception xcp)
		{
			try
			{
				// The stack trace is appended directly after the message, with no separator.
				string exceptionMessage = xcp.Message + xcp.StackTrace;

				// Prevent message box cut-off when using a double-quotation mark in the exception message.
				exceptionMessage = exceptionMessage.Replace("\\", "\\\\");
				do
				{
					// Double quotes become single quotes, so the message cannot end the JavaScript
					// string literal. CRLF is replaced before lone LF or CR, so a Windows line
					// break becomes one "\n" rather than two. For example, a"b followed by CRLF
					// and c becomes a'b\nc.
					exceptionMessage = exceptionMessage.Replace('"', '\'').Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
				} while (exceptionMessage.Contains("\""));

				// Evaluating a throw raises a script error in the hosting page. Any exception from
				// building or evaluating the script is swallowed, so reporting cannot itself raise
				// another unhandled exception.
				string alert = String.Format("throw new Error(\"{0}: {1}\");", ResourceManagerHelper.GetResourceTextString("EX_JavascriptUnhandledError"), exceptionMessage);
				HtmlPage.Window.Eval(alert);
			}
			catch (Exception)
			{
			}
		}
	}
}
