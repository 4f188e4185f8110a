/*
 * Holds a language's code and three name forms as dependency properties, so each can take part in
 * data binding, while the XmlAttribute markers make XmlSerializer write them as attributes. Each
 * property wrapper reads and writes only through GetValue and SetValue, so values live in the
 * dependency property store, not in fields.
 */
using System.Windows;

namespace Valrotia.DataHub.Serialization
{
    public class Language : DependencyObject
    {
        #region Dependency Properties

        /*
         * DependencyProperties
         */


        public static readonly DependencyProperty CodeProperty = DependencyProperty.Register("Code", typeof(string), typeof(Language), null);
        /// <summary>
        /// These registrations pass null metadata, so no default or change callback is set and
        /// unset properties read as null.
        /// </summary>
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(Language), null);
        public static readonly DependencyProperty LocalizedNameProperty = DependencyProperty.Register("LocalizedName", typeof(string), typeof(Language), null);
        public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register("DisplayName", typeof(string), typeof(Language), null);

        #endregion

        #region Properties

        /// <summary>
        /// The explicit attribute name keeps the XML form fixed even if the property is renamed.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Code")]
        public string Code
        {
            get { return (string)GetValue(CodeProperty); }
            set { SetValue(CodeProperty, value); }
        }

        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        [System.Xml.Serialization.XmlAttribute("LocalizedName")]
        public string LocalizedName
        {
            get { return (string)GetValue(LocalizedNameProperty); }
            set { SetValue(LocalizedNameProperty, value); }
        }

        [System.Xml.Serialization.XmlAttribute("DisplayName")]
        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        #endregion
    }
}
