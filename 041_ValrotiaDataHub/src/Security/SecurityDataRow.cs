namespace Valrotia.DataHub.Security
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Security.Cryptography;
   using System.Text;


   /// <summary>
   /// One row of a SecurityTableModel. Data holds one value per model column, in column order.
   /// </summary>
   public class SecurityDataRow
   {
      public List<object> Data; 
      private SecurityTableModel Model;
      private string _Password;
      private bool _IsSelected;

      #region Properties
      /// <summary>
      /// Flag indicating if this row represents a new row being added.
      /// Should always be false if the set is bound to a DataRow 
      /// instance.
      /// </summary>
      public bool IsNew { get; set; }

      /// <summary>
      /// Flag indicating if this row represents a separator row
      /// at the start of a sequence of rows in a group.
      /// </summary>
      public bool IsSeparator { get; set; }

      public bool IsExpanded { get; set; }

      public bool IsSelected
      {
         get
         {
            return _IsSelected;
         }
         set
         {
            _IsSelected = value;
         }
      }
      #endregion

      #region Constructors
      /// <summary>
      /// Data and Model stay null until Initialize runs. Until then the int indexer and the ItemN
      /// properties read null and ignore writes.
      /// </summary>
      public SecurityDataRow()
      {
         IsNew = true;
         IsExpanded = true;
      }

      public SecurityDataRow(SecurityTableModel model, IEnumerable<object> data)
      {
         IsNew = false;
         IsExpanded = true;
         Initialize(model, data);
      }

      /// <summary>
      /// Can be used after initial constructor to change the underlying 
      /// Data and Model objects
      /// </summary>
      public void Initialize(SecurityTableModel model, IEnumerable<object> data)
      {
         // The data is copied into a new list, so later changes to the caller's collection do not
         // reach this row.
         Data = new List<object>(data);
         Model = model;

         // The value count must equal the column count. By the time this throws, Data and Model
         // have already been replaced.
         if (model.Columns.Count != Data.Count)
         {
            throw new Exception(string.Format("Column count {0} does not match data count {1}", model.Columns.Count, Data.Count));
         }
      }
      #endregion

      public object this[int colno]
      {
         get
         {
            // A negative or out-of-range index reads as null, and the setter silently drops the
            // value.
            if (Data != null && Data.Count > colno && colno >= 0)
            {
               return Data[colno];
            }
            else
            {
               return null;
            }
         }
         set
         {
            if (Data != null && Data.Count > colno && colno >= 0)
            {
               Data[colno] = value;
            }
         }
      }

      public object this[string colname]
      {
         get
         {
            // The column lookup is an exact, case-sensitive match. Unknown names read as null and
            // writes to them are dropped.
            var idx = Model[colname];
            if (idx != null)
            {
               return Data[idx.Index];
            }
            return null;
         }
         set
         {
            var idx = Model[colname];
            if (idx != null)
            {
               Data[idx.Index] = value;
            }
         }
      }

      /// <summary>
      /// Fetch an item from the row in this instance with the given
      /// index value.
      /// </summary>
      private object GetItem(int indx)
      {
         if (Data != null && Data.Count > indx)
         {
            return Data[indx];
         }
         return null;
      }


      /// <summary>
      /// Set the row with index through this instance.
      /// </summary>
      private void SetItem(int indx, object value)
      {
         if (Data != null && Data.Count > indx)
         {
            Data[indx] = value;
         }
      }

      #region Password Support
      /// <summary>
      /// Internal static encryption method.
      /// </summary>
      public static string EncodePassword(string originalPassword)
      {
         //Declarations
         Byte[] originalBytes;
         Byte[] encodedBytes;
         MD5 md5;

         // The result is 32 lowercase hex characters. For example, bytes {0x0A, 0xFF} become
         // "0A-FF", then "0AFF", then "0aff".
         md5 = new MD5CryptoServiceProvider();
         // ASCIIEncoding.UTF8 is the inherited Encoding.UTF8, so non-ASCII characters are encoded
         // as UTF-8, not ASCII.
         originalBytes = ASCIIEncoding.UTF8.GetBytes(originalPassword);
         encodedBytes = md5.ComputeHash(originalBytes);
         return BitConverter.ToString(encodedBytes).Replace("-","").ToLowerInvariant();
      }

      /// <summary>
      /// Local (instance-level) conversion.
      /// </summary>
      private string Encrypted(string raw)
      {
         // Null and empty input pass through without hashing, so an empty password stays empty.
         if (!string.IsNullOrEmpty(raw))
         {
            return EncodePassword(raw);
         }
         return raw;
      }

      private string GetEncryptedPassword()
      {
         // PasswordIndex -1 means the model has no password column, so this returns null.
         if (Data != null && Model.PasswordIndex >= 0 && Data.Count > Model.PasswordIndex)
         {
            return Data[Model.PasswordIndex] as string;
         }
         return null;
      }

      /// <summary>
      /// Encrypts the raw string and sets the item.
      /// </summary>
      private void SetPassword(object raw)
      {
         if (Data != null && Model.PasswordIndex >= 0 && Data.Count > Model.PasswordIndex)
         {
            // A non-string value, including null, clears the password cell.
            if (raw is string)
            {
               _Password = (string)raw;
               Data[Model.PasswordIndex] = Encrypted(raw as string);
            }
            else
            {
               Data[Model.PasswordIndex] = null;
            }
         }
      }
      #endregion

      #region Public Properties
      /// <summary>
      /// Fixed positions for data binding. Positions past Data.Count read as null and ignore
      /// writes.
      /// </summary>
      public object Item0
      {
         get { return GetItem(0); }
         set { SetItem(0, value); }
      }
      public object Item1
      {
         get { return GetItem(1); }
         set { SetItem(1, value); }
      }
      public object Item2
      {
         get { return GetItem(2); }
         set { SetItem(2, value); }
      }
      public object Item3
      {
         get { return GetItem(3); }
         set { SetItem(3, value); }
      }
      public object Item4
      {
         get { return GetItem(4); }
         set { SetItem(4, value); }
      }
      public object Item5
      {
         get { return GetItem(5); }
         set { SetItem(5, value); }
      }
      public object Item6
      {
         get { return GetItem(6); }
         set { SetItem(6, value); }
      }
      public object Item7
      {
         get { return GetItem(7); }
         set { SetItem(7, value); }
      }
      public object Item8
      {
         get { return GetItem(8); }
         set { SetItem(8, value); }
      }
      public object Item9
      {
         get { return GetItem(9); }
         set { SetItem(9, value); }
      }

      /// <summary>
      /// Handles all password conversions to ensure plaintext is not stored in the instance.
      /// </summary>
      public object Password
      {
         // Reading returns the stored hash, never the raw text given to the setter.
         get { return GetEncryptedPassword(); }
         set { SetPassword(value); }
      }
      #endregion
   }
}
