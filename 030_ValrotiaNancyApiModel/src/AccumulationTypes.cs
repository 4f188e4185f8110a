using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model {
    /// <summary>
    /// Gets or sets the aggregate type
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    
    public enum AccumulationTypes
    {

        /// <summary>
        /// Enum None for None
        /// </summary>
        None,

        /// <summary>
        /// Enum First for First
        /// </summary>
        First,

        /// <summary>
        /// Enum Last for Last
        /// </summary>
        Last,

        /// <summary>
        /// Enum Mean for Mean
        /// </summary>
        Mean,

        /// <summary>
        /// Enum Min for Min
        /// </summary>
        Min,

        /// <summary>
        /// Enum Max for Max
        /// </summary>
        Max,

        /// <summary>
        /// Enum MinMax for MinMax
        /// </summary>
        MinMax    }

}
