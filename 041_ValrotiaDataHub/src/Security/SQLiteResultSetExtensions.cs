namespace Valrotia.DataHub.Security
{
   using System;
   using System.Collections.Generic;
   using Valrotia;

   /// <summary>
   /// Bytes 0-7 of the Guid hold the integer in BitConverter byte order and bytes 8-15 are zero. On
   /// a little-endian machine, ConvertToGuid(5) gives 00000005-0000-0000-0000-000000000000.
   /// </summary>
   public static class MyGuidConverter
   {
      /// <summary>
      /// Custom 32-bit integer to Guid conversion function.
      /// First 8 bytes contain the given int widened to 64 bits, the remaining
      /// 8 bytes are zeroed.
      /// </summary>
      public static Guid ConvertToGuid(int i)
      {
         return ConvertToGuid(Convert.ToInt64(i));
      }

      /// <summary>
      /// Custom 64-bit integer to Guid conversion function.
      /// First 8 bytes contain the given 64-bit int, the remaining
      /// 8 bytes are zeroed.
      /// </summary>
      public static Guid ConvertToGuid(long i)
      {
         Byte[] guidbytes = new Byte[16];
         BitConverter.GetBytes(i).CopyTo(guidbytes, 0);
         return new Guid(guidbytes);
      }

      /// <summary>
      /// Convert the given guid back to the original 32-bit integer that generated
      /// the GUID.
      /// Can return incorrect results if the guid was not generated from a 32-bit int.
      /// </summary>
      public static int ConvertToInt32(Guid g)
      {
         // Convert.ToInt32 throws OverflowException when the stored 64-bit value is outside the
         // int range.
         return Convert.ToInt32(ConvertToInt64(g));
      }

      /// <summary>
      /// Convert the given guid back to the original 64-bit integer that generated
      /// the GUID.
      /// Can return incorrect results if the guid was not generated from a 64-bit int.
      /// </summary>
      public static long ConvertToInt64(Guid g)
      {
         // ToByteArray returns the layout the Guid(byte[]) constructor takes, so the first 8 bytes
         // come back unchanged. Bytes 8-15 are ignored.
         return BitConverter.ToInt64(g.ToByteArray(), 0);
      }
   }

   /// <summary>
   /// New extension methods for the SQLiteResultSet class implementing new
   /// lookup features.
   /// </summary>
   public static class SQLiteResultSetExtensions
   {
      /// <summary>
      /// Find the row with the given ID property. The ID property is assumed to be 
      /// a Guid.
      /// </summary>
      public static object[] FindById(this SQLiteResultSet rs, Guid id)
      {
         // An overflow from a Guid that was not built from an int becomes null, the same result as
         // "not found".
         try
         {
            return rs.FindById(MyGuidConverter.ConvertToInt32(id));
         }
         catch
         {
            return null;
         }
      }

      /// <summary>
      /// Find the row with the given ID property. The ID property is assumed to be 
      /// a 32-bit int. No ID column will return null.
      /// </summary>
      public static object[] FindById(this SQLiteResultSet rs, int id)
      {
         int idIndex = rs.GetColumnIndex("ID");
         if (idIndex >= 0)
         {
            // look for the given id property match
            for (int indx = 0; indx < rs.NRows; indx++)
            {
               object idObj = rs.Rows[indx][idIndex];
               int compid = -1;
               // Only int and long cells are compared. Any other cell type leaves compid at -1 and
               // never matches.
               if (idObj is int || idObj is Int64)
               {
                  // A long outside the int range throws here. This overload does not catch it.
                  compid = Convert.ToInt32(idObj);
               }

               // Negative ids never match, even when stored. The first matching row wins.
               if (compid >= 0 && compid == id)
               {
                  return rs.Rows[indx];
               }
            }
         }
         return null;
      }



   }
}
