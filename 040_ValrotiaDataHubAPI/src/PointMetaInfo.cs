using System;
using System.ComponentModel;
using System.Globalization;

using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Valrotia.DataHubAPI
{
  /// <summary>
  /// An object containing metadata fields for a DataHub data point.
  /// </summary>
  public class PointMetaInfo : INotifyPropertyChanged, IEquatable<PointMetaInfo>
  {
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Records which fields count as set. ToString writes only flagged fields, and an unflagged
    /// field keeps whatever value it last held.
    /// </summary>
    MetadataFlags          m_validflags;

    /// <summary>
    /// Flags indicating which properties are have been set for this point.
    /// </summary>
    public MetadataFlags ValidFlags
    {
      get { return m_validflags; }
      set
      {
        if (m_validflags == value)
          return;
        m_validflags = value;
        OnPropertyChanged(nameof(ValidFlags));
      }
    }

    string                 m_eu;

    /// <summary>
    /// Engineering units for the point's value.
    /// </summary>
    public string Eu
    {
      get { return m_eu; }
      set
      {
        // Ordinal comparison, so a change in case or culture form still counts as a change. Null
        // and "" are different values and each raises PropertyChanged.
        if (String.Equals(m_eu, value, StringComparison.Ordinal)) return;
        m_eu = value;
        OnPropertyChanged(nameof(Eu));
      }
    }
    
    string m_description;

    /// <summary>
    /// A user-provided description of the point and/or its purpose.
    /// </summary>
    public string Description
    {
      get { return m_description; }
      set
      {
        if (String.Equals(m_description, value, StringComparison.Ordinal)) return;
        m_description = value;
        OnPropertyChanged(nameof(Description));
      }
    }
    
    double m_euHigh;
    /// <summary>
    /// Value of the signal at which the engineered value is at its maximum limit.
    /// </summary>
    public double EuHigh
    {
      get { return m_euHigh; }
      set
      {
        // Compared with ==, so assigning NaN never matches the stored NaN and raises
        // PropertyChanged on every assignment.
        if (m_euHigh == value) return;
        m_euHigh = value;
        OnPropertyChanged(nameof(EuHigh));
      }
    }
    
    double m_euLow;

    /// <summary>
    /// Value of the signal at which the engineered value is at its minimum limit.
    /// </summary>
    public double EuLow
    {
      get { return m_euLow; }
      set
      {
        if (m_euLow == value) return;
        m_euLow = value;
        OnPropertyChanged(nameof(EuLow));
      }
    }
    
    double m_instrumentHigh;
    /// <summary>
    /// For analog signals, the highest physical limit of the signal.
    /// </summary>
    public double InstrumentHigh
    {
      get { return m_instrumentHigh; }
      set
      {
        if (m_instrumentHigh == value) return;
        m_instrumentHigh = value;
        OnPropertyChanged(nameof(InstrumentHigh));
      }
    }
    
    double m_instrumentLow;
    /// <summary>
    /// For analog signals, the lowest physical limit of the signal.
    /// </summary>
    public double InstrumentLow
    {
      get { return m_instrumentLow; }
      set
      {
        if (m_instrumentLow == value) return;
        m_instrumentLow = value;
        OnPropertyChanged(nameof(InstrumentLow));
      }
    }
    
    string                 m_closeLabel;

    /// <summary>
    /// For digital signals, the label for the value 1.
    /// </summary>
    public string ContactCloseLabel
    {
      get { return m_closeLabel; }
      set
      {
        if (String.Equals(m_closeLabel, value, StringComparison.Ordinal)) return;
        m_closeLabel = value;
        OnPropertyChanged("ContactCloseLabel");
      }
    }
    
    string m_openLabel;
    /// <summary>
    /// For digital signals, the label for the value 0.
    /// </summary>
    public string ContactOpenLabel
    {
      get { return m_openLabel; }
      set
      {
        if (String.Equals(m_openLabel, value, StringComparison.Ordinal)) return;
        m_openLabel = value;
        OnPropertyChanged("ContactOpenLabel");
      }
    }
    /// <summary>
    /// Compares only the eight value fields, not ValidFlags. Two instances with different flags can
    /// be equal, and a NaN limit makes them unequal.
    /// </summary>
    public bool Equals(PointMetaInfo other)
    {
      if (Eu != other.Eu)
        return(false);

      if (Description != other.Description)
        return(false);

      if (EuHigh != other.EuHigh)
        return(false);

      if (EuLow != other.EuLow)
        return(false);

      if (InstrumentHigh != other.InstrumentHigh)
        return(false);

      if (InstrumentLow != other.InstrumentLow)
        return(false);

      if (ContactCloseLabel != other.ContactCloseLabel)
        return(false);

      if (ContactOpenLabel != other.ContactOpenLabel)
        return(false);

      return(true);
    }

    /// <summary>
    /// Escape backslashes and double quotes in a raw string to allow it to be
    /// used as part of a script.
    /// </summary>
    string escaped(string s)
    {
      return(LispString.EscapedString(s, true, true));
    }

    /// <summary>
    /// Generate a string appropriate for passing as arguments to the DHMONI setpointmeta
    /// method.
    /// </summary>
    /// <returns>A string containing the valid metadata from the fields for the
    /// point.</returns>
    public override string ToString()
    {
      // Each flagged field adds " (name value)" in a fixed order: close, open, eu, desc, eulo,
      // euhi, inslo, inshi. With only EuLow 0 and EuHigh 100 flagged, the result is "(eulo 0)
      // (euhi 100)".
      StringBuilder sb = new StringBuilder();

      if (ValidFlags.HasFlag(MetadataFlags.Close))
      {
        sb.AppendFormat(" ({0} {1})", MetadataNames.Close, escaped(ContactCloseLabel));
      }

      if (ValidFlags.HasFlag(MetadataFlags.Open))
      {
        sb.AppendFormat(" ({0} {1})", MetadataNames.Open, escaped(ContactOpenLabel));
      }

      if (ValidFlags.HasFlag(MetadataFlags.Eu))
      {
        sb.AppendFormat(" ({0} {1})", MetadataNames.Eu, escaped(Eu));
      }

      if (ValidFlags.HasFlag(MetadataFlags.Description))
      {
        sb.AppendFormat(" ({0} {1})", MetadataNames.Description, escaped(Description));
      }

      if (ValidFlags.HasFlag(MetadataFlags.EuLow))
      {
        // Numbers are formatted with the invariant culture, so 0.5 always appears as 0.5.
        sb.AppendFormat(CultureInfo.InvariantCulture, " ({0} {1})", MetadataNames.EuLow, EuLow);
      }

      if (ValidFlags.HasFlag(MetadataFlags.EuHigh))
      {
        sb.AppendFormat(CultureInfo.InvariantCulture, " ({0} {1})", MetadataNames.EuHigh, EuHigh);
      }

      if (ValidFlags.HasFlag(MetadataFlags.InstrLow))
      {
        sb.AppendFormat(CultureInfo.InvariantCulture, " ({0} {1})", MetadataNames.InstrLow, InstrumentLow);
      }

      if (ValidFlags.HasFlag(MetadataFlags.InstrHigh))
      {
        sb.AppendFormat(CultureInfo.InvariantCulture, " ({0} {1})", MetadataNames.InstrHigh, InstrumentHigh);
      }

      // Trim removes the leading space of the first entry. With no flags set, the result is an
      // empty string.
      string result = sb.ToString().Trim();
      return(result);
    }

    /// <summary>
    /// Copy attribute meta info about the data point into this instance.
    /// </summary>
    /// <param name="other"></param>
    public void CopyFrom(PointMetaInfo other)
    {
      // Clearing the flags first makes this instance's flags equal to other's instead of a union
      // with its own. Fields that other does not flag keep their old values here.
      ValidFlags = MetadataFlags.None;
      SetMetadata(other.ValidFlags, other.Eu, other.Description, other.EuHigh, other.EuLow,
        other.InstrumentHigh, other.InstrumentLow, other.ContactCloseLabel, other.ContactOpenLabel);
    }

    /// <summary>
    /// Assigns only the fields whose flag is in validArgs, so the default arguments matter only for
    /// flagged fields. Flags are ORed in, so fields that were already valid stay valid.
    /// </summary>
    public void SetMetadata(MetadataFlags validArgs, string eu = "", string description = "", double euHigh = 0, double euLow = 0, double instrumentHigh = 0, double instrumentLow = 0, string contactCloseLabel = "", string contactOpenLabel = "")
    {
      if (validArgs.HasFlag(MetadataFlags.Close))
      {
        ContactCloseLabel = contactCloseLabel;
      }
      if (validArgs.HasFlag(MetadataFlags.Open))
      {
        ContactOpenLabel = contactOpenLabel;
      }
      if (validArgs.HasFlag(MetadataFlags.Description))
      {
        Description = description;
      }
      if (validArgs.HasFlag(MetadataFlags.Eu))
      {
        Eu = eu;
      }
      if (validArgs.HasFlag(MetadataFlags.EuHigh))
      {
        EuHigh = euHigh;
      }
      if (validArgs.HasFlag(MetadataFlags.EuLow))
      {
        EuLow = euLow;
      }
      if (validArgs.HasFlag(MetadataFlags.InstrHigh))
        InstrumentHigh = instrumentHigh;
      if (validArgs.HasFlag(MetadataFlags.InstrLow))
        InstrumentLow = instrumentLow;

      // Flags are updated after the values, so a listener reacting to ValidFlags already sees the
      // new values.
      ValidFlags |= validArgs;
    }
    public virtual void OnPropertyChanged(string propertyName)
    {
      // Copied to a local so that an unsubscribe between the null check and the call cannot leave
      // a null delegate to invoke.
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
