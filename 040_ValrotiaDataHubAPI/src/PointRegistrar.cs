using System;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections.Generic;
//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  //
  // This class uses the DataHubConnector<T> class to register interest in DataHub points made up of a qualified
  // domain name and point name.  These points may be pointname or pointname+something (something being meaningless or being
  // an attribute.  After registering points as a set, it is possible to check a single point as a set and only register that point if
  // it is not already registered as part of the set.
  public class PointRegistrar<T> where T : DataPoint, new()
  {
    /// <summary>
    /// Keeps a client-side count of registrations per point name and turns name patterns into
    /// domain registrations; it is driven by the owner's events.
    /// </summary>
    DataHubConnector<T> Owner;

    /// <summary>
    /// Value is a reference count, and the server is told to unregister only when it falls to 0.
    /// </summary>
    public Dictionary<string, int> RegisteredPoints = new Dictionary<string, int>();
    HashSet<string> InitializedDomains = new HashSet<string>();
    HashSet<string> DomainPatterns = new HashSet<string>();
    HashSet<string> PointPatterns = new HashSet<string>();

    public PointRegistrar(DataHubConnector<T> owner)
    {
      Owner = owner;
      // Subscribes to the owner's events and never unsubscribes, so the registrar lives as long as
      // the owner.
      Owner.AsyncMessage += Owner_AsyncMessage;
      Owner.Model.OnDomainAdded += Model_OnDomainAdded;
      Owner.Model.OnPointChanged += Model_OnPointChanged;
    }

    /// <summary>
    /// Only local state is reset; nothing is unregistered on the server.
    /// </summary>
    public void Clear()
    {
      DomainPatterns.Clear();
      PointPatterns.Clear();
      RegisteredPoints.Clear();
      InitializedDomains.Clear();
    }

    void Model_OnDomainAdded(DataDomain domain)
    {
      OnDomainCreated(domain.Name);
    }

    void Model_OnPointChanged(DataPoint point, PointVQT previous, ChangeFlags flags)
    {
      // Every change to a point that is neither registered nor matched by a pattern unregisters it
      // when unregisterIfNotNeeded is true.
      ProcessPoint(point.FullName, true);
    }

    public bool HasPoint(string pointName)
    {
      return RegisteredPoints.ContainsKey(pointName);
    }

    /// <summary>
    /// Registers a point so that it can be retrieved from the client if poll mode is true.  If already registered, only a count is incremented.
    /// </summary>
    /// <param name="pointName">Fully qualified point name which may be a pattern.</param>
    public DataPoint RegisterPoint(string pointName, bool create = true)
    {
      DataPoint retVal = null;

      // Patterns are stored and answered asynchronously through a (domains) query, so null is
      // returned for them.
      if (DataPointBase.NameIsPattern(pointName))//point name is a pattern
      {
        if (!PointPatterns.Contains(pointName))
        {
          PointPatterns.Add(pointName);
          RegisterMatchingDomains(pointName);
        }
      }
      else if (!HasPoint(pointName))
      {
        // A point the server refuses or cannot look up is not counted, so later calls try again.
        if (Owner.registerPoint(pointName, create) == DataHubStatus.OK)
        {
          retVal = Owner.lookupPoint(pointName);
        }
        if (retVal != null)
        {
          // The point's domain is registered once, before the point goes into the count table.
          InitializeDomain(retVal.DomainName);
          RegisteredPoints.Add(pointName, 1);
        }
      }
      else
      {
        RegisteredPoints[pointName]++;
      }

      return retVal;
    }

    public DataPoint RegisterPoint(T point, bool create = true)
    {
      return RegisterPoint(point.FullName, create);
    }

    public bool UnregisterPoint(T point)
    {
      return UnregisterPoint(point.FullName);
    }

    /// <summary>
    /// Registers a list of point names.  Any of those names can be a pattern.
    /// </summary>
    /// <returns>List of the point objects from the list, or created new points from the list.</returns>
    public IEnumerable<DataPoint> RegisterPoints(IEnumerable<string> pointNames)
    {
      var retVal = new List<DataPoint>();

      foreach (string pointName in pointNames)
      {
        DataPoint point = RegisterPoint(pointName);
        if (point != null)
          retVal.Add(point);
      }

      return retVal;
    }

    /// <summary>
    /// Registers every listed domain that matches the domain part of a pattern; an empty domain
    /// does nothing here.
    /// </summary>
    void RegisterMatchingDomains(string domain, IEnumerable<string> domainSelections)
    {
      if (!String.IsNullOrEmpty(domain))//valid to request all domains
      {
        domain = DataPointBase.MakePattern(domain);
        foreach (string name in domainSelections.Where(x => Regex.IsMatch(x, domain)))
        {
          if (!DomainPatterns.Contains(name))
          {
            DomainPatterns.Add(name);
            InitializeDomain(name);
          }
        }
      }
    }

    public void InitializeDomain(string domainName)
    {
      if (!InitializedDomains.Contains(domainName))
      {
        // A domain is registered on the server at most once per registrar until Clear is called.
        Owner.registerDomain(domainName, DomainFlags.FUTURE | DomainFlags.QUALIFY | DomainFlags.ONCEONLY | DomainFlags.MODEL | DomainFlags.METAINFO);
        InitializedDomains.Add(domainName);
      }
    }

    void RegisterMatchingDomains(string pointName)
    {
      string rootName;

      DataPointBase.unqualifyName(pointName, out rootName);
      // The root is queued until the (domains) reply arrives; several patterns can wait on one
      // reply.
      domainMatches.Add(rootName);
      Owner.writeCommand("(domains)");
    }

    /// <summary>
    /// Emptied after each domains reply, so any pattern whose query is still pending is held only
    /// here.
    /// </summary>
    List<string> domainMatches = new List<string>();//intentionally/importantly defined as transient

    // Asynchronous:  The client has responded with a list of domains to match our registration request and possibly some flags as well.
    // - This is centralized to reduce the registration messages required and the response recognition.
    void Owner_AsyncMessage(object sender, string[] e)
    {
      // Every domains message, whether or not it answers our own query, uses up all queued roots.
      if (e[0] == "domains")
      {
        var flags = e.Skip(1);
        //there may be more than one PointPatterns to match because it is shared by all registered contexts
        foreach (var name in domainMatches)
          RegisterMatchingDomains(name, flags);
        domainMatches.Clear();
      }
    }

    public bool HasRegexMatch(string pointName)
    {
      bool retVal = false;

      // Patterns are converted through MakePattern before they are used as regexes.
      foreach (string pattern in PointPatterns)
      {
        if (Regex.IsMatch(pointName, DataPointBase.MakePattern(pattern)))
        {
          retVal = true;
          break;
        }
      }

      return retVal;
    }

    /// <summary>
    /// Adds a real point name to the list of registered points.
    /// </summary>
    /// <returns>True if the point was not registered before.</returns>
    public bool AddRegisteredPoint(string pointName)
    {
      bool retVal = false;

      if (!HasPoint(pointName))
      {
        RegisteredPoints.Add(pointName, 1);
        retVal = true;
      }
      else
        RegisteredPoints[pointName]++;

      return retVal;
    }

    /// <summary>
    /// Returns false only when the name is neither registered nor matched by a pattern.
    /// </summary>
    public bool ProcessPoint(string pointName, bool unregisterIfNotNeeded)
    {
      bool foundpoint = true;

      if (!HasPoint(pointName))
      {
        if (HasRegexMatch(pointName))
          RegisterPoint(pointName, true);
        else
        {
          if (unregisterIfNotNeeded)
            UnregisterPoint(pointName);
          foundpoint = false;
        }
      }

      return foundpoint;
    }

    /// <summary>
    /// Unregisters this point name.  The client will no longer poll for updates.
    /// </summary>
    public bool UnregisterPoint(string pointName)
    {
	  bool retVal = false;
	  
      if (HasPoint(pointName))
	  {	    	  
		  // Decrements the reference count, and only the last release unregisters the point on the
		  // server.
		  if (--RegisteredPoints[pointName]==0)
		  {
			  RegisteredPoints.Remove(pointName);
			  Owner.unregisterPoint(pointName);
			  retVal = true;
		  }
	  }
	  
	  return retVal;
    }

    //
    // A pattern was used to register domains and a new one has been added somewhere
    void OnDomainCreated(string domainName)
    {
      IEnumerable<string> newDomains = new string[] { domainName };

      foreach (string pattern in PointPatterns)
      {
        string root;

        DataPointBase.unqualifyName(pattern, out root);
        // "$" anchors the end of the match only; root is never empty after this, so the check
        // below always passes.
        root += "$";
        if (!String.IsNullOrEmpty(root))
        {
          if (Regex.IsMatch(domainName, root))
            RegisterMatchingDomains(domainName, newDomains);
        }
      }
    }
  }
  //////////////////////////////////////////////////////////////////////
}
