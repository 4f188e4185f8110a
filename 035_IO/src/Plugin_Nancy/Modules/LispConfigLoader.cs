/*
 * Reads a whole file once at construction, splits it into expressions with LispString, and indexes
 * each expression under its first element, so values can be queried by name. When a name repeats,
 * every expression is kept in file order, but the single-value readers look only at the first. The
 * typed readers take an element index, where the default of 1 means the first element after the
 * name. They return false, 0 or null when the name is absent or the expression is too short.
 */
using Valrotia;
using System;
using System.Collections.Generic;
using System.IO;

namespace Plugin_Nancy.Modules
{
   internal class LispConfigLoader
   {
      string Content;

      public LispConfigLoader(string filename)
      {
         this.LoadFile(filename);
      }

      void LoadFile(string filename)
      {
         Expressions = new Dictionary<string, List<string[]>>();
         Content = File.ReadAllText(filename);
         LispString ls = new LispString(Content);
         string[] next;
         while ((next=ls.GetNextExpression()) != null)
         {
            // Expressions with no elements are skipped. Element 0 becomes the key, and the full
            // array, name included, is stored under it.
            if (next.Length == 0) continue;
            this.Add(next[0], next);
         }
      }

      /// <summary>
      /// Maps each name to every expression starting with that name, in file order. Keys compare
      /// case-sensitively under the default comparer.
      /// </summary>
      Dictionary<string, List<string[]>> Expressions;

      private void Add(string commandName, string[] args)
      {
         if (!Expressions.ContainsKey(commandName))
         {
            Expressions.Add(commandName, new List<string[]>());
         }
         Expressions[commandName].Add(args);
      }

      private string[] GetOneProperty(string propName)
      {
         List<string[]> lsAll = GetAllProperties(propName);
         if (lsAll.Count == 0) return null;
         return lsAll[0];
      }

      /// <summary>
      /// For a known name this returns the stored list itself, otherwise a fresh empty list, so
      /// callers never receive null.
      /// </summary>
      public List<string[]> GetAllProperties(string propName)
      {
         if (Expressions.ContainsKey(propName))
         {
            return Expressions[propName];
         }
         return new List<string[]>();
      }

      public bool ReadBool(string propName)
      {
         return ReadBool(GetOneProperty(propName));
      }

      public bool ReadBool(string propName, int index)
      {
         string[] s = GetOneProperty(propName);
         return ReadBool(s, index);
      }

      public bool ReadBool(string[] expr, int index = 1)
      {
         if (expr != null && expr.Length > index)
         {
            // A leading digit means an integer value, which is true when non-zero. A leading t or
            // T means true, and anything else, including nil, is false. For example, (Debug 2)
            // reads true.
            if (Char.IsDigit(expr[index][0]))
            {
               return Int64.Parse(expr[index]) != 0;
            }
            else if (expr[index][0] == 't' || expr[index][0] == 'T')
            {
               return true;
            }
         }
         return false;
      }

      public int ReadInt(string propName)
      {
         return ReadInt(GetOneProperty(propName));
      }

      public int ReadInt(string propName, int index = 1)
      {
         string[] s = GetOneProperty(propName);
         return ReadInt(s, index);
      }

      public int ReadInt(string[] expr, int index = 1)
      {
         if (expr != null && expr.Length > index)
         {
            string s = expr[index];
            // Hex needs the 0x prefix, so "0x1F" becomes 31. Any other text goes through
            // Int32.Parse, which throws on non-numeric input.
            if (s.StartsWith("0x") || s.StartsWith("0X")) // handle hex
            {
               return Convert.ToInt32( s.Substring(2), 16);             
            }
            return Int32.Parse(expr[index]);
         }
         return 0;
      }

      public bool ReadFlag(string propName, int flag)
      {
         return ReadIntFlag(propName,flag)!=0;
      }

      public int ReadIntFlag(string propName, int flag)
      {
         // A missing property reads as 0, so every flag test on it is false. For example, (Options
         // 6) with flag 2 gives 2, so ReadFlag is true; with flag 1 it gives 0.
         int flags = ReadInt(propName);
         return flags & flag;
      }

      public double ReadDouble(string propName)
      {
         return ReadDouble(GetOneProperty(propName));
      }

      public double ReadDouble(string[] expr, int index = 1)
      {
         if (expr != null && expr.Length > index)
         {
            // Double.Parse uses the current culture's number format.
            return Double.Parse(expr[index]);
         }
         return 0;
      }

      public string ReadString(string propName)
      {
         return ReadString(GetOneProperty(propName));
      }

      public string ReadString(string propName, int index)
      {
         string[] s = GetOneProperty(propName);
         return ReadString(s, index);
      }

      public string ReadString(string[] expr, int index = 1)
      {
         if (expr != null && expr.Length > index)
         {
            // Returns the element as stored, with no conversion.
            return expr[index];
         }
         return null;
      }

      public string[] ReadExpression(string propName)
      {
         // Returns the first whole expression, with element 0 being the name, or null if the name
         // is absent.
         return GetOneProperty(propName);
      }
   }
}
