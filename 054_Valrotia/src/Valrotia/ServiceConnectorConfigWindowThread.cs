/*
 * A thread that builds a DataModel for PointType when Run starts, subscribes to its events, and
 * loads every domain matched by the * pattern. Whenever the model reports a new domain, that
 * domain's data is loaded from the DataHub. Point lookups and the bindable domain list are served
 * from the model, so they depend on Run having created it. OnTerminate disposes the model before
 * base termination.
 */
using Valrotia;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Valrotia
{
    public class ServiceConnectorConfigWindowThread<PointType>  : ThreadClass
         where PointType : DataPoint, new()
    {
        public string WindowPositionRegistryName { get; set; }

        #region Data Model


        public DataModel<PointType> Model { get; set; }

        #endregion


        public ServiceConnectorConfigWindowThread()
        {

        }

        public virtual ObservableCollection<DataDomain> GetDataPointModel()
        {
            var list = Model.BindableDomains;
            return list;
        }

        public override void Run()
        {
            base.Run();


            // The model is created only here, so Model is null before Run.
            Model = new DataModel<PointType>(this);
            // Handlers are attached before UpdateDomains, so any OnDomainAdded raised during that
            // update reaches Model_OnDomainAdded.
            Model.OnDomainAdded += new DataModelBase.OnDomainAddedDelegate(Model_OnDomainAdded);
            Model.OnPointChanged += new DataModelBase.OnPointChangeDelegate(Model_OnPointChanged);
            Model.OnPointCreated += new DataModelBase.OnPointCreatedDelegate(Model_OnPointCreated);
            Model.OnPointHierarchyChanged += new DataModelBase.OnPointHierarchyChangedDelegate(Model_OnPointHierarchyChanged);
            var domains = GetDomains("*");
            Model.UpdateDomains(domains);


        }

        void Model_OnPointHierarchyChanged(DataPointBase point, DataPointBase oldparent)
        {

        }

        void Model_OnPointCreated(DataPoint point)
        {

        }

        void Model_OnPointChanged(DataPoint point, PointVQT previous, ChangeFlags flags)
        {
        }

        void Model_OnDomainAdded(DataDomain domain)
        {
            // Each added domain triggers a load of its data by name.
            Model.LoadDataModelFromDataHub(domain.Name);
        }

        public override DataPoint LookupExistingPoint(string name)
        {
            return Model.LookupPoint(name);
        }
        public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
        {
            return Model.LookupOrCreatePoint(name, referencePoints);
        }

        public override void OnTerminate()
        {
             // Null-conditional because Run may never have created the model; it is disposed
             // before the base class terminates.
             Model?.Dispose();
            

            base.OnTerminate();
        }
    }

}
