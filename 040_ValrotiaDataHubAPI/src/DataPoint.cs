using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Valrotia.DataHubAPI
{
  /// <summary>
  /// A DataHub data point.
  /// </summary>
  public class DataPoint : DataPointBase
  {
    /// <summary>
    /// Delegate for point change notifications.</summary>
    public delegate void PointChangedDelegate(DataPoint point, object userdata);

    public DataPoint()
    {
    }

    public DataPoint(string name)
    {
      Init(name);
    }

    /// <summary>
    /// Init runs first, then the remaining fields are set. The value is parsed last, after Quality
    /// and m_confidence, because the test below reads them.
    /// </summary>
    public DataPoint(string sname, PointType itype, string svalue, int iconf, PointQuality iquality,
      int isecurity, int ilocked, int iseconds, int inanoseconds, int flags)
    {
      Init(sname);
      PointType = itype;
      m_confidence = iconf;
      Quality = iquality;
      m_security = isecurity;
      setTimeStamp(iseconds, inanoseconds);
      m_locked = ilocked;
      m_flags = flags;

      // A point with an empty value, BAD quality and zero confidence is left without a parsed
      // value. Anything else goes through the INT64, REAL, STRING parse.
      if (!string.IsNullOrEmpty(svalue) || (Quality != PointQuality.BAD) || (m_confidence != 0))
      {
        setValueFromString(svalue);
      }
    }

    public override void copy(DataPointBase basesrc)
    {
      base.copy(basesrc);
      // When the source is only a DataPointBase, just the base fields are copied, and this point
      // keeps its own type and domain.
      DataPoint src = basesrc as DataPoint;
      if (src != null)
      {
        PointType = src.PointType;
        m_domainname = src.m_domainname;
        Domain = src.Domain;
      }
    }

    public override void clear()
    {
      base.clear();

      // Runs after base.clear, so a cleared point always reports STRING as its type.
      PointType = PointType.STRING;
    }
    /// <summary>
    /// Set the value of the point to one of the pre-defined types from an arbitrary string
    /// representation of that type.
    /// </summary>
    /// <param name="value">A string representation of the value.</param>
    /// <param name="type">PointType hint for how to interpret the value; but may not be the final
    /// type of the point after the assignment.</param>
    /// <returns>True if interpretation was succesful for given or alternate type, false
    /// if value could not be interpreted with any type.</returns>
    public override bool setValueFromString(string value, PointType type)
    {
      return (base.setValueFromString(value, type));
    }
    /// <summary>
    /// Get a debugging string for the DataHub VARIANT type for this point.
    /// </summary>
    /// <returns>A string giving the type of the point's value.</returns>
    public string GetVariantTypeName()
    {
      // Starts from the EMPTY name. A PointType outside the three cases below keeps it.
      string result = VariantTypeNames[VariantType.EMPTY];

      if (CanonicalType != VariantType.EMPTY)
      {
        result = VariantTypeNames[CanonicalType];
      }
      else
      {
        switch (PointType)
        {
          case PointType.INT64:
            result = "Any (I8)";
            break;
          case PointType.REAL:
            result = "Any (R8)";
            break;
          case PointType.STRING:
            result = "Any (String)";
            break;
        }
      }
      return (result);
    }
  }

}
