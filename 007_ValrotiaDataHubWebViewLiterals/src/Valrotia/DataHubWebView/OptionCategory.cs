/*
 * Holds settable metadata for one category of options: a key, a display name, the reflected member
 * it belongs to, an access level and whether reset to default is allowed.
 */
using System.Reflection;

using Valrotia.DataHubWebView.Controls;


namespace Valrotia.DataHubWebView {
    public class OptionCategory {

        private string m_CategoryKey = ""; //unique ID for the whole system
        private string m_Category = ""; //the culture-aware display name
        private MemberInfo m_OwningMemberInfo = null;
        /// <summary>
        /// New categories start as Public and allow reset to default until a caller sets otherwise.
        /// </summary>
        private OptionAccessibility m_Accessibility = OptionAccessibility.Public;
        private bool m_AllowResetToDefault = true;
        public string CategoryKey {
            get { return m_CategoryKey; }
            set { m_CategoryKey = value; }
        }
        public string Category {
            // Falls back to the key when the display name is null or empty, so a category given
            // only the key "Net" reads back as "Net".
            get { return string.IsNullOrEmpty(m_Category) ? m_CategoryKey : m_Category; }
            set { m_Category = value; }
        }
        public MemberInfo OwningMemberInfo {
            get { return m_OwningMemberInfo; }
            set { m_OwningMemberInfo = value; }
        }
        public OptionAccessibility Accessibility {
            get { return m_Accessibility; }
            set { m_Accessibility = value; }
        }
        public bool AllowResetToDefault {
            get { return m_AllowResetToDefault; }
            set { m_AllowResetToDefault = value; }
        }
    }
}
