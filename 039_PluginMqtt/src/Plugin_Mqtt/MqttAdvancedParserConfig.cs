/*
 * Serves as the root XML document for the advanced parser settings. It is written under an
 * AdvancedParser element, with each parser as a ParserDefinition element plus one global
 * initialization script. Equality compares the global script and the parsers in order. CopyFrom
 * rebuilds the parser list from copies of another config, so the two share no parser objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace Plugin_Mqtt;

[XmlRoot(ElementName = "AdvancedParser")]
public class MqttAdvancedParserConfig : IEqualityComparer<MqttAdvancedParserConfig>, IEquatable<MqttAdvancedParserConfig>,
  System.ComponentModel.INotifyPropertyChanged
{
  public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

  private ObservableCollection<MqttAdvancedParser> _ParserDefinitions;
  [XmlElement(ElementName = "ParserDefinition")]
  public ObservableCollection<MqttAdvancedParser> ParserDefinitions
  {
    get => _ParserDefinitions;
    set
    {
      if (Equals(_ParserDefinitions, value))
      {
        return;
      }

      _ParserDefinitions = value;
      OnPropertyChanged(nameof(ParserDefinitions));
    }
  }

  private string _GlobalInitializationScript;
  public string GlobalInitializationScript
  {
    get => _GlobalInitializationScript;
    set
    {
      if (string.Equals(_GlobalInitializationScript, value, StringComparison.Ordinal))
      {
        return;
      }

      _GlobalInitializationScript = value;
      OnPropertyChanged(nameof(GlobalInitializationScript));
    }
  }

  public MqttAdvancedParserConfig()
  {
    ParserDefinitions = new ObservableCollection<MqttAdvancedParser>();
  }

  public bool Equals(MqttAdvancedParserConfig x, MqttAdvancedParserConfig y)
  {
    // Parsers are paired by position using MqttAdvancedParser.Equals, so reordering the
    // definitions makes two configs unequal.
    return x.ParserDefinitions.SequenceEqual(y.ParserDefinitions) && x.GlobalInitializationScript == y.GlobalInitializationScript;
  }

  public int GetHashCode(MqttAdvancedParserConfig obj)
  {
    return base.GetHashCode();
  }

  public bool Equals(MqttAdvancedParserConfig other)
  {
    // This call resolves to the two-argument overload above, not to object.Equals.
    return Equals(this, other);
  }

  public void CopyFrom(MqttAdvancedParserConfig other)
  {
    // Without this check, copying a config onto itself would clear its own list and then loop over
    // the now empty list, losing every parser.
    if (this == other)
    {
      return;
    }

    GlobalInitializationScript = other.GlobalInitializationScript;
    ParserDefinitions.Clear();
    foreach (var pd in other.ParserDefinitions)
    {
      ParserDefinitions.Add(pd.Copy());
    }
  }

  public MqttAdvancedParserConfig Copy()
  {
    var res = new MqttAdvancedParserConfig();
    res.CopyFrom(this);
    return res;
  }

  public static bool ContentEquals(MqttAdvancedParserConfig x, MqttAdvancedParserConfig y)
  {
    // Two nulls count as equal and a single null as unequal, so callers can compare contents
    // without null checks of their own.
    return x != null && y != null ? x.Equals(y) : ReferenceEquals(x, y);
  }

  public virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
}
