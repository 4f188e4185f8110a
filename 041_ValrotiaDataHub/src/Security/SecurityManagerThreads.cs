/*
 * Two worker threads start the security manager. Each sets its display labels and status, then
 * hands itself to SecurityManager.InternalInstance to initialize the logger or the service thread,
 * and logs any failure instead of rethrowing it. Both constructors subscribe to the process-wide
 * AppDomain.UnhandledException event, which fires for unhandled exceptions on any thread, not just
 * these. Only SecurityManagerThread accepts commands: it checks that the manager is ready and runs
 * each one on the mainline thread.
 */
using Valrotia;
using Valrotia.DataHub;
using Valrotia.DataHub.Security;
using System;
using System.Linq;

namespace Valrotia.DataHub.Security
{
    public class SecurityManagerLoggerThread : ThreadClass
    {
        public SecurityManagerLoggerThread()
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(AppDomain_UnhandledException);
        }

        private void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = e.ExceptionObject as Exception;

            // Logs through the service thread; ExceptionObject need not be an Exception, and then
            // the fallback text is logged.
            SecurityManager.InternalInstance.ServiceThread.DataHubLog(LogFacility.General, LogLevel.Error, string.Format("Unhandled exception on {0} thread: {1}", base.GetTypeName(), ex?.Message ?? "unkown error"));
        }

        /// <summary>
        /// The main body of the thread.
        /// </summary>
        public override void Run()
        {
            base.Run();

            this.SetTypeName("Security Manager");
            this.SetLabel("Security Manager Logger");
            this.SetDescription("Event log writer helper");
            this.SetStatus("Initializing Logger");

            try
            {
                // Hands this thread to the manager; an exception is logged through this thread's
                // own DataHubLog rather than escaping Run.
                SecurityManager.InternalInstance.InitializeLogger(this);
            }
            catch (Exception ex)
            {
                DataHubLog(LogFacility.General, LogLevel.Error, "Unable to initialize Security Manager Logger. " + ex.GetType().Name + ": " + ex.Message);
            }
        }

        public override string OnCommand(string[] args)
        {
            // This thread takes no commands: each call is logged as an error and yields null.
            DataHubLog(LogFacility.General, LogLevel.Error, "Unexpected call to OnCommand on " + base.GetTypeName());

            return null;
        }
    }

    public class SecurityManagerThread : ThreadClass
    {
        public SecurityManagerThread()
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(AppDomain_UnhandledException);
        }

        private void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        }

        /// <summary>
        /// The main body of the thread.
        /// </summary>
        public override void Run()
        {
            base.Run();

            this.SetTypeName("Security Manager");
            this.SetLabel("Security Manager");
            this.SetDescription("Manages authentication and authorization");
            this.SetStatus("Initializing");

            try
            {
                SecurityManager.InternalInstance.InitializeServiceThread(this);
            }
            catch (Exception ex)
            {
                DataHubLog(LogFacility.General, LogLevel.Error, string.Format("Unable to initialize Security Manager. {0}: {1}", ex.GetType().Name, ex.Message));
            }
        }

        /// <summary>
        /// Executed when a command is passed to this thread. The command is processed
        /// synchronously on the mainline thread.
        /// </summary>
        /// <param name="args">Arguments from the command line (after hub-defined parsing)</param>
        /// <returns>the result of processing the command</returns>
        public override string OnCommand(string[] args)
        {
            // The first argument, when present, names the command in the readiness check's context
            // text; an empty array uses "N/A".
            ManagerAccessor.ConfirmSecurityManagerIsReady(string.Format("{0} command {1}", this.GetType().Name, args.Length > 0 ? args[0] : "N/A"));

            string result = null;
            // The lambda writes the captured local, which is returned once RunInMainlineSync comes
            // back.
            PluginClassInstance.RunInMainlineSync(() => { result = PluginClassInstance.ProcessDataHubCommand(args); });

            return result;
        }
    }
}
