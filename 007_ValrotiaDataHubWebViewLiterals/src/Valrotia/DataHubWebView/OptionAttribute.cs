using System;
using System.Runtime.CompilerServices;

namespace Valrotia.DataHubWebView
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public partial class OptionAttribute : Attribute
    {
        #region Private values

        private string m_CategoryKey;
        /// <summary>
        /// Category falls back to m_CategoryKey when this is null or empty, so unset display text
        /// shows the key instead.
        /// </summary>
        private string m_Category;
        private string m_LabelKey;
        /// <summary>
        /// Same fallback as m_Category: Label returns m_LabelKey when this is null or empty.
        /// </summary>
        private string m_Label;
        private string m_Permissions;
        private Object m_Value;
        private Object m_DefaultValue;
        private Object m_BackupValue;
        /// <summary>
        /// Reported through IsDynamic() rather than through a property.
        /// </summary>
        private bool m_IsDynamic;

        #endregion

        #region Properties

        /// <summary>
        /// Identifies the Category in OptionsDialog
        /// </summary>
        public string CategoryKey { get { return m_CategoryKey; } set { m_CategoryKey = value; } }

        /// <summary>
        /// Identifies an unlocalized Category in OptionsDialog
        /// </summary>
        public string Category { get { return !String.IsNullOrEmpty(m_Category) ? m_Category : m_CategoryKey; } set { m_Category = value; } }

        /// <summary>
        /// Identifies the Label in OptionsDialog
        /// </summary>
        public string LabelKey { get { return m_LabelKey; } set { m_LabelKey = value; } }

        /// <summary>
        /// Identifies an unlocalized Label in OptionsDialog
        /// </summary>
        public string Label { get { return !String.IsNullOrEmpty(m_Label) ? m_Label : m_LabelKey; } set { m_Label = value; } }

        /// <summary>
        /// The constraints on the option, in effect whenever the option is active, no matter where it is defined.
        /// </summary>
        public string Permissions { get { return m_Permissions; } set { m_Permissions = value; } }

        /// <summary>
        /// Value of the Option
        /// </summary>
        public Object Value { get { return m_Value; } set { m_Value = value; } }

        /// <summary>
        /// Default value of the Option
        /// </summary>
        public Object DefaultValue { get { return m_DefaultValue; } set { m_DefaultValue = value; } }

        /// <summary>
        /// Backup value of the Option
        /// </summary>
        public Object BackupValue { get { return m_BackupValue; } set { m_BackupValue = value; } }

        /// <summary>
        /// False for the options the designer application itself declares.
        /// </summary>
        public bool IsFrameworkOption { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true if option has been defined as dynamic, otherwise false.
        /// </summary>
        public bool IsDynamic()
        {
            return m_IsDynamic;
        }

        /// <summary>
        /// Returns true if option has localized category or label, otherwise false.
        /// </summary>
        public bool IsLocalized()
        {
            // Only the explicit Category or Label texts count here. A key alone, or an empty
            // string, gives false.
            return !String.IsNullOrEmpty(m_Category) || !String.IsNullOrEmpty(m_Label);
        }

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Used when the attribute is applied with no arguments, and passes null to the chained
        /// constructor.
        /// </summary>
        public OptionAttribute() 
            : this(null)
        {
            // default constructor
        }

        public OptionAttribute(string categoryKey, bool isDynamic = false, bool isFrameworkOption = true)
        {
            m_CategoryKey = categoryKey;
            m_IsDynamic = isDynamic;
            IsFrameworkOption = isFrameworkOption;
        }

        /// <summary>
        /// Used for options registered at run time rather than declared on a member.
        /// </summary>
        public OptionAttribute(bool isDynamic)
        {
            m_IsDynamic = isDynamic;
        }

        #endregion

        #region ToString()

        /// <summary>
        /// Returns this Option as string
        /// </summary>
        public override string ToString()
        {
            // Lists the raw keys rather than the Category/Label fallbacks, and leaves out the
            // values. A null key prints as empty text.
            return String.Format("{0}\n\tCategoryKey: {1}\n\tLabelKey: {2}\n\tPermissions: {3}",
                                this.GetType().Name,
                                this.CategoryKey,
                                this.LabelKey,
                                this.Permissions);
        }

        #endregion
    }
}
