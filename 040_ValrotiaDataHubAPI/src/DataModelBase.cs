/*
 * Keeps a name-keyed map of domains and creates each domain on its first lookup. Other code calls
 * the Fire methods to raise the model's events, which announce new domains, created points,
 * metadata changes, hierarchy moves, value changes and clears. Every Fire method checks for
 * subscribers first, so calling one with no handlers does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia.DataHubAPI
{
  /// <summary>
  /// Base class for in-memory model of a DataHub server instance or of a workspace loaded
  /// from a DataHub workspace (.dhw) file.
  /// </summary>
  public class DataModelBase
  {
    public delegate void OnDomainAddedDelegate(DataDomain domain);

    public delegate void OnMetadataChangedDelegate(DataPoint point);

    public delegate void OnPointChangeDelegate(DataPoint point, PointVQT previous, ChangeFlags flags);

    public delegate void OnPointCreatedDelegate(DataPoint point);

    public delegate void OnPointHierarchyChangedDelegate(DataPointBase point, DataPointBase oldparent);

    public Dictionary<string, DataDomain> Domains { get; set; }

    public event OnPointCreatedDelegate OnPointCreated;

    public event OnMetadataChangedDelegate OnPointMetadataChanged;

    public event OnPointHierarchyChangedDelegate OnPointHierarchyChanged;

    public event OnPointChangeDelegate OnPointChanged;

    public event OnDomainAddedDelegate OnDomainAdded;

    public event EventHandler OnCleared;

    protected DataModelBase()
    {
      // Domains starts empty rather than null, so LookupDomain can index it at once.
      Domains = new Dictionary<string, DataDomain>();
    }

    public virtual DataDomain LookupDomain(string name)
    {
      // This is a get-or-create step: a missing name gets a new empty domain, which is added
      // before OnDomainAdded fires so handlers already find it in Domains. A null name throws from
      // the dictionary.
      if (!Domains.ContainsKey(name))
      {
        DataDomain domain = new DataDomain(name);
        Domains.Add(name, domain);

        if (OnDomainAdded != null)
        {
          OnDomainAdded(domain);
        }
      }

      return (Domains[name]);
    }

    public void FireOnPointChange(DataPoint point, PointVQT previous, ChangeFlags flags)
    {
      if (this.OnPointChanged != null)
      {
        this.OnPointChanged(point, previous, flags);
      }
    }

    public void FireOnHierarchyChange(DataPointBase point, DataPointBase oldparent)
    {
      if (OnPointHierarchyChanged != null)
      {
        OnPointHierarchyChanged(point, oldparent);
      }
    }

    public void FireOnPointCreated(DataPoint point)
    {
      if (OnPointCreated != null)
      {
        OnPointCreated(point);
      }
    }

    public void FireOnCleared()
    {
      if (OnCleared != null)
      {
        // Handlers receive this model as sender and null event args, not EventArgs.Empty.
        OnCleared(this, null);
      }
    }

    public virtual bool IsValidPointName(string name)
    {
      if (string.IsNullOrEmpty(name))
      {
        return (false);
      }

      // A name is valid only with exactly one colon: "plant:temp" counts 1 and returns true, while
      // "a:b:c" (2) and "temp" (0) return false.
      int colonCount = 0;
      for (int i = name.Length - 1; i >= 0; --i)
      {
        if (name[i] == ':')
        {
          ++colonCount;
        }
      }

      return (colonCount == 1);
    }

    public void FireOnPointMetadataChanged(DataPoint point)
    {
      if (null != OnPointMetadataChanged)
        OnPointMetadataChanged(point);
    }
  }
}
