using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using Sharpility.Extensions;
using Swagger = IO.Swagger;
using System.ComponentModel.DataAnnotations;

namespace IO.Swagger.config.Models {
  /// <summary>
  /// Response wrapper that carries an error code, a message and the list of stores found.
  /// </summary>
  public sealed class OpcUaCertificateStoreResponse : System.IEquatable<OpcUaCertificateStoreResponse>
  {
    
    // <summary>
    // Gets or Sets Code
    // </summary>
    public ErrorCode Code
    { get; set; }

/// <summary>
/// Gets or Sets Message
/// </summary>

    public string Message
    { get; set; }
/// <summary>
/// Gets or Sets Stores
/// </summary>

    public List<OpcUaCertificateStore> Stores
    { get; set; }

    
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaCertificateStoreResponse" /> class.
    /// </summary>
    [System.Obsolete]
    public OpcUaCertificateStoreResponse()
    {
      
    }

    /// <summary>
    /// Used only by the builder. Values are stored unchanged, and the Stores list is kept by
    /// reference.
    /// </summary>
    private OpcUaCertificateStoreResponse(ErrorCode Code, string Message, List<OpcUaCertificateStore> Stores) 
    {
      this.Code = Code;
      this.Message = Message;
      this.Stores = Stores;
    }

    /// <summary>
    /// Creates a builder for this type
    /// </summary>
    public static OpcUaCertificateStoreResponseBuilder Builder()
    {
      // A new builder leaves Code at the enum's default value and leaves Message and Stores null.
      return new OpcUaCertificateStoreResponseBuilder();
    }

    /// <summary>
    /// Declares a builder using the object's current state
    /// </summary>
    public OpcUaCertificateStoreResponseBuilder With()
    {
      
      // Copies Code and Message by value. Stores is passed as the same list instance, so the copy
      // and the original share it.
      return Builder()
        .Code(Code)
        .Message(Message)
        .Stores(Stores);
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      // Produces a readable property listing through Sharpility, not the JSON body sent to
      // clients.
      return this.PropertiesToString();
    }

    /// <summary>
    /// Returns true if the objects are equal
    /// </summary>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj)
    {
      // Uses reference identity. Two responses with the same code, message and stores are still
      // unequal.
      return base.Equals(obj);
    }

    /// <summary>
    /// Returns true if OpcUaCertificateStoreResponse instances are equal
    /// </summary>
    /// <param name="other">Instance of OpcUaCertificateStoreResponse to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(OpcUaCertificateStoreResponse other)
    {
      // Delegates to the object overload, so null yields false.
      return this.Equals((object)other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
      // The identity hash stays consistent with the identity equality.
      return base.GetHashCode();
    }

    /// <summary>
    /// Determine if two objects are the same
    /// </summary>
    public static bool operator ==(OpcUaCertificateStoreResponse left, OpcUaCertificateStoreResponse right)
    {
      // Object.Equals makes two nulls equal and one null unequal before it reaches the identity
      // check.
      return Object.Equals(left, right);
    }

    /// <summary>
    /// Determine if two objects not same
    /// </summary>
    public static bool operator !=(OpcUaCertificateStoreResponse left, OpcUaCertificateStoreResponse right)
    {
      return !Object.Equals(left, right);
    }


/// <summary>
    /// Enables fluent creation of OpcUaCertificateStoreResponse objects.
    /// </summary>
    public sealed class OpcUaCertificateStoreResponseBuilder {

      
      /// <summary>
      /// Unless Code is called, this keeps the enum's default value, which is whatever member has
      /// value zero.
      /// </summary>
      private ErrorCode _Code;
      private string _Message;
      private List<OpcUaCertificateStore> _Stores;
      /// <summary>
      /// Initializes a new instance of the <see cref="OpcUaCertificateStoreResponseBuilder" /> class.
      /// </summary>
      internal OpcUaCertificateStoreResponseBuilder() {
        // No defaults are applied here.
        SetupDefaults();
      }
      private void SetupDefaults()
      {
      }

      /// <summary>
      /// Sets the Code property
      /// </summary>
      public OpcUaCertificateStoreResponseBuilder Code(ErrorCode value)
      {
        _Code = value;
        return this;
      }
      
      /// <summary>
      /// Sets the Message property
      /// </summary>
      public OpcUaCertificateStoreResponseBuilder Message(string value)
      {
        _Message = value;
        return this;
      }
      
      /// <summary>
      /// Sets the Stores property
      /// </summary>
      public OpcUaCertificateStoreResponseBuilder Stores(List<OpcUaCertificateStore> value)
      {
        _Stores = value;
        return this;
      }
      
      /// <summary>
      /// Builds a new OpcUaCertificateStoreResponse using the provided values
      /// </summary>
      public OpcUaCertificateStoreResponse Build()
      {
        // Validate is empty, so a response can be built with no code, message or stores set.
        Validate();
        return new OpcUaCertificateStoreResponse(_Code, _Message, _Stores);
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
