using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{ 
    /// <summary>
    /// A general response with a code, a data string and a message. The class itself does not
    /// enforce any link between Code and Message.
    /// </summary>
    public sealed class ApiResponse : IEquatable<ApiResponse>
    { 
        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        public ErrorCode Code { get; set; }

        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Calling this constructor gives an obsolete warning. Code is left at the default value of
        /// ErrorCode, and Data and Message are null.
        /// </summary>
        [Obsolete]
        public ApiResponse() {}
        /// <summary>
        /// Stores all three values as given.
        /// </summary>
        private ApiResponse(ErrorCode Code, string Data, string Message) {
            this.Code = Code;
            this.Data = Data;
            this.Message = Message;
        }
        public static ApiResponseBuilder Builder() { 
            return new ApiResponseBuilder();
        }

        public ApiResponseBuilder With()
        {
            // Copies Code, Data and Message into a new builder so one field can be changed, for
            // example the Message.
            return Builder().Code(Code).Data(Data).Message(Message);
        }

        /// <summary>
        /// Chainable setters; the last value set for a field is the one used.
        /// </summary>
        public sealed class ApiResponseBuilder
        {
            /// <summary>
            /// If Code is never called, Build passes the default value of ErrorCode.
            /// </summary>
            private ErrorCode _Code;
            private string _Data;
            private string _Message;

            internal ApiResponseBuilder() {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }
            public ApiResponseBuilder Code(ErrorCode value)
            {
                _Code = value;
                return this;
            }

            public ApiResponseBuilder Data(string value)
            {
                _Data = value;
                return this;
            }

            public ApiResponseBuilder Message(string value)
            {
                _Message = value;
                return this;
            }

            /// <summary>
            /// Build does not require Code, Data or Message to be set.
            /// </summary>
            public ApiResponse Build()
            {
                Validate();
                return new ApiResponse(
                    _Code,
                    _Data,
                    _Message
                );
            }

            private void Validate()
            {
            }
        }


        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            return this.PropertiesToString();
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Equality is by reference. Two responses with the same code and message are not
            // equal.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if ApiResponse instances are equal
        /// </summary>
        /// <param name="other">Instance of ApiResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(ApiResponse other)
        {
            return this.Equals((object)other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
	    public override int GetHashCode()
	    {
            // The hash code is per instance and matches the reference equality above.
            return base.GetHashCode();
	    }
    
        /// <summary>
        /// Compares two instances of ApiResponse
        /// </summary>
        /// <param name="left">Instance of ApiResponse to be compared</param>
        /// <param name="right">Instance of ApiResponse to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator == (ApiResponse left, ApiResponse right)
        {
            // The static object.Equals handles nulls first, so a null on either side never throws.
            return Equals(left, right);
        }

        /// <summary>
        /// Compares two instances of ApiResponse
        /// </summary>
        /// <param name="left">First instance of ApiResponse to compare</param>
        /// <param name="right">Second instance of ApiResponse to compare</param>
        /// <returns>Boolean</returns>
        public static bool operator != (ApiResponse left, ApiResponse right)
        {
            return !Equals(left, right);
        }
    }
}
