/*
 * Describes one column of a security table, pairing its name with the declared database type and
 * the .NET Type chosen from that type name.
 */
using System;

namespace Valrotia.DataHub.Security
{
	/// <summary>
	/// Used by PersistentStore to manipulate ColumnHeaders when displaying Source Editor Behaviors.
	/// </summary>
	public class SecurityTableColumn
	{
		public string ColumnHeader; // Column header
		public string Name;         // Column Name
		public string TypeName;     // Database type
        public Type DataType;    // DataType
		public int Index;           // Index

        /// <summary>
        /// The name also starts out as the column header; Index is not set here and keeps 0 until
        /// assigned.
        /// </summary>
        public SecurityTableColumn(string name, string typename)
        {
            ColumnHeader = name;
            Name = name;
            TypeName = typename;
            // "integer" must match whole, ignoring case, so "int" or "bigint" falls through to
            // object, while the later tests match by prefix: "VARCHAR(50)" gives String and
            // "datetime" gives DateTime. typename must not be null, since methods are called on
            // it.
            if (typename.Equals("integer", StringComparison.InvariantCultureIgnoreCase))
            {
                DataType = typeof(Int32);
            }
            else if (typename.Equals("bool", StringComparison.InvariantCultureIgnoreCase) ||
                     typename.Equals("boolean", StringComparison.InvariantCultureIgnoreCase))
            {
                DataType = typeof(bool);
            }
            else if (typename.StartsWith("string", StringComparison.InvariantCultureIgnoreCase) ||
                     typename.StartsWith("varchar", StringComparison.InvariantCultureIgnoreCase) ||
                     typename.StartsWith("text", StringComparison.InvariantCultureIgnoreCase))
            {
                DataType = typeof(String);
            }
            else if (typename.StartsWith("datetime", StringComparison.InvariantCultureIgnoreCase))
            {
                DataType = typeof(DateTime);
            }
            else
            {
                DataType = typeof(object);
            }
        }
	}
}
