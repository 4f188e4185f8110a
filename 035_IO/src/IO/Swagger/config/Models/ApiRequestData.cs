using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// A mutable model carrying an error code, a data string and a message. Equality is by
    /// reference.
    /// </summary>
    public sealed class ApiRequestData : System.IEquatable<ApiRequestData>
    { 
        [Obsolete("Only used by serializer, use Builder!")]
        public ApiRequestData() { } 
        private ApiRequestData(ErrorCode Code, string Data, string Message) 
        {
            this.Code = Code;
            this.Data = Data;
            this.Message = Message;
        }

        public static ApiRequestDataBuilder Builder()
        {
            return new ApiRequestDataBuilder();
        }
        /// <summary>
        /// Every field is an immutable string or an enum value, so the copy is fully independent of
        /// this instance.
        /// </summary>
        public ApiRequestDataBuilder With ()
        {               
            return Builder ()
                .Code (Code)
                .Data (Data)
                .Message (Message);
        }

        /// <summary>
        /// The builder accepts any combination of values, including nulls.
        /// </summary>
        public sealed class ApiRequestDataBuilder
        {
            private ErrorCode _Code;
            private string _Data;
            private string _Message;

            internal ApiRequestDataBuilder() 
            {
                SetupDefaults();
            }
        
            /// <summary>
            /// Nothing is defaulted here. Code stays at the ErrorCode enum's default value unless
            /// set.
            /// </summary>
            private void SetupDefaults()
            {
            }

            public ApiRequestDataBuilder Code (ErrorCode value)
            { 
                _Code = value;
                return this; 
            }
            public ApiRequestDataBuilder Data (string value)
            { 
                _Data = value;
                return this; 
            }
            public ApiRequestDataBuilder Message (string value)
            { 
                _Message = value;
                return this; 
            }

            /// <summary>
            /// Build never throws, because Validate accepts every state.
            /// </summary>
            public ApiRequestData Build()
            {
                Validate(); 
                return new ApiRequestData (_Code, _Data, _Message); 
            }

            private void Validate()
            {
            }
        }

        
        /// <summary>
        /// Gets or Sets Code
        /// </summary>            
        public ErrorCode Code { get; set; }

        public string Data { get; set; }

        public string Message { get; set; }

        /// <overloads>
        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="ApiRequestData" />.
        /// </summary>
        /// </overloads>
        /// <returns>A <see cref="string"/> that represents the current <see cref="ApiRequestData" />.</returns>
        public override string ToString()
        {
            return this.PropertiesToString();
        }

        /// <overloads>
        ///     <summary>
        ///     Determines whether the specified <see cref="object"/> is equal to the current <see cref="ApiRequestData"/>.
        ///     </summary>
        /// </overloads>
        /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="ApiRequestData"/>.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="object"/> is equal to the current <see cref="ApiRequestData"/>; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // This uses reference comparison, so two responses with identical fields are not
            // equal.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if ApiRequestData instances are equal
        /// </summary>
        public bool Equals(ApiRequestData other)
        {
            return this.Equals((object)other);
        }

        /// <overloads>
        ///     <summary>
        ///     Serves as the hash function for <see cref="ApiRequestData"/>
        ///     </summary>
        /// </overloads>
        /// <returns>A hash code for the current <see cref="ApiRequestData"/>.</returns>
        public override int GetHashCode()
        {
            // The hash is identity-based to match Equals.
            return base.GetHashCode();
        }

        /// <overloads>
        ///     <summary>
        ///     Indicates whether left and right are equal.
        ///     </summary>
        ///     <param name="left"></param>
        ///     <param name="right"></param>
        /// </overloads>
        /// <returns>A System.Boolean, true when instances are equal.</returns>
        public static bool operator == (ApiRequestData left, ApiRequestData right)
        {
            // Null-safe. Two nulls are equal.
            return object.Equals (left, right);
        }

        /// <overloads>
        ///     <summary>
        ///     Indicates whether left and right are not equal.
        ///     </summary>
        ///     <param name="left"></param>
        ///     <param name="right"></param>
        /// </overloads>
        /// <returns>A System.Boolean, true when instances are not equal.</returns>
        public static bool operator != (ApiRequestData left, ApiRequestData right)
        {
            return !object.Equals (left, right);
        }
    }

}
