/*
 * Groups attributes and conditions under a category name and numeric type. Both lists start empty,
 * so callers can add to them without null checks.
 */
namespace Valrotia
{
    using System;
	using System.Collections.Generic;

    public class AECategory
    {
        public AECategory()
        {
            this.Attributes = new List<AEAttribute>();
            this.Conditions = new List<AECondition>();
        }

        public AECategory(string name):this()
        {
            this.Name = name;
        }

        public string Name { get; set; }
        public int Type { get; set; }
        public List<AEAttribute> Attributes { get; set; }

        public List<AECondition> Conditions { get; set; }
    }
}
