/*
 * Runs a historian connection's settings dialog on its own worker thread. It first builds a local
 * data model of every domain so the dialog can browse points, then shows the dialog as an owned
 * window of the list control that asked for it. If the user accepts, the edited connection, with
 * the chosen point names, is handed back to that control on the main line as an add or a modify.
 * The thread ends itself once the dialog closes either way, and termination disposes the model.
 */
namespace Valrotia.Historian {
    #region Using Directives

    using Valrotia.Historian.Dialog;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Interop;

    #endregion

    public class HistorianConfigThread: ThreadClass {

        //
        // MainThread is the plugin component
        //
        private PluginClass MainThread;

        //
        // DataModel
        //
        // Local copy of the data model.
        //
        public DataModel<DataPoint> Model { get; set; }

        //
        // OwnerDialog
        //
        // Owner dialog requesting the information.
        //
        private HistoryListControl OwnerDialog;

        private IHistorianConnection Connection;

        /// <summary>
        /// Lookups are answered from the local model loaded in Run, not from a live source.
        /// </summary>
        public override DataPoint LookupExistingPoint(string name) {
            return Model.LookupPoint(name);
        }

        public override DataPoint LookupOrCreatePoint(string name, Dictionary<String, DataPoint> referencePoints = null) {
            return Model.LookupOrCreatePoint(name, referencePoints);
        }

        public override void Run() {
            // WPF windows need a single-threaded apartment, so this is set before any dialog is
            // built on this thread.
            System.Threading.Thread.CurrentThread.SetApartmentState(System.Threading.ApartmentState.STA);

            // Retrieve the plugin, connection types and parent hwnd.
            base.Run();
            HistorianConnectionConfigArgs args = (Argument as HistorianConnectionConfigArgs);
            MainThread = args.MainThread;
            Connection = args.ConnectionConfig.Copy();
            OwnerDialog = args.OwnerDialog;

            this.Model = new DataModel<DataPoint>(this);

            // "*" asks for all domains; domains are registered in the model before each one's
            // points are loaded.
            DataDomain[] domains = GetDomains("*");
            Model.UpdateDomains(domains);
            foreach (DataDomain domain in domains) {
                Model.LoadDataModelFromDataHub(domain.Name);
            }

            HistorianSettingsDialog config = new HistorianSettingsDialog(this);
            config.SetDataContext(Connection, args.UserData);

            IntPtr parentHwnd = IntPtr.Zero;
            // The owner's visual belongs to its own dispatcher thread, so its window handle is
            // read there; Invoke is synchronous, so parentHwnd is set before the next line runs.
            OwnerDialog.Dispatcher.Invoke(
                () => parentHwnd = (PresentationSource.FromVisual(OwnerDialog) as HwndSource).Handle
            );
            // EnsureHandle creates the native window before it is shown so its owner can be set,
            // keeping the dialog attached to the list window.
            WindowWrapper.SetWindowOwner(new WindowInteropHelper(config).EnsureHandle(), parentHwnd);
            // ShowDialog returns a nullable bool; only true applies the changes, while cancel or
            // close leaves the list control untouched.
            if (config.ShowDialog() == true) {
                var selectedPoints = config.SelectedPoints;
                Connection = config.GetConnectionConfig();
                // When no selection is returned, the point list from the dialog's configuration
                // stays as it is.
                if (selectedPoints != null) {
                    Connection.Settings.Points = new System.Collections.ObjectModel.ObservableCollection<String>(selectedPoints.Select(x => x.Name));
                }

                // Note uses hiden tab parameters from historiandialog when creating a new connection.
                if (args.IsNew) {
                    // Adding to the owner dialog goes through the main line synchronously, so the
                    // change is made before the thread terminates below.
                    MainThread.RunInMainlineSync(() => OwnerDialog.AddConnection(Connection));
                } else {
                    MainThread.RunInMainlineSync(() => OwnerDialog.ModifyConnection(Connection));
                }
            }

            //
            // Terminate the thread.
            //
            SelfTerminate();

        }

        /// <summary>
        /// The model is disposed before the base termination runs.
        /// </summary>
        public override void OnTerminate() {
            Model.Dispose();
            base.OnTerminate();
        }
    }
}
