using System;
using System.Collections.Generic;
using System.Windows;

namespace Valrotia.Helper
{
    public static class StringFunctions
    {
        /// <summary>
        /// The text encoded for a URL query ("a b&c" gives "a+b%26c").
        /// </summary>
        public static string UrlEncode(string text)
        {
            return System.Net.WebUtility.UrlEncode(text);
        }

        /// <summary>
        /// Removes startsWith once from the front of text when present, else returns text
        /// unchanged. Null text or prefix throws from StartsWith. Prefix "ab" on "abcd" gives "cd".
        /// </summary>
        public static string TrimStartsWith(this string text, string startsWith)
        {
            if (text.StartsWith(startsWith))
            {
                return text.Substring(startsWith.Length);
            }
            return text;
        }
        /// <summary>
        /// Removes endsWith once from the end of text when present. An empty suffix always matches
        /// and leaves text unchanged. Suffix "cd" on "abcd" keeps length 4 - 2 = 2, giving "ab".
        /// </summary>
        public static string TrimEndsWith(this string text, string endsWith)
        {
            if (text.EndsWith(endsWith))
            {
                return text.Substring(0, text.Length - endsWith.Length);
            }
            return text;
        }
    }

    /*
     * Serialization marking attributes 
     */
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public partial class XamlWriterClassAttribute : Attribute
    {
        public bool NeverWrite { get; private set; }

        /// <summary>
        /// Chains to a constructor taking the NeverWrite flag, so a bare [XamlWriterClass] leaves
        /// NeverWrite false.
        /// </summary>
        public XamlWriterClassAttribute()
            : this(false)
        {
        }

        public XamlWriterClassAttribute(bool neverWrite)
        {
            NeverWrite = neverWrite;
        }
    }
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public partial class XamlWriterMemberAttribute : Attribute
    {
        /// <summary>
        /// Specifies this member is allowed to cause the type this member is defined
        /// in to be written.  For example, if you have a class A with a primitive property
        /// hello and a NULL List&lt;A&gt; collection, then hello and the list will not be
        /// written to page data.  If you mark this member in class A with  
        /// [XamlWriterMember(true)], then class A will be written to the page data.
        /// </summary>
        public bool IsPageData { get; private set; }

        /// <summary>
        /// Specifies that this member should always be written to page data and 
        /// should always have its value written.
        /// </summary>
        public bool AlwaysWrite { get; private set; }

        /// <summary>
        /// The default value of this member
        /// </summary>
        public object DefaultValue { get; private set; }

        /// <summary>
        /// Every overload ends in the three-argument constructor, filling omitted flags with false
        /// and DefaultValue with null.
        /// </summary>
        public XamlWriterMemberAttribute()
            : this(false, false, (object)null)
        {
        }
        public XamlWriterMemberAttribute(bool isPageData)
            : this(isPageData, false, (object)null)
        {
        }
        public XamlWriterMemberAttribute(bool isPageData, bool alwaysWrite)
            : this(isPageData, alwaysWrite, (object)null)
        {
        }
        public XamlWriterMemberAttribute(bool isPageData, bool alwaysWrite, object defaultValue)
        {
            IsPageData = isPageData;
            AlwaysWrite = alwaysWrite;
            DefaultValue = defaultValue;
        }
        /// <summary>
        /// DefaultValue is not part of this text, only the two flags.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}\n\tIsPageData: {1}\n\tAlwaysWrite: {2}",
                this.GetType().Name, IsPageData, AlwaysWrite);
        }
    }
}
