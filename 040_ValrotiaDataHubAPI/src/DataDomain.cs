using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Valrotia.DataHubAPI
{
  /// <summary>
  /// A container for the trees of DataHub points from a domain.
  /// </summary>
  /// <remarks>
  /// The Name field is the name of the domain. <br />
  /// RootPoints are the points from points assemblies exposed to the root (domain
  /// level) of the domain. <br />
  /// RootAssemblies are points assemblies from the root (domain level) of the domain.</remarks>
  public class DataDomain : INotifyPropertyChanged
  {
    string m_name;
    /// <summary>
    /// Name of the domain.
    /// </summary>

    public string Name
    {
      get { return m_name; }
      set
      {
        if (String.Equals(m_name, value, StringComparison.Ordinal)) return;
        m_name = value;
        OnPropertyChanged("Name");
      }
    }

    Dictionary<string, DataPointBase> m_rootPoints;

    /// <summary>
    /// Points exposed at the domain level.
    /// </summary>
    public Dictionary<string, DataPointBase> RootPoints
    {
      get { return m_rootPoints; }
      set
      {
        // Object.Equals on a dictionary compares references. Assigning a new dictionary with the
        // same contents still raises PropertyChanged.
        if (Object.Equals(m_rootPoints, value)) return;
        m_rootPoints = value;
        OnPropertyChanged("RootPoints");
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    Dictionary<string, DataPointBase> m_rootAssemblies;

    /// <summary>
    /// Point assemblies in the domain; each of which has a map of attributes.
    /// </summary>
    public Dictionary<string, DataPointBase> RootAssemblies
    {
      get { return m_rootAssemblies; }
      set
      {
        if (Object.Equals(m_rootAssemblies, value)) return;
        m_rootAssemblies = value;
        OnPropertyChanged("RootAssemblies");
      }
    }

    /// <summary>
    /// Yields only RootPoints values, not RootAssemblies. Enumeration is lazy, so RootPoints must
    /// be set and unchanged while it runs, otherwise the dictionary throws
    /// InvalidOperationException.
    /// </summary>
    public IEnumerable<object> Items
    {
      get
      {
        foreach (var value in this.RootPoints.Values)
        {
          yield return value;
        }
      }
    }

    bool m_IsSelected;

    public bool IsSelected
    {
      get
      {
        return m_IsSelected;
      }
      set
      {
        if (m_IsSelected != value)
        {
          m_IsSelected = value;
          OnPropertyChanged("IsSelected");
        }
      }
    }

    /// <summary>
    /// Leaves Name, RootPoints and RootAssemblies null. Items cannot be enumerated until RootPoints
    /// is assigned.
    /// </summary>
    public DataDomain()
    {
    }

    /// <summary>
    /// The only constructor that creates both dictionaries.
    /// </summary>
    public DataDomain(string name)
    {
      Name = name;
      RootPoints = new Dictionary<string, DataPointBase>();
      RootAssemblies = new Dictionary<string, DataPointBase>();
    }

    protected virtual void OnPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }

}
