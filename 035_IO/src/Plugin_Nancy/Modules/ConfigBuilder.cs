/*
 * Accumulates config script text in a single StringBuilder, and each typed Append call writes one
 * line of the form (name value), or (name . value) when dotted. Every call returns the same
 * builder, so calls can be chained. The nullable overloads substitute false or 0 and forward to
 * the plain overloads. String values pass through LispString.EscapedString. ToString returns
 * everything appended since construction or the last Clear.
 */
using Valrotia;
using System;
using System.Text;

namespace Plugin_Nancy.Modules
{
   /// <summary>
   /// A class that helps building config scripts.
   /// </summary>
   internal class ConfigBuilder
   {
      StringBuilder sb;

      public ConfigBuilder()
      {
         this.sb = new StringBuilder();
      }

      /// <summary>
      /// Clears the underlying string builder
      /// </summary>
      public void Clear()
      {
         this.sb.Clear();
      }

      /// <summary>
      /// Separator between name and value: " . " makes a dotted pair, while a single space makes a
      /// plain list.
      /// </summary>
      private string Dot(bool dotted)
      {
         if (dotted) return " . ";
         return " ";
      }

      /// <summary>
      /// Appends empty string, if other values are null
      /// </summary>
      public ConfigBuilder Append(object o)
      {
         sb.Append(o);
         return this;
      }

      public ConfigBuilder AppendFormat(String format, params object[] o)
      {
         sb.AppendFormat(format, o);
         return this;
      }

      /// <summary>
      /// Dotted booleans become t or nil, and plain ones become 1 or 0. For example, ("Enabled",
      /// true, true) gives "(Enabled . t)" and ("Enabled", false) gives "(Enabled 0)".
      /// </summary>
      public ConfigBuilder Append(String name, bool value, bool dotted = false)
      {
         if (dotted)
            sb.AppendFormat("({0}{1}{2})\n", name, Dot(dotted), value ? "t" : "nil");
         else
            sb.AppendFormat("({0}{1}{2})\n", name, Dot(dotted), value ? 1 : 0);
         return this;
      }

      /// <summary>
      /// Null bools will be 'false' !!
      /// </summary>
      public ConfigBuilder Append(String name, Boolean? value, bool dotted = false)
      {
         return Append(name, value.HasValue ? value.Value : false, dotted);
      }

      public ConfigBuilder Append(String name, int value, bool dotted = false)
      {
         sb.AppendFormat("({0}{1}{2})\n", name, Dot(dotted), value);
         return this;
      }

      public ConfigBuilder Append(String name, int? value, bool dotted = false)
      {
         return Append(name, value.HasValue ? (int)value.Value : 0, dotted);
      }

      public ConfigBuilder AppendHex(String name, int value, bool dotted = false)
      {
         // X writes the int's bits in upper-case hex, so 255 writes (name 0xFF) and -1 writes
         // (name 0xFFFFFFFF).
         sb.AppendFormat("({0}{1}0x{2:X})\n", name, Dot(dotted), value);
         return this;
      }

      public ConfigBuilder AppendHex(String name, int? value, bool dotted = false)
      {
         return AppendHex(name, value.HasValue ? (int)value.Value : 0, dotted);
      }

      public ConfigBuilder Append(String name, double value, bool dotted = false)
      {
         // AppendFormat formats the double with the current culture's number format.
         sb.AppendFormat("({0}{1}{2})\n", name, Dot(dotted), value);
         return this;
      }

      public ConfigBuilder Append(String name, double? value, bool dotted = false)
      {
         return Append(name, value.HasValue ? value.Value : 0,dotted);
      }

      public ConfigBuilder Append(String name, String value, bool dotted = false)
      {
         // This overload always passes the value with quoting switched on.
         return Append(name, value, true, dotted);
      }

      public ConfigBuilder Append(String name, String value, bool quoted, bool dotted)
      {
         sb.AppendFormat("({0}{1}{2})\n", name, Dot(dotted), LispString.EscapedString(value, quoted, quoted));
         return this;
      }

      public ConfigBuilder AppendSymbol(String name, String value, bool dotted = false, bool quoteOnlyEmpty = false)
      {
         // A null or empty value is quoted, and so is a value starting with "<" unless
         // quoteOnlyEmpty is set. Anything else is written unquoted as a bare symbol.
         bool quoted = false;
         if (string.IsNullOrEmpty(value)) quoted = true;
         else if (!quoteOnlyEmpty && value.StartsWith("<")) quoted = true; // NID & URI
         Append(name, value, quoted , dotted);
         return this;
      }

      /// <summary>
      /// Returns the escaped, quoted form of s without appending anything to the builder.
      /// </summary>
      public String String(string s)
      {
         return LispString.EscapedString(s, true, true);
      }

      public override string ToString()
      {
         return sb.ToString();
      }
   }
}
