using System;
using System.Collections.Generic;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// Provides representation of a category of alarm condition on the server.
    /// Each category has a set of attributes that apply to conditions of the category.
    /// </summary>
    public class AECategory
    {
        /// <summary>
        /// The name is the key in the model's Categories dictionary.
        /// </summary>
        public string Name { get; set; }
        public int Type { get; set; }
        public List<AEAttribute> Attributes { get; set; }
        /// <summary>
        /// Neither list is filled by the model's parsing, so both stay empty unless a caller fills
        /// them.
        /// </summary>
        public List<AECondition> Conditions { get; set; }

        public AECategory()
        {
            Attributes = new List<AEAttribute>();
            Conditions = new List<AECondition>();
        }
        public AECategory(string name)
            : this()
        {
            Name = name;
        }

    }
}
