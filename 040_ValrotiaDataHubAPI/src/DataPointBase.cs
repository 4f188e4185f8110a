using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Valrotia.DataHubAPI
{
  /// <summary>
  /// Every object in a DataModel's point tree: the name parts, the value with its confidence,
  /// quality, time and flags, the place in the tree, and the change events.
  /// </summary>
  public class DataPointBase
  {
    public delegate void OnChangeDelegate(DataPointBase point, PointVQT previous, ChangeFlags flags);

    protected string m_name;          // complete name of point, "domain:a.b.c"
    protected string m_domainname;    // the part before the colon
    protected object m_value;
    protected int m_confidence;
    protected PointQuality m_quality;
    protected int m_security;
    protected int m_locked;
    protected double m_timestamp;     // OA date, UTC
    protected int m_flags;            // PointFlags bits
    Dictionary<string, DataPointBase> m_children;

    public DataModelBase m_Model;

    /// <summary>
    /// Raised by RunOnChange, after the new value is in place.
    /// </summary>
    public event OnChangeDelegate OnChanged;

    /// <summary>
    /// Raised when Flags changes; the argument is the old flags.
    /// </summary>
    public event EventHandler<int> OnFlagsChanged;

    /// <summary>
    /// Names of the VARIANT types, for display and for the model commands.
    /// </summary>
    public static readonly Dictionary<VariantType, string> VariantTypeNames =
      Enum.GetValues(typeof(VariantType)).Cast<VariantType>().Distinct().ToDictionary(t => t, t => t.ToString());

    public DataPointBase()
    {
    }

    public DataPointBase(string name)
    {
      Init(name);
    }

    public void Init(string name)
    {
      m_name = name;
      m_domainname = name.Contains(':') ? name.Substring(0, name.IndexOf(':')) : "";
      ShortName = unqualifyName(name);
    }

    public string Name { get { return m_name; } }
    public string FullName { get { return m_name; } }
    public string QualifiedName { get { return m_name; } }
    public string DomainName { get { return m_domainname; } }

    /// <summary>
    /// The name after the domain, "a.b.c" for "domain:a.b.c".
    /// </summary>
    public string BaseName { get { return unqualifyName(m_name); } }
    public string UnqualifiedName { get { return unqualifyName(m_name); } }

    /// <summary>
    /// The BaseName of the parent in the tree ("a.b" for "domain:a.b.c"), or null for a point at
    /// the top of its domain.
    /// </summary>
    public string ParentName
    {
      get
      {
        string basename = BaseName;
        return basename.Contains('.') ? basename.Substring(0, basename.LastIndexOf('.')) : null;
      }
    }

    /// <summary>
    /// The name below the parent; the model sets it when it places the point in the tree.
    /// </summary>
    public string ShortName { get; set; }

    public DataDomain Domain { get; set; }
    public DataPointBase Parent { get; private set; }
    public Dictionary<string, DataPointBase> Children { get { return m_children; } }
    public PointMetaInfo MetaInfo { get; set; }
    public VariantType CanonicalType { get; set; }
    public PointType PointType { get; set; }

    /// <summary>
    /// Set once a value has come from the hub.
    /// </summary>
    public bool HaveValue { get; set; }

    public object Value { get { return m_value; } set { m_value = value; } }
    public int Confidence { get { return m_confidence; } set { m_confidence = value; } }
    public PointQuality Quality { get { return m_quality; } set { m_quality = value; } }
    public int Security { get { return m_security; } set { m_security = value; } }
    public int Locked { get { return m_locked; } set { m_locked = value; } }
    public double Timestamp { get { return m_timestamp; } set { m_timestamp = value; } }

    public int Flags
    {
      get { return m_flags; }
      set
      {
        int old = m_flags;
        if (old == value) return;
        m_flags = value;
        OnFlagsChanged?.Invoke(this, old);
      }
    }

    public bool IsAssembly { get { return HasFlag(PointFlags.DH_ITEM_ASSEMBLY); } set { SetFlag(PointFlags.DH_ITEM_ASSEMBLY, value); } }
    public bool IsAttribute { get { return HasFlag(PointFlags.DH_ITEM_ATTRIBUTE); } set { SetFlag(PointFlags.DH_ITEM_ATTRIBUTE, value); } }
    public bool IsProperty { get { return HasFlag(PointFlags.DH_ITEM_PROPERTY); } set { SetFlag(PointFlags.DH_ITEM_PROPERTY, value); } }
    public bool IsBranch { get { return m_children != null && m_children.Count > 0; } }

    bool HasFlag(PointFlags flag)
    {
      return (m_flags & (int)flag) != 0;
    }

    void SetFlag(PointFlags flag, bool on)
    {
      Flags = on ? (m_flags | (int)flag) : (m_flags & ~(int)flag);
    }

    /// <summary>
    /// Copies the value and its confidence, quality, security, lock, time and flags.
    /// </summary>
    public virtual void copy(DataPointBase src)
    {
      m_value = src.m_value;
      m_confidence = src.m_confidence;
      m_quality = src.m_quality;
      m_security = src.m_security;
      m_locked = src.m_locked;
      m_timestamp = src.m_timestamp;
      Flags = src.m_flags;
    }

    public virtual void clear()
    {
      m_value = null;
      m_confidence = 0;
      m_quality = PointQuality.BAD;
      m_security = 0;
      m_locked = 0;
      m_timestamp = 0;
      Flags = 0;
    }

    public void RunOnChange(PointVQT previous, ChangeFlags flags)
    {
      OnChanged?.Invoke(this, previous, flags);
    }

    /// <summary>
    /// Moves the point below another one (null: to the top of its domain).
    /// </summary>
    public void Reparent(DataPointBase parent)
    {
      if (Parent == parent) return;
      Parent?.m_children.Remove(m_name);
      Parent = parent;
      if (parent != null)
      {
        if (parent.m_children == null)
          parent.m_children = new Dictionary<string, DataPointBase>();
        parent.m_children[m_name] = this;
      }
    }

    /// <summary>
    /// Takes the value as the given type; the value stays as it was when the text is no such
    /// value.
    /// </summary>
    public virtual bool setValueFromString(string value, PointType type)
    {
      PointVQT vqt = new PointVQT();
      bool success = vqt.setValueFromString(value, type);
      if (success)
      {
        m_value = vqt.Value;
        PointType = type;
      }
      return success;
    }

    /// <summary>
    /// An integer, else a real, else the text.
    /// </summary>
    public void setValueFromString(string value)
    {
      if (!setValueFromString(value, PointType.INT64) && !setValueFromString(value, PointType.REAL))
        setValueFromString(value, PointType.STRING);
    }

    public string getStringValue()
    {
      return getStringValue(m_value);
    }

    /// <summary>
    /// Sets the time from Unix seconds and nanoseconds.
    /// </summary>
    public void setTimeStamp(int seconds, int nanoseconds)
    {
      m_timestamp = Valrotia.DataPointBase.UnixTimeToWindowsTime(seconds, nanoseconds);
    }

    /// <summary>
    /// Takes the values of a "set_meta" command: one value for each flag bit that is set, in bit
    /// order (eu, desc, eulo, euhi, inslo, inshi, open, close).
    /// </summary>
    public void SetMetadata(MetadataFlags flags, IEnumerable<string> values)
    {
      if (MetaInfo == null)
        MetaInfo = new PointMetaInfo();
      IEnumerator<string> value = values.GetEnumerator();
      foreach (MetadataFlags flag in MetadataNames.FlagToNameMap.Keys.OrderBy(f => f))
      {
        if (!flags.HasFlag(flag) || !value.MoveNext())
          continue;
        string text = value.Current;
        double number;
        double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        MetaInfo.SetMetadata(flag, text, text, number, number, number, number, text, text);
      }
    }

    public static string getStringValue(object value)
    {
      if (value is double)
        return ((double)value).ToString("R", CultureInfo.InvariantCulture);
      return value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The point type that carries the value: INT64 for integers, REAL for floating point
    /// numbers, else STRING.
    /// </summary>
    public static PointType GetPointType(object value)
    {
      if (value == null || value is string)
        return PointType.STRING;
      return Extensions.IsInteger(value) ? PointType.INT64 : Extensions.IsFloat(value) ? PointType.REAL : PointType.STRING;
    }

    public static bool GetDoubleValue(string text, out object value)
    {
      double d;
      bool success = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
      value = d;
      return success;
    }

    /// <summary>
    /// The VARIANT type of a type name from the model ("R8", "BSTR"...); EMPTY for any other
    /// text.
    /// </summary>
    public static VariantType GetCanonicalTypeFromString(string name)
    {
      VariantType type;
      return Enum.TryParse(name, true, out type) && VariantTypeNames.ContainsKey(type) ? type : VariantType.EMPTY;
    }

    /// <summary>
    /// The name after the domain: "a.b" for "domain:a.b".
    /// </summary>
    public static string unqualifyName(string name)
    {
      return name.Substring(name.IndexOf(':') + 1);
    }

    /// <summary>
    /// As unqualifyName, giving also the domain part ("" when there is no colon).
    /// </summary>
    public static string unqualifyName(string name, out string domain)
    {
      int colon = name.IndexOf(':');
      domain = colon < 0 ? "" : name.Substring(0, colon);
      return name.Substring(colon + 1);
    }

    /// <summary>
    /// A name with any of the regular expression's special characters other than '.' is a
    /// pattern, e.g. "DataSim:.*" or "^Plant:Tank[0-9]".
    /// </summary>
    public static bool NameIsPattern(string name)
    {
      return name.IndexOfAny("*?+[](){}|^$\\".ToCharArray()) >= 0;
    }

    /// <summary>
    /// Anchors a pattern at both ends, so that it must match a whole name.
    /// </summary>
    public static string MakePattern(string pattern)
    {
      return (pattern.StartsWith("^") ? "" : "^") + pattern + (pattern.EndsWith("$") ? "" : "$");
    }

    /// <summary>
    /// Takes back what MakePattern added: the anchors at both ends.
    /// </summary>
    public static string TrimPattern(string pattern)
    {
      if (pattern == null) return null;
      if (pattern.StartsWith("^")) pattern = pattern.Substring(1);
      if (pattern.EndsWith("$")) pattern = pattern.Substring(0, pattern.Length - 1);
      return pattern;
    }

    /// <summary>
    /// True when the text is a regular expression that .NET can compile.
    /// </summary>
    public static bool IsValidPattern(string pattern)
    {
      if (pattern == null) return false;
      try
      {
        new System.Text.RegularExpressions.Regex(pattern);
        return true;
      }
      catch (ArgumentException)
      {
        return false;
      }
    }
  }
}
