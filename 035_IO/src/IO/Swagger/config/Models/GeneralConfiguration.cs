using System;
using System.Collections.Generic;
using System.Linq;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
  /// <summary>
  /// Settings model for the general configuration. Every flag is a nullable bool, so null means the
  /// value was not supplied, as opposed to an explicit false.
  /// </summary>
  public sealed class GeneralConfiguration : IEquatable<GeneralConfiguration>
  {
    //<summary>
    //Writes the new value if it is different from the old one and TransmitInsignificant is false;
    //</summary>
    public bool? TransmitInsignificant { get; set; }
    //<summary>
    //If DataHubConnector should create new Export domains when one is required but doesn't exist.
    //</summary>
    public bool? AutoCreateDomains { get; set; }
    //<summary>
    //If data points which lie before the last written timestamp should be skipped.
    //</summary>
    public bool? IgnoreOldData { get; set; }
    //<summary>
    //Uses the current timestamp if the timestamp is missing in the source data.
    //</summary>
    public bool? AutoTimestamp { get; set; }
    //<summary>
    //Determines whether a splash screen should be shown when DataHub is first launched.
    //</summary>
    public bool? ShowSplashScreen { get; set; }
    //<summary>
    //Determines whether a Demo Warning should be shown after the configuration has been deleted/invalidated.
    //</summary>
    public bool? ShowDemoWarning { get; set; }
    //<summary>
    //If set to true, DataHub will start up with the Windows-Login currently used.
    //</summary>
    public bool? StartOnLogin { get; set; }
    //<summary>
    //If set to true, DataHub will try to detect or start as single instance
    //</summary>
    public bool? AllowOnlyOneInstance { get; set; }
    //<summary>
    //List of all available export Domains. The list is not limited and is absractly defined by a user
    //</summary>
    public List<string> DataDomains { get; set; }

    /// <summary>
    /// Marked Obsolete so that calls from code raise a warning and go through Builder() instead.
    /// The JSON deserializer still needs a public parameterless constructor.
    /// </summary>
    [Obsolete]
    public GeneralConfiguration() { } // For Json Deserializer

    /// <summary>
    /// Only the builder calls this constructor. It stores each argument as given, with no defaults
    /// and no checks.
    /// </summary>
    private GeneralConfiguration(bool? TransmitInsignificant, bool? AutoCreateDomains, bool? IgnoreOldData, bool? AutoTimestamp, bool? ShowSplashScreen, bool? ShowDemoWarning, bool? StartOnLogin, bool? AllowOnlyOneInstance, List<string> DataDomains)
    {
      this.TransmitInsignificant = TransmitInsignificant;
      this.AutoCreateDomains = AutoCreateDomains;
      this.IgnoreOldData = IgnoreOldData;
      this.AutoTimestamp = AutoTimestamp;
      this.ShowSplashScreen = ShowSplashScreen;
      this.ShowDemoWarning = ShowDemoWarning;
      this.StartOnLogin = StartOnLogin;
      this.AllowOnlyOneInstance = AllowOnlyOneInstance;
      this.DataDomains = DataDomains;
    }

    /// <summary>
    /// Every builder field starts as null because SetupDefaults sets nothing. A property that is
    /// never set therefore stays null on the built object.
    /// </summary>
    public static GeneralConfigurationBuilder Builder()
    {
      return new GeneralConfigurationBuilder();
    }

    /// <summary>
    /// Returns a builder preloaded with this object's current values, so a caller can change a few
    /// fields and build a new instance. DataDomains is passed by reference, so both instances share
    /// the same list object.
    /// </summary>
    public GeneralConfigurationBuilder With()
    {
      return Builder().TransmitInsignificant(TransmitInsignificant).AutoCreateDomains(AutoCreateDomains).IgnoreOldData(IgnoreOldData).AutoTimestamp(AutoTimestamp).ShowSplashScreen(ShowSplashScreen).ShowDemoWarning(ShowDemoWarning).StartOnLogin(StartOnLogin).AllowOnlyOneInstance(AllowOnlyOneInstance).DataDomains(DataDomains);
    }

    public override string ToString()
    {
      return this.PropertiesToString();
    }

    /// <summary>
    /// Uses reference equality. Two instances with identical settings are not equal unless they are
    /// the same object.
    /// </summary>
    public override bool Equals(object obj)
    {
      return base.Equals(obj);
    }

    /// <summary>
    /// Forwards to Equals(object) so the typed and untyped overloads always agree.
    /// </summary>
    public bool Equals(GeneralConfiguration other)
    {
      return this.Equals((object)other);
    }

    /// <summary>
    /// The hash is identity-based, which keeps it consistent with reference Equals. Instances can
    /// serve as dictionary keys only as distinct objects.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Object.Equals handles null on either side, so comparing two nulls gives true and comparing
    /// null with an object gives false, with no exception.
    /// </summary>
    public static bool operator ==(GeneralConfiguration left, GeneralConfiguration right)
    {
      return Object.Equals(left, right);
    }

    public static bool operator !=(GeneralConfiguration left, GeneralConfiguration right)
    {
      return !Object.Equals(left, right);
    }

    /// <summary>
    /// Mutable fluent builder. Each setter overwrites the previous value and returns the same
    /// builder, so calling a setter twice keeps the last value.
    /// </summary>
    public sealed class GeneralConfigurationBuilder
    {
      private bool? _TransmitInsignificant;
      private bool? _AutoCreateDomains;
      private bool? _IgnoreOldData;
      private bool? _AutoTimestamp;
      private bool? _ShowSplashScreen;
      private bool? _ShowDemoWarning;
      private bool? _StartOnLogin;
      private bool? _AllowOnlyOneInstance;
      private List<string> _DataDomains;

      internal GeneralConfigurationBuilder()
      {
        SetupDefaults();
      }

      private void SetupDefaults()
      {
      }

      public GeneralConfigurationBuilder TransmitInsignificant(bool? value)
      {
        _TransmitInsignificant = value;
        return this;
      }

      public GeneralConfigurationBuilder AutoCreateDomains(bool? value)
      {
        _AutoCreateDomains = value;
        return this;
      }

      public GeneralConfigurationBuilder IgnoreOldData(bool? value)
      {
        _IgnoreOldData = value;
        return this;
      }

      public GeneralConfigurationBuilder AutoTimestamp(bool? value)
      {
        _AutoTimestamp = value;
        return this;
      }

      public GeneralConfigurationBuilder ShowSplashScreen(bool? value)
      {
        _ShowSplashScreen = value;
        return this;
      }

      public GeneralConfigurationBuilder ShowDemoWarning(bool? value)
      {
        _ShowDemoWarning = value;
        return this;
      }

      public GeneralConfigurationBuilder StartOnLogin(bool? value)
      {
        _StartOnLogin = value;
        return this;
      }

      public GeneralConfigurationBuilder AllowOnlyOneInstance(bool? value)
      {
        _AllowOnlyOneInstance = value;
        return this;
      }

      public GeneralConfigurationBuilder DataDomains(List<string> value)
      {
        _DataDomains = value;
        return this;
      }

      /// <summary>
      /// Validate checks nothing, so Build accepts any combination of values, including all nulls.
      /// </summary>
      public GeneralConfiguration Build()
      {
        Validate();

        return new GeneralConfiguration(_TransmitInsignificant, _AutoCreateDomains, _IgnoreOldData, _AutoTimestamp, _ShowSplashScreen, _ShowDemoWarning, _StartOnLogin, _AllowOnlyOneInstance, _DataDomains);
      }
      
      private void Validate()
      {
      }
    }
  }
}
