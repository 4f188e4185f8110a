/*
 * Holds a name for one MqttAdvancedParser together with the file it came from, and raises
 * PropertyChanged only when a property really changes, so bound views refresh. Filename is left
 * out of XML serialization.
 */
using System;
using System.Xml.Serialization;

namespace Plugin_Mqtt;

public class MqttAdvancedFormatTemplate : System.ComponentModel.INotifyPropertyChanged
{
  public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

  private string _Filename;
  [XmlIgnore]
  public string Filename
  {
    get => _Filename;
    set
    {
      if (string.Equals(_Filename, value, StringComparison.Ordinal))
      {
        return;
      }

      _Filename = value;
      OnPropertyChanged(nameof(Filename));
    }
  }

  private string _Name;
  public string Name
  {
    get => _Name;
    set
    {
      if (string.Equals(_Name, value, StringComparison.Ordinal))
      {
        return;
      }

      _Name = value;
      OnPropertyChanged(nameof(Name));
    }
  }

  private MqttAdvancedParser _Parser;
  public MqttAdvancedParser Parser
  {
    get => _Parser;
    set
    {
      // The static object.Equals used here compares references, because MqttAdvancedParser only
      // adds an IEquatable overload. Assigning a different instance with equal content therefore
      // still raises the event.
      if (Equals(_Parser, value))
      {
        return;
      }

      _Parser = value;
      OnPropertyChanged(nameof(Parser));
    }
  }

  public MqttAdvancedFormatTemplate()
  {
  }

  public virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
}
