using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// The points of a DataModel as bindable lists: the points there are now, then each point
    /// the model creates; emptied when the model is cleared. The view model of 040's DataModel
    /// that the WebView .NET API (024) shows, and the domain and point tree that the remote
    /// configuration's data browser (044) shows: BindableDomains, each with its top-level points
    /// and assemblies, each point with its children and branches, following the model's hierarchy.
    /// </summary>
    public class DataModelViewModel<T> : IDisposable where T : DataPoint, new()
    {
        public ObservableCollection<DataPointViewModel> BindablePoints { get; private set; }
        public ObservableCollection<DataDomainViewModel> BindableDomains { get; private set; }

        /// <summary>
        /// A point moved in the tree (from OldParent to Parent; null is the top of its domain).
        /// </summary>
        public event EventHandler<ViewModelHierarchyChangedEventArgs> HierarchyChanged;

        private readonly DataModel<T> Model;
        private readonly Dictionary<string, DataDomainViewModel> DomainViewModels = new Dictionary<string, DataDomainViewModel>();
        private readonly Dictionary<string, DataPointViewModel> PointViewModels = new Dictionary<string, DataPointViewModel>();

        public DataModelViewModel(DataModel<T> model)
        {
            Model = model;
            BindablePoints = new ObservableCollection<DataPointViewModel>();
            BindableDomains = new ObservableCollection<DataDomainViewModel>();
            foreach (DataDomain domain in model.Domains.Values)
            {
                Model_OnDomainAdded(domain);
            }
            foreach (T point in model.Points)
            {
                Model_OnPointCreated(point);
            }
            model.OnDomainAdded += Model_OnDomainAdded;
            model.OnPointCreated += Model_OnPointCreated;
            model.OnPointHierarchyChanged += Model_OnPointHierarchyChanged;
            model.OnCleared += Model_OnCleared;
        }

        public void Dispose()
        {
            Model.OnDomainAdded -= Model_OnDomainAdded;
            Model.OnPointCreated -= Model_OnPointCreated;
            Model.OnPointHierarchyChanged -= Model_OnPointHierarchyChanged;
            Model.OnCleared -= Model_OnCleared;
        }

        /// <summary>
        /// Null for a domain the model does not hold.
        /// </summary>
        public DataDomainViewModel GetDomainViewModel(string name)
        {
            DataDomainViewModel domain;
            return name != null && DomainViewModels.TryGetValue(name, out domain) ? domain : null;
        }

        /// <summary>
        /// The view model of a point of the model (made on first use).
        /// </summary>
        public DataPointViewModel GetPointViewModel(DataPointBase point)
        {
            DataPointViewModel pointVm;
            if (!PointViewModels.TryGetValue(point.Name, out pointVm))
            {
                pointVm = new DataPointViewModel(point, GetDomainViewModel(point.DomainName));
                PointViewModels.Add(point.Name, pointVm);
            }
            return pointVm;
        }

        /// <summary>
        /// A view model of a point the model does not hold (yet), outside the tree.
        /// </summary>
        public DataPointViewModel AddUnattachedChild(string name)
        {
            var point = new DataPointBase(name);
            return new DataPointViewModel(point, GetDomainViewModel(point.DomainName));
        }

        private void Model_OnDomainAdded(DataDomain domain)
        {
            if (!DomainViewModels.ContainsKey(domain.Name))
            {
                var domainVm = new DataDomainViewModel(domain);
                DomainViewModels.Add(domain.Name, domainVm);
                BindableDomains.Add(domainVm);
            }
        }

        private void Model_OnPointCreated(DataPoint point)
        {
            BindablePoints.Add(new DataPointViewModel(point, null));
            Place(point, point.Parent);
        }

        private void Model_OnPointHierarchyChanged(DataPointBase point, DataPointBase oldparent)
        {
            Place(point, oldparent);
        }

        private void Model_OnCleared(object sender, EventArgs e)
        {
            BindablePoints.Clear();
            BindableDomains.Clear();
            DomainViewModels.Clear();
            PointViewModels.Clear();
        }

        /// <summary>
        /// Puts the point's view model where the point now stands: below its parent (children, and
        /// branches for an assembly) or at the top of its domain (root points, and root assemblies).
        /// </summary>
        private void Place(DataPointBase point, DataPointBase oldparent)
        {
            if (point.Domain == null)
            {
                return;
            }
            Model_OnDomainAdded(point.Domain);
            DataPointViewModel pointVm = GetPointViewModel(point);
            pointVm.Domain = GetDomainViewModel(point.DomainName);
            foreach (var container in pointVm.Containers)
            {
                container.Remove(pointVm);
            }
            pointVm.Containers.Clear();

            DataPointViewModel parentVm = point.Parent == null ? null : GetPointViewModel(point.Parent);
            pointVm.Parent = parentVm;
            pointVm.Containers.Add(parentVm == null ? pointVm.Domain.BindableRootPoints : parentVm.BindableChildren);
            if (point.IsAssembly)
            {
                pointVm.Containers.Add(parentVm == null ? pointVm.Domain.BindableRootAssemblies : parentVm.BindableBranches);
            }
            foreach (var container in pointVm.Containers)
            {
                container.Add(pointVm);
            }
            HierarchyChanged?.Invoke(this, new ViewModelHierarchyChangedEventArgs(pointVm, oldparent == null ? null : GetPointViewModel(oldparent), parentVm));
        }
    }
}
