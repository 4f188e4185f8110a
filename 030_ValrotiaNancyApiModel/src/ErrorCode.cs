using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model {
    /// <summary>
    /// Gets or sets the error code
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    
    public enum ErrorCode
    {

        /// <summary>
        /// Enum None for None
        /// </summary>
        None,

        /// <summary>
        /// Enum Error for Error
        /// </summary>
        Error,

        /// <summary>
        /// Enum UntrustedCertificate for UntrustedCertificate
        /// </summary>
        UntrustedCertificate    }

}
