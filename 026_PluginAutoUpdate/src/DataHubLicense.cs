/*
 * Wraps a colon-separated license key and parses it into product, license number, policy, count,
 * expiry date and a base64-encoded attribute list from which a platform is picked. Setting
 * LicenseKey strips whitespace and parses at once. The parsed getters also call UpdateParts, but
 * that does nothing until the key is assigned again, so later reads return cached values. Two
 * licenses compare equal when their keys or ids match, or when their keys agree on every part
 * except the first and the trailing signature.
 */
using System;
using System.Text;
using System.Collections.Generic;
using DataHubPlugin;
using System.Xml.Serialization;
using Valrotia;
using System.Linq;

namespace Plugin_AutoUpdate
{
    public class DataHubLicense : IEquatable<DataHubLicense>
    {
        private string _LicenseKey;
        private bool _IsParsed;
        private bool _IsValid;
        private DateTime? _ExpiryDate;
        private int _LicenseNumber;
        private string _Policy;
        private string _Product;
        private string _Platform;
        private int _Count;

        public Guid LicenseId { get; set; }
        public Guid CustomerId { get; set; }

        public string LicenseKey
        {
            get { return _LicenseKey; }
            set
            {
                // Whitespace is removed before storage, so a key pasted across several lines
                // parses the same as a single-line one; clearing _IsParsed makes the UpdateParts
                // call below reparse.
                _LicenseKey = SanitizeKey(value);
                _IsParsed = false;
                UpdateParts();
            }
        }

        public bool IsValid
        {
            get
            {
                UpdateParts();
                return _IsValid;
            }
            private set
            {
                _IsValid = value;
            }
        }

        public DateTime CreationDate { get; set; }

        public DateTime? ExpiryDate
        {
            get
            {
                UpdateParts();
                return _ExpiryDate;
            }
            private set
            {
                _ExpiryDate = value;
            }
        }

        public int LicenseNumber
        {
            get
            {
                UpdateParts();
                return _LicenseNumber;
            }
            private set
            {
                _LicenseNumber = value;
            }
        }

        public string Policy
        {
            get
            {
                UpdateParts();
                return _Policy;
            }
            private set
            {
                _Policy = value;
            }
        }

        public string Product
        {
            get
            {
                UpdateParts();
                return _Product;
            }
            private set
            {
                _Product = value;
            }
        }

        public string Platform
        {
            get
            {
                UpdateParts();
                return _Platform;
            }
            private set
            {
                _Platform = value;
            }
        }

        public int Count
        {
            get
            {
                UpdateParts();
                return _Count;
            }
            private set
            {
                _Count = value;
            }
        }

        public Dictionary<string, string> Attributes { get; private set; }

        public string GetAttribute(string key)
        {
            if (Attributes != null && Attributes.ContainsKey(key))
            {
                return Attributes[key];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Attribute names checked by GetPlatform; a license's platform is one of these whose
        /// attribute value is exactly "1".
        /// </summary>
        public static HashSet<string> PlatformOptions = new HashSet<string>()
        {
            "azure",
            "skkyhub",
            "google",
            "aws"
        };

        private bool IsPlatform(Dictionary<string, string> attributes, string platform)
        {
            bool result = false;
            if (attributes.ContainsKey(platform) && attributes[platform] == "1")
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// If more than one platform attribute is "1", the last match in the set's enumeration
        /// order is returned; null when none match.
        /// </summary>
        private string GetPlatform(Dictionary<string, string> attributes)
        {
            string result = null;

            foreach (string opt in PlatformOptions)
            {
                if (IsPlatform(attributes, opt))
                {
                    result = opt;
                }
            }

            return result;
        }

        private void UpdateParts()
        {

            // _IsParsed is set before the work starts, so a key that throws while parsing is not
            // retried; IsValid stays false until every field has been read.
            if (!_IsParsed)
            {
                IsValid = false;
                _IsParsed = true;
                try
                {
                    string[] store = _LicenseKey.Split(':');

                    // Exactly nine parts are required, otherwise the key stays invalid.
                    // Skip(1).Take(7) keeps parts 1 to 7, so store[0] below is the key's second
                    // part.
                    if (store.Length == 9)
                    {
                        // remove the first one (already checked), and leave out the last one (the signature)
                        store = store
                            .Skip(1)
                            .Take(7)
                            .ToArray();

                                Product = store[0];
                                LicenseNumber = int.Parse(store[1]);
                                Policy = store[2];
                                Count = int.Parse(store[3]);
                                string exprStr = store[4];
                                string attStr = store[5];
                                // Attributes and Platform are assigned only when the attribute
                                // part is non-empty.
                                if (!String.IsNullOrEmpty(attStr))
                                {
                                    attStr = Encoding.UTF8.GetString(Convert.FromBase64String(attStr));
                                    var lisp = new LispString(attStr);
                                    Attributes = lisp.AssocToDictionary(true);
                                    Platform = GetPlatform(Attributes);
                                }
                                if (!String.IsNullOrEmpty(exprStr))
                                {
                                    var exprParts = exprStr.Split('-');
                                    // Expiry is day-month-year separated by hyphens, with the day
                                    // at index 0 and the year at index 2; a day part of "0" means
                                    // no expiry, so ExpiryDate is not set.
                                    if (exprParts[0] != "0")
                                    {
                                        // The date is built as midnight UTC; a non-numeric part or
                                        // an impossible day or month throws, which the catch below
                                        // turns into an invalid license.
                                        var expiry = new DateTime(int.Parse(exprParts[2]), int.Parse(exprParts[1]), int.Parse(exprParts[0]), 0, 0, 0, DateTimeKind.Utc);
                                        ExpiryDate = expiry;
                                    }
                                }


                                IsValid = true;

                    }
                }
                catch
                {
                    // ignore. Invalid.
                }
            }

        }

        public override bool Equals(Object obj)
        {
            if (obj is DataHubLicense)
            {
                return Equals(obj as DataHubLicense);
            }
            else
            {
                return base.Equals(obj);
            }
        }

        public bool Equals(DataHubLicense other)
        {

            // A matching key or a matching LicenseId is enough on its own; the part comparison
            // below only runs when both differ.
            if (this.LicenseKey == other.LicenseKey || this.LicenseId == other.LicenseId)
            {
                return true;
            }
            var self = this.LicenseKey.Split(':');
            var them = other.LicenseKey.Split(':');

            if (self.Length == them.Length)
            {
                // all the bits should be identical except for the signature (last part)
                for (int i = 1; i < self.Length - 1; i++)
                {
                    if (self[i].Trim() != them[i].Trim())
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public override string ToString()
        {

            // LicenseNumber is 0 when the key failed to parse before that field was read.
            return string.Format("{0} ({1})", SanitizeKey(this.LicenseKey), LicenseNumber);
        }


        /// <summary>
        /// Removes line feeds, carriage returns, spaces and tabs; other characters, including
        /// colons, are kept.
        /// </summary>
        public static string SanitizeKey(string key)
        {
            key = key.Replace("\n","")
                .Replace("\r", "")
                .Replace(" ", "")
                .Replace("\t", "");

            return key;
        }

    }
}
