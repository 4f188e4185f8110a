/*
 * Runs the point picker on a worker thread of its own that owns a data model. Run loads every
 * domain into the model, shows PointPickerDialog parented to the window named in the thread
 * argument, and on confirmation stores the chosen point's full name in PointName. The thread then
 * terminates itself, and OnTerminate disposes the model. Point lookups made through the thread are
 * passed on to the same model the dialog shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Valrotia.Wpf;
using Valrotia;

namespace DataHubPlugin.Wpf
{
    public class PointPickerThread : Valrotia.ThreadClass
    {
        private Valrotia.DataModel<Valrotia.DataPoint> Model;
        public string PointName { get; private set; }
        public PointPickerThread()
        {
            this.Model = new Valrotia.DataModel<Valrotia.DataPoint>(this);
        }

        /// <summary>
        /// Argument must be a PointPickerThreadArgument, since the dialog is built from its fields.
        /// </summary>
        public override async void Run()
        {
            base.Run();
            // WPF windows need an STA thread, so this is set before the dialog is created.
            Thread.CurrentThread.SetApartmentState(ApartmentState.STA);

            PointPickerThreadArgument threadArgument = this.Argument as PointPickerThreadArgument;

            // Load the global data model (all points in all domains)
            DataDomain[] domains = GetDomains("*");
            // The domain list is given to the model before any domain's contents are loaded.
            this.Model.UpdateDomains(domains);

            // Load the data model from the file server for each domain
            foreach (DataDomain domain in domains)
            {
                Model.LoadDataModelFromDataHub(domain.Name);
            }

            PointPickerDialog dlg = new PointPickerDialog(this, this.Model, threadArgument.InitialPointName);
            dlg.DataContext = this.Model;
            bool? dialogResult = await dlg.ShowDialog(threadArgument.ParentWindow, threadArgument.ParentHwnd);
            // PointName stays null when the dialog closes without a confirmed choice.
            if (dialogResult == true)
            {
                this.PointName = dlg.SelectedPoint.FullName;
            }

            // Termination happens whether or not a point was chosen.
            this.SelfTerminate();
        }

        public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
        {
            return this.Model.LookupOrCreatePoint(name, referencePoints);
        }

        public override DataPoint LookupExistingPoint(string name)
        {
            return this.Model.LookupPoint(name);
        }

        public override void OnTerminate()
        {
            // The model is disposed before the base class finishes termination.
            this.Model.Dispose();
            base.OnTerminate();
        }
    }

    public class PointPickerThreadArgument
    {
        public object State;
        public string InitialPointName;
        public Window ParentWindow;
        public HwndSource ParentHwnd;
        public PointPickerThreadArgument(Control parent, object state, string initialPointName)
        {
            State = state;
            this.InitialPointName = initialPointName;
            // ParentWindow is null when the top-level control is not a Window, and ParentHwnd is
            // then left null too.
            this.ParentWindow = Valrotia.Wpf.PartlyModalDialog.GetTopLevelControl(parent) as Window;
            if (this.ParentWindow != null)
            {
                this.ParentHwnd = PresentationSource.FromVisual(this.ParentWindow) as System.Windows.Interop.HwndSource;
            }
        }
    }


}
