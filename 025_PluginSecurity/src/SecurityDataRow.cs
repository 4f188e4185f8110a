using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Plugin_Security
{
    // Represents a row in the data
    // This is not a direct match to rows in the database, instead it is based on both the database row and on the grouping scheme of the grid
    public class SecurityDataRow
    {
        public bool IsNew { get; set; }
        public bool IsSeparator { get; set; }
        public bool IsExpanded { get; set; }
        public bool IsSelected { get; set; }
        public List<object> Data;
        SecurityTableModel parent;
        string clearTextPassword;

        // Create a new, blank text row. This is used for a the final new row that's always in the list, and for the new-row edit 
        public SecurityDataRow()
        {
            // A blank row leaves Data and parent null, so the int indexer, the ItemN properties
            // and Password read null and drop writes until Initialize runs.
            this.IsNew = true;
            this.IsExpanded = true;
        }

        // Create a new SecurityDataRow based on a group of a model and a set of data (assumed to match up the columns on a 1-each basis
        public SecurityDataRow(SecurityTableModel model, System.Collections.Generic.IEnumerable<object> data)
        {
            this.IsNew = false;
            this.IsExpanded = true;
            this.Initialize(model, data);
        }

        // Create a new SecurityDataRow based on a group of a model and a set of data (assumed to match up the columns on a 1-each basis
        public void Initialize(SecurityTableModel model, System.Collections.Generic.IEnumerable<object> data)
        {
            // The list constructor copies the cells, so later edits change this row only and never
            // the caller's sequence.
            this.Data = new System.Collections.Generic.List<object>(data);
            this.parent = model;
            // The width check runs after Data and parent are assigned, so a throwing call still
            // leaves them replaced.
            if (model.Columns.Count != this.Data.Count)
                throw (new Exception(String.Format("Column count {0} does not match data count {1}", model.Columns.Count, this.Data.Count)));
        }

        // Get/set data by column index
        public object this[int colno]
        {
            get
            {
                // An index out of range reads as null instead of throwing.
                if (this.Data == null || this.Data.Count <= colno || colno < 0)
                    return null;
                else
                    return this.Data[colno];
            }
            set
            {
                // A write past the end of the row is dropped silently.
                if (this.Data != null && this.Data.Count > colno)
                    this.Data[colno] = value;
            }
        }

        // Get/set data by column name, helpful for non-paricular temporary things
        public object this[string colname]
        {
            get
            {
                // This needs parent, so it only works on rows that went through Initialize; an
                // unknown column name reads as null.
                SecurityTableColumn col = this.parent[colname];
                return (col != null) ? this.Data[col.Index] : (object)null;
            }
            set
            {
                SecurityTableColumn col = this.parent[colname];
                if (col != null)
                    this.Data[col.Index] = value;
            }
        }

        private object GetItem(int ind)
        {
            if (this.Data != null && this.Data.Count > ind)
                return this.Data[ind];
            else
                return null;
        }

        private void SetItem(int ind, object val)
        {
            if (this.Data != null && this.Data.Count > ind)
                this.Data[ind] = val;
        }

        // Get/set the secret and unique password. Never store the actual, true password to disk - hash it first!
        public static string EncodePassword(string originalPassword)
        {
            Byte[] originalBytes;
            Byte[] encodedBytes;
            MD5 md5;

            //Instantiate MD5CryptoServiceProvider, get bytes for original password and compute hash (encoded password)
            md5 = new MD5CryptoServiceProvider();
            // UTF-8 gives the same bytes for the same text whatever the system code page, so
            // hashes stay comparable across machines.
            originalBytes = Encoding.UTF8.GetBytes(originalPassword);
            encodedBytes = md5.ComputeHash(originalBytes);

            // MD5 yields 16 bytes, which BitConverter writes as "AB-CD-..." (47 chars); removing
            // the dashes and lowercasing leaves 32 hex characters.
            return BitConverter.ToString(encodedBytes).Replace("-", "").ToLower();
        }

        // Helper function that recomputes the hash of a plaintext password, used by the passsword setter
        private string HashPassword(string originalpassword)
        {
            // Null or empty passes through unchanged, so a blank password stays blank instead of
            // being hashed.
            if (!string.IsNullOrEmpty(originalpassword))
                return EncodePassword(originalpassword);
            return originalpassword;
        }

        // Get the password, always the hashed version from the database
        private string GetPassword()
        {
            // This returns the stored cell as it is, the hash after SetPassword; a cell that is
            // not a string reads as null.
            if (this.Data != null && this.Data.Count > this.parent.PasswordIndex)
                return this.Data[this.parent.PasswordIndex] as string;
            else
                return null;
        }

        // Set the password, hash the password when we put it into the database
        private void SetPassword(object value)
        {
            if (this.Data != null && this.Data.Count > this.parent.PasswordIndex)
            {
                // Any non-string value, null included, clears the cell but leaves
                // clearTextPassword at its earlier value.
                if (value is string)
                {
                    // Store the clear text password here, in case we or someone else need to view it
                    this.clearTextPassword = (string)value;
                    // Reading Password back returns this hash, never the value that was assigned.
                    this.Data[this.parent.PasswordIndex] = this.HashPassword(value as string);
                }
                else
                    this.Data[this.parent.PasswordIndex] = null;
            }
        }

        // Get/set data based on known colum numbers, handy for "hard wired" columns
        public object Item0 { get { return this.GetItem(0); } set { this.SetItem(0, value); } }
        /// <summary>
        /// Fixed-index access for bound columns; indices beyond the row's width read as null.
        /// </summary>
        public object Item1 { get { return this.GetItem(1); } set { this.SetItem(1, value); } }
        public object Item2 { get { return this.GetItem(2); } set { this.SetItem(2, value); } }
        public object Item3 { get { return this.GetItem(3); } set { this.SetItem(3, value); } }
        public object Item4 { get { return this.GetItem(4); } set { this.SetItem(4, value); } }
        public object Item5 { get { return this.GetItem(5); } set { this.SetItem(5, value); } }
        public object Item6 { get { return this.GetItem(6); } set { this.SetItem(6, value); } }
        public object Item7 { get { return this.GetItem(7); } set { this.SetItem(7, value); } }
        public object Item8 { get { return this.GetItem(8); } set { this.SetItem(8, value); } }
        public object Item9 { get { return this.GetItem(9); } set { this.SetItem(9, value); } }

        public object Password { get { return this.GetPassword(); } set { this.SetPassword(value); } }
    }
}
