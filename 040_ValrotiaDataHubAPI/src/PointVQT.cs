using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Valrotia.DataHubAPI
{
  /// <summary>
  /// Value, quality and timestamp of a point, with Flags telling which of them are set. Setters
  /// also raise PropertyChanged for the properties derived from them, so bound views refresh.
  /// </summary>
  public class PointVQT : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(string propertyName)
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }
    //**********************************************************************
    //    Constructors
    //**********************************************************************
    public PointVQT()
    {
      // A default instance marks nothing as valid.
      Flags = PointVQTFlags.None;
    }

    public PointVQT(string name, object value, PointQuality quality, double timestamp, PointVQTFlags flags)
    {
      Name = name;
      Value = value;
      Quality = quality;
      Timestamp = timestamp;
      Flags = flags;
    }
    //------------------------------------------------
    public PointVQT(string name, object value, PointQuality quality, double timestamp)
    {
      Name = name;
      Value = value;
      Quality = quality;
      Timestamp = timestamp;
      ValueType = DataPointBase.GetPointType(value);
      // The four-argument form marks value, quality, timestamp and type all valid.
      Flags = PointVQTFlags.ValueValid | PointVQTFlags.QualityValid | PointVQTFlags.TimestampValid
              | PointVQTFlags.ValueTypeValid;
    }
    //**********************************************************************
    //    Properties 
    //**********************************************************************
    string m_name;

    /// <summary>
    /// Name of the point (all six fields: domain1:domain2:domain3:domain4:domain5:data_point or value (/unset/)).
    /// </summary>
    public string Name
    {
      get { return m_name; }
      set
      {
        if (String.Equals(m_name, value, StringComparison.Ordinal)) return;
        m_name = value;
        // DomainName and BaseName are computed from Name and have no setter, so their change is
        // raised here.
        OnPropertyChanged("DomainName");
        OnPropertyChanged("BaseName");
        OnPropertyChanged("Name");
      }
    }

    object m_value;

    /// <summary>
    /// The value of the point as a System.Object (C# object) type.
    /// </summary>
    public object Value
    {
      get { return m_value; }
      set
      {
        // Boxed values compare by type and value, so replacing 1L with 1.0 counts as a change.
        if (Object.Equals(m_value, value)) return;
        m_value = value;
        OnPropertyChanged("IntVal");
        OnPropertyChanged("DblVal");
        OnPropertyChanged("StrVal");
        OnPropertyChanged("JsonValue");
        OnPropertyChanged("Value");
      }
    }

    PointQuality m_quality;

    /// <summary>
    /// The quality of the point from DataHub as a Valrotia.DataHubAPI.PointQuality value.
    /// </summary>
    public PointQuality Quality
    {
      get { return m_quality; }
      set
      {
        if (m_quality == value) return;
        m_quality = value;
        OnPropertyChanged("Quality");
      }
    }

    double m_timestamp;

    /// <summary>
    /// The timestamp on the point from DataHub as a OA-compatible date time.
    /// </summary>
    public double Timestamp
    {
      get { return m_timestamp; }
      set
      {
        // DateTime, IsoTimestamp, JsonTimestamp and UnixTimestamp are all computed from Timestamp.
        if (m_timestamp == value) return;
        m_timestamp = value;
        OnPropertyChanged("DateTime");
        OnPropertyChanged("IsoTimestamp");
        OnPropertyChanged("JsonTimestamp");
        OnPropertyChanged("UnixTimestamp");
        OnPropertyChanged("Timestamp");
      }
    }

    PointVQTFlags m_flags;

    /// <summary>
    /// A Valrotia.DataHubAPI.PointVQTFlags value that indicates which members of the VQT
    /// are set/valid.
    /// </summary>
    public PointVQTFlags Flags
    {
      get { return m_flags; }
      set
      {
        if (m_flags == value) return;
        m_flags = value;
        OnPropertyChanged("Flags");
      }
    }

    PointType m_valueType;

    /// <summary>
    /// A PointType value showing the data type of the value.
    /// </summary>
    public PointType ValueType
    {
      get { return m_valueType; }
      set
      {
        if (m_valueType == value) return;
        m_valueType = value;
        OnPropertyChanged("ValueType");
      }
    }
    //**********************************************************************
    //    Methods
    //**********************************************************************
    /// <summary>
    /// Set the value of the VQT to one of the pre-defined types from an arbitrary string
    /// representation of that type. If the value does not match any of the predefined data
    /// types, just sets the current Value to the string.
    /// </summary>
    /// <param name="value">A string representation of the value.</param>
    public void setValueFromString(string value)
    {
      // The order matters. "42" becomes a long rather than a double. "3.5" fails INT64 and becomes
      // a double. "abc" ends as a string.
      bool success = false;
      success = setValueFromString(value, PointType.INT64);
      if (success == false)
      {
        success = setValueFromString(value, PointType.REAL);
        if (success == false)
        {
          success = setValueFromString(value, PointType.STRING);
          if (success == false)
          {
            Value = value;
          }
        }
      }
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
    public bool setValueFromString(string value, PointType type)
    {
      // ValueType changes only on success. On failure, Value and ValueType are left unchanged.
      bool success = true;
      switch (type)
      {
        case PointType.STRING:
          Value = value;
          break;
        case PointType.REAL:
          object dvalue;
          success = DataPointBase.GetDoubleValue(value, out dvalue);
          if (success)
            Value = dvalue;
          break;
        case PointType.INT64:
          long ivalue;
          // Invariant culture with NumberStyles.Integer allows a sign and surrounding white space
          // but no decimal point or group separator, so "1,000" and "2.0" fail.
          if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out ivalue) == false)
          {
            success = false;
          }
          else
          {
            Value = ivalue;
          }
          break;
        default:
          success = false;
          break;
      }
      if (success)
        ValueType = type;
      return (success);
    }

    public long IntVal { get { return (getIntValue()); } }
    public double DblVal { get { return (getDoubleValue()); } }
    public string StrVal { get { return (getStringValue()); } }
    /// <summary>
    /// Get the value of the point as a string independent of the underlying type.
    /// </summary>
    public string getStringValue()
    {
      return (DataPointBase.getStringValue(Value));
    }
    /// <summary>
    /// Get the value of the underlying point as a double regardless of the underlying
    /// value type.
    /// </summary>
    public Double getDoubleValue()
    {
      double result = 0.0;
      try
      {
        if (Value is string)
        {
          object tempvalue;
          if (DataPointBase.GetDoubleValue((string) Value, out tempvalue))
          {
            result = (double) tempvalue;
          }
        }
        else
        {
          result = Convert.ToDouble(Value, CultureInfo.InvariantCulture);
        }
      }catch
      {}

      return (result);
    }
    /// <summary>
    /// Get the value of the underlying point as a long regardless of the underlying
    /// value type.
    /// </summary>
    public long getIntValue()
    {

      try
      {
        // Convert.ToInt64 rounds a double to the nearest integer, with halves to even, so 2.5
        // gives 2. Overflow or an unconvertible value gives 0.
        return (Convert.ToInt64(Value));
      }
      catch
      {
        return (0);
      }
    }
    /// <summary>
    /// Get the domain name part of the point name. 
    /// </summary>
    /// <remarks>Not to be confused with DataDomain.</remarks>
    /// <returns>The first part of the point name before the first colon iff the point name is
    /// fully qualified or "&lt;none&gt;" if it is not.</returns>
    public string DomainName
    {
      get
      {
        string result = "<none>";
        if (Name.Contains(':'))
        {
          result = Name.Split(':')[0];
        }
        return (result);
      }
    }
    /// <summary>
    /// Get the unqualified point name.
    /// </summary>
    /// <returns>The last part of the point name after the final colon.</returns>
    public string BaseName
    {
      get
      {
        return(DataPointBase.unqualifyName(Name));
      }
    }
    /// <summary>
    /// Get the date/time value portion of the timestamp as a DateTime.
    /// </summary>
    /// <returns>The converted timestamp as a DateTime.</returns>
    public DateTime DateTime
    {
      get
      {
        // The OA date counts days from 30 December 1899. The result is labelled UTC without any
        // conversion, so 25569.0 reads as 1970-01-01 00:00 UTC.
        return(DateTime.SpecifyKind(DateTime.FromOADate(Timestamp), DateTimeKind.Utc));
      }
    }
    /// <summary>
    /// Get the timestamp as an ISO 8601-compatible string.
    /// </summary>
    /// <returns>The ISO 8601 date/time string with wall time.</returns>
    public string IsoTimestamp
    {
      get
      {
        // T and Z are literal characters. The invariant culture keeps ':' and the Gregorian
        // calendar.
        return (DateTime.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture));
      }
    }
    /// <summary>
    /// Get the timestamp as milliseconds since 12:00am January 1, 1970 for use with ngComm interval
    /// data callback.
    /// </summary>
    /// <returns>Integer of milliseconds since 12:00am January 1, 1970.</returns>
    public long JsonTimestamp
    {
      get
      {
        // The epoch DateTime has Unspecified kind, and Subtract ignores kind. For Timestamp
        // 25569.5 the result is 43200000. Fractional milliseconds are rounded to the nearest
        // value.
        return (Convert.ToInt64(DateTime.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds));
      }
    }
    /// <summary>
    /// Get the unix timestamp (seconds since 12:00am January 1, 1970) for the value.
    /// </summary>
    public double UnixTimestamp
    {
      get
      {
        // Keeps fractional seconds. For Timestamp 25569.5 the result is 43200.0.
        return(DateTime.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
      }
    }
    /// <summary>
    /// Return a string representing the value as acceptable for passing to ngObj / ngComm functions in
    /// JavaScript.
    /// </summary>
    /// <remarks>This defines how values get passed back into the DataHub from widgets.</remarks>
    public string JsonValue
    {
      get
      {
        return(GetJsonValue(Value));
      }
    }
    /// <summary>
    /// Recursive function to get stringified JSON values.
    /// </summary>
    private string GetJsonValue(object value)
    {
      if (value == null)
      {
        // Null is written as an empty JSON string rather than null.
        return ("\"\"");
      }
      IEnumerable enumerable = value as IEnumerable;
      // Strings must be tested before IEnumerable. A string enumerates as chars and would
      // otherwise become an array of one-character strings.
      if (value is string)
      {
        return(LispString.EscapedString(value as string, true, true));
      }
      else if (value is Boolean)
      {
        // Lowercase JSON literals. bool.ToString would give "True" or "False".
        return ((bool) value ? "true" : "false");
      }
      else if (enumerable != null)
      {
        bool first = true;
        StringBuilder sb = new StringBuilder();
        sb.Append("[");
        foreach (object element in enumerable)
        {
          if (!first)
          {
            sb.Append(",");
          }
          first = false;

          // Recursive, so nested collections become nested arrays. An empty collection gives "[]".
          sb.Append(GetJsonValue(element));
        }
        sb.Append("]");
        return(sb.ToString());
      }
      else if (Extensions.IsNumeric(value))
      {
        // NaN and the infinities are not valid JSON numbers, so they are written as quoted
        // strings.
        if (Extensions.IsIndeterminateFloat(value))
        {
          return("\"" + DataPointBase.getStringValue(value) + "\"");
        }
        // Strings never reach this point, because numeric strings were already handled as strings
        // above. The conversion uses the invariant culture.
        return(Convert.ToString(value, CultureInfo.InvariantCulture));
      }

      return(LispString.EscapedString(value.ToString(), true, true));
    }
  }

}
