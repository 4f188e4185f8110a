/*
 * Describes an option category: a key, an optional display name that falls back to the key, the
 * member it belongs to, its accessibility, and whether it may be reset to defaults.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView
{
   /// <summary>
    /// a class containing properties required to describe an option category
    /// </summary>
    public class OptionCategory
    {
        private string m_Category = null;

        public string CategoryKey { get;set; }

        public string Category
        {
           get
           {
              // A null or empty display name falls back to CategoryKey, so assigning "" shows the
              // key again.
              if (!string.IsNullOrEmpty(m_Category))
                 return m_Category;
              return CategoryKey;
           }
            set
            {
                m_Category = value;
            }
        }

        public System.Reflection.MemberInfo OwningMemberInfo { get; set; }

        public OptionAccessibility Accessibility { get; set; }

        /// <summary>
        /// Categories allow reset to default unless set otherwise.
        /// </summary>
        public bool AllowResetToDefault { get; set; } = true;
    }
}
