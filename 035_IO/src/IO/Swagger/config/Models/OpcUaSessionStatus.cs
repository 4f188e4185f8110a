using System;
using System.Collections.Generic;

using Sharpility.Extensions;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Session information.
  /// </summary>
  public sealed class OpcUaSessionStatus : IEquatable<OpcUaSessionStatus> {
    
    /// <summary>
    /// Session name given by the client.
    /// </summary>
    /// <value>Session name given by the client.</value>
    public string Name { get; set;}
    
    /// <summary>
    /// IP address of the client who has established the session.
    /// </summary>
    /// <value>IP address of the client who has established the session.</value>
    public string IpAddress { get; set;}
    
    /// <summary>
    /// Type of user.
    /// </summary>
    /// <value>Type of user.</value>
    public string UserType { get; set;}
    
    /// <summary>
    /// Name of the user.
    /// </summary>
    /// <value>Name of the user.</value>
    public string UserName { get; set;}
    
    /// <summary>
    /// Time stamp when the sever has last had a contact with the session.
    /// </summary>
    /// <value>Time stamp when the sever has last had a contact with the session.</value>
    public string LastContact { get; set;}
    
    /// <summary>
    /// ID of the session.\nFormat:  {Namespace, Numeric, String/Guid, ByteString, Type}
    /// </summary>
    /// <value>ID of the session.\nFormat:  {Namespace, Numeric, String/Guid, ByteString, Type}</value>
    public string SessionId { get; set;}
    
    /// <summary>
    /// Get or Set Subscriptions
    /// </summary>
    public List<OpcUaSubscriptionStatus> Subscriptions { get; set; }
    

    
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaSessionStatus" /> class. 
    /// </summary>
    [Obsolete("Use the Builder pattern to create new instances by calling: 'OpcUaSessionStatus.Builder()'")]
    public OpcUaSessionStatus() { }

    /// <summary>
    /// The constructor keeps all the strings as given, including LastContact and SessionId, with no
    /// parsing. Subscriptions is kept by reference.
    /// </summary>
    private OpcUaSessionStatus(string Name, string IpAddress, string UserType, string UserName, string LastContact, string SessionId, List<OpcUaSubscriptionStatus> Subscriptions) {
      this.Name = Name;
      this.IpAddress = IpAddress;
      this.UserType = UserType;
      this.UserName = UserName;
      this.LastContact = LastContact;
      this.SessionId = SessionId;
      this.Subscriptions = Subscriptions;
    }

    /// <summary>
    /// Create a new instance of a builder of OpcUaSessionStatus
    /// </summary>
    /// <remarks>Use this when you want to create a new instance of type OpcUaSessionStatus.</remarks>
    /// <returns>A new Builder instance of <see cref="OpcUaSessionStatus" /></returns>
    public static OpcUaSessionStatusBuilder Builder() {
      return new OpcUaSessionStatusBuilder();
    }

    /// <summary>
    /// Create a new instance of a builder based on this <see cref="OpcUaSessionStatus"/> instance
    /// </summary>
    /// <remarks>Use this when you want to create a new instance of type OpcUaSessionStatus based on an existing instance.</remarks>
    /// <returns>A new Builder instance of <see cref="OpcUaSessionStatus"/></returns>
    public OpcUaSessionStatusBuilder With() {
      // Carries all seven properties into the builder. The Subscriptions list is shared with this
      // instance, not copied.
      return Builder().Name(Name).IpAddress(IpAddress).UserType(UserType).UserName(UserName).LastContact(LastContact).SessionId(SessionId).Subscriptions(Subscriptions);
    }

    public override string ToString() {
      // Output includes the nested Subscriptions as formatted by Sharpility.
      return this.PropertiesToString();
    }
    
    public override bool Equals(object obj) {
      // Reference identity. Two sessions with the same SessionId are still different objects and
      // compare unequal.
      return base.Equals(obj);
    }
    
    public bool Equals(OpcUaSessionStatus other) {
      return Equals((object) other);
    }

    /// <summary>
    /// Identity hash, matching Equals.
    /// </summary>
    public override int GetHashCode() => base.GetHashCode();

    public static bool operator ==(OpcUaSessionStatus left, OpcUaSessionStatus right) {
      // True when both are null or both are the same reference.
      return Equals(left, right);
    }

    public static bool operator !=(OpcUaSessionStatus left, OpcUaSessionStatus right) {
      return !Equals(left, right);
    }

    /// <summary>
    /// Builder class for OpcUaSessionStatus
    /// </summary>
    /// <remarks>This class is using the builder pattern. Use this to create instances instead of using constructor directly. This allows for both required and optional builder properties (constructors with large argument list can be confusing)</remarks>
    public sealed class OpcUaSessionStatusBuilder {
      
      private string _Name;
      private string _IpAddress;
      private string _UserType;
      private string _UserName;
      private string _LastContact;
      private string _SessionId;
      /// <summary>
      /// All fields start null. LastContact and SessionId are plain strings here, so their format
      /// depends on whoever fills them in.
      /// </summary>
      private List<OpcUaSubscriptionStatus> _Subscriptions;

      internal OpcUaSessionStatusBuilder() { 
        // SetupDefaults assigns nothing.
        SetupDefaults();
      }

      private void SetupDefaults() {
      }

      /// <summary>
      /// Sets the optional Name for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaSessionStatusBuilder Name(string value) {
        this._Name = value;
        return this;
      }

      /// <summary>
      /// Sets the optional IpAddress for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaSessionStatusBuilder IpAddress(string value) {
        this._IpAddress = value;
        return this;
      }

      /// <summary>
      /// Sets the optional UserType for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaSessionStatusBuilder UserType(string value) {
        this._UserType = value;
        return this;
      }

      /// <summary>
      /// Sets the optional UserName for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaSessionStatusBuilder UserName(string value) {
        this._UserName = value;
        return this;
      }

      /// <summary>
      /// Sets the optional LastContact for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaSessionStatusBuilder LastContact(string value) {
        this._LastContact = value;
        return this;
      }

      /// <summary>
      /// Sets the optional SessionId for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaSessionStatusBuilder SessionId(string value) {
        this._SessionId = value;
        return this;
      }

      /// <summary>
      /// Sets the optional Subscriptions for the Builder instance
      /// </summary>
      /// <returns>The Builder instance</returns>
      public OpcUaSessionStatusBuilder Subscriptions(List<OpcUaSubscriptionStatus> value) {
        this._Subscriptions = value;
        return this;
      }

      /// <summary>
      /// Builds a new <see cref="OpcUaSessionStatus" />.
      /// </summary>
      /// <returns>A new <see cref="OpcUaSessionStatus" />.</returns>
      public OpcUaSessionStatus Build() {
        Validate();
        // Validate checks nothing. The argument order has to follow the constructor, and six
        // neighbouring string parameters would compile even if swapped.
        return new OpcUaSessionStatus(_Name, _IpAddress, _UserType, _UserName, _LastContact, _SessionId, _Subscriptions);
      }

      /// <summary>
      /// Validate the Builder instance
      /// </summary>
      /// <exception cref="InvalidOperationException">Will throw an exception if any argument fails the validation</exception>
      private void Validate() {
      }
    } 
  }
}
