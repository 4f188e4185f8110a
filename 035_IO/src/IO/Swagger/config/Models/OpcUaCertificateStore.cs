using System;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using Sharpility.Extensions;
using Swagger = IO.Swagger;
using System.ComponentModel.DataAnnotations;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Plain data holder for one certificate store. Every property has a public setter, so built
  /// instances stay mutable after Build.
  /// </summary>
  public sealed class OpcUaCertificateStore : System.IEquatable<OpcUaCertificateStore>
  {
    
    // <summary>
    // CertificateStore type
    // </summary>
    public string StoreType
    { get; set; }

    
    // <summary>
    // Path to your certificate store
    // </summary>
    public string StorePath
    { get; set; }

    
    // <summary>
    // Name of your certificate store
    // </summary>
    public string StoreName
    { get; set; }

    
    // <summary>
    // Gets or Sets Certificates
    // </summary>
    public List<OpcUaCertificate> Certificates
    { get; set; }

    
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaCertificateStore" /> class.
    /// </summary>
    [System.Obsolete]
    public OpcUaCertificateStore()
    {
      
    }

    /// <summary>
    /// Used only by the builder. Each argument is stored as given, with no null checks or defaults.
    /// </summary>
    private OpcUaCertificateStore(string StoreType, string StorePath, string StoreName, List<OpcUaCertificate> Certificates) 
    {
      this.StoreType = StoreType;
      this.StorePath = StorePath;
      this.StoreName = StoreName;
      // The list reference is stored, not copied, so later changes to the caller's list show up
      // here.
      this.Certificates = Certificates;
    }

    /// <summary>
    /// Creates a builder for this type
    /// </summary>
    public static OpcUaCertificateStoreBuilder Builder()
    {
      // A fresh builder starts with every field unset: null strings and a null list.
      return new OpcUaCertificateStoreBuilder();
    }

    /// <summary>
    /// Declares a builder using the object's current state
    /// </summary>
    public OpcUaCertificateStoreBuilder With()
    {
      
      // The copy shares the same Certificates list instance. Changing that list through the
      // builder's result also changes this object.
      return Builder()
        .StoreType(StoreType)
        .StorePath(StorePath)
        .StoreName(StoreName)
        .Certificates(Certificates);
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      // The text form comes from the Sharpility extension and lists the property values. It is not
      // a serialized form.
      return this.PropertiesToString();
    }

    /// <summary>
    /// Returns true if the objects are equal
    /// </summary>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
      // Equality is reference identity. Two stores with identical values compare unequal unless
      // they are the same instance.
      return base.Equals(obj);
    }

    /// <summary>
    /// Returns true if OpcUaCertificateStore instances are equal
    /// </summary>
    /// <param name="other">Instance of OpcUaCertificateStore to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(OpcUaCertificateStore other)
    {
      // Routes to the object overload, so a null argument gives false.
      return this.Equals((object)other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
      // Hash matches the identity equality above. Content-equal stores can land in different hash
      // buckets.
      return base.GetHashCode();
    }

    /// <summary>
    /// Determine if two objects are the same
    /// </summary>
    public static bool operator ==(OpcUaCertificateStore left, OpcUaCertificateStore right)
    {
      // Object.Equals treats two nulls as equal, returns false for one null, and otherwise defers
      // to the identity Equals.
      return Object.Equals(left, right);
    }

    /// <summary>
    /// Determine if two objects not same
    /// </summary>
    public static bool operator !=(OpcUaCertificateStore left, OpcUaCertificateStore right)
    {
      return !Object.Equals(left, right);
    }


/// <summary>
    /// Enables fluent creation of OpcUaCertificateStore objects.
    /// </summary>
    public sealed class OpcUaCertificateStoreBuilder {

      
      private string _StoreType;
      
      private string _StorePath;
      
      private string _StoreName;
      
      private List<OpcUaCertificate> _Certificates;
      /// <summary>
      /// Initializes a new instance of the <see cref="OpcUaCertificateStoreBuilder" /> class.
      /// </summary>
      internal OpcUaCertificateStoreBuilder() {
        // SetupDefaults assigns nothing, so any field not set before Build stays null.
        SetupDefaults();
      }
      private void SetupDefaults()
      {
      }

      /// <summary>
      /// Sets the StoreType property
      /// </summary>
      public OpcUaCertificateStoreBuilder StoreType(string value)
      {
        _StoreType = value;
        return this;
      }
      
      /// <summary>
      /// Sets the StorePath property
      /// </summary>
      public OpcUaCertificateStoreBuilder StorePath(string value)
      {
        _StorePath = value;
        return this;
      }
      
      /// <summary>
      /// Sets the StoreName property
      /// </summary>
      public OpcUaCertificateStoreBuilder StoreName(string value)
      {
        _StoreName = value;
        return this;
      }
      
      /// <summary>
      /// Sets the Certificates property
      /// </summary>
      public OpcUaCertificateStoreBuilder Certificates(List<OpcUaCertificate> value)
      {
        // The list is held by reference until Build passes it on.
        _Certificates = value;
        return this;
      }
      
      /// <summary>
      /// Builds a new OpcUaCertificateStore using the provided values
      /// </summary>
      public OpcUaCertificateStore Build()
      {
        // Validate performs no checks, so Build never throws and accepts nulls or empty values for
        // every field.
        Validate();
        return new OpcUaCertificateStore(_StoreType, _StorePath, _StoreName, _Certificates);
      }

      /// <summary>
      /// Validates the state within the builder
      /// </summary>
      private void Validate()
      {
        
      }
    }
  }
}
