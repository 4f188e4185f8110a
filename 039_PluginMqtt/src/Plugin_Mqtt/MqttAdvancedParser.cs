/*
 * Describes one advanced MQTT parser: a JSON schema text, receive and initialization scripts, a
 * send document, enable flags and an ordered list of publish formats. Each setter skips equal
 * values and otherwise raises PropertyChanged. The schema text is parsed lazily into an
 * NJsonSchema object and cached until JsonSchema changes. Equals, CopyFrom and Copy cover the same
 * persisted properties. Publish formats are duplicated one by one, so a copy can be edited apart
 * from its source. IsValidJson and ShowNameEditor are screen state, left out of XML, comparison
 * and copying.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;

using NJsonSchema;

namespace Plugin_Mqtt;

[XmlRoot]
public class MqttAdvancedParser : IEquatable<MqttAdvancedParser>,
  System.ComponentModel.INotifyPropertyChanged
{
  public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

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

  private string _JsonSchema;
  public string JsonSchema
  {
    get => _JsonSchema;
    set
    {
      if (string.Equals(_JsonSchema, value, StringComparison.Ordinal))
      {
        return;
      }

      _JsonSchema = value;
      // Clearing the cache and announcing Schema makes bound views read Schema again, which
      // re-parses the new text on the next get.
      _Schema = null;
      OnPropertyChanged(nameof(Schema));
      OnPropertyChanged(nameof(JsonSchema));
    }
  }

  private string _ReceiveProcessingScript;
  public string ReceiveProcessingScript
  {
    get => _ReceiveProcessingScript;
    set
    {
      if (string.Equals(_ReceiveProcessingScript, value, StringComparison.Ordinal))
      {
        return;
      }

      _ReceiveProcessingScript = value;
      OnPropertyChanged(nameof(ReceiveProcessingScript));
    }
  }

  private string _SampleJsonMessage;
  public string SampleJsonMessage
  {
    get => _SampleJsonMessage;
    set
    {
      if (string.Equals(_SampleJsonMessage, value, StringComparison.Ordinal))
      {
        return;
      }

      _SampleJsonMessage = value;
      OnPropertyChanged(nameof(SampleJsonMessage));
    }
  }

  private string _InitializationScript;
  public string InitializationScript
  {
    get => _InitializationScript;
    set
    {
      if (string.Equals(_InitializationScript, value, StringComparison.Ordinal))
      {
        return;
      }

      _InitializationScript = value;
      OnPropertyChanged(nameof(InitializationScript));
    }
  }

  private string _SendAspDocument;
  public string SendAspDocument
  {
    get => _SendAspDocument;
    set
    {
      if (string.Equals(_SendAspDocument, value, StringComparison.Ordinal))
      {
        return;
      }

      _SendAspDocument = value;
      OnPropertyChanged(nameof(SendAspDocument));
    }
  }

  private bool _EnableReceiveProcessor;
  public bool EnableReceiveProcessor
  {
    get => _EnableReceiveProcessor;
    set
    {
      if (_EnableReceiveProcessor == value)
      {
        return;
      }

      _EnableReceiveProcessor = value;
      OnPropertyChanged(nameof(EnableReceiveProcessor));
    }
  }

  private bool _EnableSendDocument;
  public bool EnableSendDocument
  {
    get => _EnableSendDocument;
    set
    {
      if (_EnableSendDocument == value)
      {
        return;
      }

      _EnableSendDocument = value;
      OnPropertyChanged(nameof(EnableSendDocument));
    }
  }

  private bool _IsEnabled;
  public bool IsEnabled
  {
    get => _IsEnabled;
    set
    {
      if (_IsEnabled == value)
      {
        return;
      }

      _IsEnabled = value;
      OnPropertyChanged(nameof(IsEnabled));
    }
  }

  private bool _IsDefaultPublisher;
  public bool IsDefaultPublisher
  {
    get => _IsDefaultPublisher;
    set
    {
      if (_IsDefaultPublisher == value)
      {
        return;
      }

      _IsDefaultPublisher = value;
      OnPropertyChanged(nameof(IsDefaultPublisher));
    }
  }

  private ObservableCollection<MqttPublishFormat> _PublishFormats;
  public ObservableCollection<MqttPublishFormat> PublishFormats
  {
    get => _PublishFormats;
    set
    {
      if (Equals(_PublishFormats, value))
      {
        return;
      }

      _PublishFormats = value;
      OnPropertyChanged(nameof(PublishFormats));
    }
  }


  private bool _IsValidJson;
  [XmlIgnore]
  public bool IsValidJson
  {
    get => _IsValidJson;
    set
    {
      if (_IsValidJson == value)
      {
        return;
      }

      _IsValidJson = value;
      OnPropertyChanged(nameof(IsValidJson));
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
      {
        return;
      }

      _ShowNameEditor = value;
      OnPropertyChanged(nameof(ShowNameEditor));
    }
  }

  private NJsonSchema.JsonSchema _Schema;
  [XmlIgnore]
  public NJsonSchema.JsonSchema Schema
  {
    get
    {
      // The parse runs only while nothing is cached, so a failed parse leaves _Schema null and the
      // next read tries again. A null JsonSchema makes Regex.Replace throw, which lands in the
      // same catch.
      if (_Schema == null)
      {
        try
        {
          const string blockComments = "/\\*(.*?)\\*/";
          const string lineComments = "//(.*?)\\r?\\n";
          const string strings = "\"((\\\\[^\\n]|[^\"\\n])*)\"";
          const string verbatimStrings = "@(\"[^\"]*\")+";
          var noComments = _JsonSchema;

          noComments = Regex.Replace(
              noComments,
              blockComments + "|" + lineComments + "|" +
              // return the matching string (not just comment) 
              // so that "//" in a string doesn't trigger comment
              strings + "|" + verbatimStrings,
              me =>
              {
                  // Block comments become empty text, and line comments become a newline, which
                  // restores the line break their match consumed.
                  return me.Value.StartsWith("/*") || me.Value.StartsWith("//") ? me.Value.StartsWith("//") ? Environment.NewLine : "" : me.Value;
              },
              RegexOptions.Singleline);

          // Result blocks the getter until parsing finishes, and any parse error thrown here is
          // swallowed by the catch below.
          _Schema = NJsonSchema.JsonSchema.FromJsonAsync(noComments, default(CancellationToken)).Result;
        }
        catch
        {
        }
      }

      return _Schema;
    }
  }

  /// <summary>
  /// A new parser starts enabled, not the default publisher, with an empty publish format list and
  /// a default receive script. The events raised here reach no handler, because nothing can have
  /// subscribed yet.
  /// </summary>
  public MqttAdvancedParser()
  {
    IsEnabled = true;
    IsDefaultPublisher = false;
    PublishFormats = new ObservableCollection<MqttPublishFormat>();
    ReceiveProcessingScript = "app.ProcessJson();\n";
  }

  /// <summary>
  /// PublishFormats are compared with SequenceEqual, which calls MqttPublishFormat.Equals pair by
  /// pair. The same formats in another order therefore make two parsers unequal.
  /// </summary>
  public bool Equals(MqttAdvancedParser y)
  {
    return Name == y.Name && JsonSchema == y.JsonSchema && ReceiveProcessingScript == y.ReceiveProcessingScript && SampleJsonMessage == y.SampleJsonMessage && SendAspDocument == y.SendAspDocument && EnableReceiveProcessor == y.EnableReceiveProcessor && EnableSendDocument == y.EnableSendDocument && InitializationScript == y.InitializationScript && IsEnabled == y.IsEnabled && IsDefaultPublisher == y.IsDefaultPublisher && PublishFormats.SequenceEqual(y.PublishFormats);
  }

  /// <summary>
  /// Assigning through the setters notifies listeners only of values that differ, and a changed
  /// JsonSchema also clears the cached Schema. The existing PublishFormats collection is refilled
  /// rather than replaced, so bindings to it stay attached.
  /// </summary>
  public void CopyFrom(MqttAdvancedParser other)
  {
    Name = other.Name;
    JsonSchema = other.JsonSchema;
    EnableReceiveProcessor = other.EnableReceiveProcessor;
    EnableSendDocument = other.EnableSendDocument;
    ReceiveProcessingScript = other.ReceiveProcessingScript;
    SampleJsonMessage = other.SampleJsonMessage;
    SendAspDocument = other.SendAspDocument;
    InitializationScript = other.InitializationScript;
    IsEnabled = other.IsEnabled;
    IsDefaultPublisher = other.IsDefaultPublisher;
    PublishFormats.Clear();
    foreach (var pdf in other.PublishFormats)
    {
      PublishFormats.Add(pdf.Copy());
    }
  }

  public MqttAdvancedParser Copy()
  {
    var res = new MqttAdvancedParser();
    res.CopyFrom(this);
    return res;
  }

  public virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
}
