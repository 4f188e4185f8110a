/*
 * Describes one named publish format: its text, a multi-point flag, a flag marking it as the
 * default format, and an editor-visibility flag kept out of XML. Setters raise PropertyChanged
 * only on real changes. Equality, hashing and copying all use the same four persisted fields. The
 * class serves both as its own IEquatable and as an IEqualityComparer for collections of formats.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Plugin_Mqtt
{

  public class MqttPublishFormat : System.ComponentModel.INotifyPropertyChanged, IEqualityComparer<MqttPublishFormat>, IEquatable<MqttPublishFormat>
  {
    #region Events

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    #endregion

    private string _Name;
    public string Name
    {
      get => _Name;
      set
      {
        if (string.Equals(_Name, value, StringComparison.Ordinal))
          return;
        _Name = value;
        OnPropertyChanged(nameof(Name));
      }
    }

    private string _Text;
    public string Text
    {
      get => _Text;
      set
      {
        if (string.Equals(_Text, value, StringComparison.Ordinal))
          return;
        _Text = value;
        OnPropertyChanged(nameof(Text));
      }
    }

    private bool _IsMultiPoint;
    public bool IsMultiPoint
    {
      get => _IsMultiPoint;
      set
      {
        if (_IsMultiPoint == value)
          return;
        _IsMultiPoint = value;
        OnPropertyChanged(nameof(IsMultiPoint));
      }
    }

    private bool _IsDefaultPublishFormat;
    public bool IsDefaultPublishFormat
    {
      get => _IsDefaultPublishFormat;
      set
      {
        if (_IsDefaultPublishFormat == value)
          return;
        _IsDefaultPublishFormat = value;
        OnPropertyChanged(nameof(IsDefaultPublishFormat));
      }
    }

    private bool _ShowNameEditor;
    [XmlIgnore]
    public bool ShowNameEditor
    {
      get => _ShowNameEditor;
      set
      {
        if (_ShowNameEditor == value)
          return;
        _ShowNameEditor = value;
        OnPropertyChanged(nameof(ShowNameEditor));
      }
    }

    public MqttPublishFormat() { }

    public MqttPublishFormat Copy()
    {
      var res = new MqttPublishFormat();
      res.CopyFrom(this);
      return res;
    }

    /// <summary>
    /// ShowNameEditor is left as it was on the target, so a format made by Copy starts with it
    /// false.
    /// </summary>
    public void CopyFrom(MqttPublishFormat other)
    {
      Name = other.Name;
      Text = other.Text;
      IsMultiPoint = other.IsMultiPoint;
      IsDefaultPublishFormat = other.IsDefaultPublishFormat;
    }

    public bool Equals(MqttPublishFormat x, MqttPublishFormat y)
    {
      // Two nulls are equal, and a null x with a non-null y is not. Otherwise the instance Equals
      // below decides, and it returns false for a null y.
      if (x == null)
        return y == null;
      return x.Equals(y);
    }

    public int GetHashCode(MqttPublishFormat obj)
    {
      // The hash uses the same four fields that Equals compares, so equal formats hash alike. The
      // bool hashes are 1 and 0 combined by XOR, so swapping which flag is true gives the same
      // hash, and Equals still tells the two apart.
      return obj.Name.GetHashCode() ^ obj.Text.GetHashCode() ^ obj.IsMultiPoint.GetHashCode() ^ obj.IsDefaultPublishFormat.GetHashCode();
    }

    public bool Equals(MqttPublishFormat other)
    {
      if (other == null)
        return false;
      // String == compares ordinally, which matches the ordinal change checks in the setters.
      return Name == other.Name && Text == other.Text && IsMultiPoint == other.IsMultiPoint && IsDefaultPublishFormat == other.IsDefaultPublishFormat;
    }

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Raises the <see cref="System.ComponentModel.INotifyPropertyChanged.PropertyChanged"/> event.
    /// </summary>
    /// <param name="propertyName">Name of the property for which to raise the event.</param>
    public virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

    #endregion//INotifyPropertyChanged Members
  }
}
