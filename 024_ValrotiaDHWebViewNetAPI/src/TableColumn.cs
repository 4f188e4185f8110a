/*
 * Describes one table column and turns its raw cell text into typed values. A column has a name, a
 * type name and an integer ODBC code, all stored as dependency properties. TranslateValue and
 * DefaultValue both choose their result by matching TypeName against the TableData type constants.
 * The loaders in TableData use DefaultValue to seed new row cells and TranslateValue to convert
 * parsed text. Two columns are equal when the name, the type name and the ODBC code all match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Valrotia.DHWebViewNetAPI
{
    public class TableColumn : DependencyObject, IEqualityComparer<TableColumn>, IEquatable<TableColumn>
    {
        /// <summary>
        /// All three properties are registered with null metadata, so an unset column reads a null
        /// Name and TypeName and an OdbcType of 0.
        /// </summary>
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register(nameof(Name),
            typeof(string), typeof(TableColumn), null);
        public static readonly DependencyProperty TypeNameProperty = DependencyProperty.Register(nameof(TypeName),
            typeof(string), typeof(TableColumn), null);
        public static readonly DependencyProperty OdbcTypeProperty = DependencyProperty.Register(nameof(OdbcType),
            typeof(int), typeof(TableColumn), null);
        public string Name { 
            get {
                return (string)GetValue(NameProperty);
            } 
            set {
                SetValue(NameProperty, value);
            }
        }
        public string TypeName {
            get {
                return (string)GetValue(TypeNameProperty);
            }
            set {
                SetValue(TypeNameProperty, value);
            }
        }
        public int OdbcType {
            get {
                return (int)GetValue(OdbcTypeProperty);
            }
            set {
                SetValue(OdbcTypeProperty, value);
            }
        }

        public TableColumn() { }

        /// <summary>
        /// A parse failure never throws; it yields the type's fallback instead. In an int column
        /// "abc" and "3.5" both become 0, because int.TryParse rejects a decimal point. A double
        /// column turns "2.5" into 2.5. BoolType and any unknown type name fall to the default
        /// branch and keep the text.
        /// </summary>
        public object TranslateValue(string value)
        {
            object item = value;

            switch (TypeName)
            {
                case TableData.DoubleType:
                    double d_val = 0.0;
                    double.TryParse(value, out d_val);
                    item = d_val;
                    break;

                case TableData.IntType:
                    int i_val = 0;
                    int.TryParse(value, out i_val);
                    item = i_val;
                    break;

                case TableData.DateType:
                    DateTime dt_val = DateTime.Now;
                    // An unparsable date gives DateTime.MinValue, the value TryParse leaves in its
                    // out parameter when it fails.
                    DateTime.TryParse(value, out dt_val);
                    item = dt_val;
                    break;

                case TableData.StringType:
                default:
                    // A null input is returned as null, because item already holds it.
                    if (value != null)
                        item = (value as string).ToString();
                    break;
            }
            return item;
        }

        /// <summary>
        /// Gives the value a new row cell starts with: zero for numeric types and default(DateTime)
        /// for dates. Strings, BoolType and unrecognised type names get null because item is never
        /// reassigned for them.
        /// </summary>
        public object DefaultValue()
        {
            object item = null;
            switch (TypeName)
            {
                case TableData.DoubleType:
                    item = (double)0.0;
                    break;

                case TableData.IntType:
                    item = (int)0;
                    break;

                case TableData.DateType:
                    item = (DateTime)default(DateTime);
                    break;

                case TableData.StringType:
                    item = (string)null;
                    break;
            }
            return item;
        }

        /// <summary>
        /// The comparer forms delegate to the instance Equals and GetHashCode of the first
        /// argument, so that argument must not be null.
        /// </summary>
        bool IEqualityComparer<TableColumn>.Equals(TableColumn x, TableColumn y)
        {
            return x.Equals(y);
        }

        int IEqualityComparer<TableColumn>.GetHashCode(TableColumn obj)
        {
            return obj.GetHashCode();
        }

        /// <summary>
        /// All three fields must match, and strings are compared ordinally. The TableRow.Equals
        /// override uses this to check that two rows share the same column layout.
        /// </summary>
        public bool Equals(TableColumn tc)
        {
            return Name.Equals(tc.Name) && TypeName.Equals(tc.TypeName) && OdbcType.Equals(tc.OdbcType);
        }

        /// <summary>
        /// Hashes the concatenated text of all three fields. For example, Name "Price", TypeName
        /// "double" and OdbcType 8 hash the string "Pricedouble8".
        /// </summary>
        public int GetHashCode()
        {
            return (Name + TypeName + OdbcType.ToString()).GetHashCode();
        }

        /// <summary>
        /// Returns only the column name, so anything that formats a column through ToString shows
        /// its name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
